using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 小对象池: instances of one Resources prefab, reused after they are recycled.
/// </summary>
public class MiniPools
{
    public string Name;
    public int Id { get; private set; }

    private Transform m_root;
    private GameObject m_prefab;
    private readonly List<GameObject> m_free = new List<GameObject>();
    private readonly Dictionary<GameObject, Timer.TimerProc> m_used = new Dictionary<GameObject, Timer.TimerProc>();

    public MiniPools(int id)
    {
        Id = id;
    }

    /// <summary>
    /// Recycled objects wait under root; the prefab is loaded from Resources.
    /// </summary>
    public void initLoading(Transform root, string path)
    {
        m_root = root;
        m_prefab = Resources.Load<GameObject>(path);
        if (m_prefab == null)
        {
            debug.log("MiniPools", Name, "prefab not found:", path);
        }
    }

    /// <summary>
    /// An instance under target at the local offset; time &gt; 0 recycles it after that many
    /// seconds (-1: kept until recycled). Null when the prefab or the target is missing.
    /// </summary>
    public GameObject GetGameObject(GameObject target, Vector3 off, float time)
    {
        if (m_prefab == null || target == null)
        {
            return null;
        }
        GameObject go = null;
        while (go == null && m_free.Count > 0)
        {
            go = m_free[m_free.Count - 1];
            m_free.RemoveAt(m_free.Count - 1);
        }
        if (go == null)
        {
            go = Object.Instantiate(m_prefab);
            go.name = m_prefab.name;
        }
        go.transform.SetParent(target.transform, false);
        go.transform.localPosition = off;
        go.SetActive(true);
        Timer.TimerProc proc = null;
        if (time > 0f)
        {
            proc = Timer.Instance.Add(time, 1, () => RecycleGameObject(go));
        }
        m_used[go] = proc;
        return go;
    }

    /// <summary>
    /// Puts an instance of this pool back; other objects are left alone.
    /// </summary>
    public void RecycleGameObject(GameObject go)
    {
        Timer.TimerProc proc;
        if (go == null || !m_used.TryGetValue(go, out proc))
        {
            return;
        }
        m_used.Remove(go);
        if (proc != null)
        {
            Timer.Instance.Remove(proc);
        }
        go.SetActive(false);
        go.transform.SetParent(m_root, false);
        m_free.Add(go);
    }

    public void Clear()
    {
        foreach (var pair in m_used)
        {
            if (pair.Value != null)
            {
                Timer.Instance.Remove(pair.Value);
            }
            if (pair.Key != null)
            {
                Object.Destroy(pair.Key);
            }
        }
        foreach (var go in m_free)
        {
            if (go != null)
            {
                Object.Destroy(go);
            }
        }
        m_used.Clear();
        m_free.Clear();
    }
}
