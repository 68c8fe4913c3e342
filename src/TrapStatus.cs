/// <summary>
/// Trap states numbered 0–2: Close, Warning, Open.
/// </summary>
public enum TrapStatus
{
    Close,
    Warning,
    Open
}
