/*
 * Plays a scripted intro sequence timed to the music. An XML asset is parsed into loaded unit
 * objects and time-stamped events. Each frame, events whose time the music position has reached
 * are started, then run until they report completion. LoadPreset builds the object and event lists
 * and is called from Awake and from the static Reload. Start waits for the effect system and for
 * Ready before starting the music, and Update drives the timeline. OpEvt parses one Event element
 * into typed dictionaries, and its Run applies the command for the current music position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using UnitSys;

public class Opening : MonoBehaviour
{
    /// <summary>
    /// Finds the Opening component on the object named World, rebuilds the preset and rewinds the
    /// music to zero. Update compares event times with the music position, so this restarts the
    /// timeline. Does nothing if either the object or the component is missing.
    /// </summary>
    static public void Reload(string str)
    {
        GameObject go = GameObject.Find("World");
        if (go)
        {
            Opening op = go.GetComponent<Opening>();
            if (op)
            {
                op.LoadPreset();
                ContainerSys.MusicContainer.single.audio.time = 0;
            }
        }
    }

    /// <summary>
    /// When true, Start does not wait for Ready, and the end event neither unlocks buttons nor
    /// shows the nickname panel.
    /// </summary>
    public bool edit_mode = false;
    public TextAsset XML;
    /// <summary>
    /// Indexed by the integer value of a skybox event's set attribute.
    /// </summary>
    public Material[] sky_box = null;
    /// <summary>
    /// Indexed by the float value of an eye event's set attribute, truncated to int.
    /// </summary>
    public Texture[] eye_tex = null;
    [HideInInspector] public MeshSys.Plane fade = null;	
	[HideInInspector] public Dictionary<string, GameObject> dicFX=new Dictionary<string, GameObject>();
	[HideInInspector] public UITexture subtitle;
	[HideInInspector] public EffectSys.EffGUICreator effect;
	/// <summary>
	/// Unscaled time of the last subtitle effect burst. It is shared by all subtitle events, so
	/// bursts are spaced at least 0.05 s apart.
	/// </summary>
	[HideInInspector] public float timeToEffect = 0.0f;
	private Transform trCam = null;
	private Transform[] trGyro = new Transform[4];
	/// <summary>
	/// Accumulated angles in degrees for the four gyro rings, advanced in Update.
	/// </summary>
	private float[] angleGyro = new float[4];
    private bool ready = false;
    private bool paused = false;
    private bool mustCleanChild = true;    
	/// <summary>
	/// Index into the time-sorted listEvt of the last event already started; -1 means none has
	/// started yet.
	/// </summary>
	private int last_idx_evt = -1;
    /// <summary>
    /// Objects instantiated by LoadObject, destroyed at the start of the next LoadPreset.
    /// </summary>
    private List<GameObject> listCreated  = new List<GameObject>();
    /// <summary>
    /// listEvt holds every parsed event sorted by start time; listRunEvt holds the started events
    /// that have not yet finished.
    /// </summary>
    private List<OpEvt> listEvt      = new List<OpEvt>();
    private List<OpEvt> listRunEvt   = new List<OpEvt>();
	/// <summary>
	/// Copied into dicFX under lower-case names for fx events.
	/// </summary>
	public GameObject[] fx;
	public GameObject prefab_link_effect;

    void Awake()
    {
        Debug.Log("Opening Awaked!!!");
		// Buttons stay locked until an end event runs outside edit mode.
		Info.lockAllBtn = true;
		trCam = transform.FindChild("Cam");
		fade = trCam.FindChild("Fade").GetComponent<MeshSys.Plane>();
		Transform tr = transform.FindChild("Gyro");
		// Each ring is looked up under the previous one, so the hierarchy must be
		// Gyro/Gyro0/Gyro1/Gyro2/Gyro3.
		for (int i = 0; i < 4; i++)
		{
			tr = tr.FindChild("Gyro"+i.ToString());
			trGyro[i] = tr;
		}
		foreach (GameObject go in fx)
		{
			// Keys are lower-cased to match the lower-cased name used by fx events. Two prefabs
			// whose names differ only in case make Add throw.
			dicFX.Add(go.name.ToLower(), go);
		}
        LoadPreset();
    }

    IEnumerator Start()
    {
		Transform trPage = GUIMgr.single.GetPanelChild("PageIntro");
		subtitle = trPage.GetChild<UITexture>("Subtitle");
		effect = subtitle.transform.GetChild<EffectSys.EffGUICreator>("Effect");
		
        while (!EffectSys.EffManager.single.ready)
        {
            yield return null;
        }
        // Holds until Ready is called, unless edit_mode skips the wait.
        while (!ready && !edit_mode)
        {
            yield return null;
        }
        EffectSys.EffManager.single.SetCamera(trCam);
        ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Opening);
		Transform trUICam = GUIMgr.single.transform.FindChild("Camera");
		// With the UI camera clearing only depth, the scene rendered by Cam stays visible behind
		// the UI.
		trUICam.camera.clearFlags = CameraClearFlags.Depth;
    }

    public void Ready()
    {
        ready = true;
        Transform pageOpening = GUIMgr.single.GetPanelChild("PageIntro");
        Transform presents    = pageOpening.FindChild("Presents");
        presents.gameObject.SetActive(false);
    }

    void LoadPreset()
    {
        // Objects from a previous load are destroyed before the lists are reset, so a Reload does
        // not leave duplicates behind.
        foreach (GameObject go in listCreated)
        {
            DestroyImmediate(go);
        }
        paused = false;
        last_idx_evt = -1;
        listEvt.Clear();
        listRunEvt.Clear();
        listCreated.Clear();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(XML.text);
        XmlElement root = xmlDoc.DocumentElement;
        XmlNodeList nodeList = root.ChildNodes;
        // Children are processed in document order, and events resolve their obj when constructed.
        // A Load must therefore come before any Event that names its object.
        foreach (XmlElement elt in nodeList)
        {
			if (elt.Name=="Load")
			{
				LoadObject(elt);
			}
			else if (elt.Name=="Event")
			{
                listEvt.Add(new OpEvt(elt, this));
			}
        }
        // Update walks events in this order, so sorting by time is required. List.Sort is not
        // stable, so events with equal times may start in either order.
        listEvt.Sort(OpEvt.CompareOrder);
        // The next Update hides every child except Cam, including the objects just loaded. Scene
        // objects therefore appear only when an on or play event activates them.
        mustCleanChild = true;
    }

    void LoadObject(XmlElement elt)
    {
        string name = elt.GetAttribute("mesh");
        GameObject unitRes = ContainerSys.UnitContainer.single.GetUnitRes(name);
        if (unitRes == null)
            Debug.LogError("Can not load '" + name + "'");
        GameObject resObj = (GameObject)GameObject.Instantiate(unitRes);
        // The obj attribute becomes the child name that events look up.
        resObj.name = elt.GetAttribute("obj");
        resObj.transform.parent = transform;
        resObj.transform.localPosition = Vector3.zero;
        resObj.transform.localRotation = Quaternion.identity;
        resObj.transform.localScale = Vector3.one;
        UnitBuilder unit = resObj.AddComponent<UnitBuilder>();
        unit.catAniInit = AniCat.Nor;
        unit.custom_nor_ani = elt.GetAttribute("ani");
        string bone = (elt.HasAttribute("bone")) ? elt.GetAttribute("bone") : string.Empty;
        unit.bone_type = bone;
        // Each loaded unit also gets a LinkEffect child copied from prefab_link_effect at its
        // origin.
        GameObject go_link_ef = (GameObject)GameObject.Instantiate(prefab_link_effect);
        go_link_ef.name = "LinkEffect";
        go_link_ef.transform.parent = resObj.transform;
        go_link_ef.transform.localPosition = Vector3.zero;
        go_link_ef.transform.localRotation = Quaternion.identity;
        go_link_ef.transform.localScale = Vector3.one;
        resObj.SetActive(true);
        listCreated.Add(resObj);
    }

    void Update()
    {
        if (mustCleanChild)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform tr = transform.GetChild(i);
                if (tr.name == "Cam")
                    continue;
                tr.gameObject.SetActive(false);
            }
            mustCleanChild = false;
        }
        // The music position is the timeline clock that event times are compared against.
        float wav = ContainerSys.MusicContainer.single.GetPos();
        // Starts, in time order, every event whose time has been reached, so several can start in
        // one frame after a stall.
        while (last_idx_evt < listEvt.Count - 1)
        {
            if (listEvt[last_idx_evt + 1].time <= wav)
            {
                ++last_idx_evt;
                string cmd = listEvt[last_idx_evt].cmd;
                // Only one subtitle runs at a time: a new one drops the running one before being
                // added.
                if (cmd == "subtitle")
                {
                    foreach (OpEvt evt in listRunEvt)
                    {
                        if (evt.cmd == cmd)
                        {
                            listRunEvt.Remove(evt);
                            break;
                        }
                    }
                }
                else if (cmd == "move" || cmd == "rot")
                {
                    // A new move or rot replaces a running event with the same command on the same
                    // transform, so two tweens never drive it at once.
                    Transform tr = listEvt[last_idx_evt].transform;
                    foreach (OpEvt evt in listRunEvt)
                    {
                        if (evt.cmd == cmd && evt.transform == tr)
                        {
                            listRunEvt.Remove(evt);
                            break;
                        }
                    }                    
                }
                listRunEvt.Add(listEvt[last_idx_evt]);
            }
            else
                break;
        }
        // Runs every active event with the music position. An event returning true is removed, and
        // the index steps back so the next event is not skipped.
        for (int i = 0; i < listRunEvt.Count; ++i)
        {
            bool remove = listRunEvt[i].Run(wav);
            if (remove)
            {
				listRunEvt.RemoveAt(i);
				--i;
			}
        }

        // Ring i turns at 50 + 15*i degrees per second (50, 65, 80, 95), alternating X and Y axes.
        // Spinning stops while the rings are hidden.
        if (!paused && trGyro[0].gameObject.activeInHierarchy)
        {
			for (int i=0; i<4; i++)
				angleGyro[i] += Time.deltaTime * (50 + i * 15);
			trGyro[0].localRotation = Quaternion.AngleAxis(angleGyro[0], Vector3.right);
			trGyro[1].localRotation = Quaternion.AngleAxis(angleGyro[1], Vector3.up    );
			trGyro[2].localRotation = Quaternion.AngleAxis(angleGyro[2], Vector3.right );
			trGyro[3].localRotation = Quaternion.AngleAxis(angleGyro[3], Vector3.up    );
        }
    }
	
    /// <summary>
    /// One timeline event parsed from an Event element and run by Opening.Update while active.
    /// </summary>
    public class OpEvt
    {
        private Opening owner;

        public string cmd;
        public float time = 0;
        public float timeFor = 0;
        public Transform transform;
        private EventSys.Alg alg;

        public Dictionary<string, string>     dicString     = new Dictionary<string, string>();
        public Dictionary<string, Vector3>    dicVector     = new Dictionary<string, Vector3>();
        public Dictionary<string, Quaternion> dicQuaternion = new Dictionary<string, Quaternion>();
        public Dictionary<string, float>      dicFloat      = new Dictionary<string, float>();

        /// <summary>
        /// Reads time (start in music seconds), for (duration), cmd, obj and alg. Every other
        /// attribute is stored under its own name in a dictionary chosen by the value's
        /// comma-separated form.
        /// </summary>
        public OpEvt(XmlElement elt, Opening ownerTo)
        {
            XmlAttributeCollection attrCol = elt.Attributes;
            owner = ownerTo;
            Transform root = owner.transform;
            time = 0;
            timeFor = 0;
            // Linear easing is the default, and also applies to unknown alg values.
            alg = EventSys.Alg.Lin;
            foreach (XmlAttribute att in attrCol)
            {
                if (att.Name == "time")
                {
                    time = float.Parse(att.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (att.Name == "for")
                {
                    timeFor = float.Parse(att.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (att.Name=="cmd")
                {
                    cmd = att.Value;
                }				
				else if (att.Name=="obj")
				{
					dicString.Add("obj", att.Value);
					// obj is resolved once, among the Opening transform's children. A missing
					// object only logs, and most commands then end on their first run.
					transform = root.FindChild(att.Value);
					if (transform==null)
					{
						Debug.Log("Can not found "+att.Value);
					}
				}
                else if (att.Name == "alg")
                {
                    if (att.Value == "inc")
                        alg = EventSys.Alg.Inc;
                    else if (att.Value == "dec")
                        alg = EventSys.Alg.Dec;
                    else if (att.Value == "bnc")
                        alg = EventSys.Alg.Bnc;
                    else
                        alg = EventSys.Alg.Lin;
                }
                else
                {
                    // A value without commas is kept as a string. v,x,y,z becomes a vector;
                    // q,x,y,z,angle a rotation of angle degrees about that axis; f,x a float. Any
                    // other comma-separated form is dropped.
                    char[] Delimiter = { ',' };
                    string[] str = att.Value.Split(Delimiter);
                    if (str.Length == 1)
                    {
                        dicString.Add(att.Name, att.Value);
                    }
                    else if (str[0] == "v")
                    {
                        dicVector.Add(att.Name, new Vector3(float.Parse(str[1], System.Globalization.CultureInfo.InvariantCulture),
                                                           float.Parse(str[2], System.Globalization.CultureInfo.InvariantCulture),
                                                           float.Parse(str[3], System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else if (str[0] == "q")
                    {
                        Vector3 axis = new Vector3(float.Parse(str[1], System.Globalization.CultureInfo.InvariantCulture),
                                                float.Parse(str[2], System.Globalization.CultureInfo.InvariantCulture),
                                                float.Parse(str[3], System.Globalization.CultureInfo.InvariantCulture));
                        float angle=float.Parse(str[4], System.Globalization.CultureInfo.InvariantCulture);
                        dicQuaternion.Add(att.Name, Quaternion.AngleAxis(angle, axis));
                    }
                    else if (str[0] == "f")
                    {
                        dicFloat.Add(att.Name, float.Parse(str[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

		/// <summary>
		/// Indexed by subtitle line. Each value divided by 1024 gives the strip fraction the reveal
		/// starts at and the fraction it stops short of.
		/// </summary>
		private static float[] subtitle_empty=new float[]{48,0,90,421,86,0,221,191,425,425,119,149,128,78,139,172 };
        /// <summary>
        /// Applies the command for music position elapsed and returns true when the event is
        /// finished. With for at 0 the final check holds on the first call, so instant commands run
        /// once.
        /// </summary>
        public bool Run(float elapsed)
        {
            // elapsed becomes seconds since the event's start. rate is progress over for, stays 0
            // when for is 0, and is not clamped above 1.
            elapsed -= time;			
            float rate = 0;
            if (timeFor > 0)
                rate = elapsed / timeFor;
            // Inc eases in, Dec eases out and Bnc eases both ends; at rate 0.5 they give about
            // 0.293, 0.707 and 0.5.
            switch (alg)
            {
                case EventSys.Alg.Inc: rate = (1.0f - Mathf.Cos(rate * Mathf.PI * 0.5f)); break;
                case EventSys.Alg.Dec: rate = Mathf.Sin(rate * Mathf.PI * 0.5f); break;
                case EventSys.Alg.Bnc: rate = 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f; break;
            }
            if (cmd == "move")
            {
                if (transform == null)
                {
                    return true;
                }
                // start is required. Without end the position is set once and the event ends.
                Vector3 pos = dicVector["start"];
                Vector3 tpos;
                if (dicVector.TryGetValue("end", out tpos))
                {
                    transform.localPosition = Vector3.Lerp(pos, tpos, rate);
                }
                else
                {
                    transform.localPosition = pos;
                    return true;
                }
            }
            if (cmd == "move_x" || cmd == "move_y" || cmd == "move_z")
            {
                if (transform == null)
                {
                    return true;
                }
                // Only one axis of the current position is replaced. end is optional; without it
                // the axis is held at start until for elapses.
                Vector3 pos = transform.localPosition;
                float val = dicFloat["start"];
                float vTar;
                if (dicFloat.TryGetValue("end", out vTar))
                {
                    val = Mathf.Lerp(val, vTar, rate);
                }
                if (cmd == "move_x")
                {
                    pos.x = val;
                }
                else if (cmd == "move_y")
                {
                    pos.y = val;
                }
                else if (cmd == "move_z")
                {
                    pos.z = val;
                }
                transform.localPosition = pos;
            }
            else if (cmd == "rot")
            {
                if (transform == null)
                {
                    return true;
                }
                // Same rule as move: start is required, and without end the rotation is set once
                // and the event ends.
                Quaternion rot = dicQuaternion["start"];
                Quaternion rTar;
                if (dicQuaternion.TryGetValue("end", out rTar))
                {
                    transform.localRotation = Quaternion.Lerp(rot, rTar, rate);
                }
                else
                {
                    transform.localRotation = rot;
                    return true;
                }
            }
            else if (cmd == "on")
            {
				if (transform==null)
				{
					return true;
				}
				transform.gameObject.SetActive(true);
            }
            else if (cmd == "play")
            {
				if (transform==null)
				{
					Debug.LogError("Can not found '"+dicString["obj"]+"'");
					return true;
				}
				// spd is required and pos is optional. The object is activated before its Nor
				// animation plays from pos.
				UnitBuilder ub = transform.GetComponent<UnitBuilder>();
				if (ub!=null)
				{
					transform.gameObject.SetActive(true);	
					ub.SetAniSpd(AniCat.Nor, dicFloat["spd"]);
					ub.PlayAnimation(AniCat.Nor);
					float pos=0.0f;
					dicFloat.TryGetValue("pos", out pos);
					ub.SetAniPos(pos);
				}
            }
            else if (cmd == "off")
            {
				if (transform==null)
				{
					return true;
				}
				transform.gameObject.SetActive(false);
            }

            else if (cmd == "fade")
            {
                if (!owner.fade.gameObject.activeSelf)
                    owner.fade.gameObject.SetActive(true);
                // The colour is halved, and alpha rises to 0.5 at half the duration and falls back
                // to 0. At rate 0.75, a = 1.5, folded to 0.5, alpha 0.25. The panel is hidden once
                // the duration is over.
                Vector3 cv=dicVector["color"]*0.5f;
                float a = rate * 2.0f;
                if (a > 1.0f)
                    a = 2.0f - a;
                owner.fade.SetColor(new Color(cv.x, cv.y, cv.z, a*0.5f));
                if (timeFor <= elapsed)
                    owner.fade.gameObject.SetActive(false);
            }
			else if (cmd == "effect")
			{
				// Without obj the effect is placed at the pos vector; with obj it is attached to
				// that object.
				if (transform==null)
				{
					EffectSys.EffManager.single.AddFreeEff(dicString["eff"].ToLower(), dicVector["pos"]);
				}
				else
				{
                    EffectSys.EffManager.single.AddUnitEff(dicString["eff"].ToLower(), transform);
				}
			}
            else if (cmd == "skybox")
            {
                Transform trCam = owner.transform.FindChild("Cam");
                if (trCam == null)
                {
                    return true;
                }
                // set off switches Cam to a solid colour; any other value must parse as an index
                // into sky_box.
                if (dicString["set"] == "off")
                {
                    trCam.camera.clearFlags = CameraClearFlags.SolidColor;
                }
                else
                {
                    trCam.camera.clearFlags = CameraClearFlags.Skybox;
                    RenderSettings.skybox = owner.sky_box[int.Parse(dicString["set"])];
                }
            }
            else if (cmd == "eye")
            {
                if (transform == null)
                {
                    return true;
                }
                UnitBuilder ub = transform.GetComponent<UnitBuilder>();
                if (ub)
                {
                    ub.SetEyeTex(owner.eye_tex[(int)dicFloat["set"]]);
                }
            }
            else if (cmd == "fx")
            {
				GameObject goOg;
				// Unknown fx names end the event silently. The copy is parented to obj if
				// resolved, otherwise to the Opening object.
				if (!owner.dicFX.TryGetValue(dicString["fx"].ToLower(), out goOg))
				{
					return true;
				}
				GameObject go = GameObject.Instantiate(goOg) as GameObject;
				if (transform)
				{
					go.transform.parent=transform;
				}
				else
				{
					go.transform.parent=owner.transform;
				}
				Vector3 p = Vector3.zero;
				dicVector.TryGetValue("pos", out p);
				go.transform.localPosition = p;
                Quaternion r = Quaternion.identity;
                dicQuaternion.TryGetValue("rot", out r);
				go.transform.localRotation = r;		
                go.transform.localScale    = Vector3.one;
            }
            else if (cmd == "subtitle")
            {
                if (!owner.subtitle.gameObject.activeSelf)
                    owner.subtitle.gameObject.SetActive(true);
				float lin=dicFloat["line"];
				float emr=(subtitle_empty[(int)lin]/1024.0f);
				// The reveal runs over 1 - emr seconds regardless of for, and lr grows from emr to
				// 1 - emr of the strip. For a table value of 128, emr = 0.125, so the reveal takes
				// 0.875 s and shows 12.5% up to 87.5%.
				float lpos = Mathf.Min(1.0f, elapsed/(1.0f-emr)); 
				float lr=Mathf.Lerp(emr, 1.0f-emr, lpos);
                owner.subtitle.uvRect = new Rect(0, 1f - (lin) * 0.0625f - 0.0625f, lr, 0.0625f);
                // Width is 1100 px times lr, and the widget is shifted left by half the hidden
                // width, scaled by ty. ty grows from 0.9 to 1.1 with rate.
                owner.subtitle.width = (int)(550f * 2f * lr); 
				float ty=0.9f+0.2f*rate;
                owner.subtitle.transform.localPosition = new Vector3(-550f * (1f - lr) * ty, -400f, 0f);
				owner.subtitle.transform.localScale = new Vector3(ty, ty, 1.0f);
				// Alpha drops to zero over the last second of for.
				float r=Mathf.Clamp(timeFor - elapsed, 0, 1);
				owner.subtitle.alpha = r;
                // While revealing, the effect follows the reveal edge and emits at most every 0.05
                // s of unscaled time.
                if (lpos<1)
                {
					owner.effect.transform.localPosition=new Vector3(lr*550,0,0);
					if (owner.timeToEffect+0.05f<Time.unscaledTime)
					{
						owner.effect.Generate();
						owner.timeToEffect = Time.unscaledTime;
					}
				}
                if (timeFor <= elapsed)
                    owner.subtitle.gameObject.SetActive(false);
            }
            else if (cmd == "end")
            {
                // In edit mode the end event only removes itself.
                if (owner.edit_mode)
                {
                    return true;
                }
                Info.lockAllBtn = false;
                Transform pageOpening = GUIMgr.single.GetPanelChild("PageIntro");
                if (pageOpening)
                {
                    pageOpening.FindChild("NickPanel").gameObject.SetActive(true);
                }
            }
            // Commands without an early return finish once for has elapsed.
            return (timeFor <= elapsed);
        }

        /// <summary>
        /// Ascending by start time; equal times compare as 0.
        /// </summary>
        public static int CompareOrder(OpEvt x, OpEvt y)
        {
            if (x.time > y.time)
                return 1;
            else if (x.time < y.time)
                return -1;
            else
                return 0;
        }
    }
}
