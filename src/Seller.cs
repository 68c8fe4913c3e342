/*
 * GoodsInfo is the saved record of one stand's goods id and whether it was bought. NpcDalogue is
 * an NPC trigger that invokes a callback. On Start, Seller fills its goods stands in one of two
 * ways. With saved data it restores each stand from the saved ids and used flags. Otherwise it
 * picks a seller entry by weight, collects the goods rows whose id prefix matches, drops unique
 * items the player already has, groups the rest by goodsId and picks one row per stand by weight,
 * then saves the list. Buying marks that stand's entry used and saves again. Entering or leaving
 * the skeleton's trigger shows or hides the NPC talk button.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Object = UnityEngine.Object;

public class GoodsInfo
{
    public string GoodsId;
    public bool Used;

    public GoodsInfo(string _id)
    {
        GoodsId = _id;
        Used = false;
    }
}

public struct NpcDalogue : INpcTrigger
{
    public System.Action boughtCb;
    public void Trigger()
    {
        if (boughtCb != null)
        {
            boughtCb();
        }
    }
}

public class Seller : MonoBehaviour {
    [Serializable]
    public struct SellerInfo
    {
        public int sellerId;
        public int weight;
    }

    private NpcDalogue _trigger;

    private List<CSV.goods.line> m_sellerItems = new List<CSV.goods.line>();
    private List<List<CSV.goods.line>> m_itemsGroup;
    public SellerInfo[] infos;
    private Goods[] m_allGoods;
    public Spine.Unity.SkeletonAnimation skel;
    public Transform goodsBase;

    /// <summary>
    /// Entry i belongs to stand i; SaveUsedGoods relies on that alignment.
    /// </summary>
    private List<GoodsInfo> savedData;

    private bool islog = false;

    private void Awake()
    {
        // Includes inactive stands, so hidden stands are found too.
        m_allGoods = goodsBase.GetComponentsInChildren<Goods>(true);
        //初始化该商人的所有货物
        skel.transform.OnTriggerEnter2DAsObservable().Subscribe(TriggerEnter);
        skel.transform.OnTriggerExit2DAsObservable().Subscribe(TriggerExit);
    }

    private void Start()
    {
        InitData();
        _trigger = new NpcDalogue();
        _trigger.boughtCb = () => { };
    }

    private void InitData()
    {
        //初始化的时候获取一次折扣，如果有了改变也没关系
        float discountRate = GameUtils.GetModule<DevilManager>().GetDiscountRate();
        //读取保存数据
        savedData = Singleton<SaveManager>.Instance.GetSellerData();
        if (savedData.Count > 0)
        {
            for (int i = 0; i < m_allGoods.Length; i++)
            {
                // Stands beyond the saved count are hidden; saved stands get their saved Used
                // flag.
                if (i < savedData.Count)
                {
                    m_allGoods[i].gameObject.SetActive(true);
                    var line = CSV.goods.getline(savedData[i].GoodsId);
                    var index = i;
                    m_allGoods[i].OnGenerate(line,discountRate,()=> { SaveUsedGoods(index); },savedData[i].Used);    
                }
                else
                {
                    m_allGoods[i].gameObject.SetActive(false);
                }
            }
            return;
        }
        //Step1 货物生成前的初始化
        int extractGoodsIds = RandomSelect(infos).sellerId;
        // A zero id also comes from RandomSelect's default result when the total weight is 0.
        if (extractGoodsIds == 0)
        {
            Debug.LogError("错误的商人配置");
            return;
        }
        bool islook = false;
        //注意，货物配置的 ID 需要为 "物品id+类型  物品1掉落+商店 = 1_1"
        //Step 2 读取配表，将有效的物品都存到这个商人对象里面
        foreach (var mLine in CSV.goods.Instance().Datadic)
        {
            // Keys have the form "sellerId_type", so with sellerId 3 the key "3_2" matches and
            // "4_1" does not.
            if (string.Compare(mLine.Key.Split('_')[0], StringTool.toString(extractGoodsIds)) == 0)
            {
                var itemLine = CSV.goods.getline(mLine.Key);
                var add = true;
                var st = (DropType)itemLine.goodsType;
                debug.log(st, 0);
                switch (st)
                {
                    case DropType.UnlockUnique:
                        // Unlock-type goods are offered only if the item is unlocked in the save
                        // and not currently equipped. Loot-type goods are dropped if the
                        // ItemManager already holds them.
                        if (!Singleton<SaveManager>.Instance.IsItemUnlocked(StringTool.toString(itemLine.itemId)) || GameUtils.IsItemEquipped(itemLine.itemId))
                        {
                            add = false;
                            debug.log(islog, "已存在的装备或者技能已经拥有");
                        }
                        break;
                    case DropType.LootUnique:
                        if (GameUtils.GetModule<ItemManager>().HasItem(itemLine.itemId))
                        {
                            add = false;
                            debug.log(islog, "已存在的道具已经拥有");
                        }
                        break;

                }
                //添加进去卖家的库存
                if (add)
                {
                    m_sellerItems.Add(itemLine);

                    //找另一组货物
                    if (!islook)
                    {
                        islook = true;
                    }
                }
            }
            else
            {
                // Once a matching row has been added, the first non-matching key ends the scan, so
                // only that run of keys is read.
                if (islook)
                {
                    break;
                }
            }
        }
        debug.log(islog, "全部数量", m_sellerItems.Count);
        //Step3 分组
        var goodsGroups = new Dictionary<int, List<CSV.goods.line>>();
            
        // With no goods past the filters every stand stays hidden.
        var otype = m_sellerItems.Count > 0 ? m_sellerItems[0].goodsId : 0;
        for (int i = 0; i < m_sellerItems.Count; i++)
        {
            List<CSV.goods.line> data;
            // Rows sharing a goodsId form one group; each stand draws one row from one group.
            if (!goodsGroups.TryGetValue(m_sellerItems[i].goodsId, out data))
            {
                data = new List<CSV.goods.line>();
                goodsGroups.AddOrSet(m_sellerItems[i].goodsId, data);
            }
            data.Add(m_sellerItems[i]);
        }
        //转成List<List<T>>
        m_itemsGroup = new List<List<CSV.goods.line>>(goodsGroups.Values);
        debug.log(islog, "包的数量", m_itemsGroup.Count);
            
        //Step4  选择 m_allGoods.count 个包
        for (int i = 0; i < m_allGoods.Length; i++)
        {
            // Group i feeds stand i. Extra groups go unused and extra stands are hidden.
            if (i < m_itemsGroup.Count)
            {
                m_allGoods[i].gameObject.SetActive(true);
                var selectGoods = RandomSelect(m_itemsGroup[i]);

                // Copies i so each purchase callback keeps its own stand index rather than the
                // shared loop variable.
                var index = i;
                //Step 5 商品生成
                m_allGoods[i].OnGenerate(selectGoods,discountRate,()=> { SaveUsedGoods(index); });
                // savedData was empty on this path, so the entry added for stand i lands at index
                // i.
                savedData.Add(new GoodsInfo(selectGoods.id));
            }
            else
            {
                m_allGoods[i].gameObject.SetActive(false);
            }
        }
        Singleton<SaveManager>.Instance.SaveSellerData(savedData);
    }

    private void SaveUsedGoods(int index)
    {
        savedData[index].Used = true;
        Singleton<SaveManager>.Instance.SaveSellerData(savedData);
    }
    private void TriggerEnter(Collider2D co)
    {
        // Enter and exit are both ignored while the item popup UI is showing.
        if (!Singleton<ItemUiPopmgr>.Instance.IsshowUi)
        {
            debug.log("进入商人", 0);
            GameUtils.BattleUi.OnEnterNpc(_trigger, NpcBtnDisplayType.Talk);
        }
    }

    private void TriggerExit(Collider2D co)
    {
        if (!Singleton<ItemUiPopmgr>.Instance.IsshowUi)
        {
            debug.log("退出商人", 0);
            GameUtils.BattleUi.OnExitNpc();
        }
    }
    
    /// <summary>
    /// 商品种类的随机抽取
    /// </summary>
    /// <param name="infos"></param>
    /// <returns></returns>
    private SellerInfo RandomSelect(SellerInfo[] infos)
    {
        var allweight = 0;
        for (int i = 0; i < infos.Length; i++)
        {
            allweight += infos[i].weight;
        }
        int count = 0;
        var rNum = UnityEngine.Random.Range(0, allweight);
        for (int i = 0; i < infos.Length; i++)
        {
            count += infos[i].weight;
            if (rNum < count)
            {
                return infos[i];
            }
        }
        Debug.LogError("随机函数出错");
        return new SellerInfo();
    }

    /// <summary>
    /// 种类内部的随机选择
    /// </summary>
    private CSV.goods.line RandomSelect(List<CSV.goods.line> lines)
    {
        var allweight = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            allweight += lines[i].weight;
        }
        int count = 0;
        var rNum = UnityEngine.Random.Range(0, allweight);
        for (int i = 0; i < lines.Count; i++)
        {
            count += lines[i].weight;
            if (rNum < count)
            {
                return lines[i];
            }
        }
        Debug.LogError("随机函数出错");
        return null;
    }
}
