// Stand-in for the NGUI library (Tasharen): UIBasicSprite, the base of UISprite and UITexture (fill amount).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
	}
}
