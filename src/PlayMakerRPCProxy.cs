/*
 * Relays a named event to each listed FSM; Reset fills the list with every PlayMakerFSM on this
 * object.
 */
using UnityEngine;

[AddComponentMenu("PlayMaker/Misc/RPC Proxy")]
public class PlayMakerRPCProxy:MonoBehaviour
{
	public PlayMakerFSM[] fsms;

	public void Reset()
	{
		fsms = GetComponents<PlayMakerFSM>();
	}

	public void ForwardEvent(string eventName)
	{
		foreach (var fsm in fsms)
		{
			fsm.SendEvent(eventName);
		}
	}
}
