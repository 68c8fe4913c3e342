/// <summary>
/// 房间类型
/// </summary>
public enum RoomType
{
    /// <summary>
    /// Camp is 0, the default room type.
    /// </summary>
    Camp,//营地
    Normal,//普通
    Bonus,//丰厚
    Final,//最终
    Rest,//休息
    Guide//引导
}
