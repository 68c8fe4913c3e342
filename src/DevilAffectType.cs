/// <summary>
/// Devil affect kinds numbered 1 to 3; zero has no member.
/// </summary>
public enum DevilAffectType
{
    AddBuff=1,
    SpeicelSign=2,
    MonsterDamageAdd=3,
}
