// Stand-in for the Unity engine (UnityEngine): CompositeCollider2D (merges the usedByComposite colliders below it).
using System.Collections.Generic;

namespace UnityEngine
{
    // The merge joins source shapes that meet along shared edges (as grid cells do): edges met
    // from both sides cancel out and the rest are chained into outlines, in this collider's
    // local space. Shapes that overlap without sharing edges are kept as separate outlines.
    public class CompositeCollider2D : Collider2D
    {
        private Vector2[][] m_Generated;

        /// <summary>
        /// Reading pathCount rebuilds the outlines from the current source colliders.
        /// GetPathPointCount and GetPath reuse the last build, and only build when none exists yet.
        /// So they show collider changes only after pathCount or LocalPaths has been read again. By
        /// default, Unity regenerates composite geometry when its source colliders change, not when
        /// it is read.
        /// </summary>
        public int pathCount
        {
            get
            {
                m_Generated = Generate();
                return m_Generated.Length;
            }
        }

        public int GetPathPointCount(int index)
        {
            return Paths()[index].Length;
        }

        public int GetPath(int index, Vector2[] points)
        {
            Vector2[] path = Paths()[index];
            int n = System.Math.Min(path.Length, points.Length);
            System.Array.Copy(path, points, n);
            return n;
        }

        Vector2[][] Paths()
        {
            if (m_Generated == null) m_Generated = Generate();
            return m_Generated;
        }

        internal override List<Vector2[]> LocalPaths()
        {
            m_Generated = Generate();
            var list = new List<Vector2[]>();
            Vector2 o = offset;
            foreach (var path in m_Generated)
            {
                var p = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) p[i] = path[i] + o;
                list.Add(p);
            }
            return list;
        }

        Vector2[][] Generate()
        {
            // Source outlines in this collider's local space, counter-clockwise.
            var polys = new List<Vector2[]>();
            foreach (var c in GetComponentsInChildren<Collider2D>(true))
            {
                if (c == this || c is CompositeCollider2D || !c.usedByComposite || !c.enabled) continue;
                if (c.GetComponentInParent<CompositeCollider2D>(true) != this) continue;
                bool same = c.transform == transform;
                foreach (var path in c.LocalPaths())
                {
                    var p = new Vector2[path.Length];
                    for (int i = 0; i < path.Length; i++)
                        p[i] = same ? path[i] : (Vector2)transform.InverseTransformPoint(c.transform.TransformPoint(path[i]));
                    if (SignedArea(p) < 0f) System.Array.Reverse(p);
                    polys.Add(p);
                }
            }

            // Weld vertices closer than Tol, collect directed edges.
            const float Tol = 1e-3f;
            var verts = new List<Vector2>();
            var grid = new Dictionary<long, List<int>>();
            var edges = new List<KeyValuePair<int, int>>();
            foreach (var p in polys)
            {
                int first = -1, prev = -1;
                for (int i = 0; i < p.Length; i++)
                {
                    int v = Weld(p[i], verts, grid, Tol);
                    if (i == 0) first = v;
                    else if (v != prev) edges.Add(new KeyValuePair<int, int>(prev, v));
                    prev = v;
                }
                if (prev != first && first >= 0) edges.Add(new KeyValuePair<int, int>(prev, first));
            }

            // Edges walked both ways are inner edges: opposite pairs cancel out.
            var count = new Dictionary<long, int>();
            foreach (var e in edges)
            {
                long k = Key(e.Key, e.Value);
                int c; count.TryGetValue(k, out c); count[k] = c + 1;
            }
            var outgoing = new Dictionary<int, List<int>>();
            foreach (var kv in count)
            {
                int a = (int)(kv.Key >> 32), b = (int)(uint)kv.Key;
                int back; count.TryGetValue(Key(b, a), out back);
                for (int keep = kv.Value - back; keep > 0; keep--)
                {
                    List<int> outs;
                    if (!outgoing.TryGetValue(a, out outs)) outgoing[a] = outs = new List<int>();
                    outs.Add(b);
                }
            }

            // Chain the outer edges into closed outlines.
            var result = new List<Vector2[]>();
            var starts = new List<int>(outgoing.Keys);
            starts.Sort();
            foreach (int start in starts)
            {
                List<int> outs;
                while (outgoing.TryGetValue(start, out outs) && outs.Count > 0)
                {
                    var loop = new List<int> { start };
                    int cur = start, guard = edges.Count + 1;
                    while (guard-- > 0)
                    {
                        List<int> o;
                        if (!outgoing.TryGetValue(cur, out o) || o.Count == 0) break;
                        int next = o[0];
                        o.RemoveAt(0);
                        if (next == start) break;
                        loop.Add(next);
                        cur = next;
                    }
                    var pts = RemoveCollinear(loop, verts);
                    if (pts.Length >= 3) result.Add(pts);
                }
            }
            return result.ToArray();
        }

        static long Key(int a, int b) { return ((long)a << 32) | (uint)b; }

        static int Weld(Vector2 p, List<Vector2> verts, Dictionary<long, List<int>> grid, float tol)
        {
            long cx = (long)System.Math.Floor(p.x / tol), cy = (long)System.Math.Floor(p.y / tol);
            for (long dx = -1; dx <= 1; dx++)
                for (long dy = -1; dy <= 1; dy++)
                {
                    List<int> cell;
                    if (!grid.TryGetValue(((cx + dx) << 32) ^ (cy + dy), out cell)) continue;
                    foreach (int i in cell)
                        if ((verts[i] - p).sqrMagnitude <= tol * tol) return i;
                }
            verts.Add(p);
            long key = (cx << 32) ^ cy;
            List<int> list;
            if (!grid.TryGetValue(key, out list)) grid[key] = list = new List<int>();
            list.Add(verts.Count - 1);
            return verts.Count - 1;
        }

        static Vector2[] RemoveCollinear(List<int> loop, List<Vector2> verts)
        {
            var pts = new List<Vector2>();
            int n = loop.Count;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = verts[loop[(i + n - 1) % n]], b = verts[loop[i]], c = verts[loop[(i + 1) % n]];
                float cross = (b.x - a.x) * (c.y - b.y) - (b.y - a.y) * (c.x - b.x);
                float len = (b - a).magnitude * (c - b).magnitude;
                if (len > 0f && Mathf.Abs(cross) <= 1e-5f * len) continue;
                pts.Add(b);
            }
            return pts.ToArray();
        }

        static float SignedArea(Vector2[] p)
        {
            float a = 0f;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++) a += (p[j].x * p[i].y - p[i].x * p[j].y);
            return a * 0.5f;
        }
    }
}
