/// <summary>
/// Devil trigger events 1–3, with None as the zero default.
/// </summary>
public enum DevilTriggerType
{
    None = 0,
    KillMonster = 1,
    BreakThing = 2,
    Crit = 3,
}
