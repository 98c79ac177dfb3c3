// Stand-in for the NGUI library (Tasharen): NGUITools, helpers to build and switch user interface objects.
using UnityEngine;

public static class NGUITools
{
	// Instantiates the prefab as a child of the parent, at the parent's origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(state);
	}
}
