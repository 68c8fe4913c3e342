/*
 * Shows the player's active magics when enabled and hides them again when disabled. It shows one
 * icon per magic, a summed list of their nonzero stats, and their special descriptions. Each
 * container keeps child 0 as a template and clones it only when it runs out of children. Children
 * from index 1 are reused and turned off again in OnDisable. Stats of the same type are added
 * together across magics before rows are built. The description block appears one frame after
 * enabling, and the lower label is repositioned one frame after that.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MagicPotionView : MonoBehaviour
{
    public Transform iconBase;
    
    public Transform props;

    public Transform specilBase;
    public Transform abilityView;

    public Transform upTxt;
    public Transform downTxt;
    private void OnDisable()
    {
        // Index 0 is the template, so only the filled rows from index 1 onward are hidden.
        for (int i = 1; i < props.childCount; i++)
        {
            props.GetChild(i).gameObject.SetActive(false);
        }
        
        for (int i = 1; i < iconBase.childCount; i++)
        {
            iconBase.GetChild(i).gameObject.SetActive(false);
        }
        
        for (int i = 1; i < specilBase.childCount; i++)
        {
            specilBase.GetChild(i).gameObject.SetActive(false);
        }
        
        this.specilBase.gameObject.SetActive(false);
    }
    
    private void OnEnable()
    {
        var magics = GameUtils.GetModule<MagicManager>().Magics;
        
        // With no magics, the icon row and ability view are hidden and the method returns before
        // building anything.
        if (magics.Length==0)
        {
            this.iconBase.gameObject.SetActive(false);
            this.abilityView.gameObject.SetActive(false);
            return;
        }
        else
        {
            this.iconBase.gameObject.SetActive(true);
            this.abilityView.gameObject.SetActive(true);
        }
        
        Dictionary<PropType,float> dic=new Dictionary<PropType, float>();
        List<string> txts=new List<string>();
        

        Transform model = this.iconBase.GetChild(0);
        int index = 1;
        for (int i = 0; i < magics.Length; i++)
        {
            // Reuses the child at index if one exists, otherwise clones the template. For example,
            // with 3 children and 4 magics, indexes 1 and 2 are reused and 3 and 4 are cloned.
            Transform icon = this.iconBase.childCount <= index ? Instantiate(model, this.iconBase): this.iconBase.GetChild(index);
            icon.gameObject.SetActive(true);
            icon.GetComponent<Image>().sprite = IconManager.GetSpriteByAtlas(magics[i].Data.atlas,magics[i].Data.popIcon);
            foreach (var item in magics[i].Props)
            {
                // Near-zero stats are skipped and equal stat types are summed. For example, two
                // magics giving 5 and 3 of the same stat produce a single row showing 8.
                if (Mathf.Approximately(item.Value,0))
                  continue;
                if (dic.ContainsKey(item.Key))
                {
                    dic[item.Key] += item.Value;
                }
                else
                {
                    dic.Add(item.Key,item.Value);
                }
            }
            // A describe value of exactly "-1" means the magic has no special text, so only other
            // values are listed.
            if (string.Compare(magics[i].Data.describe,"-1",StringComparison.Ordinal)!=0)
                txts.Add(magics[i].Data.describe);
                
            index++;
        }
        
        this.iconBase.GetComponent<ContentChildAdapter>().Adapte();
        
        
        if (dic.Count==0)
        {
            this.upTxt.gameObject.SetActive(false);
            this.props.gameObject.SetActive(false);
        }
        else
        {
            index = 1;
            this.upTxt.gameObject.SetActive(true);
            this.props.gameObject.SetActive(true);
            // The template row is hidden so only the filled rows, numbered from 1, are visible.
            this.props.GetChild(0).gameObject.SetActive(false);
            foreach (var item in dic)
            {
                
                Transform row = this.props.childCount <= index ? Instantiate(this.props.GetChild(0), this.props): this.props.GetChild(index);
                row.gameObject.SetActive(true);
                // Each stat row hides its "Image" child and indents its text by two spaces.
                row.Find("Image").gameObject.SetActive(false);
                row.Find("Text").GetComponent<Text>().text = string.Format("  {0}",GameUtils.GetModule<EquipManager>().GetPropTxt(item.Key,item.Value));
                index++;
            }
            
        }
        
        if (txts.Count==0)
        {
            this.downTxt.gameObject.SetActive(false);
        }
        else
        {
            this.downTxt.gameObject.SetActive(true);
            index = 1;
            this.specilBase.GetChild(0).gameObject.SetActive(false);

            for (int i = 0; i < txts.Count; i++)
            {
                Transform row = this.specilBase.childCount <= index ? Instantiate(this.specilBase.GetChild(0), this.specilBase): this.specilBase.GetChild(index);
                row.gameObject.SetActive(true);
                row.Find("Text").GetComponent<Text>().text = txts[i];
                index++;
            }
            
            // specilBase is hidden in OnDisable and only re-shown here, after a frame's wait. A
            // second wait then passes specilBase's world y to downTxt's setLocalPosY.
            Observable.NextFrame().Subscribe(_=>
            {
                this.specilBase.gameObject.SetActive(true);
                Observable.NextFrame().Subscribe(__ =>
                {
                    this.downTxt.setLocalPosY(specilBase.position.y);
                });
            });
            
            
        }
    }
}
