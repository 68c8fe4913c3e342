/*
 * Base portal trigger. Awake picks the trigger transform, and Start calls the overridable
 * TriggerEvent when a player collider on the default layer enters it.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 各种传送门的基类
/// </summary>
public class BasicDoor : MonoBehaviour {

	protected Transform triggerTrans;

	virtual protected void Awake () {
        triggerTrans = transform;
    }

	virtual protected void Start () {
		triggerTrans.OnTriggerEnter2DAsObservable().Subscribe(
			co =>{
				if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.DefaultLayer)
					TriggerEvent ();
			}).AddTo(gameObject);
	}

	virtual protected void TriggerEvent(){}
}
