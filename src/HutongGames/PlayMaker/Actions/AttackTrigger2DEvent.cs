/*
 * Turns 2D trigger contacts on a collider object into damage. OnEnter subscribes to the chosen
 * trigger callback. Each contact must pass the tag and layer filters, find the named FSM among the
 * collider's parents and pass the depth check. The once-per-target, trap-immunity and interval
 * gates come next. The contact then gets damage computed from one fixed entry of skill.attacks.
 * The damage data is written into the target FSM before SendEvent is fired, and finishEvent then
 * fires on this FSM. OnExit ends the subscription and forgets which targets were hit, so each
 * state entry starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 自身攻击检测
    /// </summary>
    [ActionCategory("MyAction")]
    public class AttackTrigger2dEvent : FsmStateAction
    {
        [CheckForComponent(typeof(Collider2D))] [RequiredField]
        public FsmOwnerDefault gameObject;
        
        /// <summary>
        /// Only Enter, Stay and Exit create a subscription. Any other value leaves the action
        /// listening to nothing.
        /// </summary>
        public Trigger2DType trigger;
        
        [UIHint(UIHint.Tag)]
        public FsmString[] collideTags;
        
        [UIHint(UIHint.Layer)]
        public FsmInt[] collideLayers;

        /// <summary>
        /// Direction written into the damage data, taken from this variable rather than from an
        /// avatar.
        /// </summary>
        [ObjectType(typeof(global::FaceDirection))]
        public FsmEnum faceDirection;
        
        [ObjectType(typeof(BattleObject))]
        public FsmObject battleObj;
        
        //指定检查的FSM
        public FsmString findFsmName;

        //伤害参数的技能数据下标
        public FsmInt skillDataIndex = 0;

        [Tooltip("目标事件")]
        public FsmString SendEvent = "beaten";

        //碰撞盒的附属数据
        public FsmOwnerDefault extrarParameter;
        private IDisposable disposable; 
        private GameObject go;
        [Tooltip("只触发一次伤害")]
        public bool OneDamage;
        /// <summary>
        /// Target FSMs already damaged since entry. It is used only when OneDamage is set.
        /// </summary>
        private List<PlayMakerFSM> _hitFsms = new List<PlayMakerFSM>();
        [Tooltip("技能数据")]
        [RequiredField]
        public AttackSkill skill;
        /// <summary>
        /// When positive, the target's CheckInterval decides whether this skill may hit it again
        /// yet.
        /// </summary>
        public FsmFloat interval;
        
        [Tooltip("碰到目标后自身事件")]
        public FsmEvent finishEvent;
        
        
        public override void OnEnter()
        {
            base.OnEnter();
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null || skill == null)
            {
                Finish();
                return;
            }
            if (go != null)
            {
                if (trigger == Trigger2DType.OnTriggerEnter2D)
                {
                    disposable = go.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack);
                }
                else if (trigger == Trigger2DType.OnTriggerStay2D)
                {
                    disposable = go.OnTriggerStay2DAsObservable().Subscribe(TryDoAttack);
                }
                else if (trigger == Trigger2DType.OnTriggerExit2D)
                {
                    disposable = go.OnTriggerExit2DAsObservable().Subscribe(TryDoAttack);
                }
            }
        }

        private void TryDoAttack(Collider2D collider2D)
        {
            if (!GameUtils.IsTag(collideTags, collider2D.tag) || !GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer)) return;
            // Collects FSMs on the collider's object and its ancestors. The first one named
            // findFsmName receives the hit.
            PlayMakerFSM[] fsmArray = collider2D.gameObject.GetComponentsInParent<PlayMakerFSM>();
            PlayMakerFSM mainFsm = Array.Find(fsmArray, (PlayMakerFSM makerFsm) => makerFsm.FsmName == findFsmName.Value);
            if (mainFsm != null)
            {
                Role role = mainFsm.GetComponent<Role>();
                AttackArgs attackArgs = skill.attacks[skillDataIndex.Value];
                if (UnityExtend.CheckDepth(base.Owner.transform, mainFsm.transform, attackArgs.depthUp, attackArgs.depthDown, role == null ? Vector2.zero : role.hitDepth))
                {
                    if (OneDamage)
                    {
                        // Matches by reference, so each target FSM takes at most one hit per state
                        // entry.
                        PlayMakerFSM otherFsm = _hitFsms.Find(new Predicate<PlayMakerFSM>(delegate (PlayMakerFSM makerFsm)
                        {
                            return mainFsm == makerFsm;
                        }));
                        if (otherFsm == null)
                        {
                            _hitFsms.Add(mainFsm);
                        }
                        else
                        {
                            return;
                        }
                    }
                    BattleObject attackObj = null;
                    if (!this.battleObj.IsNone && this.battleObj.Value != null)
                    {
                        attackObj = (BattleObject)this.battleObj.Value;
                    }
                    if (attackObj == null)
                    {
                        attackObj = this.go.GetComponentInParent<BattleObject>();
                    }
                    BattleObject target = collider2D.GetComponentInParent<BattleObject>();
                    // An attacker object tagged as a trap does no damage to a trap-immune target.
                    if (this.go.tag == TagMgr.Trap && target != null && target.trapImmune)
                    {
                        return;
                    }
                    int damage = attackArgs.damage;
                    bool isCrit = false;
                    bool isBlock = false;
                    if (target != null)
                    {
                        if (this.interval != null && this.interval.Value > 0f && !target.CheckInterval(skill, this.interval.Value))
                        {
                            return;
                        }
                        //计算伤害
                        BattleObject.GetDamages(ref damage, ref isCrit, target, battleObj, attackObj, skill, attackArgs, ref isBlock, this.go.GetComponent<Collider2D>().bounds.center.x);
                    }
                    Func<Bounds, GameObject, Vector3> func = delegate (Bounds bounds, GameObject go)
                    {
                        Vector3 result = bounds.ClosestPoint(go.transform.position);
                        result.y = Mathf.Max(bounds.min.y, bounds.max.y);
                        return result;
                    };

                    // Source position is the FSM owner. The beaten animation is always Ordinary
                    // here, not taken from the attack data.
                    DamageArgs value = new DamageArgs(damage, attackArgs.force, base.Owner.transform.position, func.Invoke(collider2D.bounds, this.go), (global::FaceDirection)faceDirection.Value, BeatenAnimation.Ordinary, BeatenType.Skill, skill.hitEffect, isCrit, isBlock);

                    mainFsm.Fsm.GetFsmObject("damageArgs").Value = value;
                    mainFsm.Fsm.GetFsmObject("attackObject").Value = attackObj;
                    mainFsm.SendEvent(this.SendEvent.Value);
                    // Fires after every hit that gets through, not only after the first.
                    if (this.finishEvent != null)
                    {
                        Fsm.Event(this.finishEvent);
                    }
                }
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            if (this.disposable != null)
            {
                this.disposable.Dispose();
                this.disposable = null;
            }
            if (this._hitFsms != null)
            {
                // Clearing lets OneDamage targets be hit again the next time the state is entered.
                this._hitFsms.Clear();
            }
        }
    }
}
