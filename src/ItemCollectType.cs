/// <summary>
/// Collected item categories numbered 1–4; zero has no member.
/// </summary>
public enum ItemCollectType
{
    Currency = 1,
    Normal=2,
    Special=3,
    MagicPotion=4
}
