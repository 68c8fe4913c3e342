/*
 * Faces the target left or right by setting its Y rotation: FaceDirection.LEFT gives 0 degrees and
 * any other value gives 180, with X and Z kept.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction")] 
public class UpdateObjDirection : FsmStateAction
{
	public FsmOwnerDefault obj;
	public FsmEnum direction;

	public override void OnEnter()
	{
		var go = Fsm.GetOwnerDefaultTarget(obj);
		if (go == null)
		{
			Finish();
			return;
		}
		go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, ((FaceDirection)direction.Value) == FaceDirection.LEFT?0:180f,go.transform.eulerAngles.z);
		Finish();
	}


}
