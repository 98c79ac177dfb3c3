// Stand-in for the NGUI library (Tasharen): UICamera, the event system of the user interface. Headless there is
// no pointer, so nothing is ever hovered.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static bool IsHighlighted(GameObject go)
	{
		return false;
	}
}
