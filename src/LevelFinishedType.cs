/// <summary>
/// 关卡完成方式
/// </summary>
public enum LevelFinishedType
{
    /// <summary>
    /// Win is 0, the default.
    /// </summary>
    Win,//通关
    Defeat,//失败
    Quit//退出关卡
}
