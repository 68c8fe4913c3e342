/// <summary>
/// Special devil sign kinds 0–4, with None as the zero default.
/// </summary>
public enum DevilSpeciallSign
{
    None=0,
    CoinAddtion=1,
    EnegyAddtion=2,
    ShopDiscount=3,
    LearnCost =4,
}
