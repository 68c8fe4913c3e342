/// <summary>
/// Asset kinds numbered implicitly 0–2: COIN, DIAMOND and ENEGY.
/// </summary>
public enum AssetType
{
    COIN,
    DIAMOND,
    ENEGY
}
