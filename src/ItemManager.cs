/*
 * Keeps the player's persistent bag of item counts, a per-ReserveType index of bag ids, and a
 * temporary list of items picked up during battle. The ReserveType index decides what happens to
 * each item at settlement. On init it splits the comma-separated "Bag" id list, loads each item's
 * JSON from its prefixed key, and seeds any missing asset ids. Temporary copies add to
 * GetItemCount and are consumed first by DeductItem. CalcSettleItems and AcquireItemFromTempList
 * move temporary items into the bag. The class also queues and places item-collect labels on
 * screen.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class ItemManager : GameModule
{
    /// <summary>
    /// 背包道具
    /// Aggregate 转换
    /// </summary>
    private Dictionary<int, ItemEntity> m_Bag = new Dictionary<int, ItemEntity>();
    /// <summary>
    /// Builds a new array of ids on each access, so later bag changes do not show up in an array
    /// already returned.
    /// </summary>
    public int[] bag { get { return m_Bag.Keys.ToArray(); } }
    /// <summary>
    /// The storage key for one item's JSON is this prefix plus the id; for example, id 5 gives
    /// BagItem_5.
    /// </summary>
    public static string itemPrev = "BagItem_";

    /// <summary>
    /// 所有类型ItemEntity的背包
    /// </summary>
    private Dictionary<ReserveType, List<int>> m_reserveBag = new Dictionary<ReserveType, List<int>>();

    /// <summary>
    /// 临时物品列表
    /// </summary>
    private List<int> m_tempItemList = new List<int>();

    /// <summary>
    /// Set only when HandleTempList finds more items than the limit. It is not reset when the list
    /// fits, so GetTreasuresLossNum reports the last overflow.
    /// </summary>
    private int m_dropAmount;

    /// <summary>
    /// For each collect type, labels keyed by slot index: slot 0 is the template passed on first
    /// use, and higher slots are clones.
    /// </summary>
    private Dictionary<ItemCollectType, Dictionary<int, ItemCollectLabel>> collectLabelDic = new Dictionary<ItemCollectType, Dictionary<int, ItemCollectLabel>>();
    /// <summary>
    /// For each collect type, the queue of ids waiting for the shared list-style label.
    /// </summary>
    private Dictionary<ItemCollectType, List<int>> collectLabelListDic = new Dictionary<ItemCollectType, List<int>>();
    /// <summary>
    /// True while a type's list label is still playing its queue, so new ids only join the queue.
    /// </summary>
    private Dictionary<ItemCollectType, bool> collectLabelListStatusDic = new Dictionary<ItemCollectType, bool>();

    public override void OnModuleInit(GameManager mgr)
    {
        // Splitting an empty value gives one empty string, which InitBagItems skips unless stored
        // JSON and an item row both exist for it.
        var items = DataManager.GetKey("Bag", string.Empty).Split(',');

        // The reserve lists must exist before InitBagItems and SetDefaultItems add ids to them.
        SetDefaultReserveTypeDic();
        InitBagItems(items);
        // Rewrites the id list so that skipped ids and newly seeded defaults are reflected in
        // storage.
        SaveBag();
    }

    public override void OnModuleResetData(GameManager mgr)
    {
        GameUtils.BattleUi.RefreashItem();

        //清魂石数量
        SetItemCount(GlobalConfig.KeyItemId, 0);
        //清金币数量
        SetItemCount(1, 0);

        // Temporary battle pickups are discarded here, not settled into the bag.
        ClearTempList();
        GameUtils.BattleUi.RefreshCurrency();
    }

    public static bool IsAssetType(ItemEntity ie, AssetType type)
    {
        // Asset item ids are the enum value plus one, so AssetType value 0 is item id 1.
        return ie.id == (int)type + 1;
    }

    public ItemEntity GetItemEntity(AssetType type)
    {
        int id = (int)type + 1;
        return GetItemEntity(id);
    }

    public ItemEntity GetOrAddItemEntity(int id)
    {
        // A missing id is added through AddItemImplicit with an increment of 0, which also
        // rewrites the saved id list.
        return GetItemEntity(id) ?? AddItemImplicit(id, 0);
    }

    public void SetItemCount(int id, int count)
    {
        GetOrAddItemEntity(id).Count = count;
    }

    public void AddItemCount(int id, int count)
    {
        var item = GetOrAddItemEntity(id);
        item.Count += count;
        // Clamps at zero, so subtracting 5 from a count of 3 leaves 0, not -2.
        if (item.Count < 0)
        {
            item.Count = 0;
        }
    }

    /// <summary>
    /// 获取某栏位的某个数据
    /// </summary>
    /// <param name="id"> 物品id </param>
    /// <returns></returns>
    public ItemEntity GetItemEntity(int id)
    {
		ItemEntity ie;
        if (m_Bag.TryGetValue(id, out ie))
        {
            return ie;
        }
        return null;
    }

    /// <summary>
    /// 获取物品数量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetItemCount(int id)
    {
        // The result is the bag count plus one for each time the id appears in the temporary list;
        // for example, a bag count of 2 with three listed copies gives 5.
        int tempCount = 0;

        if (m_tempItemList.Count > 0 && m_tempItemList.Contains(id))
        {
            for (int i = 0; i < m_tempItemList.Count; i++)
            {
                if (m_tempItemList[i] == id)
                {
                    tempCount++;
                }
            }
        }
        ItemEntity item = GetItemEntity(id);

        if (item != null)
        {
            return item.Count+ tempCount;
        }
        return tempCount;
    }

    /// <summary>
    /// 扣除道具
    /// </summary>
    /// <param name="_id"> 道具id </param>
    /// <param name="_num"> 数量 </param>
    /// <returns></returns>
    public int DeductItem(int _id, int _num)
    {
        // The amount that must still come from the bag once temporary copies are used up.
        int _totalNum = _num;
        if (m_tempItemList.Count > 0 && m_tempItemList.Contains(_id))
        {
            // Positions of the matching temporary entries, in ascending order.
            List<int> restoreId = new List<int>();
            for (int i = 0; i < m_tempItemList.Count; i++)
            {
                if (m_tempItemList[i] == _id)
                {
                    restoreId.Add(i);
                }
            }

            // Deducting 5 with 2 temporary copies leaves 3 for the bag. Deducting 1 with 2 copies
            // gives -1, so only one copy is removed and the bag is untouched.
            _totalNum = _num - restoreId.Count;

            // Each removal shifts later entries down by one, so each stored position is reduced by
            // the number already removed; for example, positions 1 and 4 are removed at 1 and then
            // at 3.
            int _count = 0;
            //需要扣除真实使用量
            if (_totalNum > 0)
            {
                for (int i = 0; i < restoreId.Count; i++)
                {
                    m_tempItemList.RemoveAt(restoreId[i] - _count++);
                }
            }
            //不需要扣除真实使用量
            else
            {
                // Removes only the first _num matching copies and keeps the rest.
                for (int j = 0; j < _num; j++)
                {
                    m_tempItemList.RemoveAt(restoreId[j] - _count++);
                }
            }
        }

        if (_totalNum > 0)
        {
            // AddItemCount clamps, so deducting more than the bag holds leaves zero.
            AddItemCount(_id, -_totalNum);
        }
        return GetItemCount(_id);
    }

    public bool HasItem(int id)
    {
        if (GetItemCount(id) > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取某栏位的某个数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="id"> 星魂id </param>
    /// <returns></returns>
    public T GetItemEntity<T>(int id) where T : ItemEntity
    {
        // A direct cast: it returns null when the id is absent and throws InvalidCastException if
        // the stored entity is not a T.
        return (T)GetItemEntity(id);
    }

    /// <summary>
    /// 删除道具
    /// </summary>
    /// <param name="id"> 道具id </param>
    public void RemoveItem(int id)
    {
        RemoveItemImmediately(id);
        // 只有背包发生改变才需要存储背包
        SaveBag();
    }

    /// <summary>
    /// 清除投入和移除道具
    /// </summary>
    /// <param name="itemId"></param>
    private void RemoveItemImmediately(int itemId)
    {
        // Removes the id from every reserve list, from the bag, and from its stored JSON key. The
        // saved id list is left to the caller.
        foreach (var ids in m_reserveBag.Values)
            ids.Remove(itemId);
        m_Bag.Remove(itemId);
        DataManager.DeleteKey(itemPrev + itemId);
    }

    /// <summary>
    /// 添加道具
    /// </summary>
    /// <param name="id"> 道具id </param>
    /// <param name="count"> 道具数量 </param>
    /// <returns></returns>
    public ItemEntity AddItem(int id, int count = 1, bool needShow = true)
    {
        // The item's table type decides whether the item reaches the bag at all.
        var item = CSV.item.getline(id.ToString());
        var itemType = (ItemType)item.type;
        //物品可触发收集类型返回获得物
        if (needShow)
        {
            ItemCollect.CollectShow(id, itemType);
        }
        //获得物统一处理函数
        switch (itemType)
        {
            // These types return null without touching the bag or saving.
            case ItemType.Currency:
            case ItemType.Consumables:
            case ItemType.Equipment:
            case ItemType.Skill:
            case ItemType.AssetHeap:
                return null;
            case ItemType.Magic:
                // Magic and Sprite items go to their own modules instead of the bag.
                GameUtils.GetModule<MagicManager>().Add(id.ToString());
                return null;
            case ItemType.Sprite:
                GameUtils.GetModule<SpriteManager>().OnCollect(id);
                return null;
            case ItemType.EquipBluePrint:
            case ItemType.SkillBluePrint:
				// Blueprints are recorded by the save manager and then also stored in the bag like
				// normal items.
				Singleton<SaveManager>.Instance.SaveNewBluePrint(id.ToString(), itemType);
                break;
            case ItemType.Normal:
            case ItemType.Special:
                break;
        }

        //普通获得物处理
        ItemEntity ie;
        // An existing entry only has its count raised. A new entry is also registered in the
        // reserve list for its ReservedType.
        if (m_Bag.TryGetValue(id, out ie))
        {
        }
        else
        {
            ie = new ItemEntity(id);
            m_Bag.Add(id, ie);

            m_reserveBag[ie.ReservedType].Add(ie.id);
        }
        ie.Count += count;

        SaveBag();

        return ie;
    }

    /// <summary>
    /// The same bag insertion as AddItem, but without the table lookup, type routing or collect
    /// display, so any id is stored directly.
    /// </summary>
    public ItemEntity AddItemImplicit(int id, int count = 1)
    {
        ItemEntity ie;
        if (m_Bag.TryGetValue(id, out ie))
        {
        }
        else
        {
            ie = new ItemEntity(id);
            m_Bag.Add(id, ie);

            m_reserveBag[ie.ReservedType].Add(ie.id);
        }
        ie.Count += count;

        SaveBag();

        return ie;
    }

    /// <summary>
    /// Inserts a prebuilt entity and stores its JSON under the prefixed key. Dictionary.Add throws
    /// if the id is already in the bag.
    /// </summary>
    private ItemEntity AddItem(int id, ItemEntity ie)
    {
        m_Bag.Add(id, ie);
        DataManager.SetKey(itemPrev + id, ie.ToJson());
        return ie;
    }

    /// <summary>
    /// Stores only the comma-joined id list; for example, ids 1, 2 and 7 become "1,2,7".
    /// </summary>
    private void SaveBag()
    {
        // An empty bag deletes the key instead, because the trim below needs at least one
        // character.
        if (m_Bag.Count == 0)
        {
            DataManager.DeleteKey("Bag");
            return;
        }

        var bagStr = m_Bag.Aggregate(string.Empty, (current, item) => current + (item.Value.id + ","));
        // Drops the trailing comma left by the aggregate.
        bagStr = bagStr.Remove(bagStr.Length - 1);

        DataManager.SetKey("Bag", bagStr);
    }

    private void InitBagItems(IEnumerable<string> items)
    {
        var it = items.GetEnumerator();
        while (it.MoveNext())
        {
            var key = itemPrev + it.Current;
            var json = DataManager.GetKey(key, string.Empty);
            // Skips ids that have no stored JSON or no row in the item table.
            if (string.IsNullOrEmpty(json) || !CSV.item.Instance().Datadic.ContainsKey(it.Current))
            {
                continue;
            }

            var entity = JsonUtility.FromJson<ItemEntity>(json);
            m_Bag.Add(entity.id, entity);

            m_reserveBag[entity.ReservedType].Add(entity.id);
        }

        // Defaults run after loading, so saved asset entries are kept and only missing ones are
        // created.
        SetDefaultItems();
    }

    private void SetDefaultItems()
    {
        // Covers ids 1 through N for N AssetType values, which matches the id = type + 1 mapping;
        // for example, three asset types seed ids 1, 2 and 3.
        for (int i = 1; i <= GameUtils.GetEnumCount<AssetType>(); i++)
        {
            if (!m_Bag.ContainsKey(i))
            {
                var ie = new ItemEntity(i);
                m_Bag.Add(i, ie);

                m_reserveBag[ie.ReservedType].Add(ie.id);
            }
        }
    }

    private void SetDefaultReserveTypeDic()
    {
        // Casts each index from 0 to count minus 1 to ReserveType, so each value in that range
        // gets an empty list.
        for (int i = 0; i < GameUtils.GetEnumCount<ReserveType>(); i++)
        {
            if (!m_reserveBag.ContainsKey((ReserveType)i))
            {
                m_reserveBag.AddOrSet((ReserveType)i, new List<int>());
            }
        }
    }

    /// <summary>
    /// Deducts from the bag only, ignoring temporary copies, and only when the full amount is
    /// there. Otherwise, including when the id is absent, nothing changes and it returns false.
    /// </summary>
    public bool TryCostItem(int costItemId, int count)
    {
        var item = this.GetItemEntity(costItemId);
        if (item != null && item.Count >= count)
        {
            item.Count -= count;
            return true;
        }
        else
        {
            return false;
        }
    }

    public CSV.item.line GetItemInfoById(int _id)
    {
        return CSV.item.getline(_id.ToString());
    }

    public void AddGeneralItem(CSV.item.line _itemData)
    {
        // During battle, Amount-reserved items go to the temporary list and only play the collect
        // display. Everything else goes through AddItem, which plays the display itself.
        if (GameUtils.GetModule<LevelManager>().InBattle() && _itemData.reservedType == (int)ReserveType.Amount)
        {
            AddItemIntoTempList(_itemData.id);
            //显示触发，用在具体进入存储时调用
            ItemCollect.CollectShow(_itemData.id, (ItemType)_itemData.type);
        }
        else
        {
            AddItem(_itemData.id);
        }
    }

    /// <summary>
    /// 获取背包里某种类型的物品数据
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public Dictionary<int, int> GetItemDicByType(ItemType _type)
    {
        Dictionary<int, int> itemData = new Dictionary<int, int>();

        if (m_Bag.Count > 0)
        {
            ItemType itemType;
            foreach (var item in m_Bag)
            {
                // The type comes from each entity's Data row. Temporary items are not included;
                // GetTempItemDicByType covers those.
                itemType = (ItemType)item.Value.Data.type;
                if (itemType == _type)
                {
                    itemData.AddOrSet(item.Key, item.Value.Count);
                }
            }
        }
        return itemData;
    }

    public Dictionary<int, int> GetTreasureItemDic()
    {
        Dictionary<int, int> itemData = new Dictionary<int, int>();

        if (m_Bag.Count > 0)
        {
            foreach (var item in m_Bag)
            {
                if (item.Value.Data.showInTreasure == 1)
                {
					// Bag entries with zero count are left out, but temporary copies add on top;
					// for example, bag count 0 with two copies gives 2, and bag count 3 with two
					// copies gives 5.
					if (item.Value.Count > 0)
                    {
                        itemData.AddOrSet(item.Key, item.Value.Count);
                    }
                }
            }
        }

        if (m_tempItemList.Count > 0)
        {
            for (int i = 0; i < m_tempItemList.Count; i++)
            {
                if (CSV.item.getline(m_tempItemList[i].ToString()).showInTreasure == 1)
                {
                    if (!itemData.ContainsKey(m_tempItemList[i]))
                    {
                        itemData.AddOrSet(m_tempItemList[i], 0);
                    }
                    itemData[m_tempItemList[i]]++;
                }
            }
        }
        return itemData;
    }

    /// <summary>
    /// 加入物品
    /// </summary>
    /// <param name="_id"></param>
    public void AddItemIntoTempList(int _id)
    {
        m_tempItemList.Add(_id);
		// Each addition saves the whole list and sets the treasure statistic to the list length.
		Singleton<SaveManager>.Instance.SaveTempItemList(m_tempItemList);
        GameUtils.Hero.gamingDataMgr.stasticsData.TreasureNum = m_tempItemList.Count;
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    public void GetStoredTempListData()
    {
		// Replaces the list reference, so a list returned earlier by GetTempItemList keeps
		// pointing at the old contents.
		m_tempItemList = Singleton<SaveManager>.Instance.GetTempItemList();
    }
    /// <summary>
    /// 清空
    /// </summary>
    public void ClearTempList()
    {
        if(m_tempItemList!=null)
        m_tempItemList.Clear();
    }

    /// <summary>
    /// 处理临时池
    /// </summary>
    public void HandleTempList(bool _needDrop)
    {
        // The limit on kept temporary items, read from talent data for the Amount reserve type.
        int reserveNum = GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.Reserve,
              CustomVars.Instance.RESERVED_AMOUNT, (int)ReserveType.Amount, null);
        if (m_tempItemList.Count > reserveNum)
        {
            // For example, 7 temporary items with a limit of 5 drop 2, always taken from the end
            // of the list, which holds the most recently added.
            m_dropAmount = m_tempItemList.Count - reserveNum;
            int _orderid = 0;
            for (int i = 0; i < m_dropAmount; i++)
            {
                _orderid = m_tempItemList.Count - 1;
                //需要掉落的
                if (_needDrop)
                {
                    // When dropping, each removed id is passed to ItemCollect.DoDrop as a one-unit
                    // drop at the hero's position.
                    ItemCollect.DoDrop(new DropInfo(m_tempItemList[_orderid], 1),
                    GameUtils.Hero.transform.position, true);
                }
                m_tempItemList.RemoveAt(m_tempItemList.Count - 1);
            }
			Singleton<SaveManager>.Instance.SaveTempItemList(m_tempItemList);
        }
    }

    /// <summary>
    /// 获取结算单
    /// </summary>
    /// <returns></returns>
    public List<int> GetTempItemList()
    {
        // Returns the live list, so callers see later changes and can make their own.
        return m_tempItemList;
    }
    /// <summary>
    /// 获取临时池结算单
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> GetTempItemDicByType(ItemType _type)
    {
        Dictionary<int, int> _itemData = new Dictionary<int, int>();

        if (m_tempItemList.Count > 0)
        {
            string _id;
            ItemType itemType;
            for (int i = 0; i < m_tempItemList.Count; i++)
            {
                _id = m_tempItemList[i].ToString();
                // Counts each id among temporary items of the given type; for example, the list
                // [4, 4, 9] with both ids of that type gives {4: 2, 9: 1}.
                itemType = (ItemType)CSV.item.getline(_id).type;
                if (itemType == _type)
                {
                    if (!_itemData.ContainsKey(m_tempItemList[i]))
                    {
                        _itemData.AddOrSet(m_tempItemList[i], 0);
                    }
                    _itemData[m_tempItemList[i]]++;
                }
            }
        }
        return _itemData;
    }

    public int GetTreasuresLossNum()
    {
        return m_dropAmount;
    }

    /// <summary>
    /// Applies each reserve rule once per reserve list. _win and _handleDrop affect only the
    /// Proportion and Amount rules.
    /// </summary>
    public void CalcSettleItems(bool _win, bool _handleDrop = false)
    {
        foreach (KeyValuePair<ReserveType, List<int>> item in m_reserveBag)
        {
            switch (item.Key)
            {
                case ReserveType.Unaffected:
                    break;
                case ReserveType.Clear:
                    // Clear items reset to zero on a win or a loss.
                    for (int j = 0; j < item.Value.Count; j++)
                    {
                        m_Bag[item.Value[j]].Count = 0;
                    }
                    break;
                case ReserveType.Proportion:
                    // Only a loss scales counts, and the result is truncated; for example, a count
                    // of 9 at rate 0.5 becomes 4.
                    if (!_win)
                    {
                        float reserveRate = GameUtils.GetModule<TalentManager>().GetTalentData<float>
                        (TalentEffectType.Reserve, CustomVars.Instance.RESERVED_PROPORTION, (int)ReserveType.Proportion, null);
                        for (int j = 0; j < item.Value.Count; j++)
                        {
                            m_Bag[item.Value[j]].Count = (int)(m_Bag[item.Value[j]].Count * reserveRate);
                        }
                    }
                    break;
                case ReserveType.Amount:
                    // On a loss with drop handling, items over the limit are cut first without
                    // spawning drops.
                    if (!_win && _handleDrop)
                    {
                        HandleTempList(false);
                    }
                    // Each remaining temporary item adds one to the bag without the collect
                    // display. The temporary list is not cleared here.
                    if (m_tempItemList.Count > 0)
                    {
                        for (int ta = 0; ta < m_tempItemList.Count; ta++)
                        {
                            AddItem(m_tempItemList[ta], 1, false);
                        }
                    }
                    break;
            }
        }

        GameUtils.BattleUi.RefreshCurrency();
    }

    /// <summary>
    /// Moves each temporary item of the given type into the bag, one AddItem per entry without
    /// display. It then removes those entries using the same shifted-position removal as
    /// DeductItem.
    /// </summary>
    public void AcquireItemFromTempList(ItemType _type)
    {
        if (m_tempItemList.Count > 0)
        {
            List<int> orderIds = new List<int>();
            int curTempId;
            ItemType itemType;
            for (int i = 0; i < m_tempItemList.Count; i++)
            {
                curTempId = m_tempItemList[i];
                itemType = (ItemType)CSV.item.getline(curTempId.ToString()).type;
                if (itemType == _type)
                {
                    orderIds.Add(i);
                    AddItem(m_tempItemList[i], 1, false);
                }
            }
            if (orderIds.Count > 0)
            {
                int _orderid = 0;
                for (int i = 0; i < orderIds.Count; i++)
                {
                    m_tempItemList.RemoveAt(orderIds[i] - _orderid++);
                }
            }
        }
    }

    /// <summary>
    /// Gives count times (1 - rate), truncated, for the first id in the Proportion list only,
    /// because the inner loop breaks after one pass. For example, 9 at rate 0.5 gives 4; an empty
    /// list gives 0.
    /// </summary>
    public int GetEnergyLossNum()
    {
        int _lossNum = 0;
        foreach (KeyValuePair<ReserveType, List<int>> item in m_reserveBag)
        {
            switch (item.Key)
            {
                case ReserveType.Unaffected:
                    break;
                case ReserveType.Clear:
                    break;
                case ReserveType.Proportion:
                    float reserveRate = GameUtils.GetModule<TalentManager>().GetTalentData<float>
                    (TalentEffectType.Reserve, CustomVars.Instance.RESERVED_PROPORTION, (int)ReserveType.Proportion, null);
                    for (int j = 0; j < item.Value.Count; j++)
                    {
                        _lossNum = (int)(m_Bag[item.Value[j]].Count * (1 - reserveRate));
                        debug.log(false, new object[] { "my能量损失: " + _lossNum });
                        break;
                    }
                    break;
                case ReserveType.Amount:
                    break;
            }
        }
        return _lossNum;
    }

    /// <summary>
    /// List mode queues ids behind one shared label that plays them in order. Other modes give the
    /// id to the first pooled label that can show it, or clone a new label into a fresh slot.
    /// </summary>
    public void ShowLabel(int _id, ItemCollectLabel _obj, ItemCollectType _collectType,
    ItemCollectShowType _showType = ItemCollectShowType.Spawn, float _showTime = 1f, float _outTime = 1f,
    System.Action _showOffAct = null, int count = 0, int _keepAmount = 1)
    {
        Dictionary<int, ItemCollectLabel> dic;
        if (_showType == ItemCollectShowType.List)
        {
            List<int> curCollectLabelList;
            if (!collectLabelListDic.TryGetValue(_collectType, out curCollectLabelList))
            {
                collectLabelListDic.AddOrSet(_collectType, new List<int>());
                collectLabelListStatusDic.AddOrSet(_collectType, false);
                curCollectLabelList = collectLabelListDic[_collectType];
            }
            curCollectLabelList.Add(_id);
            // If the queue is already playing, the new id waits its turn.
            if (collectLabelListStatusDic[_collectType])
            {
                return;
            }
            collectLabelListStatusDic[_collectType] = true;
            ShowListLabel(_obj, _collectType, _showTime, _outTime);
            return;
        }

        // On first use, the passed template itself becomes slot 0.
        if (!collectLabelDic.TryGetValue(_collectType, out dic))
        {
            collectLabelDic.AddOrSet(_collectType, new Dictionary<int, ItemCollectLabel>());
            dic = collectLabelDic[_collectType];
            dic.Add(0, _obj);
        }

        bool add = true;
        // Keys are copied because entries may be reassigned inside the loop, and that would break
        // direct enumeration of dic.Keys.
        List<int> keys = new List<int>(dic.Keys);
        int endKey = 0;
        for (int i = 0; i < keys.Count; i++)
        {
            // Labels that cannot take a new item are stopped and skipped. The first label that can
            // take it receives this id.
            if (!dic[keys[i]].Showable())
            {
                dic[keys[i]].StopShow();
            }
            else
            {
                if (dic[keys[i]] == null)
                {
                    InitNewLabel(_obj, dic, keys[i]);
                }
                add = false;
                // The hide callback clears and removes the slot so it can be filled later.
                dic[keys[i]].DoShow(_id, keys[i], _showTime, _outTime, () => { dic[keys[i]] = null; dic.Remove(keys[i]); }, _showOffAct, count, _keepAmount);
                break;
            }

            // endKey becomes the last key larger than the one before it; with keys 0, 1 and 2 all
            // unavailable it ends at 2, so the new label takes slot 3.
            if (i > 0 && keys[i] > keys[i - 1])
            {
                endKey = keys[i];
            }
        }

        if (add)
        {
            var label = InitNewLabel(_obj, dic, ++endKey);
            label.DoShow(_id, endKey, _showTime, _outTime, () => { dic[endKey] = null; dic.Remove(endKey); }, _showOffAct, count, _keepAmount);
        }
    }
    /// <summary>
    /// Clones the template under the same parent, resets scale and local z, and stores the clone at
    /// the given slot, replacing any entry there.
    /// </summary>
    private ItemCollectLabel InitNewLabel(ItemCollectLabel _obj, Dictionary<int, ItemCollectLabel> _dic, int _index)
    {
        var label = UnityEngine.Object.Instantiate(_obj, _obj.transform.parent);
        label.transform.localScale = Vector3.one;
        label.transform.setLocalPosZ(0);
        _dic.AddOrSet(_index, label);
        return label;
    }

    /// <summary>
    /// Plays the queue head on the template label. The callback passed in the show-off position
    /// removes that head and recurses until the queue is empty. It then marks the type idle so the
    /// next ShowLabel call starts playback again.
    /// </summary>
    void ShowListLabel(ItemCollectLabel _obj, ItemCollectType _type, float _showTime, float _outTime)
    {
        var data = collectLabelListDic[_type];
        if (data.Count > 0)
        {
            _obj.DoShow(data[0], 0, _showTime, _outTime, null, () =>
            {
                data.RemoveAt(0);
                if (data.Count > 0)
                {
                    ShowListLabel(_obj, _type, _showTime, _outTime);
                }
                else
                {
                    collectLabelListStatusDic[_type] = false;
                }
            }, 0, 1);
        }
        else
        {
            collectLabelListStatusDic[_type] = false;
        }
    }
}
