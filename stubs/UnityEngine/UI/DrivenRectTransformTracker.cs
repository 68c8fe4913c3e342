// Stand-in for the Unity engine (UnityEngine): DrivenRectTransformTracker and DrivenTransformProperties.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        Scale = 7 << 10
    }

    // Records which driver drives which properties of which RectTransform (the editor uses it to lock them).
    public struct DrivenRectTransformTracker
    {
        private List<KeyValuePair<RectTransform, DrivenTransformProperties>> m_Tracked;

        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            if (m_Tracked == null)
                m_Tracked = new List<KeyValuePair<RectTransform, DrivenTransformProperties>>();
            m_Tracked.Add(new KeyValuePair<RectTransform, DrivenTransformProperties>(rectTransform, drivenProperties));
        }

        public void Clear()
        {
            if (m_Tracked != null)
                m_Tracked.Clear();
        }
    }
}
