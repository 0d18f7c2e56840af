using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's level from a fresh start. The game and the stand-in engine keep
/// static state, which is put back as a new run of the game would find it.
/// </summary>
static class Fresh
{
    public const float Frame = 1 / 60f;

    /// <summary>A new level after its first frame (Awake and Start have run).</summary>
    public static Level Level()
    {
        foreach (Assembly assembly in new[] { typeof(CameraRail).Assembly, typeof(UnityEngine.Object).Assembly })
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition || type.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
                }
                if (type.TypeInitializer == null) continue;
                // The runtime runs a static constructor once; calling it from IL runs the initializers again.
                DynamicMethod rerun = new DynamicMethod("Rerun", null, null, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)rerun.CreateDelegate(typeof(Action)))();
            }
        }
        Level level = new Level();
        Player.Step(Frame);
        return level;
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - Frame / 2; t += Frame) Player.Step(Frame);
    }

    /// <summary>Runs frames until the condition holds, for at most the given time; false if it never did.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += Frame) Player.Step(Frame);
        return condition();
    }

    /// <summary>One frame with the mouse at the screen point.</summary>
    public static void Mouse(Vector3 screen)
    {
        Input.mousePosition = screen;
        Player.Step(Frame);
    }

    /// <summary>The names of the clips the level's sound object played, in order.</summary>
    public static List<string> Played(Level level)
    {
        List<string> played = new List<string>();
        foreach (AudioSource source in level.sound.GetComponentsInChildren<AudioSource>(true))
        {
            played.AddRange(source.played.ConvertAll(clip => clip.name));
        }
        return played;
    }

    public static int Count(Level level, string clipPrefix)
    {
        return Played(level).FindAll(name => name.StartsWith(clipPrefix)).Count;
    }

    public static List<string> Shown()
    {
        List<string> texts = new List<string>();
        foreach (PointsText text in UnityEngine.Object.FindObjectsOfType(typeof(PointsText)))
        {
            texts.Add(((TextMesh)text.GetComponent(typeof(TextMesh))).text);
        }
        return texts;
    }
}

/// <summary>Records the messages the slice manager sends to an object.</summary>
class Recorder : MonoBehaviour
{
    public List<string> calls = new List<string>();
    public Vector3 cutPoint;

    void Cut(Vector3 point) { calls.Add("Cut"); cutPoint = point; }
    void FingerBegin() { calls.Add("FingerBegin"); }
    void FingerMove() { calls.Add("FingerMove"); }
    void FingerEnd() { calls.Add("FingerEnd"); }
    void FingerCancel() { calls.Add("FingerCancel"); }
}
