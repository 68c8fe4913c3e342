/*
 * Chases the target object each frame. The goal is the target's position plus offsetPos, refreshed
 * every update when isUpdateTarget is set. The owner steps toward the goal by
 * speed*Scale*deltaTime, with per-axis speedScale. finishEvent is sent on each frame the owner is
 * within 0.2 units of the goal. A positive holdTime finishes the action after that many seconds.
 * With isNav set, steps go through PolyNav2D, and navEvent reports an invalid step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/Move")]
	public class TargetMove : FsmStateAction
	{
		//移动角色的Object
		[RequiredField]
		public FsmOwnerDefault gameObject;
		//目标
		[RequiredField]
		public FsmGameObject targetObject;
		//偏移距离
		public FsmVector2 offsetPos;
		public FsmFloat speed;
		public FsmFloat Scale = 1;
        public FsmVector2 speedScale = new FsmVector2(Vector2.one);
	    public bool isRoleSpeed;

	 
		public FsmBool AutoAvatarDirection = false;
		public FsmBool isUpdateTarget = true;

        public FsmBool isNav;
        public FsmBool isPointIsValid;
        public FsmEvent navEvent;
		//播放完成后的事件
		public FsmEvent finishEvent;
		public FsmFloat holdTime;

		//缓存的Object
		private GameObject go;
		private GameObject goTarget;
		//目标位置
		private Vector3 targetPos;
		private Avatar curAvatar;
 		private float timer;
	   private BattleObject battleObject;
		private Role role;
		public override void Reset()
		{
			base.Reset();
			// Setting offsetPos to null makes UpdatePos skip the offset.
			offsetPos = null;
		}


		public override void OnEnter()
		{
			base.OnEnter();
			//获得Object
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			//如果没有获得则直接移除
			if (go == null)
			{
				Finish();
				return;
			}
            if (isRoleSpeed && battleObject == null)
            {
                battleObject = go.GetComponent<BattleObject>();
            }
            // Avatar is looked up once and cached across entries, and role is set only when an
            // Avatar is found.
            if (AutoAvatarDirection.Value && curAvatar == null)
            {
                curAvatar = go.GetComponent<Avatar>();
				if (curAvatar)
				{
					role = curAvatar.GetComponent<Role>();
				}
            }
            if (isRoleSpeed && battleObject != null)
            {
                speed.Value = battleObject.GetProp(PropType.mspd) * 0.001f;
            }
		 
			timer = 0;

		  UpdatePos();
		}
		
		public override void OnUpdate()
		{
			DoMoveTowards();
		}


	    private void UpdatePos()
	    {
            targetPos = targetObject.Value.transform.position;
            if (offsetPos != null)
            {
                // Offsets with a squared length of 0.1 or less are ignored. E.g. (0.3, 0), with a
                // squared length of 0.09, is not applied, while (0.4, 0) is.
                if (offsetPos.Value.sqrMagnitude > 0.1f)
                {
                    targetPos.x += offsetPos.Value.x;
                    targetPos.y += offsetPos.Value.y;
                }
            }
	    }
	    private void DoMoveTowards()
	    {
			if (holdTime.Value > 0)
			{
				timer += Time.deltaTime;
				if (timer >= holdTime.Value)
				{
					// On timeout the action finishes before sending the event. Reaching the goal,
					// by contrast, sends finishEvent without finishing.
					Finish();
					Fsm.Event(finishEvent);
					return;
				}
			}

	        if (isUpdateTarget.Value) UpdatePos();

		    var oldPos = go.transform.position;
		    if (AutoAvatarDirection.Value && curAvatar != null)
		    {
				if (role == null || (role != null && role.IsTurn))
					curAvatar.skel.skeleton.FlipX = (oldPos.x >= targetPos.x) ? false : true;
		    }

			Vector3 movePos = Vector3.zero;
			
			movePos.x = targetPos.x - oldPos.x;
			movePos.y = targetPos.y - oldPos.y;
			// Vector3.normalized of a zero vector is zero, so standing exactly on the goal
			// produces no step.
			movePos = movePos.normalized;
			movePos = movePos * speed.Value * Scale.Value * Time.deltaTime;
			movePos.x *= speedScale.Value.x;
			movePos.y *= speedScale.Value.y;
			movePos = oldPos + movePos;
			if (isNav.Value)
			{
				PolyNav2D nav = PolyNav2D.current;
				bool isPoint = false;
				if (nav != null)
				{
					isPoint = nav.PointIsValid(movePos);
				}

				if (isPointIsValid.Value && !isPoint && nav != null)
				{
					movePos = nav.GetCloserEdgePoint(go.transform.position, movePos);
					go.transform.position = movePos;
				}
				else if (isPoint)
				{
					go.transform.position = movePos;
				}

				if (!isPoint)
				{
					Fsm.Event(navEvent);
				}
			}
			else
			{
				go.transform.position = movePos;
			}
			// Measured in 3D: targetPos carries the target's z, while steps leave the owner's z
			// unchanged.
			var curdis = (go.transform.position - targetPos).magnitude;
			if (curdis < 0.2f)
			{
                Fsm.Event(finishEvent);
			}
        }
		 
	} 
}
