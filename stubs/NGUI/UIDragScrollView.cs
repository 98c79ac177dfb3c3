// Stand-in for the NGUI library (Tasharen): UIDragScrollView, forwards drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
