/*
 * Applies a skill hit to objects whose colliders overlap the owner's Collider2D, either once on
 * entry or repeatedly on a timer. OnEnter resolves the target object and caches its collider, then
 * runs OverlapCollider directly or through a UniRx main-thread timer; OnExit disposes that timer.
 * Each pass steps through skill.attacks to choose an attack entry, then for each overlapped
 * collider finds a parent PlayMakerFSM named findFsmName, filters by tag, layer and depth, works
 * out damage, stores damageArgs and attackObject in that FSM's variables and sends it SendEvent.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using UniRx;

namespace HutongGames.PlayMaker.Actions
{
    //触发器触发时 事件的发送管理
    [ActionCategory("MyAction")]
    public class OverlapColliderEvent : ComponentAction<Collider2D>
    {
        [RequiredField]
        [CheckForComponent(typeof(Collider2D))]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Tag)]
        public FsmString[] collideTags;

        [UIHint(UIHint.Layer)]
        public FsmInt[] collideLayers;

        //强制打开绑定的 collider
        public FsmBool ForcedOpenCollider2D = true;

        //攻击方向
        [ObjectType(typeof(FaceDirection))]
        public FsmEnum faceDirection;

        //检测间隔， 为空则无间隔
        public FsmFloat checkingTime;


        /// <summary>
        /// Timer subscription for repeated checks; it exists only when checkingTime is positive.
        /// </summary>
        System.IDisposable disposable;

        /// <summary>
        /// When not -1, this attack entry is used on every pass instead of the cycling index.
        /// </summary>
        public int skillIndex = -1;


        [Tooltip("目标事件")]
        public FsmString SendEvent = "beaten";

        public FsmString findFsmName;

        public bool isUseOverlap;

        [Tooltip("技能数据")]
        [RequiredField]
        public AttackSkill skill;

        [ObjectType(typeof(BattleObject))]
        public FsmObject battleObj;

        /// <summary>
        /// Cycling position into skill.attacks, advanced once per pass.
        /// </summary>
        int index = 0;

        GameObject go;

        public override void OnEnter()
        {
            base.OnEnter();


            go = Fsm.GetOwnerDefaultTarget(gameObject);

            // UpdateCache fills the cached collider2D used by every pass; without it, or without a
            // skill, the action logs and ends.
            if (!UpdateCache(go) || null == skill)
            {
                UnityEngine.Debug.LogError("OverlapColliderEvent Init Error");
                Finish();
                return;
            }
            // Starts at -1 so the first pass's increment lands on entry 0.
            index = -1;


            // Timer with zero due time fires at once, then every period; with checkingTime 0.5 the
            // passes run at 0, 0.5, 1.0 seconds and so on.
            if (!checkingTime.IsNone && checkingTime.Value > 0)
            {
                disposable = UniRx.Observable.Timer(TimeSpan.FromSeconds(0), System.TimeSpan.FromSeconds(checkingTime.Value), UniRx.Scheduler.MainThread)
                    .Subscribe(ll => OverlapCollider());
            }
            else
            {
                OverlapCollider();
            }

        }


        void OverlapCollider()
        {
            bool openColliderReset = false;
            // The overlap query needs an enabled collider, so a disabled one is switched on for
            // this pass and switched off again at the end.
            if (ForcedOpenCollider2D.Value && !collider2D.enabled)
            {
                openColliderReset = true;
                collider2D.enabled = true;
            }


            var wraper = UnityEngineExtends.OverlapColliderDefault(collider2D);

            index++;


            // Wraps the cycle: with three attack entries the passes use 0, 1, 2, 0, 1 and so on.
            if (index >= skill.attacks.Length) index = 0;
            int tempIndex = 0;
            // skillIndex overrides the choice, but index still advances each pass.
            if (skillIndex != -1)
            {
                tempIndex = skillIndex;
            }
            else
            {
                tempIndex = index;
            }


            var attackItem = skill.attacks[tempIndex];

            // Default attacker is the BattleObject above the target object; a set battleObj
            // replaces it inside the loop.
            BattleObject ao = go.GetComponentInParent<BattleObject>();

            PlayMakerFSM target;

            PlayMakerFSM[] targetFsms;

            // Each overlapped collider is handled on its own, so one target with two overlapping
            // colliders is processed twice.
            for (int i = 0; i < wraper.num; i++)
            {
                targetFsms = wraper.result[i].gameObject.GetComponentsInParent<PlayMakerFSM>();
                
                // Array.Find returns the first FSM with the wanted name, or null when none
                // matches.
                target = Array.Find(targetFsms, (PlayMakerFSM makerFsm) => makerFsm.FsmName == findFsmName.Value);

                if (null == target) continue;

                // The tag and layer filter is applied to the overlapped collider itself, not to
                // the FSM's object.
                if (!Checking(wraper.result[i])) continue;


                // Both branches run the same depth test; they differ only in the reference
                // transform, the resolved target object or the FSM owner.
                if (isUseOverlap)
                {
                    //攻击距离深度判断
                    var depthRole = target.GetComponent<Role>();
                    // A target without Role is tested with a zero hit depth.
                    if (!UnityExtend.CheckDepth(go.transform, target.transform, attackItem.depthUp, attackItem.depthDown,
                        null == depthRole ? Vector2.zero : depthRole.hitDepth))
                    {
                        continue;
                    }
                }
                else
                {
                    var depthRole = target.GetComponent<Role>();
                    if (!UnityExtend.CheckDepth(this.Owner.transform, target.transform, attackItem.depthUp, attackItem.depthDown,
                        null == depthRole ? Vector2.zero : depthRole.hitDepth))
                    {
                        continue;
                    }
                }



                var targetBattleObject = target.GetComponentInParent<BattleObject>();

                if (!battleObj.IsNone && battleObj.Value != null)
                {
                    ao = (BattleObject)battleObj.Value;
                }

                // Starts from the attack entry's base damage; GetDamages may change damage, crit
                // and block through its ref arguments.
                int damage = attackItem.damage;

                bool isCrit = false;
                bool isBlock = false;

                // Without a BattleObject on the target, the raw damage is used with no crit and no
                // block.
                if (null != targetBattleObject)
                {
                    BattleObject.GetDamages(ref damage, ref isCrit, targetBattleObject, battleObj, ao, skill, attackItem, ref isBlock, this.collider2D.bounds.center.x);
                }

                // Hit point is the bounds point nearest the object, lifted to the top of the
                // bounds: bounds with y from 1 to 3 and the object at y 0 give y 3.
                Func<Bounds, GameObject, Vector3> bPoint = (bounds, go) =>
                {
                    var p = bounds.ClosestPoint(go.transform.position);
                    //y 取包围盒顶部
                    p.y = Mathf.Max(bounds.min.y, bounds.max.y);
                    return p;
                };



                DamageArgs damageArgs = new DamageArgs(damage, attackItem.force, target.transform.position,
                    bPoint(this.collider2D.bounds, go),
                    (FaceDirection)faceDirection.Value,
                    BeatenAnimation.Ordinary, BeatenType.Skill, skill.hitEffect, isCrit, isBlock);


                //进行受击判定
                target.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
                // The target FSM must declare object variables with these names; they are filled
                // before the event so the receiving state can read them.
                target.Fsm.GetFsmObject("attackObject").Value = ao;
                target.SendEvent(SendEvent.Value);
            }

            // Restores the disabled state only when this pass enabled the collider.
            if (openColliderReset)
            {
                collider2D.enabled = false;
            }
            
        }

        public override void OnExit()
        {
            base.OnExit();
            // Stops the repeating timer so checks end when the state is left.
            if (null != disposable) disposable.Dispose();
        }




        /// <summary>
        /// Same tag and layer rule as the trigger actions: both tests must pass.
        /// </summary>
        bool Checking(Collider2D oCollider)
        {
            if (!GameUtils.IsTag(collideTags, oCollider.tag)
                || !GameUtils.IsLayer(collideLayers, oCollider.gameObject.layer))
            {
                return false;
            }

            return true;
        }
    }
}
