/*
 * Shows a queue of achievement steps one at a time. Callers fill listElt with (id, step) pairs.
 * Each ShowNext call removes the front entry, replays the fade and icon effect, and looks the
 * entry up in JData.Achieve to fill the title, description and icon. The buttons switch from a
 * single "next" button to the yes/no pair once the last entry is on screen, and one more call
 * closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupAchieveResult : GUIPage
{
	private UILabel				m_uiTitle;
	private UILabel				m_uiDesc;
	private UITexture			m_uiAchieveIcon;
	private TweenAlpha			m_taFade;
	private EffectSys.EffGUICreator		effect;
	private GameObject			objNextShow;
	private GameObject			objGoAchieve;
	private GameObject			objClose;

	// 보여줄 목록
	public struct AchieveElt
	{
		public short			id;
		public byte				step;
		
		public AchieveElt(short idTo, byte stepTo)
		{
			id		= idTo;
			step	= stepTo;
		}
	};
	
	public List<AchieveElt>		listElt	= new List<AchieveElt>();
	
	private void Awake()
	{
		m_taFade = Any.GetChild<TweenAlpha>(transform, "FadeIn");

		m_uiTitle	= Any.GetChild<UILabel>(m_taFade.transform, "Title");
		m_uiDesc	= Any.GetChild<UILabel>(m_taFade.transform, "Desc");
		m_uiAchieveIcon = Any.GetChild<UITexture>(transform, "AchieveIcon");
		effect		= m_uiAchieveIcon.GetComponent<EffectSys.EffGUICreator>();
		objNextShow	= transform.FindChild("btnOK").gameObject;
		objGoAchieve	= transform.FindChild("btnYES").gameObject;
		objClose	= transform.FindChild("btnNO").gameObject;
	}
	
	public void ShowNext()
	{
		// Called again after the last entry, this closes the popup instead of showing anything.
		if(listElt.Count == 0)
		{
			SceneSys.JPage.obj.ClosePopup();
			return;
		}
		
		// Pop sound
		ContainerSys.SoundContainer.single.Play("lightfadein", 2.0f);
		
		// Show effect
		effect.enabled = false;
		// Turning the effect off and back on restarts it for each entry.
		effect.enabled = true;
		m_taFade.enabled = true;
		m_taFade.ResetToBeginning();
		m_taFade.PlayForward();
		
		// 업적정보 가져오기
		JDict.JDictAchieveInfo achieveInfo;
		
		// 보여줄 업적
		short idAchieve			= listElt[0].id;
		byte stepToShow			= listElt[0].step;
		
		listElt.RemoveAt(0);
		
		bool bRemain = listElt.Count > 0;
		// The buttons are set before the dictionary lookups, so an unknown id still gets the right
		// buttons but keeps the previous text.
		objNextShow.SetActive(bRemain);
		objGoAchieve.SetActive(!bRemain);
		objClose.SetActive(!bRemain);
		
		if(!JData.Achieve.m_dictAchieve.TryGetValue(idAchieve, out achieveInfo))
			return;
		
		// 업적이름 보여주기
		if(m_uiTitle != null)
		{
			// e.g. step 2 of an achievement with five steps gives "Name(2/5)".
			m_uiTitle.text = achieveInfo.m_strAchieveName + "(" + stepToShow + "/" + achieveInfo.m_dictStep.Count + ")";
		}
		
		JDict.JDictAchieveStepInfo stepInfo;
		// 해당 스탭정보 가져오기
		if(!achieveInfo.m_dictStep.TryGetValue(stepToShow, out stepInfo))
			return;
		
		// 업적설명 보여주기
		if(m_uiDesc != null)
		{
			string strColorGoalValue = "[ffff00]" + stepInfo.m_nGoalValue + "[-]";
			
			// The "[ffff00]...[-]" wrap is an NGUI color tag, so the goal value that replaces
			// "_1_" shows in yellow.
			m_uiDesc.text = achieveInfo.m_strAchieveDesc.Replace("_1_", strColorGoalValue);
		}
		
		// 업적아이콘 붙이기
		if(m_uiAchieveIcon != null)
		{
			m_uiAchieveIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			m_uiAchieveIcon.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(achieveInfo.m_strIconName);
			m_uiAchieveIcon.mainTexture = m_uiAchieveIcon.material.mainTexture;
		}
	}
}
