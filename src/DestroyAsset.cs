using System;
using UniRx;
using UnityEngine;

/// <summary>
/// 延时销毁: destroys its object after a delay, unless stopped first. The timer runs while the
/// object is inactive too (a finished label is hidden before its destroy is set).
/// </summary>
public class DestroyAsset : MonoBehaviour
{
    private IDisposable pending;

    public void Destroy(float delay)
    {
        Destroy(delay, null);
    }

    /// <summary>
    /// Destroys the object delay seconds from now, then runs onDone. A destroy already pending is
    /// replaced.
    /// </summary>
    public void Destroy(float delay, Action onDone)
    {
        StopDestroy();
        pending = Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(_ =>
        {
            pending = null;
            UnityEngine.Object.Destroy(gameObject);
            if (onDone != null)
                onDone();
        }).AddTo(this);
    }

    public void StopDestroy()
    {
        if (pending != null)
        {
            pending.Dispose();
            pending = null;
        }
    }
}
