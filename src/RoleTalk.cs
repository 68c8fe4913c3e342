/*
 * Resolves the target's Role and asks it, through role.Talk, to show content for duration, passing
 * null as the last argument.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction")]
public class RoleTalk : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    public FsmOwnerDefault gameObject;
    public FsmFloat duration;
    public FsmString content;

    public override void OnEnter()
    {
        base.OnEnter();
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        // An unresolved target ends the action before Talk is called.
        if(!UpdateCache(go))
        {
            Finish();
            return ;
        }

        role.Talk(content.Value,duration.Value,null);

    }
}
