/*
 * A left click on a marker cube sends its vertex index to the editor's Selected, and hovering
 * enlarges the cube slightly.
 */
using UnityEngine;

public class JXVertex : MonoBehaviour
{
	[HideInInspector]
	public int vertex;
	[HideInInspector]
	public JXMesh editor;

	//------------------------------------------------------------------------
	void OnMouseOver()
	{
		if(editor == null)
		{
			return;
		}
		if(!Input.GetMouseButtonDown(0))
		{
			return;
		}
		editor.Selected(vertex, false);
	}

	//-----
	void OnMouseExit()
	{
		transform.localScale = new Vector3(0.01f, 0.01f, 0.02f);
	}
	void OnMouseEnter()
	{
		transform.localScale = new Vector3(0.013f, 0.013f, 0.02f);
	}
}
