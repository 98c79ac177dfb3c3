/*
 * Shows the selected party on a floating ground that the player can spin. The camera orbits the
 * centre on its own and can be flung by a horizontal drag. ReLoad rebuilds the party units on
 * evenly spaced slots and switches on the per-frame camera, light and ground motion in Update.
 * OnHide switches that motion off again. Start must run before Update does anything, because
 * Update uses the camera, light and ground transforms that Start looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using WorldSys;
using JDefine;

public class WorldHome : MonoBehaviour
{
    /// <summary>
    /// Cached by the single property after its first successful scene search.
    /// </summary>
    static WorldHome _instance;
    
    private Camera cam;
    private Transform transLight;
    private Transform transGroundMain;
    /// <summary>
    /// These three arrays are parallel, one entry per GroundSub child, and the constructor sizes
    /// them to four.
    /// </summary>
    private Transform[] transGrSub;
    private float[] rand_ground;
    private float[] origin_y;
    /// <summary>
    /// Slot transforms of the units placed by the last ReLoad, in slot order; GetNearestUnit
    /// searches this list.
    /// </summary>
    private List<Transform> transUnit;
    public GameObject prefab_link_shaodw;           // unity assets prefab - tex_shadow

    public float dist = 4.5f;
    public float height = 1.5f;
    public float lookat_height = 1.5f;
    public float speed = 0.1f;
    public float wave_speed = 0.1f;
    public float wave_size = 0.5f;
    public float wave_sub_size = 0.5f;
    public Vector3 dir_light = Vector3.forward;
    
    float cam_angle = 0f;
    float ground_angle = 0f;
    /// <summary>
    /// Direction of the automatic orbit; the sign of the last fling sets it, so the idle spin keeps
    /// going the way the user flicked.
    /// </summary>
    bool lastAnglePositive = true;
    

    private bool inDrag = false;
    private float moved = 0f;
    private float posDown;
    /// <summary>
    /// The last three per-frame drag speeds; on release the largest of them becomes the fling
    /// speed.
    /// </summary>
    private float spdAngle = 0f;
    private float spdAnglePrev = 0f;
    private float spdAnglePrevPrev = 0f;
    
    /// <summary>
    /// Update returns at once while this is false; ReLoad sets it, OnHide clears it.
    /// </summary>
    private bool m_bDragEnable = false;

    /// <summary>
    /// A MonoBehaviour constructor only allocates the fixed-size buffers; transforms are filled in
    /// Start.
    /// </summary>
    public WorldHome()
    {
        transGrSub = new Transform[4];
        rand_ground = new float[4];
        origin_y = new float[4];
        transUnit = new List<Transform>();
    }
    
    void Start ()
    {
        cam = this.transform.FindChild("Camera").camera;
        if (!Any.IsHighShadow())
        {
            Light l = this.transform.FindChild("Light").light;
            l.shadows = LightShadows.None;
        }
        transLight = this.transform.FindChild("Light");
        transGroundMain = this.transform.FindChild("GroundMain");
        for (int i = 0; i < transGrSub.Length; i++)
        {
            transGrSub[i] = this.transform.FindChild("GroundSub" + i);
            // A random phase per sub-ground so the pieces bob out of step with each other.
            rand_ground[i] = Random.Range(0f, Mathf.PI * 2);
            origin_y[i] = transGrSub[i].localPosition.y;
        }
    }
    
    /// <summary>
    /// Sets drag on before the party checks, so the view animates even when the selected party is
    /// missing or empty and no units are rebuilt.
    /// </summary>
    public void ReLoad()
    {
        // 유닛 갱신
        m_bDragEnable = true;

        // 파티 유닛 갱신
        System.Collections.Generic.Dictionary<long, JClass.JUnitDequeInfo>  tempPartyList = new System.Collections.Generic.Dictionary<long,JClass.JUnitDequeInfo>();
        Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out tempPartyList);

        // 파티정보 예외처리.
        if ((tempPartyList == null) || (tempPartyList.Count == 0))
        {
            return;
        }

        // 파티정보 초기화
        UnitSys.UnitBuilder[] all_unit = GetComponentsInChildren<UnitSys.UnitBuilder>();
        for (int i = 0; i < all_unit.Length; i++)
        {
            GameObject.Destroy(all_unit[i].gameObject);
        }
        
        // 파티 위치 순서대로 재정렬
        System.Collections.Generic.SortedDictionary<byte, JClass.JUnitDequeInfo> partyList = new System.Collections.Generic.SortedDictionary<byte, JClass.JUnitDequeInfo>();
        foreach (KeyValuePair<long, JClass.JUnitDequeInfo> a in tempPartyList)
        {
            // Keyed by slot position, so the loop below runs in ascending position order; two
            // units with the same position make Add throw ArgumentException.
            partyList.Add(a.Value.m_byUnitPosition, a.Value);
        }
        
        // 파티정보 갱신
        byte num_slot = 0;
        // Spacing counts every party entry, including ones skipped below; with 5 entries the step
        // is 2π/5 ≈ 1.2566 rad (72°).
        float step_slot = Mathf.PI * 2f / partyList.Count;
        Transform tr = this.transform.FindChild("GroundMain").FindChild("Recover");
        transUnit.Clear();

        foreach (KeyValuePair<byte, JClass.JUnitDequeInfo> a in partyList)
        {
            JClass.JUnitInfo cUnitInfo;
            // Units with no account info are skipped without using up a slot, so slot numbers stay
            // contiguous.
            if (!Info.UnitGetInfo(a.Value.m_nUnitUID, out cUnitInfo))
                continue;

            JDict.JDictUnitInfo jdUnit = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(cUnitInfo.m_sUnitID);
            if (jdUnit != null)
            {
                Transform tr_slot = tr.FindChild("Slot" + num_slot);
                float angle = step_slot * num_slot;
                // Puts the slot on a circle of radius 1.3 at height 0.58; for slot 1 of 5 (angle
                // 72°) this gives (1.236, 0.58, 0.402).
                tr_slot.localPosition = new Vector3(Mathf.Sin(angle) * 1.3f, 0.58f, Mathf.Cos(angle) * 1.3f);
                // Turning by angle+180° makes the unit face the circle's centre, e.g. 252° for the
                // 72° slot.
                tr_slot.localRotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg + 180f, Vector3.up);

                Info.AddWorldUnit(tr_slot, cUnitInfo                       
                                  ,jdUnit
                                  ,prefab_link_shaodw
                                  );

                transUnit.Add(tr_slot);

                ++num_slot;
            }
            else
            {
                Debug.LogError("Invalid Unit ID " + cUnitInfo.m_sUnitID);
            }
        }
    }
    
    public void OnHide()
    {
        m_bDragEnable = false;
    }

    /// <summary>
    /// Finds the scene instance on first use and caches it; logs an error and returns null when
    /// none exists.
    /// </summary>
    public static WorldHome single
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType(typeof(WorldHome)) as WorldHome;
                if (_instance == null)
                {
                    Debug.LogError("Can not found object 'WorldHome'");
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

        // Idle orbit of speed radians per second, in the direction kept by lastAnglePositive;
        // _update_input has already applied any drag or fling.
        cam_angle += Time.deltaTime * (lastAnglePositive ? speed : -speed);

        Vector3 cam_pos = new Vector3(Mathf.Cos(cam_angle) * dist, height, Mathf.Sin(cam_angle) * dist);
        cam.transform.localPosition = cam_pos;
        cam.transform.up = Vector3.up;
        cam.transform.LookAt(new Vector3(0, lookat_height, 0));

        Vector3 cam_to_dir = Vector3.Cross(Vector3.up, -cam_pos.normalized);
        // Moves the camera sideways after LookAt, along a horizontal vector perpendicular to its
        // direction, so its heading is kept and the pivot sits off-centre on screen.
        cam.transform.localPosition = cam_pos + cam_to_dir * 0.65f;

        Vector3 dir_l = cam.transform.localRotation * dir_light;
        // LookAt treats dir_l as a point, so the light aims at dir_light rotated into the camera's
        // orientation and turns as the camera orbits.
        transLight.LookAt(dir_l);


        ground_angle += Time.deltaTime * wave_speed;
        transGroundMain.localPosition = new Vector3(0.3f, Mathf.Sin(ground_angle) * wave_size, 0.0f);
        for (int i = 0; i < transGrSub.Length; i++)
        {
            Vector3 pos = transGrSub[i].localPosition;
            // Each sub-ground bobs around the height it had at Start, using its own random phase.
            pos.y = Mathf.Sin(ground_angle + rand_ground[i]) * wave_sub_size + origin_y[i];
            transGrSub[i].localPosition = pos;
        }
    }

    /// <summary>
    /// Turns mouse drags into an angular speed and applies it to cam_angle; the speed keeps
    /// decaying after release so a flick coasts to a stop.
    /// </summary>
    void _update_input()
    {
        // 마우스 이벤트 처리
        if (Input.GetMouseButtonDown(0))
        {
            float max_p = Screen.height * 0.8f;
            float min_p = Screen.height * 0.1f;

            // A press counts only between 10% and 80% of the screen height, leaving the top and
            // bottom bands to other controls.
            if (Input.mousePosition.y < max_p && Input.mousePosition.y > min_p)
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
                    // Speed in percent of screen width per 1/60 s; moving 19.2 px on a 1920-wide
                    // screen in a 1/60 s frame gives 1.
                    spdAngle = moveDelta / (60 * Time.deltaTime);
                    posDown = posCur;
                    moved += Mathf.Abs(moveDelta);
                }
                else
                {
                    float spd = spdAngle;
                    // Keeps the largest of the last three samples, so a slow final frame before
                    // release doesn't cancel the fling.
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

        // A zero speed leaves the direction unchanged.
        if (spdAngle < 0)
        {
            lastAnglePositive = true;
        }
        else if (spdAngle > 0)
        {
            lastAnglePositive = false;
        }

        cam_angle -= spdAngle * Time.deltaTime * 2f;
        // Decay that doesn't depend on frame rate: 0.9 per frame at 60 fps and 0.81 at 30 fps; the
        // 0.01 floor still applies about 0.9^0.6 decay on very short frames.
        spdAngle *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.deltaTime) * 60f);
    }

    /// <summary>
    /// Returns the first slot in transUnit that lies within about 32° of the camera direction (dot
    /// 0.85) after that direction is turned by -14°; this is the first match in list order, not the
    /// closest; returns null when none match or the list is empty.
    /// </summary>
    public Transform GetNearestUnit()
    {
        Vector3 camPos = cam.transform.localPosition;
        Vector3 toDir = camPos.normalized;

        // 더 가까운 유닛(시계방향)을 확인해주기 위한 보정치
        toDir = Quaternion.AngleAxis(-14, Vector3.up) * toDir;
        
        float maxDot = 0.85f;
        for (int i = 0; i < transUnit.Count; i++)
        {
            Vector3 unitPosNormalized = transUnit[i].position.normalized;
            float dot = Vector3.Dot(toDir, unitPosNormalized);
            
            if (dot > maxDot)
            {
                return transUnit[i];
            }
        }

        return null;
    }

}
