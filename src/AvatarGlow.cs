using UnityEngine;

/// <summary>
/// 角色脚下的阴影: the shadow under a role, placed and sized by Role.Init.
/// </summary>
public class AvatarGlow : MonoBehaviour
{
    public void Init(Vector3 offset, Vector3 size)
    {
        transform.localPosition = offset;
        transform.localScale = size;
    }
}
