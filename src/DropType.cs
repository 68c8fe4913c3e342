public enum DropType
{
    /// <summary>
    /// Unrestricted is 0, the default drop type.
    /// </summary>
    Unrestricted,//无限制
    UnlockUnique,//解锁掉落
    LootUnique//试炼掉落
}
