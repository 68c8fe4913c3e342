/*
 * Keeps this object's height equal to the target's height, checked every frame, while leaving its
 * own width unchanged.
 */
using System;
using UniRx;
using UnityEngine;

public class ContentSizeAdapter : MonoBehaviour {

    public RectTransform target;
    private void Awake()
    {
        RectTransform rt = GetComponent<RectTransform>();
        target.ObserveEveryValueChanged(tar => tar.sizeDelta).Subscribe(size=> {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, size.y);
        }).AddTo(gameObject);
    }
}
