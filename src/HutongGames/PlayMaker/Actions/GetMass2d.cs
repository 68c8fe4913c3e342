/*
 * Reads the mass of the Rigidbody2D on the owner-default target once on state entry, writes it
 * into a float FSM variable, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Physics2D)]
	[Tooltip("Gets the Mass of a Game Object's Rigid Body 2D.")]
	public class GetMass2d : ComponentAction<Rigidbody2D>
	{
		[RequiredField]
		[CheckForComponent(typeof(Rigidbody2D))]
		[Tooltip("The GameObject with a Rigidbody2D attached.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Store the mass of gameObject.")]
		public FsmFloat storeResult;

		
		public override void Reset()
		{
			gameObject = null;
			storeResult = null;
		}

		public override void OnEnter()
		{
			DoGetMass();
			Finish();
		}


		void DoGetMass()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// UpdateCache resolves and caches the Rigidbody2D on go; when it returns false,
			// storeResult is left unchanged.
			if (!UpdateCache(go))
			{
				return;
			}

			storeResult.Value = rigidbody2d.mass;
		}


	}
}
