/*
 * Runs the smithy screen, where locked equipment is forged by handing in materials and unlocked
 * equipment is browsed by type. OnGetComp caches the widgets once. Init registers the handlers,
 * shows any new blueprints, and then lets RefreshAllData sort the equip manager's owned equipment
 * into pooled items for unlocked pieces and into per-type lists of locked ones. Tab clicks and the
 * RefreshEquip event go through RefreshForgePanel and RefreshEquipData, which fill the detail
 * panel from m_curData. SubmitMaterial advances the selected piece and records it in
 * m_changedEquips; Uninit saves those entries and writes them back into the equip manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
public class SmithyUI : UIBase
{
    private Text m_nameTxt;
    private Text m_typeTxt;
    private Text m_effectTxt;
    private Text m_descTxt;
    private Text m_submitNumTxt;
    private Text m_materialTxt;
    private Image m_equipPic;
    private Image m_materialBtnPic;
    private Image m_materialPic;
    private Button m_closeBtn;
    private Button m_submitBtn;

    /// <summary>
    /// Tab buttons keyed by equipment type. OnGetComp adds one for each enum value from 1 up to
    /// GetEnumCount and takes the btnPanel children in order, so value 1 uses child 0.
    /// </summary>
    private Dictionary<EquipType, Button> m_btns;

    private ScrollRect m_forgeScroll;
    private Transform m_forgeGrid;
    private GameObject m_forgeItem;
    private GameObject m_forgeNotice;
    private ScrollRect m_ownedScroll;
    private Transform m_ownedGrid;
    private GameObject m_ownedItem;

    private GameObject m_equipPanel;
    private GameObject m_unLockedObj;
    private SmithyNewPanel m_newPanel;

    private Transform m_propGroup;
    private List<PropItem> m_curProp;

    private int m_needNum;
    private int m_submittedNum;
    /// <summary>
    /// Index of the highlighted entry in m_curLockedList. RefreshEquipData uses it to clear the old
    /// highlight before it sets the new one.
    /// </summary>
    private int m_curLockedIndex;
    /// <summary>
    /// Index of the highlighted entry in m_unlockedList, used the same way for the owned list.
    /// </summary>
    private int m_curUnlockedIndex;

    /// <summary>
    /// Locked equipment grouped by type and rebuilt by RefreshAllData. RefreshForgePanel reads the
    /// list for the tab being shown.
    /// </summary>
    private Dictionary<EquipType, List<EquipData>> m_lockedData;
    private List<ForgeItem> m_curLockedList;
    private List<EquipItem> m_unlockedList;

    /// <summary>
    /// Neither Init nor Uninit resets this, so it carries over when the screen is closed and
    /// reopened. RefreshAllData may move it to the first type that has locked equipment.
    /// </summary>
    private EquipType m_curShowType = EquipType.Weapon;
    private EquipData m_curData;
    /// <summary>
    /// Equipment changed by SubmitMaterial while the screen is open. Uninit saves each entry and
    /// puts it back into the manager's dictionary under its id.
    /// </summary>
    private List<EquipData> m_changedEquips;

    /// <summary>
    /// Owned amount of the selected piece's material. RefreshEquipData and SubmitMaterial set it,
    /// and SubmitMaterial checks it before each hand-in.
    /// </summary>
    private int m_matCount;

    private EffectsComponent weaponEff;
    private EffectsComponent btneff;

    public override void OnGetComp()
    {
        m_equipPanel = transform.Find("equipPanel").gameObject;
        m_propGroup = m_equipPanel.transform.Find("propGroup");
        m_nameTxt = m_equipPanel.transform.Find("nameTxt").GetComponent<Text>();
        m_typeTxt = m_equipPanel.transform.Find("typeTxt").GetComponent<Text>();
        m_effectTxt = m_equipPanel.transform.Find("effectTxt").GetComponent<Text>();
        m_descTxt = m_equipPanel.transform.Find("descTxt").GetComponent<Text>();
        m_submitNumTxt = m_equipPanel.transform.Find("submitBtn/text").GetComponent<Text>();
        m_materialTxt = m_equipPanel.transform.Find("submitBtn/materialTxt").GetComponent<Text>();
        m_equipPic = m_equipPanel.transform.Find("equipPic").GetComponent<Image>();
        m_materialBtnPic = m_equipPanel.transform.Find("submitBtn/pic").GetComponent<Image>();
        m_materialPic = m_equipPanel.transform.Find("submitBtn/pic1").GetComponent<Image>();
        m_submitBtn = m_equipPanel.transform.Find("submitBtn").GetComponent<Button>();
        m_unLockedObj = m_equipPanel.transform.Find("unlockedTxt").gameObject;
        m_closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        m_btns = new Dictionary<EquipType, Button>();
        // The upper bound is inclusive: with a GetEnumCount of 4, values 1 to 4 take children 0 to
        // 3 of btnPanel.
        for (int i = 1; i <= GameUtils.GetEnumCount<EquipType>(); i++)
        {
            m_btns.AddOrSet((EquipType)i, transform.Find("btnPanel").GetChild(i - 1).GetComponent<Button>());
        }
        m_forgeScroll = transform.Find("forgePanel/scroll").GetComponent<ScrollRect>();
        m_forgeGrid = m_forgeScroll.transform.Find("Viewport/Content");
        m_forgeItem = m_forgeGrid.Find("ForgeItem").gameObject;
        m_forgeNotice = transform.Find("forgePanel/noticeTxt").gameObject;
        m_ownedScroll = transform.Find("ownedPanel/scroll").GetComponent<ScrollRect>();
        m_ownedGrid = m_ownedScroll.transform.Find("Viewport/Content");
        m_ownedItem = m_ownedGrid.Find("OwnedItem").gameObject;
        m_newPanel = transform.Find("newEquipPanel").GetComponent<SmithyNewPanel>();
        m_newPanel.OnGetComp();

        weaponEff = transform.Find("equipPanel/equipPic/UI_vfx_tie_ChengGong").GetComponent<EffectsComponent>();//武器解锁特效
        btneff = transform.Find("equipPanel/submitBtn/UI_vfx_tie_AnNiu").GetComponent<EffectsComponent>();//武器锻造特效
    }

    public override void Init()
    {
        base.Init();
        RegisterAllMessages();
        RefreshNewEquip();
        RefreshAllData();
        // This list is only created here, after RefreshAllData, and Uninit reads it. Uninit
        // therefore has to follow an Init.
        m_changedEquips = new List<EquipData>();
    }

    public override void Uninit()
    {
        base.Uninit();
        UnregisterAllMessages();
        // Saves every piece touched by SubmitMaterial and stores the same object back under its
        // id, so the save and the manager hold the same data.
        if (m_changedEquips.Count > 0)
        {
            for (int i = 0; i < m_changedEquips.Count; i++)
            {
                Singleton<SaveManager>.Instance.SaveItemData(m_changedEquips[i].Id, m_changedEquips[i]);
                GameUtils.GetModule<EquipManager>().AllOwnedEquips[m_changedEquips[i].Id] = m_changedEquips[i];
            }
        }
        // Restores the current tab button to its unselected look: the select marker is hidden and
        // the button image is shown again.
        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(false);
        m_btns[m_curShowType].transform.GetComponent<Image>().enabled = true;
        // Clears the highlights so that reused items start unselected on the next open. The count
        // checks skip empty lists.
        if (m_unlockedList.Count>0)
        {
            m_unlockedList[m_curUnlockedIndex].SetSelectStatus(false);
        }
        if (m_curLockedList.Count>0)
        {
            m_curLockedList[m_curLockedIndex].SetSelectStatus(false);
        }
        // Hides every pooled owned item. On the next Init, RefreshAllData turns on one item for
        // each unlocked piece.
        for (int i = 0; i < m_ownedGrid.childCount; i++)
        {
            m_ownedGrid.GetChild(i).gameObject.SetActive(false);
        }

    }

    #region 消息

    //注册消息
    private void RegisterAllMessages()
    {
        m_closeBtn.AddListenerPlayAudio(() =>
        {
            Close(20);
        });
        m_submitBtn.AddListenerPlayAudio(SubmitMaterial);
        foreach (KeyValuePair<EquipType, Button> btn in m_btns)
        {
            // Each tab switches the lists to its own type. foreach gives every lambda its own btn,
            // so each button passes its own key.
            btn.Value.AddListenerPlayAudio(() =>
            {
                RefreshScroll(btn.Key);
            });
        }
        // Binds RefreshEquipData to the RefreshEquip event for this target. A raised type, index
        // and unlocked flag select that entry in the matching list.
        vp_TargetEvent<EquipType, int, bool>.Register(this,"RefreshEquip", RefreshEquipData);
       

    }

    //注销消息
    private void UnregisterAllMessages()
    {
        // RemoveAllListeners drops every handler on these buttons, including any added outside
        // this class.
        m_closeBtn.onClick.RemoveAllListeners();
        m_submitBtn.onClick.RemoveAllListeners();
        foreach (var btn in m_btns)
        {
            btn.Value.onClick.RemoveAllListeners();
        }
        vp_TargetEvent<EquipType, int, bool>.Unregister(this, "RefreshEquip", RefreshEquipData);
    }



    #endregion

    #region 刷新数据

    #region 获取数据
    private void RefreshAllData()
    {
        // Starts from new lists and zero indexes. The pooled GameObjects under the grids are kept
        // and reused.
        List<EquipData> unlockedEquip = new List<EquipData>();
        m_lockedData = new Dictionary<EquipType, List<EquipData>>();
        m_curLockedList = new List<ForgeItem>();
        m_unlockedList = new List<EquipItem>();
        m_curProp = new List<PropItem>();

        m_curLockedIndex = 0;
        m_curUnlockedIndex = 0;


        // Creates an empty locked list for each value from 1 to one below GetEnumCount; with a
        // count of 4, that is values 1 to 3.
        for (int i = 1; i < GameUtils.GetEnumCount<EquipType>(); i++)
        {
            if (!m_lockedData.ContainsKey((EquipType)i))
            {
                m_lockedData.AddOrSet((EquipType)i, new List<EquipData>());
            }
        }

        // Splits owned equipment by its Unlocked flag. Locked pieces go to the list of their data
        // type.
        foreach (var equip in GameUtils.GetModule<EquipManager>().AllOwnedEquips)
        {
            EquipType type = (EquipType)equip.Value.Data.type;
            if (equip.Value.Unlocked)
            {
                unlockedEquip.Add(equip.Value);
            }
            else
            {
                m_lockedData[type].Add(equip.Value);
            }        
        }


        // Clones are added only when the grid is short: 5 unlocked pieces and 3 children give 2
        // clones, while 7 children give a negative count and no clones. The template child counts
        // too and is filled as entry 0.
        int count = unlockedEquip.Count - m_ownedGrid.childCount;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = Instantiate(m_ownedItem);
                go.transform.SetParent(m_ownedGrid);
                go.transform.localScale = Vector3.one;
                go.transform.setLocalPosZ(0);
            }
        }

        for (int i = 0; i < unlockedEquip.Count; i++)
        {
            var item = m_ownedGrid.GetChild(i).GetComponent<EquipItem>();
            item.Init(unlockedEquip[i].Id, unlockedEquip[i]);
            item.SetIndex(i);
            item.gameObject.SetActive(true);
            m_unlockedList.Add(item);
        }

        // Picks the first type with locked equipment; if every list is empty the current type
        // stays as it was, or turns to the weapon tab from All, which has no locked list.
        if (m_lockedData.Count>0)
        {
            if (m_curShowType == EquipType.All)
            {
                m_curShowType = EquipType.Weapon;
            }
            foreach (var v in m_lockedData)
            {
                if (v.Value.Count > 0)
                {
                    m_curShowType = v.Key;
                    break;
                }
            }
            RefreshForgePanel(m_curShowType);
            RefreshEquipData(m_curShowType, m_curUnlockedIndex, false);
        }
        else
        {
            RefreshEquipData(m_curShowType, m_curUnlockedIndex, true);
        }

        // The owned list shows only when the dictionary has no keys at all, not when its lists are
        // merely empty.
        m_ownedScroll.gameObject.SetActive(m_lockedData.Count <= 0);

        // Marks the chosen tab by turning the select marker on and the button image off. This is
        // the reverse of what Uninit and RefreshScroll restore.
        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(true);
        m_btns[m_curShowType].transform.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Fills the forge list with the locked equipment of _type and resets the scroll to the top.
    /// The scroll and the notice switch on whether the type has any locked pieces.
    /// </summary>
    private void RefreshForgePanel(EquipType _type)
    {
        m_forgeScroll.gameObject.SetActive(m_lockedData[_type].Count>0);
        m_forgeNotice.SetActive(m_lockedData[_type].Count<=0);

        // The old highlight is cleared before the list is emptied, while m_curLockedIndex still
        // points into it.
        if (m_curLockedList.Count>0)
        {
            m_curLockedList[m_curLockedIndex].SetSelectStatus(false);
        }
        m_curLockedList.Clear();
        if (m_lockedData[_type].Count>0)
        {
            // Missing children are cloned from the template, and surplus children are hidden from
            // the end. With 3 locked pieces and 5 children, count is -2, so children 4 and 3 are
            // hidden.
            int count = m_lockedData[_type].Count - m_forgeGrid.childCount;
            if (count>0)
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject go = Instantiate(m_forgeItem);
                    go.transform.SetParent(m_forgeGrid);
                    go.transform.localScale = Vector3.one;
                    go.transform.setLocalPosZ(0);
                }
            }
            else if (count<0)
            {
                for (int i = 1; i <= Mathf.Abs(count); i++)
                {
                    m_forgeGrid.GetChild(m_forgeGrid.childCount - i).gameObject.SetActive(false);
                }
            }

            // Ids that SaveManager keeps as new for this type go first, in reverse stored order.
            // The rest follow in m_lockedData order, without those ids. With new ids a, b and
            // locked pieces c, a, d, b, the order is b, a, c, d.
            var newLocked = Singleton<SaveManager>.Instance.GetNewLockedEquip(_type);
            List<Tuple<string, EquipData>> locks = new List<Tuple<string, EquipData>>();

            if (newLocked.Count>0)
            {
                for (int i = newLocked.Count - 1; i >= 0; i--)
                {
                    // New ids are looked up in the equip manager's owned dictionary, so each one
                    // must be an owned id.
                    locks.Add(new Tuple<string, EquipData>(newLocked[i], GameUtils.GetModule<EquipManager>().AllOwnedEquips[newLocked[i]]));
                }
                for (int i = 0; i < m_lockedData[_type].Count; i++)
                {
                    if (newLocked.Contains(m_lockedData[_type][i].Id))
                    {
                        continue;
                    }
                    locks.Add(new Tuple<string, EquipData>(m_lockedData[_type][i].Id, m_lockedData[_type][i]));
                }
            }
            else
            {
                for (int i = 0; i < m_lockedData[_type].Count; i++)
                {
                    locks.Add(new Tuple<string, EquipData>(m_lockedData[_type][i].Id, m_lockedData[_type][i]));
                }
            }

            for (int i = 0; i < locks.Count; i++)
            {
                var item = m_forgeGrid.GetChild(i).GetComponent<ForgeItem>();
                item.Init(locks[i].Item1, locks[i].Item2);
                item.SetIndex(i);
                item.gameObject.SetActive(true);
                m_curLockedList.Add(item);
            }

            m_forgeScroll.content.localPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Selects entry _index in the unlocked or the locked list, moves the highlight to it, stores
    /// its data in m_curData and fills the detail panel from that data.
    /// </summary>
    private void RefreshEquipData(EquipType _type, int _index, bool _unlocked)
    {
        if (_unlocked)
        {
            // No owned equipment: hide the panel and keep the old data.
            if (m_unlockedList.Count<=0)
            {
                m_equipPanel.SetActive(false);
                return;
            }
            m_unlockedList[m_curUnlockedIndex].SetSelectStatus(false);
            m_unlockedList[_index].SetSelectStatus(true);
            m_curData = m_unlockedList[_index].GetData();
            m_curUnlockedIndex = _index;
        }
        else
        {
            if (m_curLockedList.Count<=0)
            {
                m_equipPanel.SetActive(false);
                return;
            }
            // The bounds check covers a locked list that RefreshForgePanel has rebuilt shorter
            // than the stored index.
            if (m_curLockedIndex<m_curLockedList.Count)
            {
                m_curLockedList[m_curLockedIndex].SetSelectStatus(false);
            }
            m_curLockedList[_index].SetSelectStatus(true);
            m_curData = m_curLockedList[_index].GetData();
            m_curLockedIndex = _index;
        }
        m_equipPanel.SetActive(true);
        m_nameTxt.text = m_curData.Data.name;
        m_typeTxt.text = string.Format("{0}:{1}","类型".uiToColor("#13f600"),m_curData.Data.type_desc);
        m_descTxt.text = m_curData.Data.desc;
        // Effects are optional. Without one, the text is cleared so the previous piece's effect
        // does not stay on screen.
        if (m_curData.Effect!=null)
        {
            m_effectTxt.text = string.Format("{0}：{1}",m_curData.Effect.name.uiToColor("#ff0000"),m_curData.Effect.des);
        }
        else
        {
            m_effectTxt.text = string.Empty;
        }
        m_equipPic.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Equip,m_curData.Data.icon);

        
        // Prop rows are pooled children of m_propGroup. All of them are hidden, then one row is
        // filled for each positive prop value, in order, so the group needs a child for every such
        // prop.
        m_curProp.Clear();

        for (int i = 0; i < m_propGroup.childCount; i++)
        {
            m_propGroup.GetChild(i).gameObject.SetActive(false);
        }


        foreach (var prop in m_curData.Props)
        {
            if (prop.Value > 0)
            {
                m_curProp.Add(new PropItem(prop.Key, prop.Value, 0));
            }
        }

        for (int i = 0; i < m_curProp.Count; i++)
        {
            Transform trans = m_propGroup.GetChild(i);
            trans.GetComponent<Text>().text = GameUtils.GetModule<EquipManager>().GetPropTxt(m_curProp[i].ItemType, m_curProp[i].Add, 0);
            trans.gameObject.SetActive(true);

        }

        // Unlocked pieces hide the submit button and material icon and stop here. The material
        // fields keep whatever was last set.
        SetEquipUnlockStatus(m_curData.Unlocked);
        if (m_curData.Unlocked)
        {
            return;
        }
        // The cost shows red when the owned amount is below one hand-in: owning 4 with a SubNum of
        // 5 shows red, while owning 5 shows white.
        m_matCount = GameUtils.GetModule<ItemManager>().GetItemCount(m_curData.Material.Id);
        m_materialBtnPic.sprite = IconManager.GetItemSpriteById(m_curData.Material.Id);
        m_materialBtnPic.rectTransform.sizeDelta = new Vector2(50, 50);


        m_materialTxt.text = string.Format("(拥有:{0}",m_matCount.ToString().uiToColor("#f1c703"));
        m_materialPic.sprite = IconManager.GetItemSpriteById(m_curData.Material.Id);
        if (m_matCount < m_curData.Material.SubNum)
        {
            m_submitNumTxt.text = string.Format("<color=#ff0000>{0}</color>", m_curData.Material.SubNum);
        }
        else
        {
            m_submitNumTxt.text = string.Format("<color=#ffffff>{0}</color>", m_curData.Material.SubNum);
        }

    }


    /// <summary>
    /// Hands in one batch of SubNum material for the selected locked piece. Nothing happens unless
    /// the cached owned count covers the batch.
    /// </summary>
    private void SubmitMaterial()
    {
        if (m_matCount<m_curData.Material.SubNum)
        {
            return;
        }
        // m_matCount takes the value that DeductItem returns, and the currency display is
        // refreshed after the deduction.
        m_matCount = GameUtils.GetModule<ItemManager>().DeductItem(m_curData.Material.Id, m_curData.Material.SubNum);
        GameUtils.BattleUi.RefreshCurrency();
        m_curData.Progress += m_curData.Material.SubNum;


        // The piece unlocks once progress reaches the total, and any overshoot is clamped: with
        // TotalNum 30, SubNum 10 and progress 25, progress becomes 35 and is set back to 30.
        if (m_curData.Progress >= m_curData.Material.TotalNum)
        {
            m_submitBtn.interactable = false;
            m_submitBtn.interactable = true;
            m_curData.Progress = m_curData.Material.TotalNum;
            m_curData.Unlocked = true;

            // Records the unlock and drops one item with this equipment's data id at the hero's
            // position. It then clears both highlights, marks the manager's entry unlocked, saves
            // it, removes the id from the new-locked list and rebuilds every list.
            Singleton<SaveManager>.Instance.SaveUnlockedItem(m_curData.Id);
            SetEquipUnlockStatus(true);
            ItemCollect.DoDrop(new DropInfo(m_curData.Data.id, 1), GameUtils.Hero.transform.position, true);


            m_curLockedList[m_curLockedIndex].SetSelectStatus(false);
            if (m_unlockedList.Count>0)
            {
                m_unlockedList[m_curUnlockedIndex].SetSelectStatus(false);
            }
            GameUtils.GetModule<EquipManager>().AllOwnedEquips[m_curData.Id].Unlocked = true;
           
            Singleton<SaveManager>.Instance.SaveItemData(m_curData.Id, m_curData);
            Singleton<SaveManager>.Instance.DeleteNewLockedEquip(m_curShowType, m_curData.Id);
            RefreshAllData();

        }
        else
        {
            // While still locked, the owned count and the cost colour are refreshed the same way
            // RefreshEquipData does it, and the forge item redraws its progress.
            m_materialTxt.text = string.Format("(拥有:{0}", m_matCount.ToString().uiToColor("#f1c703"));

            if (m_matCount < m_curData.Material.SubNum)
            {
                m_submitNumTxt.text = string.Format("<color=#ff0000>{0}</color>", m_curData.Material.SubNum);
            }
            else
            {
                m_submitNumTxt.text = string.Format("<color=#ffffff>{0}</color>", m_curData.Material.SubNum);
            }
            m_curLockedList[m_curLockedIndex].SetProgress();
        }
        // The Contains check keeps one entry per object, so repeated hand-ins are saved only once
        // at close.
        if (!m_changedEquips.Contains(m_curData))
        {
            m_changedEquips.Add(m_curData);
        }
        
    }

    /// <summary>
    /// Swaps the material icon and the submit button for the unlocked label, or back again.
    /// </summary>
    private void SetEquipUnlockStatus(bool _active)
    {
        m_materialPic.gameObject.SetActive(!_active);
        m_submitBtn.gameObject.SetActive(!_active);
        m_unLockedObj.gameObject.SetActive(_active);
    }

    /// <summary>
    /// During a battle, blueprint items from the temporary list are acquired first. Any new
    /// blueprints are then shown in m_newPanel and their record is deleted, so each one is shown
    /// only once.
    /// </summary>
    private void RefreshNewEquip()
    {
        if (GameUtils.GetModule<LevelManager>().InBattle())
        {
            GameUtils.GetModule<ItemManager>().AcquireItemFromTempList(ItemType.EquipBluePrint);
        }
        if (Singleton<SaveManager>.Instance.HasNewBluePrint(ItemType.EquipBluePrint))
        {
            m_newPanel.OnShow(Singleton<SaveManager>.Instance.GetNewBluePrint(ItemType.EquipBluePrint));
            Singleton<SaveManager>.Instance.DeleteNewBluePrints(ItemType.EquipBluePrint);
        }
    }



    /// <summary>
    /// A click on the current tab does nothing. All shows the owned list and selects its first
    /// entry; any other type rebuilds the forge list for that type and selects its first locked
    /// entry.
    /// </summary>
    private void RefreshScroll(EquipType _type)
    {
        if (m_curShowType == _type)
        {
            return;
        }


        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(false);
        m_btns[m_curShowType].transform.GetComponent<Image>().enabled = true;
        m_curShowType = _type;
        m_btns[m_curShowType].transform.Find("select").gameObject.SetActive(true);
        m_btns[m_curShowType].transform.GetComponent<Image>().enabled = false;


        if (_type == EquipType.All)
        {
            m_ownedScroll.gameObject.SetActive(true);
            m_forgeScroll.gameObject.SetActive(false);
            m_forgeNotice.SetActive(false);
            RefreshEquipData(m_curShowType, 0, true);
            // Scrolls the owned list back to the top.
            m_ownedScroll.content.localPosition = Vector2.zero;
        }
        else
        {
            m_ownedScroll.gameObject.SetActive(false);
            m_forgeScroll.gameObject.SetActive(true);
            RefreshForgePanel(_type);
            RefreshEquipData(m_curShowType, 0, false);
        }
 

    }
    #endregion
    #endregion

}
