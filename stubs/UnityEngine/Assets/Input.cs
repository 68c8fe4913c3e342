// Stand-in for the Unity engine (UnityEngine): Input, Touch, TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Touches and axes are set by the host; touches last until the end of the next frame.
        static readonly List<Touch> touches = new List<Touch>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static Input()
        {
            Engine.OnEndOfFrame += () => touches.Clear();
            Engine.OnReset += () =>
            {
                touches.Clear();
                axes.Clear();
            };
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        // As Unity does with simulateMouseWithTouches: the first touch is the left mouse button.
        public static Vector3 mousePosition
        {
            get { return touches.Count > 0 ? (Vector3)touches[0].position : Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touches.Count > 0;
        }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // Stand-in only: the host feeds input here.
        public static void AddTouch(Vector2 position, TouchPhase phase)
        {
            touches.Add(new Touch { fingerId = touches.Count, position = position, phase = phase });
        }

        public static void Tap(Vector2 position)
        {
            AddTouch(position, TouchPhase.Ended);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = Mathf.Clamp(value, -1f, 1f);
        }
    }
}
