/*
 * Sets an FSM enum to a facing direction by comparing the FSM owner's x position with a target's.
 * OnEnter checks that the configured object and the target both exist, then writes the value once.
 * It finishes right away unless isUpdate is true, in which case OnUpdate recomputes the value
 * every frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Spine")]
public class GetDirection : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmGameObject target;

    public FsmVector3 pos;
    [ObjectType(typeof(FaceDirection))]
    public FsmEnum directionValue = null;

    [HutongGames.PlayMaker.TooltipAttribute("The name of the animation to play.")]
    public FsmBool isUpdate = false;


    public override void OnEnter()
    {
        base.OnEnter();
        // If either object is missing, the action ends without writing directionValue.
        if (gameObject.GameObject == null || target.Value == null)
        {
            Finish();
            return;
        }
        UpdateDirection();

        if(!isUpdate.Value)
        {
            Finish();
        }

    }

    public override void OnUpdate()
    {
        if (isUpdate.Value)
        {
            UpdateDirection();
        }
    }

    void UpdateDirection()
    {
        Vector2 targetPos = Vector2.zero;
        if (!pos.IsNone)
        {
            // The Vector3 loses its z when it is assigned to a Vector2.
            targetPos = pos.Value;
        }

        // A set target overrides pos, so pos only serves as the fallback point.
        if (target.Value != null)
        {
            targetPos = target.Value.transform.position;
        }

        // Only x matters, and a tie counts as RIGHT. Owner x 3 against target x 3 gives RIGHT;
        // owner x 2 gives LEFT.
        if(((Vector2)Owner.transform.position).x >= targetPos.x)
        {

            this.directionValue.Value = FaceDirection.RIGHT;
        }
        else
        {
            this.directionValue.Value = FaceDirection.LEFT;
        }

        
    }
}
