/// <summary>
/// Story action kinds Talk 1 and UseItem 2; zero has no member.
/// </summary>
public enum StoryActionType
{
    Talk=1,
    UseItem=2,
}
