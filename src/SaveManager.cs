/*
 * Persists game progress as PlayerPrefs entries, mostly through DataManager, under keys that join
 * the constants below with levels, rooms, item types and IDs using underscores. Several records
 * are index lists: a JSON array of keys or IDs under one key that is read, extended if the entry
 * is new, and rewritten whole. A chapter save writes one RoomInfo per room plus a list of those
 * room keys, which GetCurChapterData walks to rebuild the level-by-room grid. NewPlayerInit seeds
 * first-run state once, and ClearChapterData removes the per-run records.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.Video;

/// <summary>
/// 存档管理
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    #region Private Members

    /// <summary>
    /// Key fragments; changing a value leaves data saved under the old key unreachable.
    /// </summary>
    private const string key_newPlayer = "NewPlayer";
    private const string key_levelRoom = "LevelRoom";
    private const string key_chapterInfo = "ChapterInfo";
    private const string key_unlock = "Unlock";
    private const string key_curChapter = "CurChapter";
    private const string key_gaming = "Gaming";
    private const string key_gamingRoom = "GamingRoom";
    private const string key_playerCurrHp = "PlayerCurrHp";
    private const string key_tempItemList = "TempItemList";
    private const string key_dynamicItem = "DynamicItem";
    private const string key_fixedItem = "FixedItem";
    private const string key_storyNpc = "StoryNpc";
    private const string key_seller = "Seller";
    private const string key_pos = "Pos";
    private const string key_item = "Equip";
    private const string key_allCurTypeItems = "AllEquips";
    private const string key_unlockedItem = "UnlockedEquip";
    private const string key_newBluePrint = "NewBluePrint";
    private const string key_newUnclick = "NewUnclick";
    private const string key_bodyEquip = "BodyEquip";
    private const string key_newLock = "NewLock";
    private const string key_talent = "Talent";
    private const string key_Guid = "Guid";

    //新手
    public void NewPlayerInit(VideoPlayer _video, Action _cb)
    {
        // The NewPlayer flag guards one-time setup: on first run chapter 0 is unlocked and
        // selected, every equip row whose blueprint field is exactly "0" is saved, skill data is
        // initialised and starting asset counts are set; on later runs the callback runs at once.
        if (!PlayerPrefs.HasKey(SaveManager.key_newPlayer))
        {
            SaveUnlockChapter(0);
            SaveCurChapter(0);

            foreach (var item in CSV.equip.Instance().Datadic)
            {
                if (string.Compare(CSV.equip.getline(item.Key).blueprint, "0") == 0)
                {
                    SaveItem(item.Key);
                }
            }
            GameUtils.GetModule<SkillManager>().InitSkillDatas();

            for (int i = 0; i < CustomVars.Instance.DEFAULT_ASSETS.Length; ++i)
            {
                // Asset item IDs start at 1, so DEFAULT_ASSETS[0] sets item 1, DEFAULT_ASSETS[1]
                // sets item 2, and so on.
                GameUtils.GetModule<ItemManager>().SetItemCount(i + 1, CustomVars.Instance.DEFAULT_ASSETS[i]);
            }
            _video.Play();
            // The callback runs only when playback reaches its end, after the player is disabled;
            // the NewPlayer flag below is written right away, before the video finishes.
            _video.loopPointReached += (VideoPlayer v) =>
            {
                _video.enabled = false;
                if (_cb != null)
                {
                    _cb();
                }
            };
            PlayerPrefs.SetInt(SaveManager.key_newPlayer, 1);
        }
        else
        {
            if (_cb != null)
            {
                _cb();
            }
        }
    }

    public void ClearChapterData()
    {
        //移除房间信息
        DeleteSavedChapterData();
        // The gaming flag is set to false rather than deleted.
        SetGamingStatus(false);
        DeleteCurRoomInfo();
        ClearSellerData();
        DeleteFinalRoomPos();
        DataManager.DeleteKey(SaveManager.key_tempItemList);
    }

    /// <summary>
    /// 暂时只保存 1 章
    /// </summary>
    /// <param name="_chapter"></param>
    public void SaveCurChapterData(int _chapter)
    {
        // Replaces any previous chapter save: the old room keys are deleted first, then each room
        // is written as LevelRoom_{level}_{room}, so the third room of the second level goes to
        // LevelRoom_1_2.
        if (GameUtils.GetModule<LevelManager>().GetAllChapterData().ContainsKey(_chapter))
        {
            DeleteSavedChapterData();

            string _roomKey = string.Empty;
            List<string> _roomHash = new List<string>();
            //关卡数据
            List<List<RoomInfo>> _chapterInfo = GameUtils.GetModule<LevelManager>().GetAllChapterData()[_chapter];
            for (int i = 0; i < _chapterInfo.Count; ++i)
            {
                for (int j = 0; j < _chapterInfo[i].Count; ++j)
                {
                    _roomKey = string.Format("{0}_{1}_{2}", SaveManager.key_levelRoom, i, j);
                    DataManager.SetKey<RoomInfo>(_roomKey, _chapterInfo[i][j]);
                    _roomHash.Add(_roomKey);
                }
            }
            // The index list is written only when at least one room exists, so an empty chapter
            // leaves no ChapterInfo key and GetCurChapterData then returns null.
            if (_roomHash.Count > 0)
            {
                DataManager.SetKey(SaveManager.key_chapterInfo, JsonArrayHelper.arrayToJson<string>(_roomHash.ToArray()));
            }
        }
        else
        {
            Debug.LogError("没有章节数据！");
        }
    }
    /// <summary>
    /// 获取保存的章节数据
    /// </summary>
    public List<List<RoomInfo>> GetCurChapterData()
    {
        // Both DataManager's key check and the raw PlayerPrefs string are tested; a missing key or
        // an empty string counts as no save.
        if (!DataManager.HasKey(SaveManager.key_chapterInfo) || string.IsNullOrEmpty(PlayerPrefs.GetString(SaveManager.key_chapterInfo)))
        {
            Debug.LogError("没有保存的章节数据！");
            return null;
        }
        List<List<RoomInfo>> _chapterData = new List<List<RoomInfo>>();
        List<string> _roomHash = JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(SaveManager.key_chapterInfo, string.Empty)).ToList();
        int _level = 0;

        _chapterData.Add(new List<RoomInfo>());
        for (int i = 0; i < _roomHash.Count; ++i)
        {
            RoomInfo _info = DataManager.GetKey<RoomInfo>(_roomHash[i]);
            // The grid is rebuilt from RoomInfo.SelfLevel rather than from the key indices: a new
            // row opens whenever SelfLevel - 1 exceeds the current row, so SelfLevel values 1, 1,
            // 2, 2 give two rows of two rooms each.
            if (_info.SelfLevel - 1 > _level)
            {
                _level = _info.SelfLevel - 1;
                _chapterData.Add(new List<RoomInfo>());
            }
            _chapterData[_level].Add(_info);
        }

        return _chapterData;
    }
    public void DeleteSavedChapterData()
    {
        // Deletes each room key named in the index list and then the list itself; the per-room
        // dynamic and fixed item keys are not in the list and are left in place.
        if (!DataManager.HasKey(SaveManager.key_chapterInfo) || string.IsNullOrEmpty(PlayerPrefs.GetString(SaveManager.key_chapterInfo)))
        {
            Debug.LogWarning("没有保存的章节数据！");
            return;
        }
        List<string> _roomHash = JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(SaveManager.key_chapterInfo, string.Empty)).ToList();
        for (int i = 0; i < _roomHash.Count; ++i)
        {
            if (PlayerPrefs.HasKey(_roomHash[i]))
            {
                PlayerPrefs.DeleteKey(_roomHash[i]);
            }
        }
        PlayerPrefs.DeleteKey(SaveManager.key_chapterInfo);
    }

    /// <summary>
    /// 保存房间数据
    /// </summary>
    public void SaveSingleRoomData(int _level, int _room, bool _isBonus, RoomInfo _info, SceneItemData[] _dynamicItems = null)
    {
        // Uses the same room key as SaveCurChapterData, so it overwrites one room of a saved
        // chapter. Dynamic items go under the room key plus the bonus flag, as in
        // LevelRoom_2_0_1_DynamicItem for a bonus room, and are written only for a non-empty
        // array, leaving any older list in place otherwise.
        string _key = string.Format("{0}_{1}_{2}", SaveManager.key_levelRoom, _level, _room);
        DataManager.SetKey<RoomInfo>(_key, _info);
        //动态物体
        if (_dynamicItems != null && _dynamicItems.Length > 0)
        {
            DataManager.SetKey(string.Format("{0}_{1}_{2}", _key, _isBonus ? 1 : 0, SaveManager.key_dynamicItem), JsonArrayHelper.arrayToJsonT<SceneItemData>(_dynamicItems));
        }
    }
    public SceneItemData[] GetRoomDynamicItem(int _level, int _room, bool _isBonus)
    {
        // Must build the same key as SaveSingleRoomData; returns null rather than an empty array
        // when nothing was saved.
        string _key = string.Format("{0}_{1}_{2}_{3}_{4}", SaveManager.key_levelRoom, _level, _room, _isBonus?1:0, SaveManager.key_dynamicItem);
        //动态物体
        if (DataManager.HasKey(_key))
        {
            return JsonArrayHelper.getJsonArrayT<SceneItemData>(DataManager.GetKey(_key, string.Empty));
        }
        return null;
    }

    public void ClearLastRoomItem(int _level, int _room)
    {
        // Removes the bonus and non-bonus variants of the room's dynamic and fixed item lists; the
        // room's RoomInfo itself stays.
        string _itemKey = string.Format("{0}_{1}_{2}_1_{3}", SaveManager.key_levelRoom, _level, _room, key_dynamicItem);
        //动态物体
        if (DataManager.HasKey(_itemKey))
        {
            DataManager.DeleteKey(_itemKey);
        }

        _itemKey = string.Format("{0}_{1}_{2}_0_{3}", SaveManager.key_levelRoom, _level, _room, key_dynamicItem);
        //动态物体
        if (DataManager.HasKey(_itemKey))
        {
            DataManager.DeleteKey(_itemKey);
        }

        // Fixed item keys put the bonus flag last, as in LevelRoom_1_3_FixedItem_1, unlike the
        // dynamic item keys above.
        _itemKey = string.Format("{0}_{1}_{2}_{3}_{4}", SaveManager.key_levelRoom, _level, _room, key_fixedItem, 1);
        //固定物体
        if (DataManager.HasKey(_itemKey))
        {
            DataManager.DeleteKey(_itemKey);
        }

        _itemKey = string.Format("{0}_{1}_{2}_{3}_{4}", SaveManager.key_levelRoom, _level, _room, key_fixedItem, 0);
        //固定物体
        if (DataManager.HasKey(_itemKey))
        {
            DataManager.DeleteKey(_itemKey);
        }
    }
    public void SaveRoomFixedItem(int _level, int _room, bool _isBonus, int _itemIndex)
    {
        // Read-modify-write of the room's fixed item list; an index already present is ignored, so
        // the list holds no duplicates.
        List<int> _fixedItemList = GetRoomFixedItem(_level, _room, _isBonus);
        if (_fixedItemList.Contains(_itemIndex))
        {
            return;
        }
        _fixedItemList.Add(_itemIndex);
        string _key = string.Format("{0}_{1}_{2}_{3}_{4}", SaveManager.key_levelRoom, _level, _room, key_fixedItem, _isBonus ? 1 : 0);
        DataManager.SetKey(_key, JsonArrayHelper.arrayToJson<int>(_fixedItemList.ToArray()));
    }
    public List<int> GetRoomFixedItem(int _level, int _room, bool _isBonus)
    {
        string _key = string.Format("{0}_{1}_{2}_{3}_{4}", SaveManager.key_levelRoom, _level, _room, key_fixedItem, _isBonus ? 1 : 0);
        if (DataManager.HasKey(_key))
        {
            int[] _fixedList = JsonArrayHelper.getJsonArray<int>(DataManager.GetKey(_key, string.Empty));
            // A null result from the JSON helper is treated as an empty list.
            if (_fixedList == null)
            {
                return new List<int>();
            }
            return _fixedList.ToList();
        }
        return new List<int>();
    }

    //解锁
    public void SaveUnlockChapter(int _chapter)
    {
        PlayerPrefs.SetInt(SaveManager.key_unlock, _chapter);
    }
    public int GetUnlockChapter()
    {
        // Chapter 0 is returned when nothing is saved, matching the value NewPlayerInit writes.
        if (PlayerPrefs.HasKey(SaveManager.key_unlock))
        {
            return PlayerPrefs.GetInt(SaveManager.key_unlock);
        }
        return 0;
    }

    //当前
    public void SaveCurChapter(int _chapter)
    {
        PlayerPrefs.SetInt(SaveManager.key_curChapter, _chapter);
    }
    public int GetCurChapter()
    {
        if (PlayerPrefs.HasKey(SaveManager.key_curChapter))
        {
            return PlayerPrefs.GetInt(SaveManager.key_curChapter);
        }
        return 0;
    }

    //战斗状态
    public void SetGamingStatus(bool _gaming)
    {
        PlayerPrefs.SetInt(SaveManager.key_gaming, _gaming ? 1 : 0);
    }
    public bool GetGamingStatus()
    {
        // PlayerPrefs reads a missing key as 0, so the status defaults to false.
        return PlayerPrefs.GetInt(SaveManager.key_gaming) == 1 ? true : false;
    }

    #region 当前进入的房间数据

    public void SaveCurRoomInfo(int _level, int _room, bool _inBonusRoom, DoorPos _lastRoomOutDoor)
    {
        GamingRoom _data = new GamingRoom();
        _data.Level = _level;
        _data.Room = _room;
        _data.InBonusRoom = _inBonusRoom;
        _data.LastRoomOutDoor = _lastRoomOutDoor;

        DataManager.SetKey<GamingRoom>(SaveManager.key_gamingRoom, _data);
        // Saving the room also snapshots the player's current HP for TrySetPlayerCurrHp;
        // Player.current and its battleObj must exist at this point.
        SavePlayerInfo();
    }
    public GamingRoom GetCurRoomInfo()
    {
        if (PlayerPrefs.HasKey(SaveManager.key_gamingRoom))
        {
            return DataManager.GetKey<GamingRoom>(SaveManager.key_gamingRoom);
        }
        Debug.LogError("没有当前正在战斗的房间信息！");
        return null;
    }
    public void DeleteCurRoomInfo()
    {
        if (PlayerPrefs.HasKey(SaveManager.key_gamingRoom))
        {
            PlayerPrefs.DeleteKey(SaveManager.key_gamingRoom);
        }
    }

    //Temp
    public void SaveTempItemList(List<int> _tempItemList)
    {
        // Overwrites the whole list; ClearChapterData deletes it.
        DataManager.SetKey(SaveManager.key_tempItemList, JsonArrayHelper.arrayToJson<int>(_tempItemList.ToArray()));
    }
    public List<int> GetTempItemList()
    {
        if (DataManager.HasKey(SaveManager.key_tempItemList))
        {
            return JsonArrayHelper.getJsonArray<int>(DataManager.GetKey(SaveManager.key_tempItemList, string.Empty)).ToList();
        }
        return new List<int>();
    }

    #endregion

    #region 玩家数据

    public void DeleteSavedPlayerInfo()
    {
        DataManager.DeleteKey(SaveManager.key_playerCurrHp);
    }
    private void SavePlayerInfo()
    {
        DataManager.SetKey(SaveManager.key_playerCurrHp, Player.current.battleObj.CurHp);
    }
    public void TrySetPlayerCurrHp(Player player)
    {
        if (DataManager.HasKey(SaveManager.key_playerCurrHp))
        {
            // HP is overwritten only when a value was saved, so without a snapshot the player
            // keeps the HP it already has.
            player.battleObj.CurHp = DataManager.GetKey(SaveManager.key_playerCurrHp, 0);
        }
    }

    #endregion

    #region 特殊剧情Npc

    public void SaveStoryNpcUnlockId(int _npcId, int _unlockId)
    {
        DataManager.SetKey(string.Format("{0}_{1}", SaveManager.key_storyNpc, _npcId), _unlockId);
    }
    public int GetStoryNpcUnlockId(int _npcId)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_storyNpc, _npcId);
        if (DataManager.HasKey(_key))
        {
            return PlayerPrefs.GetInt(_key);
        }
        // 0 is returned when no unlock ID has been saved for this NPC.
        return 0;
    }

    #endregion

    #region 商贩物品

    public void SaveSellerData(List<GoodsInfo> goods)
    {
        // The whole goods list is replaced on each save.
        DataManager.SetKey(SaveManager.key_seller, JsonArrayHelper.arrayToJsonT<GoodsInfo>(goods.ToArray()));
    }
    public List<GoodsInfo> GetSellerData()
    {
        if (DataManager.HasKey(SaveManager.key_seller))
        {
            return JsonArrayHelper.getJsonArrayT<GoodsInfo>(DataManager.GetKey(SaveManager.key_seller, string.Empty)).ToList();
        }
        return new List<GoodsInfo>();
    }
    public void ClearSellerData()
    {
        if (DataManager.HasKey(SaveManager.key_seller))
        {
            DataManager.DeleteKey(SaveManager.key_seller);
        }
    }
    #endregion

    #region Pos

    public void SaveFinalRoomPos(Vector3 _pos)
    {
        DataManager.SetKey<Vector3>(SaveManager.key_pos, _pos);
    }
    public Vector3 GetFinalRoomPos()
    {
        if (DataManager.HasKey(SaveManager.key_pos))
        {
            return DataManager.GetKey<Vector3>(SaveManager.key_pos);
        }
        // A missing position reads as Vector3.zero, so a saved origin cannot be told apart from no
        // save.
        return Vector3.zero;
    }
    public void DeleteFinalRoomPos()
    {
        if (DataManager.HasKey(SaveManager.key_pos))
        {
            DataManager.DeleteKey(SaveManager.key_pos);
        }
    }
    #endregion

    #region 物品和蓝图

    //按照id保存
    /// <summary>
    /// 保存某id的物品，需要判断物品类型
    /// </summary>
    /// <param name="_id">物品id</param>
    public void SaveItem(string _id)
    {
        // Only equipment is stored; any other item type returns before anything is written. Each
        // item is saved once under {type}_Equip_{id}, and when its material_info field is empty it
        // is also added to the unlock list and its last EquipData flag is true.
        int _type = CSV.item.getline(_id).type;
        string _key = string.Format("{0}_{1}_{2}", _type, SaveManager.key_item, _id);

        if (!DataManager.HasKey(_key))
        {
            switch (_type)
            {
                case (int)ItemType.Equipment:
                    EquipData _data = null;
                    //没有图纸则解锁
                    CSV.equip.line _line = CSV.equip.getline(_id);
                    if (!GameUtils.CsvFieldNotEmpty(_line.material_info, false))
                    {
                        _data = new EquipData(_id, false, true, true);
                        SaveUnlockedItem(_id);
                    }
                    else
                    {
                        _data = new EquipData(_id, false, true, false);
                    }

                    DataManager.SetKey<EquipData>(_key, _data);
                    break;
                default:
                    return;
            }

            //记录当前类型的所有物品
            List<string> _itemIDs = GetAllSavedCurTypeItemIDs(CSV.item.getline(_id).type);
            _key = string.Format("{0}_{1}", _type, SaveManager.key_allCurTypeItems);
            if (_itemIDs.Contains(_id))
            {
                return;
            }
            _itemIDs.Add(_id);
            DataManager.SetKey(_key, JsonArrayHelper.arrayToJson<string>(_itemIDs.ToArray()));

        }
    }
    /// <summary>
    /// 保存
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_id"></param>
    /// <param name="_data"></param>
    public void SaveItemData<T>(string _id, T _data)
    {
        // Updates only items SaveItem has already created; for an ID with no record the call does
        // nothing, so it never adds an entry missing from the per-type index.
        string _key = string.Format("{0}_{1}_{2}", CSV.item.getline(_id).type, SaveManager.key_item, _id);
        if (DataManager.HasKey(_key))
        {
            DataManager.SetKey<T>(_key, _data);
        }
    }
    public List<string> GetAllSavedCurTypeItemIDs(int _type)
    {
        //取出类型物品的所有 ID
        string _key = string.Format("{0}_{1}", _type, SaveManager.key_allCurTypeItems);
        if (DataManager.HasKey(_key))
        {
            return JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(_key, string.Empty)).ToList();
        }
        return new List<string>();
    }
    public List<T> GetAllSavedCurTypeItems<T>(int _type)
    {
        // Returns null, not an empty list, when no IDs of this type are saved; otherwise items are
        // loaded one by one in index order.
        List<string> _IDs = GetAllSavedCurTypeItemIDs(_type);
        if (_IDs.Count > 0)
        {
            List<T> _allSavedItems = new List<T>();
            for (int i = 0; i < _IDs.Count; ++i)
            {
                _allSavedItems.Add(GetSavedItemData<T>(_IDs[i]));
            }
            return _allSavedItems;
        }
        return null;
    }
    public T GetSavedItemData<T>(string _id)
    {
        string _key = string.Format("{0}_{1}_{2}", CSV.item.getline(_id).type, SaveManager.key_item, _id);
        if (DataManager.HasKey(_key))
        {
            return DataManager.GetKey<T>(_key);
        }
        // A missing record gives default(T), which is null for class types.
        return default(T);
    }

    //解锁记录
    public void SaveUnlockedItem(string _id)
    {
        // Unlock records are one ID list per item type under {type}_UnlockedEquip, kept free of
        // duplicates.
        string _key = string.Format("{0}_{1}", CSV.item.getline(_id).type, SaveManager.key_unlockedItem);
        List<string> _unlockedIDs = GetUnlockedItem(CSV.item.getline(_id).type);
        if (_unlockedIDs.Contains(_id))
        {
            return;
        }
        _unlockedIDs.Add(_id);
        DataManager.SetKey(_key, JsonArrayHelper.arrayToJson<string>(_unlockedIDs.ToArray()));
    }
    public List<string> GetUnlockedItem(int _type)
    {
        string _key = string.Format("{0}_{1}", _type, SaveManager.key_unlockedItem);
        if (DataManager.HasKey(_key))
        {
            return JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(_key, string.Empty)).ToList();
        }
        return new List<string>();
    }

    //已激活
    public bool IsItemActivated(string _id)
    {
        // Activated here only means a record exists under the item key, whatever its content.
        string _key = string.Format("{0}_{1}_{2}", CSV.item.getline(_id).type, SaveManager.key_item, _id);
        if (DataManager.HasKey(_key))
        {
            return true;
        }
        return false;
    }
    //已解锁
    public bool IsItemUnlocked(string _id)
    {
        //解锁的出现在解锁记录列表里面
        int type = CSV.item.getline(_id).type;
        // Skills are checked through SkillManager's data, which needs a numeric ID for int.Parse;
        // every other type is looked up in the saved unlock list.
        switch (type)
        {
            case (int)ItemType.Skill:
                SkillData skillData = GameUtils.GetModule<SkillManager>().GetSkillData(int.Parse(_id));
                return skillData != null && skillData.Unlocked;

            default:
                List<string>  _unlockedItems = GetUnlockedItem(CSV.item.getline(_id).type);
                if (_unlockedItems != null && _unlockedItems.Contains(_id))
                {
                    return true;
                }
                break;
        }

        return false;
    }

    //NewBluepPrint
    public void SaveNewBluePrint(string _bpId, ItemType type)
    {
        // Equip blueprints are recorded only while listed in EquipManager.NotOwnedBluePrints and
        // skill blueprints only when SkillManager.NeedBlueprint accepts them; other types skip
        // both checks. Each type keeps its own duplicate-free list under NewBluePrint_{(int)type}.
        if (type == ItemType.EquipBluePrint && !GameUtils.GetModule<EquipManager>().NotOwnedBluePrints.ContainsKey(_bpId))
            return;

        if (type == ItemType.SkillBluePrint && !GameUtils.GetModule<SkillManager>().NeedBlueprint(_bpId))
            return;

        string _key = string.Format("{0}_{1}", SaveManager.key_newBluePrint, (int)type);
        List<string> _bpIds = GetNewBluePrint(type);
        if (_bpIds.Contains(_bpId))
        {
            return;
        }
        _bpIds.Add(_bpId);
        DataManager.SetKey(_key, JsonArrayHelper.arrayToJson<string>(_bpIds.ToArray()));
    }
    public List<string> GetNewBluePrint(ItemType type)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_newBluePrint, (int)type);
        if (DataManager.HasKey(_key))
        {
            return JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(_key, string.Empty)).ToList();
        }
        return new List<string>();
    }

    public List<string> GetAllNewBluePrints()
    {
        // Equip blueprints come first, then skill blueprints; the list is a fresh copy, so editing
        // it does not change the save.
        List<string> allBP = GetNewBluePrint(ItemType.EquipBluePrint);
        allBP.AddRange(GetNewBluePrint(ItemType.SkillBluePrint));
        return allBP;
    }

    public bool HasNewBluePrint(ItemType type)
    {
        List<string> _bpIds = GetNewBluePrint(type);
        if (_bpIds != null && _bpIds.Count > 0)
        {
            return true;
        }
        return false;
    }
    public void DeleteNewBluePrints(ItemType type)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_newBluePrint, (int)type);
        // Clears every flagged blueprint of one type at once.
        if (PlayerPrefs.HasKey(_key))
        {
            PlayerPrefs.DeleteKey(_key);
        }
    }

    //装备new未点击
    public void SaveNewUnclick(string _id)
    {
        // The key's presence is the state: 1 is written once, IsItemNewUnlick only checks that the
        // key exists, and within this class only DeleteNewUnlickStatus clears it.
        string _key = string.Format("{0}_{1}_{2}", CSV.item.getline(_id).type, SaveManager.key_newUnclick, _id);
        if (!DataManager.HasKey(_key))
        {
            DataManager.SetKey(_key, 1);
        }
    }
    public bool IsItemNewUnlick(string _id)
    {
        string _key = string.Format("{0}_{1}_{2}", CSV.item.getline(_id).type, SaveManager.key_newUnclick, _id);
        if (DataManager.HasKey(_key))
        {
            return true;
        }
        return false;
    }
    public void DeleteNewUnlickStatus(string _id)
    {
        string _key = string.Format("{0}_{1}_{2}", CSV.item.getline(_id).type, SaveManager.key_newUnclick, _id);
        if (DataManager.HasKey(_key))
        {
            DataManager.DeleteKey(_key);
        }
    }
    #endregion

    #region 身体

    public void SaveBodyEquip(EquipType _type, string _id)
    {
        // One equipped ID per EquipType slot under BodyEquip_{(int)type}; GetBodyEquip returns an
        // empty string for an empty slot.
        string _key = string.Format("{0}_{1}", SaveManager.key_bodyEquip, (int)_type);
        DataManager.SetKey(_key, _id);
    }
    public string GetBodyEquip(EquipType _type)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_bodyEquip, (int)_type);
        if (DataManager.HasKey(_key))
        {
            return PlayerPrefs.GetString(_key);
        }
        return string.Empty;
    }

    #endregion

    #region 装备新入锁

    public void SaveNewLockedEquip(int _type, string _id)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_newLock, _type);
        // The slot type arrives as an int and is cast only for the read, so the read and the write
        // below use the same NewLock_{type} key.
        List<string> _equips = GetNewLockedEquip((EquipType)_type);
        if (_equips.Contains(_id))
        {
            return;
        }
        _equips.Add(_id);
        DataManager.SetKey(_key, JsonArrayHelper.arrayToJson<string>(_equips.ToArray()));

    }
    public List<string> GetNewLockedEquip(EquipType _type)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_newLock, (int)_type);
        if (DataManager.HasKey(_key))
        {
            return JsonArrayHelper.getJsonArray<string>(DataManager.GetKey(_key, string.Empty)).ToList();
        }
        return new List<string>();
    }
    public void DeleteNewLockedEquip(EquipType _type, string _id)
    {
        // Removes the first matching ID and rewrites the list; because SaveNewLockedEquip prevents
        // duplicates, this removes the ID entirely. Nothing is written when the ID is not listed.
        List<string> _idList = GetNewLockedEquip(_type);
        if (_idList.Contains(_id))
        {
            int _index = 0;
            for (int i = 0; i < _idList.Count; ++i)
            {
                if (string.Compare(_idList[i], _id) == 0)
                {
                    _index = i;
                    break;
                }
            }
            _idList.RemoveAt(_index);
            string _key = string.Format("{0}_{1}", SaveManager.key_newLock, (int)_type);
            DataManager.SetKey(_key, JsonArrayHelper.arrayToJson<string>(_idList.ToArray()));
        }
    }

    #endregion

    #region 天赋

    public void SaveTalent(int _talentId, int _level)
    {
        // One level per talent ID; GetTalent treats a missing key as level 0.
        DataManager.SetKey(string.Format("{0}_{1}", SaveManager.key_talent, _talentId), _level);
    }
    public int GetTalent(int _talentId)
    {
        string _key = string.Format("{0}_{1}", SaveManager.key_talent, _talentId);
        if (DataManager.HasKey(_key))
        {
            return PlayerPrefs.GetInt(_key);
        }
        return 0;
    }

    #endregion
    
    #region 教学
    public void SaveGuid(int save)
    {
        // Each number gets its own flag key Guid_{n} set to 1, and GetGuid is true only when that
        // stored value is 1.
        DataManager.SetKey(string.Format("{0}_{1}", SaveManager.key_Guid, save), 1);
    }

    public bool GetGuid(int save)
    {
        return DataManager.GetKey(string.Format("{0}_{1}", SaveManager.key_Guid, save), 0) == 1;
    }
    #endregion

    #region 其他
    /// <summary>
    /// Values are stored under SaveKey{(int)key}, so FrameSwitch uses SaveKey3; reordering or
    /// inserting members changes which saved value each member reads.
    /// </summary>
    public enum SaveKey
    {
        PropertyInitDeploy,//属性初始化配置

        CamEffSwitch,//镜头效果开关
        RenderSwitch,//镜头渲染模式

        FrameSwitch,

        OneDie,
    }
    #region PropertyInitDeploy
    public void SetPropertyInitDeploy()
    {
        // Uses the literal key PropertyInitDeploy, which is separate from SaveKey0, the key
        // SetSaveKey(SaveKey.PropertyInitDeploy) writes.
        DataManager.SetKey("PropertyInitDeploy", 1);
    }

    public int GetPropertyInitDeploy()
    {
        return DataManager.GetKey("PropertyInitDeploy", 0);
    }
    #endregion

    #region 镜头处理

    public void SetCamEffSwitch(int state)
    {
        DataManager.SetKey("CamEffSwitch", state);
    }

    public int GetCamEffSwitch()
    {
        return DataManager.GetKey("CamEffSwitch", 0);
    }

    public void SetRenderSwitch(int state)
    {
        DataManager.SetKey("RenderSwitch", state);
    }

    public int GetRenderSwitch()
    {
        // Render mode defaults to 5 when nothing is saved, while the camera effect switch defaults
        // to 0.
        return DataManager.GetKey("RenderSwitch", 5);
    }

    #endregion

    public void SetSaveKey(SaveKey key, int state)
    {
        DataManager.SetKey(string.Format("SaveKey{0}", (int)key), state);
    }
    public int GetSaveKey(SaveKey key, int defaultValue = 0)
    {
        return DataManager.GetKey(string.Format("SaveKey{0}", (int)key), defaultValue);
    }
    #endregion

    #endregion
}
