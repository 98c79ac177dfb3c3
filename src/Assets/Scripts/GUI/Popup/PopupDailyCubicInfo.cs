/*
 * Daily cubic pack popup. Awake writes the fixed texts from a daily amount of 20 and a price of
 * 5500. RefreshRemainDay, run on each focus, reads the account's remaining days and received-today
 * flag. It uses them to switch between the remaining-period text and the description, and to
 * enable the claim and buy buttons.
 */
using UnityEngine;
using SceneSys;
using JDefine;
using JClass;
using JNetSys;

public class PopupDailyCubicInfo : GUIPageTiny
{
	private UILabel m_uiRemainDay;
	private UILabel m_uiCubicDaily;
	private UIButtonMessage m_btnDailyCubicBuy;
	private UIButtonMessage m_btnGetTodayCubic;

	private UILabel m_uiRecv;
	private UILabel m_uiRecvDisable;
	
	private int m_nDailyCubicAmount = 20;
	private int m_nDailyCubicPrice = 5500;

	void Awake()
	{
		Info.puDailyCubicInfo = this;

		m_uiRemainDay = Any.GetChild<UILabel>(transform, "infoRemainDay");

		Transform trInfoCubicBg = transform.FindChild("infoCubicBg");
		UILabel m_uiCubicAmt = Any.GetChild<UILabel>(trInfoCubicBg, "infoCubic");
		m_uiCubicAmt.text = Strings.GetSTR("UI0796", m_nDailyCubicAmount.ToString());

		m_uiCubicDaily = Any.GetChild<UILabel>(transform, "infoDaily1");
		m_uiCubicDaily.text = Strings.GetSTR("UI0797", m_nDailyCubicAmount.ToString());

		UILabel m_uiCubicTotal = Any.GetChild<UILabel>(m_uiCubicDaily.transform, "infoDaily2");
		// Total over 30 days, which is 20 × 30 = 600.
		m_uiCubicTotal.text = (m_nDailyCubicAmount * 30).ToString() + " " + Strings.GetSTR("UI0077");

		m_btnDailyCubicBuy = Any.GetChild<UIButtonMessage>(transform, "btnBuyDailyCubicPack");
		UILabel price = Any.GetChild<UILabel>(m_btnDailyCubicBuy.transform, "price");
		// Grouping format, so 5500 is shown as "5,500".
		price.text = m_nDailyCubicPrice.ToString("#,###,###");

		m_btnGetTodayCubic = Any.GetChild<UIButtonMessage>(transform, "btnGetTodayCubic");
		m_uiRecv = Any.GetChild<UILabel>(m_btnGetTodayCubic.transform, "staticRecv");
		m_uiRecvDisable = Any.GetChild<UILabel>(m_btnGetTodayCubic.transform, "staticDisable");
	}

	public override void OnFocus()
	{
		base.OnFocus();
		RefreshRemainDay();
	}

	public void RefreshRemainDay()
	{
		byte remainDay = Info.jAccountInfo.m_byRemainDay;

		// 남은 기간 표시
		if (remainDay > 0)
		{
			if (null != m_uiRemainDay)
				m_uiRemainDay.text = Strings.GetSTR("UI0798", remainDay.ToString(), (m_nDailyCubicAmount * remainDay).ToString());
			m_uiCubicDaily.gameObject.SetActive(false);
			m_uiRemainDay.gameObject.SetActive(true);
		}
		else
		{
			m_uiCubicDaily.gameObject.SetActive(true);
			m_uiRemainDay.gameObject.SetActive(false);
		}

		// 일일 큐빅 수령 표시
		if (null != m_btnGetTodayCubic)
		{
			// Claim works only when days remain and today's cubics have not been received. The
			// disabled text tells those two cases apart.
			bool active = !Info.jAccountInfo.m_bDailyCubicReceipt && Info.jAccountInfo.m_byRemainDay > 0;
			m_btnGetTodayCubic.ButtonEnable(active);
			m_uiRecv.gameObject.SetActive(active);
			m_uiRecvDisable.gameObject.SetActive(!active);
			if (!active)
			{
				if (Info.jAccountInfo.m_byRemainDay > 0)
					m_uiRecvDisable.text = Strings.GetSTR("UI0803");
				else
					m_uiRecvDisable.text = Strings.GetSTR("UI0804");
			}
		}

		// 구입 버튼 숨김 (구입기간 이내에는 버튼을 활성화 하지 않는다.)
		if (null != m_btnDailyCubicBuy)
			m_btnDailyCubicBuy.ButtonEnable(Info.jAccountInfo.m_byRemainDay <= 3);
	}
}
