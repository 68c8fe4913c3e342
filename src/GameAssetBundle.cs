using UnityEngine;

/// <summary>
/// A loaded asset bundle. Prefabs come out as new instances in the scene; other assets (sprites,
/// clips) as the asset itself.
/// </summary>
public class GameAssetBundle
{
    public string name;
    public AssetBundle bundle;

    public GameAssetBundle(string _name, AssetBundle _bundle)
    {
        name = _name;
        bundle = _bundle;
    }

    public GameObject LoadAsset(string _assetName)
    {
        return LoadAsset<GameObject>(_assetName);
    }

    public T LoadAsset<T>(string _assetName) where T : Object
    {
        if (bundle == null)
        {
            return null;
        }
        if (typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(GameObject))
        {
            var prefab = bundle.LoadAsset<GameObject>(_assetName);
            if (prefab == null)
            {
                return null;
            }
            var instance = Object.Instantiate(prefab);
            instance.name = prefab.name;
            return typeof(T) == typeof(GameObject) ? instance as T : instance.GetComponent<T>();
        }
        return bundle.LoadAsset<T>(_assetName);
    }
}
