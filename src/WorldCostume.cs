/*
 * Shows one selected costume unit on a bobbing ground that the player can spin, using the same
 * camera orbit, fling and light tracking as the home view. ReLoad resolves the unit ID from the
 * selected UID, replaces any built units with that one unit, and places it on the single central
 * slot. RemoveUnit clears the units. Update does nothing until another component sets the public
 * drag flag, and it needs Start to have looked up the camera, light and ground first.
 */
using UnityEngine;
using EffectSys;

public class WorldCostume : MonoBehaviour
{
    /// <summary>
    /// Cached by the single property after its first scene search.
    /// </summary>
    static WorldCostume _instance;
    
    private Camera m_cam;
    private Transform m_trLight;
    private Transform m_trGroundMain;

    public GameObject prefab_link_shaodw;           // unity assets prefab - tex_shadow

    /// <summary>
    /// Fixed x and z of the main ground; only its y bobs, through wave_size.
    /// </summary>
    public float groundPosX = 0.3f;
    public float groundPosZ = 0f;
    public float dist = 4.5f;
    public float height = 1.5f;
    public float lookat_height = 1.5f;
    public float speed = 0.1f;
    public float wave_speed = 0.1f;
    public float wave_size = 0.5f;
    public float wave_sub_size = 0.5f;
    public Vector3 dir_light = Vector3.forward;
    private bool lastAnglePositive = true;
    private float cam_angle = 0f;
    private float ground_angle = 0f;

    private bool inDrag = false;
    private float moved = 0f;
    private float posDown;
    private float spdAngle = 0f;
    private float spdAnglePrev = 0f;
    private float spdAnglePrevPrev = 0f;
    
    /// <summary>
    /// Public because this class never sets it; callers switch the orbit and input on and off.
    /// </summary>
    public bool m_bDragEnable = false;

    void Start ()
    {
        m_cam = this.transform.FindChild("Camera").camera;
        if (!Any.IsHighShadow())
        {
            Light l = this.transform.FindChild("Light").light;
            l.shadows = LightShadows.None;
        }
        m_trLight = this.transform.FindChild("Light");
        m_trGroundMain = this.transform.FindChild("GroundMain");
    }
    
    public void ReLoad()
    {
        // Refreshes the selected unit ID from the account's unit list when a UID is selected; if
        // the UID isn't found, the ID keeps its previous value.
        if (Info._selectedCosUnitUID != -1)
        {
            JClass.JUnitInfo cUnitInfo = new JClass.JUnitInfo();
            if (Info.jAccountInfo.m_dictUnit.TryGetValue(Info._selectedCosUnitUID, out cUnitInfo))
            {
                Info._selectedCosUnitID = cUnitInfo.m_sUnitID;
            }
        }

        
        // With no unit ID, returns before clearing anything, so units already built stay in place.
        if (Info._selectedCosUnitID == -1)
        {
            return;
        }

        UnitSys.UnitBuilder[] all_unit = GetComponentsInChildren<UnitSys.UnitBuilder>();
        for (int i = 0; i < all_unit.Length; i++)
        {
            GameObject.Destroy(all_unit[i].gameObject);
        }

        Transform tr = this.transform.FindChild("GroundMain").FindChild("Recover");

        JDict.JDictUnitInfo jdUnit = JData.Unit.GetUnitInfo(Info._selectedCosUnitID);
        if (jdUnit != null)
        {
            Transform tr_slot = tr.FindChild("Slot");
            // The single slot sits at the centre, 0.64 up, turned 180° to face the default camera
            // side.
            tr_slot.localPosition = new Vector3(0, 0.64f, 0);
            tr_slot.localRotation = Quaternion.AngleAxis(180f, Vector3.up);

            // 유닛 주입
            JClass.JUnitInfo aa = new JClass.JUnitInfo();
            aa.m_nUnitUID = Info._selectedCosUnitUID;
            aa.m_sUnitID = Info._selectedCosUnitID;

            Info.AddWorldUnit(tr_slot, aa
                              , jdUnit
                              , prefab_link_shaodw
                              );

        }
        else
        {
            Debug.LogError("Invalid Unit ID " + Info._selectedCosUnitID);
        }
    }
    
