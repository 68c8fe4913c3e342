/// <summary>
/// 触发效果类型
/// </summary>
public enum TriggerEffectType
{
    /// <summary>
    /// Starts at 1, so zero is not a valid effect.
    /// </summary>
    TargetBuff=1,//目标Buff类型
    TargetSkill=2,//目标技能类型
    DropItem=3,//掉落物品
    GetBuff=4,//获得一个属性buff
    ExtraDamage=5,//额外伤害
    LowerDamage =6,//减少伤害
    SummonChest=7,//召唤宝箱
    Revive=8,//复活
}
