/// <summary>
/// Game event identifiers numbered implicitly from 0 to 8.
/// </summary>
public enum GameEventType
{
    ChangeBattleItemNum,
    ChangeNavMap,
    SceneUnLock,
    LevelComplete,
    BodyEquipChanged,
    PlayerPropsChanged,
    PlayerRelive,
    Pickuped,
    PlayerHpRefreshed
}
