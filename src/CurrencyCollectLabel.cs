/*
 * Shows a currency pickup label with an icon spinning around its y axis and a "+count" text. Once
 * the show and fade phases run out, it credits the amount. InitSet starts the spin over showTime,
 * DoFinishTween stops it when the show phase ends, and FinishSet hides the label and hands the
 * item and count to ItemCollect.OnPickUpAsset.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class CurrencyCollectLabel : ItemCollectLabel
{
    private int m_id;
    private int m_count;
    private SpriteRenderer m_icon;
    private TextMesh m_names;
    private TextMeshPro m_name;
    private Tweener m_tween;


    private void Awake()
    {
        m_icon = transform.Find("icon").GetComponent<SpriteRenderer>();
        m_names = transform.Find("name").GetComponent<TextMesh>();
        // Both text components are looked up on the same child; InitSet writes to the TextMeshPro
        // one when it exists and otherwise to the TextMesh one.
        m_name = transform.Find("name").GetComponent<TextMeshPro>();
    }

    protected override void InitSet(int _id, int _count = 0)
    {
        base.InitSet(_id, _count);
        m_id = _id;
        m_count = _count;

        transform.gameObject.SetActive(true);

        m_icon.sprite = IconManager.GetItemSpriteById(_id);

        if (m_name == null)
        {
            m_names.text = string.Format("+{0}", _count);
        }
        else
        {
            m_name.text = string.Format("+{0}", _count);
        }
        
        // The target y angle is speed times time, e.g. 360 × 2 = 720 degrees; FastBeyond360 makes
        // the icon turn two full spins over showTime instead of ending at its starting facing.
        m_tween = m_icon.transform.DORotate(new Vector3(0, CustomVars.Instance.COIN_ROTATE_SPEED * CustomVars.Instance.COIN_ROTATE_TIME, 0), showTime, RotateMode.FastBeyond360);
    }

    protected override void FinishSet()
    {
        transform.gameObject.SetActive(false);
        ItemEntity item = GameUtils.GetModule<ItemManager>().GetItemEntity(m_id);
        if (item == null)
        {
            // A zero-count entry is added so a currency never held before still has an entity to
            // credit.
            item = GameUtils.GetModule<ItemManager>().AddItem(m_id, 0, true);
        }
        ItemCollect.OnPickUpAsset(item, m_count, transform);
    }

    protected override void DoFinishTween()
    {
        if (m_tween != null)
        {
            m_tween.Kill();
        }
    }

}
