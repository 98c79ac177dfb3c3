// Stand-in for the NGUI library (Tasharen): UITexture, a widget showing a texture (nothing is drawn).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}
}
