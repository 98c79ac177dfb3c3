// Stand-in for the NGUI library (Tasharen): UIWidget, a rectangle with colour, alpha, depth and size.
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// NGUI keeps a widget at least 2 pixels wide and high.
	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}
}
