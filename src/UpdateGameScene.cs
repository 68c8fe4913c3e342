/*
 * Stores GameUtils.Scene's GameObject in go on state entry; any exception while reading it is
 * caught and only logged.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine.Scripting;

[ActionCategory("MyAction")] 
public class UpdateGameScene : FsmStateAction
{
	public FsmGameObject go;

	public override void OnEnter()
	{
		try 
		{
			go.Value = GameUtils.Scene.gameObject;
		}
		catch (Exception)
		{
			UnityEngine.Debug.Log("UpdateTaget Error Not Find Player");
		}
	}
}
