/*
 * Sorts 2D objects by height, so objects lower on screen (smaller y) get a higher sorting order
 * and draw in front. It writes the same order to the Renderer and the SortingGroup on this object.
 * Moving objects recompute every LateUpdate; when IsStatic is set, the order is computed once on
 * the next frame. With neither component present, nothing is scheduled.
 */
using UnityEngine;
using UniRx;
using UnityEngine.Rendering;

public class SpriteZOrder : MonoBehaviour
{
    public bool IsStatic;
    public float AnchorOffset;
    private Renderer _renderer;
    private SortingGroup _sortingGroup;

    void Start()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }

        if (_sortingGroup == null)
        {
            _sortingGroup = GetComponent<SortingGroup>();
        }

        if (_renderer == null && _sortingGroup == null)
        {
            return;
        }

        if (!IsStatic)
        {
            // LateUpdate runs after Update movement, so the order matches the object's final
            // position for the frame.
            Observable.EveryLateUpdate().Subscribe(l => { AssignSortOrder(); }).AddTo(gameObject);
        }
        else
        {
            Observable.NextFrame().Subscribe(unit => { AssignSortOrder(); }).AddTo(gameObject);
        }
    }

    private void AssignSortOrder()
    {
        //去掉 /9999 这个优化，防止水面遮挡
        int sortingOrder = -Mathf.RoundToInt((transform.position.y + AnchorOffset)  / 0.05f);
        if (_renderer != null)
        {
            _renderer.sortingOrder = sortingOrder;
        }

        if (_sortingGroup != null)
        {
            _sortingGroup.sortingOrder = sortingOrder;
        }
    }
}
