/// <summary>
/// Devil kinds Fury 1, Relife 2 and Helper 3; zero has no member.
/// </summary>
public enum DevilType
{
    Fury = 1,
    Relife = 2,
    Helper = 3
}
