/*
 * Reads which way a Spine skeleton faces and stores it in an FSM enum. A flipped skeleton reads as
 * LEFT and an unflipped one as RIGHT. On entry, UpdateCache resolves the target object's Avatar.
 * While isUpdate is true, OnUpdate repeats the read every frame.
 */
using UnityEngine;
using System;
using Spine.Unity;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Spine")]
public class GetSkeletonAnimationDirection : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum setDirectionValue = null;

    [HutongGames.PlayMaker.TooltipAttribute("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        // As GetDirection, this finishes at once unless isUpdate is set, in which case OnUpdate
        // keeps running.
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }
        UpdateDirection();
        if (!isUpdate.Value)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        if (isUpdate.Value)
        {
            UpdateDirection();
        }
    }

    void UpdateDirection()
    {
        // Only FlipX is read; the skeleton's position and its current animation play no part.
        this.setDirectionValue.Value = (avatar.skel.Skeleton.FlipX == true ? FaceDirection.LEFT : FaceDirection.RIGHT);
    }
}
