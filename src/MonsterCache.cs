/*
 * Pools spawned GameObjects together with the prefab each came from, in one list shared by the
 * whole process. Enqueue stores a pair. Dequeue removes and returns the first pooled object for a
 * given prefab, or null if there is none. Clear destroys every pooled object and empties the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterCache
{
    private struct Record
    {
        public GameObject prefab;
        public GameObject go;

        public Record(GameObject prefab, GameObject go) { this.prefab = prefab; this.go = go; }
    }

    private static List<Record> list = new List<Record>();

    public static void Enqueue(GameObject prefab, GameObject go)
    {
        list.Add(new Record(prefab, go));
    }

    public static GameObject Dequeue(GameObject prefab)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].prefab == prefab)
            {
                var go = list[i].go;
                QuickRemove(i);
                return go;
            }
        }
        return null;
    }

    public static void Clear()
    {
        for (int i = 0; i < list.Count; i++)
        {
            UnityEngine.Object.Destroy(list[i].go);
        }
        list.Clear();
    }

    /// <summary>
    /// Removes in constant time by moving the last record into the freed slot, so list order is not
    /// kept. Removing index 0 of three records moves record 2 into slot 0.
    /// </summary>
    private static void QuickRemove(int idx)
    {
        var cnt = list.Count;
        if (cnt > 1)
        {
            list[idx] = list[cnt - 1];
        }
        list.RemoveAt(cnt - 1);
    }
}
