/// <summary>
/// Shared string keys for events and state-machine names; each constant's value equals its own name
/// except MainFSM and BeatenFSM, which are "main" and "beaten". Because they are const, the strings
/// are copied into calling code at compile time, so changing a value requires rebuilding every
/// assembly that uses it.
/// </summary>
public static class EventDefine
{
    public const string OnDoorTrigger = "OnDoorTrigger";
    public const string GlobalTrigger = "GlobalTrigger";
    public const string RefreshEquip = "RefreshEquip";
    public const string OnUseItem = "OnUseItem";
    public const string OnPlayerRelive = "OnPlayerRelive";
    public const string RefreshTalent = "RefreshTalent";
    public const string RefreshTalentLine = "RefreshTalentLine";
    public const string TalentLevelUp = "TalentLevelUp";
    public const string Revive = "Revive";
    public const string SwitchRoom = "SwitchRoom";
    public const string EnterRoom = "EnterRoom";
    public const string AttackObject = "AttackObject";
    public const string WaitBeaten = "WaitBeaten";
    public const string Stand = "Stand";
    public const string MainFSM = "main";
    public const string BeatenFSM = "beaten";
    public const string DoDrop = "DoDrop";
    public const string UiUp = "UiUp";
    public const string UiClose = "UiClose";
    public const string PlayerActivation = "PlayerActivation";
    public const string MonitorInteraction = "MonitorInteraction";
    public const string MonitorSellerBuy = "MonitorSellerBuy";
    public const string MonitorInteractionButton = "MonitorInteractionButton";
}
