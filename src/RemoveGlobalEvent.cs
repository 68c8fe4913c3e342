/*
 * Removes listed events from the FSM's global transitions, optionally clears every buff on the
 * owner's BattleBuff, then finishes. The transitions are copied into a list, edited and written
 * back as a new array.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using System.Linq;

[ActionCategory("MyAction")]
public class RemoveGlobalEvent : FsmStateAction
{
    public FsmString[] GlobalName;

    public bool isRemoveBuff = false;
    public override void OnEnter()
    {
        List<HutongGames.PlayMaker.FsmTransition> glTransitions = Enumerable.ToList(Fsm.GlobalTransitions);

        for (int i = 0; i < GlobalName.Length; i++)
        {
            // Stops at the first match, so each listed name removes one transition; a name listed
            // twice removes two.
            for (int k = 0; k < glTransitions.Count; k++)
            {
                if (glTransitions[k].EventName == GlobalName[i].Value)
                {
                    glTransitions.RemoveAt(k);
                    break;
                }
            }
        }

        // The list is a copy, so the removals take effect only when written back.
        Fsm.GlobalTransitions = glTransitions.ToArray();


        if (isRemoveBuff)
        {
            BattleBuff buff = Owner.gameObject.GetComponent<BattleBuff>();

            if (null != buff)
            {
                //清除debuff实例
                buff.ClearAllBuffs();
            }
        }
       


        Finish();
    }

}
