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
	/// Enter and exit pass only the layer and camp checks; no speed change is applied in this code.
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
				var _monster = collider.gameObject.GetComponentInParent<Role>();
				if (!IsRoleTarget(_monster))
				{
					return;
				}
			}).AddTo(gameObject);

		_observableTrigger2DTrigger.OnTriggerExit2DAsObservable().
			Subscribe(collider =>
			{
				if (!CheckJumpLayer(collider.gameObject))
				{
					return;
				}
				var _monster = collider.gameObject.GetComponentInParent<Role>();
				if (!IsRoleTarget(_monster))
				{
					return;
				}
            }).AddTo(gameObject);
	}
}
