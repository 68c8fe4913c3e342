/// <summary>
/// Reserve rules numbered 0–3, with Unaffected as the zero default.
/// </summary>
public enum ReserveType
{
    Unaffected,
    Clear,
    Proportion,
    Amount
}
