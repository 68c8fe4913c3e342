/// <summary>
/// 工具函数
/// </summary>
public static class UtilFunc
{
    /// <summary>
    /// "Slime(Clone)" = "Slime": the prefab name of an instance.
    /// </summary>
    public static string RemoveCloneString(string name)
    {
        return name.Replace("(Clone)", string.Empty).Trim();
    }
}
