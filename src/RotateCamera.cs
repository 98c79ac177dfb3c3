/*
 * Orbits this transform around the vertical axis, aimed at a point on it, driven by horizontal
 * drags with a decaying flick. PressState starts and ends drags, and Update turns pointer motion
 * into angular speed and places the camera.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour {
	[HideInInspector]
	public float angle_h=0;
	[HideInInspector]
	public float heightUnit=1.55f;

    private float dist = 4.8f;
    private float rateH = 0.8f;
    private float rateHTar = 0.55f;
	private bool inDrag;
	private float moved;
	private float posDown;
	private float spdAngle;
	private float spdAnglePrev;
	private float spdAnglePrevPrev;
	
	/// <summary>
	/// A press starts a drag only between 10% and 80% of screen height. On release, the
	/// largest-magnitude speed of the last three frames is kept, so slowing before lifting keeps
	/// the flick.
	/// </summary>
	public void PressState(bool isPressed)
	{
		if (inDrag)
		{
			if (!isPressed)
			{
				float sa=spdAngle;
				if (Mathf.Abs(sa)<Mathf.Abs(spdAnglePrev))
					sa=spdAnglePrev;
				if (Mathf.Abs(sa)<Mathf.Abs(spdAnglePrevPrev))
					sa=spdAnglePrevPrev;
				spdAngle = sa;
				inDrag=false;
			}
		}
		else
		{
			if (isPressed)
			{
				float height=Screen.height * 0.8f;
				float height0=Screen.height * 0.1f;
				if (Input.mousePosition.y < height)
				{
					if (Input.mousePosition.y>height0)
					{
						inDrag = true;
						moved = 0;
						spdAngle = 0;
						spdAnglePrev = 0;
						spdAnglePrevPrev = 0;
						posDown = Input.mousePosition.x;
					}
				}
			}
		}
	}
    void OnEnable()
    {
        angle_h = 0;
    }

	void Update () 
	{
		if (inDrag)
		{
			float pos = Input.mousePosition.x;
			float moveLen = (pos - posDown) / Screen.width * 100.0f;
			spdAnglePrevPrev = spdAnglePrev;
			spdAnglePrev = spdAngle;
			// Moving 1% of screen width in a 1/60 s frame gives speed 1.
			spdAngle = moveLen / (60.0f * Time.deltaTime);
			posDown = pos;
			moved += Mathf.Abs(moveLen);
		}
		angle_h -= spdAngle * Time.deltaTime * 8.0f;
		// Speed decays by 0.9 per 1/60 s regardless of frame rate.
		spdAngle *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.deltaTime)*60);
		// At the default heightUnit of 1.55 the radius is 4.8*1.55 = 7.44.
		float dst=dist*((heightUnit-1.55f)*0.75f+1.55f);
		transform.localPosition = new Vector3(Mathf.Cos(angle_h) * dst, heightUnit*rateH, Mathf.Sin(angle_h) * dst);
		transform.LookAt(new Vector3(0, heightUnit*rateHTar, 0));
	}
}
