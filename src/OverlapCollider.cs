using UnityEngine;

/// <summary>
/// 碰撞重叠结果: the first num entries of result are the colliders found.
/// </summary>
public class OverlapCollider
{
    public int num;
    public Collider2D[] result;
}
