/*
 * Fixed hexagon sizes and corner tables that match HexGridInfo's two layouts without scale;
 * innerRadius is outerRadius times √3/2 (0.32 × 0.8660254). Each table repeats its first corner as
 * a seventh entry so a fan over corners[i] and corners[i + 1] closes.
 */
using UnityEngine;

public static class HexMetrics
{

    public const float outerRadius = 0.32f;
    public const float innerRadius = 0.27712813f;

    public static Vector3[] vertCorners = {
        new Vector3 (0f, 0f, outerRadius),
        new Vector3 (innerRadius, 0f, 0.5f * outerRadius),
        new Vector3 (innerRadius, 0f, -0.5f * outerRadius),
        new Vector3 (0f, 0f, -outerRadius),
        new Vector3 (-innerRadius, 0f, -0.5f * outerRadius),
        new Vector3 (-innerRadius, 0f, 0.5f * outerRadius),
        new Vector3 (0f, 0f, outerRadius)
    };

    public static Vector3[] horCorners = {
        new Vector3(outerRadius, 0f, 0f),
        new Vector3 (0.5f * outerRadius, 0f, -innerRadius),
        new Vector3 (-0.5f * outerRadius, 0f, -innerRadius),
        new Vector3 (-outerRadius, 0f, 0f),
        new Vector3 (-0.5f * outerRadius, 0f, innerRadius),
        new Vector3 (0.5f * outerRadius, 0f, innerRadius),
        new Vector3 (outerRadius, 0f, 0f)
    };
}
