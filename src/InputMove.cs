/*
 * Moves the owner each frame by the Horizontal and Vertical input axes, scaled per axis by
 * speedScale and overall by spd, Scale and frame time. With isNav on, a step that lands outside
 * the PolyNav2D area is replaced by the point GetCloserEdgePoint returns.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[ActionCategory("MyAction/Move")]
public class InputMove : FsmStateAction
{
    [RequiredField]
    [HutongGames.PlayMaker.Tooltip("The GameObject to Move")]
    public FsmOwnerDefault gameObject;
    public FsmBool isNav;
    private BattleObject battleObject;

    public FsmFloat Scale = 1f;
    public FsmVector2 speedScale = new FsmVector2(Vector2.one); // 移动速度倍率
    //初始移动速度
    private float spd = 2;
    private GameObject go;
    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null)
        {
            Finish();
            return;
        }
        // Without a BattleObject, spd keeps its default of 2. Otherwise it becomes the mspd
        // property times 0.001, so mspd 2500 gives 2.5 units per second.
        battleObject = go.GetComponent<BattleObject>();
        if (battleObject != null)
        {
            spd = battleObject.GetProp(PropType.mspd) * 0.001f;
        }


    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        Vector2 axis = Vector2.zero;
        //获取x轴
        axis.x = CrossPlatformInputManager.GetAxis("Horizontal");

        //获取y轴
        axis.y = CrossPlatformInputManager.GetAxis("Vertical");


        if (axis != Vector2.zero)
        {
            axis.x = axis.x * speedScale.Value.x;
            axis.y = axis.y * speedScale.Value.y;

            Vector2 curPos = go.transform.position;
            Vector2 targetPos = curPos + axis * spd * Scale.Value * Time.deltaTime;
            if (isNav.Value)//如果开启导航模式
            {
                PolyNav2D nav = PolyNav2D.current;
                if (nav != null && !nav.PointIsValid(targetPos))//检查这个点是否可用
                {
                    targetPos = nav.GetCloserEdgePoint(curPos, targetPos);//计算最近点
                }
            }
            // Assigning a Vector2 sets z to 0.
            go.transform.position = targetPos;
        }


    }

}
