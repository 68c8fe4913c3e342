/// <summary>
/// Chest kinds Normal 1 and Bonus 2; zero has no member.
/// </summary>
public enum ChestType
{
    Normal=1,
    Bonus=2
}
