/*
 * Picks one random point beside the goal and writes it to the FSM array named "posList", then
 * sends finishEvent. The goal is pos, replaced by the target object's position when one is
 * assigned.
 */
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Move")]
public class MoveAroundForTarget : FsmStateAction
{
    [Tooltip("The GameObject to Move")]
    public FsmGameObject target;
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

        float numRange = 0.17f;
        float dis = 3;
        UnityEngine.Vector2 destination = UnityEngine.Vector2.zero;
        // The angle lies within ±0.17π radians (about ±31°) of horizontal and the distance between
        // 1.5 and 3; a coin flip mirrors x to the left. Example: angle 0, distance 2 gives the
        // goal plus (2,0) or (-2,0).
        float r = UnityEngine.Mathf.PI * UnityEngine.Random.Range(-numRange, numRange);
        float dis1 = UnityEngine.Random.Range(dis / 2, dis);
        destination.x = UnityEngine.Mathf.Cos(r) * dis1;
        destination.y = UnityEngine.Mathf.Sin(r) * dis1;

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            destination.x *= -1;
        }

        destination.x += mubiao.x;
        destination.y += mubiao.y;

        SetPath(new UnityEngine.Vector2[] { destination });
    }

    private void SetPath(UnityEngine.Vector2[] path)
    {
        object[] v = new object[path.Length];
        for (int i = 0; i < path.Length; i++)
            v[i] = path[i];

        Fsm.GetFsmArray("posList").Values = v;
        Fsm.Event(finishEvent);
    }
}
