/*
 * Read-only role data: a skill cooldown per index and the scene position.
 */
using UnityEngine;

public interface IRoleInfo
{
    float GetSkillCd(int idx);
    Vector3 scenePosition { get; }
}
