/// <summary>
/// Puzzle door kinds Key 1, Demon 2 and Portal 3; zero has no member.
/// </summary>
public enum PuzzleDoorType
{
    Key=1,
    Demon=2,
    Portal=3
}
