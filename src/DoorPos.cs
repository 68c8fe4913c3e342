/// <summary>
/// 门的位置
/// </summary>
public enum DoorPos
{
    /// <summary>
    /// None is 0, the default for a door with no position.
    /// </summary>
    None,
    LeftUp,
    LeftMiddle,
    LeftDown,
    RightUp,
    RightMiddle,
    RightDown
}
