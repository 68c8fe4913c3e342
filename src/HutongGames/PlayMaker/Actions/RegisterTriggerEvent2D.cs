/*
 * Raises a state-machine event from 2D trigger callbacks on any chosen object, using UniRx trigger
 * observables instead of the FSM's own callbacks. OnEnter subscribes the handler for the selected
 * trigger kind on go.Value and keeps the subscription in a fresh CompositeDisposable; OnExit
 * disposes it so callbacks stop once the state is left. Each handler applies the same tag and
 * layer filter before sending sendEvent.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using UniRx.Triggers;
using UniRx;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class RegisterTriggerEvent2D : FsmStateAction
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
        /// A new container is made on every entry because a disposed CompositeDisposable cannot
        /// take further subscriptions.
        /// </summary>
        CompositeDisposable com;
        public override void OnEnter()
        {
            base.OnEnter();
            com = new CompositeDisposable();
            // go.Value must be set before entry; UniRx attaches its trigger component to that
            // object, which needs a 2D trigger collider for callbacks to arrive.
            switch (trigger)
            {
                case Trigger2DType.OnTriggerEnter2D:
                    go.Value.OnTriggerEnter2DAsObservable().Subscribe(DoTriggerEnter2D).AddTo(com);
                    break;
                case Trigger2DType.OnTriggerStay2D:
                    go.Value.OnTriggerStay2DAsObservable().Subscribe(DoTriggerStay2D).AddTo(com);
                    break;
                case Trigger2DType.OnTriggerExit2D:
                    go.Value.OnTriggerExit2DAsObservable().Subscribe(DoTriggerExit2D).AddTo(com);
                    break;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Disposing the container disposes the trigger subscription it holds.
            com.Dispose();
        }

        /// <summary>
        /// A collider passes only when both the tag list and the layer list accept it.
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

        /// <summary>
        /// Only the handler matching the selected trigger is subscribed; the guard repeats that
        /// choice.
        /// </summary>
        public void DoTriggerEnter2D(Collider2D other)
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
        /// Stay callbacks arrive on every physics step while overlapping, so the event can be sent
        /// repeatedly.
        /// </summary>
        public void DoTriggerStay2D(Collider2D other)
        {
            if (trigger == Trigger2DType.OnTriggerStay2D)
            {
                if (Checking(other))
                {
                    Fsm.Event(sendEvent);
                }
            }
        }

        public void DoTriggerExit2D(Collider2D other)
        {
            if (trigger == Trigger2DType.OnTriggerExit2D)
            {
                if (Checking(other))
                {
                    Fsm.Event(sendEvent);
                }
            }
        }
    }
}
