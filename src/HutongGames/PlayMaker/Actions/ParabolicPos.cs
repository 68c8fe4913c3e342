/*
 * Computes a landing point by shifting initPos along x by offectX, to the left when direction is
 * LEFT and to the right otherwise, then replacing y with groundY; the result is stored in savePos.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("MyAction/Move")]

	public class ParabolicPos : FsmStateAction
	{
		[ObjectType(typeof(FaceDirection))]
		[RequiredField]
		public FsmEnum direction;
		public FsmVector3 initPos;
		public FsmFloat offectX;
		public FsmFloat groundY;


		public FsmVector3 savePos;


		public override void OnEnter()
		{
			savePos.Value = new Vector3(); ;
			Vector3 tg = new Vector3();
			if ((FaceDirection)direction.Value == FaceDirection.LEFT)
			{
				tg = initPos.Value + new Vector3(-offectX.Value,0,0);
				tg.y = groundY.Value;
			}
			else
			{
				tg = initPos.Value + new Vector3(offectX.Value, 0, 0);
				tg.y = groundY.Value;
			}
			savePos.Value = tg;
		}

	}
}
