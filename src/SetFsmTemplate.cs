/*
 * Adds a new PlayMakerFSM to the target object, names it tempName and loads the given template
 * into it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class SetFsmTemplate : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault target;
    public FsmTemplate template;
    public FsmString tempName;
    

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(target);
        if(go == null)
        {
            Finish();
            return ;
        }
        // Each entry adds another component, so re-entering the state stacks more FSMs on the
        // object.
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = tempName.Value;
        fsm.SetFsmTemplate(template);
        Finish();
    }
}
