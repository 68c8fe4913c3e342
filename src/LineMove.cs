/*
 * Moves the owner in a straight line to an endpoint set on entry, optionally kept inside the
 * PolyNav2D area. OnEnter places the endpoint speed × holdTime away along x (Horizontal) or y,
 * negative when facing LEFT, plus endPosOffset. OnUpdate steps toward it each frame and sends
 * finishEvent when within 0.2 units or when holdTime runs out.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Move")]
public class LineMove : FsmStateAction
{

    [RequiredField]
    public FsmOwnerDefault gameObject;
    [RequiredField]
    public FsmFloat holdTime;//滞留时间，滞留时间过后触发结束 
    [RequiredField]
    public FsmFloat speed;//运动速度，默认传入给ai操作
    [ObjectType(typeof(FaceDirection))]
    public FsmEnum direction;
    public FsmFloat Scale = 1;
    public FsmVector3 endPosOffset;

    public FsmBool isNav = new FsmBool(false);
    public FsmBool isPointIsValid = new FsmBool(false);
    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent finishEvent;
    [HutongGames.PlayMaker.Tooltip("播放完成后的事件")]
    public FsmEvent NavEvent;
    private GameObject go;

    private float timer;
    private Vector3 curTargetPos;
    public bool isRoleSpeed;
    private BattleObject battleObject;
    public LineMoveType type;//线性运动控制器：滞留时间

    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null)
        {
            Finish();
            return;
        }
        // With isRoleSpeed, speed is read as the mspd property times 0.001 and written into the
        // FSM variable. Because battleObject is cached, this happens only on the first entry of
        // this action instance.
        if (isRoleSpeed && battleObject == null)
        {
            battleObject = go.GetComponent<BattleObject>();
            speed.Value = battleObject.GetProp(PropType.mspd) * 0.001f;
        }
        // Example: speed 2, holdTime 1.5, facing LEFT, Horizontal gives an endpoint 3 units to the
        // left.
        float offsetvalue = speed.Value * holdTime.Value;
        if (((FaceDirection)direction.Value)==FaceDirection.LEFT)
        {
            offsetvalue = -offsetvalue;
        }

        // Horizontal moves along x; Vertical moves along y by the same distance.
        if (type == LineMoveType.Horizontal)
        {
            curTargetPos = new Vector3(go.transform.position.x + offsetvalue, go.transform.position.y, go.transform.position.z)+ endPosOffset.Value;
        }
        else
        {
            curTargetPos = new Vector3(go.transform.position.x , go.transform.position.y+offsetvalue, go.transform.position.z) + endPosOffset.Value;
        }
        timer = 0;
    }

    public override void OnUpdate()
    {
        //开始计时，到了指定时间end
        if (holdTime.Value > 0)
        {
            // A positive holdTime ends the action after that many seconds, sending finishEvent
            // first if set, whether or not the endpoint was reached.
            timer += Time.deltaTime;
            if (timer >= holdTime.Value)
            {
                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
                Finish();
                return;
            }
        }
        Vector3 directionV2 = Vector3.zero;
        Vector3 curpos = go.transform.position;
        directionV2.x = curTargetPos.x - curpos.x;
        directionV2.y = curTargetPos.y - curpos.y;
        // 计算速度向量
        directionV2 = directionV2.normalized * speed.Value * Scale.Value * Time.deltaTime;
        Vector3 targetPos = curpos + directionV2;
        if (isNav.Value)//如果开启导航模式
        {
            PolyNav2D nav = PolyNav2D.current;
            // When the next step is outside the area, it is clamped to the nearest edge point only
            // with isPointIsValid; otherwise the owner stays put. NavEvent is sent either way. It
            // is also sent every frame when no PolyNav2D exists, since then no point counts as
            // valid.
            bool isOK = false;
            if (nav != null)
            {
                isOK = nav.PointIsValid(targetPos);//检查这个点是否可用
            }

            if (isPointIsValid.Value && (!isOK) && nav != null)//如果不可用
            {
                targetPos = nav.GetCloserEdgePoint(curpos, targetPos);//计算最近点
                go.transform.position = targetPos;//计算成功时加上判定
            }
            else if (isOK)
            {
                go.transform.position = targetPos;
            }
            if (!isOK)
            {
                Fsm.Event(NavEvent);
            }
        }
        else
        {
            go.transform.position = targetPos;
        }

        // finishEvent is sent here without calling Finish, so the action keeps running until the
        // state changes.
        float distance = (go.transform.position - curTargetPos).magnitude;
        if(distance < 0.2f)
        {
            Fsm.Event(finishEvent);
        }

    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
