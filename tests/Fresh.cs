using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game and the stand-in engine keep static state; each test starts from a fresh copy of it,
/// as a new run of the game would.
/// </summary>
static class Fresh
{
    public static void State()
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
    }
}
