/*
 * Purchase button that asks for confirmation and then grants the recive asset. Items flagged
 * extendCost are granted on confirm without any cost check or deduction. Other items first check
 * the cost and show a tip if it is short, then take the cost and grant on confirm.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;

public class ShopItem : MonoBehaviour {
    [Tooltip("是否外部消耗(RMB)")]
    public bool extendCost=false;//是否是外部消费RMB
    public AssetPair cost;
    public AssetPair recive;
    [SerializeField]
    private int reciveRank;
    [SerializeField]
    private AlterableImage reciveIcon;
    [SerializeField]
    private AlterableImage costIcon;
    [SerializeField]
    private Text reciveText;
    [SerializeField]
    private Text costText;

    void Start () {
        UnityExtend.AddListenerPlayAudio(GetComponent<Button>(), Buy);
    }

    public void Buy() {
        if (extendCost) {
            Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, (ConfirmBox ui) => {
                ui.OnShow(new ConfirmInfo("您确定要购买这件商品吗?",(bool succ)=> {
                    if (succ) {
                        CustomExtends.DoRecive(recive);
                    }
                }));
            });
            return;
        }
        // The cost is checked before the dialog opens and is taken after confirmation without a
        // second check.
        if (CustomExtends.CheckCost(cost)) {
            Singleton<UIManager>.Instance.LoadUI<ConfirmBox>(GlobalConfig.ConfirmBox, (ConfirmBox ui) => {
                ui.OnShow(new ConfirmInfo("您确定要购买这件商品吗?", (bool succ) => {
                    if (succ) {
                        CustomExtends.DoCost(cost);
                        CustomExtends.DoRecive(recive);
                    }
                }));
            });
        }
        else {
            GameUtils.ShowTips("消耗不足,无法购买.");
        }
    }
}
