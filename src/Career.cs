/// <summary>
/// Career choices; WARRIOR is the only member, with value 0.
/// </summary>
public enum Career
{
    WARRIOR
}
