/*
 * Tracks the player's owned equipment, the pieces currently worn, the blueprints not yet owned,
 * and the skins that change the hero's look. Init must run in a fixed order. Skin tables come
 * first, then owned equips and blueprints, then worn equips, then special attributes. That order
 * matters because SetBodyEquip reaches ChangeEquipSkin, which reads the skin tables, and the
 * attribute pass reads the worn equips. Every change of a worn piece goes through SetBodyEquip,
 * which updates the worn dictionary, optionally saves it through SaveManager, and keeps the
 * per-slot current skin record in step with the visual swap. The remaining methods build labels
 * and animation names from the worn weapon's type.
 */
using System.Collections.Generic;
using UnityEngine;
using CSV;
using System;

/// <summary>
/// 装备主管理器，管理玩家当前的装备
/// </summary>
public class EquipManager : GameModule
{
    // 玩家已通过装备蓝图或者其他方式获得的装备，使用gameDb中的id作为key
    private Dictionary<string, EquipData> m_allSavedEquips = new Dictionary<string, EquipData>();
    // 玩家当前装备，包括武器、护甲和饰品
    private Dictionary<EquipType, EquipData> m_playerEquipDic = new Dictionary<EquipType, EquipData>();
    // 玩家还未获得的蓝图列表
    private Dictionary<string, CSV.equip.line> m_bluePrintCsvDic = new Dictionary<string, CSV.equip.line>();
    // 皮肤字典，以装备id为键，保存所有皮肤
    private Dictionary<EquipType, Dictionary<WeaponType, EquipSkin>> m_equipSkins = new Dictionary<EquipType, Dictionary<WeaponType, EquipSkin>>();
    // 当前皮肤字典，以武器类型id为键，记录相应武器正在使用的皮肤
    private Dictionary<EquipType, Dictionary<WeaponType, SkinData>> m_curSkins = new Dictionary<EquipType, Dictionary<WeaponType, SkinData>>();

    /// <summary>
    /// The setter swaps the whole dictionary, so any outside reference to the old one stops seeing
    /// later additions made through InitAllSavedEquips.
    /// </summary>
    public Dictionary<string, EquipData> AllOwnedEquips
    {
        get { return m_allSavedEquips; }
        set { m_allSavedEquips = value; }
    }

    public Dictionary<EquipType, EquipData> PlayerEquips
    {
        get { return m_playerEquipDic; }
    }

    /// <summary>
    /// Keyed by the csv blueprint field rather than the equip id; filled by InitAllSavedEquips with
    /// rows whose item SaveManager reports as not activated.
    /// </summary>
    public Dictionary<string, CSV.equip.line> NotOwnedBluePrints
    {
        get { return m_bluePrintCsvDic; }
        set { m_bluePrintCsvDic = value; }
    }

    /// <summary>
    /// 模块数据重置
    /// </summary>
    /// <param name="mgr"></param>
    public override void OnModuleResetData(GameManager mgr)
    {
        // A module reset rerolls every worn slot from the weighted initial tables without dropping
        // the old pieces, instead of restoring the saved body equipment.
        RefreshInitEquips();
    }

    /// <summary>
    /// 初始化，登录流程中api成功后初始化
    /// </summary>
    public void Init(BattleObject _obj)
    {
        // Order matters: skins before worn equips so skin swaps find their configured slots, and
        // worn equips before GetEquipSpecialAttr, which reads the weapon entry of the worn
        // dictionary.
        InitEquipSkins();
        InitAllSavedEquips();
        InitPlayerEquip();
        GetEquipSpecialAttr(_obj);
    }

