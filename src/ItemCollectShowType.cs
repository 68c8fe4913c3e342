/// <summary>
/// Collection display modes Spawn 1 and List 2; zero has no member.
/// </summary>
public enum ItemCollectShowType
{
    Spawn=1,
    List=2
}
