/// <summary>
/// Damage sources: buff, skill, normal attack, or extra buff damage, numbered 0–3.
/// </summary>
public enum BeatenType
{
    Buff,
    Skill,
    NormalAttack,
    BuffExtraDamage
}
