// Stand-in for the Unity engine (UnityEngine.dll): the copy made by Object.Instantiate.
// Scripts keep what Unity serializes (public or [SerializeField] fields of serializable types,
// and public auto-properties),
// engine components keep all their fields; references into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nested serializable classes are copied at most seven levels deep, and a value past that
        /// depth is the original object itself, shared with the copy. Unity's serializer goes down
        /// ten levels.
        /// </summary>
        const int MaxDepth = 7;

        internal static Dictionary<Object, Object> CloneTree(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Player.BeginDefer();
            try
            {
                GameObject copy = CopyObjects(original, null, map);
                copy.name = original.name + "(Clone)";
                copy.transform.position = original.transform.position;
                copy.transform.rotation = original.transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component src = pair.Key as Component;
                    if ((object)src != null && !(src is Transform))
                        CopyFields(src, (Component)pair.Value, map);
                }
            }
            finally
            {
                Player.EndDefer();
            }
            return map;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isPlaceholder = src.isPlaceholder;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if ((object)parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component.s_attachTo = go;
                Component.s_attachType = c.GetType();
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                finally
                {
                    Component.s_attachTo = null;
                }
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children)
                CopyObjects(child.m_gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            CopyFields(src, dst, src.GetType(), map, 0);
            Behaviour b = src as Behaviour;
            if ((object)b != null)
                ((Behaviour)dst).m_enabled = b.m_enabled;
            Player.ComponentAdded(dst);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || (!engine && !IsSerialized(f)))
                        continue;
                    // A serialized string, array, list or class that is null in the original stays
                    // null in the copy, because the copy never gets the defaults that AddComponent
                    // fills in. Unity's serializer would give the copy an empty or newly made
                    // value.
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        // As Unity's serializer does for a new script: serialized strings, arrays, lists and classes are never null.
        // A placeholder stands for prefab content whose arrays were sized in the editor: they get a few empty slots.
        internal static void FillSerializedDefaults(Component c)
        {
            int nLength = c.gameObject.isPlaceholder ? 4 : 0;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || !IsSerialized(f) || f.GetValue(c) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(c, string.Empty);
                    else if (ft.IsArray)
                    {
                        Array ar = Array.CreateInstance(ft.GetElementType(), nLength);
                        if (ft.GetElementType() == typeof(string))
                            for (int i = 0; i < nLength; i++)
                                ar.SetValue(string.Empty, i);
                        f.SetValue(c, ar);
                    }
                    else if (!typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly)
                return false;
            // Unity does not serialize a backing field without [field: SerializeField]. Here the
            // backing field of any public auto-property counts as serialized, so its value is
            // carried into the copy.
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !IsPublicAutoProperty(f))
                return false;
            return IsSerializableType(f.FieldType);
        }

        // Stand-ins (NGUI...) keep their state in auto-properties where Unity has serialized fields.
        static bool IsPublicAutoProperty(FieldInfo f)
        {
            if (!f.Name.StartsWith("<") || !f.Name.EndsWith(">k__BackingField"))
                return false;
            PropertyInfo p = f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.Length - 17), Flags);
            return p != null && p.GetMethod != null && p.GetMethod.IsPublic;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // A value as it is in the copy: engine objects remapped, arrays, lists and serializable classes copied.
        internal static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            Object obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                if (map != null && map.TryGetValue(obj, out mapped))
                    return mapped;
                return obj;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string)
                return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                    return array.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, map, depth));
                return list;
            }
            if (IsSerializableClass(t) && depth < MaxDepth)
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, copy, t, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
