/// <summary>
/// Prefab config categories numbered 0–3: Monster, Trap, Item, Breakable.
/// </summary>
public enum PrefabConfigType
{
    Monster,
    Trap,
    Item,
    Breakable,
}