    /// <summary>
    /// 装备数据初始化，读取服务器返回的已经拥有的装备数据，加载相应csv并里面保存定义的蓝图寻找list，找出没有保存在服务器
    /// 返回的装备-蓝图构成的字典，作为未拥有蓝图的字典
    /// </summary>
    public void InitAllSavedEquips()
    {
        // Items are fetched by the Equipment item type; a null list ends the method early, which
        // also skips the blueprint scan below.
        List<EquipData> _dataList = Singleton<SaveManager>.Instance.GetAllSavedCurTypeItems<EquipData>((int)ItemType.Equipment);
        if (_dataList == null)
            return;
        for (int i = 0; i < _dataList.Count; i++)
        {
            // Each saved record loads its csv row from its own id converted to a string before it
            // is stored under that id.
            _dataList[i].InitCsvData(_dataList[i].Id + "");
            AllOwnedEquips.AddOrSet(_dataList[i].Id, _dataList[i]);
        }
        // Scans every csv equip row, not only saved ones, so unowned blueprints are judged against
        // the full table.
        foreach (string _keyStr in equip.Instance().Datadic.Keys)
        {
            equip.line _csvLine = equip.getline(_keyStr);
            // A row counts as an unowned blueprint only when its blueprint field is non-empty and
            // its id is not activated in the save; rows sharing a blueprint value share one key.
            if (GameUtils.CsvFieldNotEmpty(_csvLine.blueprint, true) && !Singleton<SaveManager>.Instance.IsItemActivated(_csvLine.id + ""))
            {
                NotOwnedBluePrints.AddOrSet(_csvLine.blueprint, _csvLine);
            }
        }
    }

    /// <summary>
    /// 初始化玩家装备，游戏进行中则从存档中读取身上装备；新手引导未完成则使用固定装备，否则根据随机表生成初始装备，
    /// 并根据id读取相应的csv数据，生成装备数据并装载到玩家身上
    /// 此方法还初始化玩家装备的触发效果，将初始的触发效果构件添加上去；确定玩家装备的皮肤
    /// </summary>
    public void InitPlayerEquip()
    {
        // Starts at enum value 1, so value 0 is never given a body equip; slot i reads the tables
        // at index i - 1, e.g. value 1 reads NEW_PLAYER_EQUIP[0].
        for (int i = 1; i < GameUtils.GetEnumCount<EquipType>(); i++)
        {
            // A game in progress restores each slot from the save and passes needSave false, since
            // the saved id is already stored.
            if (Singleton<SaveManager>.Instance.GetGamingStatus())
            {
                // 游戏进行中，读取存档中的身上装备
                SetBodyEquip((EquipType)i, new EquipData(Singleton<SaveManager>.Instance.GetBodyEquip((EquipType)i), true, false, false), false);
            }
            else if (!Singleton<SaveManager>.Instance.GetGuid(100) || !Singleton<SaveManager>.Instance.GetGuid(200))
            {
                // Ids 100 and 200 are the level_1 and level_2 flags that GuideManager.CreateGuid
                // saves when those guides start; until both exist the fixed starter set is worn
                // and saved.
                debug.log("使用新手引导固定装备");
                // 使用固定装备
                string _equipId = CustomVars.Instance.NEW_PLAYER_EQUIP[i - 1];
                SetBodyEquip((EquipType)i, new EquipData(_equipId));
            }
            else
            {
                // With both guide flags present, each slot is rolled from its weighted table and
                // then persisted through SetBodyEquip's default needSave.
                string _equipId = GetRandomInitEquip(i - 1);
                SetBodyEquip((EquipType)i, new EquipData(_equipId));
            }
        }

        // 给全局触发管理器添加玩家身上武器触发效果
        GameUtils.GetModule<TriggerManager>().SetCurTriggers(m_playerEquipDic);
    }

