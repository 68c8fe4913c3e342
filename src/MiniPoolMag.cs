using System.Collections.Generic;

/// <summary>
/// 小对象池管理: makes the pools and disposes them by id.
/// </summary>
public static class MiniPoolMag
{
    private static readonly Dictionary<int, MiniPools> s_pools = new Dictionary<int, MiniPools>();
    private static int s_nextId;

    public static MiniPools CreateMiniPool()
    {
        var pool = new MiniPools(++s_nextId);
        s_pools[pool.Id] = pool;
        return pool;
    }

    /// <summary>
    /// Destroys the pool's objects and forgets the pool.
    /// </summary>
    public static void Dispose(int id)
    {
        MiniPools pool;
        if (s_pools.TryGetValue(id, out pool))
        {
            pool.Clear();
            s_pools.Remove(id);
        }
    }
}
