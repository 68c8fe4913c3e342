/// <summary>
/// Flags marking a buff as Sustained (1), Interval (2), or both (3).
/// </summary>
[System.Flags]
public enum BuffType
{
    Sustained = 1,
    Interval = 2
}
