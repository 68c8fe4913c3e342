/*
 * Slowing ground trap. Roles whose feet layer and camp pass TrapBase's filters get their move
 * speed changed while standing in it.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TrapQuagmire : TrapBase
{
	/// <summary>
	/// 速度
	/// </summary>
	public float speed = -0.4f;

	/// <summary>
	/// A role entering gets speed added to its move speed percent; leaving takes it back.
	/// </summary>
	private void Start()
	{
		var _observableTrigger2DTrigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();
		_observableTrigger2DTrigger.OnTriggerEnter2DAsObservable().
			Subscribe(collider =>
			{
				if (!CheckJumpLayer(collider.gameObject))
				{
					return;
				}
				var _role = collider.gameObject.GetComponentInParent<Role>();
				if (!IsRoleTarget(_role))
				{
					return;
				}
				_role.battleObj.AddProp(PropType.mspd, 0, speed);
			}).AddTo(gameObject);

		_observableTrigger2DTrigger.OnTriggerExit2DAsObservable().
			Subscribe(collider =>
			{
				if (!CheckJumpLayer(collider.gameObject))
				{
					return;
				}
				var _role = collider.gameObject.GetComponentInParent<Role>();
				if (!IsRoleTarget(_role))
				{
					return;
				}
				// Enter and exit share the same filters so the changes pair up. The default -0.4
				// is added on entry and 0.4 on exit, netting zero.
				_role.battleObj.AddProp(PropType.mspd, 0, -speed);
            }).AddTo(gameObject);
	}
}
