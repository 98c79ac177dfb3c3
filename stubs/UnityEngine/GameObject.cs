// Stand-in for the Unity engine (UnityEngine.dll): the scene object that holds components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        internal bool m_dontDestroyOnLoad;
        readonly Transform m_transform;

        // Stand-in only: an object made up for a prefab or scene part that is not written
        // (a child found by name, a blank Resources asset). It grants any child and component asked of it.
        public bool isPlaceholder { get; set; }

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            Component.s_attachTo = this;
            Component.s_attachType = typeof(Transform);
            m_transform = new Transform();
            Component.s_attachTo = null;
            m_components.Add(m_transform);
            if (inScene)
                Player.AddObject(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            Player.RefreshTree(this);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // Every primitive gets an empty Mesh here, and only a cube gets a collider. Unity
            // gives each primitive its built-in shape mesh and a matching collider: a sphere
            // collider for a sphere, a capsule collider for a capsule or cylinder, and a mesh
            // collider for a plane or quad.
            go.AddComponent<MeshFilter>().mesh = new Mesh();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Cube)
                go.AddComponent<BoxCollider>();
            return go;
        }

        // Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && (object)FindComponent(t) == null)
                        AddComponent(t);
                }
            }
            Component.s_attachTo = this;
            Component.s_attachType = componentType;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            finally
            {
                Component.s_attachTo = null;
            }
            c.m_gameObject = this;
            Cloner.FillSerializedDefaults(c);
            m_components.Add(c);
            Player.ComponentAdded(c);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        static bool CanGrant(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if ((object)c == null && isPlaceholder && CanGrant(type))
                c = AddComponent(type);
            return c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T)
                    list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found, true);
            if (found.Count > 0)
                return found[0];
            if (isPlaceholder && CanGrant(type))
                return AddComponent(type);
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)(object)found[i];
            return result;
        }

        internal bool CollectInChildren(Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
                return false;
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.CollectInChildren(type, includeInactive, found, firstOnly) && firstOnly)
                    return true;
            }
            return false;
        }

        // Messages

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (t.m_gameObject.Deliver(methodName, value))
                    received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object value)
        {
            if (!activeInHierarchy)
                return false;
            bool received = Deliver(methodName, value);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.Broadcast(methodName, value))
                    received = true;
            }
            return received;
        }

        // Calls the method of that name (public or not, no argument or one) on each script here.
        bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_destroyed)
                    continue;
                MethodInfo m = Messages.FindMessage(mb.GetType(), methodName, value);
                if (m == null)
                    continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                Messages.Invoke(mb, m, ps.Length == 0 ? null : new object[] { value });
            }
            return received;
        }

        // Lookups in the scene

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in Player.SceneObjects())
                {
                    if ((object)go.m_transform.m_parent != null || go.name != rootName || !go.activeInHierarchy)
                        continue;
                    if (slash < 0)
                        return go;
                    Transform t = go.m_transform.FindExisting(path.Substring(slash + 1));
                    if ((object)t != null && t.m_gameObject.activeInHierarchy)
                        return t.m_gameObject;
                }
                return null;
            }
            foreach (GameObject go in Player.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted here, and a tag no object carries gives null. Unity
            // throws for a tag that is not defined in its tag list.
            foreach (GameObject go in Player.SceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }
}
