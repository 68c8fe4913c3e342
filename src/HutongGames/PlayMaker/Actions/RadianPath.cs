/*
 * Builds a five-point curved path from the owner toward the target object during OnEnter, stores
 * it in posList and sends finishEvent. UpdatePos picks the end spot from the target's position and
 * the points OffextY above and below it. It tries them in random order and keeps the first one
 * PolyNav2D.current accepts, then passes it to moveToTargetThreeWay. SetPath boxes the resulting
 * points for the FSM. moveAroundTargetThreeWay builds a similar five-point path in local
 * coordinates that ends off the target by an amount derived from distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
   [ActionCategory("MyAction/Move")]
	public class RadianPath : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		[RequiredField]
		public FsmGameObject targetObject;
		private Vector2 targetPos;
        /// <summary>
        /// Vertical offset used for the candidate spots above and below the target.
        /// </summary>
        public float OffextY = 1.16f;
        
		private GameObject go;
		[ArrayEditor(VariableType.Vector2, "", 0, 0, 65536)]
		public FsmArray posList;
    
		//播放完成后的事件
		[Tooltip("播放完成后的事件")]
		public FsmEvent finishEvent;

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
            UpdatePos();


		}

		void UpdatePos()
	    {
			Vector3 AvatarPos = targetObject.Value.transform.position;
			Vector2 topV2 = new Vector2(AvatarPos.x, AvatarPos.y + OffextY);
			Vector2 botV2 = new Vector2(AvatarPos.x, AvatarPos.y - OffextY);
            List<Vector2> randomList = new List<Vector2>();

			randomList.Add(topV2);
			randomList.Add(AvatarPos);
			randomList.Add(botV2);

			// The loop ends because each rejected pick removes one candidate. With no candidates
			// left, the target's own position is used without a check.
			while (true)
			{
				if (randomList.Count == 0)
				{
					targetPos = AvatarPos;
					break;
				}
				// Integer Random.Range excludes the upper bound, so index is always a valid list
				// position.
				int index = UnityEngine.Random.Range(0, randomList.Count);
				Vector2 randomPos = randomList[index];
				bool pointIsBlock = PolyNav2D.current.PointIsValid(randomPos);
				if (pointIsBlock)
				{
					targetPos = randomPos;
					break;
				}
				else
				{
					randomList.RemoveAt(index );
				}
			}

			// The owner's position converts from Vector3 to Vector2, dropping z.
			SetPath(moveToTargetThreeWay(targetPos, go.transform.position));

		}
		 
		void SetPath(Vector2[] path)
		{
            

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
			 
			Fsm.Event(finishEvent);
		}
		 
		/// <summary>
		/// Returns five world points from own toward target. For each step i from 1 to 5, a
		/// relative offset is computed and own is added back.
		/// </summary>
		public static Vector2[] moveToTargetThreeWay(Vector2 target, Vector2 own)
		{
			Vector2[] points = new Vector2[5];
			int index = UnityEngine.Random.Range(0, 100);
			index = 70;
			float dx = target.x - own.x;
			float dy = target.y - own.y;
			for (int i = 1; i < 6; i++)
			{
				Vector2 v = new Vector2();
				// x advances in fifths of dx, pulled back by one unit toward the owner. y follows
				// a quarter sine that reaches dy at step 4, giving an arc. E.g. own (0,0) and
				// target (6,4): a_E is -1, so x runs 1, 2, 3, 4, 5 and y runs about 1.53, 2.83,
				// 3.70, 4, 4.
				if (index < 80)
				{
					float a_E = 1;
					if (dx > 0){
						a_E = -1;
					}
					v.x = ((dx + a_E) * i) / 5;
					if (i <= 4){
						v.y = dy * Mathf.Sin((float)((Math.PI / 2) * ((float)i / 4)));
					}else{
						v.y = dy;
					}
				}
				else if (index < 90)
				{
					float a_Farray = 3;
					if (dx < 0){
						a_Farray *= -1;
					}
					if (i <= 3){
						v.x = ((dx + a_Farray) * i) / 3;
					}else{
						v.x = dx + a_Farray - a_Farray * (i - 3) / 2 * (float)0.67;
					}
					a_Farray = 1;
					if (dy > 0){
						a_Farray *= -1;
					}
					if (i <= 2){
						v.y = dy + a_Farray;
					}else{
						v.y = dy;
					}
				}
				else
				{
					float a_Farray = 3;
					if (dx < 0){
						a_Farray *= -1;
					}
					if (i <= 4){
						v.x = ((dx + a_Farray) * i) / 4;
					}else{
						v.x = dx + 1 * a_Farray / Mathf.Abs(a_Farray);
					}
					a_Farray = 1;
					if (dy < 0){
						a_Farray *= -1;
					}
					if (i <= 2){
						v.y = dy + a_Farray;
					}else if (i <= 4){
						v.y = dy + a_Farray - a_Farray * (i - 2) / 2;
					}else{
						v.y = dy;
					}
				}

				points[i - 1] = v = v + own;
			}
			return points;
		}
		/// <summary>
		/// Works in localPosition and draws index once, so all five points use the same branch.
		/// Below 50 and below 80, the path runs straight in fifths to a point distance away from
		/// the target at an angle of 0.2 radians; the two cases end on opposite vertical sides of
		/// the target. Otherwise x ends 0.8*distance past the target. y holds an offset of 0 or ±1
		/// for three steps, then reaches the target's height over the last two.
		/// </summary>
		public static Vector3[] moveAroundTargetThreeWay(Transform target, Transform own, float distance)
		{
			Vector3[] points = new Vector3[5];
			int index = UnityEngine.Random.Range(0, 100);
			float dx = target.localPosition.x - own.localPosition.x;
			float dy = target.localPosition.y - own.localPosition.y;
			for (int i = 1; i < 6; i++)
			{
				Vector3 v = new Vector3();
				if (index < 50)
				{

					float a_Farray = Mathf.Cos(0.2f) * distance;
					float a_E = Mathf.Sin(0.2f) * distance;
					if (dx > 0){
						a_Farray = target.localPosition.x - a_Farray - own.localPosition.x;
					}else{
						a_Farray = target.localPosition.x + a_Farray - own.localPosition.x;
					}
					if (dy > 0){
						a_E = target.localPosition.y + a_E - own.localPosition.y;
					}else{
						a_E = target.localPosition.y - a_E - own.localPosition.y;
					}
					v.x = ((a_Farray) * i) / 5;
					v.y = ((a_E) * i) / 5;
				}
				else if (index < 80)
				{

					float a_Farray = Mathf.Cos(0.2f) * distance;
					float a_E = Mathf.Sin(0.2f) * distance;
					if (dx > 0){
						a_Farray = target.localPosition.x - a_Farray - own.localPosition.x;
					}else{
						a_Farray = target.localPosition.x + a_Farray - own.localPosition.x;
					}
					if (dy > 0){
						a_E = target.localPosition.y - a_E - own.localPosition.y;
					}else{
						a_E = target.localPosition.y + a_E - own.localPosition.y;
					}
					v.x = ((a_Farray) * i) / 5;
					v.y = ((a_E) * i) / 5;
				}
				else
				{
					float a_Farray = (float)(target.localPosition.x - distance * 0.8);
					float a_E = 0;
					if (dx > 0){
						a_Farray = (float)(target.localPosition.x + distance * 0.8);
					}
				
					if (Mathf.Abs(dy) < 1){
						a_E = 1;
					}
					if (dy > 0){
						a_E *= -1;
					}
					v.x = (a_Farray - own.localPosition.x) * i / 5;
					if (i <= 3){
						v.y = a_E;
					}else{
						v.y = dy * (i - 3) / 2;
					}
				}
				points[i - 1] = v = v + own.localPosition;
			}
			return points;
		}
       
	}

}
