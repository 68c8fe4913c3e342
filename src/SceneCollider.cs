/*
 * Wraps the required Collider2D, cached in Awake, so callers can test whether a world point lies
 * inside it.
 */
using UnityEngine;

[AddComponentMenu("Scene/SceneCollider")]
[RequireComponent(typeof (Collider2D))]
public class SceneCollider : MonoBehaviour
{
    private Collider2D _collider;

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }


    public bool OverlapPoint(Vector2 pos)
    {
        return _collider.OverlapPoint(pos);
    }
}
