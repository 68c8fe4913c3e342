/*
 * Makes the owner's Collider2D an npc interaction zone while the state is active, registering
 * enter and exit callbacks on entry and removing them on exit.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

public class NpcAction : FsmStateAction
{
	[SerializeField]
	private OpenUIInfo uiInfo;

	private INpcTrigger _trigger;

	#region Life Cycle
	
	public override void OnEnter()
	{
		base.OnEnter();
		// Assigning the struct to the interface boxes a copy, so later changes to uiInfo do not
		// reach _trigger.
		_trigger = uiInfo;
		// Handed on to the battle screen's npc button as Npc hands on its own, with a menu's priority.
		InteractTriggers.RegisterTrigger(Owner.GetComponent<Collider2D>(), 2, () => GameUtils.BattleUi.OnEnterNpc(_trigger, NpcBtnDisplayType.Talk), () => GameUtils.BattleUi.OnExitNpc());
	}

	public override void OnExit()
	{
		InteractTriggers.UnRegisterTrigger(Owner.GetComponent<Collider2D>());
	}

	#endregion

	#region Private Struct

	[Serializable]
	private struct OpenUIInfo : INpcTrigger
	{
		[SerializeField]
		private FsmString uiName;

		public void Trigger()
		{
			// Loads the UI named by uiName, passing the fixed argument "ui".
			Singleton<UIManager>.Instance.LoadUI(uiName.Value, "ui");
		}
	}

	[Serializable]
	private struct StartStoryInfo : INpcTrigger
	{
		[SerializeField]
		private FsmGameObject storyGo;
		
		public void Trigger()
		{
			GameObject.Instantiate(storyGo.Value);
		}
	}
	
	#endregion
}
