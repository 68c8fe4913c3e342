/// <summary>
/// 层级编号 (Unity layers)
/// </summary>
public static class LayersMgr
{
    public const int DefaultLayer = 0;
    /// <summary>
    /// 受击框
    /// </summary>
    public const int HitLayer = 8;
    /// <summary>
    /// 攻击框
    /// </summary>
    public const int AttackLayer = 9;
    /// <summary>
    /// 脚底框
    /// </summary>
    public const int RoleFeetLayer = 10;
    /// <summary>
    /// 跳跃时的脚底框
    /// </summary>
    public const int RoleJumpFeetLayer = 11;
    /// <summary>
    /// 不被检测
    /// </summary>
    public const int NotDetected = 12;
}
