/// <summary>
/// 标签名 (Unity tags)
/// </summary>
public static class TagMgr
{
    /// <summary>
    /// Each string must exactly match a tag defined in the Unity project.
    /// </summary>
    public const string Player = "Player";
    public const string PlayerRelease = "PlayerRelease";
    public const string Monsters = "Monsters";
    public const string Pet = "Pet";
    public const string Trap = "Trap";
}
