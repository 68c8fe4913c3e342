/*
 * Waits for a Role to land. Each LateUpdate, a UniRx subscription checks OnTheGround; once it is
 * true, the action finishes, sends finishEvent and clears the subscription. The subscription lives
 * in a CompositeDisposable created on entry, which OnExit also clears.
 */
using UnityEngine;
using System;
using UniRx;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Player")]
public class PlayerJumpEnd : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Player))]
    public FsmOwnerDefault gameObject;

    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    private CompositeDisposable disposable;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        // If the target cannot be resolved, the action ends and logs an error without ever sending
        // finishEvent.
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("参数错误");
            return;
        }

        disposable = new CompositeDisposable();

        Observable.EveryLateUpdate().Subscribe((_) =>
            {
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
        // Leaving the state before landing stops the poll too.
        if (disposable != null)
        {
            disposable.Clear();
        }
    }
}
