/*
 * A collect label that slides in from the right. InitSet fills the icon and name, places the label
 * at x 900 and moves it 300 left to 600 over showTime. DoFinishTween slides it 300 back over
 * outTime and then resets x to 900.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpecialCollectLabel : ItemCollectLabel
{
    private Image m_icon;
    private Text m_name;

    private float m_originPos = 900f;
    /// <summary>
    /// Never read; the slide distance is the fixed 300 in InitSet and
    /// DoFinishTween.
    /// </summary>
    private float m_toPos = 517f;

    private void Awake()
    {
        m_icon = transform.Find("icon").GetComponent<Image>();
        m_name = transform.Find("name").GetComponent<Text>();
    }

    protected override void SetInitPos()
    {
        transform.localPosition = new Vector3(m_originPos, 0, 0);
    }

    protected override void InitSet(int _id, int _count = 0)
    {
        base.InitSet(_id, _count);

        transform.gameObject.SetActive(true);

        m_icon.sprite = IconManager.GetItemSpriteById(_id);
        // SetNativeSize resizes the image to the new sprite's own pixel size.
        m_icon.SetNativeSize();
        m_name.text = GameUtils.GetModule<ItemManager>().GetItemInfoById(_id).name;

        SetInitPos();

        transform.DOLocalMoveX(transform.localPosition.x - 300, showTime);
    }

    protected override void DoFinishTween()
    {
        transform.DOLocalMoveX(transform.localPosition.x + 300, outTime)
            .onComplete = () => { UnityExtend.setLocalPosX(transform, m_originPos);};
    }
}
