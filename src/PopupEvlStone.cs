/*
 * Shows how many stones of each of five attributes the player holds. Awake caches one label per
 * attribute, and each OnFocus rebuilds all five texts from Info.GetStoneCnt, so the counts are
 * re-read whenever the popup gains focus.
 */
using UnityEngine;

public class PopupEvlStone : GUIPageTiny
{
	private UILabel m_uiRedStoneCnt;
	private UILabel m_uiBlueStoneCnt;
	private UILabel m_uiGreenStoneCnt;
	private UILabel m_uiWhiteStoneCnt;
	private UILabel m_uiBlackStoneCnt;

	void Awake()
	{
		m_uiRedStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountRed");
		m_uiBlueStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountBlue");
		m_uiGreenStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountGreen");
		m_uiWhiteStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountWhite");
		m_uiBlackStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountBlack");
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// Each label reads "x " followed by the count, a space and the UI0217 string.
		m_uiRedStoneCnt.text = "x " + Info.GetStoneCnt(JDict.EUnitAttr.eRED) + " " + Strings.GetSTR("UI0217");
		m_uiBlueStoneCnt.text = "x " + Info.GetStoneCnt(JDict.EUnitAttr.eBLUE) + " " + Strings.GetSTR("UI0217");
		m_uiGreenStoneCnt.text = "x " + Info.GetStoneCnt(JDict.EUnitAttr.eGREEN) + " " + Strings.GetSTR("UI0217");
		m_uiWhiteStoneCnt.text = "x " + Info.GetStoneCnt(JDict.EUnitAttr.eWHITE) + " " + Strings.GetSTR("UI0217");
		m_uiBlackStoneCnt.text = "x " + Info.GetStoneCnt(JDict.EUnitAttr.eBLACK) + " " + Strings.GetSTR("UI0217");
	}
}
