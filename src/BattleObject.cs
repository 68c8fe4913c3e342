/*
 * Holds a combat unit's stats, current HP and buff component, and computes and applies the damage
 * of each hit. Init copies a base stat array and fetches or adds the BattleBuff component; AddProp
 * and GetProp then layer flat and percentage changes on that copy. GetDamages is the entry point
 * for a hit. It checks blocking, then either has GetDamage compute damage from attack, defence,
 * skill and crit, or applies a fixed amount, and afterwards records statistics and the hit time
 * and sets the role's death flag. Buffs reach the unit through AddBuff, TryAddBuff and
 * HandleTriggers, which roll against a chance in thousandths.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class BattleObject : MonoBehaviour
{
	/// <summary>
	/// Fetched or added in Init. HasSign, AddBuff, ClearAllBuffs and the sign check in GetDamage
	/// all go through it, so none of them work before Init has run.
	/// </summary>
	BattleBuff buff;     // 角色Buff
    /// <summary>
    /// GetDamage and GetDamages branch on whether this is a Player or a Monster.
    /// </summary>
    public Role role;//可能为null
    [EnumFlags]
    public BuffSignType immueSign;//角色对Buff标签的免疫
    [EnumFlags]
    public BuffSignType extraDamageSign;

    /// <summary>
    /// Only read by the defence formula in GetDamage, where a higher level lowers the reduction
    /// given by the same defence.
    /// </summary>
    public int level;
    /// <summary>
    /// Looked up lazily by SendDamage from the FSM named "beaten".
    /// </summary>
    PlayMakerFSM playMakerFsm;
    /// <summary>
    /// The FSM named "main", found in Init. GetDamage reads its "Running" bool.
    /// </summary>
    PlayMakerFSM mainFsm;

    /// <summary>
    /// Keyed by the skill object. OnDamage writes the Time.time of the latest hit from that skill,
    /// and CheckInterval reads it.
    /// </summary>
    Dictionary<AttackSkill, float> hitTimeFromSkillDic; //攻击间隔（攻击没有术id，用技能）

    public bool trapImmune;// 免疫陷阱

    public bool canBlock = false;//能否格挡

    /// <summary>
    /// When set, GetDamage adds each hit's damage to the "StoreDamage" float on the "main" FSM.
    /// </summary>
    public bool storingDamage = false;//存储伤害

    private int _curHp;
    /// <summary>
    /// The setter clamps to between 0 and the raw Props hp entry, without the percentage bonus.
    /// With Props hp 100, assigning 130 stores 100 and assigning -20 stores 0.
    /// </summary>
    public int CurHp 
    {
        get
        {
			return _curHp;
		}
		set
		{
			_curHp = Mathf.Clamp(value, 0, (int)Props[(int)PropType.hp]);
		}
	}

    /// <summary>
    /// Reset sets this to null, and HandleTriggers does nothing while it is null.
    /// </summary>
    public AffectTrigger[] triggers { get; set; }

    public void RestoreHpEffect(int changeHp)
    {
        BeatenEffect.RestoreHpEffect(changeHp,this);
    }

    public bool HasSign(BuffSignType tag)
    {
        return buff.BattleCheckSigns(tag);
    }

    /// <summary>
    /// Does not change CurHp. It packs the amount into a DamageArgs at this position with no
    /// facing, writes it to the FSM variable "damageArgs" and fires "beaten". While no "beaten" FSM
    /// is found, the lookup repeats on every call and the call returns silently.
    /// </summary>
    public void SendDamage(int _damage, BeatenType _type = BeatenType.Buff)
    {
        if (playMakerFsm == null)
            playMakerFsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
        if (playMakerFsm == null)
            return;

        DamageArgs dArgs = new DamageArgs(_damage, 0, transform.position, Vector3.zero, FaceDirection.Not,
            BeatenAnimation.Ordinary , _type);

        playMakerFsm.Fsm.GetFsmObject("damageArgs").Value = dArgs;
        playMakerFsm.SendEvent("beaten");
    }

    private const string CurrHpKey = "CurrHp";
    CampType _camp;
    /// <summary>
    /// Reset must run before CurHp is filled, because the CurHp setter clamps against Props. The
    /// camp is kept because ENEMYS targeting reads it from the enemy's object.
    /// </summary>
    public void Init(float[] props, Role _role = null,CampType camp = CampType.NONE)
    {
        _camp = camp;
        Reset(props);
        buff = gameObject.GetOrAddComponent<BattleBuff>();

        CurHp = (int)Props[(int)PropType.hp];
        hitTimeFromSkillDic = new Dictionary<AttackSkill, float>();
        mainFsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
        extraDamageSign = 0;//初始清空
        trapImmune = false;
        canBlock = false;
        storingDamage = false;
        role = _role;
    }

    /// <summary>
    /// Copies the array, so later AddProp calls never write into the caller's array. The length of
    /// the array sets the PropType range that GetProp accepts, and all percentage bonuses restart
    /// at zero. CurHp and buffs are left as they are.
    /// </summary>
    public void Reset(float[] props)
    {
		Props = new float[props.Length];
		Array.Copy(props, Props, props.Length);

        _extraPercents = new float[props.Length];

        triggers = null;
        trapImmune = false;
	}

    /// <summary>
    /// 外部数值调用时处理各类触发器
    /// </summary>
    /// <param name="type"></param>
    public void HandleTriggers(AffectTriggerType type,BattleObject enemy)
    {
        if (triggers == null)
            return;

        // Each trigger whose type matches rolls on its own, so several triggers can fire on the
        // same call.
        for (int i = 0; i < triggers.Length; ++i)
        {
            AffectTrigger trigger = triggers[i];
            if (trigger.triggerType == type  )
            {
                // prop is a chance in thousandths, because Random.Range(0, 1000) returns 0 to 999.
                // A prop of 250 fires on about a quarter of rolls, and 0 never fires.
                if (UnityEngine.Random.Range(0, 1000) < trigger.prop)
                {
                    if (trigger.target == TargetType.SELF)
                        AddBuff(trigger.buffId);
                    else if (trigger.target == TargetType.ENEMY)
                        enemy.AddBuff(trigger.buffId);
                    else if (trigger.target == TargetType.ENEMYS)
                    {
                        // ENEMYS collects roles of the enemy's camp; enemy may be null only
                        // when the target is SELF.
                        List<Role> _enemys = GameUtils.Scene.GetCampRole(enemy._camp);
                            // Adds the buff to the BattleObject of every role in that camp.
                            for (int j = 0; j < _enemys.Count; j++)
                            {
                                BattleObject bo = _enemys[j].GetComponent<BattleObject>();
                                bo.AddBuff(trigger.buffId);
                            }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 尝试添加buff
    /// </summary>
    public void TryAddBuff(AddBuffInfo info, BattleObject enemy)
    {
        // Uses the same thousandths roll as HandleTriggers. The trigger type is not checked here;
        // the callers in GetDamage and GetDamages only pass ON_ATTACK_ENEMY entries.
        if (UnityEngine.Random.Range(0, 1000) < info.prop)
        {
            if (info.target == TargetType.SELF)
                AddBuff(info.id);
            else if (info.target == TargetType.ENEMY)
                enemy.AddBuff(info.id);
            else if (info.target == TargetType.ENEMYS)
            {
                // The camp is taken from the enemy, as in HandleTriggers.
                List<Role> _enemys = GameUtils.Scene.GetCampRole(enemy._camp);
                    for (int j = 0; j < _enemys.Count; j++)
                    {
                        BattleObject bo = _enemys[j].GetComponent<BattleObject>();
                        bo.AddBuff(info.id);
                    }
            }
        }
    }

    /// <summary>
    /// 添加buff
    /// </summary>
    /// <param name="id"></param>
    public void AddBuff(int id)
    {
        // BattleBuff decides whether immunities refuse the buff and how it stacks with a buff of
        // the same id.
        buff.AddBuff(id);
	}

    #region [Buff]
    /// <summary>
    /// 清除所有Buff
    /// </summary>
    public void ClearAllBuffs()
    {
        buff.ClearAllBuffs();
    }
    #endregion

    #region [Prop]

    public float[] Props { get; set; }
    float[] _extraPercents;
    /// <summary>
    /// Effective value is the base times (1 + summed percent). For example, base atk 50 with
    /// percent 0.2 gives 60. An index outside the array, or a call before Reset, returns 0.
    /// </summary>
    public float GetProp(PropType type)
	{
        int index = (int)type;
        if (Props == null || index < 0 || index >= Props.Length)
            return 0;

        return Props[index] * (1 + _extraPercents[(int)type]);
	}
    /// <summary>
    /// 用户可定制的数值和百分比
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <param name="percent"></param>
    public void AddProp(PropType type, float value, float percent = 0)
	{
        int index = (int)type;
        // Captured before either change so the HP delta below can be measured. For example, with
        // hp 100 and CurHp 80, AddProp(hp, 20) gives a new effective value of 120 and moves CurHp
        // from 80 to 100. A negative value lowers HP in the same way.
        float oldMax = GetProp(type);

        _extraPercents[index] += percent;

        float oldValue = Props[index];
		Props[index] = oldValue + value;
        // HP changes by the new effective max minus the old one, so a buff that raises max HP also
        // heals by the same amount.
        if (type == PropType.hp)
            CurHp += (int)(GetProp(type) - oldMax);
	}

    #endregion

    /// <summary>
    /// Computes one hit's damage, subtracts it from hitObj.CurHp, and may heal the attacker through
    /// lifesteal or kill rewards. index selects the skill's buff entry, and crit is an output.
    /// Returns the integer damage, or 0 when either object is null or the buff index is out of
    /// range.
    /// </summary>
    public static int GetDamage(int index, int skillId, float damageAdd, float coef,
        BattleObject battleObj, BattleObject hitObj, ref bool crit,AttackSkill setSkill)
    {
        if (battleObj == null || hitObj == null)
            return 0;

        // Reduction is def² / (1.5·def² + level·600) · 0.8. For example, def 20 at level 10 gives
        // 400 / 6600 · 0.8 ≈ 0.048, and the reduction grows toward 0.8 / 1.5 as defence rises.
        float defendP = Mathf.Pow(hitObj.GetProp(PropType.def), 2);
        float pDerate = defendP / (defendP * 1.5f + hitObj.level * 600) * 0.8f;

        float extraAddMonsterRale = 0;
        // Attack is scaled by the share left after the reduction, with that share floored at 15%.
        float extraDamage = Mathf.Max(1 - pDerate, 0.15f) * battleObj.GetProp(PropType.atk);//攻击减一定减伤百分比
        // Random.value is in [0, 1], so this multiplies by 1.0 to 1.1.
        extraDamage *= (1 + UnityEngine.Random.value * .1f);//波动10%

        // Only a player hitting a monster fires the attack trigger events and gets the devil bonus
        // and the sign-based bonus.
        if (hitObj.role is Monster && battleObj.role is Player)
        {
            Monster monster = hitObj.role as Monster;
            // This rate is added to propPercent further down, not applied here.
            extraAddMonsterRale = GameUtils.GetModule<DevilManager>().GetDamageAdd(monster.monsterType);

            if (GameManager.Instance.isDebug && extraAddMonsterRale > 0)
                debug.log("恶魔之魂对怪物伤害加深: " + extraAddMonsterRale);

            if (GameUtils.GetModule<TriggerManager>().IfTriggerExist(TriggerType.Attack) &&
                GameUtils.IsVariableInArray(GlobalConfig.AttackIDs, skillId))
            {
                GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.Attack, hitObj, null);
            }
            GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.SkillAttack, hitObj, skillId);//每次命中都生效
            if (GameUtils.GetModule<TriggerManager>().IfTriggerExist(TriggerType.RunAttack) &&
                  battleObj.mainFsm != null &&
                GameUtils.IsVariableInArray(GlobalConfig.AttackIDs, skillId) &&
                //注意，需要使用mainFsm而不是battleObj.role.IsRunning
                //角色中断奔跑动作后需要经过较长的时间IsRunning才会消失
                battleObj.mainFsm.Fsm.GetFsmBool("Running").Value
                )
            {
                GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.RunAttack, hitObj, null);
            }
            if (GameUtils.GetModule<TriggerManager>().IfTriggerExist(TriggerType.JumpAttack) &&
                 skillId == GlobalConfig.JumpAttackID
                )
            {
                GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.JumpAttack, hitObj, null);
            }

            // The bonus is shown through the target's beaten FSM as a separate number. It is added
            // before the skill rate and the final multipliers, so those scale it too.
            if (battleObj.extraDamageSign != 0 && hitObj.buff.m_BuffSign != 0 && (battleObj.extraDamageSign & hitObj.buff.m_BuffSign) != 0)//做玩家附加buff与怪物减buff的交集
            {
                var flags = battleObj.extraDamageSign & hitObj.buff.m_BuffSign;
                int addedDamage = 0;
                if (GameUtils.GetModule<TriggerManager>().ExtraDamageDic.TryGetValue(flags,out addedDamage))
                {
                    hitObj.SendDamage(-addedDamage, BeatenType.BuffExtraDamage);
                    extraDamage += addedDamage;
                }
            }
        }
        else if (hitObj.role is Player)
        {
            // The Attacked trigger needs a monster attacker, while Hurt fires for any attacker,
            // including one with no role.
            if (battleObj.role is Monster)
            {
                GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.Attacked, battleObj, null);
            }
            GameUtils.GetModule<TriggerManager>().TriggerAnalyze(TriggerType.Hurt, battleObj, null);
        }

        AttackSkill skill = null;

        // A player with a nonzero skill id uses the hero's DynamicAttackSkill of that id. Every
        // other case uses the skill passed in.
        if (battleObj.role is Player && skillId != 0)
        {
            skill = GameUtils.Hero.GetSkill<DynamicAttackSkill>(skillId);
        }
        else 
        {
            skill = setSkill;
        }

        if (skill is DynamicAttackSkill)
        {
            DynamicAttackSkill dynamicSkill = (DynamicAttackSkill)skill;
            // The rate multiplies before the flat skill bonus and the talent bonus are added.
            extraDamage = extraDamage * dynamicSkill.damageRate;//技能增伤.这样写伤害公式不会影响到“拔草能力”
            extraDamage += dynamicSkill.damageAdd;//技能附加攻击力

            //额外伤害
            if(skill.type != SkillType.none)
            {
                extraDamage += GameUtils.GetModule<TalentManager>().GetTalentData<int>(TalentEffectType.SingleSkill, 0, skill.type);
            }


            //技能赋加自带Buff
            if (dynamicSkill.buffs != null && dynamicSkill.buffs.Length > 0)
            {
                // Returns 0 before HP is touched, but the trigger events above have already fired
                // for this hit.
                if (index >= dynamicSkill.buffs.Length)
                {
                   Debug.LogError("error buff 索引越界 skill id: " + skillId, skill);
                    return 0;
                }
                AddBuffInfo buff = dynamicSkill.buffs[index];
                //技能加buff这里很不科学，借用一下原先的函数，判断一下角色是不是按自身类别做出伤害技能，哪个时机才给buff
                //增加一个判断的目的是以防万一，加在数据表里可能会由于表错误导致为不同类型的伤害而加了一个错误的触发时机
                if (buff.triggerType== AffectTriggerType.ON_ATTACK_ENEMY)
                {
                    battleObj.TryAddBuff(buff,hitObj);
                }
            }
        }
        else if (skill is MonsterAttackSkill)
        {
            MonsterAttackSkill _skill = (MonsterAttackSkill)skill;
            // For monster skills an out-of-range index is skipped silently rather than ending the
            // hit.
            if (_skill.buffs.Length > 0 && (index >= 0 && index <= _skill.buffs.Length - 1))
            {
                AddBuffInfo buff = _skill.buffs[index];
                if (buff.triggerType == AffectTriggerType.ON_ATTACK_ENEMY)
                {
                    Debug.Log("主角加buff");
                    battleObj.TryAddBuff(buff, hitObj);
                }
            }
        }

        // Attacker's damage_addtion minus the target's damage_derate, plus the devil rate.
        float propPercent = (battleObj.GetProp(PropType.damage_addtion) - hitObj.GetProp(PropType.damage_derate)) + extraAddMonsterRale;
        
        // The multiplier is max((1 + p) · coef, 0.1) + damageAdd. With p = 0.2, coef 1.5 and
        // damageAdd 0 it is 1.8. With p = -2 and coef 1 the first part floors at 0.1.
        extraDamage *= Mathf.Max((1 + propPercent) * coef, 0.1f) + damageAdd;
        // crtr acts as a probability in [0, 1]; for example, 0.25 crits on about a quarter of
        // hits.
        crit = battleObj.GetProp(PropType.crtr) > UnityEngine.Random.Range(0f, 1f);

        if (crit)
        {
            GameUtils.GetModule<DevilManager>().TryTrigger(DevilTriggerType.Crit);

            // A crit multiplies the damage by 1 + crtv.
            extraDamage = extraDamage * (1 + battleObj.GetProp(PropType.crtv));//额外暴击加成系数增益。
        }

        // Lifesteal uses the damage before truncation, and the CurHp setter caps the result.
        float suckRatio = battleObj.GetProp(PropType.suck);
        if (suckRatio > 0)
        {
            battleObj.CurHp += (int)(extraDamage * suckRatio);
        }

        // The cast truncates toward zero, so 37.9 deals 37.
        int hitDamage = (int)extraDamage;
        
        // The setter clamps at 0, so overkill leaves the target at 0.
        hitObj.CurHp -= hitDamage;

        if (hitObj.storingDamage )//判断需要需要产生火球
        {
            var damage = GameUtils.GetObjFsmVariable<float>(hitObj.gameObject, "StoreDamage", "main");
            damage += hitDamage;
            GameUtils.SetObjFsmVariable<float>(hitObj.gameObject, "StoreDamage", damage, "main");
        }

        //击杀的额外收益
        if (Mathf.Approximately(hitObj.CurHp, 0))
        {
            //击杀效果：回复玩家hp
            var killHp = battleObj.GetProp(PropType.kill_return_hp);
            // kill_return_hp is a fraction of the attacker's effective hp. For example, hp 200
            // with 0.1 heals 20.
            if (killHp > 0)
            {
                battleObj.CurHp += (int)(battleObj.GetProp(PropType.hp) * killHp);
            }
            if (hitObj.role is Monster&&battleObj.role is Player)
            {
                GameUtils.GetModule<DevilManager>().TryTrigger(DevilTriggerType.KillMonster);
            }
        }

        //伤害数值显示
        GameUtils.BattleUi.OnRoleDamaged(hitObj.role, new RoleDamegeEventArgs(hitDamage, Vector3.zero, hitObj.CurHp/ hitObj.GetProp(PropType.hp)));

        return hitDamage;
    }

    /// <summary>
    /// Entry point for one hit. Nothing happens unless the target has no role or its role is
    /// IsInjured. _damage is both the fixed amount for the non-computed path and the output, and
    /// _block reports a block.
    /// </summary>
    public static void GetDamages(ref int _damage, ref bool _crit,
        BattleObject _hitObj, FsmObject _battleObj,
        BattleObject _curBattle, AttackSkill _skill, AttackArgs _attack, ref bool _block, float _coCentX)
    {
        if (_hitObj.role == null || (_hitObj.role != null && _hitObj.role.IsInjured))
        {
            // Blocking needs a role, a block point, and canBlock.
            if (_hitObj.role != null && _hitObj.role.avatar.blockPoint != null && _hitObj.canBlock)
            {
                float blockCenX = _hitObj.role.avatar.blockPoint.position.x;
                bool hitFacesLeft = _hitObj.role.avatar.faceDirection == FaceDirection.LEFT;
                // A hit with no attacker (AttackTrap) faces RIGHT, as the trap's DamageArgs say.
                bool attackerFacesLeft = _curBattle != null && _curBattle.role.avatar.faceDirection == FaceDirection.LEFT;

                if (!hitFacesLeft)
                {
                    // When the target faces right, the block point's x is mirrored about the role
                    // by subtracting twice its local x. For example, world x 10 with local x 1
                    // gives 8.
                    blockCenX -= _hitObj.role.avatar.blockPoint.localPosition.x * 2;
                }

                debug.log("face: "+ string.Format("{0}", (hitFacesLeft ? "left" : "right")) + ", attackCenter: " + _coCentX + ", blockCenter: " + blockCenX);

                // A block needs the two parties to face opposite ways, with a hit that has no
                // attacker counting as facing right, and the attack centre on the guarded side of
                // the block centre.
                if ((hitFacesLeft && !attackerFacesLeft && _coCentX <= blockCenX) ||
                    (!hitFacesLeft && attackerFacesLeft && _coCentX >= blockCenX))
                {
                    // Returning here skips damage, statistics, OnDamage and the death check.
                    _block=true;
                    return;
                }
            }

            _block = false;
            // Damage is computed only when the attack carries no fixed damage and an attacker FSM
            // object is given. Otherwise the caller's _damage is applied directly.
            if (_attack.damage <= 0 && _battleObj != null)
            {
                _damage = GetDamage(_attack.buffIndex, _skill.id, _attack.damageAdd, _attack.damageCoef, _curBattle, _hitObj, ref _crit,_skill);
            }
            else {
                _hitObj.CurHp -= _damage;
                if (_hitObj.CurHp < 0)
                {
                    _hitObj.CurHp = 0;
                }
                GameUtils.BattleUi.OnRoleDamaged(_hitObj.role, new RoleDamegeEventArgs(_damage, Vector3.zero, _hitObj.CurHp / _hitObj.GetProp(PropType.hp)));

                if (_skill is DynamicAttackSkill)
                {
                    DynamicAttackSkill dynamicSkill = (DynamicAttackSkill)_skill;
                    if (dynamicSkill.buffs != null && dynamicSkill.buffs.Length > 0)
                    {
                        // An out-of-range index returns here, skipping statistics, OnDamage and
                        // the death check below.
                        if (_attack.buffIndex >= dynamicSkill.buffs.Length)
                        {
                            UnityEngine.Debug.LogError("error buff 索引越界 skill id: " + _skill.id, _skill);
                            return;
                        }
                        AddBuffInfo buff = dynamicSkill.buffs[_attack.buffIndex];
                        //技能加buff这里很不科学，借用一下原先的函数，判断一下角色是不是按自身类别做出伤害技能，哪个时机才给buff
                        //增加一个判断的目的是以防万一，加在数据表里可能会由于表错误导致为不同类型的伤害而加了一个错误的触发时机
                        if (buff.triggerType == AffectTriggerType.ON_ATTACK_ENEMY)
                        {
                            _curBattle.TryAddBuff(buff, _hitObj);
                        }

                    }
                }
                else if(_skill is MonsterAttackSkill)
                {
                    MonsterAttackSkill _eSkill = (MonsterAttackSkill)_skill;
                    if (_eSkill.buffs.Length > 0 && (_attack.buffIndex >= 0 && _attack.buffIndex <= _eSkill.buffs.Length - 1))
                    {
                        AddBuffInfo buff = _eSkill.buffs[_attack.buffIndex];
                        if (buff.triggerType == AffectTriggerType.ON_ATTACK_ENEMY)
                        {
                            _curBattle.TryAddBuff(buff, _hitObj);
                        }
                    }
                }
            }

            // Damage to monsters counts as the hero's dealt total, and damage to players as the
            // taken total.
            if (_hitObj.role is Monster)
            {
                GameUtils.Hero.gamingDataMgr.stasticsData.AttackTotal += _damage;
            }
            else if (_hitObj.role is Player)
            {
                GameUtils.Hero.gamingDataMgr.stasticsData.HitTotal += _damage;
            }
            // Records the hit time that CheckInterval reads for this skill.
            _hitObj.OnDamage(_skill);

            if (_hitObj.role != null)//目前怪物和玩家都存在Role
            {
                // At 0 HP IsDeath is set, and the death action runs at once unless the role is in
                // an animation. Any other HP clears IsDeath.
                if (_hitObj.CurHp == 0)
                {
                    _hitObj.role.IsDeath = true;
                    if (!_hitObj.role.IsAnimation)
                    {
                        _hitObj.role.ContinueDeathAction();
                    }
                }
                else {
                    _hitObj.role.IsDeath = false;
                }
            }
        }
    }

    public void OnDamage(AttackSkill skill)
    {
        // Overwrites the previous time, so only the latest hit per skill is kept.
        hitTimeFromSkillDic.AddOrSet(skill, Time.time);
    }

    /// <summary>
    /// True when this skill never hit the object, or its last hit is older than interval seconds.
    /// With the last hit at 5.0 and interval 0.5, a check at 5.4 gives false and one at 5.6 gives
    /// true.
    /// </summary>
    public bool CheckInterval(AttackSkill skill, float interval)
    {
        float time;
        if (hitTimeFromSkillDic.TryGetValue(skill, out time))
        {
            return time < Time.time - interval;
        }
        return true;
    }
}
