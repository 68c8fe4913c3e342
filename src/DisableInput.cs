/*
 * Blocks UI input while the state is active by disabling every GraphicRaycaster found on entry and
 * enabling them again on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[ActionCategory("MyAction")]
public class DisableInput : FsmStateAction
{
    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        base.OnEnter();
        SetUIInput(false);
    }
    //-------------------------------------------------
    // 退出状态
    //-------------------------------------------------
    public override void OnExit()
    {
        base.OnExit();
        SetUIInput(true);
    }
    //-------------------------------------------------
    // 设置界面输入
    //-------------------------------------------------	
    private void SetUIInput(bool enable)
    {
        // The search runs anew on each call rather than being cached, so exit acts on whatever
        // active raycasters exist then, not only on those disabled at entry.
        GraphicRaycaster[] graphicRaycastes = Object.FindObjectsOfType<GraphicRaycaster>();
        for (int i = 0; i < graphicRaycastes.Length; i++)
        {
            graphicRaycastes[i].enabled = enable;
        }
    }
}
