using System.Reflection;
using Server;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: an empty world, fresh PlayerPrefs and files in a folder of the test's own,
/// the game's static fields back to their start values, and the backend stand-in on demand.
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

    /// <summary>A scene object with the given components, as the scene file would hold it.</summary>
    internal static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>An object whose Awake waits for SetActive(true), so inspector values can be set first, as a scene's objects get them.</summary>
    internal static GameObject Inactive(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    public virtual void Dispose()
    {
        server?.Dispose();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Host.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
