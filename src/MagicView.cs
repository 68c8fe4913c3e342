/*
 * Popup for an item looked up by string id. For magic-type items, it takes the icon from the magic
 * manager's data and lists that data's stats, cloning child 0 of props when more rows are needed.
 * Other items use the item table icon and hide the stat list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicView : PopBase {
    public Image icon;
    public Text nameTxt;
    public Text descTxt;
    public Transform props;
    string m_id;

    public override void Uninit() {
        base.Uninit();

        // Starts at 1, so child 0, the one cloned for extra rows, keeps its state.
        for (int i = 1; i < props.childCount; i++) {
            props.GetChild(i).gameObject.SetActive(false);
        }
    }

    public override void SetData(object _data, System.Action _cb = null) {
        base.SetData(_data, _cb);
        m_id = (string)_data;
        itemData = CSV.item.getline(m_id);

        nameTxt.text = itemData.name;
        descTxt.text = itemData.describe;

        //魔具
        if (itemData.type == (int)ItemType.Magic) {
            var data = GameUtils.GetModule<MagicManager>().GetData($"{itemData.id}");
            icon.sprite = IconManager.GetSpriteByAtlas(data.Data.atlas, data.Data.popIcon);
            props.gameObject.SetActive(data.Props.Count>0);
            int i = 0;
            foreach(var prop in data.Props) {
                // Rows fill from index 0, reusing existing children before cloning child 0 under
                // props.
                var go = props.childCount > i ? props.GetChild(i) : Object.Instantiate(props.GetChild(0), props);
                go.gameObject.SetActive(true);
                go.Find("Text").GetComponent<Text>().text = GameUtils.GetModule<EquipManager>().GetPropTxt(prop.Key, prop.Value, 0f);
                i++;
            }
        }
        else {
            props.gameObject.SetActive(false);
            icon.sprite = IconManager.GetSpriteByAtlas(itemData.atlas, itemData.icon);
        }
        
        icon.SetNativeSize();
    }
}
