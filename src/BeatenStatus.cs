/// <summary>
/// Hit reaction states numbered implicitly 0–5, from BeatenFly through NoBeaten.
/// </summary>
public enum BeatenStatus
{
    BeatenFly,
    KnockDown,
    BeatenMove,
    Beaten,
    Block,
    NoBeaten
}
