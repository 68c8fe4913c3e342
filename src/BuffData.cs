/*
 * Turns buff rows from the buffs CSV into stat, HP and action effects on roles. BaseBuffData
 * parses a row into flat and percentage stat changes plus sign and immunity bit masks. BattleBuff,
 * a component on each role, maps buff ids to sustained or interval logic objects, applies immunity
 * and stacking rules, and keeps the union of active signs. Each logic object gets its own
 * BaseBuffData, whose Add and Remove push stat changes through BattleObject.AddProp.
 * BattleBuff.Update drives every logic object each frame, and an object ends when its time runs
 * out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// prop is a chance in thousandths as TryAddBuff reads it, and triggerType is checked by the
/// callers before applying.
/// </summary>
[System.Serializable]
public struct AddBuffInfo
{ 
    public AffectTriggerType triggerType;
    public int id;
    public int prop;
    public TargetType target;
    public AddBuffInfo(AffectTriggerType triggerType, int id, int prop, TargetType target)
    {
        this.triggerType = triggerType;
        this.id = id;
        this.prop = prop;
        this.target = target;
    }
}

#region [buff_data]
/// <summary>
/// 属性类
/// 1保存的属性的原始数据与百分比
/// 2获取角色的属性与百分比
/// </summary>
public class PropPair
{
    /// <summary>
    /// value is a flat amount, and percent a fraction that AddProp adds to the multiplier GetProp
    /// uses.
    /// </summary>
    public PropType type;
    public float value;
    public float percent;

    public PropPair(PropType type, float value, float percent)
    {
        this.type = type;
        this.value = value;
        this.percent = percent;
    }
}
#endregion
#region [Base Buff Data]
/// <summary>
/// Buff definition read from the buffs CSV and cached per id; each holder of the buff gets an
/// instance of its own, so pileRate, value and percent are not shared.
/// </summary>
public class BaseBuffData
{
    public string id;
    public bool isIncrease;
    /// <summary>
    /// Current stack count, kept between 0 and the row's limitPileRate by Add and Replace.
    /// </summary>
    public int pileRate;

    public Dictionary<PropType, PropPair> Props { get; private set; }
    public CSV.buffs.line Data { get; private set; }
    public BuffSignType buffSign { get; private set; }
    public BuffSignType immueSign { get; private set; }
    public ButtonType controlType { get; private set; }

    /// <summary>
    /// Filled by MagicManager in Init and added to every stat change and to Affect's HP amount.
    /// </summary>
    private float value;
    private float percent;
    /// <summary>
    /// Every PropType name is looked up as a column of the row, and a value of -1 or 0 counts as
    /// unset and is skipped.
    /// </summary>
    public BaseBuffData(string _id)
    {
        id = _id;
        Data = CSV.buffs.getline(_id);

        isIncrease = Data.sign == 1;

        //建立属性表
        Props = new Dictionary<PropType, PropPair>();

        string[] strProps = System.Enum.GetNames(typeof(PropType));
        for (int i = 0; i < strProps.Length; ++i)
        {
            float propValue = CSV.buffs.Instance().getfloatById(_id, strProps[i]);
            if (!Mathf.Approximately(propValue, -1) && !Mathf.Approximately(propValue, 0))
            {
                PropType propType = (PropType)System.Enum.Parse(typeof(PropType), strProps[i]);
                Props.Add(propType, new PropPair(propType, propValue, 0));
            }
        }

        ////解析百分比
        if (string.Compare(Data.props_change_percentage, "-1", StringComparison.Ordinal) != 0)
        {
            // Entries have the form type/percent separated by '|', with type a numeric PropType. A
            // type with no flat value gets a pair whose value is 0.
            string[] percents = Data.props_change_percentage.Split('|');
            for (int i = 0; i < percents.Length; ++i)
            {
                string[] temp = percents[i].Split('/');
                PropPair pPair;
                var key = (PropType)int.Parse(temp[0]);
                if (Props.TryGetValue(key, out pPair))
                {
                    pPair.percent += float.Parse(temp[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    pPair = new PropPair(key, 0, float.Parse(temp[1], System.Globalization.CultureInfo.InvariantCulture));
                }

                Props.AddOrSet(key, pPair);
            }

        }
        ////解析Tag
        if (string.Compare(Data.tags, "-1", StringComparison.Ordinal) != 0)
        {
            // Each number n sets bit 1 << n, so "2|4" gives 4 + 16 = 20. "-1" means no tags.
            string[] strings = Data.tags.Split('|').ToArray();
            for (int i = 0; i < strings.Length; ++i)
            {
                buffSign |= (BuffSignType)(1 << int.Parse(strings[i]));
            }
        }
        ////解析免疫Tag
        if (string.Compare(Data.immue_sign, "-1", StringComparison.Ordinal) != 0)
        {
            string[] strings = Data.immue_sign.Split('|').ToArray();
            for (int i = 0; i < strings.Length; ++i)
            {
                immueSign |= (BuffSignType)(1 << int.Parse(strings[i]));
            }
        }
    }



    public virtual void Init()
    {
        // Resets the stacks of this holder's data.
        pileRate = 0;
        // value and percent come back through ref from MagicManager for this id.
        GameUtils.GetModule<MagicManager>().GetBuffValue(id, ref value, ref percent);
    }

    /// <summary>
    /// Parses each id only once. BattleBuff reads this cached copy for the id, signs and type, and
    /// builds a fresh instance for each holder.
    /// </summary>
    public static BaseBuffData GetBuffData(string _id)
    {
        BaseBuffData buffData = null;
        if (!_buffDataCaches.TryGetValue(_id, out buffData))
        {
            buffData = new BaseBuffData(_id);
            _buffDataCaches.Add(_id, buffData);
        }
        return buffData;
    }

    static Dictionary<string, BaseBuffData> _buffDataCaches = new Dictionary<string, BaseBuffData>();

    /// <summary>
    /// Each call adds one stack and applies one stack's stat changes. With a limit of 3, the fourth
    /// call does nothing.
    /// </summary>
    public virtual void Add(BattleObject bObj)
    {
        if (pileRate < Data.limitPileRate)
        {
            pileRate = Mathf.Min(pileRate + 1, Data.limitPileRate);
            ReAdd(bObj);
        }
    }

    /// <summary>
    /// Applies one stack's worth without changing pileRate. BattleBuff.ReAdd uses it to reapply
    /// every active buff.
    /// </summary>
    public void ReAdd(BattleObject bObj)
    {
        var itr = Props.GetEnumerator();
        while (itr.MoveNext())
        {
            bObj.AddProp(itr.Current.Value.type, itr.Current.Value.value + value, itr.Current.Value.percent + percent);
        }
    }
    public virtual void Affect(BattleObject bObj)
    {
        // The talent module may return an adjusted copy of the row.
        var data = GameUtils.GetModule<TalentManager>().GetTalentData<CSV.buffs.line>(TalentEffectType.BuffEffect,Data,null);
        float hp = data.cur_hp;

        // HP change is floor((cur_hp · pileRate + value) · (percent + 1)). For example, cur_hp -10
        // with 2 stacks, value 0 and percent 0.5 gives -30.
        int hpValue = Mathf.FloorToInt((hp * pileRate + value) * (percent + 1));
        bObj.CurHp += hpValue;
        // Negative amounts show through the beaten FSM and positive ones through the heal effect.
        // CurHp was already changed just above.
        if (hpValue < 0)
        {
            bObj.SendDamage(hpValue);
        }
        else
        {
            //回复生命特效
            bObj.RestoreHpEffect(hpValue);
        }
    }
    public virtual void Remove(BattleObject bObj)
    {
        var itr = Props.GetEnumerator();
        while (itr.MoveNext())
        {
            // Subtracts each flat amount plus value once, and the stat's percentage multiplied by
            // pileRate.
            bObj.AddProp(itr.Current.Value.type, -itr.Current.Value.value - value, -itr.Current.Value.percent*pileRate);
        }
    }
}

#endregion
#region [buff Logic]
/// <summary>
/// Runtime state of one active buff on one role: its own data copy and an end time, after which it
/// asks BattleBuff to remove it.
/// </summary>
public class BaseBuffLogic:IBuffLogic, IDisposable
{
    public BaseBuffData buffData;
    public float endTime;
    public Role role;

    protected GameObject effectGameObject;

    //是否释放过资源
    private bool isDispose = false;

    public BaseBuffData GetBuffData()
    {
        return buffData;
    }
    public virtual void Init(BaseBuffData data, Role role)
    {
        // data.Init runs first so stacks and magic values are ready before subclasses call Add.
        data.Init();
        buffData = data;
        this.role = role;
        // The target's buff_dur shortens the duration by that fraction. For example, 10 s with
        // buff_dur 0.3 lasts 7 s.
        float logDur = data.Data.duration * (1 - role.battleObj.GetProp(PropType.buff_dur));
        endTime = Time.time + logDur;
    }
    public virtual void Close() {
    }

    /// <summary>
    /// Subclasses extend this to undo their stat changes.
    /// </summary>
    public virtual void Dispose() {
        if (effectGameObject != null)
        {
            UnityEngine.Object.Destroy(effectGameObject);
        }
        isDispose = true;
    }
    /// <summary>
    /// TimeCumulation restarts the timer from now. ChargesCumulation below its limit extends the
    /// end time by one duration and adds a stack, so an end time of 12 with duration 5 becomes 17.
    /// Other pile types keep the timer.
    /// </summary>
    public virtual void Replace(float time, BaseBuffData data) {
        buffData = data;
        float logDur = data.Data.duration * (1 - role.battleObj.GetProp(PropType.buff_dur));
        if (data.Data.pileType == (int)BuffPileType.TimeCumulation)//时间累计型
        {
            endTime = time + logDur;
        }
        else if (data.Data.pileType == (int)BuffPileType.ChargesCumulation && (data.pileRate < data.Data.limitPileRate))//次数累计型
        {
            endTime += logDur;
            data.pileRate = Mathf.Min(data.pileRate + 1, data.Data.limitPileRate);
        }
    }
    public virtual void Update(float time)
    {
        // Close runs before removal, and RemoveBuff then disposes the object.
        if (time >= endTime)
        {
            Close();
            role.battleBuff.RemoveBuff<BaseBuffLogic>(this);
        }
    }
}

#endregion
#region [BattleBuff]


[RequireComponent(typeof(Role))]
public class BattleBuff : MonoBehaviour
{
    /// <summary>
    /// Active logic objects. AddBuff reuses a matching id, so there is at most one per buff id.
    /// </summary>
    private readonly List<IBuffLogic> buffs = new List<IBuffLogic>();

    public Role role { get; set; }
    public List<IBuffLogic> Buffs
    {
        get
        {
            return buffs;
        }
    }
    /// <summary>
    /// Union of the signs of the active buffs, read by BattleCheckSigns and GetDamage.
    /// </summary>
    public BuffSignType m_BuffSign { get; private set; }

    public void AddBuff(int id)
    {
        BaseBuffData buff = BaseBuffData.GetBuffData(id.ToString());
        // Refused buffs are dropped, and accepting one may first remove buffs it overrides.
        if (CheckAndProcessBuffSign(buff))
        {
            if (buff.Data.type == (int)BuffType.Sustained)
            {
                AddBuff<SustainBuffLogic>(buff);
            }
            else if (buff.Data.type == (int)BuffType.Interval)//时间间隔触发
            {
                var intervalBuff = AddBuff<IntervalBuffLogic>(buff);
                // Assigned after Init has already run, before the first Update compares against
                // it.
                intervalBuff.interval = buff.Data.interval;
            }
        }
    }

    public void ClearAllBuffs()
    {
        // Disposing through OnDestroy also undoes every buff's stat changes.
        m_BuffSign = 0;
        OnDestroy();
    }

    /// <summary>
    /// Scans each buff's own sign rather than the cached m_BuffSign mask that BattleCheckSigns
    /// uses.
    /// </summary>
    public bool BattleCheckSign(BuffSignType sign)
    {
        for (int i = 0; i < buffs.Count; ++i)
        {
            if ((buffs[i].GetBuffData().buffSign & sign) != 0)
                return true;
        }


        return false;
    }

    public bool BattleCheckSigns(BuffSignType sign)
    {
        if ((m_BuffSign & sign) != 0)
            return true;
        return false;
    }

    public TBuffLogic AddBuff<TBuffLogic>(BaseBuffData buff) where TBuffLogic : IBuffLogic
    {
        // A buff of the same id is refreshed through Replace with its own data. Otherwise a new
        // per-holder data instance is created, and either way the sign is added to the mask.
        IBuffLogic tmpLogic = buffs.Find(info => info.GetBuffData().id == buff.id);
        if (tmpLogic != null)
        {
            //时间累计型buff刷新持续时间
            tmpLogic.Replace(Time.time, tmpLogic.GetBuffData());
        }
        else
        {
            //新的buff
            TBuffLogic logic = Activator.CreateInstance<TBuffLogic>();
            logic.Init(new BaseBuffData(buff.id), role);
            buffs.Add(logic);
            tmpLogic = logic;
        }
        AddAllBuffSign(buff.buffSign);
        return (TBuffLogic)tmpLogic;
    }

    /// <summary>
    /// Adds back each buff's sign and one stack of its stats.
    /// </summary>
    public void ReAdd(BattleObject bobj)
    {
        for (int i = 0; i < buffs.Count; ++i)
        {
            var logic = buffs[i];
            var buffData = logic.GetBuffData();
            if (buffData != null)
            {
                AddAllBuffSign(buffData.buffSign);
                buffData.ReAdd(bobj);
            }
        }
    }
    public void AddAllBuffSign(BuffSignType types)
    {
        m_BuffSign |= types;
    }

    public void RemoveAllBuffSign(BuffSignType types)
    {
        // If two active buffs share a bit, removing one clears it for both; RemoveBuff sets again
        // the bits the remaining buffs hold.
        m_BuffSign &= ~types;
    }

    public void RemoveBuff<T>(T buffLogic) where T : IBuffLogic
    {
        // Does nothing for null. The order is clear signs, Dispose to undo stats, then drop the
        // buff from the list.
        if (buffLogic != null)
        {
            RemoveAllBuffSign(buffLogic.GetBuffData().buffSign);
            buffLogic.Dispose();
            buffs.Remove(buffLogic);
            for (int i = 0; i < buffs.Count; ++i)
                AddAllBuffSign(buffs[i].GetBuffData().buffSign);
        }
    }

    public void RemoveBuff(int id)
    {
        IBuffLogic tempLogic = buffs.Find((IBuffLogic info) =>
        {
            // Ids are stored as strings, so each is parsed for the comparison. An unknown id finds
            // null, and the call then does nothing.
            return int.Parse(info.GetBuffData().id) == id;
        });
        RemoveBuff(tempLogic);
    }
    void OnDestroy()
    {
        int removeCount = buffs.Count;
        // Disposes from the end and leaves m_BuffSign alone; ClearAllBuffs clears it.
        for (int j = removeCount - 1; j >= 0; j--)
        {
            buffs[j].Dispose();
        }
        buffs.Clear();
    }

    /// <summary>
    /// Refuses the buff when the role is immune to any of its sign bits, when an active buff's
    /// immunity covers it, or when an active buff holds YourDaddy and the new buff is not an
    /// increase. If the buff is accepted, active buffs its immunity covers are removed, and when it
    /// holds YourDaddy so are all active non-increasing buffs.
    /// </summary>
    private bool CheckAndProcessBuffSign(BaseBuffData buff)
    {
        bool processFlag = true;
        BuffSignType immueSign = role.GetComponent<BattleObject>().immueSign;
        if ((immueSign & buff.buffSign) != 0)
        {
            processFlag = false;
        }
        else
        {
            for (int i = 0; i < buffs.Count; ++i)
            {
                var buffLogic = buffs[i];
                if ((buffLogic.GetBuffData().immueSign & buff.buffSign) != 0 || ((buffLogic.GetBuffData().buffSign & BuffSignType.YourDaddy) != 0 && !buff.isIncrease))
                {
                    processFlag = false;
                    break;
                }
            }
        }
        if (processFlag)
        {
            // Collected first because RemoveBuff changes the list being scanned.
            List<IBuffLogic> needRemove = new List<IBuffLogic>();
            for (int i = 0; i < buffs.Count; ++i)
            {
                var buffLogic = buffs[i];
                if ((buff.immueSign & buffLogic.GetBuffData().buffSign) != 0 || ((buff.buffSign & BuffSignType.YourDaddy) != 0 && !buffLogic.GetBuffData().isIncrease))
                {
                    needRemove.Add(buffLogic);
                }
            }

            for (int i = 0; i < needRemove.Count; ++i)
            {
                RemoveBuff(needRemove[i]);
            }
        }
        return processFlag;
    }

    void Update()
    {
        // All buffs are updated against the same frame time.
        float time = Time.time;
        for (int i = 0; i < buffs.Count; ++i)
        {
            buffs[i].Update(time);
        }
    }
}
#endregion
#region [Complex Buff]
/// <summary>
/// 间歇型buff
/// </summary>
public class IntervalBuffLogic : BaseBuffLogic
{
    /// <summary>
    /// Seconds between HP effects, set by BattleBuff.AddBuff.
    /// </summary>
    public float interval;
    float lastAffectTime;

    /// <summary>
    /// Applies one stack of stats and starts the interval clock. The first HP effect is scheduled
    /// for the next frame and is skipped if the buff is disposed before then.
    /// </summary>
    public override void Init(BaseBuffData data, Role role)
    {
        base.Init(data, role);
        data.Add(role.battleObj);
        lastAffectTime = Time.time;
        _removed = false;
        UniRx.MainThreadDispatcher.StartCoroutine(NextCall());
    }

    public override void Update(float time)
    {
        base.Update(time);
        // Runs after the base check, so a buff that has just expired still gets its last effect
        // this frame. With interval 1 and the last effect at 3.0, a time of 4.02 fires and resets
        // the clock to 4.02.
        if (time - lastAffectTime >= interval)
        {
            lastAffectTime = time;
            Affect();
        }
    }
    public override void Replace(float time, BaseBuffData data)
    {
        base.Replace(time, data);
        // PropertyStackingForce adds a stack of stats, and DamageStackingForce applies the HP
        // effect at once.
        if (data.Data.pileType == (int)BuffPileType.PropertyStackingForce)//增强幅度累计型
        {
            buffData.Add(role.battleObj);
        }
        else if (data.Data.pileType == (int)BuffPileType.DamageStackingForce)//伤害累计型
        {
            Affect();
        }
    }

    IDisposable _disposable;
    bool _removed = false;
    public override void Dispose()
    {
        base.Dispose();
        // Tells a pending NextCall not to apply its effect.
        _removed = true;
        buffData.Remove(role.battleObj);
        if(_disposable!=null)
        _disposable.Dispose();
    }

    void Affect()
    {
        buffData.Affect(role.battleObj);
    }

    IEnumerator NextCall()
    {
        yield return null;
        //如果间歇性buff从添加到移除的间隔时间很短，那么在其阻断生效的间隔时间里
        //把buff移除效果没有成功，所以在这里加1帧炸弹测试
        if(!_removed)
        {
            Affect();
        }
    }
}

/// <summary>
/// 持续型buff
/// </summary>
public class SustainBuffLogic : BaseBuffLogic
{
    /// <summary>
    /// Applies one stack of stats and halts the actions its sign blocks.
    /// </summary>
    public override void Init(BaseBuffData data, Role role)
    {
        base.Init(data, role);
        Process();
    }
    public override void Replace(float time, BaseBuffData data)
    {
        base.Replace(time, data);
        if (data.Data.pileType == (int)BuffPileType.PropertyStackingForce)//增强幅度累计型
        {
           Process();
        }
    }

    public override void Dispose()
    {
        // Resumes the blocked actions, then removes the stats.
        base.Dispose();
        ContinueAction();
        buffData.Remove(role.battleObj);
    }

    void Process()
    {
        buffData.Add(role.battleObj);
        StopAction();
    }

    private void StopAction()
    {
        // Matches the exact sign value, so a buff with several sign bits matches no case.
        switch (GetBuffData().buffSign)
        {
            case BuffSignType.Frozen:
                {
                    role.StopAllAction();
                }
                break;
            case BuffSignType.Fixed:
                {
                    role.StopMoveAction();
                    role.StopTurnAction();
                    role.StopJumpAction();
                }
                break;
        }
    }

    private void ContinueAction()
    {
        // Dizzy, Palsy and LossIQ return the role to normal action here, though StopAction has no
        // case for them.
        switch (GetBuffData().buffSign)
        {
            case BuffSignType.Frozen:
                {
                    role.ContinueAllAction();
                }
                break;
            case BuffSignType.Fixed:
                {
                    role.ContinueMoveAction();
                    role.ContinueTurnAction();
                    role.ContinueJumpAction();
                }
                break;
            case BuffSignType.Dizzy:
                {
                    role.InNormalAction();
                }
                break;
            case BuffSignType.Palsy:
                {
                    role.InNormalAction();
                }
                break;
            case BuffSignType.LossIQ:
                {
                    role.InNormalAction();
                }
                break;
        }
    }
}
#endregion
