/*
 * Shop popup that shows the diamond count and keeps it current by observing the item entity's
 * Count every frame, with the subscription disposed along with this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ShopUI : PopBase{
    public Text diamond;

    public override void Init() {
        base.Init();

        ItemEntity e = GameUtils.GetModule<ItemManager>().GetItemEntity(AssetType.DIAMOND);
        diamond.text = CustomExtends.GetNumFormat(e.Count);

        e.ObserveEveryValueChanged(it => it.Count).Subscribe(c => {
            diamond.text = CustomExtends.GetNumFormat(c);
        }).AddTo(gameObject);
    }
}
