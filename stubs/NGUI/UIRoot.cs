// Stand-in for the NGUI library (Tasharen): UIRoot, the top of a user interface, with its virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
