/*
 * Asks PolyNav2D.current for a path from the owner to the target object when the state is entered.
 * The path arrives through a UniRx subscription, and SetPath then writes it into posList as
 * Vector2 values and sends finishEvent. The targetOffset is added to the last path point, or to
 * the owner's position when the path is empty. Its x is negated when revertByDirection is set and
 * the target faces left. The subscription is kept so OnExit can dispose it.
 */
using System;
using UniRx;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/Move")]
	public class NavPath : FsmStateAction
	{
		 
		[RequiredField]
        public FsmGameObject targetObject;
        public FsmVector2 targetOffset;
        public FsmBool revertByDirection;
		[ArrayEditor(VariableType.Vector2, "", 0, 0, 65536)]
		public FsmArray posList;

		[Tooltip("播放完成后的事件")]
		public FsmEvent finishEvent;
 
        /// <summary>
        /// Subscription returned by FindPath, stored so that leaving the state before the path
        /// arrives can dispose it.
        /// </summary>
        private IDisposable findPathDisposable;

		public override void OnEnter()
		{
			base.OnEnter();
            UpdateTargetPos();
		}
		
		void UpdateTargetPos()
		{
            findPathDisposable =  PolyNav2D.current.FindPath(Owner.transform.position, targetObject.Value.transform.position).Subscribe(SetPath);
		}
 
		void SetPath(Vector2[] path)
		{
            var vec = targetOffset.Value;
            if (revertByDirection.Value)
            {
                var avatar = targetObject.Value.GetComponent<Avatar>();
                if (avatar!=null)
                {
                    var dir = avatar.faceDirection;
                    if (dir == FaceDirection.LEFT)
                    {
                        // Mirrors the offset for a left-facing target, e.g. an offset of (0.5,
                        // 0.2) becomes (-0.5, 0.2).
                        vec.x *= -1;
                    }
                }
            }
            if (path.Length <= 0)
            {
                // With no path points, the single entry is the owner's current position plus the
                // offset.
                object[] single = new object[] {new Vector2(Owner.transform.position.x + vec.x, Owner.transform.position.y + vec.y)};
                if (posList == null)
                {
                    posList = new FsmArray();
                }
                posList.Values = single;
            }
            else
            {
                // Only the final waypoint gets the offset, so the intermediate points stay as the
                // path finder returned them.
                path[path.Length - 1] += vec;  
                // FsmArray.Values holds objects, so each Vector2 is boxed into a new object array.
                object[] values = new object[path.Length];
                for (int i = 0; i < path.Length; i++)
                {
                    values[i] = path[i];
                }
                if (posList == null)
                {
                    posList = new FsmArray();
                }
                posList.Values = values;
            }
			Fsm.Event( finishEvent);
		}

        public override void OnExit()
        {
            base.OnExit();
            if (findPathDisposable!=null)
            {
                findPathDisposable.Dispose();
            }
        }
      
	}
	
}
