/*
 * A PlayMaker state action that turns the avatar's "attack" animation events into hits while its
 * state is active. Each event moves a wrapping index through skill.attacks, finds colliders on the
 * hit layer inside the attack collider's bounds, and hands damage to a named FSM on each target.
 * It also starts camera shake or slow motion for attacks that take effect whether or not anything
 * is hit. It then sets a horizontal target point, and a fixed-update subscription moves the owner
 * toward that point. OnEnter sets up the event handler and subscription, and OnExit removes both.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UniRx;


[ActionCategory("MyAction/Avatar")]
public class AvatarAttackEvent : HutongGames.PlayMaker.Actions.ComponentAction<Avatar>
{
    [RequiredField, CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;
    [CheckForComponent(typeof(Collider2D)), RequiredField]
    public FsmOwnerDefault colliderObj;
    [HutongGames.PlayMaker.Tooltip("技能数据")]
    [RequiredField]
    public AttackSkill skill;
    [UIHint(UIHint.Tag)]
    [HutongGames.PlayMaker.Tooltip("Filter by Tag.")]
    public FsmString[] collideTags;
    [RequiredField]
    public FsmString targetFsmName;
    [ObjectType(typeof(BattleObject))] public FsmObject battleObj;
    private GameObject go;
    /// <summary>
    /// Stays -1 until the first "attack" event, then cycles 0..attacks.Length-1. OnEvent,
    /// TryDoAttack and UpdatePos all read it.
    /// </summary>
    private int attackIdx;
    /// <summary>
    /// Movement speed from the role's mspd property scaled by 0.001, so mspd 3000 gives 3 units per
    /// second. If the avatar has no role, it keeps whatever value it already had.
    /// </summary>
    private float speed;
    /// <summary>
    /// Horizontal goal set by each attack event when the skill has move data. UpdatePos steps
    /// toward it.
    /// </summary>
    private Vector3 curTargetPos;
    private Collider2D collider;
    /// <summary>
    /// Holds the fixed-update subscription so that OnExit can stop UpdatePos.
    /// </summary>
    private CompositeDisposable disposable;

    public override void OnEnter()
    {
        base.OnEnter();
        go = base.Fsm.GetOwnerDefaultTarget(gameObject);
        var colliderObj = base.Fsm.GetOwnerDefaultTarget(this.colliderObj);
        // Any missing piece ends the action before the event handler or the subscription is
        // attached.
        if (!UpdateCache(go) || colliderObj == null || skill == null)
        {
            Finish();
            Debug.LogError("AvatarAttackEvent 参数错误");
            return;
        }
        collider = colliderObj.GetComponent<Collider2D>();
        avatar.onEvent += OnEvent;
        attackIdx = -1;
        if(avatar.role != null)
        {
            speed = avatar.role.battleObj.GetProp(PropType.mspd) * 0.001f;
        }
        GameUtils.CheckSkill(avatar, skill, "attack", skill.attacks.Length);
        disposable = new CompositeDisposable();
        // UpdatePos runs on every physics step until OnExit disposes this.
        Observable.EveryFixedUpdate().Subscribe(_ => UpdatePos()).AddTo(disposable);
    }

    /// <summary>
    /// Applies the current attack to one overlapped collider. It keeps the tag filter and needs an
    /// FSM named targetFsmName on the object holding the collider's parent FSM. It also needs the
    /// depth check to pass. It then writes the damage data into that FSM and sends "beaten".
    /// attackCoCenterX is the attack collider's centre x and is passed on to the damage
    /// calculation.
    /// </summary>
    private void TryDoAttack(Collider2D collider2D, float attackCoCenterX = 0f)
    {
        if (!GameUtils.IsTag(collideTags, collider2D.tag)) return;
        PlayMakerFSM mainFsm = collider2D.gameObject.GetComponentInParent<PlayMakerFSM>();
        if (mainFsm == null) return;
        PlayMakerFSM[] fsmArray = mainFsm.GetComponents<PlayMakerFSM>();
        if (fsmArray.Length == 0) return;
        // Array.Find yields null when no FSM on that object has the configured name, so the hit is
        // dropped.
        PlayMakerFSM targetFsm = Array.Find(fsmArray, (makerFsm) => makerFsm.FsmName == targetFsmName.Value);
        if (targetFsm == null) return;
        // attackIdx is already advanced by OnEvent before any TryDoAttack call, so it is at least
        // 0 here.
        AttackArgs attack = skill.attacks[attackIdx];
        Role targetRole = targetFsm.GetComponent<Role>();
        // The target's Role supplies its hit depth. A target without a Role is checked with a zero
        // depth.
        if (UnityExtend.CheckDepth(base.Owner.transform, targetFsm.transform, attack.depthUp, attack.depthDown, targetRole == null ? Vector2.zero : targetRole.hitDepth))
        {
            BattleObject attackObj = null;
            // The attacker is the battleObj variable when it is set. Otherwise it is the nearest
            // BattleObject above the owner object.
            if (!battleObj.IsNone && battleObj.Value != null)
            {
                attackObj = (BattleObject)battleObj.Value;
            }
            if (null == attackObj)
            {
                attackObj = go.GetComponentInParent<BattleObject>();
            }
            BattleObject target = collider2D.GetComponentInParent<BattleObject>();
            int damage = attack.damage;
            bool isCrit = false;
            bool isBlock = false;
            if (target != null)
            {
                // Damage starts at the attack's base value. When the target has a BattleObject,
                // GetDamages can change damage, crit and block through its ref parameters.
                // Otherwise the base value is sent unchanged.
                BattleObject.GetDamages(ref damage, ref isCrit, target, battleObj, attackObj, skill, attack, ref isBlock, attackCoCenterX);
            }
            //func
            Func<Bounds, GameObject, Vector3> func = (bounds, go) =>
            {
                // Hit point: the point on the target's bounds closest to the attacker, lifted to
                // the top edge. For bounds (0,0)-(2,4) and an attacker at (5,1), this gives (2,1)
                // and then (2,4).
                Vector3 pos = bounds.ClosestPoint(go.transform.position);
                pos.y = Mathf.Max(bounds.min.y, bounds.max.y);
                return pos;
            };

            DamageArgs value = new DamageArgs(damage, attack.force, this.go.transform.position, func(collider2D.bounds, this.go), avatar.faceDirection, attack.BeatenAnimation, BeatenType.Skill, skill.hitEffect, isCrit, isBlock);

            if (attack.shock.takeOnAttack)
            {
                ShockArgs shock = attack.shock;
                GameUtils.Scene.camFollow.StartShake(shock.interval, shock.count, shock.valueX, shock.valueY);
            }
            // Slow motion starts only when the time scale is exactly 1, so overlapping hits do not
            // compound. The saved scale is put back after the duration.
            if (Mathf.Approximately(1f, Time.timeScale) && attack.timeScale.takeOnAttack)
            {
                TimeScaleArgs timeScale = attack.timeScale;
                var curTimeScale = Time.timeScale;
                Time.timeScale = timeScale.scale;
                Observable.Timer(TimeSpan.FromSeconds(timeScale.duration)).Subscribe(_ => {
                    Time.timeScale = curTimeScale;
                });
            }

            // The target FSM needs object variables "damageArgs" and "attackObject". They are set
            // before "beaten" is sent, so its handler sees them.
            targetFsm.Fsm.GetFsmObject("damageArgs").Value = value;
            targetFsm.Fsm.GetFsmObject("attackObject").Value = attackObj;
            targetFsm.SendEvent("beaten");
        }
    }
    public override void OnExit()
    {
        base.OnExit();
        if (disposable != null) disposable.Dispose();
        if (avatar != null) avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        // Only "attack" events are handled; every other event name is ignored.
        if (string.Compare(evt.name, "attack") == 0)
        {
            // Wraps around: with 3 attacks, successive events give 0, 1, 2, 0.
            attackIdx += 1;
            if (attackIdx >= skill.attacks.Length)
            {
                attackIdx = 0;
            }

            // While an Attack trigger exists and this skill's id is listed in
            // GlobalConfig.AttackIDs, the trigger manager's skill level follows the current attack
            // index.
            if(GameUtils.GetModule<TriggerManager>().IfTriggerExist(TriggerType.Attack) && GameUtils.IsVariableInArray<int>(GlobalConfig.AttackIDs, skill.id))
            {
                //协助攻击重置技能等级
                GameUtils.GetModule<TriggerManager>().CurSkillLevel = attackIdx;
            }
            
            //攻击判断
            if (collider.enabled)
            {
                Bounds bounds = collider.bounds;
                // min is the top-left corner and max the bottom-right corner of the attack
                // collider's bounds. Only the hit layer is searched.
                Vector2 min = new Vector2(bounds.center.x - bounds.extents.x, bounds.center.y + bounds.extents.y);
                Vector2 max = new Vector2(bounds.center.x + bounds.extents.x, bounds.center.y - bounds.extents.y);
                Collider2D[] hits = GameUtils.AttackAreaMulti(min, max, 1 << LayersMgr.HitLayer);
                for (int i = 0; i < hits.Length; i++)
                {
                    TryDoAttack(hits[i], bounds.center.x);
                }
            }
            // Attacks whose shake is not tied to a hit shake here, once per event, when they have
            // a positive interval. Hit-tied shakes are handled in TryDoAttack.
            if (!skill.attacks[attackIdx].shock.takeOnAttack && 0f < skill.attacks[attackIdx].shock.interval)
            {
                ShockArgs shock = skill.attacks[attackIdx].shock;

                GameUtils.Scene.camFollow.StartShake(shock.interval, shock.count, shock.valueX, shock.valueY);
            }
            // Same split for slow motion: the effect is applied here only when it is not tied to a
            // hit, has a positive duration, and the time scale is 1.
            if (Mathf.Approximately(1f, Time.timeScale) && !skill.attacks[attackIdx].timeScale.takeOnAttack && 0f < skill.attacks[attackIdx].timeScale.duration)
            {
                TimeScaleArgs timeScale = skill.attacks[attackIdx].timeScale;
                var curTimeScale = Time.timeScale;
                Time.timeScale = timeScale.scale;
                Observable.Timer(TimeSpan.FromSeconds(timeScale.duration)).Subscribe(_ => {
                    Time.timeScale = curTimeScale;
                });
            }
            if (null != skill.move && 0 < skill.move.Length)
            {
                // Distance = speed × time × scale, mirrored when facing left. With speed 3, time
                // 0.5, scale 2 and x = 10 facing left, the target x is 7. skill.move needs an
                // entry for every attack index reached.
                float move = this.speed * skill.move[this.attackIdx].time * skill.move[this.attackIdx].scale;
                if (FaceDirection.LEFT == avatar.faceDirection)
                {
                    move = -move;
                }
                this.curTargetPos = new Vector3(this.go.transform.position.x + move, this.go.transform.position.y, this.go.transform.position.z);
            }
        }
    }

    /// <summary>
    /// Steps toward curTargetPos on the XY plane. It does nothing before the first attack event or
    /// when there is no move data.
    /// </summary>
    private void UpdatePos()
    {
        if (null == skill.move || 0 >= skill.move.Length || 0 > this.attackIdx) return;

        Vector3 dir = Vector3.zero;
        Vector3 curPos = go.transform.position;
        dir.x = curTargetPos.x - curPos.x;
        dir.y = curTargetPos.y - curPos.y;
        // Step length per physics tick = speed × move scale × fixedDeltaTime. For example, 3 × 2 ×
        // 0.02 = 0.12 units.
        dir = dir.normalized * speed * skill.move[this.attackIdx].scale * Time.fixedDeltaTime;
        Vector3 targetPos = curPos + dir;
        PolyNav2D nav = PolyNav2D.current;
        bool isValid = false;
        if (nav != null)
        {
            isValid = nav.PointIsValid(targetPos);
        }
        // An off-mesh step is pulled back to the nearest navigation edge point. With no navigation
        // mesh present, the unclamped step is used.
        if (!isValid)
        {
            if (nav != null)
            {
                targetPos = nav.GetCloserEdgePoint(curPos, targetPos);
            }
            var delta = (this.go.transform.position - this.curTargetPos).magnitude;
            // Movement stops once within 0.2 units of the goal.
            if (0.2f > delta) return;
            this.go.transform.position = targetPos;
        }
        else if (isValid)
        {
            var delta = (this.go.transform.position - this.curTargetPos).magnitude;
            if (0.2f > delta) return;
            go.transform.position = targetPos;
        }
    }
}
