// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmStateAction, the base of every state action.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public bool Enabled = true;

        public Fsm Fsm { get; private set; }
        public FsmState State { get; private set; }
        public bool Active { get; internal set; }
        public bool Finished { get; internal set; }

        public GameObject Owner
        {
            get { return Fsm == null ? null : Fsm.GameObject; }
        }

        internal void Init(FsmState state)
        {
            State = state;
            Fsm = state.Fsm;
        }

        public virtual void Reset() { }
        public virtual void OnPreprocess() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
        public virtual void DoTriggerEnter2D(Collider2D other) { }
        public virtual void DoTriggerStay2D(Collider2D other) { }
        public virtual void DoTriggerExit2D(Collider2D other) { }

        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        public void Finish()
        {
            Active = false;
            Finished = true;
        }

        internal FsmStateAction Copy()
        {
            return (FsmStateAction)MemberwiseClone();
        }
    }
}
