/*
 * Resolves the target's Role and calls its Init with an array of 14 zeros.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Role")]
public class RoleInit : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    public FsmOwnerDefault gameObject;

    public override void OnEnter()
    {
        base.OnEnter();
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if(!UpdateCache(go))
        {
            Finish();
            return ;
        }

        // Init always receives 14 zeros; the loop only writes the default value that a new float
        // array already holds.
        float[] values = new float[14];
        for(int i=0;i<values.Length;i++)
        {
            values[i] = 0;
        }
        role.Init(values);
    }
	
}
