using UnityEngine;

// One line of the large chat box (on its UILabel): text, time, colour of the sender kind, place, fade-in.
public class FrameChat : Frame
{
	UILabel m_uiText;
	UILabel m_uiTime;
	TweenAlpha m_twFade;

	void Awake()
	{
		m_uiText = GetComponent<UILabel>();
		m_uiTime = Any.GetChild<UILabel>(transform, "Time");
		m_twFade = GetComponent<TweenAlpha>();
	}

	public void SetText(string strText)
	{
		m_uiText.text = strText;
	}

	public void SetTime(string strTime)
	{
		m_uiTime.text = strTime;
	}

	public void Refresh(Info.ChatFrom eFrom, float fPosY)
	{
		if (eFrom != Info.ChatFrom.None)
			m_uiText.color = Info.colChat[(int)eFrom];

		Vector3 pos = transform.localPosition;
		pos.y = fPosY;
		transform.localPosition = pos;
	}

	// Fades the line in; fDepthRate (0 first new line .. 1 last) delays it so new lines appear one after another.
	public void StartAni(float fDepthRate)
	{
		m_twFade.delay = fDepthRate * 0.5f;
		m_twFade.duration = 0.3f;
		m_twFade.ResetToBeginning();
		m_twFade.PlayForward();
	}
}
