/// <summary>
/// Buff叠加类型 (buffs table column pileType)
/// </summary>
public enum BuffPileType
{
    TimeCumulation = 1,//时间累计型
    ChargesCumulation = 2,//次数累计型
    PropertyStackingForce = 3,//增强幅度累计型
    DamageStackingForce = 4,//伤害累计型
}
