/*
 * Shop goods placed in the scene. OnGenerate shows either the item with its price or the sold-out
 * state, and only the priced path builds a GoodsTrigger. When the player walks into the collider,
 * a popup matching the item type opens, and once its animation ends the trigger goes to the battle
 * UI. GoodsTrigger.Trigger pays the price from the cost currency and drops the item, or closes the
 * popup when funds are short; isShowUi allows one popup per visit.
 */
using System;
using UnityEngine;

public class Goods : MonoBehaviour
{
    public class GoodsTrigger : INpcTrigger
    {
        public Goods go;
        public CSV.goods.line goodsInfo;
        public int price;
        public Action boughtCb;

        //点击返回触发函数
        public void Trigger()
        {
            // The cost currency entity is fetched or added by ItemManager before its count is
            // compared with price.
            ItemEntity ie= GameUtils.GetModule<ItemManager>().GetOrAddItemEntity(goodsInfo.costItemId);
            if (ie.Count>=price)
            {
                ie.Count -= price;
                ItemCollect.DoDrop(new DropInfo(goodsInfo.itemId, goodsInfo.count), go.transform.position);
                // Disabling the collider stops OnTriggerEnter2D from reopening the popup for goods
                // already bought.
                go.GetComponent<Collider2D>().enabled = false;
                go.costTxt.text = string.Empty;
                Destroy(go.spRen.gameObject);
                GameUtils.BattleUi.RefreshCurrency();
                GameUtils.Hero.ShowCost(go.costIcon.sprite, price);
                go.costIcon.gameObject.SetActive(false);
                go.jiapai.gameObject.SetActive(false);
                if (boughtCb!=null)
                {
                    boughtCb();
                }
                vp_GlobalEvent<bool>.Send("MonitorSellerBuy",true);
            }
            else
            {
                vp_GlobalEvent<bool>.Send("MonitorSellerBuy", false);
                if (go.curPopUi)
                {
                    go.curPopUi.Close(true);
                }
            }
        }
    }
    public SpriteRenderer spRen;
    public SpriteRenderer costIcon;
    public TextMesh costTxt;
    public Transform jiapai;

    #region 固定属性
    private GoodsTrigger _trigger;
    #endregion


    public Goods()
    {

    }

    public void Awake()
    {
        jiapai = transform.Find("jiapai");
    }    


    //生成函数
    public void OnGenerate(CSV.goods.line goodsInfo,float discount,Action cb=null,bool used=false)
    {
        // used marks goods already bought: the sold-out look is set and no trigger is made, so
        // entering the collider does nothing.
        if (used)
        {
            Destroy(spRen.gameObject);
            costTxt.text = string.Empty;
            costIcon.sprite = IconManager.GetItemSpriteById(goodsInfo.costItemId);
            GetComponent<Collider2D>().enabled = false;
            costIcon.gameObject.SetActive(false);
            jiapai.gameObject.SetActive(false);
        }
        else
        { 
            jiapai.gameObject.SetActive(true);
            costIcon.gameObject.SetActive(true);
            spRen.sprite = IconManager.GetItemSpriteById(goodsInfo.itemId);
            costIcon.sprite = IconManager.GetItemSpriteById(goodsInfo.costItemId);
            var item = CSV.item.getline(goodsInfo.itemId.ToString());
            // The price is the item's table price times the goods discount, the stack count and
            // the passed-in discount, then floored; e.g. 25 × 1 × 1 × 0.5 = 12.5 gives 12.
            int price = Mathf.FloorToInt(item.price * goodsInfo.discount * goodsInfo.count * discount);
            costTxt.text = price.ToString();
            _trigger = new GoodsTrigger
            {
                go = this,
                goodsInfo = goodsInfo,
                price = price,
                boughtCb = cb,
            };
            // _curItem decides which popup OnShowPopUi opens; it is set only on this path,
            // together with _trigger.
            _curItem = CSV.item.getline(goodsInfo.itemId.ToString());

        }

    }



    CSV.item.line _curItem;

    PopBase curPopUi;




    /// <summary>
    /// 0 while no popup is open for these goods, 1 from entry until OnCloseView runs.
    /// </summary>
    int isShowUi = 0;
    private void OnTriggerEnter2D(Collider2D co)
    {
        if (_trigger!=null)
        {
            // A popup opens only for the player on the default layer, and only when these goods
            // have none open and no other item popup is showing.
            if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.DefaultLayer && isShowUi == 0 && Singleton<ItemUiPopmgr>.Instance.IsshowUi == false)
            {
                isShowUi = 1;
                OnShowPopUi();
            }            
        }

    }

    void OnShowPopUi()
    {
        // Equipment and skill items get their own views and every other type uses MagicView; each
        // view gets OnCloseView as closeCb and OnSowView as animationEnd.
        switch ((ItemType)_curItem.type)
        {
            case ItemType.Equipment:
                Singleton<UIManager>.Instance.LoadUI<EquipShowUI>(GlobalConfig.EquipShowUI, ui =>
                {
                    curPopUi = ui;
                    ui.SetData(new EquipData(_curItem.id.ToString(),true,false,false), null);
                    ui.closeCb = OnCloseView;
                    ui.animationEnd = OnSowView;
                }, "equipshowui");
                break;
            case ItemType.Skill:
                Singleton<UIManager>.Instance.LoadUI<SkillView>(GlobalConfig.SkillView, ui =>
                {
                    curPopUi = ui;
                    ui.SetData(_curItem.id, null);
                    ui.closeCb = OnCloseView;
                    ui.animationEnd = OnSowView;
                }, "skillview");
                break;
            default:
                Singleton<UIManager>.Instance.LoadUI<MagicView>(GlobalConfig.MagicView, ui =>
                {
                    curPopUi = ui;
                    ui.SetData(_curItem.id.ToString());
                    ui.closeCb = OnCloseView;
                    ui.animationEnd = OnSowView;
                }, "magicview");
                break;
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    void OnSowView()
    {
        // The trigger reaches the battle UI only after the popup's animation has ended.
        GameUtils.BattleUi.OnEnterNpc(_trigger, NpcBtnDisplayType.Talk);
    }

    //界面隐藏
    void OnCloseView()
    {
        // Resetting to 0 here is what lets the next entry open a popup again.
        isShowUi = 0;
        GameUtils.BattleUi.OnExitNpc();
    }

    private void OnTriggerExit2D(Collider2D co)
    {
        if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.DefaultLayer && isShowUi == 1)
        {
            // On leaving, the popup is closed only if it is still active in the hierarchy.
            if (curPopUi&&curPopUi.gameObject.activeInHierarchy)
                curPopUi.Close(true);
        }
    }

}
