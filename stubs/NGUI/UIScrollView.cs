// Stand-in for the NGUI library (Tasharen): UIScrollView, a panel whose content is dragged. Nothing is dragged
// headless; it keeps the position it was last set to (relative, 0..1 on each axis) and its momentum.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public Vector2 relativePositionOnReset = Vector2.zero;
	public Vector3 currentMomentum = Vector3.zero;

	// Game's addition to NGUI: how many list items are kept active around the view.
	public int numMaintainActivate = 0;

	Vector2 mDragAmount = Vector2.zero;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
	}

	// The content never leaves the bounds here, so there is nothing to move back.
	public bool RestrictWithinBounds(bool instant)
	{
		currentMomentum = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Only the amount is kept here; NGUI also moves the content and, when updateScrollbars is
	/// true, the scroll bars.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
		currentMomentum = Vector3.zero;
	}
}
