public interface INpcTrigger
{
    /// <summary>
    /// Action run when an NPC is triggered.
    /// </summary>
    void Trigger();
}
