/*
 * Keeps a UI element over a world object. Assigning target makes this element destroy itself when
 * the target is destroyed. Every frame, it also moves the element to the target's screen position
 * plus offset.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class UIFollowSceneObject : MonoBehaviour
{
    [NonSerialized]
    public Vector3 offset;

    public GameObject target
    {
        set
        {
            // Screen size is captured once, when target is set, so after a resolution change the
            // element is still placed using the old size.
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);

            //on target destroy
            value.OnDestroyAsObservable().Subscribe(_=> {
                Destroy(gameObject);
            }).AddTo(gameObject);

            //update position
            Observable.EveryUpdate().Subscribe(_ => {
                Vector3 pos = Camera.main.WorldToViewportPoint(value.transform.position);
                // offset is in viewport units before scaling, so 0.1 in x moves the element by a
                // tenth of the screen width. Scaling by a Vector2 turns z into 0, which drops both
                // depth and offset.z.
                pos += offset;
                pos.Scale(screenSize);
                transform.position = pos;
            }).AddTo(gameObject);
        }
    }
}
