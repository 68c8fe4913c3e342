/// <summary>
/// 触发器优先级
/// </summary>
public static class TriggerPrioritys
{
    /// <summary>
    /// Values run 1–4; dropItem holds the largest and talker the smallest.
    /// </summary>
    public const int dropItem=4;
    public const int dropEquipOrSkill=3;
    public const int operatorNpc=2;
    public const int talker=1;
}
