// Stand-in for PolyNav (PolyNav2D, PolyNavObstacle): the walkable map is the box of the map's BoxCollider2D; paths are straight lines inside it.
using System;
using UnityEngine;

// The game writes "using PolyNav;" in some files, while the classes live in the global namespace.
namespace PolyNav
{
}

public class PolyNav2D : MonoBehaviour
{
    private static PolyNav2D _current;

    private bool generated;
    private Vector2 min;
    private Vector2 max;

    public static PolyNav2D current
    {
        get { return _current; }
    }

    private void Awake()
    {
        _current = this;
    }

    private void OnDestroy()
    {
        if (_current == this)
            _current = null;
    }

    // Reads the map box from this object's BoxCollider2D, in world space. Without one the map is empty.
    public void GenerateMap(bool generateMaster)
    {
        generated = true;
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box == null)
        {
            min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            return;
        }
        Vector2[] corners = PolyNavObstacle.GetBoxCollider2D(box);
        min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
        max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
        foreach (Vector2 corner in corners)
        {
            Vector2 p = box.transform.TransformPoint(corner);
            min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
            max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
        }
    }

    public bool PointIsValid(Vector2 point)
    {
        EnsureMap();
        return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
    }

    // The point of the map nearest to point (the point itself when it is inside).
    public Vector2 GetCloserEdgePoint(Vector2 from, Vector2 point)
    {
        EnsureMap();
        if (min.x > max.x)
            return point;
        return new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
    }

    // A straight path from start to end, both brought inside the map, delivered once to each subscriber.
    public IObservable<Vector2[]> FindPath(Vector2 start, Vector2 end)
    {
        Vector2[] path = { GetCloserEdgePoint(start, start), GetCloserEdgePoint(start, end) };
        return new PathResult(path);
    }

    private void EnsureMap()
    {
        if (!generated)
            GenerateMap(true);
    }

    private class PathResult : IObservable<Vector2[]>, IDisposable
    {
        private readonly Vector2[] path;

        public PathResult(Vector2[] path)
        {
            this.path = path;
        }

        public IDisposable Subscribe(IObserver<Vector2[]> observer)
        {
            observer.OnNext((Vector2[])path.Clone());
            observer.OnCompleted();
            return this;
        }

        public void Dispose()
        {
        }
    }
}

public class PolyNavObstacle : MonoBehaviour
{
    public enum ShapeType
    {
        Polygon,
        Box
    }

    public ShapeType shapeType = ShapeType.Polygon;

    // The four corners of the box in the collider's local space: bottom-left, bottom-right, top-right, top-left.
    public static Vector2[] GetBoxCollider2D(BoxCollider2D box)
    {
        Vector2 h = box.size * 0.5f;
        Vector2 o = box.offset;
        return new Vector2[]
        {
            new Vector2(o.x - h.x, o.y - h.y),
            new Vector2(o.x + h.x, o.y - h.y),
            new Vector2(o.x + h.x, o.y + h.y),
            new Vector2(o.x - h.x, o.y + h.y)
        };
    }
}
