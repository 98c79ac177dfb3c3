/*
 * Drives a tower view in which a smoothed floor value both moves a child camera and works four
 * doors. Each floor is a quarter turn, and the fractional turn, rateFloor, sets the camera's angle
 * and height. Each Door opens when rateFloor comes near its own quarter position and shuts as the
 * camera moves away, and a door that starts opening from fully closed restarts the AudioSource
 * when sound is on. Awake binds the door transforms and the starting floor, and Start waits for
 * the effect manager before adding torch effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EffectSys;
using SceneSys;

public class WorldTower : MonoBehaviour
{
	/// <summary>
	/// One door angle shared by one or more door transforms, which all move together.
	/// </summary>
	public class Door
	{
		public float rateOpen;
		public float rateBest;
		public Vector3 posOrigin = Vector3.zero;
		public List<Transform> listTar = new List<Transform>();

		/// <summary>
		/// Returns true only on the frame the door starts opening from fully closed.
		/// </summary>
		public bool Update(float rateNow)
		{
			bool check = false;

			// Wraps rateNow to within half a turn of rateBest so the gap is measured around the
			// circle: with rateBest 0, rateNow 0.9 becomes -0.1, a gap of 0.1.
			if (rateNow < rateBest - 0.5f)
				rateNow += 1f;
			else if (rateNow > rateBest + 0.5f)
				rateNow -= 1f;

			// A gap under 0.15 opens the door, a gap over 0.3 shuts it at once, and a gap in
			// between lets it close gradually.
			float gap = Mathf.Abs(rateNow - rateBest);
			bool clear = gap < 0.15f;
			bool close = gap > 0.3f;
			if (close)
				rateOpen = 0f;
			else
			{
				if( clear && rateOpen == 0f )
					check = true;

				// Opening changes by 0.5 per second, so a full open or close takes 2 seconds.
				float delta = Time.deltaTime * 0.5f;
				rateOpen = Mathf.Clamp(rateOpen + (clear ? delta : -delta), 0f, 1f);
			}

			Vector3 posNew = posOrigin;
			// A fully open door is lifted 0.8 units above its original local position.
			posNew.y += rateOpen * 0.8f;

			foreach( Transform tr in listTar )
				tr.localPosition = posNew;

			return check;
		}
	}


	List<Door> arDoor = new List<Door>
	{
		new Door(),
		new Door(),
		new Door(),
		new Door()
	};
	public float height = 2.8f;
	public float radius = 0.88f;

	public float angleX, angleY, anglePos;
	float floor;
	Transform trCam;
	float rateFloor;

	float floor_show;

	AudioSource asDoor;

	void Awake()
	{
		trCam = transform.FindChild("Camera");
		asDoor = GetComponent<AudioSource>();
		
		Transform trFloor1 = transform.FindChild("Floor1");
		Transform trFloor2 = transform.FindChild("Floor2");
		Transform trFloor3 = transform.FindChild("Floor3");

		Transform trDoor = trFloor1.FindChild("wall_06").FindChild("door");
		// Doors sit at the quarter positions 0, 0.25, 0.5 and 0.75.
		arDoor[0].rateBest = 0f;
		arDoor[0].posOrigin = trDoor.localPosition;
		arDoor[0].listTar.Add(trDoor);
		trDoor = trFloor3.FindChild("wall_06").FindChild("door");
		// The Floor3 door is driven to the Floor1 door's local position, because each door stores
		// a single posOrigin for all its targets.
		arDoor[0].listTar.Add(trDoor);

		trDoor = trFloor1.FindChild("wall_09").FindChild("door");
		arDoor[1].rateBest = 0.25f;
		arDoor[1].posOrigin = trDoor.localPosition;
		arDoor[1].listTar.Add(trDoor);
		trDoor = trFloor3.FindChild("wall_09").FindChild("door");
		arDoor[1].listTar.Add(trDoor);

		trDoor = trFloor2.FindChild("wall_00").FindChild("door");
		arDoor[2].rateBest = 0.5f;
		arDoor[2].posOrigin = trDoor.localPosition;
		arDoor[2].listTar.Add(trDoor);

		trDoor = trFloor2.FindChild("wall_03").FindChild("door");
		arDoor[3].rateBest = 0.75f;
		arDoor[3].posOrigin = trDoor.localPosition;
		arDoor[3].listTar.Add(trDoor);

		// Starting floor derived from the current tower floor, offset by 4 and scaled by the
		// number of tower dungeon entries; Update replaces it whenever Info.pgTower is set.
		floor = (Info.m_sCurTowerFloor - 4) * JData.Dungeon.m_dictTowerDungeonInfo.Count;
	}

	/// <summary>
	/// Runs as a coroutine so torch effects are only requested once the effect manager reports
	/// ready.
	/// </summary>
	IEnumerator Start ()
	{
		// wait until the effect manager is ready
		while( !EffectSys.EffManager.single.ready )
			yield return null;
		
		Transform trFloor1 = transform.FindChild("Floor1");
		Transform trFloor2 = transform.FindChild("Floor2");
		Transform trFloor3 = transform.FindChild("Floor3");

		_make_torch(trFloor1.FindChild("wall_07"));
		_make_torch(trFloor1.FindChild("wall_10"));
		_make_torch(trFloor2.FindChild("wall_01"));
		_make_torch(trFloor2.FindChild("wall_04"));
		_make_torch(trFloor3.FindChild("wall_07"));
		_make_torch(trFloor3.FindChild("wall_10"));
	}
	
	void _make_torch(Transform trFloor)
	{
		Transform trTorch = trFloor.FindChild("Torch");
		// Adds a "LinkEffect" child at a fixed offset under the torch before the torch effect is
		// attached to the torch transform.
		GameObject goLink = new GameObject();
		goLink.name = "LinkEffect";
		goLink.transform.parent = trTorch;
		goLink.transform.localPosition = new Vector3(0f, 1.68f, 0.43f);
		goLink.transform.localRotation = Quaternion.identity;
		goLink.transform.localScale = Vector3.one;
		EffectSys.EffManager.single.AddUnitEff(@"torch", trTorch);
	}
	
	void Update()
	{
	   	if(Info.pgTower)
		   	floor = Info.pgTower.curFloor;

		// Frame-rate-independent easing: at 60 fps rate is 1 and change is 0.1, closing 10% of the
		// gap per frame. Because rate is capped at 1, a long frame still closes at most 10%.
		float rate = Mathf.Min(1f, Time.deltaTime * 60f);
		float change = 1f - Mathf.Pow(0.9f, rate);
		// A quarter turn per floor: floor 5 targets 1.25, which gives rateFloor 0.25 and lines up
		// door 1.
		floor_show += (floor * 0.25f - floor_show) * change;

		// The cast truncates toward zero, so a negative floor_show leaves a negative remainder,
		// which the check below wraps into 0 to 1.
		int i = (int)floor_show;
		rateFloor = floor_show - i;
		if (rateFloor < 0f)
			rateFloor += 1f;
		if (rateFloor > 1f)
			rateFloor -= 1f;

		float angleNew = -rateFloor * Mathf.PI * 2f + anglePos;
		// The camera orbits at radius, turning against rateFloor and rising 4 units over a full
		// turn.
		trCam.localPosition = new Vector3(Mathf.Cos(angleNew) * radius, height + rateFloor * 4f, Mathf.Sin(angleNew) * radius);

		angleNew = rateFloor * Mathf.PI * 2f;
		trCam.localRotation = Quaternion.AngleAxis(angleNew * Mathf.Rad2Deg + angleY, Vector3.up) *
							  Quaternion.AngleAxis(angleX, Vector3.right);
			
		bool check = false;
		foreach( Door door in arDoor )
		{
			if( door.Update(rateFloor) )
				check = true;
		}

		if( check && Any.options[(int)Any.OptName.Sound].on )
		{
			// Stop before Play restarts the door sound even if it is still playing.
			asDoor.Stop();
			asDoor.Play();
		}
	}
}
