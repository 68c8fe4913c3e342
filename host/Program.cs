// The start: does the Unity player's part and no more. It points the engine stand-in at
// Resources/ and StreamingAssets/, runs the [RuntimeInitializeOnLoadMethod] methods, creates what
// the first scene holds, runs frames, and takes the player's input as lines on standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string root = Directory.GetCurrentDirectory();
        while (!File.Exists(Path.Combine(root, "Game.csproj")) && Directory.GetParent(root) != null)
            root = Directory.GetParent(root).FullName;
        Engine.ResourcesPath = Path.Combine(root, "Resources");
        Engine.StreamingAssetsPath = Path.Combine(root, "StreamingAssets");
        Engine.RunInitializeOnLoadMethods(typeof(GameManager).Assembly);
        // The first scene's one object: the canvas with the intro video, the music and GameManager.
        var go = new GameObject("GameManager");
        go.AddComponent<UnityEngine.UI.CanvasScaler>();
        go.AddComponent<UnityEngine.Video.VideoPlayer>();
        go.AddComponent<AudioSource>();
        go.AddComponent<GameManager>().isDebug = args.Contains("--debug");
        Engine.RunFrames(1);
        Console.WriteLine("Commands: <frames>, click <path>, press <path>, slide <path> <value>, type <path> <text>, axis <name> <value>, tap <x> <y>, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (int.TryParse(words[0], out int frames)) Engine.RunFrames(frames);
            else if (words[0] == "click") Click(words.Length > 1 ? words[1] : "");
            else if (words[0] == "press") Press(words.Length > 1 ? words[1] : "");
            else if (words[0] == "slide" && words.Length > 1) Slide(words[1]);
            else if (words[0] == "type" && words.Length > 1) Type(words[1]);
            else if (words[0] == "show") Show();
            else if (words[0] == "axis" && words.Length > 1) Axis(words[1]);
            else if (words[0] == "tap" && words.Length > 1) Tap(words[1]);
            else Console.WriteLine("unknown command: " + line);
        }
        // Unity writes PlayerPrefs to disk when the player quits.
        PlayerPrefs.Save();
        Console.WriteLine("bye");
        return 0;
    }

    // A touch at a screen position, ended on this frame.
    static void Tap(string arg)
    {
        var xy = arg.Split(' ').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        Input.Tap(new Vector2(xy[0], xy[1]));
        Engine.RunFrames(1);
    }

    static void Axis(string arg)
    {
        var parts = arg.Split(' ');
        Input.SetAxis(parts[0], parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 0f);
    }

    // A path names objects from a root down; a number picks a child by index (rows cloned from
    // one template share a name).
    static GameObject Resolve(string path)
    {
        Transform t = null;
        foreach (var part in path.Split('/'))
        {
            if (t == null)
                t = Engine.AllGameObjects.Where(g => g.transform.parent == null && g.name == part).Select(g => g.transform).FirstOrDefault();
            else
                t = int.TryParse(part, out int i) && i < t.childCount ? t.GetChild(i) : t.Find(part);
            if (t == null) return null;
        }
        return t == null ? null : t.gameObject;
    }

    // The shown control at the path that takes the input, or null after saying so.
    static T Control<T>(string path, string what) where T : class
    {
        var go = Resolve(path);
        var control = go == null || !go.activeInHierarchy ? null : go.GetComponent<T>();
        if (control == null) Console.WriteLine("no " + what + " at " + path);
        return control;
    }

    // As in Unity, an exception in a handler is logged and the game goes on.
    static void Handle(Action handler)
    {
        try { handler(); }
        catch (Exception e) { Debug.LogException(e); }
        Engine.RunFrames(1);
    }

    // A click on any control that takes one: a button, a toggle.
    static void Click(string path)
    {
        var control = Control<UnityEngine.EventSystems.IPointerClickHandler>(path, "button");
        if (control != null) Handle(() => control.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)));
    }

    // Pointer down, a frame, pointer up.
    static void Press(string path)
    {
        var control = Control<UnityEngine.EventSystems.IPointerDownHandler>(path, "press control");
        if (control == null) return;
        Handle(() => control.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null)));
        var up = (control as Component).GetComponent<UnityEngine.EventSystems.IPointerUpHandler>();
        if (up != null) Handle(() => up.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null)));
    }

    static void Slide(string arg)
    {
        var parts = arg.Split(' ');
        var slider = Control<UnityEngine.UI.Slider>(parts[0], "slider");
        if (slider != null) Handle(() => slider.value = float.Parse(parts.Length > 1 ? parts[1] : "0", System.Globalization.CultureInfo.InvariantCulture));
    }

    static void Type(string arg)
    {
        var parts = arg.Split(' ', 2);
        var field = Control<UnityEngine.UI.InputField>(parts[0], "input field");
        if (field != null) Handle(() => field.text = parts.Length > 1 ? parts[1] : "");
    }

    // What the screen shows: every active object with its text and its buttons.
    static void Show()
    {
        foreach (var go in Engine.AllGameObjects.Where(g => g.activeInHierarchy && g.transform.parent == null))
            Print(go.transform, 0);
    }

    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        var text = t.GetComponent<UnityEngine.UI.Text>();
        var toggle = t.GetComponent<UnityEngine.UI.Toggle>();
        var slider = t.GetComponent<UnityEngine.UI.Slider>();
        var field = t.GetComponent<UnityEngine.UI.InputField>();
        string extra = (text != null ? " \"" + text.text + "\"" : "") + (t.GetComponent<UnityEngine.UI.Button>() != null ? " [button]" : "")
            + (toggle != null ? (toggle.isOn ? " [toggle on]" : " [toggle]") : "") + (slider != null ? " [slider " + slider.value + "]" : "")
            + (field != null ? " [input \"" + field.text + "\"]" : "") + (t.GetComponent<UnityEngine.EventSystems.IPointerDownHandler>() != null ? " [press]" : "");
        Console.WriteLine(new string(' ', depth * 2) + t.GetSiblingIndex() + " " + t.name + extra);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
    }
}
