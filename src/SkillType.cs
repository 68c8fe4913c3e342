/// <summary>
/// 技能类型 (AttackSkill.type, the skill table's type column; 0 when the skill has no row).
/// </summary>
public static class SkillType
{
    public const int none = 0;
}