    /// <summary>
    /// 初始化皮肤字典
    /// </summary>
    public void InitEquipSkins()
    {
        // Builds the lookup that ChangeEquipSkin uses: equip type, then weapon subtype, then
        // configured skin, with non-weapon types stored under WeaponType.None.
        for (int i = 0; i < CustomVars.Instance.EQUIP_SKINS.Length; i++)
        {
            EquipSkin _skin = CustomVars.Instance.EQUIP_SKINS[i];

            Dictionary<WeaponType, EquipSkin> _weaponSkins;
            // Creates the inner dictionary the first time a main type appears, so later skins of
            // that type share it.
            if (!m_equipSkins.TryGetValue(_skin.MainType, out _weaponSkins))
            {
                _weaponSkins = new Dictionary<WeaponType, EquipSkin>();
                m_equipSkins.AddOrSet(_skin.MainType, _weaponSkins);
            }
            if (_skin.MainType == EquipType.Weapon)
            {
                // For weapons the first skin configured for a subtype wins; later duplicates of
                // that subtype are ignored.
                if (!_weaponSkins.ContainsKey(_skin.SubType))
                    _weaponSkins.AddOrSet(_skin.SubType, _skin);
            }
            else
            {
                // Non-weapon types have no first-wins guard, so a later configured skin of the
                // same main type can take the None entry.
                _weaponSkins.AddOrSet(WeaponType.None, _skin);
            }
        }
    }

