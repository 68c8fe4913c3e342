/// <summary>
/// Stone effect kinds numbered implicitly 0–7, with None as zero.
/// </summary>
public enum StoneType
{
    None,
    Move,
    CdPile,
    FreeDamage,
    AtkBoxScale,
    HoldHiter,
    Buff,
    SecondDamage
}
