// Stand-in for PoolManager (PathologicalGames): PoolManager.Pools, the registry of spawn pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Keeps spawn pools by name in one static dictionary. SpawnPool adds itself on Awake and
    /// removes itself on OnDestroy, and the dictionary is emptied whenever Engine.OnReset fires.
    /// </summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        internal SpawnPoolsDict()
        {
            Engine.OnReset += pools.Clear;
        }

        public int Count
        {
            get { return pools.Count; }
        }

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(key, out pool))
                    throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found. Pools={1}", key, string.Join(", ", pools.Keys)));
                return pool;
            }
        }

        public bool ContainsKey(string poolName)
        {
            return pools.ContainsKey(poolName);
        }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            return pools.TryGetValue(poolName, out spawnPool);
        }

        // A new GameObject "<poolName>Pool" carrying a SpawnPool, which registers itself on Awake.
        public SpawnPool Create(string poolName)
        {
            GameObject owner = new GameObject(poolName + "Pool");
            return owner.AddComponent<SpawnPool>();
        }

        internal void Add(SpawnPool spawnPool)
        {
            SpawnPool existing;
            if (pools.TryGetValue(spawnPool.poolName, out existing))
            {
                if (existing != spawnPool)
                    Debug.LogError(string.Format("A pool with the name '{0}' already exists.", spawnPool.poolName));
                return;
            }
            pools.Add(spawnPool.poolName, spawnPool);
        }

        internal void Remove(SpawnPool spawnPool)
        {
            SpawnPool existing;
            if (spawnPool.poolName != null && pools.TryGetValue(spawnPool.poolName, out existing) && ReferenceEquals(existing, spawnPool))
                pools.Remove(spawnPool.poolName);
        }
    }
}
