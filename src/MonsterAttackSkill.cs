using UnityEngine;

/// <summary>
/// 怪物技能: an attack skill whose buffs are set on the asset.
/// </summary>
[CreateAssetMenu(menuName = "Config/MonsterAttackSkill")]
public class MonsterAttackSkill : AttackSkill {

    public AddBuffInfo[] buffs = new AddBuffInfo[0];
}
