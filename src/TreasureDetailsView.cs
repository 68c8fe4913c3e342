/*
 * On enable, lists treasures and blueprints. The list starts from ItemManager's treasure
 * dictionary, then adds, each with count 1: new blueprints from the save, temporary equipment
 * blueprints not yet owned, and temporary skill blueprints that SkillManager still needs. One row
 * is filled per entry. Child 0 of the list is never filled, rows are cloned from m_treasureItem
 * when there are too few, and all rows are hidden on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureDetailsView : MonoBehaviour
{
    public Transform m_treasureList;
    public GameObject m_treasureItem;
    
    void OnEnable(){
        Dictionary<int,int> temp_info= GameUtils.GetModule<ItemManager>().GetTreasureItemDic();
        
        
        List<string> temp_newids = Singleton<SaveManager>.Instance.GetAllNewBluePrints();
        if (temp_newids.Count>0)
        {
            for (int i = 0; i < temp_newids.Count; i++)
            {
                // New blueprint ids are stored as strings and are parsed to int keys here.
                temp_info.AddOrSet(int.Parse(temp_newids[i]),1);
            }
        }
        
        var tempEquipBluePrints=GameUtils.GetModule<ItemManager>().GetTempItemDicByType(ItemType.EquipBluePrint);
        if (tempEquipBluePrints.Count>0)
        {
            foreach (var item in tempEquipBluePrints)
            {
                // The blueprint key is converted to a string before lookup in NotOwnedBluePrints.
                if(GameUtils.GetModule<EquipManager>().NotOwnedBluePrints.ContainsKey(item.Key.ToString()))
                {
                    temp_info.AddOrSet(item.Key, 1);
                }
            }
        }
        
        var tempSkillBluePrints=GameUtils.GetModule<ItemManager>().GetTempItemDicByType(ItemType.SkillBluePrint);
        if (tempSkillBluePrints.Count>0)
        {
            foreach (var item in tempSkillBluePrints)
            {
                if(GameUtils.GetModule<SkillManager>().NeedBlueprint(item.Key.ToString()))
                {
                    temp_info.AddOrSet(item.Key, 1);
                }
            }
        }

        // The row count is entries minus children plus one, because child 0 is skipped. For
        // example, 5 entries and 3 children need 3 clones, giving rows 1 through 5.
        int m_needAddItemNum = temp_info.Count - m_treasureList.childCount + 1;
        if (m_needAddItemNum > 0){
            for (int i = 0; i < m_needAddItemNum; i++){
                GameObject go = GameObject.Instantiate(m_treasureItem);
                // New rows get unit scale and local z of 0 after parenting.
                go.transform.SetParent(m_treasureList);
                go.transform.localScale = Vector3.one;
                go.transform.setLocalPosZ(0f);
            }
        }
        int index = 1;
        foreach (var item in temp_info){
            Image pic = m_treasureList.GetChild(index).Find("pic").GetComponent<Image>();
            pic.sprite = IconManager.GetItemSpriteById(item.Key);
            pic.SetNativeSize();
            m_treasureList.GetChild(index).Find("name").GetComponent<Text>().text = CSV.item.getline(item.Key.ToString()).name;
            // The count is shown only when it is above 1, so the blueprints added with 1 show no
            // number.
            m_treasureList.GetChild(index).Find("num").GetComponent<Text>().text = item.Value>1? item.Value.ToString():string.Empty;
            m_treasureList.GetChild(index).gameObject.SetActive(true);
            index++;
        }
    }
    
    /// <summary>
    /// Every child, including child 0, is hidden. OnEnable then shows only the rows it fills.
    /// </summary>
    private void OnDisable(){
        for (int i = 0; i < m_treasureList.childCount; i++)
        {
            m_treasureList.GetChild(i).gameObject.SetActive(false);
        }
    }

}
