/*
 * Builds a five-point path that runs past the goal and ends 1.6 units beyond it on the far side,
 * at the goal's height. It stores the path in posList and sends finishEvent. The goal is pos when
 * set, replaced by the target object's position when one is assigned.
 */
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Move")]
public class AroundForTargetAnotherSide : FsmStateAction
{
    [Tooltip("The GameObject to Move")]
    public FsmGameObject target;
    [ArrayEditor(VariableType.Vector2)]
    public FsmArray posList;
    public FsmVector3 pos;
    [Tooltip("Event to send when the Finish Distance is reached.")]
    public FsmEvent finishEvent;
    public override void OnEnter()
    {
        UnityEngine.Vector2 mubiao = UnityEngine.Vector2.zero;
        if (!pos.IsNone)
        {
            mubiao = pos.Value;
        }

        if (target.Value != null)
        {
            mubiao = target.Value.transform.position;
        }

        UnityEngine.Vector2 currentPos =Owner.transform.position;
        UnityEngine.Vector2[] result = new UnityEngine.Vector2[5];
        float offsetX = mubiao.x - currentPos.x;
        float offsetY = mubiao.y - currentPos.y;
        for (int i = 1; i < 6; i++)
        {
            UnityEngine.Vector2 point;
            point = new UnityEngine.Vector2();

            // x advances in fifths toward the point 1.6 beyond the goal: with the owner at (0,0)
            // and the goal at (4,0.5), x runs 1.12, 2.24, 3.36, 4.48, 5.6.
            float targetOffsetX = mubiao.x - 1.6f - currentPos.x;
            if (offsetX > 0)
            {
                targetOffsetX = mubiao.x + 1.6f - currentPos.x;
            }
            point.x = targetOffsetX * i / 5f;

            // When the vertical gap is at least 1, the first three points keep the owner's height.
            // For a smaller gap they sit 1 unit off on the side away from the goal (y = -1 in the
            // example). Points four and five then climb half and all of the gap, 0.25 and 0.5.
            float targetValueY = 0;
            if (UnityEngine.Mathf.Abs(offsetY) < 1)
            {
                targetValueY = 1;
            }

            if (offsetY > 0)
            {
                targetValueY *= -1;
            }

            if (i <= 3)
            {
                point.y = targetValueY;
            }
            else
            {
                point.y = offsetY * (i - 3) / 2f;
            }
            point += currentPos;

            result[i - 1] = point;

        }

        SetPath(result);
    }

    /// <summary>
    /// FsmArray holds its values as objects, so each Vector2 is boxed into an object array.
    /// </summary>
    private void SetPath(UnityEngine.Vector2[] path)
    {
        object[] v = new object[path.Length];
        for (int i = 0; i < path.Length; i++)
            v[i] = path[i];

        posList.Values = v;
        Fsm.Event(finishEvent);
    }
}
