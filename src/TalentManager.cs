/*
 * Builds the talent trees from the talent table, applies the effects of talents the player has
 * already levelled, and answers effect queries from other systems. OnModuleInit first captures the
 * player's base properties. It then walks the table rows, grouping consecutive rows with the same
 * talentId into one TalentData, where each row is one level. It flushes each group into m_talents,
 * linking it under its prerequisite. Levelled talents go through SetTalentEffect, which records
 * the level's arguments in m_ownedEffects and applies property or item changes. GetTalentData
 * reads those recorded arguments back, converted to the caller's type.
 */
using System;
using System.Collections.Generic;
using UniRx;
using CSV;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine;

public class TalentManager : GameModule
{
    public class TalentData
    {
        public struct MaterialInfo
        {
            public int Id;
            public int Num;
        }

        public int TalentId;
        public TalentType SelfType;
        public int PreTalentId;
        public bool Activated;
        public int Level;
        public int LevelLimt;
        public talent.line Data;

        /// <summary>
        /// Talents that list this one as their prerequisite. It stays null until the first such
        /// talent is added.
        /// </summary>
        public List<TalentData> UnlockTalents;

        /// <summary>
        /// The three per-level dictionaries are keyed by level, starting at 1 and running up to
        /// LevelLimt.
        /// </summary>
        public Dictionary<int, string> LevelUpDesc;
        public Dictionary<int, string> LevelArgs;
        public Dictionary<int, List<MaterialInfo>> LevelMaterials;

        public TalentData() { }

        public TalentData(talent.line _talentData, Dictionary<TalentType, Dictionary<int, TalentData>> _talents)
        {
            TalentId = _talentData.talentId;
            Level = Singleton<SaveManager>.Instance.GetTalent(TalentId);    // SaveManager初始化比该模块早
            // The prerequisite lookup only runs when preTalent is non-zero and Level is 0. In that
            // case the prerequisite must already have been flushed into _talents, so it has to
            // come earlier in the table, or the indexer throws.
            Activated = (_talentData.preTalent == 0 || Level > 0 || _talents[(TalentType)_talentData.type][_talentData.preTalent].Level > 0);
            Data = _talentData;
            SelfType = (TalentType)_talentData.type;
            PreTalentId = _talentData.preTalent;
            LevelUpDesc = new Dictionary<int, string>();
            LevelArgs = new Dictionary<int, string>();
            LevelMaterials = new Dictionary<int, List<MaterialInfo>>();
        }
    }

    /// <summary>
    /// Organised by talent type, then by talentId.
    /// </summary>
    private Dictionary<TalentType, Dictionary<int, TalentData>> m_talents = new Dictionary<TalentType, Dictionary<int, TalentData>>();
    /// <summary>
    /// Maps each effect type to effect_arg and then to that talent's argument string at its current
    /// level.
    /// </summary>
    public Dictionary<TalentEffectType, Dictionary<string, string>> m_ownedEffects = new Dictionary<TalentEffectType, Dictionary<string, string>>();
    private float[] m_initPlayerProps;       // 玩家初始属性
    private float[] m_playerProps;           // 主角属性（增加了天赋效果
    /// <summary>
    /// Maps a single skill id to the MultipleSkill argument of the talent that covers it.
    /// </summary>
    private Dictionary<string, string> m_multiSkillDic = new Dictionary<string, string>();

    public Dictionary<TalentType, Dictionary<int, TalentData>> Talents { get { return m_talents; } set { m_talents = value;} }
    public Dictionary<TalentEffectType, Dictionary<string, string>> OwnedEffects { get { return m_ownedEffects; } set { m_ownedEffects = value; }}
    public float[] PlayerProps { get { return m_playerProps; } set { m_playerProps = value; } }

