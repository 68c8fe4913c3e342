/*
 * Each frame, if the owner's position is outside the current PolyNav2D area, moves it to the edge
 * point GetCloserEdgePoint returns for that position. With no PolyNav2D it does nothing. Once it
 * has an object, it never finishes on its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Move")]
public class NavCorrection : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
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
    }
    public override void OnUpdate()
    {
        PolyNav2D nav = PolyNav2D.current;
        bool result = false;
        Vector3 target= go.transform.position;
        if (nav != null)
        {
            result=nav.PointIsValid(target);
        }

        if (!result && nav != null)
        {
            target= nav.GetCloserEdgePoint(target,target);
            go.transform.position = target;
        }

    }
}
