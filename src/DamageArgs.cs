using UnityEngine;

/// <summary>
/// 伤害参数: one hit, handed to the target's "beaten" FSM in its FsmObject "damageArgs" (hence a
/// UnityEngine.Object). Only what the beaten actions read is kept: damage, point, crit and
/// hitEffect; force, attacker position, facing, beaten animation/type and block are accepted for
/// the callers but nothing reads them.
/// </summary>
public class DamageArgs : Object
{
    public int damage;
    /// <summary>
    /// The hit point: top of the target's bounds nearest the attacker.
    /// </summary>
    public Vector3 point;
    public bool crit;
    /// <summary>
    /// The skill's hit effect; null lets the beaten action use its own.
    /// </summary>
    public GameObject hitEffect;

    /// <summary>
    /// crit and block are the two results of BattleObject.GetDamages, in that order.
    /// </summary>
    public DamageArgs(int damage, int force, Vector3 pos, Vector3 point, FaceDirection direction,
        BeatenAnimation beatenAnimation, BeatenType beatenType, GameObject hitEffect = null,
        bool crit = false, bool block = false)
    {
        this.damage = damage;
        this.point = point;
        this.crit = crit;
        this.hitEffect = hitEffect;
    }
}
