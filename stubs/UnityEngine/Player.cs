// A plain stand-in for the Unity engine: the player's frame loop, time, input, screen and the small
// application services the game's scripts call. The host builds a level, sets each frame's input and
// calls Player.Step.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene one frame per Step: Awake once on the first frame, then Start and Update by
    /// reflection on live behaviours, then rigidbody moves, then queued destroys, and at the end it
    /// clears one-frame input.
    /// </summary>
    public static class Player
    {
        /// <summary>True once the first frame has begun: the scene is loaded.</summary>
        private static bool running;
        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool quit;
        internal static List<Object> toDestroy = new List<Object>();
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Runs one frame: Awake (first frame), Start, Update, rigidbodies, then destroys.</summary>
        public static void Step(float deltaTime)
        {
            if (quit) return;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<GameObject> scene = GameObject.all.FindAll(g => g.InScene);
            if (!running)
            {
                running = true;
                foreach (GameObject g in scene) AwakeObject(g);
            }
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject g in scene)
            {
                foreach (Component c in g.components) if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Live(b)) { b.started = true; Call(b, "Start", null); }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Live(b)) Call(b, "Update", null);
            }
            // Rigidbodies move after every Update here, whereas Unity steps physics before Update
            // in each frame.
            foreach (GameObject g in scene)
            {
                Rigidbody body = g.rigidbody;
                if (body != null && g.active) body.Move(deltaTime);
            }
            foreach (Object o in toDestroy.ToArray()) Remove(o);
            toDestroy.Clear();
            Input.EndFrame();
        }

        private static bool Live(MonoBehaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.active && b.gameObject.InScene;
        }

        private static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component) ((Component)o).gameObject.components.Remove((Component)o);
            GameObject g = o as GameObject;
            if ((object)g == null) return;
            GameObject.all.Remove(g);
            foreach (Component k in g.components) k.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray()) Remove(child.gameObject);
            g.transform.Attach(null);
        }

        /// <summary>Runs Awake on an active object's behaviours once the scene is loaded.</summary>
        internal static void AwakeObject(GameObject g)
        {
            if (!running || !g.active || !g.InScene) return;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.awoken) { b.awoken = true; Call(b, "Awake", null); }
            }
        }

        internal static void AwakeTree(GameObject g)
        {
            AwakeObject(g);
            foreach (Transform child in g.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        /// <summary>Calls a method of any access by name, with the argument where it takes one.</summary>
        internal static void Call(MonoBehaviour b, string name, object argument)
        {
            string key = b.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets this frame's input before Player.Step; one-frame events clear after it.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static bool fire1Down, fire1Up;
        public static List<KeyCode> keysDown = new List<KeyCode>();

        public static bool GetButtonDown(string button) { return button == "Fire1" && fire1Down; }
        public static bool GetButtonUp(string button) { return button == "Fire1" && fire1Up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void EndFrame()
        {
            fire1Down = fire1Up = false;
            touches = new Touch[0];
            keysDown.Clear();
        }
    }

    public enum RuntimePlatform { WindowsPlayer, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Both values are fixed here, unlike Unity, which reports where the player is actually
        /// running.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static void Quit() { Player.quit = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1024 by 768 that any code may assign, unlike Unity, whose read-only values
        /// follow the actual window.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values stay in memory only and are lost when the process ends, unlike Unity, which saves
        /// them.
        /// </summary>
        private static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) { ints[key] = value; }
    }
}
