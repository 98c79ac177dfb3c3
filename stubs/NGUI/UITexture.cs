// Stand-in for the NGUI library (Tasharen): UITexture, a widget showing a texture (nothing is drawn).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
	public Material material { get; set; }
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}
