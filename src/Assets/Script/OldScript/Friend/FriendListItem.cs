/*
 * Fills one friend slot from a JFriendInfo. Awake finds the face, level, nick, guild and
 * last-connect widgets, and SetData writes them and then binds the slot's buttons through
 * SetButton, which reads m_jInfo, so SetData must store the info before the buttons are set. The
 * gift cooldown is kept as an end time on the realtime clock: RefreshSendPointBtn stores it and
 * redraws the button, and GetGiftRemainSec reads it back later. SetTutorialButton hands the slot's
 * main button to the tutorial.
 */
using UnityEngine;
using JClass;

// One friend in a friend list; the slot's name (FriendSlot_Game, _GameInvite_Accept, _GameInvite_Request, _Recommend, _Recommender)
// tells which buttons it has. Buttons ask first through confirm_msgbox { uid, nick, key }.
public class FriendListItem : Frame
{
	UITexture		m_uiFace;
	UISprite		m_uiAttribute;
	UILabel			m_uiLv;
	UILabel			m_uiNick;
	UILabel			m_uiGuildName;
	UILabel			m_uiLastConnect;
	/// <summary>
	/// Set only in FriendSlot_Game slots; in every other kind it stays null, and
	/// RefreshSendPointBtn then stops after storing the end time.
	/// </summary>
	UIButtonMessage	m_uiBtnSendPoint;
	UILabel			m_uiSendPointTime;
	/// <summary>
	/// The first button of the slot's kind, handed to the tutorial by SetTutorialButton; it stays
	/// null when the object's name matches none of the cases in SetData.
	/// </summary>
	UIButtonMessage	m_uiBtnTuto;

	JFriendInfo		m_jInfo;
	/// <summary>
	/// Time.realtimeSinceStartup value at which the gift can be sent again; 0 until
	/// RefreshSendPointBtn runs.
	/// </summary>
	float			m_fGiftEndTime = 0f;

	void Awake()
	{
		Transform transUnitSlot = transform.FindChild("UnitSlot");
		m_uiFace		= Any.GetChild<UITexture>(transUnitSlot, "face");
		m_uiAttribute	= Any.GetChild<UISprite>(transUnitSlot, "background");

		m_uiLv			= Any.GetChild<UILabel>(transform, "Lv");
		// Nick is looked up under the Lv label, not under the slot root.
		m_uiNick		= Any.GetChild<UILabel>(m_uiLv.transform, "Nick");
		m_uiGuildName	= Any.GetChild<UILabel>(transform, "GuildName");
		m_uiLastConnect	= Any.GetChild<UILabel>(transform, "LastConnect");
	}

	public void SetData(JFriendInfo jInfo)
	{
		m_jInfo = jInfo;

		JDict.JDictUnitInfo jUnitInfo = JData.Unit.GetUnitInfo(jInfo.m_sUnitID);
		if (jUnitInfo != null)
		{
			m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jUnitInfo.m_strIcon);
			m_uiFace.material.mainTexture = m_uiFace.mainTexture;
			m_uiAttribute.spriteName = "Base" + Stat.colInitialUpper[(int)jUnitInfo.m_eAttribute];
		}

		m_uiLv.text = "Lv." + JData.Settings.GetAccountLv(jInfo.m_nAccountExp).ToString();
		m_uiNick.text = jInfo.m_strNick;
		m_uiGuildName.text = jInfo.m_strGuildName;

		string strConnect = Strings.GetSTR("UI0301") + " ";
		// Hours since the last connection; 0 or less takes the other text below.
		int nTime = jInfo.m_sLastConnectTime;
		if (nTime > 0)
		{
			// Only the larger unit is shown: 50 hours gives nDay 2 and the day text, and the 2
			// leftover hours are dropped; 5 hours gives nDay 0 and the hour text; exactly 24 gives
			// 1 day.
			int nDay = nTime / 24;
			int nHour = nTime % 24;
			if (nDay > 0)
				strConnect += nDay.ToString() + Strings.GetSTR("UI0302") + " ";
			else if (nHour > 0)
				strConnect += nHour.ToString() + Strings.GetSTR("UI0303") + " ";
			strConnect += Strings.GetSTR("UI0304");
		}
		else
		{
			strConnect += Strings.GetSTR("UI0326");
		}
		m_uiLastConnect.text = strConnect;

		switch (gameObject.name)
		{
			case "FriendSlot_Game":
				m_uiBtnSendPoint = SetButton("BtnSendPoint", "send_point");
				m_uiSendPointTime = Any.GetChild<UILabel>(m_uiBtnSendPoint.transform, "Time");
				SetButton("BtnVisit", "visit_friend");
				SetButton("BtnDelete", "delete_friend");
				m_uiBtnTuto = m_uiBtnSendPoint;
				RefreshSendPointBtn(jInfo.m_nGiftRemainSec);
				break;
			case "FriendSlot_GameInvite_Accept":
				m_uiBtnTuto = SetButton("BtnAccept", "request_accept_friend");
				SetButton("BtnReject", "request_reject_friend");
				break;
			case "FriendSlot_GameInvite_Request":
				m_uiBtnTuto = SetButton("BtnCancel", "request_cancel_friend");
				break;
			case "FriendSlot_Recommend":
				m_uiBtnTuto = SetButton("BtnRequest", "request_friend");
				break;
			case "FriendSlot_Recommender":
				m_uiBtnTuto = SetButton("BtnVisit", "visit_friend");
				break;
		}
	}

	// The button named strName runs strKey (visiting at once, the others after a confirmation).
	UIButtonMessage SetButton(string strName, string strKey)
	{
		UIButtonMessage uiBtn = Any.GetChild<UIButtonMessage>(transform, strName);
		if (strKey == "visit_friend")
			uiBtn.SetEventKey(strKey, new string[] { m_jInfo.m_nAccountUID.ToString(), m_jInfo.m_strNick }, null);
		else
			uiBtn.SetEventKey("confirm_msgbox", new string[] { m_jInfo.m_nAccountUID.ToString(), m_jInfo.m_strNick, strKey }, null);
		return uiBtn;
	}

	public void RefreshSendPointBtn(int nRemainSec)
	{
		// The end time is stored before the null check, so GetGiftRemainSec answers for slots of
		// every kind.
		m_fGiftEndTime = Time.realtimeSinceStartup + nRemainSec;
		if (m_uiBtnSendPoint == null)
			return;

		m_uiBtnSendPoint.ButtonEnable(nRemainSec <= 0);
		m_uiSendPointTime.gameObject.SetActive(nRemainSec > 0);
		// Hours and minutes, seconds dropped: 3725 s gives 3725 / 3600 = 1 and 125 / 60 = 2, shown
		// as 01:02.
		m_uiSendPointTime.text = string.Format("{0:00}:{1:00}", nRemainSec / 3600, nRemainSec % 3600 / 60);
	}

	public int GetGiftRemainSec()
	{
		// Rounded up, so a fraction left still counts as a second, and held at 0 once the end time
		// has passed: 12.3 s left gives 13.
		return Mathf.Max(0, Mathf.CeilToInt(m_fGiftEndTime - Time.realtimeSinceStartup));
	}

	public void SetTutorialButton()
	{
		if (m_uiBtnTuto != null)
			SceneSys.JTuto.obj.addTutoBtn = m_uiBtnTuto.transform;
	}
}
