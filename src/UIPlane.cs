using UnityEngine;
using System.Collections;

// A gauge sprite of the battle HUD: fill amount and timed colour fades.
public class UIPlane : MonoBehaviour
{
	public enum FadeAlg
	{
		Lin,	// linear
		Inc,	// slow first, faster towards the end
	}

	[HideInInspector] public UISprite widget;

	int m_nColorEvent = 0;

	void Awake()
	{
		ExternInit();
	}

	public void ExternInit()
	{
		widget = GetComponent<UISprite>();
	}

	/// <summary>
	/// Out-of-range rates are clamped, so 1.2 fills fully and -0.5 empties.
	/// </summary>
	public void SetFillAmount(float fRate)
	{
		widget.fillAmount = Mathf.Clamp(fRate, 0f, 1f);
	}

	// Fades the colour from colFrom to colTo in fDuration seconds; a later event stops this one.
	public IEnumerator StartColorEvent(Color colFrom, Color colTo, float fDuration, FadeAlg eAlg)
	{
		// Each call takes a new number. An older fade sees the change after its next frame and
		// stops, so the latest call wins.
		int nEvent = ++m_nColorEvent;
		float fStart = Time.time;
		while (true)
		{
			// A zero or negative duration sets colTo at once. Inc squares t: halfway through, the
			// colour is a quarter of the way.
			float t = fDuration > 0f ? Mathf.Clamp((Time.time - fStart) / fDuration, 0f, 1f) : 1f;
			if (eAlg == FadeAlg.Inc)
				t = t * t;
			widget.color = Color.Lerp(colFrom, colTo, t);
			if (t >= 1f)
				yield break;
			yield return null;
			if (nEvent != m_nColorEvent)
				yield break;
		}
	}
}
