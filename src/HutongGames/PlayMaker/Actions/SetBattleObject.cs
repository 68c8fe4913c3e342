/*
 * Stores the target's BattleObject, cached by UpdateCache, into the FSM object variable data and
 * finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/BattleObject")]
    public class SetBattleObject : ComponentAction<BattleObject>
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
		[RequiredField]
		[ObjectType(typeof(BattleObject))]
		public FsmObject data;
        

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // Without a BattleObject on the target, it logs an error and finishes, leaving data
            // untouched.
            if (!UpdateCache(go))
            {
                Finish();
                UnityEngine.Debug.LogError("battleObject 参数错误");
                return;
            }

            if (data != null)
            {
                data.Value = battleObject;
            }

            Finish();

        }

		/// <summary>
		/// Reset sets data to null, and OnEnter then skips the write.
		/// </summary>
		public override void Reset()
		{
			data = null;
		}
    }
}
