/// <summary>
/// NPC trigger actions OpenUI 0, StartStory 1 and Talk 2.
/// </summary>
public enum NpcTriggerType
{
    OpenUI,
    StartStory,
    Talk,
}
