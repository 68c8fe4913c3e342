// Stand-in for the Unity engine (UnityEngine): AssetBundle (a bundle is a folder of asset files).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);
        static bool hooked;

        string folder;
        readonly List<Object> loadedAssets = new List<Object>();

        AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnReset += () =>
                {
                    // A fresh world has no bundle loaded: the old ones read as destroyed.
                    foreach (var bundle in new List<AssetBundle>(loadedBundles.Values))
                        bundle.Unload(false);
                };
            }
            string full = Path.GetFullPath(path);
            if (!Directory.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (loadedBundles.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle();
            bundle.folder = full;
            bundle.name = Path.GetFileName(full.TrimEnd('/', '\\'));
            loadedBundles[full] = bundle;
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            request.assetBundle = LoadFromFile(path);
            request.FinishNextFrame();
            return request;
        }

        public bool Contains(string name)
        {
            return FindFile(name, null) != null;
        }

        public string[] GetAllAssetNames()
        {
            if (folder == null)
                return new string[0];
            var names = new List<string>();
            foreach (var f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                names.Add(Path.GetRelativePath(folder, f).Replace('\\', '/').ToLowerInvariant());
            return names.ToArray();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            string file = FindFile(name, type);
            if (file == null)
                return null;
            var asset = AssetFiles.Load(file, type);
            if (asset != null && !loadedAssets.Contains(asset))
                loadedAssets.Add(asset);
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { bundle = this, assetName = name, assetType = type };
            request.FinishNextFrame();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (folder == null)
                return;
            if (unloadAllLoadedObjects)
            {
                foreach (var a in loadedAssets)
                    if (a != null)
                        AssetFiles.Unload(a);
            }
            loadedAssets.Clear();
            loadedBundles.Remove(folder);
            folder = null;
            DestroyImmediate(this);
        }

        // The path (without extension) of the bundle's file whose base name is `name`, any case;
        // `name` may also be a path inside the bundle ("assets/ui/Foo.prefab").
        string FindFile(string name, Type type)
        {
            // A null or empty name gives null here, whereas Unity's LoadAsset throws for a null or
            // empty asset name.
            if (folder == null || string.IsNullOrEmpty(name))
                return null;
            string wanted = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            foreach (var f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(f), wanted, StringComparison.OrdinalIgnoreCase)
                    && AssetFiles.Fits(f, type))
                    return Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f));
            }
            return null;
        }
    }
}
