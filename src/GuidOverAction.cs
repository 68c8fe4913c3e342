/*
 * On entry, tells GuideManager to exit the current guide and finishes immediately in the same
 * frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Object = UnityEngine.Object;

[ActionCategory("MyAction/Guide/")]
public class GuidOverAction : FsmStateAction
{
    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        GuideManager.Instance.Exit();
        Finish();
    }
}
