/// <summary>
/// 天赋技能类型
/// </summary>
public enum TalentEffectType
{
    /// <summary>
    /// Values 1–10 are explicit, so stored numbers keep their meaning if members are reordered.
    /// </summary>
    Prop=1,
    SingleSkill=2,
    MultipleSkill=3,
    Drop=4,
    Reserve=5,
    ItemCount=6,
    BuffEffect=7,
    ChangeBuff=8,
    Discount=9,
    DamageAdd=10
}
