/*
 * Moves the owner toward a point level with the target and held holdX away from it on the owner's
 * side. OnEnter resolves the owner, caches its BattleObject when role speed is used and fixes the
 * point; each update may refresh the point, then steps toward it at speed per second. With isNav,
 * moves are checked against the current PolyNav2D, and finishEvent is sent once within 0.1 units.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Move")]
public class TargetYMove : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmGameObject targetObject;

    public FsmFloat speed;

    [RequiredField]
    public FsmFloat holdX;

    public FsmBool isUpdate;

    public FsmBool isNav;
    public FsmBool isPointIsValid;
    public FsmEvent navEvent;

    public FsmEvent finishEvent;


    GameObject go;
    GameObject goTarget;
    /// <summary>
    /// z is never assigned and stays 0, and the distance check compares full 3D positions.
    /// </summary>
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

        // Looked up only once; later entries reuse the cached component.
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
    /// Owner at x 8 and target at x 5 with holdX 2 give x 7; an owner at x 3 gives x 3.
    /// </summary>
    void UpdatePos()
    {
        targetPos.y = targetObject.Value.transform.position.y;


        //同侧处理
        targetPos.x = targetObject.Value.transform.position.x;

        //判断自己轴线处于其左还是右
        if (go.transform.position.x > targetPos.x)
        {
            targetPos.x += holdX.Value;
        }
        else
        {
            targetPos.x -= holdX.Value;
        }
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
            // Movement speed is scaled by 0.001 and written into the speed variable itself: mspd
            // 3000 gives 3 units per second.
            speed.Value = battleObject.GetProp(PropType.mspd) * 0.001f;
        }

        // Normalizing makes the step depend only on speed and frame time; a zero offset gives no
        // move.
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

            // An invalid step snaps to the nearer edge point only when isPointIsValid is set;
            // otherwise the owner stays put. navEvent goes out for any invalid step, including
            // when no nav mesh exists.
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



        float dis = (go.transform.position - targetPos).magnitude;

        // The action does not finish itself; it relies on finishEvent to leave the state, and
        // sends it every frame while in range.
        if (dis < 0.1f)
        {
            Fsm.Event(finishEvent);
        }

    }

}
