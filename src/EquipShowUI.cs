/*
 * Shows a picked-up equipment piece and compares its stats with the piece the player wears in the
 * same slot. SetData fills the name, type, icon and effect text and looks up the worn piece by
 * slot type. It then builds one stat line for each stat found on either piece. Stat lines live in
 * propList from child 1 onward, and Uninit hides every child so the next SetData shows only the
 * lines it fills. OnPickup hands the picked piece to the equipment manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class EquipShowUI : PopBase {
    public Text equipName;
    public Text equipType;
    public Text desc;
    public Text effdes;
    public Image icon;
    public Transform propList;
    public GameObject propListItem;

    EquipData m_pickData;
    EquipData m_curData;

    public override void Init() {
        base.Init();

        m_curData = null;
    }

    public override void Uninit() {
        base.Uninit();

        for (int i = 0; i < propList.childCount; i++) {
            propList.GetChild(i).gameObject.SetActive(false);
        }
    }

    public override void SetData(object _data, System.Action _cb = null) {
        base.SetData(_data, _cb);

        m_pickData = (EquipData)_data;
        itemData = CSV.item.getline(m_pickData.Id);

        equipName.text = m_pickData.Data.name;
        equipType.text = m_pickData.Data.type_desc;
        icon.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Equip, m_pickData.Data.icon);

        // With no effect, the effect line falls back to a fixed row of the scenario table.
        if (m_pickData.Effect == null) {
            desc.text = m_pickData.Data.desc;
            effdes.text = CSV.scenario.getline(StringTool.toString(16)).content;
        }
        else {
            desc.text = m_pickData.Data.desc;
            effdes.text = string.Format("{0}:{1}",
            CustomExtends.uiToColor(m_pickData.Effect.name, "#ff0000"),
            CustomExtends.uiToColor(m_pickData.Effect.des, "#dabe7e"));
        }

        // When the slot has no entry, m_curData is left null, and SetPropsViewNew then treats
        // every current stat as 0.
        GameUtils.GetModule<EquipManager>().PlayerEquips.TryGetValue((EquipType)m_pickData.Data.type, out m_curData);

        SetPropsViewNew();
    }

    void SetPropsViewNew() {
        List<PropItem> props = new List<PropItem>();
        System.Array values = System.Enum.GetValues(typeof(PropBasic));
        List<int> list = new List<int>();


        //判断是否有涉及到define的属性
        for (int i = 0; i < values.Length; i++) {
            // Walks the PropBasic values but casts each to PropType for the lookups; a stat is
            // kept if either the picked or the worn piece has it.
            var item = (PropType)values.GetValue(i);
            if (m_pickData.Props.ContainsKey(item) || (m_curData != null && m_curData.Props.ContainsKey(item))) {
                list.Add((int)values.GetValue(i));
            }
        }


        for (int i = 0; i < list.Count; i++) {
            var item = (PropType)list[i];
            PropItem p = new PropItem(item, 0, 0);

            float pickValue;

            //当前属性
            if (m_pickData.Props.TryGetValue(item, out pickValue)) {
                p.Add = pickValue;
            }

            float curValue = 0;

            //原来属性
            if (m_curData != null && m_curData.Props.TryGetValue(item, out curValue)) {
            }

            // pickValue is 0 when the picked piece lacks the stat. For example, a picked value of
            // 30 against a worn 12 gives Add 30 and Change 18, while a picked 0 against a worn 12
            // gives Change -12.
            p.Change = pickValue - curValue;

            props.Add(p);
        }


        // One child per stat plus child 0, which the fill loop skips. For example, 3 stats with 2
        // existing children gives 3-2+1=2 new ones, making 4, enough for indices 1 to 3.
        int childCount = props.Count - propList.childCount + 1;

        if (childCount > 0) {
            for (int i = 0; i < childCount; i++) {
                GameObject go = Object.Instantiate(propListItem);
                go.transform.SetParent(propList);
                go.transform.localScale = Vector3.one;
                UnityExtend.setLocalPosZ(go.transform, 0);
            }
        }

        for (int i = 0; i < props.Count; i++) {
            propList.GetChild(i + 1).Find("PropText").GetComponent<Text>().text = GameUtils.GetModule<EquipManager>().GetPropTxt(props[i].ItemType, props[i].Add, props[i].Change);

            propList.GetChild(i + 1).gameObject.SetActive(true);
        }
    }

    public override void OnPickup() {
        base.OnPickup();

        GameUtils.GetModule<EquipManager>().ChangeSingleEquip(m_pickData, true);
    }
}
