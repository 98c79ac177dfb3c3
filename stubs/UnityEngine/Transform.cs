// Stand-in for the Unity engine (UnityEngine.dll): position, rotation, scale and hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        // Hierarchy

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == (object)m_parent)
                return;
            for (Transform t = parent; (object)t != null; t = t.m_parent)
            {
                if ((object)t == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child");
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if ((object)m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = parent;
            if ((object)parent != null)
                parent.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                if ((object)parent != null)
                {
                    Vector3 ps = parent.lossyScale;
                    m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                }
                else
                    m_localScale = scale;
            }
            Player.RefreshTree(m_gameObject);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_parent != null)
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        // A placeholder grants the children asked of it.
        public Transform GetChild(int index)
        {
            // Unity throws for any index past childCount; here a placeholder instead grows
            // children named by index until the index exists, e.g. GetChild(2) on an empty
            // placeholder adds Child0, Child1 and Child2.
            if (index >= m_children.Count && m_gameObject.isPlaceholder)
            {
                while (m_children.Count <= index)
                    MakePlaceholderChild("Child" + m_children.Count);
            }
            if (index < 0 || index >= m_children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray())
                child.SetParent(null, true);
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        // Finds a child by name or "a/b" path; what is not there is made up as a placeholder.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.FindDirect(part);
                // Unity's Find returns null when a part of the path is missing; here the path
                // always resolves, so callers never see null from Find or FindChild.
                if ((object)next == null)
                    next = t.MakePlaceholderChild(part);
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.FindDirect(part);
                if ((object)t == null)
                    return null;
            }
            return t;
        }

        Transform FindDirect(string childName)
        {
            foreach (Transform child in m_children)
            {
                if (child.m_gameObject.name == childName && !child.m_destroyed)
                    return child;
            }
            return null;
        }

        Transform MakePlaceholderChild(string childName)
        {
            GameObject go = new GameObject(childName, m_gameObject.m_inScene);
            go.isPlaceholder = true;
            go.layer = m_gameObject.layer;
            Transform t = go.transform;
            t.m_parent = this;
            m_children.Add(t);
            Player.RefreshTree(go);
            return t;
        }

        // Local values

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        // World values

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return (object)m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            return localToWorldMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
