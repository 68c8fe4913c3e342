/*
 * Starts a jump on a Role and watches it every LateUpdate through a UniRx subscription held in a
 * CompositeDisposable. Each tick checks three exits: a negative heightDelta, a requested jump
 * attack once the role is high enough, and touching the ground. Each exit finishes the action,
 * sends its FSM event and clears the subscription. OnExit clears the subscription as well.
 */
using UnityEngine;
using System;
using UniRx;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Player")]
public class PlayerJump : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    public FsmOwnerDefault gameObject;
    
    public FsmFloat jumpVelocity;
    public FsmFloat gavityDelta;
    public FsmFloat attackMinHeight;
    public FsmFloat attackVelocity;
    public FsmFloat attackGravity;
    public FsmFloat attackTimer;

    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    [HutongGames.PlayMaker.Tooltip("播放中的攻击事件")]
    public FsmEvent attackEvent;


    private CompositeDisposable disposable;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("参数错误");
            return;
        }

        // A fresh container on each entry keeps a re-entered state from sharing the previous
        // subscription.
        disposable = new CompositeDisposable();
        role.StartJump(jumpVelocity.Value, gavityDelta.Value);
        
        Observable.EveryLateUpdate().Subscribe((_) =>
            {
                if(role.JumpAttr.isJumping)
                {
                    // A negative heightDelta during the jump ends this action with finishEvent.
                    if(role.JumpAttr.heightDelta<0)
                    {
                        Finish();
                        Fsm.Event(finishEvent);
                        disposable.Clear();
                    }

                    // The FSM must hold a bool named isJumpAttack. When it is set and the current
                    // height reaches attackMinHeight (for example 1.2 against a minimum of 1.0),
                    // the flag is cleared first so that the attack starts only once.
                    if(Fsm.GetFsmBool("isJumpAttack").Value 
                    && role.CurJumpHeight >= attackMinHeight.Value)
                    {
                        Fsm.GetFsmBool("isJumpAttack").Value = false;
                        
                        role.StartJumpAttack(attackVelocity.Value,attackGravity.Value,attackTimer.Value);
                        Finish();
                        Fsm.Event(attackEvent);
                        disposable.Clear();
                    }
                }
                // The ground check runs whether or not the role is jumping, so a role that is
                // grounded on the first tick ends the action there.
                if(role.OnTheGround())
                {
                    Finish();
                    Fsm.Event(finishEvent);
                    disposable.Clear();
                }
            }).AddTo(disposable);

    }

    public override void OnExit()
    {
        base.OnExit();
        // Leaving the state another way (a hit mid-jump) stops the poll too.
        if (disposable != null)
        {
            disposable.Clear();
        }
    }
}
