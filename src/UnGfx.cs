using UnityEngine;

/// <summary>
/// 组件获取
/// </summary>
public static class UnGfx
{
    /// <summary>
    /// The component of the object, added when it has none.
    /// </summary>
    public static T GetSafeComponent<T>(GameObject go) where T : Component
    {
        return go.GetSafeComponent<T>();
    }
}
