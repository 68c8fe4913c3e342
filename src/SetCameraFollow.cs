/*
 * Points a CameraFollow component at a target by calling AdjustCamera. It does nothing when either
 * object or the component is missing, and it finishes in every case.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/scene")]
public class SetCameraFollow : FsmStateAction
{
	[RequiredField]
    public FsmGameObject cameraFollow;
    [RequiredField]
    public FsmGameObject target;

    public SetCameraFollow()
    {
    }

    public override void OnEnter()
    {
        if(cameraFollow.Value!=null && target.Value != null)
        {
            CameraFollow follow = cameraFollow.Value.GetComponent<CameraFollow>();
            if(follow!=null)
            {
                follow.AdjustCamera(target.Value);
            }
        }

        Finish();
    }
}
