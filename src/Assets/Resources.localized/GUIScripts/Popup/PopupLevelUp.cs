/*
 * Shows the account level-up popup. Awake works out the new level from account experience, then
 * fills the reward slots and the title. OnEnable replays the fade and the effect, and Update
 * animates the title over its first second.
 */
using System;

using UnityEngine;
using ContainerSys;

public class PopupLevelUp : GUIPage
{
	UILabel uiTitle;
	TweenAlpha taFade;

	DynamicProduct reward0;
	DynamicProduct reward1;
	GameObject objIconPost;

	EffectSys.EffGUICreator effect;
	float timeToStart;

	void Awake()
	{
		uiTitle = Any.GetChild<UILabel>(transform.FindChild("Finish"), "Clear");
		taFade = Any.GetChild<TweenAlpha>(transform, "FadeIn");
		reward0 = Any.GetChild<DynamicProduct>(taFade.transform, "Reward0");
		reward1 = Any.GetChild<DynamicProduct>(taFade.transform, "Reward1");
		objIconPost = taFade.transform.FindChild("IconPost").gameObject;

		int nNextLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);

		// 승급 진형석
		int nAmountCompass = JData.Settings.m_jDictStaticInfo.m_sLvUp_Adv_Compass_RecValue;

		reward0.gameObject.SetActive(true);
		reward0.SetMaterial(JClass.EMoneyType.eAdvCompass, nAmountCompass);

		// 레벨업 보상
		JDict.JDictRewardBaseInfo jucv;
		// The level reward appears only if the reward table has an entry for this level. Otherwise
		// the compass reward is moved to x = 0 and shown alone.
		if (JData.Reward.dictRewardLvUpInfo.TryGetValue((byte)nNextLv, out jucv))
		{
			reward1.gameObject.SetActive(true);
			reward1.SetMaterial(jucv.m_eMoneyType, jucv.m_nValue);
			objIconPost.SetActive(true);
		}
		else
		{
			Vector3 pos = reward0.transform.localPosition;
			pos.x = 0;
			reward0.transform.localPosition = pos;
		}

		uiTitle.text = Strings.GetSTR("UI0605",nNextLv.ToString());

		effect = Any.GetChild<EffectSys.EffGUICreator>(transform, "Effect");

		// The "check_review" key is set to 1 at level 4 or 8 when no value is stored, or at level
		// 8 when it holds 2.
		if (!PlayerPrefs.HasKey("check_review"))
		{
			if (nNextLv == 4 || nNextLv == 8)
			{
				PlayerPrefs.SetInt("check_review", 1);
			}
		}
		else if (PlayerPrefs.GetInt("check_review") == 2 && nNextLv == 8)
		{
			PlayerPrefs.SetInt("check_review", 1);
		}
	}

	void OnEnable()
	{
		// A value of zero tells Update to take the current time as the start time.
		timeToStart = 0.0f;

		SoundContainer.single.Play("lightfadein", 2.0f);

		taFade.ResetToBeginning();
		taFade.PlayForward();

		effect.enabled = false;
		effect.enabled = true;
	}

	void Refresh()
	{
	}

	private void Update()
	{
		if(timeToStart == 0)
		{
			timeToStart = Time.realtimeSinceStartup;
		}

		float deltaTime = Time.realtimeSinceStartup - timeToStart;

		// Progress runs from 0 to 1 over one real-time second. At 0.5 s the zoom is 1.15, the
		// offset 4 and the alpha 1; at 1 s it settles at zoom 1, offset 0 and alpha 0.
		float effectTime = Mathf.Min(1, deltaTime);
		float reverseEffectTime = (1-effectTime);

		float zoomValue = (1+reverseEffectTime * 0.3f);
		uiTitle.transform.localScale = new Vector3(zoomValue, zoomValue,1);

		uiTitle.effectDistance = new Vector2(8 * reverseEffectTime, 8* reverseEffectTime);
		uiTitle.effectColor = new Color(1, 0.77f, 0.25f, Mathf.Sin(effectTime * (float)Math.PI));
	}
}
