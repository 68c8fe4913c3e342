/*
 * Moves the owner every frame along the fixed direction in normalizedV3. The step is speed times
 * Scale times frame time, then x and y are scaled separately by speedScale. When holdTime is
 * positive, the action sends finishEvent and finishes after that many seconds; otherwise it keeps
 * running until the state is left. With isNav set, each step is checked against PolyNav2D.current,
 * and NavEvent is sent whenever the new point is not valid.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/Move")]
	public class NormalizedMove : FsmStateAction
	{
		//移动角色的Object
		[RequiredField]
		public FsmOwnerDefault gameObject;
	    [RequiredField]
		public FsmFloat holdTime;
		[RequiredField]
		public FsmFloat speed;
        public FsmBool isNav = new FsmBool(false);
        public FsmBool isPointIsValid = new FsmBool(false);
		public FsmFloat Scale = 1;
		//播放完成后的事件
		[Tooltip("播放完成后的事件")]
		public FsmEvent finishEvent;
		[Tooltip("播放完成后的事件")]
		public FsmEvent NavEvent;
        public FsmVector3 normalizedV3;
        public FsmVector2 speedScale = new FsmVector2(Vector2.one);
		//缓存的Object
		private GameObject go;
 		//计时器
		private float timer;

        public bool isRoleSpeed;
        private BattleObject battleObject;
    
	 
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

            // With isRoleSpeed, speed is overwritten from the BattleObject's mspd property times
            // 0.001, e.g. 3500 gives 3.5 units per second. Because battleObject stays cached,
            // later entries skip this and keep the speed already set.
            if (isRoleSpeed && battleObject == null)
            {
                battleObject = go.GetComponent<BattleObject>();
                speed.Value = battleObject.GetProp(PropType.mspd)*0.001f;
            }

		 
			timer = 0;
		}
		
		public override void OnUpdate()
		{
			if (holdTime.Value>0)
			{
				timer += Time.deltaTime;
				if (timer >= holdTime.Value)
				{
					if (finishEvent != null)
					{
						Fsm.Event(finishEvent);
					}
					Finish();
					return;
				}
			}
		 
			var moveDelta = Vector3.zero;
			//移动位置
			var movePos = go.transform.position;
			
			//将路径方向 * 速度 * 时间 得到1秒走多远
			
			moveDelta = normalizedV3.Value * speed.Value * Scale.Value * Time.deltaTime;
			// Per-axis scaling is applied after the direction, e.g. a speedScale of (1, 0.5)
			// halves vertical movement.
			moveDelta.x *= speedScale.Value.x;
			moveDelta.y	*= speedScale.Value.y;
			//将现有位置 + 相应的单位时间移动距离得到下一帧的目标位置
			movePos = movePos + moveDelta;
		
		
	        if(isNav.Value)
	        {
	            PolyNav2D nav = PolyNav2D.current;
	            bool isPoint = false;
                if(nav!=null)
                {
                    isPoint = nav.PointIsValid(movePos);
                }

		        // When isPointIsValid is set, an invalid step is replaced by the point from
		        // GetCloserEdgePoint. Otherwise an invalid step leaves the object where it is this
		        // frame.
		        if (isPointIsValid.Value && !isPoint && nav != null)
		        {
                  movePos = nav.GetCloserEdgePoint(go.transform.position, movePos);
                  go.transform.position = movePos;
                } 
		        else if(isPoint)
		        {
		              go.transform.position = movePos;
		        }

                if (!isPoint)
                {
                    Fsm.Event(NavEvent);
                }
	        }
	        else
	        {
	            go.transform.position = movePos;
	        }
		}
		 
	}
	
}
