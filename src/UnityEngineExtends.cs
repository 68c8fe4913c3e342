using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 碰撞体重叠查询
/// </summary>
public static class UnityEngineExtends
{
    /// <summary>
    /// Every collider, trigger or not, overlapping the collider.
    /// </summary>
    public static OverlapCollider OverlapColliderDefault(this Collider2D collider)
    {
        return Overlap(collider, new ContactFilter2D().NoFilter());
    }

    /// <summary>
    /// The feet colliders (walking or jumping) that stand on the trap's collider.
    /// </summary>
    public static OverlapCollider OverlapColliderTrap(this Collider2D collider)
    {
        var filter = new ContactFilter2D().NoFilter();
        filter.SetLayerMask((1 << LayersMgr.RoleFeetLayer) | (1 << LayersMgr.RoleJumpFeetLayer));
        return Overlap(collider, filter);
    }

    static OverlapCollider Overlap(Collider2D collider, ContactFilter2D filter)
    {
        var found = new List<Collider2D>();
        var overlap = new OverlapCollider();
        overlap.num = collider.OverlapCollider(filter, found);
        overlap.result = found.ToArray();
        return overlap;
    }
}
