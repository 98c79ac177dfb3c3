/*
 * Swings this light's tilt sinusoidally between angleVStart and angleVEnd while spinning it about
 * the vertical axis, faster when it faces away from the sibling Camera.
 */
using UnityEngine;

public class RotateLight : MonoBehaviour {
	public float angleVStart=20;
	public float angleVEnd=70;
	public float spdV=2.0f;
	public float spdH=40;
	private float feedV;
	private float angleH;
	private Transform trCam;
	
	void Start()
	{
		if (transform.parent == null)
		{
			return;
		}
		trCam = transform.parent.FindChild("Camera");
	}

    void OnEnable()
    {
        angleH = 0;
    }

	void Update () 
	{
		feedV+=spdV*Time.deltaTime;
		float rate=Mathf.Sin(feedV)*0.5f+0.5f;
		float ang1=angleVStart*(1-rate)+angleVEnd*rate;
		float rad=1;
		if (trCam!=null)
		{
			Vector3 cvec=trCam.TransformDirection(Vector3.forward);
			cvec.y = 0;
			Vector3 tvec=transform.TransformDirection(Vector3.forward);
			tvec.y = 0;
			float dir=Vector3.Dot(cvec.normalized, tvec.normalized);
			// The factor is 1 when light and camera face the same way horizontally and rises to 3
			// when they face opposite ways.
			rad=2-dir;
		}
		angleH+=spdH*Time.deltaTime*rad;
		transform.localRotation = Quaternion.AngleAxis(angleH, Vector3.up)*Quaternion.AngleAxis(ang1,Vector3.right);
	}
}
