/*
 * Shows a visited player's party standing in a circle on a floating ground, with an orbiting
 * camera. ReLoad picks a party that has at least one assigned unit, replaces the previously built
 * units and places the new ones on Slot transforms under the ground's Recover node. Until ReLoad
 * has run, Update does nothing; after that it slowly auto-rotates the camera, applies horizontal
 * drags as spin with inertia, turns the light with the camera and bobs the ground pieces. OnHide
 * stops the updates again, and GetNearestUnit reports the unit roughly facing the camera.
 */
using UnityEngine;
using System.Collections.Generic;
using UnitSys;
using SceneSys;
using JClass;

public class WorldVisitHome : MonoBehaviour
{
	private static WorldVisitHome _instance;

	Camera cam;

	Transform transLight, transGroundMain;
	/// <summary>
	/// Four floating ground pieces, each given a random bob phase and its starting height.
	/// </summary>
	Transform[] transGrSub = new Transform[4];
	float[] rand_ground = new float[4];
	float[] origin_y = new float[4];

	public GameObject prefab_link_shaodw;

	public float dist = 4.5f;
	public float height = 1.5f;
	public float lookat_height = 1.5f;
	public float speed = 0.1f;
	bool lastAnglePositive = true;

	public float wave_speed = 0.1f;
	public float wave_size = 0.5f;
	public float wave_sub_size = 0.5f;
	public Vector3 dir_light = Vector3.forward;

	float cam_angle, ground_angle;

	public static WorldVisitHome single
	{
		get
		{
			if ( !_instance ) {
				_instance = FindObjectOfType( typeof ( WorldVisitHome ) ) as WorldVisitHome;
				if ( !_instance ) {
					Debug.LogError( "Can not found object 'WorldHome'" );
					return null;
				}
			}
			return _instance;
		}
	}

	void Start()
	{
		cam = transform.FindChild("Camera").camera;
		// Real-time shadows are switched off on the light unless the high-shadow setting is on.
		if (!Any.IsHighShadow())
		{
			Light light = transform.FindChild("Light").light;
			light.shadows = LightShadows.None;
		}
		transLight = transform.FindChild("Light");
		transGroundMain = transform.FindChild("GroundMain");
		for (int i = 0; i < transGrSub.Length; ++i)
		{
			// Expects children named GroundSub0 to GroundSub3.
			transGrSub[i] = transform.FindChild("GroundSub" + i.ToString());
			rand_ground[i] = Random.Range(0f, Mathf.PI * 2f);
			origin_y[i] = transGrSub[i].localPosition.y;
		}
	}

	bool inDrag;
	float moved;
	float posDown;

	float spdAngle;
	float spdAnglePrev;
	float spdAnglePrevPrev;

	bool rightSearch = true;
	int idxParty = -1;

	bool m_bDragEnable = false;

	void Update()
	{
		if( !m_bDragEnable )
			return;

		_update_input();

		// Idle rotation continues in the direction of the last swipe.
		cam_angle += Time.deltaTime * (lastAnglePositive ? speed : - speed);
		Vector3 new_pos = new Vector3(
			Mathf.Cos(cam_angle) * dist,
			height,
			Mathf.Sin(cam_angle) * dist);

		cam.transform.localPosition = new_pos;
		cam.transform.up = Vector3.up;
		cam.transform.LookAt(new Vector3(0f, lookat_height, 0f));
		// After aiming at the centre, the camera is shifted sideways by 0.65 without re-aiming, so
		// the centre of the circle sits off the middle of the screen.
		Vector3 left = Vector3.Cross(Vector3.up, -new_pos.normalized);
		cam.transform.localPosition = new_pos + left * 0.65f;

		// The light is aimed at dir_light rotated by the camera's rotation, so the lighting turns
		// with the camera.
		Vector3 pp = cam.transform.localRotation * (dir_light);
		transLight.LookAt(pp);

		ground_angle += Time.deltaTime * wave_speed;
		transGroundMain.localPosition = new Vector3(
			0.3f,
			Mathf.Sin(ground_angle) * wave_size,
			0);

		for (int i = 0; i < transGrSub.Length; ++i)
		{
			Vector3 pos = transGrSub[i].localPosition;
			// Every piece uses the same wave, offset by its own random phase around its original
			// height.
			pos.y = Mathf.Sin(ground_angle + rand_ground[i]) * wave_sub_size + origin_y[i];
			transGrSub[i].localPosition = pos;
		}
	}

