/*
 * Moves the owner vertically toward the target's height at a set speed per second. The point keeps
 * the owner's own x, taken on entry or, with isUpdate, every frame. Speed, PolyNav2D checks and
 * the 0.1-unit finishEvent work the same way as in the other move action.
 */
using UnityEngine;
using HutongGames.PlayMaker;


[ActionCategory("MyAction/Move")]
public class UpDownMove : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmGameObject targetObject;

    public FsmFloat speed;

    public FsmBool isUpdate;

    public FsmBool isNav;
    public FsmBool isPointIsValid;
    public FsmEvent navEvent;

    public FsmEvent finishEvent;


    GameObject go;
    GameObject goTarget;
    Vector3 targetPos;

    public bool isRoleSpeed;
    BattleObject battleObject;

    public override void OnEnter()
    {
        base.OnEnter();

        go = Fsm.GetOwnerDefaultTarget(gameObject);

        if (null == go)
        {
            Finish();
            return;
        }

        if (isRoleSpeed && null == battleObject)
        {
            battleObject = go.GetComponent<BattleObject>();
        }



        //不进行更新的话 初始则记录位置
        UpdatePos();
    }

    public override void OnUpdate()
    {
        DoMoveTowards();
    }

    /// <summary>
    /// x comes from the owner, so with isUpdate the step has no horizontal part.
    /// </summary>
    void UpdatePos()
    {
        targetPos.y = targetObject.Value.transform.position.y;

        targetPos.x = go.transform.position.x;
    }

    void DoMoveTowards()
    {

        if (isUpdate.Value)
        {
            //isUpdate为真 处理每帧更新
            UpdatePos();
        }

        Vector3 start = go.transform.position;
        Vector3 move = Vector3.zero;

        move.x = (targetPos.x - start.x);
        move.y = (targetPos.y - start.y);

        //角色移速传进来时 进行移动

        if (isRoleSpeed && null != battleObject)
        {
            // Movement speed is scaled by 0.001 and stored in the speed variable, replacing it.
            speed.Value = battleObject.GetProp(PropType.mspd) * 0.001f;
        }

        move = move.normalized * speed.Value * Time.deltaTime;

        Vector3 next = start + move;
        

        if (isNav.Value)
        {
            PolyNav2D nav = PolyNav2D.current;
            bool isPointValid = false;

            if (null != nav)
            {
                isPointValid = nav.PointIsValid(next);
            }

            // An invalid step moves to the nearer edge point only when isPointIsValid is set;
            // navEvent goes out for any invalid step.
            if (isPointIsValid.Value && !isPointValid && null != nav)
            {
                next = nav.GetCloserEdgePoint(start, next);
                go.transform.position = next;
            }
            else if (isPointValid)
            {
                go.transform.position = next;
            }

            if (!isPointValid)
            {
                Fsm.Event(navEvent);
            }
        }
        else
        {
            go.transform.position = next;
        }

        // z of the point stays 0, so the owner's z counts toward this distance.
        float dis = (go.transform.position - targetPos).magnitude;

        if (dis < 0.1f)
        {
            Fsm.Event(finishEvent);
        }

    }
}
