// Stand-in for the NGUI library (Tasharen): UITweener, the base of the Tween* components. It moves a factor from 0
// to 1 (or back) over `duration` seconds of game time after `delay`, shapes it by `method` and `animationCurve`,
// hands it to the subclass, and when a one-shot tween ends disables itself and reports to its listeners.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public bool steeperCurves = false;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mFactor = 0f;
	float mDirection = 1f;

	float amountPerDelta
	{
		get { return duration > 0f ? 1f / duration : 1000f; }
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime)
			return;

		mFactor += amountPerDelta * mDirection * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f)
				mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -1f;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = 1f;
			}
		}

		if (style == Style.Once && (duration == 0f || (mFactor > 1f && mDirection > 0f) || (mFactor < 0f && mDirection < 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else
			Sample(mFactor, false);
	}

	// Applies the tween at the given point (0 = from, 1 = to).
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Cos(val * Mathf.PI * 0.5f);
				if (steeperCurves) val *= val;
				break;
			case Method.EaseOut:
				val = Mathf.Sin(val * Mathf.PI * 0.5f);
				if (steeperCurves) val = 1f - (1f - val) * (1f - val);
				break;
			case Method.EaseInOut:
				val = (1f - Mathf.Cos(val * Mathf.PI)) * 0.5f;
				if (steeperCurves) val = val * val * (3f - 2f * val);
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		if (animationCurve != null)
			val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	// A ball dropped from 1 that bounces three times, each bounce a quarter as high as the one before.
	static float Bounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f)
			return k * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Back to the start of the current direction; the delay applies again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
