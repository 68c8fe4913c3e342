/*
 * Popup that shows a sprite's name, description, icon and current-level skill names, chosen by the
 * id passed to SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteUI : PopBase {

    public Transform skelBase;

    public Text nameTxt;
    public Text descTxt;

    public Transform skillView;
    public Image ioc;//中心头像

    private int m_id = 0;

    public override void Init()
    {
        base.Init();
    }

    public override void SetData(object _data, System.Action _cb = null)
    {
        base.SetData(_data, _cb);
        m_id = (int)_data;
        itemData = CSV.item.getline(m_id.ToString());

        // An id of 0 shows the current sprite instead of looking one up.
        SpriteData d = (m_id != 0 ? GameUtils.GetModule<SpriteManager>().GetSprite(m_id) : GameUtils.GetModule<SpriteManager>().CurrentData);
        nameTxt.text = d.data.name;
        descTxt.text = d.data.describe;

        if (ioc != null)
        {
            var sprite = IconManager.GetSpriteByAtlas(d.data.atlas, d.data.icon);
            // Keeps the existing icon when no sprite is found.
            if (sprite)
            {
                ioc.sprite = sprite;
            }
        }

        if (skillView != null)
        {
            for (int i = 0; i < d.CurLevel.skillNames.Length; i++)
            {
                // Assumes skillView has a child for each skill name; extra children are left as
                // they were.
                Transform skill = skillView.GetChild(i);
                skill.gameObject.SetActive(true);
                skill.GetComponentInChildren<Text>().text = d.CurLevel.skillNames[i];
            }
        }
    }

}
