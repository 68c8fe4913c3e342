// Stand-in for the Unity engine (UnityEngine): Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private bool m_UsedByComposite;

        static Collider2D()
        {
            Physics2D.EnsureHooked();
        }

        // Called by the engine when the collider is disabled, deactivated or destroyed.
        private void OnDisable()
        {
            TriggerContacts.Drop(this);
        }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool usedByComposite { get { return m_UsedByComposite; } set { m_UsedByComposite = value; } }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                Shape2D s = WorldShape();
                float z = transform.position.z;
                if (s.IsEmpty) return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
                var b = new Bounds();
                b.SetMinMax(new Vector3(s.minX, s.minY, z), new Vector3(s.maxX, s.maxY, z));
                return b;
            }
        }

        // Shape in this collider's local space (offset applied), before the transform.
        internal abstract List<Vector2[]> LocalPaths();

        internal virtual Shape2D WorldShape()
        {
            var world = new List<Vector2[]>();
            foreach (var path in LocalPaths())
            {
                var w = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) w[i] = transform.TransformPoint(path[i]);
                world.Add(w);
            }
            return Shape2D.Polygons(world);
        }

        // Takes part in queries and trigger messages: alive, enabled, active, not merged into a composite.
        internal bool IsLive
        {
            get
            {
                if (this == null || !enabled || !gameObject.activeInHierarchy) return false;
                if (m_UsedByComposite && GetComponentInParent<CompositeCollider2D>() != null) return false;
                return true;
            }
        }

        internal bool SameBody(Collider2D other)
        {
            if (ReferenceEquals(other, this)) return true;
            Rigidbody2D a = attachedRigidbody;
            return a != null && a == other.attachedRigidbody;
        }

        public bool OverlapPoint(Vector2 point)
        {
            return IsLive && WorldShape().Contains(point);
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            var found = Physics2D.OverlapShape(this, contactFilter);
            int n = 0;
            for (; n < found.Count && n < results.Length; n++) results[n] = found[n];
            return n;
        }

        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(Physics2D.OverlapShape(this, contactFilter));
            return results.Count;
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results)
        {
            return Cast(direction, results, Mathf.Infinity, true);
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
        {
            return Cast(direction, results, distance, true);
        }

        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance, bool ignoreSiblingColliders)
        {
            if (!IsLive) return 0;
            Vector2 dir = direction.normalized;
            Shape2D me = WorldShape();
            var hits = new List<RaycastHit2D>();
            foreach (var c in Physics2D.LiveColliders())
            {
                if (ReferenceEquals(c, this)) continue;
                if (ignoreSiblingColliders && SameBody(c)) continue;
                if (c.isTrigger && !Physics2D.queriesHitTriggers) continue;
                Shape2D s = c.WorldShape();
                float d; Vector2 p, nrm;
                if (me.Cast(s, dir, distance, out d, out p, out nrm))
                    hits.Add(new RaycastHit2D(c, p, nrm, d, float.IsInfinity(distance) || distance <= 0f ? 0f : d / distance));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int n = 0;
            for (; n < hits.Count && n < results.Length; n++) results[n] = hits[n];
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override List<Vector2[]> LocalPaths()
        {
            Vector2 h = m_Size * 0.5f, o = offset;
            return new List<Vector2[]>
            {
                new Vector2[]
                {
                    new Vector2(o.x - h.x, o.y - h.y), new Vector2(o.x + h.x, o.y - h.y),
                    new Vector2(o.x + h.x, o.y + h.y), new Vector2(o.x - h.x, o.y + h.y)
                }
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override List<Vector2[]> LocalPaths()
        {
            var pts = new Vector2[24];
            for (int i = 0; i < pts.Length; i++)
            {
                float a = i * Mathf.PI * 2f / pts.Length;
                pts[i] = new Vector2(offset.x + Mathf.Cos(a) * m_Radius, offset.y + Mathf.Sin(a) * m_Radius);
            }
            return new List<Vector2[]> { pts };
        }

        internal override Shape2D WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return Shape2D.Circle(transform.TransformPoint(offset), m_Radius * scale);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Paths are replaced, never changed in place, so a cloned collider never shares edits.
        [SerializeField] private Vector2[][] m_Paths = new Vector2[0][];

        public Vector2[] points
        {
            get { return m_Paths.Length > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0]; }
            set
            {
                var paths = m_Paths.Length > 0 ? (Vector2[][])m_Paths.Clone() : new Vector2[1][];
                paths[0] = value == null ? new Vector2[0] : (Vector2[])value.Clone();
                m_Paths = paths;
            }
        }

        internal override List<Vector2[]> LocalPaths()
        {
            var list = new List<Vector2[]>();
            Vector2 o = offset;
            foreach (var path in m_Paths)
            {
                if (path == null || path.Length < 3) continue;
                var p = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) p[i] = path[i] + o;
                list.Add(p);
            }
            return list;
        }
    }
}
