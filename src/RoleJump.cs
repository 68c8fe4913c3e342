/*
 * Moves an object up or down by a fixed height over several frames, easing the per-frame speed
 * with a lerp factor that grows on each update. Meanwhile it can drift the FSM owner sideways
 * within a PolyNav2D area. OnEnter resets the height and the lerp factor. OnUpdate advances both,
 * clamps the last step to the remaining height, and finishes with finishEvent once jumpHigh is
 * reached.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class RoleJump : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    public JumpType jumpType;
    public FsmFloat jumpHigh;
    public FsmFloat jumpSpeed;
    public FsmVector2 jumpMoveValue;
    public FsmFloat jumpMoveSpeed;
    public FsmVector2 moveScale;
    /// <summary>
    /// curHigh is the height covered so far, counted from 0 up to jumpHigh.
    /// </summary>
    float curHigh;
    GameObject go;

    public FsmFloat speedUpValue = 0.1f;

    public FsmBool isNav;
    /// <summary>
    /// curJumpSpeed is a lerp factor, not a speed; it grows by speedUpValue or speedDownValue on
    /// each update.
    /// </summary>
    float curJumpSpeed;

    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;

    public FsmFloat speedDownValue = 0.1f;
    
    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);

        curHigh = 0;

 
        if (go == null)
        {
            Finish();
            return;
        }

        // A jumpHigh of zero or less ends the jump on entry and sends finishEvent.
        if (curHigh >= jumpHigh.Value)
        {
            Finish();
            Fsm.Event(finishEvent);
        }

        curJumpSpeed = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        float speedDelta = 0;
        if(jumpType == JumpType.Up)
        {
            // Up eases from full speed to 0 as curJumpSpeed runs 0 to 1; Lerp clamps, so with
            // speedUpValue 0.1 the speed is zero after 10 frames, and a jump short of jumpHigh
            // then takes the rest of the height in that step.
            speedDelta = Mathf.Lerp(jumpSpeed.Value,0,curJumpSpeed);
            curJumpSpeed += speedUpValue.Value;
        }
        else
        {
            // Down eases the other way, from 0 up to jumpSpeed, and stays at full speed once the
            // factor reaches 1. Because of this, the first Down frame moves nothing.
            speedDelta = Mathf.Lerp(0,jumpSpeed.Value,curJumpSpeed);
            curJumpSpeed += speedDownValue.Value;
        }

        // With jumpSpeed 5 and a 0.02 s frame, the first Up step is 0.1 units.
        var speed = Time.deltaTime * speedDelta;

        //到顶了，然后下落
        if (curHigh + speed >= jumpHigh.Value || (jumpType == JumpType.Up && speedDelta <= 0))
        {
            // The final step is cut to the remaining height, so curHigh ends exactly on jumpHigh.
            // For example, 0.95 covered of 1.0 gives a last step of 0.05.
            speed = jumpHigh.Value - curHigh;
            curHigh = jumpHigh.Value;
        }
        else
        {
            curHigh += speed;
        }

        if(jumpType == JumpType.Down)
        {
            // Height is tracked as a positive distance; only the applied step is negated for Down.
            speed = -speed;
        }

        //跳
        go.transform.localPosition += new Vector3(0, speed);
        //x,z加速度
        if (jumpMoveValue.Value != Vector2.zero)
        {
            // Planar drift goes to the FSM owner's world position, while the height step goes to
            // the target's local position.
            var moveX = jumpMoveValue.Value.x;
            var moveY = jumpMoveValue.Value.y;
            var p = Owner.transform.position + new Vector3(moveX * jumpMoveSpeed.Value * Time.deltaTime *moveScale.Value.x ,
                moveY * jumpMoveSpeed.Value * Time.deltaTime * moveScale.Value.y);
            PolyNav2D polyNav = PolyNav2D.current;
            if (polyNav != null)
            {
                // A point outside the navigable area is replaced by GetCloserEdgePoint between the
                // current and the wanted position. Without a PolyNav2D, the move is applied
                // unchecked.
                if (polyNav.PointIsValid(p) == false)
                {
                    p = polyNav.GetCloserEdgePoint(Owner.transform.position, p);
                }
            }
            Owner.transform.position = p;
        }

        if (curHigh >= jumpHigh.Value)
        {
            Finish();
            Fsm.Event(finishEvent);
        }

    }
}

