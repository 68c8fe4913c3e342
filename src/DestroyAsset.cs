using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 延时销毁: destroys its object after a delay, unless stopped first.
/// </summary>
public class DestroyAsset : MonoBehaviour
{
    private Coroutine pending;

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
        pending = StartCoroutine(DestroyLater(delay, onDone));
    }

    public void StopDestroy()
    {
        if (pending != null)
        {
            StopCoroutine(pending);
            pending = null;
        }
    }

    private IEnumerator DestroyLater(float delay, Action onDone)
    {
        yield return new WaitForSeconds(delay);
        pending = null;
        UnityEngine.Object.Destroy(gameObject);
        if (onDone != null)
            onDone();
    }
}
