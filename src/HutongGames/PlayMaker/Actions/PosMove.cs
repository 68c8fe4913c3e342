/*
 * Walks the owner through a queue of waypoints taken from posList, or from singlePos when posList
 * is none or empty. OnEnter fills the queue and pops the first target. Each OnUpdate steps toward
 * the current target, and within 0.2 units the next target is popped. When the queue runs out,
 * MoveFinish clears posList, finishes and sends finishEvent. A positive holdTime ends the move
 * early through the same MoveFinish path. isNav routes steps through PolyNav2D; otherwise each
 * step is clamped so it cannot overshoot the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/Move")]
	public class PosMove : FsmStateAction
	{
		//移动角色的Object
		[RequiredField]
		public FsmOwnerDefault gameObject;
	    //移动到点的停顿时间
		public FsmFloat holdTime;
		public FsmFloat speed;
		[ArrayEditor(VariableType.Vector2, "", 0, 0, 65536)]
		public FsmArray posList;
		public FsmVector3 singlePos;

		//缓存所有点的移动路线
		private List<Vector2> paths;
		//缓存当前目标点
		private Vector2 curTargetPos;

        public FsmBool isNav;
        public FsmBool isPointIsValid;
        public FsmEvent NavEvent;
		//播放完成后的事件
		public FsmEvent finishEvent;

		public FsmBool AutoAvatarDirection = false;

	    private float timer;
        public FsmFloat Scale = 1;
	    //缓存的Object
	    private GameObject go;
		private Avatar curAvatar;
		private SkeletonAnimation skel;
      
	    public FsmVector2 speedScale = new FsmVector2(Vector2.one);
	    public bool isRoleSpeed;
	    private BattleObject battleObject;
		private Role role;
		public override void OnEnter()
		{
			//获得Object
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			//如果没有获得则直接移除
			if (go == null)
			{
				Finish();
				return;
			}
		    role = go.GetComponent<Role>();
            if (isRoleSpeed && battleObject == null)
            {
                battleObject = go.GetComponent<BattleObject>();
            }

		    timer = 0;
		    paths = new List<Vector2>();
		    if (!posList.IsNone && posList.Length > 0)
		    {
			  for (int i = 0; i < posList.Length; i++)
		      {
					// Each entry is cast to Vector2, which matches the array editor's Vector2
					// type.
					paths.Add((Vector2)posList.Values[i]);
			  }
		    }else if(!singlePos.IsNone)
		    {
		        // Conversion from FsmVector3 to Vector2 keeps only x and y.
		        paths.Add(singlePos.Value);
		    }

		    if (AutoAvatarDirection.Value)
		    {
		        curAvatar = go.GetComponent<Avatar>();
				skel = go.GetComponentInChildren<SkeletonAnimation>();
		    }

            // Speed comes from mspd times 0.001, e.g. 2000 gives 2 units per second.
            if (isRoleSpeed && battleObject != null)
            {
                speed.Value = battleObject.GetProp(PropType.mspd) * 0.001f;
            }

		    UpdateNextPos();
		}

	    /// <summary>
	    /// Returns false after MoveFinish when no waypoint remains. If OnEnter collected no points,
	    /// this ends the action right on entry.
	    /// </summary>
	    private bool UpdateNextPos()
	    {
	        if (paths == null || paths.Count <= 0)
	        {
	            MoveFinish();
	            return false;
	        }
	        curTargetPos = paths[0];
	        paths.RemoveAt(0);
            return true;
	    }

		private void MoveFinish()
	    {
	        posList.Values = null;
	        Finish();
	        Fsm.Event(finishEvent); 
        }
		
		public override void OnUpdate()
		{
		    if (holdTime.Value > 0)
		    {
		        timer += Time.deltaTime;
		        if (timer >= holdTime.Value)
		        {
                    MoveFinish();
                    return;
		        }
		    }
			//缓存go的位置
			var oldPos = go.transform.position;
			//移动位置
			Vector3 movePos = Vector3.zero;
			
			
			movePos.x = curTargetPos.x - oldPos.x;
			movePos.y = curTargetPos.y - oldPos.y;
			// Normalizing makes the step length independent of the remaining distance. E.g. speed
			// 2, Scale 1 and a 0.02 s frame give 0.04 units before speedScale is applied.
			movePos = movePos.normalized;
			//将路径方向 * 速度 * 时间 得到1秒走多远
			movePos = movePos * speed.Value * Scale.Value * Time.deltaTime;
			movePos.x *= speedScale.Value.x;
			movePos.y *= speedScale.Value.y;
			Vector3 moveDelta = movePos;
			
			//将现有位置 + 相应的单位时间移动距离得到下一帧的目标位置
			movePos = oldPos + movePos;
		    if (AutoAvatarDirection.Value)
		    {
				// Flips only when there is no Role or the Role allows turning. FlipX becomes true
				// when the target lies to the right of the current x.
				if (role == null || (role != null && role.IsTurn))
				{
					if (curAvatar != null)
						curAvatar.skel.skeleton.FlipX = (oldPos.x >= curTargetPos.x) ? false : true;
					else if (skel != null)
						skel.Skeleton.FlipX = (oldPos.x >= curTargetPos.x) ? false : true;
				}
		    }

            if (isNav.Value)
            {

                PolyNav2D nav = PolyNav2D.current;
                bool isPoint = false;
                if (nav != null)
                {
                    isPoint = nav.PointIsValid(movePos);
                }

                // When isPointIsValid is set, an invalid step snaps to the edge point from
                // GetCloserEdgePoint. Otherwise an invalid step is dropped for this frame, and
                // NavEvent is sent either way.
                if (isPointIsValid.Value && !isPoint && nav != null)
                {
                    movePos = nav.GetCloserEdgePoint(oldPos, movePos);
                    go.transform.position = movePos;
                }
                else if (isPoint)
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
               // Each axis is clamped so a step never passes the target. E.g. moving from x 0.0
               // toward x 0.03 with a 0.04 step stops at 0.03.
               if (moveDelta.y < 0)
                {
                    if (movePos.y < curTargetPos.y)
                    {
                        movePos.y = curTargetPos.y;
                    }
                }
                if (moveDelta.y > 0)
                {
                    if (movePos.y > curTargetPos.y)
                    {
                        movePos.y = curTargetPos.y;
                    }
                }
                if (moveDelta.x < 0)
                {
                    if (movePos.x < curTargetPos.x)
                    {
                        movePos.x = curTargetPos.x;
                    }
                }
                if (moveDelta.x > 0)
                {
                    if (movePos.x > curTargetPos.x)
                    {
                        movePos.x = curTargetPos.x;
                    }
                }

                go.transform.position = movePos;
            }

			// Distance uses x and y only; at 0.2 or less the waypoint counts as reached. A false
			// return means MoveFinish has already finished the action.
			var curdis = Vector2.Distance(go.transform.position, curTargetPos);
			if (curdis <= 0.2f)
			{
				if (!UpdateNextPos())
					return;
			}
		}
	}
}
