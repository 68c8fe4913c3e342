/*
 * Hides effectObj in Awake and shows it again after delayShowTime frames. Once destroyObj is
 * destroyed, it also destroys effectObj after a further delayDestroyTime frames.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
public class DelayControl :MonoBehaviour
{
    [SerializeField]
    public GameObject effectObj;

    [SerializeField]
    public GameObject destroyObj;

    [Tooltip("单位为： 秒")]
    [SerializeField]
    public int delayShowTime;

    [SerializeField]
    public int delayDestroyTime;
    void Awake()
    {
        if (effectObj!=null)
        {
            effectObj.SetActive(false);
        }
        // Observable.TimerFrame counts frames, so delayShowTime is a frame count here.
        // AddTo(gameObject) cancels the timer if this object is destroyed first, and effectObj
        // then stays hidden.
        Observable.TimerFrame(delayShowTime).Subscribe(
            l =>
            {
                if (effectObj!=null)
                {
                    effectObj.SetActive(true);
                }
            }
            ).AddTo(gameObject);
        
        if (destroyObj!=null)
        {
            // Nothing is scheduled until destroyObj is destroyed. Both subscriptions are tied to
            // this object, so if it is gone by then, the delayed destroy never runs.
            destroyObj.OnDestroyAsObservable().Subscribe(
                unit =>
                {
                    Observable.TimerFrame(delayDestroyTime).Subscribe(
                        l =>
                        {
                            if (effectObj!=null)
                            {
                                Destroy(effectObj);
                            }
                        }
                        ).AddTo(gameObject);
                }
            ).AddTo(gameObject);
        }
    }
}
