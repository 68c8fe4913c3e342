/// <summary>
/// Skill categories with explicit values: Damage 0 and Assistant 1.
/// </summary>
public enum SkillSign
{
    Damage=0,
    Assistant=1,
}
