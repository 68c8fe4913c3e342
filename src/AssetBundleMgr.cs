/*
 * Caches AssetBundles from StreamingAssets by file name in one static dictionary. Every loader
 * goes through GetBundle, which reads a bundle file on its first request, and Unload releases a
 * bundle and drops its entry. The async variants wait one UniRx frame, then do the same
 * synchronous load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// Loads the asset bundles from StreamingAssets once each and hands out their assets.
/// </summary>
public static class AssetBundleMgr
{
    private static readonly Dictionary<string, GameAssetBundle> m_bundles = new Dictionary<string, GameAssetBundle>();

    private static GameAssetBundle GetBundle(string _bundleName)
    {
        GameAssetBundle bundle;
        // An entry holding a null bundle, left by a failed load, is loaded again on each request
        // rather than kept as missing.
        if (!m_bundles.TryGetValue(_bundleName, out bundle) || bundle.bundle == null)
        {
            bundle = new GameAssetBundle(_bundleName, AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, _bundleName)));
            if (bundle.bundle == null)
            {
                Debug.LogError("AssetBundle not found: " + _bundleName);
            }
            // A failed load is stored too, so callers get an object whose LoadAsset returns null,
            // not a null bundle.
            m_bundles[_bundleName] = bundle;
        }
        return bundle;
    }

    public static GameObject LoadAssetBundle(string _bundleName, string _assetName)
    {
        return GetBundle(_bundleName).LoadAsset(_assetName);
    }

    public static T LoadAssetBundleObj<T>(string _bundleName, string _assetName) where T : UnityEngine.Object
    {
        return GetBundle(_bundleName).LoadAsset<T>(_assetName);
    }

    /// <summary>
    /// The instance arrives on the next frame, as an asynchronous load does.
    /// </summary>
    public static IObservable<GameObject> LoadAssetBundleAsync(string _bundleName, string _assetName)
    {
        // Each emission gives a new instance, as LoadAsset instantiates prefabs.
        return Observable.NextFrame().Select(_ => LoadAssetBundle(_bundleName, _assetName));
    }

    public static IObservable<GameAssetBundle[]> LoadAssetBundlesAsync(params string[] _bundleNames)
    {
        return Observable.NextFrame().Select(_ => _bundleNames.Select(GetBundle).ToArray());
    }

    public static void Unload(string _bundleName, bool _unloadAllLoadedObjects)
    {
        GameAssetBundle bundle;
        if (m_bundles.TryGetValue(_bundleName, out bundle))
        {
            if (bundle.bundle != null)
            {
                bundle.bundle.Unload(_unloadAllLoadedObjects);
            }
            // The entry is dropped even when its bundle was null, so the next GetBundle reads the
            // file again.
            m_bundles.Remove(_bundleName);
        }
    }

    public static void Unload(string[] _bundleNames, bool _unloadAllLoadedObjects)
    {
        foreach (var name in _bundleNames)
        {
            Unload(name, _unloadAllLoadedObjects);
        }
    }
}
