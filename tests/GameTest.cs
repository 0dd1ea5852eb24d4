// Each test starts from fresh statics (every static field of the game, its stand-ins and the host back to its
// initial value, as a new run of the player) and a fresh persistentDataPath; tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    /// <summary>What the game and its stand-ins printed during the test.</summary>
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        foreach (Type t in typeof(MainData).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes()))
        {
            if (t != typeof(MainData)) Reset(t);
        }
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Reset(typeof(MainData));
        PlayerLoop.exceptions.Clear();
        Console.SetOut(Output);
    }

    /// <summary>Puts a type's static fields back to their initial values, as a new run has them.</summary>
    protected static void Reset(Type t)
    {
        if (t.IsGenericTypeDefinition || t.IsDefined(typeof(CompilerGeneratedAttribute))) return;
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        if (t.TypeInitializer == null) return;
        // TypeInitializer.Invoke no longer re-runs an initializer that has run, so a dynamic method calls it.
        var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
        ILGenerator il = rerun.GetILGenerator();
        il.Emit(OpCodes.Call, t.TypeInitializer);
        il.Emit(OpCodes.Ret);
        rerun.Invoke(null, null);
    }

    /// <summary>Whether an object of that name is active in the scene.</summary>
    protected static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>Loads a scene with the host's own scene code.</summary>
    protected static void Load(string scene)
    {
        Host.Boot();
        if (scene != "Splash") PlayerLoop.LoadScene(scene);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(PlayerLoop.exceptions);
    }
}
