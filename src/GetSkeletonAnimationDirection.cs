using UnityEngine;
using System;
using Spine.Unity;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// Reads facing from the skeleton: FlipX true gives LEFT, false gives RIGHT.
/// </summary>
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
        // Unlike GetDirection, this never calls Finish on success, so OnUpdate keeps running while
        // isUpdate is set.
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }
        UpdateDirection();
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
        this.setDirectionValue.Value = (avatar.skel.Skeleton.FlipX == true ? FaceDirection.LEFT : FaceDirection.RIGHT);
    }
}
