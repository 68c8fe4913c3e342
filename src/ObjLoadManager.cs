/*
 * Creates and removes game objects through three routes: a PathologicalGames spawn pool when that
 * pool already holds the prefab, an asset bundle load otherwise, and Resources.Load with a
 * per-path prefab cache. Objects loaded from a bundle can be registered into the pool, using
 * preload and culling values from the prefab table when their name has a row there. DestroyObj
 * mirrors this by despawning into the GlobalConfig.Key_PrefabPool pool when it holds the prefab,
 * and destroying the object otherwise.
 */
using CSV;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class ObjLoadManager
{
    private static Dictionary<string, GameObject> LoadDic = new Dictionary<string, GameObject>();
    public static GameObject LoadObj(string objName, string prefabPool, string objBundleName, Vector3 pos, Quaternion rot, Transform parent, bool addIntoPool = false)
    {
        SpawnPool pool;
        GameObject res;
        if (PoolManager.Pools.TryGetValue(prefabPool, out pool))
        {
            if (pool.prefabs.ContainsKey(objName))
            {
                // A pool hit returns at once: pos and rot go straight to Spawn and the parent
                // argument is not applied on this path.
                res = pool.Spawn(objName, pos, rot).gameObject;
                return res;
            }
        }
        res = AssetBundleMgr.LoadAssetBundleObj<GameObject>(objBundleName, objName);
        if (!res)
        {
            debug.log("加载的对象无效!!", objName, prefabPool, objBundleName, pos, rot, parent);
            return null;
        }
        if (addIntoPool)
        {
            // Strips the name with the same helper DestroyObj uses, so a later DestroyObj on an
            // instance can find this prefab in the pool by name.
            res.name = UtilFunc.RemoveCloneString(res.name);
            if (prefab.Instance().Datadic.ContainsKey(res.name))
            {
                prefab.line l = prefab.getline(res.name);
                GameUtils.AddPrefabIntoPool(res.transform, l.preLoadNum, l.cullAbove, l.cullDelay);
            }
            else
                GameUtils.AddPrefabIntoPool(res.transform, 0, 1, 5);
            PreRuntimePoolItem poolItem = UnGfx.GetSafeComponent<PreRuntimePoolItem>(res);
            poolItem.poolName = GlobalConfig.Key_PrefabPool;
            poolItem.prefabName = res.name;
            poolItem.despawnOnStart = false;
            poolItem.Init();
        }
        else
        {
            // Only the non-pooled branch is reparented, so the local position and rotation set
            // below are relative to parent there.
            res.transform.parent = parent;
        }
        res.transform.localPosition = pos;
        res.transform.localRotation = rot;

        return res;
    }

    public static GameObject LoadObj(string ResourcesPath)
    {
        GameObject goload;
        if (LoadDic.ContainsKey(ResourcesPath))
        {
            goload = LoadDic[ResourcesPath];
        }
        else
        {
            goload = Resources.Load(ResourcesPath) as GameObject;
            // The load result is cached even when it is null, so each path is loaded at most once
            // while every call still instantiates a new copy.
            LoadDic.Add(ResourcesPath, goload);
        }
        return GameObject.Instantiate(goload);
    }
    public static GameObject LoadObj(GameObject obj)
    {
        return GameObject.Instantiate(obj);
    }

    /// <summary>
    /// Only objects whose stripped name is a prefab of the Key_PrefabPool pool are despawned;
    /// anything else is destroyed outright.
    /// </summary>
    public static void DestroyObj(GameObject obj)
    {
        SpawnPool pool;
        if (PoolManager.Pools.TryGetValue(GlobalConfig.Key_PrefabPool, out pool))
        {
            if (pool.prefabs.ContainsKey(UtilFunc.RemoveCloneString(obj.name)))
            {
                pool.Despawn(obj.transform);
                return;
            }
        }
        GameObject.Destroy(obj);
    }
}
