/// <summary>
/// Stone movement axis; Horizontal 0 and Vertical 1, the same values as LineMoveType.
/// </summary>
public enum StoneMoveType
{
    Horizontal=0,
    Vertical=1
}
