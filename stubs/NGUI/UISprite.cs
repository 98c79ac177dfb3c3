// Stand-in for the NGUI library (Tasharen): UISprite, a widget showing a named sprite of an atlas (nothing is drawn).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
