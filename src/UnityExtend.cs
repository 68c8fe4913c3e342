using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 扩展方法: transforms, components, buttons, dictionaries and rich text.
/// </summary>
public static class UnityExtend
{
    #region Depth
    /// <summary>
    /// Whether the other's y lies within [self.y - down, self.y + up].
    /// </summary>
    public static bool CheckDepth(this Transform self, Transform other, float up, float down)
    {
        return CheckDepth(self, other, up, down, Vector2.zero);
    }

    /// <summary>
    /// As above, the other reaching hitDepth.x above and hitDepth.y below its own y: true when the
    /// two ranges meet.
    /// </summary>
    public static bool CheckDepth(this Transform self, Transform other, float up, float down, Vector2 hitDepth)
    {
        float selfY = self.position.y;
        float otherY = other.position.y;
        return otherY - hitDepth.y <= selfY + up && otherY + hitDepth.x >= selfY - down;
    }
    #endregion

    #region Transform
    public static void setLocalPosX(this Transform trans, float x)
    {
        Vector3 pos = trans.localPosition;
        pos.x = x;
        trans.localPosition = pos;
    }

    public static void setLocalPosY(this Transform trans, float y)
    {
        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    public static void setLocalPosZ(this Transform trans, float z)
    {
        Vector3 pos = trans.localPosition;
        pos.z = z;
        trans.localPosition = pos;
    }

    public static void setRotateX(this Transform trans, float x)
    {
        Vector3 angles = trans.localEulerAngles;
        angles.x = x;
        trans.localEulerAngles = angles;
    }

    public static void setRotateY(this Transform trans, float y)
    {
        Vector3 angles = trans.localEulerAngles;
        angles.y = y;
        trans.localEulerAngles = angles;
    }

    public static void setRotateZ(this Transform trans, float z)
    {
        Vector3 angles = trans.localEulerAngles;
        angles.z = z;
        trans.localEulerAngles = angles;
    }

    public static void setScaleX(this Transform trans, float x)
    {
        Vector3 scale = trans.localScale;
        scale.x = x;
        trans.localScale = scale;
    }

    /// <summary>
    /// The first descendant with the name, searched level by level.
    /// </summary>
    public static Transform FindDeepChild(this Transform parent, string name)
    {
        var queue = new Queue<Transform>();
        queue.Enqueue(parent);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }
    #endregion

    #region Component
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static T GetSafeComponent<T>(this GameObject go) where T : Component
    {
        return GetOrAddComponent<T>(go);
    }
    #endregion

    /// <summary>
    /// Adds the listener; every click also plays the click sound.
    /// </summary>
    public static void AddListenerPlayAudio(this Button button, UnityAction call)
    {
        button.onClick.AddListener(() =>
        {
            GameUtils.PlayAudio("click");
            call();
        });
    }

    public static void AddOrSet<K, V>(this Dictionary<K, V> dic, K key, V value)
    {
        dic[key] = value;
    }

    static readonly Regex s_richTextTag = new Regex(@"</?(b|i|size|color|material|quad)\b[^>]*>");

    /// <summary>
    /// Length of the text without its rich-text tags.
    /// </summary>
    public static int RichTextLength(this string text)
    {
        return s_richTextTag.Replace(text, string.Empty).Length;
    }
}
