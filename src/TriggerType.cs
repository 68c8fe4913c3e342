/// <summary>
/// Trigger conditions numbered 1–12, from Attack through Coin.
/// </summary>
public enum TriggerType
{
    Attack=1,
    SkillAttack,
    RunAttack,
    EnemyNum,
    JumpAttack,
    Attacked,
    Hurt,
    LowHP,
    Wearing,
    Loot,
    Dead,
    Coin,
}
