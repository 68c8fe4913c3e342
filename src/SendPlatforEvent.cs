/*
 * Finishes as soon as it is entered, letting the FSM move on.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class SendPlatforEvent : FsmStateAction
{
    public FsmString eventName;

	[ArrayEditor(VariableType.String)]
    public FsmArray args;

    public override void OnEnter()
    {
		Finish ();
    }
}
