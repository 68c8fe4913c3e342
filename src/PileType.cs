public enum PileType
{
    /// <summary>
    /// None is 0, meaning no stacking rule.
    /// </summary>
    None,
    Replace,//替换
    Time,//时间
    Effect,//效果
    SingleEffect//单一效果
}
