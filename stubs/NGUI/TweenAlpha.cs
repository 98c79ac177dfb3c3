// Stand-in for the NGUI library (Tasharen): TweenAlpha, tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mRect == null)
		{
			UIRect[] rects = gameObject.GetComponents<UIRect>();
			if (rects.Length == 0)
				return;
			mRect = rects[0];
		}
		mRect.alpha = Mathf.Lerp(from, to, factor);
	}
}
