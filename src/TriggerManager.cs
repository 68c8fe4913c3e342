/*
 * Runs equipment trigger effects. Each TriggerType holds at most one TriggerData, built from the
 * effects of worn equipment. Gameplay code reports events through TriggerAnalyze, which decides
 * whether that type fires, starts its cooldown and applies the effect. A per-frame subscription
 * created in Init counts cooldowns down, and when one runs out it undoes ExtraDamage and
 * LowerDamage. UnInit disposes that subscription and resets the event counters.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class TriggerData
{
    /// <summary>
    /// Cooldown in seconds, since countDown is reduced by Time.deltaTime.
    /// </summary>
    public float CD;
    /// <summary>
    /// Parsed from the '|'-separated trigger_args. Its meaning depends on the trigger type: chance,
    /// count, skill ids or chest type.
    /// </summary>
    public List<float> Condition;
    public TriggerEffectType Effect;
    public string EffectAgr;
    /// <summary>
    /// While true, TriggerAnalyze ignores this type until the countdown reaches 0.
    /// </summary>
    public bool Triggered;
    public float countDown;
}

public class TriggerManager : GameModule
{
    /// <summary>
    /// Owns the per-frame countdown subscription.
    /// </summary>
    private CompositeDisposable disposable;
    private int m_totalKillCount;
    private int m_totalHurtCount;
    private int m_lastSkillId;
    private int m_curSkillLevel;
    /// <summary>
    /// Condition[0] of the LowHP trigger, copied when that trigger is built.
    /// </summary>
    private float m_lowHp;

    private Dictionary<TriggerType, TriggerData> m_curTriggers = new Dictionary<TriggerType, TriggerData>();

    /// <summary>
    /// Extra damage bonus for each buff flag set by an ExtraDamage trigger. It is cleared when that
    /// trigger's cooldown ends.
    /// </summary>
    public Dictionary<BuffSignType, int> ExtraDamageDic = new Dictionary<BuffSignType, int>();

    public void Init()
    {
        disposable = new CompositeDisposable();
        m_totalKillCount = 0;
        m_totalHurtCount = 0;
        m_lastSkillId = 0;
        // The countdown subscription is only created when triggers exist at this point. Triggers
        // set later still tick, because each frame re-reads m_curTriggers.
        if (m_curTriggers.Count > 0)
        {
            AddTimer();
        }
    }

    public void UnInit()
    {
        if (disposable != null)
        {
            // Clear disposes the subscription but keeps the container. Init replaces it anyway.
            disposable.Clear();
        }
        m_totalKillCount = 0;
        m_totalHurtCount = 0;
        m_lastSkillId = 0;
    }

    private void AddTimer()
    {
        Observable.EveryUpdate().Subscribe(l =>
        {
            using (var enumator = m_curTriggers.GetEnumerator())
            {
                // Changing fields of the TriggerData objects does not modify the dictionary, so
                // enumeration stays valid.
                while (enumator.MoveNext())
                {
                    if (enumator.Current.Value.Triggered == false)
                        continue;

                    // Only fired triggers count down. With CD 5, one fires again after roughly
                    // five seconds of frames.
                    enumator.Current.Value.countDown -= Time.deltaTime;
                    if (enumator.Current.Value.countDown <= 0f)
                    {
                        enumator.Current.Value.Triggered = false;

                        // 结束效果
                        if (enumator.Current.Value.Effect == TriggerEffectType.ExtraDamage)
                        {
                            BattleObject player = GameUtils.HeroObj;
                            // x &= ~x always yields 0, so this clears every extra-damage flag, not
                            // only this trigger's.
                            player.extraDamageSign &= ~player.extraDamageSign;
                            ExtraDamageDic.Clear();
                        }

                        if (enumator.Current.Value.Effect == TriggerEffectType.LowerDamage)
                        {
                            // Subtracts exactly the amount OnTriggerEffect added for LowerDamage.
                            GameUtils.HeroObj.AddProp(PropType.damage_derate, -float.Parse(enumator.Current.Value.EffectAgr, System.Globalization.CultureInfo.InvariantCulture));
                        }

                        // 调试信息
                        if (GameManager.Instance.isDebug)
                        {
                            debug.log(GetTriggerTxt(enumator.Current.Key) + "结束", 0);
                        }
                    }
                }
            }
        }).AddTo(disposable);
    }

    /// <summary>
    /// Rebuilds from scratch, skipping slots whose equip has an empty Id. Two equips with the same
    /// trigger type leave only the one enumerated last.
    /// </summary>
    public void SetCurTriggers(Dictionary<EquipType, EquipData> _playerEquipDic)
    {
        m_curTriggers.Clear();

        using (var enumator = _playerEquipDic.GetEnumerator())
        {
            while (enumator.MoveNext())
            {
                if (!string.IsNullOrEmpty(enumator.Current.Value.Id))
                {
                    InitSingleTrigger(enumator.Current.Value);
                }
            }
        }
    }

    /// <summary>
    /// Passing Wearing, which is the default, skips removal. A previous Wearing trigger is then
    /// only replaced if the new equip also maps to Wearing.
    /// </summary>
    public void ChangeOrAddTrigger(EquipData _data, TriggerType _lastTrigger = TriggerType.Wearing)
    {
        if (_lastTrigger != TriggerType.Wearing)
        {
            m_curTriggers.Remove(_lastTrigger);
        }
        InitSingleTrigger(_data);
    }

    private void InitSingleTrigger(EquipData _data)
    {
        // An equip without an effect adds nothing.
        if (_data.Effect != null)
        {
            TriggerData trigger = new TriggerData();
            trigger.CD = _data.Effect.cd;
            // "0.1|0.2|0.3" becomes Condition [0.1, 0.2, 0.3].
            var args = _data.Effect.trigger_args.Split('|');
            trigger.Condition = new List<float>();
            for (int i = 0; i < args.Length; i++)
            {
                trigger.Condition.Add(float.Parse(args[i], System.Globalization.CultureInfo.InvariantCulture));
            }
            trigger.Effect = (TriggerEffectType)_data.Effect.effect_type;
            trigger.EffectAgr = _data.Effect.effect_args;
            trigger.Triggered = false;
            m_curTriggers.AddOrSet((TriggerType)_data.Effect.trigger_type, trigger);
            if (_data.Effect.trigger_type == (int)TriggerType.LowHP)
            {
                m_lowHp = trigger.Condition[0];
            }
        }
    }

    /// <summary>
    /// Does nothing for a type with no trigger or with a cooldown running. Counting types therefore
    /// don't count events that happen during a cooldown.
    /// </summary>
    public void TriggerAnalyze(TriggerType _type, object _target = null, object _otherArg = null)
    {
        if (!m_curTriggers.ContainsKey(_type))
            return;

        if (m_curTriggers[_type].Triggered)
            return;

        // 计算概率
        bool isTrigger = false;
        switch (_type)
        {
            case TriggerType.Attack:
                // Condition holds one chance per skill level and is indexed by CurSkillLevel. A
                // value of 0.25 fires on about a quarter of calls.
                if (UnityEngine.Random.Range(0, 1f) <= m_curTriggers[_type].Condition[m_curSkillLevel]/*自身普攻命中计算概率*/)
                {
                    isTrigger = true;
                }
                break;
            case TriggerType.SkillAttack:
                // Fires when the previous skill is listed in Condition and the current one is in
                // GlobalConfig.AttackIDs. _otherArg must be a boxed int.
                if (m_curTriggers[_type].Condition.Contains(m_lastSkillId) && GameUtils.IsVariableInArray(GlobalConfig.AttackIDs, (int)_otherArg))
                {
                    isTrigger = true;
                }
                // 记录上次技能
                m_lastSkillId = (int)_otherArg;
                break;
            case TriggerType.EnemyNum:
                m_totalKillCount++;
                // Fires on every Condition[0]th counted kill. With 5, it fires on the fifth and
                // the count restarts at 0.
                if (m_totalKillCount >= m_curTriggers[_type].Condition[0])
                {
                    isTrigger = true;
                    m_totalKillCount = 0;
                }
                break;
            case TriggerType.Attacked:
                if (UnityEngine.Random.Range(0, 1f) <= m_curTriggers[_type].Condition[0]/*主角被攻击时概率触发*/)
                {
                    isTrigger = true;
                }
                break;
            case TriggerType.Hurt:
                m_totalHurtCount++;
                if (m_totalHurtCount >= m_curTriggers[_type].Condition[0])
                {
                    isTrigger = true;
                    m_totalHurtCount = 0;
                }
                break;
            case TriggerType.Loot:
                // _target must be a Chest; its type is compared with Condition[0].
                Chest chest = (Chest)_target;
                if (chest.GetType() == (int)m_curTriggers[_type].Condition[0])
                {
                    isTrigger = true;
                }
                break;
            case TriggerType.RunAttack:
            case TriggerType.JumpAttack:
            case TriggerType.LowHP:
            case TriggerType.Wearing:
            case TriggerType.Dead:
            case TriggerType.Coin:
                isTrigger = true;
                break;
        }

        // 效果
        if (isTrigger)
        {
            // The cooldown starts before the effect runs, so the effect cannot re-enter this
            // trigger.
            m_curTriggers[_type].countDown = m_curTriggers[_type].CD;
            m_curTriggers[_type].Triggered = true;
            OnTriggerEffect(m_curTriggers[_type], _target);

            // 调试信息
            if (GameManager.Instance.isDebug)
            {
                debug.log(GetTriggerTxt(_type), 0);
            }
        }
    }

    private void OnTriggerEffect(TriggerData _data, object _target = null)
    {
        switch (_data.Effect)
        {
            case TriggerEffectType.TargetBuff:
                // TargetBuff, TargetSkill and DropItem require _target to be a BattleObject.
                BattleObject targetBuff = (BattleObject)_target;
                targetBuff.AddBuff(int.Parse(_data.EffectAgr));
                break;
            case TriggerEffectType.TargetSkill:
                BattleObject targetSkill = (BattleObject)_target;
                PlayerSkill.CastTriggerSkill(_data.EffectAgr, targetSkill);
                break;
            case TriggerEffectType.DropItem:
                BattleObject targetDown = (BattleObject)_target;
                string[] dropArr = _data.EffectAgr.Split('|');
                // The argument is "id|min|max". Integer Random.Range excludes its upper bound, so
                // the +1 makes max reachable: "10|1|3" drops 1 to 3 of item 10.
                ItemCollect.DoDrop(new DropInfo(int.Parse(dropArr[0]), UnityEngine.Random.Range(int.Parse(dropArr[1]), int.Parse(dropArr[2]) + 1)), targetDown.transform.position);
                break;
            case TriggerEffectType.GetBuff:
                GameUtils.HeroObj.AddBuff(int.Parse(_data.EffectAgr));
                break;
            case TriggerEffectType.ExtraDamage:
                string[] buffArr = _data.EffectAgr.Split('|');
                for (int i = 0; i < buffArr.Length; i++)
                {
                    // Each '|' entry is "index/bonus", and the index becomes the bit flag 1 <<
                    // index. "2/30" sets flag 4 with bonus 30.
                    string[] signAndBonus = buffArr[i].Split('/');
                    BuffSignType buffSignType = (BuffSignType)(1 << int.Parse(signAndBonus[0]));
                    GameUtils.HeroObj.extraDamageSign |= buffSignType;
                    ExtraDamageDic.AddOrSet(buffSignType, int.Parse(signAndBonus[1]));
                }
                break;
            case TriggerEffectType.LowerDamage:
                GameUtils.HeroObj.AddProp(PropType.damage_derate, float.Parse(_data.EffectAgr, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case TriggerEffectType.SummonChest:
                Chest chest = AssetBundleMgr.LoadAssetBundleObj<Chest>("sceneitem", "baoxiang");
                // The chest is parented to the scene's BonusChestPoint and placed at its origin.
                chest.transform.SetParent(GameUtils.Scene.transform.Find("BonusChestPoint"));
                chest.transform.localPosition = Vector3.zero;
                chest.SetChestData(ChestType.Bonus, int.Parse(_data.EffectAgr));
                break;
            case TriggerEffectType.Revive:
                // DontRequireReceiver means no error is raised when nothing handles
                // OnPlayerRelive.
                vp_TargetEvent<float>.Send(GameUtils.Hero, "OnPlayerRelive", float.Parse(_data.EffectAgr, System.Globalization.CultureInfo.InvariantCulture), vp_TargetEventOptions.DontRequireReceiver);
                break;
        }
    }

    /// <summary>
    /// Indexes the Attack trigger's Condition list, so it must stay below that list's length.
    /// </summary>
    public int CurSkillLevel
    {
        get { return m_curSkillLevel; }
        set { m_curSkillLevel = value; }
    }

    public float LowHp { get { return m_lowHp; } private set { m_lowHp = value; } }

    public bool IfTriggerExist(TriggerType _type)
    {
        return m_curTriggers.ContainsKey(_type);
    }

    public Dictionary<TriggerType, TriggerData> GetCurTriggers()
    {
        return m_curTriggers;
    }

    /// <summary>
    /// Debug label text used only in log lines. Any unlisted type gets the fallback label.
    /// </summary>
    private string GetTriggerTxt(TriggerType _type)
    {
        switch (_type)
        {
            case TriggerType.Attack:
                return "普通攻击概率触发";
            case TriggerType.SkillAttack:
                return "指定技能后普攻触发";
            case TriggerType.RunAttack:
                return "跑动中普攻触发";
            case TriggerType.EnemyNum:
                return "击败指定数量敌人触发";
            case TriggerType.JumpAttack:
                return "跳跃攻击触发";
            case TriggerType.Attacked:
                return "被攻击概率触发";
            case TriggerType.Hurt:
                return "受到伤害固定次数触发";
            case TriggerType.LowHP:
                return "hp低于百分比后触发";
            case TriggerType.Wearing:
                return "佩戴触发";
            case TriggerType.Loot:
                return "开启宝箱触发";
            case TriggerType.Dead:
                return "主角死亡触发";
            case TriggerType.Coin:
                return "拾取金币触发";
            default:
                return "无";
        }
    }
}
