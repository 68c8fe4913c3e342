/*
 * Shows a popup listing newly gained equipment blueprints. OnGetComp must run first to find the
 * child objects. OnShow then grows the grid from its template item, moves each listed blueprint
 * that is still unowned into the owned equipment and saves it, fills one line per such blueprint,
 * and wires the close button. Disabling the panel removes that listener and hides every grid
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class SmithyNewPanel : MonoBehaviour
{
    private Transform m_panel;
    private ScrollRect m_selfScroll;
    private Transform m_selfGrid;

    private GameObject m_bluePrintItem;

    private Button m_selfCloseBtn;

    public void OnGetComp()
    {
        m_panel = transform.Find("content");
        m_selfScroll = m_panel.Find("scroll").GetComponent<ScrollRect>();
        m_selfGrid = m_selfScroll.transform.Find("Viewport/Content");

        m_bluePrintItem = m_selfGrid.Find("BluePrintItem").gameObject;
        m_selfCloseBtn = transform.Find("buttonBG").GetComponent<Button>();
    }

    void OnDisable()
    {
        m_selfCloseBtn.onClick.RemoveAllListeners();
        for (int i = 0; i < m_selfGrid.childCount; i++)
        {
            m_selfGrid.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnShow(List<string> _newBluePrints)
    {
        if (_newBluePrints.Count <= 0)
        {
            return;
        }

        // Pops the panel in by scaling it from zero to full size over half a second.
        m_panel.localScale = Vector3.zero;
        m_panel.DOScale(1, 0.5f);

        // Child 0 is the template, so the grid needs one child more than the list; e.g. 3
        // blueprints with only the template present adds 3.
        int addCount = _newBluePrints.Count - m_selfGrid.childCount + 1;
        if (addCount > 0)
        {
            for (int i = 0; i < addCount; i++)
            {
                GameObject item = GameObject.Instantiate(m_bluePrintItem);
                item.transform.SetParent(m_selfGrid);
                item.transform.localScale = Vector3.one;
                item.transform.setLocalPosZ(0);
            }
        }
        for (int i = 0; i < _newBluePrints.Count; i++)
        {
            // Ids not in the unowned set are skipped, and their lines stay hidden.
            if (GameUtils.GetModule<EquipManager>().NotOwnedBluePrints.ContainsKey(_newBluePrints[i]) == true)
            {
                string id = GameUtils.GetModule<EquipManager>().NotOwnedBluePrints[_newBluePrints[i]].id.ToString();

                CSV.equip.line equip = CSV.equip.getline(id);

                Singleton<SaveManager>.Instance.SaveItem(id);

                GameUtils.GetModule<EquipManager>().NotOwnedBluePrints.Remove(_newBluePrints[i]);

                GameUtils.GetModule<EquipManager>().AllOwnedEquips.AddOrSet(id, new EquipData(id, true, true, false));

                Singleton<SaveManager>.Instance.SaveNewLockedEquip(equip.type, id);

                // Line i+1 is used because index 0 holds the template.
                m_selfGrid.GetChild(i + 1).Find("Text").GetComponent<Text>().text = string.Format("【{0}】{1}图纸", GameUtils.GetModule<EquipManager>().GetEquipTypeTxt((EquipType)equip.type), equip.name.uiToColor("#ffc600"));
                m_selfGrid.GetChild(i + 1).gameObject.SetActive(true);
            }
        }

        m_selfCloseBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });

        gameObject.SetActive(true);
    }
}
