/*
 * On entry, casts the selected enum to GuideManager.GuidSave, passes it to GuideManager.SaveGuid
 * and finishes immediately.
 */
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Guide/")]
public class GuidStepsOverAction : FsmStateAction
{
    [ObjectType(typeof (GuideManager.GuidSave))]
    public FsmEnum SaveType;

    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        GuideManager.Instance.SaveGuid((GuideManager.GuidSave) SaveType.Value);
        Finish();
    }
}
