/// <summary>
/// 筛选对象类型
/// </summary>
public enum TargetType
{
    /// <summary>
    /// Starts at 1, so ENEMY is 2 and ENEMYS is 3.
    /// </summary>
    SELF=1,//自己
    ENEMY,//敌人
    ENEMYS,//敌人们
}
