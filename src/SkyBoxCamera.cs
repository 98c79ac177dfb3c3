/*
 * Spins this transform about the vertical axis at 8 degrees per second with a fixed 10-degree
 * tilt.
 */
using UnityEngine;

public class SkyBoxCamera : MonoBehaviour {
	private float angle = 0;
	
	void Update () 
	{
		angle += Time.deltaTime * 8;
		if (angle > 360)
			angle -= 360;
		transform.localRotation = Quaternion.AngleAxis(angle, Vector3.up)*Quaternion.AngleAxis(10,Vector3.right);
	}
}
