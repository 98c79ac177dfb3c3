// Stand-in for the NGUI library (Tasharen): UIButtonColor, the colours a button takes when pressed (no pointer here).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public float duration = 0.2f;

	[SerializeField] Color mDefaultColor = Color.white;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mDefaultColor = value; }
	}
}
