global using static Scenes;
using System.Reflection;
using Server;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: an empty world whose scenes example/Scenes.cs builds, fresh PlayerPrefs and
/// files in a folder of the test's own, the game's static fields back to their start values, and the
/// backend stand-in on demand.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "wordgame-tests", Guid.NewGuid().ToString("N"));
    protected BackendServer server;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Host.Reset();
        PlayerPrefs.DeleteAll();
        ResetGameStatics();
        Scenes.Register();
    }

    /// <summary>Loads a scene as the engine does: its objects wake at the end of this frame.</summary>
    protected static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Host.Step();
    }

    /// <summary>The game keeps flags and singletons in static fields; a new run starts them at their defaults.</summary>
    static void ResetGameStatics()
    {
        foreach (var type in typeof(InputManager).Assembly.GetTypes().Where(t => t.Namespace == null && !t.IsGenericTypeDefinition))
            for (var t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition)
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
    }

    /// <summary>Starts the backend stand-in and points the engine's WWW at it.</summary>
    protected BackendServer StartServer()
    {
        server = BackendServer.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER", server.Origin);
        return server;
    }

    public virtual void Dispose()
    {
        server?.Dispose();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Host.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
