// Stand-in for the Unity engine (UnityEngine.dll): a material holds its shader and the properties set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        int m_renderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
            // Unity fills a new material's properties from its shader's defaults. Here only _Color
            // is preset, to white, and every other property reads as its Get method's fallback
            // until it is set.
            m_colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        // -1 means "the shader's queue", as in Unity.
        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_renderQueue = value; }
        }

        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public void SetInt(string propertyName, int value) { m_floats[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }

        public Color GetColor(string propertyName)
        {
            Color c;
            if (m_colors.TryGetValue(propertyName, out c))
                return c;
            Vector4 v;
            return m_vectors.TryGetValue(propertyName, out v) ? (Color)v : new Color(0f, 0f, 0f, 0f);
        }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public int GetInt(string propertyName)
        {
            return (int)GetFloat(propertyName);
        }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            if (m_vectors.TryGetValue(propertyName, out v))
                return v;
            Color c;
            return m_colors.TryGetValue(propertyName, out c) ? (Vector4)c : Vector4.zero;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
        }

        // Shaders carry no property list here: a property exists once it is set, plus the main colour and texture.
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex"
                || m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName)
                || m_vectors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_colors = new Dictionary<string, Color>(mat.m_colors);
            m_floats = new Dictionary<string, float>(mat.m_floats);
            m_vectors = new Dictionary<string, Vector4>(mat.m_vectors);
            m_textures = new Dictionary<string, Texture>(mat.m_textures);
            m_offsets = new Dictionary<string, Vector2>(mat.m_offsets);
            m_scales = new Dictionary<string, Vector2>(mat.m_scales);
            m_renderQueue = mat.m_renderQueue;
        }
    }
}
