/// <summary>
/// Talent categories Combat 1, Survival 2 and Assist 3; zero has no member.
/// </summary>
public enum TalentType
{
    Combat = 1,
    Survival = 2,
    Assist = 3,
}
