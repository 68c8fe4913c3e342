/// <summary>
/// 指令 sent to a GameBehaviour
/// </summary>
public enum Cmd
{
    NONE,
}
