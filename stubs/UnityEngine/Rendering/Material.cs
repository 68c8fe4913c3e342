// Stand-in for the Unity engine (UnityEngine): Material, Shader, Texture, Texture2D.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A shader here is only a name that materials refer to, and a material only stores its shader
    /// and property values, so nothing is compiled or rendered; Shader.Find makes and keeps a
    /// shader for any name it is given, unlike Unity, which returns null for a shader it cannot
    /// find.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        static Shader()
        {
            Engine.OnReset += () => s_Shaders.Clear();
        }

        // Shaders are not compiled here: each name gives one shader object that materials refer to.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    // A material keeps its shader and its property values by name; nothing is rendered.
    public class Material : Object
    {
        private Shader m_Shader;
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4[]> m_VectorArrays = new Dictionary<string, Vector4[]>();

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            foreach (var kv in source.m_Floats)
                m_Floats[kv.Key] = kv.Value;
            foreach (var kv in source.m_Colors)
                m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_VectorArrays)
                m_VectorArrays[kv.Key] = (Vector4[])kv.Value.Clone();
        }

        public Shader shader
        {
            get { return m_Shader; }
        }

        // The main color is the "_Color" property, white until set.
        public Color color
        {
            get
            {
                Color c;
                return m_Colors.TryGetValue("_Color", out c) ? c : Color.white;
            }
            set { m_Colors["_Color"] = value; }
        }

        // Integers are kept as floats, as Unity does.
        public void SetInt(string name, int value)
        {
            m_Floats[name] = value;
        }

        public int GetInt(string name)
        {
            float f;
            return m_Floats.TryGetValue(name, out f) ? (int)f : 0;
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
            m_VectorArrays[name] = (Vector4[])values.Clone();
        }

        public Vector4[] GetVectorArray(string name)
        {
            Vector4[] values;
            return m_VectorArrays.TryGetValue(name, out values) ? (Vector4[])values.Clone() : null;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Only the width and height are kept, with no pixel data, unlike Unity, which allocates
        /// the texture's pixels here.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
