// Stand-in for the Unity engine (UnityEngine.dll): mesh data holder; arrays are copied in and out as Unity does.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector3[] m_normals = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        Vector2[] m_uv = new Vector2[0];
        Vector2[] m_uv2 = new Vector2[0];
        Color[] m_colors = new Color[0];
        int[] m_triangles = new int[0];
        BoneWeight[] m_boneWeights = new BoneWeight[0];
        Matrix4x4[] m_bindposes = new Matrix4x4[0];
        Bounds m_bounds;

        public Mesh()
        {
        }

        static T[] Copy<T>(T[] source)
        {
            if (source == null)
                return new T[0];
            return (T[])source.Clone();
        }

        public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
        public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
        /// <summary>
        /// Indices are stored without being checked against vertexCount, and bounds are left
        /// unchanged. Unity rejects a triangle array that points past the vertices, and it
        /// recalculates the bounds when triangles are assigned.
        /// </summary>
        public int[] triangles { get { return Copy(m_triangles); } set { m_triangles = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(m_boneWeights); } set { m_boneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_bindposes); } set { m_bindposes = Copy(value); } }
        public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

        public Color32[] colors32
        {
            get
            {
                Color32[] result = new Color32[m_colors.Length];
                for (int i = 0; i < m_colors.Length; i++)
                    result[i] = m_colors[i];
                return result;
            }
            set
            {
                Color[] result = new Color[value == null ? 0 : value.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = value[i];
                m_colors = result;
            }
        }

        public int vertexCount { get { return m_vertices.Length; } }
        /// <summary>
        /// This is always 1 here, and GetTriangles and SetTriangles ignore submesh, so every
        /// submesh shares one index array. In Unity, subMeshCount can be set and each submesh has
        /// its own triangles.
        /// </summary>
        public int subMeshCount { get { return 1; } }

        public int[] GetTriangles(int submesh)
        {
            return triangles;
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            this.triangles = triangles;
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_tangents = new Vector4[0];
            m_uv = new Vector2[0];
            m_uv2 = new Vector2[0];
            m_colors = new Color[0];
            m_triangles = new int[0];
            m_boneWeights = new BoneWeight[0];
            m_bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds();
                return;
            }
            Vector3 min = m_vertices[0];
            Vector3 max = m_vertices[0];
            for (int i = 1; i < m_vertices.Length; i++)
            {
                min = Vector3.Min(min, m_vertices[i]);
                max = Vector3.Max(max, m_vertices[i]);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            m_bounds = b;
        }

        // Area-weighted face normals summed per vertex.
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < m_triangles.Length; i += 3)
            {
                int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
                Vector3 n = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++)
                result[i] = result[i].normalized;
            m_normals = result;
        }

        public void Optimize()
        {
        }

        public void MarkDynamic()
        {
        }
    }
}
