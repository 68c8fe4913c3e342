/*
 * Forwards one action to a set of traps when anything enters this object's trigger collider.
 * Trigger calls Trigger on each trap; Destroy and DestroySceneUnLock call Destroy. Targets come
 * from the traps array and from every TrapBase on or under each entry of gameObjects. For
 * DestroySceneUnLock, Start returns before subscribing, so entering this collider does nothing.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
public class TrapTrigger : MonoBehaviour
{
    [SerializeField]
    public TrapBase[] traps;
    
    [SerializeField]
    public GameObject[] gameObjects;

    [SerializeField]
    public TrapTriggerType trapTriggerType;


    void Start()
    {
        if (trapTriggerType == TrapTriggerType.DestroySceneUnLock)
        {
            return;
        }
        ObservableTrigger2DTrigger trigger = this.gameObject.AddComponent<ObservableTrigger2DTrigger>();

        // There is no filter on the collider, so every enter event of any object, and of each of
        // its colliders, runs TrapCall again.
        trigger.OnTriggerEnter2DAsObservable()
            .Subscribe(
                (Collider2D collider) =>
                {
                    TrapCall();
                }
            ).AddTo(gameObject);
    }

    void TrapCall()
    {
        System.Action<TrapBase> callFun =
            trap =>
            {
                // Any other trigger type matches neither branch, and the trap is left untouched.
                if (trapTriggerType == TrapTriggerType.DestroySceneUnLock || trapTriggerType ==TrapTriggerType.Destroy)
                {
                    trap.Destroy();
                }else if(trapTriggerType == TrapTriggerType.Trigger)
                {
                    trap.Trigger();
                }
            };
        if (traps != null && traps.Length > 0)
        {
            for (int i = 0; i < traps.Length; i++)
            {
                TrapBase trap = traps[i];
                // Null slots are skipped, so an empty inspector entry or a destroyed trap does not
                // stop the remaining traps.
                if (trap == null) continue;
                callFun(trap);
            }
        }
        if (gameObjects != null && gameObjects.Length>0)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                GameObject go =gameObjects[i];
                if (go == null)
                {
                    continue;
                }
                var trap = go.GetComponent<TrapBase>();
                if (trap != null)
                {
                    callFun(trap);
                }
                // GetComponentsInChildren includes components on go itself, which is why the trap
                // found above is skipped. It also leaves out inactive children. A trap listed in
                // both traps and under gameObjects is still called twice.
                var traps = go.GetComponentsInChildren<TrapBase>();
                if (traps == null) continue;
                for (int j = 0; j < traps.Length; j++)
                {
                    TrapBase _trap = traps[j];
                    // The object's own trap was called above.
                    if (_trap == trap) continue;
                    callFun(_trap);
                }
            }
        }
    }
}
