/// <summary>
/// Weapon kinds; None is 0, then 1–5 up to Bow.
/// </summary>
public enum WeaponType
{
    None = 0,
    OneHandSword = 1,
    TwoHandSword,
    Dagger,
    Hammer,
    Bow
}
