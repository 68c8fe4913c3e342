/*
 * UI label for an ordinary pickup that shows the item's icon and name. It starts at local y 150,
 * and in the fade phase it moves to 250 while the background, icon and text fade out over outTime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class NormalCollectLabel : ItemCollectLabel
{
    private Image m_bg;
    private Image m_icon;
    private Text m_name;
    private float m_originPos = 150f;
    private float m_toPos = 250f;
    private Color m_color = new Color(255, 255, 255, 1);

    private void Awake()
    {
        m_bg = GetComponent<Image>();
        m_icon = transform.Find("icon").GetComponent<Image>();
        m_name = transform.Find("name").GetComponent<Text>();
    }

    protected override void SetInitPos()
    {
        transform.localPosition = new Vector3(0, m_originPos, 0);
    }


    protected override void InitSet(int _id, int _count = 0)
    {
        base.InitSet(_id, _count);
        transform.gameObject.SetActive(true);
        m_icon.sprite = IconManager.GetItemSpriteById(_id);
        // The icon takes the sprite's own pixel size, so icons of different sizes are not
        // stretched to one box.
        m_icon.SetNativeSize();


        m_name.text = GameUtils.GetModule<ItemManager>().GetItemInfoById(_id).name;
        SetInitPos();

        // Colours are restored on each showing because the previous fade left their alpha at 0.
        m_bg.color = m_color;
        m_icon.color = m_color;
        m_name.color = m_color;
    }

    protected override void FinishSet()
    {
        transform.gameObject.SetActive(false);
    }

    protected override void DoFinishTween()
    {
        m_bg.DOFade(0, outTime);
        m_icon.DOFade(0, outTime);
        m_name.DOFade(0, outTime);
        transform.DOLocalMoveY(m_toPos, outTime);
    }

}
