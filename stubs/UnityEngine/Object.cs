// Stand-in for the Unity engine (UnityEngine.dll): base of every engine object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && (object)c.m_gameObject != null)
                    return c.m_gameObject.m_name;
                return m_name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && (object)c.m_gameObject != null)
                    c.m_gameObject.m_name = value;
                else
                    m_name = value;
            }
        }

        // A component made with `new` (on no GameObject) has no engine side: it compares equal to null.
        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.m_destroyed || (o is Component c && (object)c.m_gameObject == null);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return IsNull(this);
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode()
        {
            // Unity hashes an object by its instance ID. This stub keeps no instance IDs and uses
            // the identity hash of the reference instead.
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destroyed at the end of the current frame.
        public static void Destroy(Object obj)
        {
            Player.QueueDestroy(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            Player.QueueDestroy(obj, t);
        }

        public static void DestroyObject(Object obj)
        {
            Player.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Player.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
                go = ((Component)target).m_gameObject;
            if ((object)go != null)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Player.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type == typeof(GameObject))
                    return go;
                foreach (Component c in go.m_components)
                {
                    if (type.IsInstanceOfType(c))
                        return c;
                }
            }
            return null;
        }

        // A GameObject (or a component's GameObject) is copied with its whole tree; references
        // inside the tree point at the copies. Other objects (meshes...) are copied field by field.
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if ((object)comp != null)
                go = comp.m_gameObject;
            if ((object)go != null)
            {
                Dictionary<Object, Object> map = Cloner.CloneTree(go);
                return (object)comp != null ? map[comp] : map[go];
            }
            // A null original gets this far and throws NullReferenceException, where Unity throws
            // an ArgumentException.
            Object copy = (Object)original.MemberwiseClone();
            copy.m_destroyed = false;
            copy.m_name = original.m_name + "(Clone)";
            for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is Array || v is IList)
                        f.SetValue(copy, Cloner.CopyValue(v, null, 0));
                }
            }
            return copy;
        }
    }
}
