/// <summary>
/// Tween kinds numbered 0–7, with all as the zero default.
/// </summary>
public enum iTweenFSMType
{
    all,
    move,
    rotate,
    scale,
    shake,
    position,
    value,
    look
}
