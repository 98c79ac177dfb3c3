// Stand-in for the NGUI library (Tasharen): UIPlaySound, the clip a control plays when clicked (nothing is heard).
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
}
