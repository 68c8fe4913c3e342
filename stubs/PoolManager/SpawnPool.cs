// Stand-in for PoolManager (PathologicalGames): SpawnPool, PrefabPool and PreRuntimePoolItem.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Each SpawnPool keeps one PrefabPool per prefab, which holds lists of spawned and despawned
    /// instances. Spawn reuses a despawned instance or instantiates a new one, and it creates the
    /// PrefabPool on first use. Despawn moves the instance back, deactivates it and may start a
    /// coroutine that destroys the excess. Instances destroyed from outside are dropped from the
    /// lists before reuse.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        // Prefab by name, for every prefab this pool has a PrefabPool for.
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        public Transform group
        {
            get { return transform; }
        }

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
                poolName = gameObject.name.EndsWith("Pool") ? gameObject.name.Substring(0, gameObject.name.Length - 4) : gameObject.name;
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        // Registers the prefab and preloads prefabPool.preloadAmount despawned instances.
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null || prefabs.ContainsKey(prefabPool.prefab.name))
                return;
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            prefabs[prefabPool.prefab.name] = prefabPool.prefab;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = prefabPool.NewInstance(Vector3.zero, Quaternion.identity);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        // Adds an instance that already exists into the prefab pool named prefabName.
        public void Add(Transform instance, string prefabName, bool despawn, bool parent)
        {
            PrefabPool prefabPool = null;
            foreach (PrefabPool pp in prefabPools)
                if (pp.prefab != null && pp.prefab.name == prefabName)
                    prefabPool = pp;
            if (prefabPool == null)
            {
                Debug.LogError(string.Format("SpawnPool {0}: no prefab pool named '{1}' to add '{2}' to.", poolName, prefabName, instance.name));
                return;
            }
            if (parent)
                instance.SetParent(group);
            if (prefabPool.spawned.Contains(instance) || prefabPool.despawned.Contains(instance))
                return;
            if (despawn)
            {
                instance.gameObject.SetActive(false);
                prefabPool.despawned.Add(instance);
            }
            else
            {
                prefabPool.spawned.Add(instance);
            }
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, null);
        }

        // Reuses a despawned instance of the prefab or makes a new one, places it, activates it
        // and sends it OnSpawned(SpawnPool).
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": cannot spawn a null prefab.");
                return null;
            }
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
                if (prefabPool.spawnPool != this)
                {
                    Debug.LogError(string.Format("SpawnPool {0}: another prefab is already pooled as '{1}'.", poolName, prefab.name));
                    return null;
                }
            }
            Transform inst = prefabPool.TakeDespawned();
            if (inst == null)
                inst = prefabPool.NewInstance(pos, rot);
            inst.SetParent(parent != null ? parent : group);
            inst.position = pos;
            inst.rotation = rot;
            prefabPool.spawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform prefab;
            if (!prefabs.TryGetValue(prefabName, out prefab))
            {
                Debug.LogError(string.Format("SpawnPool {0}: no prefab named '{1}'.", poolName, prefabName));
                return null;
            }
            return Spawn(prefab, pos, rot, null);
        }

        // Sends OnDespawned(SpawnPool), deactivates the instance and keeps it for reuse.
        public void Despawn(Transform instance)
        {
            PrefabPool prefabPool = null;
            foreach (PrefabPool pp in prefabPools)
                if (pp.spawned.Contains(instance))
                    prefabPool = pp;
            if (prefabPool == null)
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} was not spawned by this pool.", poolName, instance == null ? "null" : instance.name));
                return;
            }
            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(group);
            if (prefabPool.cullDespawned && prefabPool.TotalCount > prefabPool.cullAbove && !prefabPool.culling)
            {
                prefabPool.culling = true;
                StartCoroutine(Cull(prefabPool));
            }
        }

        public void DespawnAll()
        {
            List<Transform> all = new List<Transform>();
            foreach (PrefabPool pp in prefabPools)
            {
                pp.spawned.RemoveAll(t => t == null);
                all.AddRange(pp.spawned);
            }
            foreach (Transform inst in all)
                Despawn(inst);
        }

        public bool IsSpawned(Transform instance)
        {
            if (instance == null)
                return false;
            foreach (PrefabPool pp in prefabPools)
                if (pp.spawned.Contains(instance))
                    return true;
            return false;
        }

        private PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pp in prefabPools)
                if (pp.prefab == prefab)
                    return pp;
            return null;
        }

        // After cullDelay seconds, destroys despawned instances while the total is above cullAbove.
        private IEnumerator Cull(PrefabPool prefabPool)
        {
            yield return new WaitForSeconds(prefabPool.cullDelay);
            prefabPool.despawned.RemoveAll(t => t == null);
            // Every excess despawned instance is destroyed in this one pass. The library's
            // PrefabPool also has a cullMaxPerPass setting that caps each pass, which this stub
            // lacks.
            while (prefabPool.TotalCount > prefabPool.cullAbove && prefabPool.despawned.Count > 0)
            {
                Transform inst = prefabPool.despawned[prefabPool.despawned.Count - 1];
                prefabPool.despawned.RemoveAt(prefabPool.despawned.Count - 1);
                Destroy(inst.gameObject);
            }
            prefabPool.culling = false;
        }
    }

    [System.Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        /// <summary>
        /// The library's PrefabPool also has limitInstances, limitAmount and preloadTime settings.
        /// This stub has none of them, so a pool grows without limit and preloads all at once.
        /// </summary>
        public int preloadAmount = 1;
        public bool cullDespawned = false;
        public int cullAbove = 50;
        public int cullDelay = 60;

        [System.NonSerialized] public SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        internal bool culling;

        public PrefabPool()
        {
        }

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal int TotalCount
        {
            get { return spawned.Count + despawned.Count; }
        }

        // Instances destroyed from outside (for example with a room) are dropped here.
        internal Transform TakeDespawned()
        {
            despawned.RemoveAll(t => t == null);
            spawned.RemoveAll(t => t == null);
            if (despawned.Count == 0)
                return null;
            Transform inst = despawned[0];
            despawned.RemoveAt(0);
            return inst;
        }

        internal Transform NewInstance(Vector3 pos, Quaternion rot)
        {
            GameObject go = Object.Instantiate(prefab.gameObject, pos, rot);
            go.transform.SetParent(spawnPool.group);
            return go.transform;
        }
    }

    // Puts an instance that already exists into a pool when Init() runs (or on Start).
    public class PreRuntimePoolItem : MonoBehaviour
    {
        public string poolName = "";
        public string prefabName = "";
        public bool despawnOnStart;

        private bool added;

        public void Init()
        {
            if (added)
                return;
            SpawnPool pool;
            if (!PoolManager.Pools.TryGetValue(poolName, out pool))
            {
                Debug.LogError(string.Format("PreRuntimePoolItem on {0}: no pool named '{1}'.", gameObject.name, poolName));
                return;
            }
            added = true;
            pool.Add(transform, prefabName, despawnOnStart, true);
        }

        private void Start()
        {
            Init();
        }
    }
}
