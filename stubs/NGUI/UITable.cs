// Stand-in for the NGUI library (Tasharen): UITable, lays its active children out one under the other by their
// widget heights.
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public Vector2 padding = Vector2.zero;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			UIWidget[] widgets = child.gameObject.GetComponents<UIWidget>();
			float h = widgets.Length > 0 ? widgets[0].height : 0f;
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(pos.x, y - padding.y - h * 0.5f, pos.z);
			y -= h + padding.y * 2f;
		}
	}
}
