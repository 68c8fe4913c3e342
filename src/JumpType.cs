/// <summary>
/// Jump direction: Down is 0 and the default, Up is 1.
/// </summary>
public enum JumpType
{
    Down,
    Up
}
