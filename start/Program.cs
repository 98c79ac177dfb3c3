// The start: what the Unity player and the game's scene files would do, and no more. It builds each
// scene the game loads (its root objects with the game's own components, and the inspector fields
// that their code reads), loads the launcher scene, runs the frames, runs taps as the tapped buttons
// would, and prints the screen. Scripts are named by type name, as a scene file names them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>
    /// Builds the game's scenes in code and drives them. Tap acts as a finger, Settle waits as a
    /// person would, and Screen prints what is shown.
    /// </summary>
    public static class Game
    {
        public const string FirstScene = "Launcher";
        public const string RobotScene = "Robot";
        /// <summary>
        /// Read by Boot when no patch URL is passed.
        /// </summary>
        public const string PatchUrlVariable = "FEIRA_PATCH_URL";
        public const string DefaultPatchUrl = "http://127.0.0.1:9996/Feira/";
        /// <summary>
        /// Holds the redirects as "from=to;from=to". Boot leaves a value already set untouched.
        /// </summary>
        const string RedirectVariable = "UNITY_WWW_REDIRECT";

        // The scenes with pages: scene name, its dispatcher, its default page.
        static readonly string[,] s_pageScenes =
        {
            { "Login", "DispatcherLogin", "PageLogin" },
            { "Intro", "DispatcherIntro", "PageIntro" },
            { "Home", "DispatcherHome", "PageHome" },
            { "UnitList", "DispatcherUnit", "PageUnit" },
            { "ItemList", "DispatcherItem", "PageItem" },
            { "Shop", "DispatcherShop", "PageShop" },
            { "ShopCostume", "DispatcherCostume", "PageShopCostume" },
            { "Book", "DispatcherBook", "PageBook" },
            { "Achieve", "DispatcherAchieve", "PageAchieve" },
            { "FriendList", "DispatcherFriend", "PageFriendList" },
            { "Guild", "DispatcherGuild", "PageGuild" },
            { "VisitHome", "DispatcherVisitHome", "PageVisitHome" },
            { "PVEList", "DispatcherPVEList", "PagePVEList" },
            { "PVPList", "DispatcherPVPList", "PagePVPList" },
            { "Tower", "DispatcherTower", "PageTower" },
            { "GuildRaid", "DispatcherGuildRaid", "PageGuildRaid" },
            { "Battle", "DispatcherBattle", "PageBattle" },
        };

        // The 3D world of a scene: scene name, the world's scripts, the object's name (found by name).
        static readonly string[,] s_worlds =
        {
            { "Home", "WorldHome", "WorldHome" },
            { "VisitHome", "WorldVisitHome", "WorldVisitHome" },
            { "ShopCostume", "WorldCostume", "WorldCostume" },
            { "Tower", "AudioSource,WorldTower", "WorldTower" },
            { "Battle", "WorldSys.World", "World" },
        };

        // The counters of the upper menu of the lobby scenes: object name, tag GUIMgr finds it by, script.
        static readonly string[,] s_upperMenu =
        {
            { "Gold", "UIGold", "FrameUpperMenuLabel" },
            { "Cubic", "UICubic", "FrameUpperMenuLabel" },
            { "FriendPoint", "UIFPoint", "FrameUpperMenuLabel" },
            { "KeyAdv", "UIKeyAdv", "FrameUpperMenuKey" },
            { "KeyBoss", "UIKeyBoss", "FrameUpperMenuKey" },
            { "KeyPVP", "UIKeyPVP", "FrameUpperMenuKey" },
            { "KeyDim", "UIKeyDim", "FrameUpperMenuKey" },
        };

        /// <summary>
        /// Filled on the first GameType call, then only read.
        /// </summary>
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        /// <summary>
        /// Objects of the scene being built, by path. Cleared as each registered scene starts
        /// building.
        /// </summary>
        static readonly Dictionary<string, GameObject> s_made = new Dictionary<string, GameObject>();
        /// <summary>
        /// Built for the first page scene and shared by all later ones.
        /// </summary>
        static GameObject[] s_pagePrefabs;

        // Boots the game: registers the scenes, points the patch host at patchUrl, loads the first scene
        // and runs until it settles on the title. dataDir null: the `data` folder found from here;
        // patchUrl null: FEIRA_PATCH_URL, or http://127.0.0.1:9996/Feira/.
        public static void Boot(string dataDir, string patchUrl)
        {
            // The data path is set first, because everything below reads data from it.
            if (dataDir != null)
                Player.DataPath = dataDir;
            // The device's own folder (PlayerPrefs: the saved login), kept from one start to the next when set.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FEIRA_DEVICE_DIR")))
                Player.PersistentDataPath = Environment.GetEnvironmentVariable("FEIRA_DEVICE_DIR");
            if (patchUrl == null)
                patchUrl = Environment.GetEnvironmentVariable(PatchUrlVariable);
            if (string.IsNullOrEmpty(patchUrl))
                patchUrl = DefaultPatchUrl;
            // The redirects are set before the first scene loads.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(RedirectVariable)))
            {
                // The bundles and the coupon web page's host (its paths under /coupon/) point at the patch server.
                string corePath = (string)GameType("BundleHelper").GetMethod("GetCorePath").Invoke(null, null);
                string couponHost = new Uri((string)GameType("BundleHelper").GetMethod("GetCouponPath").Invoke(null, null)).GetLeftPart(UriPartial.Authority) + "/";
                string couponUrl = new Uri(patchUrl).GetLeftPart(UriPartial.Authority) + "/coupon/";
                Environment.SetEnvironmentVariable(RedirectVariable, corePath + "=" + patchUrl + ";" + couponHost + "=" + couponUrl);
            }

            // Scenes are registered before the first load. Each builder runs when its scene loads.
            Register(FirstScene, BuildLauncher);
            Register("DataMusic", BuildDataMusic);
            Register("DataDict", BuildDataDict);
            Register("DataAnimation", BuildDataAnimation);
            Register("DataEffect", BuildDataEffect);
            Register("DataUITex", BuildDataUITex);
            Register("DataUnit", BuildDataUnit);
            Register("DataSound", BuildDataSound);
            Register("DataEvent", BuildDataEvent);
            // The six background scenes build the same Background object.
            foreach (string back in new string[] { "DataBackR", "DataBackB", "DataBackG", "DataBackW", "DataBackD", "DataBackN" })
                Register(back, () => Make("Background", "WorldSys.Background"));
            for (int i = 0; i < s_pageScenes.GetLength(0); i++)
            {
                // A copy per pass: the lambdas capture row, and capturing i would give them all
                // its value after the loop.
                int row = i;
                Register(s_pageScenes[row, 0], () => BuildPageScene(row));
            }

            // Frame prefabs go into Resources before any scene, so a GetGUI during the first scene
            // finds them.
            ProvideFramePrefabs();

            Application.LoadLevel(FirstScene);
            // Boot returns once the title has settled or Settle's frame cap is reached.
            Settle();
        }

        // The stress test instead of the game: the scene of the robots (RobotMgr), which reads
        // setting/setting.txt from the working directory, so the data folder becomes it.
        // The robots play as the frames run. dataDir null: the `data` folder found from here.
        public static void LoadRobots(string dataDir)
        {
            if (dataDir != null)
                Player.DataPath = dataDir;
            Register(RobotScene, BuildRobot);
            // RobotMgr reads setting/setting.txt relative to the working directory, so that
            // directory must be the data folder before the scene loads.
            Directory.SetCurrentDirectory(Player.DataPath);
            Application.LoadLevel(RobotScene);
            // Only one frame here; Main runs the rest.
            Player.Step();
        }

        // A tap: "key[:cmd1,cmd2[:val1,val2]]" runs the event key as its button would;
        // "name=text" types text into the active UIInput of that name (or path end, e.g. UserID/Input);
        // a text ending in a new line is submitted, as the Enter key does (OnSubmit of the input's scripts).
        // "@path" touches the active button at that path (or path end, e.g. BtnSpeaker) as a finger does: it is
        // pressed, let go and clicked, so its scripts run (its key, its onClickCall); "@@path" holds it past the long press.
        // "!Key" presses a key of the device for a frame (KeyCode name: "!Escape" is the phone's back button).
        public static void Tap(string tap)
        {
            // The "!" and "@" checks come first, so a "=" inside them does not make them typing. A
            // leading "=" (eq 0) falls through to a key tap.
            int eq = tap.IndexOf('=');
            KeyCode code;
            // Enum.TryParse is case-sensitive here: "!Escape" works, "!escape" is logged as
            // unknown.
            if (tap.StartsWith("!") && Enum.TryParse(tap.Substring(1), out code))
            {
                Debug.Log("Press " + code);
                Player.PressKey(code);
            }
            else if (tap.StartsWith("!"))
                Debug.LogError("Tap: no key '" + tap.Substring(1) + "'");
            else if (tap.StartsWith("@"))
                Touch(tap.TrimStart('@'), tap.StartsWith("@@"));
            else if (eq > 0)
                TypeText(tap.Substring(0, eq), tap.Substring(eq + 1));
            else
            {
                // "popup_open:PopupPVEStart" gives cmds ["PopupPVEStart"] and no vals.
                // "check_option::3" gives no cmds and vals [3].
                string[] parts = tap.Split(':');
                string[] cmds = parts.Length > 1 && parts[1].Length > 0 ? parts[1].Split(',') : new string[0];
                float[] vals = new float[0];
                if (parts.Length > 2 && parts[2].Length > 0)
                    vals = Array.ConvertAll(parts[2].Split(','), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                Click(parts[0], cmds, vals);
            }
            // Every tap waits for the game to settle before the next one.
            Settle();
        }

        // Runs frames until the game has been quiet for a while (no scene loading, no wait popup, no
        // packet queued, the same scene and pages), the game quits, or maxFrames have run. Each frame
        // lets the wall clock run a little so that the local servers answer.
        public static int Settle(int maxFrames = 3000)
        {
            string last = null;
            int quiet = 0;
            int frames = 0;
            // Ends after 60 quiet frames in a row, on quit, or at maxFrames. With 2 ms sleeps,
            // 3000 frames take at least 6 seconds of wall time.
            while (frames < maxFrames && !Player.quitRequested && quiet < 60)
            {
                Player.Step();
                frames++;
                Thread.Sleep(2);
                string state = State();
                // Any change of scene or pages, or a busy frame, starts the count again.
                quiet = state == last && !Busy() ? quiet + 1 : 0;
                last = state;
            }
            return frames;
        }

        // The screen: scene, pages and popups, and the text of each active label with its path.
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("== scene: " + Application.loadedLevelName);
            sb.AppendLine("== pages: " + string.Join(" > ", Pages()));
            sb.AppendLine("== labels:");
            foreach (GameObject go in Player.SceneObjects().ToArray())
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                foreach (UILabel label in go.GetComponents<UILabel>())
                {
                    // Disabled or empty labels are left out. New lines are written as "\n" so each
                    // label stays one output line.
                    if (label.enabled && !string.IsNullOrEmpty(label.text))
                        sb.AppendLine(PathOf(go.transform) + ": " + label.text.Replace("\n", "\\n"));
                }
            }
            // The effects playing: each with its parts (path below it and part class).
            Type tEffect = GameType("EffectSys.Effect");
            Type tPart = GameType("EffectSys.EffChild");
            foreach (GameObject go in Player.SceneObjects().ToArray())
            {
                Component eff = go && go.activeInHierarchy ? go.GetComponent(tEffect) : null;
                // Only objects with an Effect whose template is set are listed. A part's path is
                // given relative to the effect object.
                object template = eff ? Get(eff, "template") : null;
                if (template == null)
                    continue;
                List<string> parts = new List<string>();
                foreach (MonoBehaviour part in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if (tPart.IsInstanceOfType(part))
                        parts.Add(PathOf(part.transform).Substring(PathOf(go.transform).Length + 1) + " " + Get(part, "info").GetType().Name);
                }
                sb.AppendLine("== effect " + Get(template, "name") + " at " + PathOf(go.transform) + ": " + string.Join(", ", parts));
            }
            // The web views shown over the screen, each with its address.
            foreach (GameObject go in Player.SceneObjects().ToArray())
            {
                foreach (UniWebView view in go ? go.GetComponents<UniWebView>() : new UniWebView[0])
                {
                    // Only views whose m_bShown is set are listed.
                    if ((bool)Get(view, "m_bShown"))
                        sb.AppendLine("== web view at " + PathOf(go.transform) + ": " + view.url);
                }
            }
            return sb.ToString();
        }

        // Taps

        static void Click(string key, string[] cmds, float[] vals)
        {
            // Takes the first active, enabled UIButtonMessage whose key matches, and whose cmds
            // and vals match when the tap gives them.
            Type tButton = GameType("UIButtonMessage");
            Component button = null;
            foreach (GameObject go in Player.SceneObjects().ToArray())
            {
                // Objects with any disabled collider are skipped. Objects with no collider at all
                // can still match.
                if (!go || !go.activeInHierarchy || Array.Exists(go.GetComponents<Collider>(), col => !col.enabled))
                    continue;
                Component c = Array.Find(go.GetComponents<Component>(), tButton.IsInstanceOfType);
                // cmds and vals are compared as comma-joined text. A button's null list counts as
                // empty.
                if (c && ((Behaviour)c).enabled && (string)Get(c, "key") == key
                    && (cmds.Length == 0 || string.Join(",", (string[])Get(c, "cmds") ?? new string[0]) == string.Join(",", cmds))
                    && (vals.Length == 0 || string.Join(",", (float[])Get(c, "vals") ?? new float[0]) == string.Join(",", vals)))
                {
                    button = c;
                    break;
                }
            }

            // A button that no written scene or prefab holds: one made for the tap.
            GameObject made = null;
            // With no matching button, one is made for the tap, clicked directly and destroyed at
            // once.
            if (!button)
            {
                made = new GameObject("Tap");
                button = made.AddComponent(tButton);
            }
            Debug.Log("Tap " + key + (cmds.Length > 0 ? " " + string.Join(",", cmds) : "") + " on " + PathOf(button.transform));
            // A found button with no event key yet (before its Start, or with an empty key) is
            // given the tap's key, cmds and vals.
            if (made || Get(button, "evtKey") == null)
                tButton.GetMethod("SetEventKey").Invoke(button, new object[] { key, cmds, vals });
            // A click reaches every script of the button's object (a toggle flips, the button runs its key).
            if (made)
            {
                // The made button has no other scripts, so OnClick is called on it alone. A found
                // button's OnClick is sent to every script of its object.
                tButton.GetMethod("OnClick").Invoke(button, null);
                Object.DestroyImmediate(made);
            }
            else
                button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        // The long press of UIButtonMessageAdv, in seconds.
        const float LongPress = 0.5f;

        /// <summary>
        /// Unlike Click, this needs at least one enabled collider.
        /// </summary>
        static void Touch(string name, bool hold)
        {
            GameObject found = null;
            GameObject page = CurrentPage();
            foreach (GameObject go in Player.SceneObjects().ToArray())
            {
                string path = go ? PathOf(go.transform) : "";
                // Matches the full path or its end after a slash. The first match is kept unless a
                // later match lies below the current page, which then replaces it.
                if (go && go.activeInHierarchy && Array.Exists(go.GetComponents<Collider>(), col => col.enabled)
                    && (path == name || path.EndsWith("/" + name)) && (!found || (page && IsBelow(go.transform, page.transform))))
                    found = go;
            }
            if (!found)
            {
                Debug.LogError("Tap: no active button '" + name + "'");
                return;
            }
            Debug.Log((hold ? "Hold " : "Touch ") + PathOf(found.transform));
            found.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            // A hold steps frames until more than LongPress real seconds have passed, so the
            // button's own long-press timing sees the time go by.
            for (float start = Time.realtimeSinceStartup; hold && Time.realtimeSinceStartup - start <= LongPress; )
                Player.Step();
            // Press, release, then click, in the order a finger's tap sends them.
            found.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            found.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Uses the same path matching and current-page preference as Touch, but needs no collider.
        /// </summary>
        static void TypeText(string name, string text)
        {
            UIInput found = null;
            GameObject page = CurrentPage();
            foreach (GameObject go in Player.SceneObjects().ToArray())
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                // An input that the prefab holds but no code has asked for yet is a placeholder.
                UIInput input = Array.Find(go.GetComponents<UIInput>(), i => true);
                string path = PathOf(go.transform);
                if ((input || go.isPlaceholder) && (path == name || path.EndsWith("/" + name)))
                {
                    if (!found || (page && IsBelow(go.transform, page.transform)))
                        found = go.GetComponent<UIInput>();
                }
            }
            if (!found)
            {
                Debug.LogError("Tap: no active input '" + name + "'");
                return;
            }
            // Only a trailing new line submits, and every trailing new line is removed from the
            // text.
            bool submit = text.EndsWith("\n");
            text = text.TrimEnd('\n');
            Debug.Log("Type '" + text + "'" + (submit ? " and Enter" : "") + " into " + PathOf(found.transform));
            found.value = text;
            if (submit)
            {
                // The value is set before Submit. OnSubmit then goes to the input's object and its
                // parents.
                found.Submit();
                found.gameObject.SendMessageUpwards("OnSubmit", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Settling

        static string State()
        {
            // Two frames with the same scene and page chain count as unchanged.
            return Application.loadedLevelName + "|" + string.Join(">", Pages());
        }

        /// <summary>
        /// Busy while the game waits on something a person would wait out: a download, a load, a
        /// wait popup, locked buttons, a pending packet.
        /// </summary>
        static bool Busy()
        {
            if (Application.loadedLevelName == FirstScene)
            {
                // The launcher works until it loads the next scene or shows why it cannot.
                Object helper = FindScript("BundleHelper");
                // No BundleHelper found counts as not busy.
                return helper && !(bool)Get(helper, "m_bAnyKeyToExit");
            }
            // Locked buttons (the opening, an ability-up show): a person waits.
            if ((bool)GetStatic(GameType("Info"), "lockAllBtn"))
                return true;
            // Busy until LoadingState reports completed.
            Object loading = FindScript("LoadingState");
            if (loading && !(bool)Get(loading, "completed"))
                return true;
            GameObject page = CurrentPage();
            if (page && page.name == "PopupWaiting")
                return true;
            // The growth animation runs until its answer has come and it has shown the result.
            Object abilityUp = GetStatic(GameType("Info"), "frmWaitAbtUp") as Object;
            if (abilityUp)
                return true;
            // A request stays in its client's queue until its answer has come; the answer until it has run.
            foreach (string client in new string[] { "JNetSys.JNetClient", "JNetSys.JChatNetClient" })
            {
                Type t = GameType(client);
                object obj = t == null ? null : GetStatic(t, "m_jInstance");
                if (obj == null)
                    continue;
                // Base types are walked because DeclaredOnly returns only each class's own fields,
                // and a queue may be declared on a base class. Any non-empty m_que* collection
                // counts as busy.
                for (Type tt = t; tt != null; tt = tt.BaseType)
                {
                    foreach (FieldInfo f in tt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.Name.StartsWith("m_que") && f.GetValue(obj) is ICollection queue && queue.Count > 0)
                            return true;
                    }
                }
            }
            return false;
        }

        // The page manager's pages: the default page, then the popups opened over it, the current last.
        static List<string> Pages()
        {
            List<string> names = new List<string>();
            object mgr = GetStatic(GameType("SceneSys.JPage"), "obj");
            // A manager that is not a Unity object, or is destroyed, gives no pages.
            if (!(mgr is Object) || !(Object)mgr)
                return names;
            IDictionary pages = (IDictionary)Get(mgr, "m_dicPageObj");
            List<int> ids = new List<int>((IEnumerable<int>)Get(mgr, "m_stackPageHistory"));
            // Reversed to put the oldest page first; the current page is appended after it. An id
            // with no page object shows as "?" and the id.
            ids.Reverse();
            ids.Add((int)Get(mgr, "m_nCurPageID"));
            foreach (int id in ids)
            {
                GameObject go = pages.Contains(id) ? pages[id] as GameObject : null;
                names.Add(go ? go.name : "?" + id);
            }
            return names;
        }

        static GameObject CurrentPage()
        {
            object mgr = GetStatic(GameType("SceneSys.JPage"), "obj");
            if (!(mgr is Object) || !(Object)mgr)
                return null;
            IDictionary pages = (IDictionary)Get(mgr, "m_dicPageObj");
            int id = (int)Get(mgr, "m_nCurPageID");
            // null when the current id has no page object.
            return pages.Contains(id) ? pages[id] as GameObject : null;
        }

        // Scenes

        // The launcher: the patch check (BundleHelper) under a slowly turning camera.
        static void BuildLauncher()
        {
            // Make creates parents on the way, so paths can come in any order.
            Make("CameraLauncher", "Camera");
            Make("Launcher/FadeOut");
            Enable(Make("Launcher/FadeOutGoogle/Weldato", "TweenAlpha"), "TweenAlpha", false);
            Enable(Make("Launcher/FadeOutGoogle/PELVINO", "TweenAlpha"), "TweenAlpha", false);
            Make("Launcher/BundleHelperStr", "BundleHelperStr");
            Set("Launcher/BundleHelperStr", "BundleHelperStr", "taList", StringTables());
            Make("Launcher/BundleHelper/msg", "UILabel");
            // The gauge starts hidden, along with its value and desc labels.
            Make("Launcher/BundleHelper/progressbar", "UISprite").SetActive(false);
            Make("Launcher/BundleHelper/progressbar/value", "UILabel");
            Make("Launcher/BundleHelper/progressbar/desc", "UILabel");
            // BundleHelper is added last, after BundleHelperStr and the objects below it exist.
            Make("Launcher/BundleHelper", "BundleHelper");
        }

        static void BuildDataMusic()
        {
            GameObject go = Make("MusicContainer", "AudioSource", "ContainerSys.MusicContainer");
            Type names = GameType("ContainerSys.MusicContainer").GetNestedType("MusicName");
            List<AudioClip> clips = new List<AudioClip>();
            // One clip per MusicName except Max, in enum order.
            foreach (string name in Enum.GetNames(names))
            {
                if (name != "Max")
                    clips.Add(new AudioClip { name = name });
            }
            Set(go, "ContainerSys.MusicContainer", "music", clips.ToArray());
        }

        // Portraits and icons are art: a blank texture per icon the tables name, in its kind's list.
        static void BuildDataUITex()
        {
            GameObject go = Make("UITexContainer", "ContainerSys.UITexContainer");
            string[,] icons =
            {
                { "xls.Unit", "Icon", "texPortrait" }, { "xls.Monster", "Icon", "texMonster" },
                { "xls.Skill", "SkillIcon", "texSkillIcon" }, { "xls.MonSkill", "SkillIcon", "texSkillIcon" },
                { "xls.Item", "Icon", "texItemIcon" }, { "xls.Achieve", "IconName", "texAchieveIcon" }, { "xls.Guild", "Icon", "texGuild" },
                { "xls.Shop", "Resource", "texEtc" }, { "xls.Story", "TalkerTextrueName", "texGUITalk" },
                { "xls.Tutorial", "TalkerTextrueName", "texGUITalk" }, { "xls.Tutorial", "HelpTextureName", "texEtc" },
            };
            Dictionary<string, List<Texture>> lists = new Dictionary<string, List<Texture>>();
            // done is shared by all lists and ignores case, so a name goes only into the first
            // list that adds it.
            HashSet<string> done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Action<string, string> add = (list, name) =>
            {
                // Every list named gets an array, even an empty one.
                if (!lists.ContainsKey(list))
                    lists[list] = new List<Texture>();
                // "-1" in a table means no icon and adds nothing.
                if (name != "-1" && done.Add(name))
                    lists[list].Add(new Texture2D(1, 1) { name = name });
            };
            for (int i = 0; i < icons.GetLength(0); i++)
            {
                foreach (string name in Column(icons[i, 0], icons[i, 1]))
                    add(icons[i, 2], name);
            }
            // The textures the code names: per attribute and class (Stat), a skill icon per attribute
            // (JDictSkillInfo.GetStrIcon), per PVP grade and money type (JData), and a few by their name.
            Type stat = GameType("Stat");
            foreach (string col in (string[])GetStatic(stat, "colInitial"))
            {
                add("texBackground", "panel" + col);
                add("texStart", "btnstart" + col);
                add("texEnergy", "energy" + col);
            }
            foreach (string cls in (string[])GetStatic(stat, "classIntial"))
            {
                add("texEtc", "IconClass" + cls);
                add("texEtc", "IconClassTiny" + cls);
            }
            // One skill info object is reused for every icon. GetStrIcon is asked once per
            // attribute.
            object skill = Activator.CreateInstance(GameType("JDict.JDictSkillInfo"));
            foreach (string icon in Column("xls.Skill", "SkillIcon"))
            {
                skill.GetType().GetProperty("m_strIconName").SetValue(skill, icon);
                foreach (object attr in Enum.GetValues(GameType("JDict.EUnitAttr")))
                    add("texSkillIcon", (string)skill.GetType().GetMethod("GetStrIcon").Invoke(skill, new object[] { attr }));
            }
            Type data = GameType("JData");
            // byte.Parse: a Grade cell outside 0 to 255 throws.
            foreach (string grade in Column("xls.PVP", "Grade"))
                add("texPVP", (string)data.GetMethod("GetPVPGradeTextureName", new Type[] { typeof(byte) }).Invoke(null, new object[] { byte.Parse(grade) }));
            // A money type with no sprite name gives null, which becomes "-1" and is skipped.
            foreach (object money in Enum.GetValues(GameType("JClass.EMoneyType")))
                add("texEtc", (string)data.GetMethod("GetMoneyTypeSpriteName").Invoke(null, new object[] { money }) ?? "-1");
            foreach (string name in new string[] { "tutorialguide", "ShopGuide", "iconmondefault", "Face_default", "Icon_Guild_Elder", "IconUnitDecompose", "IconItemDecompose" })
                add("texEtc", name);
            foreach (KeyValuePair<string, List<Texture>> list in lists)
                Set(go, "ContainerSys.UITexContainer", list.Key, list.Value.ToArray());
        }

        // Sounds are art: a blank clip per sound the code plays by name (the UI's, and each unit's and monster's bone type's die and victory cries).
        static void BuildDataSound()
        {
            GameObject go = Make("SoundContainer", "ContainerSys.SoundContainer");
            List<AudioClip> ui = new List<AudioClip>();
            foreach (string name in new string[] { "equip", "dequip", "countup", "lightfadein", "addkey", "skillbuff", "skillactive", "windsunder", "wind", "upgrade", "typing", "targetchanged", "shotsoft", "clickbutton", "addhelper", "addgold", "addcubic" })
                ui.Add(new AudioClip { name = name });
            List<AudioClip> voice = new List<AudioClip>();
            // Union drops bones named by both units and monsters, so each bone gets its four clips
            // once.
            foreach (string bone in Column("xls.Unit", "BoneType").Union(Column("xls.Monster", "BoneType")))
            {
                foreach (string cry in new string[] { "_die", "_victory0", "_victory1", "_victory2" })
                    voice.Add(new AudioClip { name = bone + cry });
            }
            Set(go, "ContainerSys.SoundContainer", "audioUI", ui.ToArray());
            Set(go, "ContainerSys.SoundContainer", "audioVoice", voice.ToArray());
        }

        // The stress test: the robots, with the tables their requests read.
        static void BuildRobot()
        {
            // The robots get the tables and strings, with no launcher.
            BuildDataDict();
            Make("RobotMgr", "RobotMgr");
        }

        // The tables (data/Balance) and the strings (data/Strings).
        static void BuildDataDict()
        {
            Make("Strings", "Strings");
            Set("Strings", "Strings", "taList", StringTables());
            // The ban lists are kept out of taList and get fields of their own.
            Set("Strings", "Strings", "taBanWords", Asset("Strings/BanWords.txt"));
            Set("Strings", "Strings", "taBanChats", Asset("Strings/BanChats.txt"));
            Make("DictUnity", "DictSys.DictUnity");
            Set("DictUnity", "DictSys.DictUnity", "tas", Assets("Balance", "*.txt"));
            Make("GUIContainer", "ContainerSys.GUIContainer");
            Set("GUIContainer", "ContainerSys.GUIContainer", "gui", GuiPrefabs());
        }

        // Effect templates: data/Resources/Effect/UI/*.xml (the GUI's) and data/Resources/Effect/*.xml.
        static void BuildDataEffect()
        {
            GameObject go = Make("EffManager", "EffectSys.EffManager");
            GameObject effect = Player.CreatePrefab("Effect");
            // The effect prefab holds only an Effect. Its parts come from the kind prefabs below.
            effect.AddComponent(GameType("EffectSys.Effect"));
            // A part's prefab: the part's script (the class its Eff* part asks for) and what draws it.
            string[,] kinds =
            {
                { "Plane", "EffectSys.EffChild,MeshFilter,MeshRenderer" }, { "Billboard", "EffectSys.EffChild,MeshFilter,MeshRenderer" },
                { "Particle", "EffectSys.ChildParticle,ParticleRenderer" }, { "Slash", "EffectSys.ChildSlash,MeshFilter,MeshRenderer" },
                { "Trailer", "EffectSys.ChildTrailer,TrailRenderer" }, { "Mesh", "EffectSys.EffChild,MeshFilter,MeshRenderer" },
                { "Line", "EffectSys.EffChild,LineRenderer" }, { "Ring", "EffectSys.EffChild,MeshFilter,MeshRenderer" },
            };
            // One prefab per part kind, named after the kind, with its scripts added in the listed
            // order.
            GameObject[] prefabs = new GameObject[kinds.GetLength(0)];
            for (int i = 0; i < prefabs.Length; i++)
            {
                prefabs[i] = Player.CreatePrefab(kinds[i, 0]);
                foreach (string script in kinds[i, 1].Split(','))
                    prefabs[i].AddComponent(GameType(script));
            }
            Set(go, "EffectSys.EffManager", "effect", effect);
            Set(go, "EffectSys.EffManager", "prefab", prefabs);
            Set(go, "EffectSys.EffManager", "xmlUI", Assets("Resources/Effect/UI", "*.xml"));
            Set(go, "EffectSys.EffManager", "xmlEffect", Assets("Resources/Effect", "*.xml"));
        }

        // Unit models are art: a blank prefab per unit and monster resource the tables name.
        static void BuildDataUnit()
        {
            GameObject go = Make("UnitContainer", "ContainerSys.UnitContainer");
            List<string> names = Column("xls.Unit", "ResName");
            // Column gives distinct values per column. A monster resource already named by a unit
            // or costume is not added twice.
            names.AddRange(Column("xls.Costume", "ResourceID"));
            foreach (string name in Column("xls.Monster", "Resource"))
            {
                if (!names.Contains(name))
                    names.Add(name);
            }
            Set(go, "ContainerSys.UnitContainer", "units", names.ConvertAll(name =>
            {
                GameObject prefab = Player.CreatePrefab(name);
                prefab.isPlaceholder = true;
                return prefab;
            }).ToArray());
        }

        // Animation clips are art: a blank clip of AnimationLength seconds per animation the tables name
        // (units: their initial + the motions UnitBuilder/UnitBattle play, the normal attack; monsters:
        // their initial + _normal/_pain; skills: their animation), so that motions end and their events run.
        const float AnimationLength = 1f;

        static void BuildDataAnimation()
        {
            GameObject go = Make("AniContainer", "ContainerSys.AniContainer");
            List<string> names = new List<string>();
            foreach (string init in Column("xls.Unit", "ResInitial"))
            {
                foreach (string motion in new string[] { "normal", "stand", "victory", "idle", "sick", "stop", "pain", "run" })
                    names.Add(init + motion);
            }
            names.AddRange(Column("xls.Unit", "NorAtkAni"));
            foreach (string init in Column("xls.Monster", "ResInitial"))
            {
                // Monster names are lowercased, like every name further down.
                names.Add(init.ToLower() + "_normal");
                names.Add(init.ToLower() + "_pain");
            }
            // A boss (a monster ID not a multiple of 10, as UnitBattle tells them) enters with its _show clip.
            string[] rows = File.ReadAllLines(Path.Combine(Player.DataPath, "Balance", "xls.Monster.txt"));
            // Column positions come from the header row.
            int nID = Array.IndexOf(rows[0].Split('\t'), "MonsterID"), nInit = Array.IndexOf(rows[0].Split('\t'), "ResInitial");
            foreach (string[] cells in rows.Skip(1).Select(row => row.Split('\t')))
            {
                // MonsterID 1203 gets a _show clip and 1200 does not. A non-numeric ID throws.
                if (int.Parse(cells[nID]) % 10 > 0)
                    names.Add(cells[nInit].ToLower() + "_show");
            }
            names.AddRange(Column("xls.Skill", "Animation"));
            names.AddRange(Column("xls.MonSkill", "Animation"));
            // The class's list by the name's initial (ft_, hn_...), the rest in the monsters' list.
            string[,] lists = { { "gn_", "aniGuardian" }, { "ft_", "aniFighter" }, { "hn_", "aniHunter" }, { "mg_", "aniMagician" }, { "pr_", "aniPriest" }, { "", "aniMonster" }, { "-", "aniOpening" } };
            List<string> done = new List<string>();
            for (int i = 0; i < lists.GetLength(0); i++)
            {
                List<AnimationClip> clips = new List<AnimationClip>();
                foreach (string name in names)
                {
                    string lower = name.ToLower();
                    if (lower.StartsWith(lists[i, 0]) && !done.Contains(lower))
                    {
                        done.Add(lower);
                        clips.Add(new AnimationClip { name = lower, length = AnimationLength });
                    }
                }
                Set(go, "ContainerSys.AniContainer", lists[i, 1], clips.ToArray());
            }
        }

        // Animation events: data/Resources/Event/*.xml.
        static void BuildDataEvent()
        {
            Make("EventContainer", "ContainerSys.EventContainer");
            Set("EventContainer", "ContainerSys.EventContainer", "xmlEvent", Assets("Resources/Event", "*.xml"));
        }

        // A scene with pages: the GUI root (camera and panel), the default page, the page manager
        // with every page prefab, the dispatcher; plus what the scene's own scripts look for.
        static void BuildPageScene(int row)
        {
            string scene = s_pageScenes[row, 0];
            string dispatcher = s_pageScenes[row, 1];
            string pageType = s_pageScenes[row, 2];
            // GUIMgr.GetPanelChild looks below the top camera's panel first.
            const string pagePanel = "UI Root/Camera/Panel";
            const string panel = "UI Root/CameraTop/Panel";

            // Only the login scene makes the SceneMgr.
            if (scene == "Login")
                Make("SceneMgr", "SceneSys.SceneMgr");

            Make("UI Root", "UIRoot");
            Make("UI Root/Camera", "Camera", "UICamera");
            Make(pagePanel, "UIPanel");
            Make("UI Root/CameraTop", "Camera", "UICamera");
            Make(panel, "UIPanel");
            // GUIMgr is added once both cameras and panels exist.
            Make("UI Root", "GUIMgr");
            // The opening finds the intro page, and the battle world the battle page, with GUIMgr.GetPanelChild,
            // below the top camera's panel.
            string pagePath = (scene == "Intro" || scene == "Battle" ? panel : pagePanel) + "/" + pageType;
            GameObject page = Make(pagePath, "UIPanel", pageType);
            // Layer 8, like the page prefabs.
            page.layer = 8;
            page.SetActive(false);      // the page manager shows it (SetDefaultPage)
            // One item per row, each 480 by 130.
            if (scene == "ItemList")
                SetFields(page, pageType, "m_fItemWidth", 480f, "m_fItemHeight", 130f, "m_nAlignAmount", 1);
            if (scene == "Guild")
            {
                // The guild list's find box searches on Enter; the intro button (shown to the master) opens the
                // intro for editing, and Enter submits it.
                page.transform.Find("ListRecommend/FindBox/ChatInput/Input").GetComponent<UIInput>().onSubmit.Add(new EventDelegate((MonoBehaviour)page.GetComponent(GameType(pageType)), "OnSearch"));
                MonoBehaviour guild = (MonoBehaviour)page.GetComponent(GameType(pageType));
                GameObject changeIntro = page.transform.Find("GroupGuildInfo/GuildInfo/InfoPanel/BtnChangeIntro").gameObject;
                changeIntro.SetActive(false);
                changeIntro.AddComponent(typeof(BoxCollider));
                changeIntro.AddComponent(GameType("UIButtonMessage"));
                SetFields(changeIntro, "UIButtonMessage", "onClickCall", new EventDelegate(guild, "ChangeGuildIntro"));
                page.transform.Find("GroupGuildInfo/GuildInfo/InfoPanel/IntroducePanel/Input").GetComponent<UIInput>().onSubmit.Add(new EventDelegate(guild, "SubmitGuildIntro"));
            }
            if (scene == "PVPList")
            {
                // The entrance shows first: the mode groups are shut until a mode is picked.
                page.transform.FindChild("GrpPVP").gameObject.SetActive(false);
                page.transform.FindChild("GrpTower").gameObject.SetActive(false);
            }

            if (scene == "Login")
            {
                // The title: "touch to start", the e-mail login panel, the loading gauge.
                Make(panel + "/BtnTitle", "BoxCollider");
                // The title button's key opens the login panel.
                Button(panel + "/BtnTitle", "open_total_login_panel");
                Enable(Make(panel + "/BtnTitle/Title", "TweenPosition"), "TweenPosition", false);
                Make(panel + "/BtnTitle/Effect").SetActive(false);
                Make(panel + "/MsgFrame").SetActive(false);
                Make(panel + "/UserGrade15").SetActive(false);
                Make(panel + "/UserGrade15/Copyright", "UILabel");
                Make(panel + "/LoginPanel").SetActive(false);
                Make(panel + "/LoginPanel/UserID", "UISprite");
                Make(panel + "/LoginPanel/UserID/Input", "UIInput");
                Make(panel + "/LoginPanel/Password", "UISprite");
                Make(panel + "/LoginPanel/Password/Input", "UIInput");
                Button(panel + "/LoginPanel/BtnLogin", "login");
                Button(panel + "/LoginPanel/BtnJoin", "join");
                Button(panel + "/LoginPanel/BtnFindPassword", "popup_find_password");
                Make(panel + "/Loading/Msg", "UILabel");
                Make(panel + "/Loading/Gauge", "UISprite");
                // LoadingState is added after its Msg and Gauge exist.
                Make(panel + "/Loading", "LoadingState");
            }
            else if (scene != "Intro" && scene != "Battle")
            {
                for (int i = 0; i < s_upperMenu.GetLength(0); i++)
                {
                    GameObject counter = Make(panel + "/UpperMenu/" + s_upperMenu[i, 0], s_upperMenu[i, 2]);
                    // GUIMgr finds each counter by this tag. The key counters also get a
                    // RemainTime label.
                    counter.tag = s_upperMenu[i, 1];
                    Make(panel + "/UpperMenu/" + s_upperMenu[i, 0] + "/Label", "UILabel");
                    if (s_upperMenu[i, 2] == "FrameUpperMenuKey")
                        Make(panel + "/UpperMenu/" + s_upperMenu[i, 0] + "/RemainTime", "UILabel");
                }
                // The chat ticker: one line that fades out.
                Make(panel + "/ChatBox").tag = "ChatBox_Small";
                Make(panel + "/ChatBox/ChatBox_Small", "UILabel", "TweenAlpha").SetActive(false);
                Make(panel + "/ChatBox/ChatBox_Small/Frame", "UISprite");
                Set(panel + "/ChatBox/ChatBox_Small", "TweenAlpha", "delay", 3f);   // readable for a while, then fades
            }

            if (scene == "Intro")
            {
                // The opening ("World", scripted by Resources/Opening.xml) starts when the presents
                // title has faded; its last event shows the nickname panel.
                Make(pagePath + "/NickPanel").SetActive(false);
                Make("World/Cam", "Camera");
                Make("World/Cam/Fade", "MeshFilter", "MeshRenderer", "MeshSys.Plane");
                Make("World/Gyro/Gyro0/Gyro1/Gyro2/Gyro3");
                // World gets Opening after its children exist. The presents tween calls its Ready
                // when the fade ends.
                GameObject world = Make("World", "Opening");
                Set(world, "Opening", "XML", Asset("Resources/Opening.xml"));
                // Its art: the particle prefabs of its fx events, the link effect under each unit, skyboxes, eye textures.
                Set(world, "Opening", "fx", new GameObject[] { Player.CreatePrefab("Glow") });
                Set(world, "Opening", "prefab_link_effect", Player.CreatePrefab("LinkEffect"));
                Set(world, "Opening", "sky_box", new Material[] { new Material(Shader.Find("Skybox/Cubemap")) { name = "SkyDawn" } });
                Set(world, "Opening", "eye_tex", new Texture[] { new Texture2D(2, 2) { name = "EyeOpen" }, new Texture2D(2, 2) { name = "EyeShut" } });
                GameObject presents = Make(pagePath + "/Presents", "UISprite", "TweenAlpha");
                // Fades from 1 to 0 over 2 seconds.
                Set(presents, "TweenAlpha", "from", 1f);
                Set(presents, "TweenAlpha", "to", 0f);
                Set(presents, "TweenAlpha", "duration", 2f);
                Set(presents, "TweenAlpha", "eventReceiver", world);
                Set(presents, "TweenAlpha", "callWhenFinished", "Ready");
            }

            Make("GUIPageMgr", "SceneSys.GUIPageMgr");
            Set("GUIPageMgr", "SceneSys.GUIPageMgr", "m_pagePrefList", PagePrefabs());
            // The dispatcher comes after the page manager and is given the default page's
            // component.
            Make("Dispatcher", "EventSys." + dispatcher);
            Set("Dispatcher", "EventSys." + dispatcher, "m_defaultPage", page.GetComponent(GameType(pageType)));

            // The 3D world after the page manager and dispatcher: it opens popups over the default page.
            // The tower's walls that hold a torch (WorldTower._make_torch): plain objects, no unit on them.
            if (scene == "Tower")
                foreach (string wall in new string[] { "Floor1/wall_07", "Floor1/wall_10", "Floor2/wall_01", "Floor2/wall_04", "Floor3/wall_07", "Floor3/wall_10" })
                    Make("WorldTower/" + wall + "/Torch");
            // The tower's torches above exist before this loop adds the tower's scripts.
            for (int i = 0; i < s_worlds.GetLength(0); i++)
            {
                // Scripts are added in the listed order: the tower's AudioSource before
                // WorldTower.
                if (s_worlds[i, 0] == scene)
                    Make(s_worlds[i, 2], s_worlds[i, 1].Split(','));
            }
            // The home worlds' HUD of the unit nearest the camera.
            if (scene == "Home" || scene == "VisitHome")
                Make(panel + "/Introduce", "Introduce");

            if (scene == "Battle")
            {
                // The battle world's prefabs (link effect and shadow under each unit), dissolve textures per attribute, shaders.
                // The units and the camera wait for the end of the loading (World._complete_load).
                GameObject world = Make("World");
                Make("World/Unit").SetActive(false);
                // The battle camera starts disabled.
                Enable(Make("World/Camera", "Camera"), "Camera", false);
                Set(world, "WorldSys.World", "prefab_link_effect", Player.CreatePrefab("LinkEffect"));
                Set(world, "WorldSys.World", "prefab_link_shaodw", Player.CreatePrefab("LinkShadow"));
                // One dissolve texture per attribute: Max makes five.
                Set(world, "WorldSys.World", "tex_dissolve", Array.ConvertAll(new int[(int)Stat.UnitAttr.Max], i => (Texture)new Texture2D(2, 2)));
                Set(world, "WorldSys.World", "shd_dissolve", Shader.Find("Dissolve"));
                Set(world, "WorldSys.World", "shd_alpha", Shader.Find("Alpha"));
                Set(world, "WorldSys.World", "shd_solid", Shader.Find("Solid"));
                // The page's auto and boost toggles (found by PageBattle.Awake): each button switches to its state.
                foreach (string toggle in new string[] { "Auto", "Boost" })
                {
                    Transform grp = page.transform.Find("MenuTopRight/grp" + toggle);
                    // On and Off share the key battle_auto or battle_boost and differ only in
                    // cmds: "true" or "false".
                    SetFields(grp.Find("btn" + toggle + "On").gameObject, "UIButtonMessage", "key", "battle_" + toggle.ToLower(), "cmds", new string[] { "true" });
                    SetFields(grp.Find("btn" + toggle + "Off").gameObject, "UIButtonMessage", "key", "battle_" + toggle.ToLower(), "cmds", new string[] { "false" });
                }
                // The skill's title (BattleTitle.ShowTitle): shown with its effect, then it fades out and hides itself.
                GameObject title = Make(panel + "/BattleTitle", "UIPanel", "TweenAlpha");
                Make(panel + "/BattleTitle/Title", "UILabel");
                Make(panel + "/BattleTitle/Desc", "UILabel");
                Enable(Make(panel + "/BattleTitle/Shadow", "UISprite", "EffectSys.EffGUICreator"), "EffectSys.EffGUICreator", false);
                // Stays for 1.5 s, fades out over 0.5 s, then calls Finish on the title object.
                SetFields(title, "TweenAlpha", "from", 1f, "to", 0f, "delay", 1.5f, "duration", 0.5f, "eventReceiver", title, "callWhenFinished", "Finish");
                // BattleTitle is added last, after its children and its tween exist.
                Make(panel + "/BattleTitle", "BattleTitle");
            }
        }

        // The popups that play the growth animation on their own object (FrameWaitAbilityUp and its tween).
        static readonly string[] s_abilityUpPopups =
        {
            "PopupUnitLevelup", "PopupUnitUpgrade", "PopupUnitEvolution", "PopupUnitOverlimit",
            "PopupItemUpgrade", "PopupItemEvolution", "PopupItemOverlimit", "PopupDecompose",
        };

        // One prefab per GUIPage class of the game, named after it; its inside is not written.
        static GameObject[] PagePrefabs()
        {
            // Built once. Later calls return the same prefabs.
            if (s_pagePrefabs != null)
                return s_pagePrefabs;
            Type tPage = GameType("GUIPage");
            List<GameObject> list = new List<GameObject>();
            foreach (Type t in GameTypes())
            {
                // Only concrete, non-generic subclasses of GUIPage, each named by its short name.
                if (!tPage.IsAssignableFrom(t) || t == tPage || t.IsAbstract || t.IsGenericTypeDefinition)
                    continue;
                GameObject prefab = Player.CreatePrefab(t.Name);
                prefab.layer = 8;
                prefab.AddComponent(typeof(UIPanel));
                prefab.AddComponent(t);
                // Growth popups also carry FrameWaitAbilityUp and a TweenPosition.
                if (Array.IndexOf(s_abilityUpPopups, t.Name) >= 0)
                {
                    prefab.AddComponent(GameType("FrameWaitAbilityUp"));
                    prefab.AddComponent(typeof(TweenPosition));
                }
                FillPage(prefab);
                list.Add(prefab);
            }
            // The loading tip page: a wait popup (PopupWaiting) with a random tip (PopupWaitingTips).
            GameObject tips = Player.CreatePrefab("PopupWaitingTips");
            tips.layer = 8;
            tips.AddComponent(typeof(UIPanel));
            tips.AddComponent(GameType("PopupWaiting"));
            tips.AddComponent(GameType("PopupWaitingTips"));
            list.Add(tips);
            // The failed adventure's result: the result page with its failed flag set.
            GameObject failed = Player.CreatePrefab("PopupPVEFailed");
            failed.layer = 8;
            failed.AddComponent(typeof(UIPanel));
            failed.AddComponent(GameType("PopupPVEResult"));
            SetFields(failed, "PopupPVEResult", "m_bFailed", true);
            FillPage(failed);
            list.Add(failed);
            // The yes/no box's buttons close the box, then run the key they were given.
            foreach (string path in new string[] { "PopupMsgBoxOK/btnYES", "PopupMsgBoxOK/btnNO" })
            {
                // The box is found by name among the prefabs listed so far.
                GameObject box = list.Find(go => go.name == path.Split('/')[0]);
                GameObject button = Player.CreatePrefab(path.Split('/')[1]);
                button.transform.parent = box.transform;
                button.AddComponent(typeof(BoxCollider));
                button.AddComponent(GameType("UIButtonMessage"));
                SetFields(button, "UIButtonMessage", "key", "nothing", "autoClose", true);
            }
            // The confirm boxes' button closes the box, or runs the key it was given (PopupMsgBoxConfirm.setInfo).
            foreach (string box in new string[] { "PopupMsgBoxConfirm", "PopupMsgBoxRepair" })
            {
                GameObject button = PrefabChild(list.Find(go => go.name == box), "btnClose");
                button.AddComponent(typeof(BoxCollider));
                button.AddComponent(GameType("UIButtonMessage"));
                Set(button, "UIButtonMessage", "key", "popup_close");
            }
            // The unit info's skill buttons show their skill's tooltip (FrameSkillInfo names the skill).
            GameObject stat = PrefabChild(list.Find(go => go.name == "PopupUnitInfo"), "UnitStat");
            stat.isPlaceholder = true;
            GameObject skills = PrefabChild(stat, "SkillInfo");
            skills.isPlaceholder = true;
            for (int i = 1; i <= 2; i++)
            {
                GameObject skill = PrefabChild(skills, "BtnSkill" + i);
                skill.isPlaceholder = true;
                foreach (string type in new string[] { "BoxCollider", "UITexture", "UIButtonMessage", "FrameSkillInfo" })
                    skill.AddComponent(GameType(type));
                // One empty cmds entry and two vals entries, left for FrameSkillInfo to fill.
                SetFields(skill, "UIButtonMessage", "key", "show_skill_tooltip", "cmds", new string[1], "vals", new float[] { 0f, 0f });
            }
            // The buy box's buttons (PopupMsgBoxBuy gives them their keys).
            foreach (string name in new string[] { "btnYES", "btnNO" })
            {
                GameObject button = PrefabChild(list.Find(go => go.name == "PopupMsgBoxBuy"), name);
                button.AddComponent(typeof(BoxCollider));
                button.AddComponent(GameType("UIButtonMessage"));
            }
            // The sell-by-grade box's grade button opens its grade panel, whose grades pick the grade to sell.
            GameObject sell = list.Find(go => go.name == "PopupSellByGrade");
            MonoBehaviour sellBox = (MonoBehaviour)sell.GetComponent(GameType("PopupSellByGrade"));
            GameObject gradeSelect = PrefabChild(sell, "btnGradeSelect");
            gradeSelect.isPlaceholder = true;
            gradeSelect.AddComponent(typeof(BoxCollider));
            SetFields(gradeSelect, "UIButtonMessage", "onClickCall", new EventDelegate(sellBox, "ShowGradePanel"));
            GameObject gradePanel = PrefabChild(sell, "panelGrade");
            gradePanel.isPlaceholder = true;
            // Six grade buttons, grade1 to grade6, each calling the SelectCurGrade of its number.
            for (int i = 1; i <= 6; i++)
            {
                GameObject grade = PrefabChild(gradePanel, "grade" + i);
                grade.isPlaceholder = true;
                grade.AddComponent(typeof(BoxCollider));
                SetFields(grade, "UIButtonMessage", "onClickCall", new EventDelegate(sellBox, "SelectCurGrade" + i));
            }
            // The large chat box's line: a label that fades in.
            GameObject line = Player.CreatePrefab("ChatLine");
            line.isPlaceholder = true;
            foreach (string script in new string[] { "UILabel", "TweenAlpha", "FrameChat" })
                line.AddComponent(GameType(script));
            Set(list.Find(go => go.name == "PopupChatLargeBox"), "PopupChatLargeBox", "objPrefab", line);
            // Its speaker button runs the box's UseSpeaker.
            GameObject chat = list.Find(go => go.name == "PopupChatLargeBox");
            GameObject speaker = PrefabChild(chat, "BtnSpeaker");
            speaker.AddComponent(typeof(BoxCollider));
            speaker.AddComponent(GameType("UIButtonMessage"));
            SetFields(speaker, "UIButtonMessage", "onClickCall", new EventDelegate((MonoBehaviour)chat.GetComponent(GameType("PopupChatLargeBox")), "UseSpeaker"));
            // Its alarm-hide toggle: a click flips it, then its key keeps the option.
            GameObject alarmHide = PrefabChild(chat, "OptHideNormalAlarm");
            alarmHide.AddComponent(typeof(BoxCollider));
            alarmHide.AddComponent(typeof(UIToggle));
            alarmHide.AddComponent(GameType("UIButtonMessage"));
            Set(alarmHide, "UIButtonMessage", "key", "check_normal_chat_alarm_hide");
            // Ordinal sort by name, so the order does not depend on the order reflection returns
            // classes.
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            s_pagePrefabs = list.ToArray();
            return s_pagePrefabs;
        }

        // The list items and frames that GUIContainer.GetGUI loads from Resources/GUI: one prefab per
        // Frame class (not a page), named after it, holding it; its inside is not written.
        static void ProvideFramePrefabs()
        {
            Type tFrame = GameType("Frame");
            Type tPage = GameType("GUIPage");
            foreach (Type t in GameTypes())
            {
                // Every concrete Frame class that is not a page, provided at "GUI/" plus its short
                // name.
                if (!tFrame.IsAssignableFrom(t) || tPage.IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition)
                    continue;
                GameObject prefab = Player.CreatePrefab(t.Name);
                prefab.isPlaceholder = true;
                prefab.AddComponent(t);
                Player.ProvideResource("GUI/" + t.Name, prefab);
            }
        }

        // The GUI prefabs (GUIContainer.gui) whose inspector values or buttons their code needs; the
        // others are blank. A slot's button runs the slot's OnSelected (which sets its commands), then its key.
        static GameObject[] GuiPrefabs()
        {
            GameObject units = GuiPrefab("UnitInvenList");
            // Five cells of 120 by 120 per row.
            SetFields(units, "UnitInvenList", "m_fItemWidth", 120f, "m_fItemHeight", 120f, "m_nAlignAmount", 5);
            GameObject items = GuiPrefab("ItemInvenList");
            SetFields(items, "ItemInvenList", "m_fItemWidth", 120f, "m_fItemHeight", 120f, "m_nAlignAmount", 5);
            PrefabButton(units, "BtnSort", "unit_change_sort");
            PrefabButton(items, "BtnSort", "item_change_sort");
            GameObject lineup = GuiPrefab("UnitLineup");
            // Nine lineup slots, Slot0 to Slot8.
            for (int i = 0; i < 9; i++)
            {
                GameObject slot = Player.CreatePrefab("Slot" + i);
                slot.isPlaceholder = true;
                slot.transform.parent = lineup.transform;
                SlotButton(slot, "FramePartySlot", "unit_slot_clicked");
            }
            // A dungeon of the list: its start button selects the dungeon, then opens its start popup.
            GameObject dungeon = GuiPrefab("DungeonListItem");
            GameObject start = PrefabChild(dungeon, "BtnStart");
            start.isPlaceholder = true;
            start.AddComponent(typeof(BoxCollider));
            start.AddComponent(GameType("UIButtonMessage"));
            SetFields(start, "UIButtonMessage", "key", "popup_open", "cmds", new string[] { "PopupPVEStart" },
                "onClickCall", new EventDelegate((MonoBehaviour)dungeon.GetComponent(GameType("DungeonListItem")), "SelectDungeon"));
            GameObject product = GuiPrefab("ShopProduct");
            product.AddComponent(typeof(BoxCollider));
            product.AddComponent(GameType("UIButtonMessage"));
            // One empty cmds entry for the product.
            SetFields(product, "UIButtonMessage", "key", "shop_buy_product", "cmds", new string[1]);
            // The battle's frames: damage labels, a unit's skill slot, the result title.
            List<GameObject> battle = new List<GameObject>();
            foreach (string[] gui in new string[][] { new[] { "damagelabel", "FrameDmgLabel" }, new[] { "damagelabelcritical", "FrameDmgLabel" },
                new[] { "CharSlot", "WorldSys.FrameCharSlot" }, new[] { "frameresulttitle", "FrameResultTitle" }, new[] { "BtnTargeting", "BoxCollider" } })
            {
                GameObject prefab = GuiPrefab(gui[0]);
                prefab.AddComponent(GameType(gui[1]));
                battle.Add(prefab);
            }
            // The char slot's two skill buttons (FrameCharSlot gives them the unit's skills).
            for (int i = 1; i <= 2; i++)
            {
                GameObject skill = Player.CreatePrefab("Skill" + i);
                skill.isPlaceholder = true;
                // battle[2] is the CharSlot because of its place in the table above. Reordering
                // the table moves these skill buttons.
                skill.transform.parent = battle[2].transform;
                foreach (string type in new string[] { "BoxCollider", "UIPlaySound", "UIButtonMessageAdv", "FrameSkill" })
                    skill.AddComponent(GameType(type));
            }
            // A helper of the start popups' lists: a tap picks it (its account UID, in vals).
            GameObject helper = GuiPrefab("FriendHelperItem");
            helper.AddComponent(typeof(BoxCollider));
            helper.AddComponent(GameType("UIButtonMessage"));
            // One vals entry, for the helper's account UID.
            SetFields(helper, "UIButtonMessage", "key", "friend_select", "vals", new float[1]);
            // The unit and item slots play the effect their page names when it turns their EffGUICreator on.
            GameObject unitSlot = SlotButton(GuiPrefab("FrameLineupSlot"), "FramePartySlot", "unit_slot_clicked");
            GameObject itemSlot = SlotButton(GuiPrefab("FrameItemSlot"), "FrameItemSlot", "item_slot_clicked");
            // The EffGUICreator starts off; turning it on plays the effect.
            foreach (GameObject slot in new GameObject[] { unitSlot, itemSlot })
                ((Behaviour)slot.AddComponent(GameType("EffectSys.EffGUICreator"))).enabled = false;
            return battle.Concat(new GameObject[] { units, items, lineup, dungeon, product, helper,
                SlotButton(GuiPrefab("FramePartySlot"), "FramePartySlot", "unit_slot_clicked"), unitSlot, itemSlot }).ToArray();
        }

        /// <summary>
        /// A script is added only when a class of that name exists.
        /// </summary>
        static GameObject GuiPrefab(string name)
        {
            GameObject prefab = Player.CreatePrefab(name);
            prefab.isPlaceholder = true;
            Type t = GameType(name);
            if (t != null)
                prefab.AddComponent(t);
            return prefab;
        }

        static void PrefabButton(GameObject prefab, string name, string key)
        {
            GameObject go = Player.CreatePrefab(name);
            go.isPlaceholder = true;
            go.transform.parent = prefab.transform;
            go.AddComponent(typeof(BoxCollider));
            go.AddComponent(GameType("UIButtonMessage"));
            Set(go, "UIButtonMessage", "key", key);
        }

        static GameObject SlotButton(GameObject go, string script, string key)
        {
            // Reuses the slot's script when the prefab already has one.
            Component slot = go.GetComponent(GameType(script)) ?? go.AddComponent(GameType(script));
            go.AddComponent(typeof(BoxCollider));
            go.AddComponent(GameType("UIButtonMessage"));
            // Two empty cmds entries. OnSelected runs before the key, since Send runs onClickCall
            // first.
            SetFields(go, "UIButtonMessage", "key", key, "cmds", new string[2], "onClickCall", new EventDelegate((MonoBehaviour)slot, "OnSelected"));
            return go;
        }

        static void SetFields(GameObject go, string typeName, params object[] pairs)
        {
            // pairs alternate field name and value, so an odd count throws.
            for (int i = 0; i < pairs.Length; i += 2)
                Set(go, typeName, (string)pairs[i], pairs[i + 1]);
        }

        // The parts of a page prefab that a tap reaches: the option cells of PopupOption, each a toggle
        // whose click runs check_option with the option's index.
        static void FillPage(GameObject prefab)
        {
            if (prefab.name == "PopupSceneGUITalk")
            {
                // The talk box spans the screen.
                GameObject frame = PrefabChild(prefab, "frame");
                frame.isPlaceholder = true;
                GameObject desc = PrefabChild(frame, "desc");
                desc.isPlaceholder = true;
                ((UILabel)desc.AddComponent(typeof(UILabel))).width = 900;
            }
            if (prefab.name == "PopupPVEStart")
            {
                // The start button of the party and helper picker: the tutorial's curtain can point at it.
                GameObject friends = PrefabChild(prefab, "FriendList");
                friends.isPlaceholder = true;
                PrefabButton(friends, "PVEStart", "pve_start");
                Set(friends.transform.Find("PVEStart").gameObject, "UIButtonMessage", "useTutorial", true);
            }
            // A result popup's frame: a tap on it skips the count-up. The adventure's takes taps once it has
            // scaled in (EnableClick), the others from their OnEnable.
            Component page = prefab.GetComponent(GameType("GUIPage"));
            // Only pages with a public SkipShowing get a tappable frame.
            if (page.GetType().GetMethod("SkipShowing") != null)
            {
                // PopupBossResult's frame is Main; the others use MainFrame.
                GameObject frame = PrefabChild(prefab, prefab.name == "PopupBossResult" ? "Main" : "MainFrame");
                frame.isPlaceholder = true;
                frame.AddComponent(typeof(BoxCollider));
                frame.AddComponent(GameType("UIButtonMessage"));
                SetFields(frame, "UIButtonMessage", "onClickCall", new EventDelegate((MonoBehaviour)page, "SkipShowing"));
                if (page.GetType().GetMethod("EnableClick") != null)
                {
                    frame.AddComponent(typeof(TweenScale));
                    // Scales in from 0.8 over 0.3 s, then calls EnableClick on the prefab's
                    // object.
                    SetFields(frame, "TweenScale", "from", new Vector3(0.8f, 0.8f, 1f), "duration", 0.3f, "eventReceiver", prefab, "callWhenFinished", "EnableClick");
                }
            }
            if (prefab.name != "PopupOption")
                return;
            GameObject group = PrefabChild(PrefabChild(prefab, "GrpOption"), "GrpNormal");
            foreach (object opt in Enum.GetValues(GameType("jarvis.Any").GetNestedType("OptName")))
            {
                GameObject cell = PrefabChild(group, "Opt" + opt);
                cell.AddComponent(typeof(BoxCollider));
                cell.AddComponent(typeof(UIToggle));
                Component button = cell.AddComponent(GameType("UIButtonMessage"));
                FindField(button.GetType(), "key").SetValue(button, "check_option");
                // vals holds the option's enum value.
                FindField(button.GetType(), "vals").SetValue(button, new float[] { (int)opt });
            }
        }

        static GameObject PrefabChild(GameObject parent, string name)
        {
            GameObject child = Player.CreatePrefab(name);
            child.transform.parent = parent.transform;
            return child;
        }

        // Scene building

        static void Register(string scene, Action builder)
        {
            Player.RegisterScene(scene, () =>
            {
                // Cleared first, so Make never returns an object made for an earlier scene.
                s_made.Clear();
                builder();
            });
        }

        // Makes (or finds, among what this scene's builder made) the object at path, with the scripts named.
        static GameObject Make(string path, params string[] types)
        {
            GameObject go;
            // A path made before but destroyed since is made again.
            if (!s_made.TryGetValue(path, out go) || !go)
            {
                int slash = path.LastIndexOf('/');
                go = new GameObject(slash < 0 ? path : path.Substring(slash + 1));
                // Parents are made recursively: "A/B/C" makes A, then A/B, then C below it.
                if (slash >= 0)
                    go.transform.parent = Make(path.Substring(0, slash)).transform;
                s_made[path] = go;
            }
            foreach (string typeName in types)
            {
                Type t = GameType(typeName);
                // An unknown script is logged and skipped. A script already present is not added
                // twice.
                if (t == null)
                    Debug.LogError("Start: no script '" + typeName + "' for " + path);
                else if (!go.GetComponent(t))
                    go.AddComponent(t);
            }
            return go;
        }

        static void Button(string path, string key)
        {
            GameObject go = Make(path, "BoxCollider", "UIButtonMessage");
            Set(go, "UIButtonMessage", "key", key);
        }

        static void Enable(GameObject go, string typeName, bool enabled)
        {
            Behaviour b = go.GetComponent(GameType(typeName)) as Behaviour;
            if (b)
                b.enabled = enabled;
        }

        static void Set(string path, string typeName, string field, object value)
        {
            // Makes the object at path when this scene has not made it yet.
            Set(Make(path), typeName, field, value);
        }

        static void Set(GameObject go, string typeName, string field, object value)
        {
            Type t = GameType(typeName);
            Component c = t == null ? null : go.GetComponent(t);
            // With no such component, nothing is set.
            if (!c)
                return;
            FieldInfo f = FindField(c.GetType(), field);
            // An array of another element type is copied into a new array of the field's type. An
            // element that does not fit throws.
            if (value is Array src && f.FieldType.IsArray && f.FieldType != value.GetType())
            {
                Array typed = Array.CreateInstance(f.FieldType.GetElementType(), src.Length);
                Array.Copy(src, typed, src.Length);
                value = typed;
            }
            f.SetValue(c, value);
        }

        // Data

        // The string tables: data/Strings/*.txt but the ban lists.
        static TextAsset[] StringTables()
        {
            // Files starting with "Ban" are left out.
            return Array.FindAll(Assets("Strings", "*.txt"), ta => !ta.name.StartsWith("Ban"));
        }

        // The files of a data folder as text assets named after the file (without its extension).
        static TextAsset[] Assets(string folder, string pattern)
        {
            string dir = Path.Combine(Player.DataPath, folder);
            if (!Directory.Exists(dir))
                return new TextAsset[0];
            string[] files = Directory.GetFiles(dir, pattern);
            // Ordinal sort, so the order does not depend on the file system.
            Array.Sort(files, string.CompareOrdinal);
            // Passed relative to the data path; Asset names each one by its file name alone.
            return Array.ConvertAll(files, f => Asset(Path.GetRelativePath(Player.DataPath, f)));
        }

        // The distinct values of a column of a table of data/Balance (first line: column names).
        static List<string> Column(string table, string column)
        {
            List<string> values = new List<string>();
            string path = Path.Combine(Player.DataPath, "Balance", table + ".txt");
            if (!File.Exists(path))
                return values;
            string[] lines = File.ReadAllLines(path);
            // No table, no header or no such column gives an empty list.
            int idx = lines.Length > 0 ? Array.IndexOf(lines[0].Split('\t'), column) : -1;
            for (int i = 1; idx >= 0 && i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                // Cells are trimmed. Empty cells, short rows and repeats are skipped, and
                // first-seen order is kept.
                if (idx < cells.Length && cells[idx].Trim().Length > 0 && !values.Contains(cells[idx].Trim()))
                    values.Add(cells[idx].Trim());
            }
            return values;
        }

        static TextAsset Asset(string file)
        {
            string path = Path.Combine(Player.DataPath, file);
            // A missing file gives an empty text asset that still carries the name.
            TextAsset ta = new TextAsset(File.Exists(path) ? File.ReadAllText(path) : string.Empty);
            ta.name = Path.GetFileNameWithoutExtension(path);
            return ta;
        }

        // Reflection: scripts by name, fields by name

        static IEnumerable<Type> GameTypes()
        {
            Type[] types;
            try
            {
                types = typeof(UILabel).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types cannot load, the ones that did load are kept.
                types = Array.FindAll(e.Types, t => t != null);
            }
            return types;
        }

        // A script by full name or, when it is the only one so named, by short name.
        static Type GameType(string name)
        {
            // Filled once, with both the game's and the engine's types.
            if (s_types.Count == 0)
            {
                List<Type> all = new List<Type>(GameTypes());
                all.AddRange(typeof(GameObject).Assembly.GetTypes());
                HashSet<string> ambiguous = new HashSet<string>();
                foreach (Type t in all)
                {
                    s_types[t.FullName] = t;
                    // A short name used by two classes is removed after the loop, so only their
                    // full names reach them.
                    if (s_types.ContainsKey(t.Name) && s_types[t.Name] != t)
                        ambiguous.Add(t.Name);
                    else
                        s_types[t.Name] = t;
                }
                foreach (string n in ambiguous)
                    s_types.Remove(n);
                // A class of the global namespace keeps its (full) name.
                foreach (Type t in all)
                {
                    if (t.FullName == t.Name)
                        s_types[t.Name] = t;
                }
            }
            Type found;
            s_types.TryGetValue(name, out found);
            return found;
        }

        static Object FindScript(string typeName)
        {
            Type t = GameType(typeName);
            // null for an unknown name, or when no object has the script.
            return t == null ? null : Object.FindObjectOfType(t);
        }

        static FieldInfo FindField(Type t, string name)
        {
            // Walks up the base types, because DeclaredOnly returns only each class's own fields
            // and a base's private fields are reached no other way.
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            return null;
        }

        static object Get(object obj, string name)
        {
            FieldInfo f = FindField(obj.GetType(), name);
            // null when the field does not exist.
            return f == null ? null : f.GetValue(obj);
        }

        static object GetStatic(Type t, string name)
        {
            if (t == null)
                return null;
            // A static field first, then a static property of that name.
            FieldInfo f = FindField(t, name);
            if (f != null)
                return f.GetValue(null);
            PropertyInfo p = t.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return p == null ? null : p.GetValue(null);
        }

        static string PathOf(Transform t)
        {
            // For example "UI Root/CameraTop/Panel" for the top panel.
            string path = t.name;
            for (Transform p = t.parent; p; p = p.parent)
                path = p.name + "/" + path;
            return path;
        }

        static bool IsBelow(Transform t, Transform root)
        {
            // Also true when t is root itself.
            for (; t; t = t.parent)
            {
                if (t == root)
                    return true;
            }
            return false;
        }
    }

    public static class Program
    {
        // Arguments: taps (see Game.Tap). Prints the log as it goes, then the screen.
        // Or "--robots [seconds]": the stress-test robots of data/setting/setting.txt play against the
        // server for that many seconds of game time (default: until stopped).
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--robots")
            {
                // With no time given, the robots run until the game quits.
                float seconds = args.Length > 1 ? float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : float.MaxValue;
                Game.LoadRobots(null);
                while (Time.time < seconds && !Player.quitRequested)
                {
                    Player.Step();
                    Thread.Sleep(2);
                }
                // The robots' screen: what RobotMgr.OnGUI draws.
                Console.WriteLine("== robots' screen:");
                foreach (string label in GUI.labels)
                    Console.WriteLine(label);
                Console.Out.Flush();
                // Exits the process and its network threads; robot mode never reaches the taps
                // below.
                Environment.Exit(0);
            }
            Game.Boot(null, null);
            foreach (string tap in args)
            {
                // Taps stop once the game asks to quit.
                if (Player.quitRequested)
                    break;
                Game.Tap(tap);
            }
            // Settles once more: after the last tap, or after Boot when there are no taps.
            Game.Settle();
            Console.Write(Game.Screen());
            Console.Out.Flush();
            // The player quits: the network threads end with it.
            Environment.Exit(0);
            return 0;
        }
    }
}
