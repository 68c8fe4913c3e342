// Stand-in for the Unity engine (UnityEngine.UI): layout groups, ContentSizeFitter, ScrollRect, CanvasScaler, GraphicRaycaster.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Layout components hold their settings; nothing is laid out or drawn.
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    /// <summary>
    /// No raycasting happens here, unlike Unity, where this component finds the graphics under a
    /// pointer for the event system.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
