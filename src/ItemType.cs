/// <summary>
/// Item categories with explicit values 1–11; zero has no member.
/// </summary>
public enum ItemType
{
    Currency=1,
    Consumables=2,
    Normal=3,
    EquipBluePrint=4,
    Equipment=5,
    SkillBluePrint=6,
    Skill=7,
    Magic=8,
    AssetHeap=9,
    Sprite=10,
    Special=11,
}
