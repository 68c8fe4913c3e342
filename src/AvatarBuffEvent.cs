/*
 * While its state is active, each "buff" animation event from the avatar adds buff id to the
 * owner's BattleObject. OnEnter attaches the handler once the Avatar and BattleObject are found,
 * and OnExit detaches it.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UniRx;

[ActionCategory("MyAction/Avatar")]
public class AvatarBuffEvent:HutongGames.PlayMaker.Actions.ComponentAction<Avatar>
{
	[RequiredField]
	[CheckForComponent(typeof(Avatar))]
	[HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
	public FsmOwnerDefault gameObject;
	/// <summary>
	/// Buff id passed to BattleObject.AddBuff on every "buff" event.
	/// </summary>
	public int id;
	BattleObject battleObject;
	public override void OnEnter()
	{
		base.OnEnter();
		GameObject iGameObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
		battleObject = iGameObject.GetComponent<BattleObject>();
		if( !UpdateCache(iGameObject) || battleObject == null)
		{
			this.Finish();
			UnityEngine.Debug.LogError("AvatarEndureEvent 参数错误");
			return;
		}
		avatar.onEvent += this.OnEvent;
	}		
	
	
	public override void OnExit()
	{
		base.OnExit();
		avatar.onEvent -= this.OnEvent;
	}
	
	
	
	private void OnEvent(Avatar.Event evt)
	{
		if (evt.name == "buff")
		{
			battleObject.AddBuff(id);
		}
	}
}
