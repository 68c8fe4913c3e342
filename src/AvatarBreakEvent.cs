/*
 * Handles a skill's "break" events. If neither the continuous-attack flag nor the hold-attack flag
 * is set, it switches from the attack animation to the matching break animation. If either flag is
 * set, it clears both and lets the attack continue. The animation time of the attack is saved when
 * a break starts. OnUpdate uses it to resume the attack at that point if a flag turns on during
 * the break. Completion of the animation sends breakEvent.
 */
using HutongGames.PlayMaker;
using Spine;
using UnityEngine;

/// <summary>
/// 被击事件
/// </summary>
[ActionCategory("MyAction/Avatar")]
public class AvatarBreakEvent:HutongGames.PlayMaker.Actions.ComponentAction<Avatar>
{
	[RequiredField]
	[CheckForComponent(typeof(Avatar))]
	[HutongGames.PlayMaker.Tooltip("Game Object to play the SkeletonAnimation on.")]
	public FsmOwnerDefault gameObject;
	[HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
	public FsmEvent breakEvent;
	/// <summary>
	/// -1 before the first "break" event; OnComplete resets it.
	/// </summary>
	int breakIdx = 0;
	[HutongGames.PlayMaker.Tooltip("技能数据")]
	[RequiredField]
	public AttackSkill skill;
	private bool breaking;
	/// <summary>
	/// Track time of animation track 0 when the break began, used to resume the attack animation.
	/// </summary>
	private float frame;
	/// <summary>
	/// The animation playing on entry is the one resumed after an interrupted break.
	/// </summary>
	private string attackName;
	public override void OnEnter()
	{
		base.OnEnter();
		breaking = false;
		GameObject iGameObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
		if( !UpdateCache(iGameObject) ||  skill == null)
		{
			this.Finish();
			UnityEngine.Debug.LogError("AvatarBreakEvent 参数错误");
			return;
		}
		avatar.onEvent += this.OnEvent;
		avatar.onComplete += this.OnComplete;
		breakIdx = -1;
		attackName = avatar.skel.AnimationName;
		GameUtils.CheckSkill(avatar, skill, "break", skill.breaks.Length);
	}
	private void OnComplete()
	{
		breakIdx = -1;
		Fsm.Event(breakEvent);
	}
	/// <summary>
	/// 退出
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		if (avatar == null) return;
		avatar.onEvent -= this.OnEvent;
		avatar.onComplete -= this.OnComplete;
		avatar.onComplete -= this.OnplayBreakComplete;
	}
	/// <summary>
	/// Avatar事件系统
	/// </summary>
	/// <param name="evt"></param>
	private void OnEvent(Avatar.Event evt)
	{
		if (evt.name == "break")
		{
			breakIdx += 1;
			// With 2 breaks, events give indices 0 and 1. A third event only clears both flags,
			// and later ones are ignored until OnComplete resets the index.
			if (breakIdx > skill.breaks.Length)
			{
				return;
			}
			if(breakIdx == skill.breaks.Length)
			{
				Fsm.GetFsmBool("isContinuousAttack").Value = false;
				Fsm.GetFsmBool("isHoldAttack").Value = false;
				return;
			}
			if (!Fsm.GetFsmBool("isContinuousAttack").Value && !Fsm.GetFsmBool("isHoldAttack").Value)
			{
				if (null != breakEvent)
				{
					// A one-shot completion handler that removes itself when it fires.
					avatar.onComplete += this.OnplayBreakComplete;
				}
				frame = avatar.skel.AnimationState.GetCurrent(0).TrackTime;
				avatar.Play(skill.breaks[breakIdx].animationName, false, true, 0);
				breaking = true;
			}
            else
            {
				Fsm.GetFsmBool("isContinuousAttack").Value = false;
				Fsm.GetFsmBool("isHoldAttack").Value = false;
			}
        }                           
	}
	private void OnplayBreakComplete()
	{
		avatar.onComplete -= this.OnplayBreakComplete;
		this.Fsm.Event(breakEvent);
	}
	public override void OnUpdate()
	{
		if (!breaking)
		{
			return;
		}

		// A continuous or hold request during a break cancels it and resumes the attack from the
		// saved time.
		if (Fsm.GetFsmBool("isContinuousAttack").Value || Fsm.GetFsmBool("isHoldAttack").Value)
		{
			Fsm.GetFsmBool("isContinuousAttack").Value = false;
			Fsm.GetFsmBool("isHoldAttack").Value = false;
			breaking = false;
			avatar.Play(attackName, true, true, frame);
			avatar.onComplete -= this.OnplayBreakComplete;
		}
	}
}
