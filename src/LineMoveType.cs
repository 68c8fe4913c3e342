/// <summary>
/// Line movement axis: Horizontal 0, Vertical 1, the same values as StoneMoveType.
/// </summary>
public enum LineMoveType
{
    Horizontal=0,
    Vertical=1,
}
