using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world: no objects, empty PlayerPrefs, fresh modules.
public abstract class World : IDisposable
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
            dir = dir.Parent;
        return dir.FullName;
    }

    protected World()
    {
        Engine.ResourcesPath = Path.Combine(Root, "Resources");
        Engine.StreamingAssetsPath = Path.Combine(Root, "StreamingAssets");
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests");
        Engine.Reset();
        // The game's rolls repeat from test to test.
        UnityEngine.Random.InitState(1);
        // The plain singletons (SaveManager, UIManager...) start anew too.
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            var baseType = type.BaseType;
            if (baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                baseType.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        Engine.RunInitializeOnLoadMethods(typeof(GameManager).Assembly);
    }

    // What the first scene holds, as the host makes it: the canvas with the intro video, the music
    // and GameManager. Runs frames until the intro video has ended.
    protected static GameManager StartGame(bool debug = false, int frames = 5)
    {
        var go = new GameObject("GameManager");
        go.AddComponent<UnityEngine.UI.CanvasScaler>();
        go.AddComponent<UnityEngine.Video.VideoPlayer>();
        go.AddComponent<AudioSource>();
        var manager = go.AddComponent<GameManager>();
        manager.isDebug = debug;
        Engine.RunFrames(frames);
        return manager;
    }

    protected static void Click(string path)
    {
        GameObject.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Engine.RunFrames(1);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
    }
}
