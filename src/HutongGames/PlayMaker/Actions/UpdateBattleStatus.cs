/*
 * Checks buff signs on the owner Role's battleObj and sends FSM events. It checks once on entry,
 * or every frame when isUpdate is set. With PalsyEvent empty, it tests a combined mask of Palsy,
 * Frozen, Fixed and LossIQ and sends NoEvent only when that test fails. Otherwise the name of
 * PalsyEvent selects a single sign, and PalsyEvent or NoEvent is sent depending on whether the
 * sign is present.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class UpdateBattleStatus : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        private BattleObject battleObject;

        Role role;
        public FsmEvent PalsyEvent;
        public FsmEvent NoEvent;
        public bool isUpdate;

        public override void Awake()
        {
            role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
            if (role == null)
            {
                Finish();
            }
        }
        public override void OnEnter()
        {

            // Each entry logs a notice naming GetBattleBuffSignStatus, along with the owner, FSM
            // and active state names.
            debug.log("UpdateBattleStatus 以弃用修改为 GetBattleBuffSignStatus , 在" + role.gameObject.name + "(对象):" + Fsm.Name + "(状态机)." + Fsm.ActiveStateName + " 处引用");

            if (role == null)
            {
                role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
            }

            if (role.battleObj == null)
            {
                Finish();
                return;
            }

            Call();

            // With isUpdate set, the action stays active and OnUpdate repeats the check each frame
            // until the state exits.
            if (!isUpdate)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Call();
        }

        void Call()
        {
            BuffSignType bt = BuffSignType.YourDaddy;

            if (PalsyEvent == null)
            {
          
                bt = BuffSignType.Palsy | BuffSignType.Frozen | BuffSignType.Fixed | BuffSignType.LossIQ;
                // When the combined test passes, no event is sent.
                if(role.battleObj.HasSign(bt))
                {
                    return;
                }
               
                Fsm.Event(NoEvent);
                return;

                
            }
            else
            {
                // Only the names Palsy, Frozen, Fixed, LossIQ and RefuseUseItem select a sign. Any
                // other name leaves bt at its initial BuffSignType.YourDaddy, and that sign is
                // tested.
                switch (PalsyEvent.Name)
                 {
                     case "Palsy":
                         {
                             bt = BuffSignType.Palsy;
                         }
                         break;
                     case "Frozen":
                         {
                            bt = BuffSignType.Frozen;
                         }
                         break;
                     case "Fixed":
                         {
                            bt = BuffSignType.Fixed;
                         }
                         break;
                     case "LossIQ":
                         {
                            bt = BuffSignType.LossIQ;
                         }
                         break;
                    case "RefuseUseItem":
                        {
                            bt = BuffSignType.RefuseUseItem;
                        }
                        break;
                }
                if (role.battleObj.HasSign(bt))
                {
                    Fsm.Event(PalsyEvent);
                }
                else
                {
                    Fsm.Event(NoEvent);
                }
            }


        }

        public override void OnExit()
        {
            base.OnExit();
        }

    }

}
