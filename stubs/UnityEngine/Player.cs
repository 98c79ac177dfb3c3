// Stand-in only, no Unity equivalent: the host's part of the Unity player. It keeps the scene,
// runs the frame loop (Start, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys), loads
// scenes through builders registered by name, and holds the paths and the quit flag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Player
    {
        // One frame is 1/30 s of game time, whatever the wall clock says.
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<(Object obj, float time)> s_timedDestroys = new List<(Object, float)>();
        static readonly List<(string name, bool additive, AsyncOperation op)> s_loads = new List<(string, bool, AsyncOperation)>();
        static int s_deferDepth;
        static readonly List<GameObject> s_deferred = new List<GameObject>();
        static readonly HashSet<GameObject> s_deferredSet = new HashSet<GameObject>();
        static string s_dataPath;
        static string s_persistentDataPath;

        public static bool quitRequested { get; private set; }

        // Where the host's pointer is, in screen pixels (Input.mousePosition).
        public static Vector3 MousePosition;

        // The collider's object under the pointer (OnMouseEnter/Over/Exit).
        static GameObject s_mouseOver;

        // Input: a key or mouse button pressed is down for the next frame and up the frame after;
        // one held stays down from the next frame until released.
        public static void PressKey(KeyCode key)
        {
            Input.s_keysPressed.Add(key);
        }

        public static void HoldKey(KeyCode key)
        {
            Input.s_keysHeld.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.s_keysHeld.Remove(key);
        }

        public static void PressMouse(int button)
        {
            Input.s_mousePressed.Add(button);
        }

        public static void HoldMouse(int button)
        {
            Input.s_mouseHeld.Add(button);
        }

        public static void ReleaseMouse(int button)
        {
            Input.s_mouseHeld.Remove(button);
        }

        // Root of the game's data; Resources.Load reads DataPath/Resources. Default: the
        // first `data` folder found walking up from the current directory.
        public static string DataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                    {
                        string candidate = Path.Combine(dir.FullName, "data");
                        if (Directory.Exists(candidate))
                        {
                            s_dataPath = candidate;
                            break;
                        }
                    }
                    if (s_dataPath == null)
                        s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
                }
                return s_dataPath;
            }
            set { s_dataPath = value; }
        }

        // Application.persistentDataPath. Default: a fresh temporary folder.
        public static string PersistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-player-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(s_persistentDataPath);
                }
                return s_persistentDataPath;
            }
            set
            {
                s_persistentDataPath = value;
                PlayerPrefs.Unload();
            }
        }

        public static void RegisterScene(string name, Action builder)
        {
            s_scenes[name] = builder;
        }

        // Resources.Load(path) answers this asset (e.g. a prefab with its scripts).
        public static void ProvideResource(string path, Object asset)
        {
            Resources.Provide(path, asset);
        }

        // A prefab: an object outside the scene (no messages, not found by Find) that Instantiate copies.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, false);
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        // Runs frames until `frames` have run or the game asked to quit.
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !quitRequested; i++)
                Step();
        }

        // Runs one frame.
        public static void Step()
        {
            Time.Advance(FrameTime);
            LoadPendingScenes();
            Input.NextFrame();

            bool started;
            do
            {
                started = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started || !mb.m_live || mb.m_destroyed)
                        continue;
                    mb.m_started = true;
                    started = true;
                    IEnumerator routine = Messages.Call(mb, "Start") as IEnumerator;
                    if (routine != null && mb.m_live)
                        mb.StartCoroutine(routine);
                }
            } while (started);

            SendMouseEvents();
            // No FixedUpdate is sent and no physics step runs before Update, unlike Unity, which
            // calls FixedUpdate at its fixed time step ahead of Update.
            CallAll("Update");
            Coroutine.ResumeAll(false);
            CallAll("LateUpdate");
            GUI.labels.Clear();
            // OnGUI is called once per frame here, unlike Unity, which calls it at least twice a
            // frame (a layout pass and a repaint pass) and again for each input event.
            CallAll("OnGUI");
            Coroutine.ResumeAll(true);

            for (int i = s_timedDestroys.Count - 1; i >= 0; i--)
            {
                if (s_timedDestroys[i].time <= Time.time)
                {
                    QueueDestroy(s_timedDestroys[i].obj);
                    s_timedDestroys.RemoveAt(i);
                }
            }
            while (s_toDestroy.Count > 0)
            {
                Object[] batch = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_live && mb.m_started && !mb.m_destroyed && Messages.Find(mb.GetType(), message) != null)
                    Messages.Call(mb, message);
            }
        }

        // The pointer's ray through each camera, the nearest first: the first collider hit is under the mouse.
        // Nothing is cast while no script listens (the usual case: the game's own pages do not).
        static void SendMouseEvents()
        {
            if (!s_mouseOver && !s_behaviours.Exists(mb => mb.m_live && ListensToMouse(mb.GetType())))
                return;
            GameObject over = null;
            Camera[] cameras = Camera.allCameras;
            for (int i = cameras.Length - 1; i >= 0 && over == null; i--)
            {
                Camera cam = cameras[i];
                if (!cam.pixelRect.Contains(MousePosition))
                    continue;
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(MousePosition), out hit, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
                    over = hit.collider.gameObject;
            }
            if (over != s_mouseOver)
            {
                if (s_mouseOver)
                    SendToObject(s_mouseOver, "OnMouseExit");
                s_mouseOver = over;
                if (over)
                    SendToObject(over, "OnMouseEnter");
            }
            if (over)
                SendToObject(over, "OnMouseOver");
        }

        static readonly Dictionary<Type, bool> s_mouseListeners = new Dictionary<Type, bool>();

        static bool ListensToMouse(Type type)
        {
            bool listens;
            if (!s_mouseListeners.TryGetValue(type, out listens))
            {
                listens = Messages.Find(type, "OnMouseOver") != null || Messages.Find(type, "OnMouseEnter") != null || Messages.Find(type, "OnMouseExit") != null;
                s_mouseListeners[type] = listens;
            }
            return listens;
        }

        static void SendToObject(GameObject go, string message)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && mb.m_live && !mb.m_destroyed && Messages.Find(mb.GetType(), message) != null)
                    Messages.Call(mb, message);
            }
        }

        // Forgets every object, scene, pending load, time and setting: a fresh player.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_scenes.Clear();
            s_toDestroy.Clear();
            s_timedDestroys.Clear();
            s_loads.Clear();
            s_deferred.Clear();
            s_deferredSet.Clear();
            s_deferDepth = 0;
            Coroutine.Clear();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Resources.Reset();
            PlayerPrefs.Unload();
            quitRequested = false;
            MousePosition = Vector3.zero;
            s_mouseOver = null;
            Input.Reset();
            s_dataPath = null;
            s_persistentDataPath = null;
        }

        // Scene

        // The objects of the scene, in creation order (the start reads the screen from them).
        public static List<GameObject> SceneObjects()
        {
            return s_objects;
        }

        internal static void AddObject(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null || !c.m_gameObject.m_inScene)
                return;
            s_behaviours.Add(mb);
            RefreshBehaviour(mb);
        }

        // Until EndDefer, Awake/OnEnable wait: a scene builder or Instantiate fills the fields first.
        internal static void BeginDefer()
        {
            s_deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--s_deferDepth > 0)
                return;
            while (s_deferred.Count > 0)
            {
                GameObject[] batch = s_deferred.ToArray();
                s_deferred.Clear();
                s_deferredSet.Clear();
                foreach (GameObject go in batch)
                {
                    if (!go.m_destroyed)
                        RefreshTree(go);
                }
            }
        }

        static void Defer(GameObject go)
        {
            if (s_deferredSet.Add(go))
                s_deferred.Add(go);
        }

        // Brings the scripts below go in line with their active state: Awake, OnEnable, OnDisable.
        internal static void RefreshTree(GameObject go)
        {
            if (s_deferDepth > 0)
            {
                Defer(go);
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                    RefreshBehaviour(mb);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                RefreshTree(child.m_gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.m_gameObject;
            if (mb.m_destroyed || (object)go == null || !go.m_inScene)
                return;
            if (s_deferDepth > 0)
            {
                Defer(go);
                return;
            }
            if (go.activeInHierarchy)
            {
                if (!mb.m_awoken)
                {
                    mb.m_awoken = true;
                    Messages.Call(mb, "Awake");
                    if (mb.m_destroyed)
                        return;
                }
                bool live = mb.m_enabled && go.activeInHierarchy;
                if (live && !mb.m_live)
                {
                    mb.m_live = true;
                    Messages.Call(mb, "OnEnable");
                }
                else if (!live && mb.m_live)
                {
                    mb.m_live = false;
                    Messages.Call(mb, "OnDisable");
                }
            }
            else
            {
                if (mb.m_live)
                {
                    mb.m_live = false;
                    Messages.Call(mb, "OnDisable");
                }
                Coroutine.Stop(mb, co => true);
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_toDestroy.Contains(obj))
                s_toDestroy.Add(obj);
        }

        // Destroyed at the end of the frame once t seconds of game time have passed.
        internal static void QueueDestroy(Object obj, float t)
        {
            if (!Object.IsNull(obj))
                s_timedDestroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if ((object)go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                        Disable(c as MonoBehaviour);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                        CallOnDestroy(c as MonoBehaviour);
                }
                Transform parent = go.transform.m_parent;
                if ((object)parent != null)
                    parent.m_children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components)
                        c.m_destroyed = true;
                }
                s_objects.RemoveAll(g => g.m_destroyed);
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
            else if ((object)comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                MonoBehaviour mb = comp as MonoBehaviour;
                Disable(mb);
                CallOnDestroy(mb);
                comp.m_destroyed = true;
                if ((object)comp.m_gameObject != null)
                    comp.m_gameObject.m_components.Remove(comp);
                if ((object)mb != null)
                    s_behaviours.Remove(mb);
            }
            else
                obj.m_destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children)
                Collect(child.m_gameObject, tree);
        }

        static void Disable(MonoBehaviour mb)
        {
            if ((object)mb == null)
                return;
            Coroutine.Stop(mb, co => true);
            if (mb.m_live)
            {
                mb.m_live = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        static void CallOnDestroy(MonoBehaviour mb)
        {
            if ((object)mb != null && mb.m_awoken && !mb.m_destroyed)
                Messages.Call(mb, "OnDestroy");
        }

        // Scenes

        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            if (!s_scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_loads.Add((name, additive, op));
            return op;
        }

        static void LoadPendingScenes()
        {
            while (s_loads.Count > 0)
            {
                var load = s_loads[0];
                s_loads.RemoveAt(0);
                if (!load.additive)
                {
                    foreach (GameObject go in s_objects.ToArray())
                    {
                        if (!go.m_destroyed && (object)go.transform.m_parent == null && !go.m_dontDestroyOnLoad)
                            DestroyNow(go);
                    }
                    Application.s_loadedLevelName = load.name;
                    Time.LevelLoaded();
                }
                BeginDefer();
                try
                {
                    s_scenes[load.name]();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    EndDefer();
                }
                load.op.m_done = true;
            }
        }
    }
}
