/*
 * Drives one equipment entry in the forge list. Init takes or builds the item's data, finds its
 * child widgets, fills in name, icon and progress, and hooks the click. A click on an unselected
 * entry sends a RefreshEquip event to the SmithyUI with the item's type and the index given by
 * SetIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForgeItem : MonoBehaviour
{
    Button m_self;
    Text m_nameTxt;
    Image m_pic;
    Image m_progress;
    Text m_progressTxt;
    GameObject m_select;

    EquipData m_data;

    bool m_selected = false;
    int m_index;

    public void Init(string _id, EquipData _data = null)
    {
        m_selected = false;
        if (_data != null)
        {
            m_data = _data;
        }
        else
        {
            m_data = new EquipData(_id, true, false, false);
        }
        // The widget lookups must run before the fields below are used.
        GetComp();
        m_nameTxt.text = m_data.Data.name;
        m_pic.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Equip, m_data.Data.icon);
        SetProgress();
        m_self.AddListenerPlayAudio(OnClickSelf);
    }

    public void SetIndex(int _index)
    {
        m_index = _index;
    }

    void GetComp()
    {
        m_self = this.GetComponent<Button>();
        m_nameTxt = transform.Find("name").GetComponent<Text>();
        m_pic = transform.Find("pic").GetComponent<Image>();
        m_progress = transform.Find("progress/fill").GetComponent<Image>();
        m_progressTxt = transform.Find("progress/txt").GetComponent<Text>();
        m_select = transform.Find("select").gameObject;
    }

    public EquipData GetData()
    {
        return m_data;
    }

    public void SetSelectStatus(bool _select)
    {
        m_select.SetActive(_select);
        m_selected = _select;
    }

    public void SetProgress()
    {
        // Unlocked items show a full bar and leave the text unchanged. Otherwise, for example,
        // progress 3 of 5 gives a fill of 0.6 and the text "3/5".
        if (m_data.Unlocked) m_progress.fillAmount = 1;
        else
        {
            m_progress.fillAmount = (float)m_data.Progress / (float)m_data.Material.TotalNum;
            m_progressTxt.text = string.Format("{0}/{1}", m_data.Progress, m_data.Material.TotalNum);
        }
    }

    void OnClickSelf()
    {
        // The selected entry sends nothing; the selection state changes only through
        // SetSelectStatus.
        if (m_selected) return;
        vp_TargetEvent<EquipType, int, bool>.Send(Singleton<UIManager>.Instance.GetUI<SmithyUI>(), "RefreshEquip", (EquipType)m_data.Data.type, m_index, false, vp_TargetEventOptions.DontRequireReceiver);
    }
}
