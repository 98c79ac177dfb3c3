// Stand-in for the Unity engine (UnityEngine.dll): finds and calls script messages (Awake, Update, SendMessage...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        // The most derived method of that name taking no argument, private ones too.
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            lock (s_cache)
            {
                if (s_cache.TryGetValue((type, name), out found))
                    return found;
            }
            found = Search(type, name, null, false);
            lock (s_cache)
                s_cache[(type, name)] = found;
            return found;
        }

        // For SendMessage: a method of that name taking the value, or taking nothing.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            return Search(type, name, value, true) ?? Find(type, name);
        }

        static MethodInfo Search(Type type, string name, object value, bool oneArg)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (!oneArg && ps.Length == 0)
                        return m;
                    if (oneArg && ps.Length == 1)
                    {
                        Type pt = ps[0].ParameterType;
                        if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value))
                            return m;
                    }
                }
            }
            return null;
        }

        // Calls the message if the script has it; an exception is logged as Unity does.
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null)
                return null;
            return Invoke(mb, m, null);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
