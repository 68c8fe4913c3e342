/*
 * Scales its RectTransform uniformly so it fills its parent's rect in proportion. Handle runs on
 * enable and every Update, in edit mode too; it blends the parent-to-self width and height ratios
 * by matchWidthOrHeight and writes the result to all three scale axes. While enabled, the tracker
 * marks scale as driven by this component; disabling resets scale to 1.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// A helper that was used to measure the scale via ui's size compare to parent
/// 可以等比缩放ui大小，等比填充父对象的空间；
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class ContentScaleFitter : UIBehaviour
{
    RectTransform m_RectTrans;
    /**
     * Specifies a field to match source edge dimensions
     * 0 - match width
     * 1 - match height
     * 判断是否要匹配父对象的宽度或高度
     */
    [Range(0f, 1f)]
    [SerializeField]
    protected float m_MatchWidthOrHeight;

    public float matchWidthOrHeight
    {
        get { return m_MatchWidthOrHeight; }
        set { m_MatchWidthOrHeight = value; }
    }

    DrivenRectTransformTracker m_Tracker;

    protected override void OnEnable()
    {
        base.OnEnable();

        m_RectTrans = GetComponent<RectTransform>();

        Handle();

        m_Tracker.Clear();
        m_Tracker.Add(this, m_RectTrans
          , DrivenTransformProperties.Scale);
    }


    protected override void OnDisable()
    {
        SetScaleFactor(1f);
        base.OnDisable();
    }

    protected virtual void Update()
    {
        Handle();
    }

    protected virtual void Handle()
    {
        RectTransform trans = (RectTransform)m_RectTrans.parent;
        // Without a parent the scale is left as it is.
        if (trans == null)
            return;

        Vector2 parentSize = trans.rect.size;
        Vector2 myselfSize = m_RectTrans.rect.size;

        //根据设置的匹配宽高参数，内部会使用公式：Mathf.Lerp(宽度比, 高度比, matchWidthOrHeight)，得到一个引用值；
        //并把这个值应用到：scale属性上；
        float difValue = Mathf.Lerp(parentSize.x / myselfSize.x,
          parentSize.y / myselfSize.y, m_MatchWidthOrHeight);
        SetScaleFactor(difValue);
    }

    protected void SetScaleFactor(float scaleFactor)
    {
        float currentScale = m_RectTrans.localScale.x;
        // Only x is compared, since this method writes all three axes equal.
        if (scaleFactor == currentScale)
            return;
        m_RectTrans.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }
}
