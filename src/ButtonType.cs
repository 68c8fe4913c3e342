/// <summary>
/// Button input phases: Down 0, Up 1, and Hold implicitly 2.
/// </summary>
public enum ButtonType
{
    Down=0,
    Up=1,
    Hold
}
