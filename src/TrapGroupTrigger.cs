/*
 * Fires a group of traps from one trigger area. Any collider entering it, with no tag check, makes
 * every TrapBase on or under each listed object Trigger or Destroy, as trapTriggerType says. Any
 * other type does nothing.
 */
using UnityEngine;
using PolyNav;
using UniRx;
using Spine;
using Spine.Unity;
using UniRx.Triggers;
using DG.Tweening;

/// <summary>
/// 触发群陷阱
/// </summary>
public class TrapGroupTrigger : MonoBehaviour
{
    /// <summary>
    /// 陷阱列表
    /// </summary>
    [SerializeField]
    public GameObject[] traps;
    /// <summary>
    /// 触发类型
    /// </summary>
    [SerializeField]
    public TrapTriggerType trapTriggerType;

    private void Start()
    {
        var _observableTrigger2DTrigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();
        _observableTrigger2DTrigger.OnTriggerEnter2DAsObservable().
                Subscribe(d => 
                {
                    // A null entry is skipped, as in TrapTrigger.
                    for (int i = 0; i < traps.Length; i++)
                    {
                        GameObject go = traps[i];
                        if (go == null)
                            continue;
                        // Every entry into the area repeats these calls. TrapBase.Destroy and
                        // TrapRollingStone.Trigger guard against repeats.
                        TrapBase[] tbs = go.GetComponentsInChildren<TrapBase>();
                        if (tbs == null)
                            return;
                        for (int j = 0; j < tbs.Length; j++)
                        {
                            TrapBase tb = tbs[j];
                            // Trigger mode calls Trigger, which is empty in TrapBase.
                            if (trapTriggerType == TrapTriggerType.Trigger)
                                tb.Trigger();
                            else if (trapTriggerType == TrapTriggerType.Destroy)
                                tb.Destroy();
                        }
                    }
                }).AddTo(gameObject);
    }

}
