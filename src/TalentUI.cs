/*
 * Screen for the talent tree, holding tab buttons for each talent type, ten fixed talent slots,
 * connecting lines, the level-up panel and an energy readout. OnGetComp maps lines and their
 * backgrounds by number from 1, slots by index from 0, and tab buttons by type from 1. Init
 * registers button listeners and three named events, draws the combat tab, and shows lines for
 * learned slots. TalentItem and TalentLevelUpPanel call back in through those events. Uninit
 * removes the same listeners and handlers and clears the tab highlight.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class TalentUI : UIBase
{
    [SerializeField] Material GrayPicMat;
    public Button m_closeBtn;
    TalentItem[] m_items;
    /// <summary>
    /// Tab buttons keyed by type; a type's enum value minus one gives its child index under
    /// btnPanel.
    /// </summary>
    Dictionary<TalentType, Button> m_btns;
    TalentLevelUpPanel m_levelUpPanel;
    /// <summary>
    /// Line images keyed from 1; TalentItem sends its slot index as the key, so slot n's line is
    /// line n.
    /// </summary>
    Dictionary<int, Image> m_lines;
    Dictionary<int, GameObject> m_lineBgs;
    TalentType m_curShowType;
    Text m_num;

    /// <summary>
    /// Number of slots; talentItem children 0 through 9 must all exist.
    /// </summary>
    const int TalentMaxCount = 10;
    public override void OnGetComp()
    {
        m_closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        Transform talentPanel = transform.Find("talentPanel");
        var linesgrid = talentPanel.Find("lines");
        var linesgridBg = talentPanel.Find("linesan");
        m_num = talentPanel.Find("num").GetComponent<Text>();
        m_lines = new Dictionary<int, Image>();
        m_lineBgs = new Dictionary<int, GameObject>();

        // Each key n is looked up by the name line n in both containers, so the numbering must run
        // from 1 to the child count with no gaps.
        for (int i = 1; i <= linesgrid.childCount; i++)
        {
            m_lines.AddOrSet(i, linesgrid.Find($"line{i}").GetComponent<Image>());
            m_lineBgs.AddOrSet(i, linesgridBg.Find($"line{i}").gameObject);
        }


        m_items = new TalentItem[TalentMaxCount];
        for (int i = 0; i < TalentMaxCount; i++)
        {
            m_items[i] = talentPanel.Find($"talentItem{i}").GetComponent<TalentItem>();
            m_items[i].Init(i);
        }

        m_btns = new Dictionary<TalentType, Button>();
        // Casting 1 through the enum count to TalentType pairs each value with the btnPanel child
        // one before it, so value 1 goes with child 0.
        for (int i = 1; i <= GameUtils.GetEnumCount<TalentType>(); i++)
        {
            m_btns.AddOrSet((TalentType)i, transform.Find("btnPanel").GetChild(i - 1).GetComponent<Button>());
        }
        m_levelUpPanel = transform.Find("levelUpPanel").GetComponent<TalentLevelUpPanel>();
        m_levelUpPanel.OnGetComp();

    }
    public override void Init()
    {
        base.Init();
        RegisterAllMessages();
        // Init always opens on the combat tab.
        RefreshTalentPanel(TalentType.Combat);//初始化为作战页面
        InitRefresh();
    }
    public override void Uninit()
    {
        base.Uninit();
        UnregisterAllMessages();
        // Clears the tab highlight so that, after the next Init, the combat tab is the only one
        // lit.
        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(false);
    }

    /// <summary>
    /// 注册
    /// </summary>
    private void RegisterAllMessages()
    {
        m_closeBtn.AddListenerPlayAudio(() =>
        {
            Close(20f);
        });
        foreach (var btn in m_btns)
        {
            // Each lambda captures its own btn pair, because foreach variables are scoped per
            // iteration.
            btn.Value.AddListenerPlayAudio(() =>
            {
                RefreshCurTalentType(btn.Key);
            });
        }

        vp_TargetEvent<int, bool>.Register(this, "RefreshTalentLine", RefreshLine);
        vp_TargetEvent<TalentManager.TalentData, int>.Register(this, "TalentLevelUp", OpenLevelUpPanel);
        vp_TargetEvent<List<UniRx.Tuple<int, TalentManager.TalentData>>>.Register(this, "RefreshTalent", RefreshTalentsAfterUpdate);
    }
    /// <summary>
    /// 注销
    /// </summary>
    private void UnregisterAllMessages()
    {
        m_closeBtn.onClick.RemoveAllListeners();
        foreach (var btn in m_btns)
        {
            btn.Value.onClick.RemoveAllListeners();
        }
        vp_TargetEvent<int, bool>.Unregister(this, "RefreshTalentLine", RefreshLine);
        vp_TargetEvent<TalentManager.TalentData, int>.Unregister(this, "TalentLevelUp", OpenLevelUpPanel);
        vp_TargetEvent<List<UniRx.Tuple<int, TalentManager.TalentData>>>.Unregister(this, "RefreshTalent", RefreshTalentsAfterUpdate);
    }

    /// <summary>
    /// 刷新当前天赋界面
    /// </summary>
    /// <param name="_type"></param>
    private void RefreshCurTalentType(TalentType _type)
    {
        // Clicking the tab that is already shown does nothing.
        if (m_curShowType == _type)
        {
            return;
        }
        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(false);
        RefreshTalentPanel(_type);
    }

    /// <summary>
    /// 刷新天赋界面
    /// </summary>
    /// <param name="_type"></param>
    private void RefreshTalentPanel(TalentType _type)
    {
        m_curShowType = _type;
        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(true);

        // All lines are hidden on a tab switch; each slot's RefreshData below turns its line back
        // on if the talent is learned.
        var linesEnumerator = m_lines.GetEnumerator();
        while (linesEnumerator.MoveNext())
        {
            linesEnumerator.Current.Value.gameObject.SetActive(false);
        }

        List<int> uiSlots = new List<int>();
        var childEnumerator =  GameUtils.GetModule<TalentManager>().Talents[_type].GetEnumerator();

        while (childEnumerator.MoveNext())
        {
            // Each talent's uiSlot chooses the slot it draws into, so slots must lie in 0 to 9 and
            // be unique within a type.
            m_items[childEnumerator.Current.Value.Data.uiSlot].RefreshData(childEnumerator.Current.Value);
            uiSlots.Add(childEnumerator.Current.Value.Data.uiSlot);
        }

        // If the tab fills fewer slots than exist, unused slots and their line backgrounds are
        // hidden and used ones a previous tab hid are shown; m_lineBgs must then hold a key for
        // every unused slot, including 0, or the lookup throws.
        if (m_items.Length > uiSlots.Count)
        {
            for (int i = 0; i < m_items.Length; i++)
            {
                if (!uiSlots.Contains(i))
                {
                    m_items[i].gameObject.SetActive(false);
                    m_lineBgs[i].SetActive(false);
                }
                else if (!m_items[i].gameObject.activeSelf)
                {
                    m_items[i].gameObject.SetActive(true);
                    m_lineBgs[i].SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_items.Length; i++)
            {
                if (!m_items[i].gameObject.activeSelf)
                {
                    m_items[i].gameObject.SetActive(true);
                    m_lineBgs[i].SetActive(true);
                }
            }
        }

    }

    /// <summary>
    /// 初始数据刷新
    /// </summary>
    private void InitRefresh()
    {
        // Starts at 1 because lines are keyed from 1.
        for (int i = 1; i < m_items.Length; i++)
        {
            if (m_items[i].IsActivated())
            {
                m_lines[i].gameObject.SetActive(true);
            }
        }
        RefreshEnergyNum();
    }
    private void RefreshEnergyNum()
    {
        // Shows the count held of item 3.
        m_num.text = $"剩余能量:{GameUtils.GetModule<ItemManager>().GetItemCount(3)}";
    }

    /// <summary>
    /// 刷新天赋
    /// </summary>
    /// <param name="_changedTalents">项1:天赋位置,项2:天赋数据</param>
    private void RefreshTalentsAfterUpdate(List<UniRx.Tuple<int, TalentManager.TalentData>> _changedTalents)
    {
        for (int i = 0; i < _changedTalents.Count; i++)
        {
            // Item1 is the slot index; only the changed slots redraw, which also shows their lines
            // once they are learned.
            m_items[_changedTalents[i].Item1].RefreshData(_changedTalents[i].Item2);
        }
        RefreshEnergyNum();
    }

    /// <summary>
    /// 刷新天赋连线
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_updated"></param>
    private void RefreshLine(int _index, bool _updated)
    {
        // Lines are only turned on here; they are turned off only on a tab switch.
        if (_updated)
        {
            m_lines[_index].gameObject.SetActive(true);
        }
    }
    private void OpenLevelUpPanel(TalentManager.TalentData _data, int _index)
    {
        // The slot index is not used, because the panel needs only the talent data.
        m_levelUpPanel.OnShow(_data);
    }
}
