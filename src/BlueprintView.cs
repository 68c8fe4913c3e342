/*
 * Shows an item's name, icon and description in a popup, looked up by string id in the item table.
 * SetData fills all three with the background hidden. OnShow refreshes the name and description
 * with the background shown. OnPickup reports the stored item as unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlueprintView : PopBase {
    private Image m_icon;
    private Text m_name;
    private Text m_desc;
    private GameObject m_bg;
    private string m_id;

    public override void OnGetComp() {
        // Paths are relative to this popup's transform; if a child is missing, Find returns null
        // and the GetComponent call throws.
        m_icon = transform.Find("Content/IconBg/Icon").GetComponent<Image>();
        m_name = transform.Find("Content/NameTxt").GetComponent<Text>();
        m_desc = transform.Find("Content/DescTxt").GetComponent<Text>();
        m_bg = transform.Find("bg").gameObject;
    }

    public override void SetData(object _data, System.Action _cb = null) {
        base.SetData(_data, _cb);
        m_id = (string)_data;
        itemData = CSV.item.getline(m_id);

        m_bg.SetActive(false);
        m_name.text = itemData.name;
        m_icon.sprite = IconManager.GetSpriteByAtlas(itemData.atlas, itemData.icon);

        m_desc.text = itemData.describe;
    }

    public void OnShow(string _id) {
        m_bg.SetActive(true);

        // The icon is left as it was, so only the name and description follow the new id;
        // replacing itemData makes a later OnPickup report this item.
        itemData = CSV.item.getline(_id);

        m_name.text = itemData.name;

        m_desc.text = itemData.describe;
    }

    public override void OnPickup() {
        base.OnPickup();

        GameUtils.ShowTips(string.Format("{0}已解锁", CustomExtends.uiToColor(itemData.name, "#ff0000")));
    }
}
