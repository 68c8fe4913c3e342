/*
 * A stab trap that cycles Close → Warning → Open → Close. While closed, a qualifying role entering
 * the trigger starts it, unless dependTrigger leaves starting to external Trigger calls. Trigger
 * waits delayTime. StartTrap then shows the warning for warningTime, opens, and damages
 * overlapping roles on a damageLoopTime tick for holdTime. rolsTimes stores each role's last hit
 * time, limiting every role to one hit per damageLoopTime. After closing, Loop traps restart after
 * loopTime; others restart at once if a target is still on them, else clear isRun so the next
 * Trigger can fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Spine.Unity;

public class TrapStab : TrapBase
{
    [SerializeField]
    public TrapType TrapType;

    private TrapStatus trapStatus;

    private Collider2D collider2D;

    [Tooltip("延迟时间")]
    public float delayTime;

    [Tooltip("攻击间隔")]
    public float damageLoopTime = 1;

    [Tooltip("伤害")]
    public int damage = 10;

    [Tooltip("预警时间")]
    public float warningTime = 2;

    [Tooltip("持续时间")]
    public float holdTime = 6f;
    /// <summary>
    /// fall_down starts this long before the trap closes. The field is static, so every TrapStab
    /// shares it.
    /// </summary>
    static float backTime = .5f;

    [Tooltip("循环时间,只有类型为循环的时候才有效")]
    public float loopTime = 3f;

    public bool VerticalAnimationType = true;

    /// <summary>
    /// Last hit time per role, read by TryDamageTarget. It is cleared whenever the trap closes, so
    /// hit history never carries over between openings.
    /// </summary>
    private Dictionary<Role, float> rolsTimes = new Dictionary<Role, float>();

    SkeletonAnimation[] skeletonAnimations;

    void OnDestroy()
    {
        rolsTimes.Clear();
    }

    void PlayAnimation(string name)
    {
        if (skeletonAnimations == null) return;
        // Vertical traps use alternate clip names with a 2 suffix; for example, attack becomes
        // attack2.
        if(VerticalAnimationType) name += "2";
        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            skeletonAnimations[i].AnimationName = name;
        }
    }
    void Start()
    {
        collider2D = gameObject.GetComponent<Collider2D>();
        // The trigger component is added at runtime. The object needs a Collider2D marked as a
        // trigger for enter events to arrive.
        var trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();
        skeletonAnimations = gameObject.GetComponentsInChildren<SkeletonAnimation>();
        PlayAnimation("stand");
        trigger.OnTriggerEnter2DAsObservable()
            .Subscribe(collision =>
            {
                if(!CheckJumpLayer(collision.gameObject))return;
                var role = collision.gameObject.GetComponentInParent<Role>();
                if (!IsRoleTarget(role))
                    return;
                   
                if (!CheckDepth(role.transform)) return;

                if (trapStatus == TrapStatus.Close)
                {
                    if(!dependTrigger)
                        Trigger();
                }
                else if(trapStatus == TrapStatus.Open)
                {
                    if (!rolsTimes.ContainsKey(role))
                    {
                        rolsTimes.Add(role, 0);
                    }
                    // An entry while open records the current time without dealing damage. This
                    // postpones the role's first hit by damageLoopTime.
                    rolsTimes[role] = Time.time;
                }
            })
            .AddTo(gameObject);
        trapStatus = TrapStatus.Close;
    }

    public override void Trigger()
    {
        // isRun stops overlapping activations from starting a second cycle. Loop traps never clear
        // it again, so they run until destroyed.
        if (isRun)
            return;
        isRun = true;
        if (delayTime > 0)
        {
            // The timer is tied to this object, so destroying the trap during the delay cancels
            // the start.
            Observable.Timer(TimeSpan.FromSeconds(delayTime)).Subscribe(
                l =>
                {
                    StartTrap();
                }
                ).AddTo(gameObject);
        }
        else
        {
            StartTrap();
        }
    }

    private void StartTrap()
    {
        // In Warning, enter events neither start the trap nor record hit times.
        trapStatus = TrapStatus.Warning;

        PlayAnimation("pre_attack");
        Observable.Timer(TimeSpan.FromSeconds(warningTime)).Subscribe(
            l =>
            {
                trapStatus = TrapStatus.Open;
                PlayAnimation("attack");
                // The due time is zero, so the first damage check runs as soon as the trap opens.
                // Later checks run every damageLoopTime seconds on the main thread.
                var damageTick = Observable.Timer(TimeSpan.FromSeconds(0),TimeSpan.FromSeconds(damageLoopTime), Scheduler.MainThread).Subscribe(
                    ll =>
                    {
                        OverlapCollider overlapCollider = collider2D.OverlapColliderTrap();
                        for (int i = 0; i < overlapCollider.num; i++)
                        {
                            if (!CheckJumpLayer(overlapCollider.result[i].gameObject)) continue;
                            var role = overlapCollider.result[i].GetComponentInParent<Role>();
                            if (!IsRoleTarget(role))
                                continue;
                            if (!CheckDepth(role.transform)) continue;

                            // The check and the timestamp below together give each role at most
                            // one hit per tick. Even with several of its colliders overlapping,
                            // the second collider sees a difference of 0 and is skipped.
                            if (!TryDamageTarget(role)) continue;
                            rolsTimes[role] = Time.time;
                            Hurt(role, damage);
                        }
                    });
                damageTick.AddTo(gameObject);

                // For example, with holdTime 6, fall_down starts 5.5 s after opening and the trap
                // closes at 6 s.
                Observable.Timer(TimeSpan.FromSeconds(holdTime- backTime)).Subscribe(
                    l1 =>
                    {
                        PlayAnimation("fall_down");
                    }
                    ).AddTo(gameObject);
                Observable.Timer(TimeSpan.FromSeconds(holdTime)).Subscribe(
                    l1 =>
                    {
                        trapStatus = TrapStatus.Close;
                        PlayAnimation("stand");
                        // The tick is stopped and rolsTimes cleared before any restart, so the
                        // next opening starts with no hit history.
                        damageTick.Dispose();
                        rolsTimes.Clear();
                        if (TrapType == TrapType.Loop)
                        {
                            Observable.Timer(TimeSpan.FromSeconds(loopTime)).Subscribe(
                                l2 =>
                                {
                                    StartTrap();
                                }
                                ).AddTo(gameObject);
                        }
                        else
                        {
                            if (!dependTrigger)
                            {
                                // A one-shot trap checks for a target still standing on it. If one
                                // is found, the cycle repeats at once, skipping delayTime, and
                                // isRun stays true.
                                OverlapCollider overlapCollider = collider2D.OverlapColliderTrap();
                                bool isTriggerPlayer = false;
                                for (int i = 0; i < overlapCollider.num; i++)
                                {
                                    if (!CheckJumpLayer(overlapCollider.result[i].gameObject)) continue;
                                    var role = overlapCollider.result[i].GetComponentInParent<Role>();
                                    if (!IsRoleTarget(role))
                                        continue;
                                    if (!CheckDepth(role.transform)) continue;
                                    isTriggerPlayer = true;
                                }
                                if (isTriggerPlayer)
                                {
                                    StartTrap();
                                }
                                else
                                {
                                    isRun = false;
                                }
                            }
                            else
                            {
                                // A trap started by an external trigger becomes ready again and
                                // waits for the next Trigger call.
                                isRun = false;
                            }
                        }
                    }
                    ).AddTo(gameObject);
            }
            ).AddTo(gameObject);
    }

    private bool TryDamageTarget(Role role)
    {
        if (!IsRoleTarget(role))
            return false;
        // A role seen for the first time gets a 0 entry, so it passes whenever Time.time is at
        // least damageLoopTime.
        if (!rolsTimes.ContainsKey(role))
        {
            rolsTimes.Add(role, 0);
        }

        float time = rolsTimes[role];

        if (Time.time - time >= damageLoopTime)
            return true;
        else
            return false;
    }
}
