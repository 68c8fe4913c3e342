// Stand-in for the Unity engine (UnityEngine): Resources, TextAsset, ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake", null, false);
            Messages.Call(so, "OnEnable", null, false);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml" };
        static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
        static bool hooked;

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = LoadText(path);
                if (text != null || systemTypeInstance == typeof(TextAsset)) return text;
            }
            Object asset = AssetFiles.Load(path, systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static TextAsset LoadText(string path)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnReset += () => texts.Clear();
            }
            TextAsset cached;
            if (texts.TryGetValue(path, out cached) && cached != null) return cached;
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Engine.ResourcesPath ?? "", path + ext);
                if (!File.Exists(file)) continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileName(path);
                texts[path] = asset;
                return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            string dir = Path.Combine(Engine.ResourcesPath ?? "", path);
            if (Directory.Exists(dir))
            {
                List<string> names = new List<string>();
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(Engine.ResourcesPath ?? "", f);
                    rel = Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)).Replace('\\', '/');
                    if (!names.Contains(rel)) names.Add(rel);
                }
                names.Sort(StringComparer.Ordinal);
                foreach (string n in names)
                {
                    T asset = Load<T>(n);
                    if (asset != null) result.Add(asset);
                }
            }
            else
            {
                T asset = Load<T>(path);
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing. The returned operation only completes on the next frame, and loaded
            // text assets stay cached until Engine.OnReset clears them. Unity unloads assets that
            // nothing references any more.
            AsyncOperation op = new AsyncOperation();
            op.FinishNextFrame();
            return op;
        }
    }
}