    /// <summary>
    /// 设置身上装备，并发消息通知模型更换；初始化玩家时，这时全局触发管理器还未设置（没有初始化），不需要知道玩家身上的装备
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_data"></param>
    private void SetBodyEquip(EquipType _type, EquipData _data, bool needSave = true)
    {
        // 设置当前的装备字典，不需要别处再设置
        m_playerEquipDic.AddOrSet(_type, _data);
        // Loads from the save pass needSave false; every other caller persists the id so the slot
        // survives a reload.
        if (needSave)
            Singleton<SaveManager>.Instance.SaveBodyEquip(_type, _data.Id);

        // The skin bookkeeping below reads type from the csv row, while the equip dictionary above
        // uses _type; m_curSkins lookup uses _type but the first insert below uses the csv type,
        // so the two must agree.
        EquipType _equipType = (EquipType)_data.Data.type;
        WeaponType _weaponType = (WeaponType)_data.Data.sub_type;

        // 初始化装备皮肤
        Dictionary<WeaponType, SkinData> _skinDic;
        SkinData _skin;
        // With no record for this slot yet, the entry is created and the visual is swapped only
        // when the equip defines slot text; without it the entry is marked default and the model
        // keeps its current look.
        if (!m_curSkins.TryGetValue(_type, out _skinDic))
        {
            _skinDic = new Dictionary<WeaponType, SkinData>();
            if (_equipType == EquipType.Weapon)
            {
                // csv没有slot默认使用装备原本的外观，返回null
                if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                {
                    _skin = new SkinData(_data.Id, false);
                    _skinDic.AddOrSet(_weaponType, _skin);
                    ChangeEquipSkin(_data);
                }
                else
                {
                    _skinDic.AddOrSet(_weaponType, new SkinData(_data.Id, true));
                }
            }
            else
            {
                if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                {
                    _skin = new SkinData(_data.Id, false);
                    _skinDic.AddOrSet(WeaponType.None, _skin);
                    ChangeEquipSkin(_data);
                }
                else
                {
                    _skinDic.AddOrSet(WeaponType.None, new SkinData(_data.Id, true));
                }
            }
            m_curSkins.AddOrSet(_equipType, _skinDic);
        }
        else
        {
            // A record exists. Weapons key the entry by subtype and other types by None; the two
            // branches differ only in that key.
            if (_equipType == EquipType.Weapon)
            {
                // This is the first equip of this weapon subtype in the slot; an equip without
                // slot text stores a default entry and calls ChangeEquipSkin with _isDefault true
                // to restore the configured default attachments.
                if (!_skinDic.TryGetValue(_weaponType, out _skin))
                {
                    if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                    {
                        _skin = new SkinData(_data.Id, false);
                        _skinDic.AddOrSet(_weaponType, _skin);
                        ChangeEquipSkin(_data);
                    }
                    else
                    {
                        _skinDic.AddOrSet(_weaponType, new SkinData(_data.Id, true));
                        ChangeEquipSkin(_data, true);
                    }
                }
                //有字典 有数据
                else
                {
                    //如果是默认数据 转为正常数据   
                    if (_skin.IsDefault == true)
                    {
                        // The previous entry was default, so a slotted equip swaps to its
                        // attachments, while an unslotted one only rewrites the record, since the
                        // model already shows defaults.
                        if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                        {
                            _skin = new SkinData(_data.Id, false);
                            _skinDic.AddOrSet(_weaponType, _skin);
                            ChangeEquipSkin(_data);
                        }
                        else
                        {
                            _skinDic.AddOrSet(_weaponType, new SkinData(_data.Id, true));

                        }
                    }
                    else if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                    {
                        // Re-equipping the same id only refreshes the record; the attachments
                        // already on the model are left as they are.
                        if (_skin.SkinID == _data.Id)
                        {
                            _skinDic.AddOrSet(_weaponType, new SkinData(_data.Id, false));
                        }
                        else
                        {
                            _skin = new SkinData(_data.Id, false);
                            _skinDic.AddOrSet(_weaponType, _skin);
                            ChangeEquipSkin(_data);
                        }
                    }
                    else
                    {
                        // Moving from a custom skin to an equip with no slot text records a
                        // default entry and restores the configured default attachments.
                        _skin = new SkinData(_data.Id, true);
                        _skinDic.AddOrSet(_weaponType, _skin);
                        ChangeEquipSkin(_data, true);
                    }
                }
            }
            else
            {
                // Same decisions as the weapon branch above, with every entry keyed by
                // WeaponType.None.
                if (!_skinDic.TryGetValue(WeaponType.None, out _skin))
                {
                    if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                    {
                        _skin = new SkinData(_data.Id, false);
                        _skinDic.AddOrSet(WeaponType.None, _skin);
                        ChangeEquipSkin(_data);
                    }
                    else
                    {
                        _skinDic.AddOrSet(WeaponType.None, new SkinData(_data.Id, true));
                    }
                }
                else
                {
                    //如果是默认数据 转为正常数据   
                    if (_skin.IsDefault == true)
                    {
                        if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                        {
                            _skin = new SkinData(_data.Id, false);
                            _skinDic.AddOrSet(WeaponType.None, _skin);
                            ChangeEquipSkin(_data);
                        }
                        else
                        {
                            _skinDic.AddOrSet(WeaponType.None, new SkinData(_data.Id, true));
                        }
                    }
                    else if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
                    {
                        if (_skin.SkinID == _data.Id)
                        {
                            _skinDic.AddOrSet(WeaponType.None, new SkinData(_data.Id, false));
                        }
                        else
                        {
                            _skin = new SkinData(_data.Id, false);
                            _skinDic.AddOrSet(WeaponType.None, _skin);
                            ChangeEquipSkin(_data);
                        }
                    }
                    else
                    {
                        // Custom skin replaced by an unslotted piece: the defaults are restored on
                        // the model here as well.
                        _skin = new SkinData(_data.Id, true);
                        _skinDic.AddOrSet(WeaponType.None, _skin);
                        ChangeEquipSkin(_data, true);
                    }
                }
            }

        }
    }