    /// <summary>
    /// Destroys every built unit under this object without touching the drag flag or the camera.
    /// </summary>
    public void RemoveUnit()
    {
        UnitSys.UnitBuilder[] all_unit = GetComponentsInChildren<UnitSys.UnitBuilder>();
        for (int i = 0; i < all_unit.Length; i++)
        {
            GameObject.Destroy(all_unit[i].gameObject);
        }        
    }
    
    /// <summary>
    /// Finds the scene instance on first use and caches it; logs an error and returns null when
    /// none exists.
    /// </summary>
    public static WorldCostume single
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(WorldCostume)) as WorldCostume;
                if (_instance == null)
                {
                    Debug.LogError("Can not found object 'WorldCostume'");
                    return null;
                }
            }
            return _instance;
        }
    }

    void Update()
    {
        if (!m_bDragEnable) return;
        
        _update_input();

        // Same orbit as the home view: idle spin in the last fling direction, then a sideways
        // offset of 0.65 after LookAt, and a light aimed along the camera-rotated dir_light.
        cam_angle += Time.deltaTime * (lastAnglePositive ? speed : -speed);

        Vector3 cam_pos = new Vector3(Mathf.Cos(cam_angle) * dist, height, Mathf.Sin(cam_angle) * dist);
        m_cam.transform.localPosition = cam_pos;
        m_cam.transform.up = Vector3.up;
        m_cam.transform.LookAt(new Vector3(0, lookat_height, 0));

        Vector3 cam_to_dir = Vector3.Cross(Vector3.up, -cam_pos.normalized);
        m_cam.transform.localPosition = cam_pos + cam_to_dir * 0.65f;

        Vector3 dir_l = m_cam.transform.localRotation * dir_light;
        m_trLight.LookAt(dir_l);

        ground_angle += Time.deltaTime * wave_speed;
        // Only the main ground bobs, with no sub-grounds, at the configured x and z.
        m_trGroundMain.localPosition = new Vector3(groundPosX, Mathf.Sin(ground_angle) * wave_size, groundPosZ);
    }

    /// <summary>
    /// Same drag and fling model as the home view; each frame's speed is in percent of screen width
    /// per 1/60 s and decays by 0.9 per 60 fps frame.
    /// </summary>
    void _update_input()
    {
        if (Input.GetMouseButtonDown(0))
        {
            float max_p = Screen.height * 0.8f;
            float min_p = Screen.height * 0.1f;
            float min_x = Screen.width * 0.1f;
            float max_x = Screen.width * 0.5f;

            // Unlike the home view, a drag must also start in the left part of the screen, between
            // 10% and 50% of its width, besides the 10–80% height band.
            if (Input.mousePosition.y < max_p && Input.mousePosition.y > min_p && Input.mousePosition.x > min_x && Input.mousePosition.x < max_x)
            {
                inDrag = true;
                moved = 0;
                spdAngle = 0;
                spdAnglePrev = 0;
                spdAnglePrevPrev = 0;
                posDown = Input.mousePosition.x;
            }
        }
        else
        {
            if (inDrag)
            {
                if (Input.GetMouseButton(0))
                {
                    float posCur = Input.mousePosition.x;
                    float moveDelta = (posCur - posDown) / Screen.width * 100f;

                    spdAnglePrevPrev = spdAnglePrev;
                    spdAnglePrev = spdAngle;
                    spdAngle = moveDelta / (60 * Time.deltaTime);
                    posDown = posCur;
                    moved += Mathf.Abs(moveDelta);
                }
                else
                {
                    // On release, the largest of the last three speed samples becomes the fling.
                    float spd = spdAngle;
                    if (Mathf.Abs(spd) < Mathf.Abs(spdAnglePrev))
                    {
                        spd = spdAnglePrev;
                    }
                    if (Mathf.Abs(spd) < Mathf.Abs(spdAnglePrevPrev))
                    {
                        spd = spdAnglePrevPrev;
                    }
                    spdAngle = spd;

                    inDrag = false;
                }
            }
        }

        if (spdAngle < 0)
        {
            lastAnglePositive = true;
        }
        else if (spdAngle > 0)
        {
            lastAnglePositive = false;
        }

        cam_angle -= spdAngle * Time.deltaTime * 2f;
        // The 0.01 floor keeps the decay going even when a frame's delta time is near zero.
        spdAngle *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.deltaTime) * 60f);
    }
}
