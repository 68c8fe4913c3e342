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
        ResetSingletons();
        Engine.RunInitializeOnLoadMethods(typeof(GameManager).Assembly);
    }

    // The plain singletons (SaveManager, UIManager...) start anew.
    static void ResetSingletons()
    {
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            var baseType = type.BaseType;
            if (baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                baseType.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    // A new session on the same save: the world is emptied as at quit, the saved prefs file is
    // put back, and the plain singletons start anew.
    protected static void Restart()
    {
        PlayerPrefs.Save();
        string saved = File.ReadAllText(PlayerPrefs.FilePath);
        Engine.Reset();
        File.WriteAllText(PlayerPrefs.FilePath, saved);
        PlayerPrefs.Reload();
        ResetSingletons();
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

    // A bundles folder of the test's own, beside the project's bundles (linked in unchanged): the
    // engine content the test writes there is loaded as the bundles would hold it.
    protected static string BundlesBeside(string name)
    {
        string bundles = Path.Combine(Path.GetTempPath(), "GameTests", name);
        if (Directory.Exists(bundles))
            Directory.Delete(bundles, true);
        Directory.CreateDirectory(bundles);
        foreach (var dir in Directory.GetDirectories(Path.Combine(Root, "StreamingAssets")))
            Directory.CreateSymbolicLink(Path.Combine(bundles, Path.GetFileName(dir)), dir);
        Engine.StreamingAssetsPath = bundles;
        return bundles;
    }

    // The tutorial is done, so the start enters the camp.
    protected static void SkipTutorial()
    {
        foreach (var step in new[] { 100, 101, 200, 201, 202 })
            Singleton<SaveManager>.Instance.SaveGuid(step);
    }

    // The follow camera that rooms share; it stays from room to room.
    protected static CameraFollow MainCamera()
    {
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<CameraFollow>();
        follow.flashRen = new GameObject("Flash").AddComponent<SpriteRenderer>();
        cam.SetActive(true);
        UnityEngine.Object.DontDestroyOnLoad(cam);
        UnityEngine.Object.DontDestroyOnLoad(follow.flashRen.gameObject);
        return follow;
    }

    // A seller (seller 1) as a room holds it: its skeleton with the talk trigger, and its stands of
    // goods, each given as its object line ("A position=5,0,0").
    protected static string SellerPrefab(string position, params string[] stands)
    {
        var text = "Seller position=" + position + "\n  + Seller infos.0.sellerId=1 infos.0.weight=1 skel=@Skel goodsBase=@Goods\n"
            + "  Skel\n    + Spine.Unity.SkeletonAnimation\n    + BoxCollider2D isTrigger=true\n  Goods\n";
        foreach (var stand in stands)
        {
            var at = "@Goods/" + stand.Split(' ')[0];
            text += "    " + stand + "\n      + BoxCollider2D isTrigger=true\n"
                + "      + Goods spRen=" + at + "/Icon costIcon=" + at + "/Cost costTxt=" + at + "/Cost/Text\n"
                + "      Icon\n        + SpriteRenderer\n      Cost\n        + SpriteRenderer\n        Text\n          + TextMesh\n      jiapai\n";
        }
        return text;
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
