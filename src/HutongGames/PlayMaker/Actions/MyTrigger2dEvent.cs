/*
 * Raises a state-machine event when the owner's 2D physics trigger fires, filtered by the other
 * collider's tag and layer. OnPreprocess turns on the FSM flag for the one selected trigger kind,
 * so the FSM passes that callback to its actions. Each Do override ignores callbacks of other
 * kinds, runs Checking on the other collider and sends sendEvent only on a match.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class MyTrigger2dEvent : FsmStateAction
    {
        public Trigger2DType trigger;
        public FsmGameObject go;
        [UIHint(UIHint.Tag)]
        public FsmString[] collideTags;
        [UIHint(UIHint.Layer)]
        public FsmInt[] collideLayers;

        [Tooltip("Event to send if the trigger event is detected.")]
        public FsmEvent sendEvent;


        /// <summary>
        /// The flag is set before the state runs, and only for the selected kind, so the other two
        /// trigger callbacks are not switched on by this action.
        /// </summary>
        public override void OnPreprocess()
        {
            switch (trigger)
            {
                case Trigger2DType.OnTriggerEnter2D:
                    Fsm.HandleTriggerEnter2D = true;
                    break;
                case Trigger2DType.OnTriggerStay2D:
                    Fsm.HandleTriggerStay2D = true;
                    break;
                case Trigger2DType.OnTriggerExit2D:
                    Fsm.HandleTriggerExit2D = true;
                    break;
            }
        }

        /// <summary>
        /// A collider passes only when both the tag list and the layer list accept it; either test
        /// failing rejects it.
        /// </summary>
        bool Checking(Collider2D oCollider)
        {
            if (!GameUtils.IsTag(collideTags, oCollider.tag)
                || !GameUtils.IsLayer(collideLayers, oCollider.gameObject.layer))
            {
                return false;
            }

            return true;
        }

        public override void DoTriggerEnter2D(Collider2D other)
        {
            if (trigger == Trigger2DType.OnTriggerEnter2D)
            {
                if (!Checking(other))
                {
                    return;
                }

                Fsm.Event(sendEvent);
            }
        }

        /// <summary>
        /// Unity calls the stay callback on every physics step while the colliders overlap, so a
        /// matching collider sends the event repeatedly.
        /// </summary>
        public override void DoTriggerStay2D(Collider2D other)
        {
            if (trigger == Trigger2DType.OnTriggerStay2D)
            {
                if (Checking(other))
                {
                    Fsm.Event(sendEvent);
                }
            }
        }

        public override void DoTriggerExit2D(Collider2D other)
        {
            if (trigger == Trigger2DType.OnTriggerExit2D)
            {
                if (Checking(other))
                {
                    Fsm.Event(sendEvent);
                }
            }
        }

        /// <summary>
        /// Reports an owner physics setup problem in the editor; the result string comes straight
        /// from the helper.
        /// </summary>
        public override string ErrorCheck()
        {
            return ActionHelpers.CheckOwnerPhysics2dSetup(Owner);
        }
    }
}
