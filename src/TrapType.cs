/// <summary>
/// Trap repetition modes: One is 0 and Loop is 1.
/// </summary>
public enum TrapType
{
    One,
    Loop
}
