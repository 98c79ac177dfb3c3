/*
 * Sits on each vertex marker: a left press over it sends its vertex to editor.Selected, and
 * hovering enlarges it slightly.
 */
using UnityEngine;

public class PhysicPoint : MonoBehaviour {
	[HideInInspector]public int vertex;
	[HideInInspector]public PhysicEditor editor;

	void OnMouseOver() {
		if (editor == null){
			return;
		}
		// on click
		if (!Input.GetMouseButtonDown(0)){
			return;
		}

		editor.Selected(vertex, false);
	}

	void OnMouseExit() {
		transform.localScale = new Vector3(0.01f, 0.01f, 0.02f);
	}

	void OnMouseEnter() {
		transform.localScale = new Vector3(0.013f, 0.013f, 0.02f);
	}
}
