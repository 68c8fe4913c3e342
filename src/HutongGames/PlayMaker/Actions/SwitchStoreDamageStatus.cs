/*
 * Sets the storingDamage flag of the target's BattleObject to status and finishes immediately.
 * Without a BattleObject it logs an error and finishes, changing nothing.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/BattleObject")]
    public class SwitchStoreDamageStatus : ComponentAction<BattleObject>
    {

        [RequiredField]
        public FsmOwnerDefault gameObject;

        public bool status;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (!UpdateCache(go))
            {
                Finish();
                UnityEngine.Debug.LogError("SwitchBlockStatus 参数错误");
                return;
            }

            battleObject.storingDamage = status;
            Finish();
        }
    }

}
