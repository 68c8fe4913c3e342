/*
 * Tweens a sprite renderer's color linearly to a target while a separate timer fires an FSM event
 * after a hold time. Leaving the state disposes the timer and kills the tween, so neither outlives
 * the state.
 */
using System;
using DG.Tweening;
using HutongGames.PlayMaker;
using UniRx;
using UnityEngine;

[ActionCategory("MyAction")]
public class DOColor : FsmStateAction
{
    //### START PUBLIC
    public SpriteRenderer spriteRenderer;
    public FsmColor color;
    public FsmFloat durationTime;
    public FsmFloat holdTime;

    public LoopType LoopType;
    public FsmInt loopNum;
    public FsmEvent sendEvent;

    //### END PUBLIC

    private IDisposable disposable;
    private Tweener tweener;

    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        base.OnEnter();
        tweener = spriteRenderer.DOColor(color.Value, durationTime.Value).SetEase(Ease.Linear);
        tweener.SetLoops(loopNum.Value, LoopType);
        // The timer runs from state entry, independent of tween length and loops, so a hold time
        // shorter than the tween fires the event mid-tween.
        disposable = Observable.Timer(TimeSpan.FromSeconds(holdTime.Value)).Subscribe(l => { Fsm.Event(sendEvent); });
    }

    //-------------------------------------------------
    // 退出状态
    //-------------------------------------------------
    public override void OnExit()
    {
        base.OnExit();
        if (disposable != null) disposable.Dispose();
        if (tweener != null) tweener.Kill();
    }
}
