/*
 * On each "face_detect" animation event, the role's skeleton is turned to follow the horizontal
 * input axis, but only when the axis is not zero and the role allows turning. OnEnter attaches the
 * handler to the role's avatar, and OnExit detaches it.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UniRx;

[ActionCategory("MyAction/Avatar")]
public class AvatarFaceDetectEvent:HutongGames.PlayMaker.Actions.ComponentAction<Role>
{
	[RequiredField]
	[CheckForComponent(typeof(Role))]
	[HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
	public FsmOwnerDefault gameObject;
	public override void OnEnter()
	{
		base.OnEnter();
		GameObject iGameObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
		if( !UpdateCache(iGameObject))
		{
			this.Finish();
			UnityEngine.Debug.LogError("AvatarFaceDetectEvent 参数错误");
			return;
		}
		role.avatar.onEvent += this.OnEvent;
	}		
	public override void OnExit()
	{
		base.OnExit();			
		role.avatar.onEvent-= this.OnEvent;
	}
	
	private void OnEvent(Avatar.Event evt)
	{
		if (evt.name == "face_detect")
		{
			float h = CrossPlatformInputManager.GetAxis("Horizontal");						
			if (h != 0)
			{
                if (role == null || (role != null && role.IsTurn))
                {
					// Positive input sets FlipX true and negative input sets it false. Zero input
					// never reaches this line.
					role.avatar.skel.skeleton.FlipX = h >= 0 ? true : false;
				}
			}
		}
	}
}
