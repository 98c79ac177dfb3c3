// Stand-in for the Unity engine (UnityEngine.dll): renderers hold their materials and settings; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_instanced;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public bool useLightProbes { get; set; }

        // Nothing is drawn, so no camera ever sees it.
        public bool isVisible { get { return false; } }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                if (m_materials.Length == 0)
                    m_materials = new Material[1];
                m_materials[0] = value;
                m_instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set
            {
                m_materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_instanced = false;
            }
        }

        // As in Unity: the first access gives this renderer its own copies of the shared materials.
        public Material material
        {
            get
            {
                if (m_materials.Length == 0)
                    m_materials = new Material[1];
                Instance();
                if (m_materials[0] == null)
                    m_materials[0] = new Material(Shader.Find("Diffuse"));
                return m_materials[0];
            }
            set
            {
                if (m_materials.Length == 0)
                    m_materials = new Material[1];
                Instance();
                m_materials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_materials.Clone();
            }
            set
            {
                m_materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_instanced = true;
            }
        }

        void Instance()
        {
            if (m_instanced)
                return;
            for (int i = 0; i < m_materials.Length; i++)
            {
                if (m_materials[i] == null)
                    continue;
                Material copy = new Material(m_materials[i]);
                copy.name = m_materials[i].name + " (Instance)";
                m_materials[i] = copy;
            }
            m_instanced = true;
        }

        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        // World-space box around the mesh this renderer shows (a point at its position when there is none).
        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh();
                if (mesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 c = local.center, e = local.extents;
                Bounds result = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    result.Encapsulate(m.MultiplyPoint3x4(c + corner));
                }
                return result;
            }
        }

        internal virtual Mesh BoundsMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] m_bones = new Transform[0];

        public Mesh sharedMesh { get; set; }
        public SkinQuality quality { get; set; } = SkinQuality.Auto;
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
        public Transform rootBone { get; set; }

        public Transform[] bones
        {
            get { return (Transform[])m_bones.Clone(); }
            set { m_bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        internal override Mesh BoundsMesh()
        {
            return sharedMesh;
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        bool m_instanced;

        public Mesh sharedMesh
        {
            get { return m_mesh; }
            set
            {
                m_mesh = value;
                m_instanced = false;
            }
        }

        // As in Unity: the first access gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    m_mesh = new Mesh();
                    m_instanced = true;
                }
                else if (!m_instanced)
                {
                    Mesh copy = CopyMesh(m_mesh);
                    copy.name = m_mesh.name + " Instance";
                    m_mesh = copy;
                    m_instanced = true;
                }
                return m_mesh;
            }
            set
            {
                m_mesh = value;
                m_instanced = true;
            }
        }

        static Mesh CopyMesh(Mesh source)
        {
            Mesh copy = new Mesh();
            copy.vertices = source.vertices;
            copy.normals = source.normals;
            copy.tangents = source.tangents;
            copy.uv = source.uv;
            copy.uv2 = source.uv2;
            copy.colors = source.colors;
            copy.triangles = source.triangles;
            copy.boneWeights = source.boneWeights;
            copy.bindposes = source.bindposes;
            copy.bounds = source.bounds;
            return copy;
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount { get { return m_positions.Length; } }

        public void SetVertexCount(int count)
        {
            Vector3[] next = new Vector3[count < 0 ? 0 : count];
            System.Array.Copy(m_positions, next, System.Math.Min(m_positions.Length, next.Length));
            m_positions = next;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_positions[index];
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        /// <summary>
        /// Only stored: the trail never destroys its object, unlike Unity, where a trail with
        /// autodestruct set destroys its GameObject once it has stood still for time seconds.
        /// </summary>
        public bool autodestruct { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
    }
}