    public override void OnModuleInit(GameManager mgr)
    {
        GetPlayerInitProps();

        talent.line talentData;
        // A placeholder that is never stored, because the first row has preID 0 and skips the
        // flush.
        TalentData data = new TalentData();
        int preID = 0;
        int count = 0;
        using (var enumator = talent.Instance().Datadic.GetEnumerator())
        {
            while (enumator.MoveNext())
            {
                talentData = talent.getline(enumator.Current.Key);

                // Grouping relies on all rows of one talent being adjacent in enumeration order. A
                // talentId that appears again later starts a new TalentData, which replaces the
                // earlier one under AddOrSet.
                if (preID != talentData.talentId)
                {
                    if (preID != 0)
                    {
                        AddDataIntoDic(data);
                    }
                    preID = talentData.talentId;

                    if (!m_talents.ContainsKey((TalentType)talentData.type))
                        m_talents.AddOrSet((TalentType)talentData.type, new Dictionary<int, TalentData>());

                    data = new TalentData(talentData, m_talents);
                }

                // Each row raises the level cap by one and fills that level's entries. Three rows
                // for one talent give LevelLimt 3 with keys 1, 2 and 3.
                data.LevelLimt++;
                data.LevelUpDesc.AddOrSet(data.LevelLimt, talentData.levelUpDesc);
                data.LevelArgs.AddOrSet(data.LevelLimt, talentData.level_args);
                List<TalentData.MaterialInfo> levelMaterials = new List<TalentData.MaterialInfo>();
                TalentData.MaterialInfo material;
                material = new TalentData.MaterialInfo();

                // The material text is "id_num" pairs joined by '|'. For example, "2001_5|2002_1"
                // yields {2001, 5} and {2002, 1}.
                var entries = talentData.material.Split('|');
                for (int i = 0; i < entries.Length; i++)
                {
                    var idAndNum = entries[i].Split('_');
                    // material is a struct, so each Add stores a copy and reusing it is fine.
                    material.Id = int.Parse(idAndNum[0]);
                    material.Num = int.Parse(idAndNum[1]);
                    levelMaterials.Add(material);
                }
                data.LevelMaterials.AddOrSet(data.LevelLimt, levelMaterials);
                // The last group is flushed here, because no later row with a new id will trigger
                // the flush at the top.
                if (++count >= talent.Instance().Datadic.Count)
                {
                    AddDataIntoDic(data);
                }
            }
        }
    }

    /// <summary>
    /// Reads row "1" of the props table for each PropBasic name and skips values of -1. Each value
    /// is stored at its PropBasic index in an array sized for all PropType members. The copy kept
    /// in m_initPlayerProps is the baseline that Prop effects are added to.
    /// </summary>
    private void GetPlayerInitProps()
    {
        float value = 0;
        m_playerProps = new float[GameUtils.GetEnumCount<PropType>()];
        string[] propNames = Enum.GetNames(typeof(PropBasic));
        for (int i = 0; i < propNames.Length; i++)
        {
            value = props.Instance().getfloatById("1", propNames[i]);
            if (value != -1)
            {
                m_playerProps[(int)System.Enum.Parse(typeof(PropBasic), propNames[i])] = value;
            }
        }
        m_initPlayerProps = new float[m_playerProps.Length];
        Array.Copy(m_playerProps, m_initPlayerProps, m_playerProps.Length);
    }

    /// <summary>
    /// The prerequisite must already be in the same type's dictionary, otherwise the indexer
    /// throws. Effects are applied only for talents the player has levelled.
    /// </summary>
    private void AddDataIntoDic(TalentData _data)
    {
        m_talents[_data.SelfType].AddOrSet(_data.TalentId, _data);
        if (_data.PreTalentId != 0)
        {
            if (m_talents[_data.SelfType][_data.PreTalentId].UnlockTalents == null)
            {
                m_talents[_data.SelfType][_data.PreTalentId].UnlockTalents = new List<TalentData>();
            }
            m_talents[_data.SelfType][_data.PreTalentId].UnlockTalents.Add(_data);
        }

        if (_data.Level > 0)
        {
            SetTalentEffect(_data);
        }
    }

    public void UnInit()
    {
        Debug.Log("TalentManager UnInit");
    }

    /// <summary>
    /// LevelArgs[Level] must exist, so Level has to be between 1 and LevelLimt. Re-calling this
    /// after a level-up overwrites the stored argument for the same effect_arg.
    /// </summary>
    public void SetTalentEffect(TalentData _data)
    {
        string effectArg = _data.Data.effect_arg;
        string level_args = _data.LevelArgs[_data.Level];
        TalentEffectType effectType = (TalentEffectType)_data.Data.effectType;

        if (!m_ownedEffects.ContainsKey(effectType))
            m_ownedEffects.AddOrSet(effectType, new Dictionary<string, string>());
        m_ownedEffects[effectType].AddOrSet(effectArg, level_args);
        AddTalentEffect(effectType, effectArg, level_args);

        // Each key joins skill ids with '_'. Every id gets the key's value, so key "11_12" with
        // value "3" sets entries "11" and "12" to "3". The whole effect dictionary is re-walked on
        // every call.
        if (effectType == TalentEffectType.MultipleSkill)
        {
            using (var enumator = m_ownedEffects[effectType].GetEnumerator())
            {
                while (enumator.MoveNext())
                {
                    var skillIds = enumator.Current.Key.Split('_');
                    for (int i = 0; i < skillIds.Length; i++)
                    {
                        m_multiSkillDic.AddOrSet(skillIds[i], enumator.Current.Value);
                    }
                }
            }
        }
    }

