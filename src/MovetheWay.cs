/// <summary>
/// Movement modes numbered 0–3, with Rest as the zero default.
/// </summary>
public enum MovetheWay
{
    Rest,
    FindPath,
    MoveAroundForTarget,
    MoveAroundForTargetAnotherSide
}
