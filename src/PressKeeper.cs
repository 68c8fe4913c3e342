/*
 * Repeats the onPressed event while a pointer is held down. It fires once on press, then again
 * each time the interval passes, and the interval shrinks the longer the hold lasts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PressKeeper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public float initInterval = .5f;
    public float minInterval = .05f;

    public event System.Action onPressed;

    float _interval;
    float _intervalScale;

    float _lastTakeTime = 0;
    bool _pressed = false;

    public void OnPointerDown(PointerEventData eventData) {
        _lastTakeTime = Time.unscaledTime;
        _interval = initInterval;
        _pressed = true;
        if (onPressed != null) {
            onPressed.Invoke();
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        DisablePress();
    }

    public void DisablePress() {
        _pressed = false;
    }

    void OnDisable() {
        DisablePress();
    }
    void Update() {

        if(!_pressed) { 
            return;
        }

        if (_interval > minInterval) {
            // Shrinks by 0.1 per held second of unscaled time, e.g. from 0.5 to 0.4 after one
            // second; the last step can end just under minInterval.
            _interval -= Time.unscaledDeltaTime * 0.1f;
        }

        if(_lastTakeTime + _interval > Time.unscaledTime) { 
            return;
        }

        _lastTakeTime = Time.unscaledTime;
        if(onPressed != null) { 
            onPressed.Invoke();
        }
    }
}
