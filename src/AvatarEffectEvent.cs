/*
 * Plays the skill's sounds on "audio" animation events while the state is active. Each event takes
 * the next entry of skill.audios and wraps back to the first after the last. "flash" and "blur"
 * events are recognised but do nothing.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UniRx;

[ActionCategory("MyAction/Avatar")]
public class AvatarEffectEvent : HutongGames.PlayMaker.Actions.ComponentAction<Avatar>
{
	[RequiredField]
	[CheckForComponent(typeof(Avatar))]
	[HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
	public FsmOwnerDefault gameObject;
	[RequiredField]
	public AttackSkill skill;
	private int audioIdx;
	public override void OnEnter()
	{
		base.OnEnter();
		GameObject iGameObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
		if (!UpdateCache(iGameObject) || null == skill)
		{
			this.Finish();
			UnityEngine.Debug.LogError("AvatarAttackEvent 参数错误");
			return;
		}
		// -1 so that the first "audio" event plays entry 0.
		audioIdx = -1;
		avatar.onEvent += this.OnEvent;
        GameUtils.CheckSkill(avatar, skill, "audio", skill.audios.Length);
    }		
	
	
	public override void OnExit()
	{
		base.OnExit();
		avatar.onEvent -= this.OnEvent;
	}
	
	
	private void OnEvent(Avatar.Event evt)
	{
		if (evt.name == "audio")
		{
			audioIdx += 1;
			// With 2 audio entries, successive events play 0, 1, 0, 1.
			if (audioIdx >= skill.audios.Length)
			{
				audioIdx = 0;
			}
			GameUtils.PlayAudio(skill.audios[audioIdx].audioName);
		}
		if (evt.name == "flash")
		{
			return;
		}
		if (evt.name == "blur")
		{
			return;
		}
	}
}
