// Stand-in for the Unity engine (UnityEngine): the asset files behind Resources and AssetBundle (stand-in only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // <path>.prefab: a prefab in the plain form (see PrefabReader); <path>.asset: a ScriptableObject as
    // JsonUtility JSON; any other file: blank placeholder art of the asked type named after the file.
    public static class AssetFiles
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static bool hooked;

        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".bmp" };
        static readonly string[] audioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        public static Object Load(string pathWithoutExtension, Type type)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnReset += Clear;
            }
            if (type == null)
                type = typeof(Object);
            string full = Path.IsPathRooted(pathWithoutExtension)
                ? pathWithoutExtension
                : Path.Combine(Engine.ResourcesPath ?? "", pathWithoutExtension);
            string dir = Path.GetDirectoryName(full);
            string baseName = Path.GetFileName(full);
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return null;
            var files = new List<string>();
            foreach (var f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase))
                    files.Add(f);
            files.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
            foreach (var f in files)
            {
                if (Fits(f, type))
                    return LoadFile(f, type);
            }
            return null;
        }

        // Whether the file can give an asset of the type (null: any).
        internal static bool Fits(string file, Type type)
        {
            // With no type or Object asked, only prefab, image and audio files fit, so a .asset
            // file is never found this way, whereas Unity's untyped Resources.Load returns a
            // ScriptableObject too.
            if (type == null || type == typeof(Object))
                return PlaceholderType(file, typeof(Object)) != null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool wantsPrefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (ext == ".prefab")
                return wantsPrefab;
            if (ext == ".asset")
                return typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract;
            // A TextAsset never fits any file here, so a text file cannot be loaded as one,
            // whereas Unity loads text files such as .txt, .json and .bytes as TextAsset.
            return !wantsPrefab && !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset);
        }

        // Destroys a loaded asset (AssetBundle.Unload(true)); the next load makes a new one.
        internal static void Unload(Object asset)
        {
            var keys = new List<string>();
            foreach (var kv in cache)
                if (ReferenceEquals(kv.Value, asset))
                    keys.Add(kv.Key);
            foreach (var k in keys)
                cache.Remove(k);
            Object.DestroyImmediate(asset);
        }

        static int Rank(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext == ".prefab" ? 0 : ext == ".asset" ? 1 : 2;
        }

        static Type PlaceholderType(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (type != typeof(Object))
                return type;
            if (ext == ".prefab")
                return typeof(GameObject);
            if (Array.IndexOf(imageExt, ext) >= 0)
                return typeof(Texture2D);
            if (Array.IndexOf(audioExt, ext) >= 0)
                return typeof(AudioClip);
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type made = ext == ".prefab" ? typeof(GameObject) : PlaceholderType(file, type);
            string key = file + "|" + made.FullName;
            Object asset;
            if (!cache.TryGetValue(key, out asset) || asset == null)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (ext == ".prefab")
                    asset = PrefabReader.Read(File.ReadAllText(file), name);
                else if (ext == ".asset")
                {
                    asset = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                }
                else
                    asset = Placeholder(file, made);
                if (asset == null)
                    return null;
                asset.name = name;
                cache[key] = asset;
            }
            if (typeof(Component).IsAssignableFrom(type))
                return ((GameObject)asset).GetComponent(type);
            return asset;
        }

        static Object Placeholder(string file, Type type)
        {
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                int w, h;
                ImageSize(file, out w, out h);
                var tex = new Texture2D(w, h);
                if (type != typeof(Sprite))
                    return tex;
                return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctors = type.GetConstructors(flags);
            Array.Sort(ctors, (a, b) => a.GetParameters().Length.CompareTo(b.GetParameters().Length));
            foreach (var ctor in ctors)
            {
                var ps = ctor.GetParameters();
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                try
                {
                    return (Object)ctor.Invoke(args);
                }
                catch (TargetInvocationException)
                {
                }
            }
            return null;
        }

        // Size from a PNG header; 100x100 for anything else (a blank placeholder file).
        static void ImageSize(string file, out int w, out int h)
        {
            w = 100;
            h = 100;
            var b = new byte[24];
            using (var s = File.OpenRead(file))
            {
                if (s.Read(b, 0, 24) < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G')
                    return;
            }
            w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
            h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
        }

        static void Clear()
        {
            foreach (var a in cache.Values)
                if (a != null)
                    Object.DestroyImmediate(a);
            cache.Clear();
        }
    }
}