    /// <summary>
    /// 从装备对象中解析装备皮肤，外观为slotname/attachment|slotname/attachment
    /// </summary>
    /// <returns>The equip skin.</returns>
    /// <param name="_data">Data.</param>
    private SlotData[] GetEquipSkin(EquipData _data)
    {

        // SetBodyEquip takes the non-default path of ChangeEquipSkin only when this field is
        // non-empty, so the null result only reaches the default branch, which never reads it.
        if (GameUtils.CsvFieldNotEmpty(_data.Data.slot))
        {
            string[] _strArr = _data.Data.slot.Split(new char[1] { '|' });
            SlotData[] _slts = new SlotData[_strArr.Length];
            for (int i = 0; i < _strArr.Length; i++)
            {
                // Example: "a/b|c/d" gives two SlotData built from {"a","b"} and {"c","d"}, in the
                // order written.
                _slts[i] = new SlotData(_strArr[i].Split(new char[1] { '/' }));
            }
            return _slts;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 根据装备数据改变皮肤
    /// </summary>
    /// <param name="_data"></param>
    private void ChangeEquipSkin(EquipData _data, bool _isDefault = false)
    {
        SlotData[] _newSlots = GetEquipSkin(_data);

        EquipType _equipType = (EquipType)_data.Data.type;
        Dictionary<WeaponType, EquipSkin> _skinDic;
        EquipSkin _curSkin;
        // Nothing happens if no skin is configured for this type or weapon subtype, so an equip
        // with slot text but no EquipSkin entry changes no visuals.
        if (m_equipSkins.TryGetValue(_equipType, out _skinDic))
        {
            if (_equipType == EquipType.Weapon)
            {
                if (_skinDic.TryGetValue((WeaponType)_data.Data.sub_type, out _curSkin))
                {
                    // Walks the configured slots and pairs them by index with the parsed pieces,
                    // so the slot text must list at least as many pieces as the EquipSkin has
                    // slots, in the same order.
                    for (int i = 0; i < _curSkin.Slot.Length; i++)
                    {
                        if (_isDefault)
                        {
                            // The default restore passes the configured DefaultSkin as the new
                            // attachment; the last flag is true only when the weapon sub_type
                            // equals 1.
                            SpineTool.Instance.ChangeEquipSkin(_curSkin.Slot[i].DefaultSkin, _curSkin.Slot[i].SlotName, _curSkin.Slot[i].Attachment, _data.Data.sub_type == 1);
                        }
                        else
                        {
                            SpineTool.Instance.ChangeEquipSkin(_newSlots[i].Attachment, _curSkin.Slot[i].SlotName,_curSkin.Slot[i].Attachment, _data.Data.sub_type == 1);
                        }
                    }
                }
            }
            else
            {
                if (_skinDic.TryGetValue(WeaponType.None, out _curSkin))
                {
                    for (int i = 0; i < _curSkin.Slot.Length; i++)
                    {
                        if (_isDefault)
                        {
                            // Non-weapon swaps always pass false for the final flag.
                            SpineTool.Instance.ChangeEquipSkin(_curSkin.Slot[i].DefaultSkin, _curSkin.Slot[i].SlotName, _curSkin.Slot[i].Attachment, false);
                        }
                        else
                        {
                            SpineTool.Instance.ChangeEquipSkin(_newSlots[i].Attachment, _curSkin.Slot[i].SlotName, _curSkin.Slot[i].Attachment, false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获得身上装备的特殊属性：免疫、额外属性和陷阱免疫
    /// </summary>
    public void GetEquipSpecialAttr(BattleObject _obj)
    {
        // Collects the distinct buff ids that any worn piece is immune to; they are folded into a
        // bit mask at the end.
        List<int> _resultList = new List<int>();
        foreach (var pair in m_playerEquipDic)
        {
            // Extra props come only from non-weapon pieces, and only when the piece's
            // ExtraPropType equals the worn weapon's sub_type, so a weapon entry must be worn.
            if (pair.Value.Data.type != (int)EquipType.Weapon)
            {
                if (pair.Value.ExtraProps != null)
                {
                    if (pair.Value.ExtraProps.Count > 0)
                    {
                        //如果装备属性类型和武器匹配
                        if (m_playerEquipDic[EquipType.Weapon].Data.sub_type == (int)pair.Value.ExtraPropType)
                        {
                            //计算装备额外属性加成
                            for (int i = 0; i < pair.Value.ExtraProps.Count; i++)
                            {
                                // Each matching extra prop is passed to AddProp with its type and
                                // value exactly as stored on the piece.
                                _obj.AddProp((PropType)pair.Value.ExtraProps[i].PropType, pair.Value.ExtraProps[i].PropValue);
                            }
                        }
                    }
                }
            }
            // 从装备身上检索效果id
            if (pair.Value.BuffImmuneList != null)
            {
                if (pair.Value.BuffImmuneList.Count > 0)
                {
                    for (int i = 0; i < pair.Value.BuffImmuneList.Count; i++)
                    {
                        // Duplicates across pieces are dropped, so each id sets its bit once.
                        if (!_resultList.Contains(pair.Value.BuffImmuneList[i]))
                            _resultList.Add(pair.Value.BuffImmuneList[i]);
                    }
                }
            }
            // 装备是否陷阱免疫
            if (!_obj.trapImmune)
            {
                // Trap immunity is only ever switched on here; once it is true, the csv lookup is
                // skipped and this method never clears it.
                if (equip.getline(pair.Value.Id).trap_immune == 1)
                {
                    _obj.trapImmune = true;
                }
            }
        }
        // The mask is rebuilt from zero on each call, so immunities of removed pieces disappear;
        // e.g. ids 2 and 5 give 1<<2 | 1<<5 = 4 | 32 = 36.
        _obj.immueSign = 0;
        if (_resultList.Count > 0)
        {
            for (int j = 0; j < _resultList.Count; j++)
            {
                _obj.immueSign |= (BuffSignType)(1 << _resultList[j]);
            }
        }
    }

    /// <summary>
    /// 直接替换单个装备
    /// </summary>
    /// <param name="_equip">装备数据</param>
    /// <param name="_needDrop">单个装备改变是否需要把装备丢在原地</param>
    public void ChangeSingleEquip(EquipData _equip, bool _needDrop = true)
    {
        // The target slot is the csv type of the new piece, so the caller cannot choose the slot.
        EquipType _type = (EquipType)_equip.Data.type;
        // 每个类型都有装备，直接替换
        EquipData _curEquip;
        if (m_playerEquipDic.TryGetValue(_type, out _curEquip))
        {
            // Re-equipping the same id does nothing: no drop, no trigger change, no save and no
            // refresh.
            if (_curEquip.Id == _equip.Id)
                return;
            // The old piece is dropped as a single item at the hero's current position.
            if (_needDrop)
            {
                //丢弃原装备
                ItemCollect.DoDrop(new DropInfo(_curEquip.Data.id, 1), GameUtils.Hero.transform.position, true);
            }
            // The trigger type for the new piece comes from the old piece's effect when it has
            // one, otherwise Wearing.
            if (_curEquip.Effect != null)
            {
                GameUtils.GetModule<TriggerManager>().ChangeOrAddTrigger(_equip, (TriggerType)_curEquip.Effect.trigger_type);
            }
            else
            {
                // 影响了装备的触发时设置的类型
                GameUtils.GetModule<TriggerManager>().ChangeOrAddTrigger(_equip, TriggerType.Wearing);
            }
            SetBodyEquip(_type, _equip);

        }
        else
        {
            // A slot with no worn piece yet always uses the Wearing trigger.
            GameUtils.GetModule<TriggerManager>().ChangeOrAddTrigger(_equip, TriggerType.Wearing);
            SetBodyEquip(_type, _equip);
        }
        
        // After either path the hero's props are recalculated, its main state machine gets a Stand
        // event and the battle UI redraws skill icons, so this needs a live hero and battle UI.
        GameUtils.Hero.RefreshProps();
        GameUtils.SendPlayerFsmEvent("Stand", "main");
        GameUtils.BattleUi.RefreshSkillIcon();
    }

    /// <summary>
    /// 刷新初始装备，每种类型根据随机表重新随机
    /// </summary>
    public void RefreshInitEquips()
    {
        for (int i = 1; i <= CustomVars.Instance.INITIAL_EQUIPS.Length; i++)
        {
            // Slot i uses table index i - 1, but the csv type of the rolled equip decides the
            // actual slot; needDrop false keeps the old pieces from being left on the ground.
            ChangeSingleEquip(new EquipData(GetRandomInitEquip(i - 1), true, false, false), false);
        }
    }

    /// <summary>
    /// 每种装备类型，根据随机数表，获得装备id
    /// </summary>
    /// <param name="_type">id减一作为下标</param>
    /// <returns></returns>
    private string GetRandomInitEquip(int _type)
    {
        // Weights are copied in table order so the index returned by CalcGroupWeight maps straight
        // back to Equips.
        List<int> _weightList = new List<int>();
        InitEquip _curInitData = CustomVars.Instance.INITIAL_EQUIPS[_type];
        for (int i = 0; i < _curInitData.Equips.Length; i++)
        {
            _weightList.Add(_curInitData.Equips[i].Weight);
        }
        int _resultIndex = GameUtils.CalcGroupWeight(_weightList);
        return _curInitData.Equips[_resultIndex].EquipId + "";
    }

    /// <summary>
    /// 已装备则返回true
    /// </summary>
    /// <param name="_equipId"></param>
    /// <returns></returns>
    public bool IsEquipped(int _equipId)
    {
        // Matches on the csv id of each worn piece; returns false when nothing is worn.
        foreach (var pair in m_playerEquipDic)
        {
            if (pair.Value.Data.id == _equipId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 获得武器类型命名的动画名字
    /// </summary>
    /// <param name="_animName"></param>
    /// <returns></returns>
    public string GetWpnTypeAnim(Role _role, string _animName)
    {
        // Only players get typed animations; any other role keeps the name it passed.
        if (!(_role is Player))
            return _animName;
        // A name that already holds '@' is treated as typed and returned untouched, so suffixes
        // are never doubled.
        if (_animName.Contains("@"))
            return _animName;
        // Example: "attack" with a worn bow becomes "attack@bow", which is returned only if the
        // avatar has that clip; otherwise "attack" is returned.
        string _typeAnimName = string.Format("{0}{1}", _animName, GetWpnTypeAnimSuffix((WeaponType)m_playerEquipDic[EquipType.Weapon].Data.sub_type));
        if (GameUtils.Hero.avatar.AnimationExist(_typeAnimName))
        {
            return _typeAnimName;
        }
        else
        {
            return _animName;
        }
    }

    /// <summary>
    /// 返回武器类型*动画名字中的english命名方式, 如idle@dagger
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    private string GetWpnTypeAnimSuffix(WeaponType _type)
    {
        // Only Dagger and Bow have suffixes; swords, None and any other type, Hammer included,
        // share the base animation.
        switch (_type)
        {
            case WeaponType.None:
                return "";
            case WeaponType.OneHandSword:
                return "";
            case WeaponType.TwoHandSword:
                return "";
            case WeaponType.Dagger:
                return "@dagger";
            case WeaponType.Bow:
                return "@bow";
            default:
                return "";
        }
    }

    /// <summary>
    /// 武器类型字符串
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public string GetWpnTypeTxt(WeaponType _type)
    {
        switch (_type)
        {
            case WeaponType.None:
                return "无";
            case WeaponType.OneHandSword:
                return "单手剑";
            case WeaponType.TwoHandSword:
                return "双手剑";
            case WeaponType.Dagger:
                return "匕首";
            case WeaponType.Hammer:
                return "锤";
            case WeaponType.Bow:
                return "弓箭";
            default:
                return "无";
        }
    }

    /// <summary>
    /// 装备类型中文字符串
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public string GetEquipTypeTxt(EquipType _type)
    {
        // Any type without a case is labelled as accessories.
        switch (_type)
        {
            case EquipType.Weapon:
                return "武器";
            case EquipType.Armor:
                return "护甲";
            case EquipType.Accessories:
                return "饰品";
            default:
                return "饰品";
        }
    }

    /// <summary>
    /// 属性文本
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_value"></param>
    /// <param name="_change"></param>
    /// <returns></returns>
    public string GetPropTxt(PropType _type, float _value, float _change = 0)
    {
        // An unlisted type yields an empty string, and no change text is appended for it either.
        string _txt = string.Empty;
        switch (_type)
        {
            case PropType.atk:
                // Flat props print the value as given; zero or negative values get no '+', and
                // negatives keep their own minus sign.
                _txt = string.Format("<color=#D0D41F>攻击:</color> {0} {1}", GetSymbol(_value), _value);
                break;
            case PropType.def:
                _txt = string.Format("<color=#D0D41F>防御:</color> {0} {1}", GetSymbol(_value), _value);
                break;
            case PropType.hp:
                _txt = string.Format("<color=#D0D41F>生命:</color> {0} {1}", GetSymbol(_value), _value);
                break;
            case PropType.crtv:
                // Ratio props are stored as fractions and shown multiplied by 100, e.g. crtr 0.15
                // shows "+ 15%".
                _txt = string.Format("<color=#D0D41F>暴伤:</color> {0} {1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.crtr:
                _txt = string.Format("<color=#D0D41F>暴击:</color> {0} {1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.aspd:
                _txt = string.Format("<color=#D0D41F>攻速:</color> {0} {1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.mspd:
                _txt = string.Format("<color=#D0D41F>移速:</color> {0} {1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.skill_CD:
                _txt = string.Format("<color=#D0D41F>冷却:</color> {0} {1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.buff_dur:
                _txt = string.Format("<color=#D0D41F>持续:</color> {0} {1}%", GetSymbol(_value), _value * 100);
                break;
            default:
                break;
        }

        // A zero change adds nothing; otherwise the change is appended in green when positive and
        // in red when not.
        if (_change != 0)
        {
            switch (_type)
            {
                case PropType.hp:
                case PropType.atk:
                case PropType.def:
                    _txt = string.Format("{0} <color=#{1}>({2}{3})</color>", _txt, GetColor(_change), GetSymbol(_change), _change);
                    break;
                case PropType.aspd:
                case PropType.mspd:
                case PropType.crtv:
                case PropType.crtr:
                case PropType.skill_CD:
                case PropType.buff_dur:
                    // The F format fixes two decimals, e.g. an aspd change of -0.05 shows
                    // "(-5.00%)" in red.
                    _txt = string.Format("{0} <color=#{1}>({2}{3:F}%)</color>", _txt, GetColor(_change), GetSymbol(_change), _change * 100);
                    break;
                default:
                    break;
            }
        }
        return _txt;
    }

    /// <summary>
    /// 属性文本
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_value"></param>
    /// <returns></returns>
    public string GetPropTxtNoColor(PropType _type, float _value)
    {
        // Same labels and scaling as GetPropTxt, but without colour tags, spacing or change text.
        string _txt = string.Empty;
        switch (_type)
        {
            case PropType.atk:
                _txt = string.Format("攻击{0}{1}", GetSymbol(_value), _value);
                break;
            case PropType.def:
                _txt = string.Format("防御{0}{1}", GetSymbol(_value), _value);
                break;
            case PropType.hp:
                _txt = string.Format("生命{0}{1}", GetSymbol(_value), _value);
                break;
            case PropType.crtv:
                _txt = string.Format("暴伤{0}{1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.crtr:
                _txt = string.Format("暴击{0}{1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.aspd:
                _txt = string.Format("攻速{0}{1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.mspd:
                _txt = string.Format("移速{0}{1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.skill_CD:
                _txt = string.Format("冷却{0}{1}%", GetSymbol(_value), _value * 100);
                break;
            case PropType.buff_dur:
                _txt = string.Format("持续{0}{1}%", GetSymbol(_value), _value * 100);
                break;
            default:
                break;
        }
        return _txt;
    }

    private string GetColor(float val)
    {
        if (val > 0)
            return "00ff00";
        else
            return "ff0000";
    }

    /// <summary>
    /// Only positive values get '+'; zero gets nothing, and negatives rely on their own formatted
    /// minus sign.
    /// </summary>
    private string GetSymbol(float val)
    {
        if (val > 0)
            return "+";
        else
            return string.Empty;
    }
}
