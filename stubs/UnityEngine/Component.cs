// Stand-in for the Unity engine (UnityEngine.dll): components attached to a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] internal static GameObject s_attachTo;
        [ThreadStatic] internal static Type s_attachType;
        internal GameObject m_gameObject;

        // Only the component being added gets the object: one made with `new` while it is built
        // (e.g. in a field initializer) has none, as in the engine.
        public Component()
        {
            if (GetType() == s_attachType)
                m_gameObject = s_attachTo;
        }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return (object)m_gameObject != null ? m_gameObject.transform : null; } }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        // Unity 4 shortcuts to the usual components.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_gameObject.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            m_gameObject.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            m_gameObject.BroadcastMessage(methodName, parameter);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            m_gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public void SendMessageUpwards(string methodName)
        {
            m_gameObject.SendMessageUpwards(methodName);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            m_gameObject.SendMessageUpwards(methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessageUpwards(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null)
                    Player.RefreshBehaviour(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_live;           // OnEnable called, OnDisable not yet
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if ((object)m_gameObject == null || !m_gameObject.m_inScene || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Begin(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = Messages.FindMessage(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            Coroutine co = StartCoroutine(routine);
            if (co != null)
                co.m_methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.Stop(this, co => co.m_routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutine.Stop(this, co => co == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutine.Stop(this, co => co.m_methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutine.Stop(this, co => true);
        }
    }
}
