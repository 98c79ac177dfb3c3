/*
 * Shows a popup for a unit reaching max level. SetTexCubic fills in the unit text, face texture
 * and reward count, and Update runs the same one-second title zoom and glow as the level-up popup.
 */
using System;
using ContainerSys;
using UnityEngine;

public class PopupMaxLevel : GUIPage
{
	UILabel uiTitle;
	UILabel uiRewardCnt;
	UILabel uiDesc;
	UITexture uiFace;

	EffectSys.EffGUICreator effect;
	TweenAlpha taFade;
	float timeToStart;

	void Awake()
	{
		uiFace = Any.GetChild<UITexture>(transform, "Finish");
		uiTitle = Any.GetChild<UILabel>(uiFace.transform, "Clear");
		taFade = Any.GetChild<TweenAlpha>(transform, "FadeIn");
		uiRewardCnt = Any.GetChild<UILabel>(taFade.transform, "Count");
		uiDesc = Any.GetChild<UILabel>(taFade.transform, "Title");

		effect = Any.GetChild<EffectSys.EffGUICreator>(transform, "Effect");
	}

	void OnEnable()
	{
		timeToStart = 0.0f;

		SoundContainer.single.Play("lightfadein", 2.0f);

		taFade.ResetToBeginning();
		taFade.PlayForward();

	}

	public void SetTexCubic(string unit_name, string tex, int cubic)
	{
		uiDesc.text = Strings.GetSTR("UI0421", unit_name);

		uiFace.mainTexture = UITexContainer.single.GetTex(tex);
		// The count reads as "x " followed by the number, for example "x 3".
		uiRewardCnt.text = "x " + cubic.ToString();
	}

	private void Update()
	{
		// The effect restarts on the first Update after enabling, together with the start time,
		// rather than in OnEnable.
		if (timeToStart == 0)
		{
			effect.enabled = false;
			effect.enabled = true;

			timeToStart = Time.realtimeSinceStartup;
		}

		float deltaTime = Time.realtimeSinceStartup - timeToStart;

		float effectTime = Mathf.Min(1, deltaTime);
		float reverseEffectTime = (1 - effectTime);

		float zoomValue = (1 + reverseEffectTime * 0.3f);
		uiTitle.transform.localScale = new Vector3(zoomValue, zoomValue, 1);

		uiTitle.effectDistance = new Vector2(8 * reverseEffectTime, 8 * reverseEffectTime);
		uiTitle.effectColor = new Color(1, 0.77f, 0.25f, Mathf.Sin(effectTime * (float)Math.PI));
	}
}
