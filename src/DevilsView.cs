/*
 * On enable, fills viewBase's fixed child slots in order with learned devils, giving each an icon
 * from the devil atlas and its description. Slots past the learned count are hidden, and learned
 * devils past the slot count are not shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevilsView : MonoBehaviour {
    public Transform viewBase;
    private void OnEnable()
    {
        DevilData[] learneds = GameUtils.GetModule<DevilManager>().GetLearneds();
        for (int i=0;i< viewBase.childCount; i++)
        {
            Transform item = viewBase.GetChild(i);
            if (i>= learneds.Length)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
                item.Find("Image").GetComponent<Image>().sprite = IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Devil, learneds[i].Data.icon);
                item.Find("Text").GetComponent<Text>().text = learneds[i].Data.describe;
            }
        }
    }
}