    public void AddTalentEffect(TalentEffectType _type, string _effectArg, string _arg)
    {
        switch (_type)
        {
            case TalentEffectType.Prop:
                // effect_arg must be a PropType name or number, otherwise Enum.Parse throws.
                int propId = (int)Enum.Parse(typeof(PropType), _effectArg);
                // The property is reset to its base before the bonus is added, so a new level
                // replaces the old bonus instead of stacking. With base 100, arg "20" gives 120,
                // and a later "35" gives 135.
                m_playerProps[propId] = m_initPlayerProps[propId];
                // InvariantCulture makes "1.5" parse the same under any system locale.
                m_playerProps[propId] += float.Parse(_arg, System.Globalization.CultureInfo.InvariantCulture);
                if (GameUtils.Hero != null)
                {
                    GameUtils.Hero.RefreshProps();
                }
                break;
            case TalentEffectType.ItemCount:
                var itemEntity = GameUtils.GetModule<ItemManager>().GetOrAddItemEntity(int.Parse(_effectArg));
                // The argument becomes both the stack limit and the current count, which refills
                // the item.
                itemEntity.Data.maxStack = int.Parse(_arg);
                itemEntity.Count = int.Parse(_arg);
                if (GameUtils.BattleUi != null)
                {
                    GameUtils.BattleUi.RefreshBattleItem();
                }
                break;
        }
    }

    /// <summary>
    /// Returns _obj unchanged when the player has no talent of this type or no matching key.
    /// Otherwise it returns the stored string converted by Convert.ChangeType, which throws if the
    /// text doesn't fit T. For the keyed cases _arg1 must be non-null, since its ToString is the
    /// lookup key.
    /// </summary>
    public T GetTalentData<T>(TalentEffectType _type, T _obj, object _arg1 = null, object _arg2 = null)
    {
        Dictionary<string, string> talentDic;
        if(m_ownedEffects.TryGetValue(_type, out talentDic))
        {
            switch (_type)
            {
                case TalentEffectType.SingleSkill:
                case TalentEffectType.Reserve:
                case TalentEffectType.ItemCount:
                case TalentEffectType.ChangeBuff:
                case TalentEffectType.Discount:
                case TalentEffectType.DamageAdd:
                    string talentStr;
                    if (talentDic.TryGetValue(_arg1.ToString(), out talentStr))
                    {
                        _obj = (T)Convert.ChangeType(talentStr, typeof(T));
                        return _obj;
                    }
                    break;
                // Looks up the per-skill map built in SetTalentEffect, not the raw '_'-joined
                // keys.
                case TalentEffectType.MultipleSkill:
                    if (m_multiSkillDic.TryGetValue(_arg1.ToString(), out talentStr))
                    {
                        _obj = (T)Convert.ChangeType(talentStr, typeof(T));
                        return _obj;
                    }
                    break;
                // With _arg2 given as a boxed int, it picks one '_'-separated part. Value "5_10"
                // with _arg2 1 gives "10". An index past the end falls through to the unchanged
                // _obj.
                case TalentEffectType.Drop:
                    if (talentDic.TryGetValue(_arg1.ToString(), out talentStr))
                    {
                        if (_arg2 != null)
                        {
                            string[] arr = talentStr.Split('_');
                            if (arr.Length > (int)_arg2)
                            {
                                _obj = (T)Convert.ChangeType(arr[(int)_arg2], typeof(T));
                                return _obj;
                            }
                        }
                        else
                        {
                            _obj = (T)Convert.ChangeType(talentStr, typeof(T));
                            return _obj;
                        }
                    }
                    break;
                case TalentEffectType.BuffEffect:
                    // _obj must be a buffs.line. It is keyed by the buff's id, and its cur_hp is
                    // overwritten in place, so the caller's object itself changes.
                    if (talentDic.TryGetValue((_obj as buffs.line).id.ToString(), out talentStr))
                    {
                        (_obj as buffs.line).cur_hp = float.Parse(talentStr, System.Globalization.CultureInfo.InvariantCulture);
                        return _obj;
                    }
                    break;
            }
        }
        return _obj;
    }
}
