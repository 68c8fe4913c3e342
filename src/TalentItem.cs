/*
 * Shows one talent slot in the talent tree: its icon, a level-of-limit text, a gray look while
 * unlearned, and a lock while not activated. TalentUI calls Init once with the slot index and then
 * calls RefreshData whenever the slot's data changes. Both RefreshData and a click report back to
 * TalentUI through named target events. The first tells it whether to show this slot's connecting
 * line, and the second opens the level-up panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalentItem : MonoBehaviour
{
    [SerializeField] Material GrayPicMat;//灰度图片
    Button m_btn;//按钮
    Text m_levelTxt;//当前等级
    Image m_pic;//图片
    GameObject m_select;//选择状态
    GameObject m_lock;

    TalentManager.TalentData m_data;//天赋数据
    int m_index;

    public void Init(int _index)
    {
        m_index = _index;
        GetComp();
    }
    /// <summary>
    /// 获取组件
    /// </summary>
    private void GetComp()
    {
        m_pic = transform.Find("pic").GetComponent<Image>();
        m_btn = m_pic.GetComponent<Button>();
        m_levelTxt = transform.Find("level").GetComponent<Text>();
        m_select = transform.Find("select").gameObject;
        m_lock = transform.Find("lock").gameObject;
        m_btn.AddListenerPlayAudio( OnClickSelf);
    }

    /// <summary>
    /// 刷新天赋数据
    /// </summary>
    public void RefreshData(TalentManager.TalentData _data)
    {
        m_data = _data;
        m_pic.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Talent, m_data.Data.icon);
        m_levelTxt.text = $"{m_data.Level}/{m_data.LevelLimt}";
        // A null material restores the default one, so only level 0 shows gray.
        m_pic.material = m_data.Level > 0 ? null : GrayPicMat;
        // A locked slot hides its icon and disables its button, so only activated talents can be
        // clicked.
        m_btn.enabled = m_data.Activated;
        m_pic.gameObject.SetActive(m_data.Activated);
        m_lock.SetActive(!m_data.Activated);

        // Slot 0 is skipped because TalentUI keys its lines from 1 upward.
        if (m_index > 0)
        {
            vp_TargetEvent<int, bool>.Send(Singleton<UIManager>.Instance.GetUI<TalentUI>(), "RefreshTalentLine", m_index, m_data.Level > 0, vp_TargetEventOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 获取激活状态
    /// </summary>
    /// <returns></returns>
    public bool IsActivated()
    {
        // Needs both a visible slot and at least one level; TalentUI uses this to show lines when
        // it first opens.
        return gameObject.activeSelf && m_data.Level > 0;
    }
    /// <summary>
    /// 设置选择状态
    /// </summary>
    /// <param name="_select"></param>
    public void SetSelectStatus(bool _select)
    {
        m_select.SetActive(_select);
    }
    /// <summary>
    /// 点击自身响应
    /// </summary>
    private void OnClickSelf()
    {
        vp_TargetEvent<TalentManager.TalentData, int>.Send(Singleton<UIManager>.Instance.GetUI<TalentUI>(), "TalentLevelUp", m_data, m_index, vp_TargetEventOptions.DontRequireReceiver);
    }
}
