// Stand-in for the NGUI library (Tasharen): TweenColor, tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mWidget == null)
		{
			UIWidget[] widgets = gameObject.GetComponents<UIWidget>();
			if (widgets.Length == 0)
				return;
			mWidget = widgets[0];
		}
		mWidget.color = Color.Lerp(from, to, factor);
	}
}
