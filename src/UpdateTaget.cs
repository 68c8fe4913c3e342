/*
 * Sets the FSM variable "target" to the hero's GameObject on entry, logging instead of throwing if
 * that lookup fails.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine.Scripting;

[ActionCategory("MyAction")] 
public class UpdateTaget : FsmStateAction
{
	public override void OnEnter()
	{
		try 
		{
			Fsm.GetFsmGameObject("target").Value = GameUtils.Hero.gameObject;
		}
		catch (Exception)
		{
			UnityEngine.Debug.Log("UpdateTaget Error Not Find Player");
		}
	}
}
