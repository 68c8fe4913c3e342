/*
 * Picks one retreat point 3 units along x from the owner, on the side away from the target,
 * shifted up or down by a random amount. It writes the point to posList and sends finishEvent;
 * with no target it finishes without sending.
 */
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Move")]
public class BackPath : FsmStateAction
{
    [RequiredField]
    [Tooltip("移动目标")]
    public FsmGameObject target;
    [ArrayEditor(VariableType.Vector2)]
    public FsmArray posList;
    [RequiredField]
    public FsmFloat minY;
    [RequiredField]
    public FsmFloat maxY;
    public FsmEvent finishEvent;
    private float offsetY;
    public override void OnEnter()
    {
        if (target.Value == null)
        {
            Finish();
            return;
        }


        UnityEngine.Vector2 mubiao = target.Value.transform.position;
        UnityEngine.Vector2 curpos = Owner.transform.position;
        float offsetX = mubiao.x - curpos.x;

        UnityEngine.Vector2 view = UnityEngine.Vector2.zero;
        if (offsetX > 0)
        {
            view.x = Owner.transform.position.x - 3;
        }
        else
        {
            view.x = Owner.transform.position.x + 3;
        }
        // Random.Range(-1, 1) on ints yields -1 or 0, and Mathf.Sign(0) is 1, so the shift goes
        // down or up with equal chance. Its size lies between minY and maxY.
        offsetY = UnityEngine.Random.Range(minY.Value, maxY.Value) * UnityEngine.Mathf.Sign(UnityEngine.Random.Range(-1, 1));

        view.y = Owner.transform.position.y + offsetY;

        SetPath(new UnityEngine.Vector2[] { view });

    }

    private void SetPath(UnityEngine.Vector2[] path)
    {
        object[] v = new object[path.Length];
        for (int i = 0; i < path.Length; i++)
            v[i] = path[i];
        if (posList == null)
        {
            posList = new FsmArray();
        }
        posList.Values = v;
        Fsm.Event(finishEvent);
    }

}
