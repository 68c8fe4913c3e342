/*
 * Copies one numeric property of the owner Role's battleObj into the FSM int saveValue, chosen by
 * the name in propertyType, and then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class UpdateBattleObject : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public string propertyType;
        public FsmInt saveValue;

        private BattleObject battleObject;

        /// <summary>
        /// Enum.GetNames lists names in value order. A name's position is cast back to PropType,
        /// which gives the matching member only when the values run 0, 1, 2 in order.
        /// </summary>
        static string[] naems = Enum.GetNames(typeof(PropType));

        Role role;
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
            if (role == null)
            {
                role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
            }
        
            // With no battleObj, the action finishes and saveValue keeps its old value.
            if (role.battleObj == null)
            {
                Finish();
                return;
            }
            // The lookup is an exact, case-sensitive match. A name not in PropType, including an
            // empty one, reads CurHp instead; an exception there is swallowed, leaving saveValue
            // unchanged.
            int index =Array.IndexOf(naems, propertyType);
            if(index == -1)
            {
                try
                {
                    saveValue.Value = role.battleObj.CurHp;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                saveValue.Value =(int) role.battleObj.GetProp((PropType)index) ;
            }
            Finish();
        }
    }

}
