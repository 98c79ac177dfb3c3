/*
 * A debug camera driven by keys: each frame it writes its local position and rotation as quoted
 * text, then moves along its own axes with the arrow and Page keys and turns about its own axes
 * with the keypad.
 */
using UnityEngine;

public class CameraOutput : MonoBehaviour {
	public string
		text_pos =	string.Empty,
		text_rot =	string.Empty;

	void Update () {
		Vector3 pos = transform.localPosition;
		// The "#.00" format drops a leading zero, so 0.5 becomes ".50" and -0.5 becomes "-.50".
		text_pos = "\"v," + pos.x.ToString("#.00") + "," + pos.y.ToString("#.00") + "," + pos.z.ToString("#.00") + "\""; 

		float a;
		Vector3 v;
		transform.localRotation.ToAngleAxis( out a, out v );
		// The rotation text lists the axis first, then the angle in degrees.
		text_rot = "\"q," + v.x.ToString("#.00") + "," + v.y.ToString("#.00") + "," + v.z.ToString("#.00") + "," + a.ToString("#.00")+ "\"";
		
		// Base rates are 1 unit and 80 degrees per second; holding LeftControl cuts both to a
		// quarter.
		float moveSpeed = Time.deltaTime;
		float rotSpeed = Time.deltaTime * 80;
		if (Input.GetKey(KeyCode.LeftControl)) {
			moveSpeed *= 0.25f;
			rotSpeed *= 0.25f;
		}
		
		if (Input.GetKey(KeyCode.UpArrow)) {
			// Multiplying by localRotation turns each step into the camera's own frame.
			transform.localPosition += transform.localRotation * Vector3.up * moveSpeed;
		}
		if (Input.GetKey(KeyCode.DownArrow)) {
			transform.localPosition += transform.localRotation * Vector3.down * moveSpeed;
		}
		if (Input.GetKey(KeyCode.LeftArrow)) {
			transform.localPosition += transform.localRotation * Vector3.left * moveSpeed;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			transform.localPosition += transform.localRotation * Vector3.right * moveSpeed;
		}
		if (Input.GetKey(KeyCode.PageUp)) {
			transform.localPosition += transform.localRotation * Vector3.forward * moveSpeed;
		}
		if (Input.GetKey(KeyCode.PageDown)) {
			transform.localPosition += transform.localRotation * Vector3.back * moveSpeed;
		}
		
		
		if (Input.GetKey(KeyCode.Keypad4)) {
			// Rotation is applied on the right, so turns are about the camera's local axes; each
			// key pair turns in opposite directions.
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis( rotSpeed, Vector3.down );
		}
		if (Input.GetKey(KeyCode.Keypad6)) {
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis( rotSpeed, Vector3.up );
		}
		if (Input.GetKey(KeyCode.Keypad8)) {
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis( rotSpeed, Vector3.left );
		}
		if (Input.GetKey(KeyCode.Keypad2)) {
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis( rotSpeed, Vector3.right );
		}
		if (Input.GetKey(KeyCode.Keypad1)) {
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis( rotSpeed, Vector3.forward );
		}
		if (Input.GetKey(KeyCode.Keypad3)) {
			transform.localRotation = transform.localRotation * Quaternion.AngleAxis( rotSpeed, Vector3.back );
		}
	}
}
