// Stand-in for the NGUI library (Tasharen): UIWidgetContainer, the base of interactive controls.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
