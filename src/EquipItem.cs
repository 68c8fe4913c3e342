/*
 * Represents one equipment entry in a list. Init fills its name and icon from equipment data. A
 * click on an unselected entry sends a RefreshEquip event to the SmithyUI, carrying the entry's
 * equipment type and its list index. SetIndex should be set before any click arrives, and
 * SetSelectStatus keeps the highlight and the click guard in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipItem : MonoBehaviour
{
    private Button m_self;
    private Text m_nameTxt;
    private Image m_pic;
    private GameObject m_select;
    private EquipData m_data;

    private bool m_selected = false;

    private int m_index;

    public void Init(string _id, EquipData _data = null)
    {
        m_selected = false;
        if (_data != null)
        {
            m_data = _data;
        }
        else
        {
            // When no data is given, one is built from the id alone.
            m_data = new EquipData(_id, true, false, false);
        }
        GetComp();
        m_nameTxt.text = m_data.Data.name;
        m_pic.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Equip, m_data.Data.icon);
        m_self.AddListenerPlayAudio(OnClickSelf);
    }

    public void SetIndex(int _index)
    {
        m_index = _index;
    }

    private void GetComp()
    {
        m_self = GetComponent<Button>();
        m_nameTxt = transform.Find("name").GetComponent<Text>();
        m_pic = transform.Find("pic").GetComponent<Image>();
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

    private void OnClickSelf()
    {
        // A selected entry ignores clicks, so clicking it again sends nothing.
        if (m_selected == true)
        {
            return;
        }
        vp_TargetEvent<EquipType, int,bool>.Send(Singleton<UIManager>.Instance.GetUI<SmithyUI>(), "RefreshEquip",(EquipType)m_data.Data.type, m_index, true,vp_TargetEventOptions.DontRequireReceiver);
    }
}
