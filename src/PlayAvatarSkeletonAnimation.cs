/*
 * Plays an animation on a Role's avatar and can fire an FSM event when the Spine animation state
 * reports completion. The requested name is first mapped through EquipManager.GetWpnTypeAnim for
 * that role. The Complete handler is attached on entry and removed either when it fires or when
 * the state exits.
 */
using UnityEngine;
using System;
using Spine;
using Spine.Unity;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Spine")]
public class PlayAvatarSkeletonAnimation : ComponentAction<Role>
{
    [RequiredField]
    [HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;
    public FsmBool useFsmVar;

    public FsmString animName;

    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    [HutongGames.PlayMaker.Tooltip("是否循环")]
    public FsmBool loop;

    public FsmBool ignoreSame = false;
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

        // While role.IsAnimation is false, the action neither plays nor finishes, and it hooks no
        // completion event.
        if(!role.IsAnimation)
        {
            return ;
        }

        // A looping request for the animation already on the skeleton is left alone, so that
        // animation is not restarted; in this case timeScale is not reapplied either.
        if(role.avatar.skel.AnimationName == GameUtils.GetModule<EquipManager>().GetWpnTypeAnim(role, animName.Value) && loop.Value)
        {

        }
        else
        {
            role.avatar.Play(layer.Value, GameUtils.GetModule<EquipManager>().GetWpnTypeAnim(role, animName.Value), loop.Value,ignoreSame.Value, 0f);
            // TimeScale is set on the whole animation state, so it scales every layer and not only
            // the one just played.
            role.avatar.skel.state.TimeScale = timeScale.Value;
		}

        //播完事件
        if(finishEvent!=null)
        {
            role.avatar.skel.state.Complete += OnplayComplete;
        }

        
    }

    void OnplayComplete(TrackEntry trackEntry)
    {
        // The handler unsubscribes before raising the event, so it fires only once; otherwise the
        // state-wide Complete event would keep calling it.
        role.avatar.skel.state.Complete -= OnplayComplete;
        Fsm.Event(finishEvent);
    }

    public override void OnExit()
    {
        base.OnExit();
        if(finishEvent!=null && role != null)
        {
            // Removing the handler here covers the case where the state is left before the
            // animation completes.
            role.avatar.skel.state.Complete -= OnplayComplete;
        }
    }
}
