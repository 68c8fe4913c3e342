/*
 * Adds temporary weight to a named FSM during a skill's "weight" windows. Events alternate between
 * opening and closing a window. Opening adds the next skill.endure entry's addWeight to the FSM's
 * "additionalWeight" int, and closing subtracts it again. Leaving the state while a window is open
 * subtracts the weight too.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UniRx;

[ActionCategory("MyAction/Avatar")]
public class AvatarEndureEvent:HutongGames.PlayMaker.Actions.ComponentAction<Avatar>
{
	[RequiredField]
	[CheckForComponent(typeof(Avatar))]
	[HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
	public FsmOwnerDefault gameObject;
	public FsmString fsmName;
	[HutongGames.PlayMaker.Tooltip("技能数据")]
	[RequiredField]
	public AttackSkill skill;
	private PlayMakerFSM playMakerFsm;
	private bool isEndure;
	private bool isAdd;
	private int endureIdx;
	private int addWeight;
	public override void OnEnter()
	{
		base.OnEnter();
		// A skill with no endure entries ends the action at once and logs nothing.
		if (skill == null || skill.endure == null || skill.endure.Length == 0)
		{
			Finish();
			return;
		}
		endureIdx = -1;
		addWeight = 0;
		GameObject iGameObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
		playMakerFsm = PlayMakerFSM.FindFsmOnGameObject(base.Owner, fsmName.Value);
		if( !UpdateCache(iGameObject) || playMakerFsm == null )
		{
			this.Finish();
			UnityEngine.Debug.LogError("AvatarEndureEvent 参数错误");
			return;
		}
		avatar.onEvent += this.OnEvent;
		avatar.onComplete += this.OnComplete;
		isEndure = false;
		isAdd = false;
        // Two "weight" events, one to open and one to close, are expected for each endure entry.
        GameUtils.CheckSkill(avatar, skill, "endure", skill.endure.Length*2);
    }		
	/// <summary>
	/// Animation completion restarts the entry sequence from the first endure entry.
	/// </summary>
	private void OnComplete()
	{
		endureIdx = -1;
	}
	/// <summary>
	/// 退出
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		if (this.avatar != null)
		{
			avatar.onEvent -= this.OnEvent;
			avatar.onComplete -= this.OnComplete;
		}
		//状态退出之后清楚护体效果
		if(this.playMakerFsm != null && this.isEndure && this.isAdd)
		{
			this.playMakerFsm.Fsm.GetFsmInt("additionalWeight").Value -= this.addWeight;
		}
	}
	/// <summary>
	/// With two entries: event 1 adds endure[0], event 2 removes it, event 3 adds endure[1], and
	/// event 4 removes it.
	/// </summary>
	private void OnEvent(Avatar.Event evt)
	{
		if (evt.name == "weight")
		{
			isEndure = !isEndure;
			if (isEndure)
			{
                endureIdx += 1;
                addWeight = skill.endure[endureIdx].addWeight;
				isAdd = true;
				playMakerFsm.Fsm.GetFsmInt("additionalWeight").Value += addWeight;
			}
			else
			{
				isAdd = false;
				playMakerFsm.Fsm.GetFsmInt("additionalWeight").Value -= addWeight;
			}
		}
	}
}
