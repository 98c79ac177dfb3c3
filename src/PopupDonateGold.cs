/*
 * Displays guild gold donation amounts and the weekly and total donation points. Awake caches the
 * point labels and up to six amount labels under GrpDonateGold, then Init fills the amounts from
 * JData.Guild.m_dictDonateBuyInfo. SetInfo updates the point labels, and SelectGold only stores a
 * byte.
 */
using UnityEngine;

public class PopupDonateGold : GUIPage
{
	//
	// Field
	//
	byte m_bySelectGold;
	public byte SelectGold
	{
		get { return m_bySelectGold; }
		set { m_bySelectGold = value; }
	}

	// label
	private UILabel m_uiWeekPoint;
	private UILabel m_uiTotalPoint;
	UILabel[] m_uiGold;

	// button
	private UIButtonMessage m_btnMsg;

	void Awake()
	{
		//
		Info.puDonateGold = this;

		//
		m_uiWeekPoint = Any.GetChild<UILabel>(transform, "WeekPoint");
		m_uiTotalPoint = Any.GetChild<UILabel>(transform, "TotalPoint");

		Transform grp = transform.FindChild("GrpDonateGold");
		// Without the group, m_uiGold stays null and Init is never called.
		if (grp == null) return;
		m_uiGold = new UILabel[6];
		for (int i = 0; i < m_uiGold.Length; ++i)
		{
			Transform goGold = grp.FindChild("Gold_" + (i + 1));
			// A missing Gold_n child leaves its array entry null.
			if (goGold == null) continue;
			m_uiGold[i] = Any.GetChild<UILabel>(goGold, "Gold");
		}

		m_btnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnDonate");

		//
		Init();
	}

	void Init()
	{
		foreach (var pair in JData.Guild.m_dictDonateBuyInfo)
		{
			// Dictionary keys are 1-based, so key 1 fills m_uiGold[0], and iteration stops at the
			// first key greater than six.
			if (pair.Key > m_uiGold.Length)
				break;

			if (m_uiGold != null)
				m_uiGold[pair.Key - 1].text = pair.Value.m_nUseDonateGold.ToString("N0");
		}
	}

	public void SetInfo(int nWeekPoint, int nTotalPoint)
	{
		// "N0" adds group separators with no decimals, so in an English culture 12345 becomes
		// "12,345 pt".
		m_uiWeekPoint.text = nWeekPoint.ToString("N0") + " pt";
		m_uiTotalPoint.text = nTotalPoint.ToString("N0") + " pt";
	}
}
