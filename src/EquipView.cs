/*
 * Fills an equipment detail panel from an EquipData: name, type, description, an effect line, an
 * icon sized to its sprite, and a list of stat rows. Init writes the texts and icon first and then
 * calls SetProps. SetProps hides every child of the prop group and reuses the children in order,
 * one for each stat with a positive value.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class EquipView : MonoBehaviour {
    [SerializeField]
    private Text m_nameTxt;
    [SerializeField]
    private Text m_typeTxt;
    [SerializeField]
    private Text m_effectTxt;
    [SerializeField]
    private Text m_descTxt;
    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private Transform m_propGroup;
    
    public void Init(EquipData data) {
        m_nameTxt.text = data.Data.name;
        m_typeTxt.text = data.Data.type_desc;
        m_descTxt.text = data.Data.desc;
        // With no effect, a fixed line from the scenario table is shown. Otherwise the effect name
        // and description are colored and joined with a colon.
        if (data.Effect==null) {
            m_effectTxt.text = CSV.scenario.getline(StringTool.toString(16)).content;
        } else {
            m_effectTxt.text =
                string.Format("{0}:{1}",CustomExtends.uiToColor(data.Effect.name,"#ff0000"),CustomExtends.uiToColor(data.Effect.des, "#dabe7e"));
        }
        this.m_icon.sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Equip, data.Data.icon);
        this.m_icon.SetNativeSize();
        SetProps(data);
    }

    void SetProps(EquipData data) {
        // Every row is hidden first so rows left over from a previous item with more stats don't
        // stay visible.
        for (int i = 0; i < this.m_propGroup.childCount; i++) {
               this.m_propGroup.GetChild(i).gameObject.SetActive(false);
        }

        List<Tuple<PropType, float>> list = new List<Tuple<PropType, float>>();
        foreach (var item in data.Props)
        {
            // Zero and negative stats are dropped, so row i shows the i-th positive stat in Props
            // enumeration order.
            if (item.Value>0f)
            {
                list.Add(new Tuple<PropType, float>(item.Key,item.Value));
            }
        }
        for (int i = 0; i < list.Count; i++) {
            // The group must already hold at least as many rows as there are positive stats, since
            // no rows are created here.
            Transform element = this.m_propGroup.GetChild(i);
            element.GetComponentInChildren<Text>(true).text =GameUtils.GetModule<EquipManager>().GetPropTxt(list[i].Item1,list[i].Item2)
                ;
                   element.gameObject.SetActive(true);
        }
        
    }    
}
