/// <summary>
/// Events that trigger an affect, numbered from 1; zero has no name.
/// </summary>
public enum AffectTriggerType
{
    ON_CAST_SKILL = 1,
    ON_ATTACK_ENEMY = 2,
}
