/// <summary>
/// Trap trigger modes Trigger, Destroy, DestroySceneUnLock numbered implicitly 0–2.
/// </summary>
public enum TrapTriggerType
{
    Trigger,
    Destroy,
    DestroySceneUnLock
}
