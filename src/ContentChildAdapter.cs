/*
 * Shrinks the spacing of a horizontal or vertical layout group so that its active children fit
 * inside its own rect. When they already fit, it restores the spacing that Awake captured. Adapte
 * always starts from that stored value rather than the current spacing, so calling it again does
 * not keep shrinking the gaps. A grid layout's spacing is stored, but Adapte leaves grid layouts
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentChildAdapter : MonoBehaviour
{
    /// <summary>
    /// Spacing read in Awake: x holds the horizontal value and y the vertical one, and a grid
    /// stores both.
    /// </summary>
    Vector2 defaultSpacing;

    [ContextMenu("测试排列")]
    public void Adapte()
    {
        var trans = GetComponent<RectTransform>();
        var layout = GetComponent<LayoutGroup>();

        if (layout is HorizontalLayoutGroup)
        {
            float childSumWidth = 0;
            // Starts at -1 so that after N active children it equals N-1, the number of gaps
            // between them; with no active children it stays -1 and the spacing is not reduced.
            int gapCount = -1;
            foreach (RectTransform rect in transform)
            {
                // Only active children count toward the summed size and the gap count.
                if (rect.gameObject.activeSelf)
                {
                    childSumWidth += rect.sizeDelta.x;
                    gapCount++;
                }
            }
            var hlayout = layout as HorizontalLayoutGroup;
            // Starting from the stored spacing means the spacing resets to its default whenever
            // the children fit.
            float width = defaultSpacing.x;
            if (childSumWidth > trans.sizeDelta.x && gapCount > 0)
            {
                // Spread the overflow over the gaps: children 500 wide in a 400 rect with 4
                // children cut spacing by 100 / 3. One active child has no gap and keeps the
                // spacing.
                width -= (childSumWidth - trans.sizeDelta.x) / gapCount;
            }

            hlayout.spacing = width;
        }
        else if (layout is VerticalLayoutGroup)
        {
            float childSumHeight = 0;
            int gapCount = -1;
            foreach (RectTransform rect in transform)
            {
                if (rect.gameObject.activeSelf)
                {
                    childSumHeight += rect.sizeDelta.y;
                    gapCount++;
                }
            }

            var vlayout = layout as VerticalLayoutGroup;
            float height = defaultSpacing.y;
            // Same rule vertically: the amount by which the summed heights exceed the rect's
            // height is split evenly across the gaps.
            if (childSumHeight > trans.sizeDelta.y && gapCount > 0)
            {
                height -= (childSumHeight - trans.sizeDelta.y) / gapCount;
            }

            vlayout.spacing = height;
        }
        else if (layout is GridLayoutGroup)
        {

        }
    }

    private void Awake()
    {
        var layout = GetComponent<LayoutGroup>();

        if (layout is HorizontalLayoutGroup)
        {
            var hlayout = layout as HorizontalLayoutGroup;

            defaultSpacing.x = hlayout.spacing;
        }
        else if (layout is VerticalLayoutGroup)
        {
            var vlayout = layout as VerticalLayoutGroup;

            defaultSpacing.y = vlayout.spacing;
        }
        else if (layout is GridLayoutGroup)
        {
            var glayout = layout as GridLayoutGroup;

            defaultSpacing = glayout.spacing;
        }
    }
}
