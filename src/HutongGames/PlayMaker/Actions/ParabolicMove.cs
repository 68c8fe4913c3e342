/*
 * Throws the owner toward targetPos along a parabola. OnEnter derives the flight time from
 * distance divided by ShotSpeed, plus a start velocity that lands on the target under gravity.
 * OnUpdate integrates that motion each frame, tilts the object along its current velocity, and
 * keeps an optional shadow under it in x. finishEvent is sent on each update once the elapsed time
 * reaches the flight time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/Move")]
	public class ParabolicMove : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
	 	//播放完成后的事件
		[Tooltip("播放完成后的事件")]
		public FsmEvent finishEvent;
		public FsmVector3 targetPos;
		 
		public FsmEnum direction;
		public FsmGameObject shadow;
		
		private GameObject go;
		private float time;
		private float addTime;
		private Vector3 speed;
		private Vector3 Gravity;
		private float currentAngle;
		 
		private float dTime;
		private float curTime;
	 
		public float ShotSpeed = 10;
		public float gravity = -10;
	 
	 
		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				Finish(); 
				return;
			}
			
			Vector3 startPos = go.transform.position;
		 
			
			Vector3 endPos = targetPos.Value;
			time = Vector3.Distance(startPos, endPos)/ShotSpeed;
			// Vertical start speed subtracts 0.5*gravity*time so the accumulated drop cancels on
			// arrival. E.g. distance 10 with ShotSpeed 10 gives time 1; with dy 0 and gravity -10,
			// the start vy is 5.
			speed = new Vector3((endPos.x - startPos.x) / time, (endPos.y - startPos.y) / time - 0.5f* gravity * time, (endPos.z - startPos.z) / time);
			curTime = 0;
			Gravity = Vector3.zero;
			dTime = 0;
			currentAngle = 0;
		}
		 

		public override void OnUpdate()
		{
			Gravity.y = gravity * (dTime += Time.deltaTime);
			go.transform.position += (speed + Gravity) * Time.deltaTime;
			
			// The z rotation follows the slope of the current velocity, and its sign is flipped by
			// the facing direction.
			currentAngle = Mathf.Atan((speed.y + Gravity.y) / speed.x) * Mathf.Rad2Deg *((FaceDirection)direction.Value==FaceDirection.LEFT?1:-1);
			go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, go.transform.eulerAngles.y, currentAngle );
			curTime += Time.deltaTime;
		 
			if(shadow.Value!=null)
			{
				shadow.Value.transform.position = new Vector3(go.transform.position.x,shadow.Value.transform.position.y,shadow.Value.transform.position.z);
			}
		 
			if(curTime >= time)
			{
				Fsm.Event(finishEvent);
			}
		}
		 
		public override void Reset()
		{
		 
			targetPos = null;
			shadow = null;

		}
		 
	}
	
}
