/// <summary>
/// Equipment categories Weapon 1 through All 4; the default zero is unnamed.
/// </summary>
public enum EquipType
{
    Weapon=1,
    Armor,
    Accessories,
    All
}
