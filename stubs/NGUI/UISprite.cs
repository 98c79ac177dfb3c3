// Stand-in for the NGUI library (Tasharen): UISprite, a widget showing a named sprite of an atlas (nothing is drawn).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
}
