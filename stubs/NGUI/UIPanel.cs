// Stand-in for the NGUI library (Tasharen): UIPanel, the owner of the widgets below it: alpha, depth and clip region.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;

	// Centre (x, y) and size (z = width, w = height) of the clipped area.
	public Vector4 baseClipRegion = Vector4.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// The size of the clipped area, or the screen's when the panel does not clip.
	public float width
	{
		get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; }
	}

	public float height
	{
		get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; }
	}
}
