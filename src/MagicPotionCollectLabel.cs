/*
 * Label for a picked-up magic potion. InitSet shows the potion's first property as an icon index
 * and a text. DoFinishTween fades the background and icon while the label rises to local y 0.7,
 * and Update fades the text by hand.
 */
using CSV;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MagicPotionCollectLabel : ItemCollectLabel
{
    private float m_originPos;
    private SpriteRenderer m_bg;
    private SpriteRenderer m_icon;
    private TextMesh m_name;
    private float m_toPos = 0.7f;
    private Color m_color = new Color(255, 255, 255, 1);

    private void Awake()
    {
        m_bg = transform.Find("bg").GetComponent<SpriteRenderer>();
        m_icon = transform.Find("icon").GetComponent<SpriteRenderer>();
        m_name = transform.Find("name").GetComponent<TextMesh>();
    }

    protected override void SetInitPos()
    {
        transform.localPosition = new Vector3(0, m_originPos, 0);
    }


    protected override void InitSet(int _id, int _count = 0)
    {
        base.InitSet(_id, _count);
        transform.gameObject.SetActive(true);
        MagicData data = GameUtils.GetModule<MagicManager>().GetData(_id.ToString());
        if (data.Props.Count > 0)
        {
            // Only the first property is shown because the loop breaks after one entry; with no
            // properties, the text is cleared and the icon keeps its last index.
            foreach (var item in data.Props)
            {
                m_icon.GetComponent<AlterableImage>().Index = (int)item.Key;
                m_name.text = GameUtils.GetModule<EquipManager>().GetPropTxtNoColor(item.Key, item.Value);
                break;
            }
        }
        else
        {
            m_name.text = string.Empty;
        }
        SetInitPos();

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
        transform.DOLocalMoveY(m_toPos, outTime);
    }

    protected override void Update()
    {
        base.Update();
        if (displaying && !showing)
        {
            // The text alpha follows the remaining fade time, e.g. with outTime 1 it is 0.5
            // halfway through and 0 at the end.
            m_name.color = new Color(255, 255, 255, outTimer);
        }
    }

}
