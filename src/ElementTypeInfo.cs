/*
 * Maps each ElementType to a display name and a color by using the enum's integer value as an
 * index into two parallel five-entry arrays.
 */
using UnityEngine;

public static class ElementTypeInfo
{
    private static string[] names = {"无", "火", "冰", "雷", "地"};

    private static Color[] colors = new Color[]
    {
        Color.white,
        new Color(37.0f/255, 244.0f/255, 86.0f/255),
        new Color(46.0f / 255, 178.0f / 255, 233.0f / 255),
        new Color(233 / 255.0f, 46 / 255.0f, 231 / 255.0f),
        new Color(243 / 255.0f, 166 / 255.0f, 0 / 255.0f)
    };

    /// <summary>
    /// Any enum value outside 0 to 4 throws IndexOutOfRangeException here and in GetName.
    /// </summary>
    public static Color GetColor(ElementType grade)
    {
        return colors[(int)grade];
    }

    public static string GetName(ElementType grade)
    {
        return names[(int)grade];
    }
}
