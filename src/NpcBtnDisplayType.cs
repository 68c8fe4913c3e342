/// <summary>
/// 对话只显示小白人对话图标
/// 拾取只显示拾取UI界面
/// </summary>
public enum NpcBtnDisplayType
{
    /// <summary>
    /// Talk is 0, the default.
    /// </summary>
    Talk,
    Collect
}
