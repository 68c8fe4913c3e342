/*
 * Starts an animation on a track of a SkeletonAnimation and can raise an FSM event when the Spine
 * state reports a completion. The animation name is mapped through EquipManager.GetWpnTypeAnim
 * using the FSM owner's Role, not the target's. The handler is attached on entry and detached when
 * it fires or when the state exits.
 */
using UnityEngine;
using System;
using Spine;
using Spine.Unity;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Spine")]
public class PlaySkeletonAnimation : ComponentAction<Spine.Unity.SkeletonAnimation>
{
    [RequiredField]
    [HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    public FsmString animName;

    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    [HutongGames.PlayMaker.Tooltip("是否循环")]
    public FsmBool loop;

    [HutongGames.PlayMaker.Tooltip("直接跳转到尾")]
    public bool isGoToEnd;

    [HutongGames.PlayMaker.Tooltip("播放层(可以同时播放多个动画)")]
    public FsmInt layer = 0;

    [HutongGames.PlayMaker.Tooltip("播放速度缩放")]
    public FsmFloat timeScale = 1;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if(!UpdateCache(go))
        {
            Finish();
            return ;
        }
        // SetAnimation replaces whatever was playing on the track numbered layer and returns the
        // new entry, which isGoToEnd then adjusts.
        var track = skeletonAnimation.state.SetAnimation(layer.Value,
            GameUtils.GetModule<EquipManager>().GetWpnTypeAnim(base.Owner.GetComponent<Role>(),animName.Value), loop.Value);
        skeletonAnimation.state.TimeScale = timeScale.Value;
		if (isGoToEnd)
		{
			// Setting TrackTime to TrackEnd moves the entry straight to its end point.
			track.TrackTime = track.TrackEnd;
		}

        //播完事件
        if(finishEvent!=null)
        {
            skeletonAnimation.state.Complete += OnplayComplete;
        }
    }

    void OnplayComplete(TrackEntry trackEntry)
    {
        // The handler removes itself before sending finishEvent, so each play sends the event
        // once.
        skeletonAnimation.state.Complete -= OnplayComplete;
        Fsm.Event(finishEvent);
    }

    public override void OnExit()
    {
        base.OnExit();
        if(finishEvent!=null)
        {
            // Detaching here covers leaving the state before any completion arrives.
            skeletonAnimation.state.Complete -= OnplayComplete;
        }
    }
}
