/*
 * Panel for raising one talent by a level. It shows the talent's current and next effect and lists
 * the materials the next level needs, in red or white depending on whether the player has enough.
 * On confirm it spends those materials and applies the new level. OnGetComp must run first to find
 * the child parts. OnShow then binds the data and adds button listeners, which OnDisable strips so
 * that a later OnShow does not stack them. After a level-up it activates any talents this one
 * unlocks and sends TalentUI a list of slot and data pairs to redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class TalentLevelUpPanel : MonoBehaviour
{


    Image m_selfPic;//自身图片
    Text m_selfName;//自身名称
    Text m_selfLevel;//自身等级
    Text m_selfDesc;//描述
    Text m_beforeEffect;//升级前效果
    Text m_afterEffect;//升级后效果
    Button m_levelUpBtn;//升级按钮
    Button m_selfCloseBtn;//关闭按钮
    Transform m_selfGrid;//材料格
    GameObject m_arrow;
    GameObject m_matItem;//材料模板

    TalentManager.TalentData m_data;//天赋数据
    /// <summary>
    /// Filled by RefreshData before the level changes, so LevelUp spends exactly the amounts that
    /// were shown.
    /// </summary>
    List<TalentManager.TalentData.MaterialInfo> m_materials;//升级所需的材料

    /// <summary>
    /// Set by RefreshData; LevelUp refuses to proceed while it is false.
    /// </summary>
    bool m_matEnough;//材料是否足够

    /// <summary>
    /// 获取组件
    /// </summary>
    public void OnGetComp()
    {
        Transform item = transform.Find("talentItem");
        m_selfPic = item.Find("pic").GetComponent<Image>();
        m_selfLevel = item.Find("level").GetComponent<Text>();
        m_selfName = transform.Find("name").GetComponent<Text>();
        m_selfDesc = transform.Find("desc").GetComponent<Text>();
        m_beforeEffect = transform.Find("before").GetComponent<Text>();
        m_afterEffect = transform.Find("after").GetComponent<Text>();
        m_levelUpBtn = transform.Find("levelUpBtn").GetComponent<Button>();
        m_selfCloseBtn = transform.Find("closeBtn").GetComponent<Button>();
        m_selfGrid = transform.Find("materialGroup");
        m_arrow = transform.Find("arrow").gameObject;
        m_matItem = m_selfGrid.Find("material").gameObject;

    }
    private void OnDisable()
    {
        // Listeners are added on every OnShow, so removing them here keeps one handler per button.
        m_levelUpBtn.onClick.RemoveAllListeners();
        m_selfCloseBtn.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// 打开升级面板
    /// </summary>
    /// <param name="_data"></param>
    public void OnShow(TalentManager.TalentData _data)
    {
        m_data = _data;

        //图片
        m_selfPic.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Talent, m_data.Data.icon);
        m_selfName.text = m_data.Data.name;
        m_selfDesc.text = m_data.Data.desc;

        m_materials = new List<TalentManager.TalentData.MaterialInfo>();

        //刷新数据
        RefreshData();

        m_levelUpBtn.AddListenerPlayAudio(LevelUp);
        m_selfCloseBtn.AddListenerPlayAudio(() =>
        {
            HideItems();
            gameObject.SetActive(false);
        });

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    private void RefreshData()
    {
        // A partly learned talent shows its current and next effects side by side; LevelUpDesc is
        // indexed by level, so it needs entries up to LevelLimt.
        if (m_data.Level > 0 && m_data.Level < m_data.LevelLimt)
        {
            m_beforeEffect.gameObject.SetActive(true);
            m_arrow.gameObject.SetActive(true);
            m_beforeEffect.text = m_data.LevelUpDesc[m_data.Level];
            m_afterEffect.text = m_data.LevelUpDesc[m_data.Level + 1];
            m_afterEffect.GetComponent<RectTransform>().localPosition = new Vector3(188f, -85f, 0);
        }
        else
        {
            m_beforeEffect.gameObject.SetActive(false);
            m_arrow.gameObject.SetActive(false);
            // At level 0 only the first level's effect is shown, centered; at the cap only the
            // current effect is shown.
            m_afterEffect.text = m_data.Level == 0 ? m_data.LevelUpDesc[m_data.Level + 1] : m_data.LevelUpDesc[m_data.Level];
            m_afterEffect.GetComponent<RectTransform>().localPosition = new Vector3(0f, -85f, 0);
        }

        m_selfLevel.text = $"{m_data.Level}/{m_data.LevelLimt}";

        m_levelUpBtn.gameObject.SetActive(m_data.Level < m_data.LevelLimt);
        m_selfGrid.gameObject.SetActive(m_data.Level < m_data.LevelLimt);

        // At the cap no materials are listed, and LevelUp cannot be reached because its button is
        // hidden.
        if (m_data.Level >= m_data.LevelLimt)
        {
            return;
        }

        int itemCount = m_selfGrid.childCount;
        // Adds material slots only for the shortfall and keeps them hidden until they are filled
        // below; 2 slots with 4 materials needed add 2.
        if (itemCount < m_data.LevelMaterials[m_data.Level + 1].Count)
        {
            for (int i = 0; i < m_data.LevelMaterials[m_data.Level + 1].Count - itemCount; i++)
            {
                var item = Instantiate(m_matItem);
                item.transform.SetParent(m_selfGrid);
                item.transform.localScale = Vector3.one;
                item.transform.setLocalPosZ(0);
                item.SetActive(false);
            }
        }
        m_matEnough = true;
        m_materials.Clear();
        // Hiding every slot first means a level that needs fewer materials than the last one
        // leaves no old slots showing.
        HideItems();
        for (int i = 0; i < m_data.LevelMaterials[m_data.Level + 1].Count; i++)
        {
            var item = m_selfGrid.GetChild(i);
            item.Find("pic").GetComponent<Image>().sprite = IconManager.GetItemSpriteById(m_data.LevelMaterials[m_data.Level + 1][i].Id);

            var data = m_data.LevelMaterials[m_data.Level + 1][i];
            m_materials.Add(data);
            // A single short material marks the whole level as unaffordable, while the other
            // materials still draw normally.
            if (GameUtils.GetModule<ItemManager>().GetItemCount(data.Id) < data.Num)
            {
                if (m_matEnough)
                {
                    m_matEnough = false;
                }
                item.Find("num").GetComponent<Text>().text = $"<color=#ff0000>{data.Num}</color>";
            }
            else
            {
                item.Find("num").GetComponent<Text>().text = $"<color=#ffffff>{data.Num}</color>";
            }
            item.gameObject.SetActive(true);
        }
    }

    private void LevelUp()
    {
        if (!m_matEnough)
        {
            GameUtils.ShowTips("资源不足，无法学习");
            return;
        }

        // The level is raised before effects are applied and saved, so both use the new level.
        m_data.Level++;
        GameUtils.GetModule<TalentManager>().SetTalentEffect(m_data);
        Singleton<SaveManager>.Instance.SaveTalent(m_data.TalentId, m_data.Level);

        var talentList = new List<Tuple<int, TalentManager.TalentData>>();
        talentList.Add(new Tuple<int, TalentManager.TalentData>(m_data.Data.uiSlot, m_data));
        // Each unlocked talent is activated once; those already active are not added to the redraw
        // list.
        if (m_data.UnlockTalents != null)
        {
            for (int i = 0; i < m_data.UnlockTalents.Count; i++)
            {
                if (!m_data.UnlockTalents[i].Activated)
                {
                    m_data.UnlockTalents[i].Activated = true;
                    talentList.Add(new Tuple<int, TalentManager.TalentData>(m_data.UnlockTalents[i].Data.uiSlot, m_data.UnlockTalents[i]));
                }
            }
        }

        // Amounts are subtracted by passing negative counts to AddItemCount.
        for (int i = 0; i < m_materials.Count; i++)
        {
            GameUtils.GetModule<ItemManager>().AddItemCount(m_materials[i].Id, -m_materials[i].Num);
        }


        // RefreshData reads the new level, so the panel now shows the next step or the maxed
        // state.
        RefreshData();
        GameUtils.BattleUi.RefreshCurrency();
        // TalentUI redraws the changed slots, including newly unlocked ones, and updates its
        // energy readout.
        vp_TargetEvent<List<Tuple<int, TalentManager.TalentData>>>.Send(Singleton<UIManager>.Instance.GetUI<TalentUI>(), "RefreshTalent", talentList, vp_TargetEventOptions.DontRequireReceiver);
    }
    void HideItems()
    {
        for (int i = 0; i < m_selfGrid.childCount; i++)
        {
            if (m_selfGrid.GetChild(i).gameObject.activeSelf)
            {
                m_selfGrid.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

}
