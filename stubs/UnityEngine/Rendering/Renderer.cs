// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering): Renderer, SpriteRenderer, MeshRenderer, SortingGroup.
namespace UnityEngine
{
    // Renderers hold what would be drawn; nothing is drawn.
    public class Renderer : Component
    {
        [SerializeField] private Material m_SharedMaterial;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingOrder;
        // The copy that material handed out: not copied by Instantiate, so a copy makes its own.
        private class Instanced
        {
            public Material material;
        }

        private readonly Instanced m_Instance = new Instanced();

        // Reading material gives this renderer its own copy of the shared material (once), as in Unity.
        public Material material
        {
            get
            {
                if (m_SharedMaterial == null)
                    return null;
                if (m_Instance.material == null || m_Instance.material != m_SharedMaterial)
                {
                    m_Instance.material = new Material(m_SharedMaterial);
                    m_Instance.material.name = m_SharedMaterial.name + " (Instance)";
                    m_SharedMaterial = m_Instance.material;
                }
                return m_Instance.material;
            }
            set
            {
                m_SharedMaterial = value;
                m_Instance.material = value;
            }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private static Material s_DefaultMaterial;

        static SpriteRenderer()
        {
            Engine.OnReset += () => s_DefaultMaterial = null;
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size;

        public SpriteRenderer()
        {
            // Sprites draw with the shared default sprite material unless given another.
            if (s_DefaultMaterial == null)
                s_DefaultMaterial = new Material(Shader.Find("Sprites/Default"));
            sharedMaterial = s_DefaultMaterial;
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                if (value != null && m_Size == Vector2.zero)
                    m_Size = value.bounds.size;
            }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // Drawn size in local units (used by sliced sprites).
        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        [SerializeField] private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
