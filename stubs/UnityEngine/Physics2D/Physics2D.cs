// Stand-in for the Unity engine (UnityEngine): Physics2D queries, ContactFilter2D, RaycastHit2D, Rigidbody2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers = true;

        static bool s_Hooked;

        internal static void EnsureHooked()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            Engine.OnFixedUpdate += TriggerContacts.Step;
            Engine.OnReset += () =>
            {
                queriesHitTriggers = true;
                TriggerContacts.Clear();
            };
        }

        // Every collider that takes part in queries right now.
        internal static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in new List<GameObject>(Engine.AllGameObjects))
            {
                if (go == null || !go.activeInHierarchy) continue;
                foreach (var c in go.GetComponents<Collider2D>())
                    if (c.IsLive) list.Add(c);
            }
            return list;
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        static List<Collider2D> Overlapping(Shape2D shape, int layerMask)
        {
            var found = new List<Collider2D>();
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                if (shape.Overlaps(c.WorldShape())) found.Add(c);
            }
            return found;
        }

        /// <summary>
        /// When several colliders overlap, this returns the first one in scene-object order.
        /// Unity's OverlapPoint returns the one with the lowest Z coordinate instead.
        /// </summary>
        static Collider2D First(List<Collider2D> l) { return l.Count > 0 ? l[0] : null; }

        static int Fill(List<Collider2D> l, Collider2D[] results)
        {
            int n = 0;
            for (; n < l.Count && n < results.Length; n++) results[n] = l[n];
            return n;
        }

        internal static List<Collider2D> OverlapShape(Collider2D self, ContactFilter2D filter)
        {
            var found = new List<Collider2D>();
            if (!self.IsLive) return found;
            Shape2D me = self.WorldShape();
            foreach (var c in LiveColliders())
            {
                if (self.SameBody(c) || !filter.Accepts(c)) continue;
                if (me.Overlaps(c.WorldShape())) found.Add(c);
            }
            return found;
        }

        static Shape2D Box(Vector2 point, Vector2 size, float angle)
        {
            float rad = angle * Mathf.Deg2Rad, cs = Mathf.Cos(rad), sn = Mathf.Sin(rad);
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            var pts = new Vector2[4];
            float[] sx = { -1f, 1f, 1f, -1f }, sy = { -1f, -1f, 1f, 1f };
            for (int i = 0; i < 4; i++)
            {
                float x = sx[i] * hx, y = sy[i] * hy;
                pts[i] = new Vector2(point.x + x * cs - y * sn, point.y + x * sn + y * cs);
            }
            return Shape2D.Polygons(new List<Vector2[]> { pts });
        }

        static Shape2D Area(Vector2 a, Vector2 b)
        {
            return Box((a + b) * 0.5f, new Vector2(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y)), 0f);
        }

        static Shape2D Point(Vector2 p) { return Shape2D.Circle(p, 0f); }

        public static Collider2D OverlapPoint(Vector2 point) { return First(Overlapping(Point(point), DefaultRaycastLayers)); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return First(Overlapping(Point(point), layerMask)); }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return Overlapping(Point(point), DefaultRaycastLayers).ToArray(); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) { return Overlapping(Point(point), layerMask).ToArray(); }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return First(Overlapping(Shape2D.Circle(point, radius), DefaultRaycastLayers)); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { return First(Overlapping(Shape2D.Circle(point, radius), layerMask)); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return Overlapping(Shape2D.Circle(point, radius), DefaultRaycastLayers).ToArray(); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) { return Overlapping(Shape2D.Circle(point, radius), layerMask).ToArray(); }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results) { return Fill(Overlapping(Shape2D.Circle(point, radius), DefaultRaycastLayers), results); }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask) { return Fill(Overlapping(Shape2D.Circle(point, radius), layerMask), results); }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle) { return First(Overlapping(Box(point, size, angle), DefaultRaycastLayers)); }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) { return First(Overlapping(Box(point, size, angle), layerMask)); }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) { return Overlapping(Box(point, size, angle), DefaultRaycastLayers).ToArray(); }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask) { return Overlapping(Box(point, size, angle), layerMask).ToArray(); }
        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results) { return Fill(Overlapping(Box(point, size, angle), DefaultRaycastLayers), results); }
        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask) { return Fill(Overlapping(Box(point, size, angle), layerMask), results); }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB) { return First(Overlapping(Area(pointA, pointB), DefaultRaycastLayers)); }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask) { return First(Overlapping(Area(pointA, pointB), layerMask)); }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) { return Overlapping(Area(pointA, pointB), DefaultRaycastLayers).ToArray(); }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask) { return Overlapping(Area(pointA, pointB), layerMask).ToArray(); }
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results) { return Fill(Overlapping(Area(pointA, pointB), DefaultRaycastLayers), results); }
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask) { return Fill(Overlapping(Area(pointA, pointB), layerMask), results); }

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            return collider.OverlapCollider(contactFilter, results);
        }

        // All hits along the ray, nearest first. A zero direction finds the colliders at the origin.
        static List<RaycastHit2D> RaycastHits(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (distance < 0f) distance = 0f;
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                float d; Vector2 n;
                if (c.WorldShape().Raycast(origin, dir, distance, out d, out n))
                    hits.Add(new RaycastHit2D(c, origin + dir * d, n, d, float.IsInfinity(distance) || distance <= 0f ? 0f : d / distance));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static RaycastHit2D FirstHit(List<RaycastHit2D> hits) { return hits.Count > 0 ? hits[0] : new RaycastHit2D(); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return FirstHit(RaycastHits(origin, direction, Mathf.Infinity, DefaultRaycastLayers)); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return FirstHit(RaycastHits(origin, direction, distance, DefaultRaycastLayers)); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return FirstHit(RaycastHits(origin, direction, distance, layerMask)); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastHits(origin, direction, Mathf.Infinity, DefaultRaycastLayers).ToArray(); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastHits(origin, direction, distance, DefaultRaycastLayers).ToArray(); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return RaycastHits(origin, direction, distance, layerMask).ToArray(); }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastHits(origin, direction, distance, layerMask);
            int n = 0;
            for (; n < hits.Count && n < results.Length; n++) results[n] = hits[n];
            return n;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Linecast(start, end, DefaultRaycastLayers); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 d = end - start;
            return FirstHit(RaycastHits(start, d, d.magnitude, layerMask));
        }
    }

    // Tracks touching trigger pairs and sends OnTriggerEnter2D / Stay2D / Exit2D after each
    // fixed step (none while timeScale is 0, as physics does not step then). A collider that is
    // disabled, deactivated or destroyed while touching sends its exits at once (from its OnDisable).
    internal static class TriggerContacts
    {
        struct Pair
        {
            public Collider2D a, b;
        }

        sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            }

            public int GetHashCode(Pair p)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.b);
            }
        }

        static List<Pair> s_Touching = new List<Pair>();

        internal static void Clear() { s_Touching.Clear(); }

        internal static void Step()
        {
            if (Time.timeScale <= 0f) return;
            var live = Physics2D.LiveColliders();
            var shapes = new Shape2D[live.Count];
            for (int i = 0; i < live.Count; i++) shapes[i] = live[i].WorldShape();

            var now = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Here any live pair counts if either side is a trigger, with no Rigidbody2D
                    // needed. In Unity, a trigger pair only sends messages when at least one of
                    // the two colliders has a Rigidbody2D attached.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || a.SameBody(b)) continue;
                    if (shapes[i].Overlaps(shapes[j])) now.Add(new Pair { a = a, b = b });
                }

            var before = new HashSet<Pair>(s_Touching, new PairComparer());
            var after = new HashSet<Pair>(now, new PairComparer());
            var old = s_Touching;
            s_Touching = now;
            foreach (var p in old)
            {
                if (after.Contains(p)) continue;
                Send(p.a, "OnTriggerExit2D", p.b);
                Send(p.b, "OnTriggerExit2D", p.a);
            }
            foreach (var p in now.ToArray())
            {
                string message = before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(p.a, message, p.b);
                Send(p.b, message, p.a);
            }
        }

        // The collider stops taking part: every pair it was in ends now.
        internal static void Drop(Collider2D c)
        {
            var ended = s_Touching.FindAll(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c));
            if (ended.Count == 0) return;
            s_Touching.RemoveAll(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c));
            foreach (var p in ended)
            {
                Send(p.a, "OnTriggerExit2D", p.b);
                Send(p.b, "OnTriggerExit2D", p.a);
            }
        }

        // Sends to the collider's object (scripts enabled or not, as Unity does for physics
        // messages), and to its body's object when that is another one. Inactive objects get nothing.
        static void Send(Collider2D self, string message, Collider2D other)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Rigidbody2D body = self.attachedRigidbody;
            SendTo(go, message, other);
            if (body != null && body.gameObject != go) SendTo(body.gameObject, message, other);
        }

        static void SendTo(GameObject go, string message, Collider2D other)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                object ignored;
                Messages.TryCall(mb, message, other, out ignored);
            }
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = Physics2D.AllLayers;
            return this;
        }

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }

        internal bool Accepts(Collider2D c)
        {
            if (c.isTrigger && !useTriggers) return false;
            if (useLayerMask && (layerMask.value & (1 << c.gameObject.layer)) == 0) return false;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private Vector2 m_Point;
        private Vector2 m_Normal;
        private float m_Distance;
        private float m_Fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Fraction = fraction;
        }

        public Collider2D collider { get { return m_Collider; } }
        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public float fraction { get { return m_Fraction; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    /// <summary>
    /// This body only holds a mass and nothing simulates it, so it never moves under gravity,
    /// forces or velocity, unlike Unity's Rigidbody2D.
    /// </summary>
    public class Rigidbody2D : Component
    {
        [SerializeField] private float m_Mass = 1f;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
    }
}
