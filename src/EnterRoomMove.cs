/*
 * Walks the owner a fixed distance into the room after it enters through a door, then sends the
 * global "PlayerActivation" event and IsTrueEvent. OnEnter reads the entry door from LevelManager
 * and sets a target moveDelta away. OnUpdate moves toward that target at speed units per second
 * and finishes within 0.2 units.
 */
using HutongGames.PlayMaker;
using UnityEngine;


[ActionCategory("MyAction/Move")]
public class EnterRoomMove : FsmStateAction
{

    [RequiredField]
    [HutongGames.PlayMaker.Tooltip("The GameObject to Move")]
    public FsmOwnerDefault gameObject;
    public FsmBool isNav ;
    public FsmFloat speed = 1.3f;
    public FsmFloat moveDelta = 2f;
    public FsmEvent IsTrueEvent;
    private GameObject go;
    private Vector2 targetPos;
    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null)
        {
            Finish();
            return;
        }

        // Up doors move the owner down, down doors move it up, the left middle door moves it right
        // and the right middle door left. None and any other value move it right. Example:
        // moveDelta 2, RightMiddle, owner at (5,1) gives (3,1).
        switch (GameUtils.GetModule<LevelManager>().CurRoomEnterDoor)
        {
            case DoorPos.None:
                targetPos = new Vector2(go.transform.position.x + moveDelta.Value, go.transform.position.y);
                break;
            case DoorPos.LeftUp:
                targetPos = new Vector2(go.transform.position.x, go.transform.position.y - moveDelta.Value);
                break;
            case DoorPos.LeftMiddle:
                 targetPos = new Vector2(go.transform.position.x + moveDelta.Value, go.transform.position.y);
                break;
            case DoorPos.LeftDown:
                targetPos = new Vector2(go.transform.position.x, go.transform.position.y + moveDelta.Value);
                break;
            case DoorPos.RightUp:
                targetPos = new Vector2(go.transform.position.x, go.transform.position.y - moveDelta.Value);
                break;
            case DoorPos.RightMiddle:
                targetPos = new Vector2(go.transform.position.x - moveDelta.Value, go.transform.position.y);
                break;
            case DoorPos.RightDown:
                targetPos = new Vector2(go.transform.position.x, go.transform.position.y + moveDelta.Value);
                break;
            default:
                targetPos = new Vector2(go.transform.position.x + moveDelta.Value, go.transform.position.y);
                break;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // MoveTowards never steps past targetPos, so with a positive speed the 0.2 check is
        // reached. targetPos widens to a Vector3 with z 0, so z is pulled to 0 as well and counts
        // in the distance.
        go.transform.position = Vector3.MoveTowards(go.transform.position, targetPos, speed.Value * Time.deltaTime);
        if (Vector3.Distance(go.transform.position, targetPos) <= 0.2f)
        {
            vp_GlobalEvent.Send("PlayerActivation");
            Fsm.Event(IsTrueEvent);//移动已完成事件
            Finish();
        }
    }
}
