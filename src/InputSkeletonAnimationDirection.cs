/*
 * Turns a Spine skeleton to follow the Horizontal input axis by setting its FlipX. OnEnter
 * resolves the Avatar and its optional Role, then applies the input once without finishing. After
 * that, OnUpdate keeps applying it each frame only while isUpdate is true.
 */
using UnityEngine;
using System;
using Spine.Unity;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Spine")]
public class InputSkeletonAnimationDirection : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    private Role role;

    [HutongGames.PlayMaker.TooltipAttribute("The name of the animation to play.")]
    public FsmBool isUpdate = false;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }

        // Role may be absent, in which case turning is never gated.
        role = avatar.GetComponent<Role>();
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
        float horizontal = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
        // An axis of exactly 0 keeps the current facing. An axis of 0.5 sets FlipX true, and -0.5
        // sets it false.
        if(horizontal!=0)
        {
            // When a Role is present, input only turns the skeleton while role.IsTurn holds.
            if(role == null || (role!=null && role.IsTurn))
            {
                avatar.skel.skeleton.FlipX = horizontal >=0 ? true:false;
            }
            
        }
    }
}
