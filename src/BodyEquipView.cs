/*
 * Lists the player's equipped items under the parent of the template EquipView. On enable, each
 * equipment entry gets a view, reusing the siblings at index 1, 2 and so on, or cloning the
 * template when there are too few. On disable, the EquipView children under that parent are
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BodyEquipView : MonoBehaviour {
    [SerializeField]
    private EquipView view;
    private void OnEnable()
    {
        Dictionary<EquipType, EquipData> dic = GameUtils.GetModule<EquipManager>().PlayerEquips;
        // Starts at 1, so the child at index 0 is never reused or initialised here.
        int index = 1;
        foreach (var eq in dic)
        {
            EquipView ui;
            if (view.transform.parent.childCount <= index)
            {
                ui=Instantiate(view, view.transform.parent);
            }
            else
            {
                ui = view.transform.parent.GetChild(index).GetComponent<EquipView>();
            }
            ui.Init(eq.Value);
            ui.gameObject.SetActive(true);
            index++;
        }
    }
    private void OnDisable()
    {
        // GetComponentsInChildren skips inactive objects by default, so only active views are
        // destroyed.
        EquipView[] childs = view.transform.parent.GetComponentsInChildren<EquipView>();
        for (int i = 0; i < childs.Length; i++)
            Destroy(childs[i].gameObject);
    }
}