	void _update_input()
	{
		// Only presses between 10% and 80% of the screen height, measured from the bottom, start a
		// drag.
		if (Input.GetMouseButtonDown(0))
		{
			float limitTop = Screen.height * 0.8f;
			float limitBottom = Screen.height * 0.1f;
			if (Input.mousePosition.y < limitTop)
			{
				if (Input.mousePosition.y > limitBottom)
				{
					inDrag = true;
					moved = 0f;

					spdAngle = 0f;
					spdAnglePrev = 0f;
					spdAnglePrevPrev = 0f;

					posDown = Input.mousePosition.x;
				}
			}
		}
		else if (inDrag)
		{
			if (Input.GetMouseButton(0))
			{
				float posNow = Input.mousePosition.x;
				// Drag distance in percent of screen width: 96 pixels on a 1920-wide screen gives
				// 5. Speed is then normalised to a 60 fps frame.
				float delta = (posNow - posDown) / Screen.width * 100f;
				spdAnglePrevPrev = spdAnglePrev;
				spdAnglePrev = spdAngle;
				spdAngle = delta / (60f * Time.deltaTime);
				posDown = posNow;

				moved += Mathf.Abs(delta);
			}
			else
			{
				// On release the largest-magnitude speed of the last three frames is kept, so a
				// slow final frame does not cancel the fling.
				float spdMax = spdAngle;
				if (Mathf.Abs(spdMax) < Mathf.Abs(spdAnglePrev))
					spdMax = spdAnglePrev;
				if (Mathf.Abs(spdMax) < Mathf.Abs(spdAnglePrevPrev))
					spdMax = spdAnglePrevPrev;
				spdAngle = spdMax;

				inDrag = false;
			}
		}

		// A negative speed raises cam_angle below, and idle rotation then keeps turning the same
		// way.
		if (spdAngle < 0f)
			lastAnglePositive = true;
		else if (spdAngle > 0f)
			lastAnglePositive = false;
		cam_angle -= spdAngle * Time.deltaTime * 2f;
		// Speed decays by 0.9 per 60 fps frame; the 0.01 floor on deltaTime keeps it decaying even
		// when deltaTime is zero.
		spdAngle *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.deltaTime) * 60f);
	}

	List<Transform> transUnit = new List<Transform>();
	public Transform GetNearestUnit()
	{
		// Uses the camera direction turned 14 degrees about the vertical axis, and returns the
		// first placed unit, in layout order, whose normalised position has a dot product above
		// 0.85 with it (about 32 degrees), or null.
		Vector3 tar = cam.transform.localPosition.normalized;
		tar = Quaternion.AngleAxis(-14f, Vector3.up) * tar;
		foreach (Transform tr in transUnit)
		{
			Vector3 pos = tr.position.normalized;
			float dot = Vector3.Dot(tar, pos);
			if (dot > 0.85f)
				return tr;
		}

		return null;
	}

	public void ChangeParty(bool right)
	{	
		rightSearch = right;
		// Steps one party in the chosen direction; ReLoad wraps the index and skips empty parties.
		idxParty += (rightSearch ? 1 : -1);
		ReLoad();
	}

	public void ReLoad()
	{
		m_bDragEnable = true;

		List<JUnitDequeInfo> listDequeInfo = Info.m_listVisitUnitDequeInfo;
		if (listDequeInfo.Count == 0 || Info.m_listVisitUnitInfo.Count == 0)
			return;

		// Party indices run 0 to 4; an index out of range restarts at 0 when searching right and
		// at 4 when searching left.
		if( idxParty < 0 || idxParty > 4 )
			idxParty = (rightSearch ? 0 : 4);
		int cnt = 0;
		// Checks at most five parties, stepping with wrap-around, and returns without rebuilding
		// if none has a unit assigned (a UID of -1 marks an empty entry).
		while (true)
		{
			bool avail = false;
			cnt++;
			if (cnt > 5)
				return;
			foreach (JUnitDequeInfo info in listDequeInfo)
			{
				if (info.m_nUnitUID != -1 && info.m_byPartyIdx == idxParty)
				{
					avail = true;
					break;
				}
			}

			if (avail)
				break;
			idxParty += (rightSearch ? 1 : -1);
			if( idxParty < 0 )
				idxParty = 4;
			else if( idxParty > 4 )
				idxParty = 0;
		}

		// Removes the previously built units before the new party is placed.
		UnitBuilder[] arUnit = GetComponentsInChildren<UnitBuilder>();
		for( int i = 0; i < arUnit.Length; ++i )
			Destroy(arUnit[i].gameObject);

		// Sorted by unit position so slots are filled in position order; two entries with the same
		// position in one party make Add throw.
		SortedDictionary<byte, JClass.JUnitDequeInfo> dictSort =
			new SortedDictionary<byte, JClass.JUnitDequeInfo>();
		
		for (int i = 0; i < listDequeInfo.Count; ++i)
			if (listDequeInfo[i].m_byPartyIdx == idxParty)
				dictSort.Add(listDequeInfo[i].m_byUnitPosition, listDequeInfo[i]);

		byte slot = 0;
		// Spacing counts every entry of the party, including any skipped below, while slot
		// advances only for placed units; with 3 entries units are 120 degrees apart.
		float angleBetween = Mathf.PI * 2f / dictSort.Count;
		Transform trRecover = transform.FindChild("GroundMain").FindChild("Recover");
		transUnit.Clear();
		foreach (KeyValuePair<byte, JClass.JUnitDequeInfo> pair in dictSort)
		{
			JUnitInfo jUnit = null;
			for (int j = 0; j < Info.m_listVisitUnitInfo.Count; ++j)
			{
				// If several records share the UID, the last one wins.
				if (Info.m_listVisitUnitInfo[j].m_nUnitUID == pair.Value.m_nUnitUID)
					jUnit = Info.m_listVisitUnitInfo[j];
			}

			if (jUnit == null)
				continue;

			var infoUnit = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(jUnit.m_sUnitID);
			if (infoUnit != null)
			{
				Transform tr = trRecover.FindChild("Slot" + slot.ToString());
				float angle = angleBetween * slot;
				// Units stand 1.3 units from the centre and 0.58 units up; slot 0 is at (0, 0.58,
				// 1.3), and the extra 180 degrees turns each unit to face the centre.
				tr.localPosition = new Vector3(Mathf.Sin(angle) * 1.3f, 0.58f, Mathf.Cos(angle) * 1.3f);
				tr.localRotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg + 180f, Vector3.up);

				Info.AddWorldUnit(tr, jUnit, infoUnit, prefab_link_shaodw);
				transUnit.Add(tr);

				slot++;
			}
			else
				Debug.LogError("Invalid Unit ID " + jUnit.m_sUnitID);
		}

		GUIPage curPage = JPage.obj.GetCurPage();
		// The party name is updated only when the current page is exactly PageVisitHome.
		if (curPage && curPage.GetType() == typeof(PageVisitHome))
			((PageVisitHome)curPage).SetPartyName(idxParty);
	}

	public void OnHide()
	{
		m_bDragEnable = false;
	}

}
