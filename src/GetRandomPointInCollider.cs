/*
 * Writes random points inside the owner's 2D collider bounds into each non-None vector variable,
 * with z set to zero, and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction")]
public class GetRandomPointInCollider : FsmStateAction
{
    //### START PUBLIC
    [RequiredField]
    [CheckForComponent(typeof(Collider2D))]
    public FsmOwnerDefault gameObject;

    public FsmVector3[] point;

    //### END PUBLIC

    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        var _collider2d = go.GetComponent<Collider2D>();
        if (_collider2d == null)
        {
            Finish();
            return;
        }
        if (point.Length > 0)
        {
            Vector3 colliderCenter = _collider2d.bounds.center;
            Vector3 colliderExtents = _collider2d.bounds.extents;

            for (int i = 0; i < point.Length; i++)
            {
                // None entries are left untouched.
                if (!point[i].IsNone)
                {
                    // Extents are already half the size, so halving again keeps points in the
                    // central half of the bounds on each axis. Example: center (0,0) and extents
                    // (4,2) give x in [-2,2] and y in [-1,1].
                    float x = Random.Range(colliderCenter.x - colliderExtents.x / 2, colliderCenter.x + colliderExtents.x / 2);
                    float y = Random.Range(colliderCenter.y - colliderExtents.y / 2, colliderCenter.y + colliderExtents.y / 2);
                    point[i].Value = new Vector3(x, y, 0);
                }
            }
        }
        Finish();
    }
}
