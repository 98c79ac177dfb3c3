/*
 * Builds one row of a guild member list, reused for current members, join requests and grade
 * changes. The row shows the member's profile, last connection time and donation points, plus
 * action buttons. Awake caches widgets by child name, and Start gives every button a drag-scroll
 * component tied to the row's scroll view. SetData fills the labels, calls RefreshBtn to show the
 * buttons that fit the list type and the viewer's master or elder flags, then writes each button's
 * event key and arguments. RefreshBtn activates buttons but deactivates only the kick button, so
 * any button it leaves alone keeps its state from the prefab or an earlier call.
 */
using UnityEngine;
using JClass;
using JDict;
using JDefine;

public class GuildUserListItem : Frame
{
	private UILabel m_uiLv;
	private UILabel m_uiNick;
	private UILabel m_uiLastConnect;
	private UILabel m_uiTitleChangeGrade;
	private UILabel m_uiDonateDesc;
	private UILabel m_uiDonatePoint;
	private UITexture m_uiFace;
	private UISprite m_uiAttribute;
	private UISprite m_uiIconRoyal;
	private UITexture m_uiUserGrade;
	private UIButtonMessage m_uiBtnMsgInfo;
	private UIButtonMessage m_uiBtnMsgKick;
	private UIButtonMessage m_uiBtnMsgAccept;
	private UIButtonMessage m_uiBtnMsgReject;
	private UIButtonMessage m_uiBtnMsgChangeGrade;

	#region Play Motion - Frame상속으로 인해 오버라이딩
	private void Awake()
	{
		// SetData uses m_uiFace, m_uiAttribute and m_uiUserGrade without checks, so the prefab
		// must contain UnitSlot with these children.
		Transform transUnitSlot = transform.FindChild("UnitSlot");
		if( transUnitSlot )
		{
			m_uiFace = Any.GetChild<UITexture>(transUnitSlot, "face");
			m_uiAttribute = Any.GetChild<UISprite>(transUnitSlot, "background");
			m_uiUserGrade = Any.GetChild<UITexture>(transUnitSlot, "UserGradeIcon");
		}

		m_uiLv = Any.GetChild<UILabel>(transform, "Lv");
		m_uiNick = Any.GetChild<UILabel>(m_uiLv.transform, "Nick");
		m_uiLastConnect = Any.GetChild<UILabel>(transform, "LastConnect");
		m_uiDonateDesc = Any.GetChild<UILabel>(transform, "Donate");
		m_uiDonatePoint = Any.GetChild<UILabel>(m_uiDonateDesc.transform, "Point");

		m_uiBtnMsgInfo = Any.GetChild<UIButtonMessage>(transform, "BtnInfo");
		m_uiBtnMsgKick = Any.GetChild<UIButtonMessage>(transform, "BtnKick");
		m_uiBtnMsgAccept = Any.GetChild<UIButtonMessage>(transform, "BtnAccept");
		m_uiBtnMsgReject = Any.GetChild<UIButtonMessage>(transform, "BtnReject");
		m_uiBtnMsgChangeGrade = Any.GetChild<UIButtonMessage>(transform, "BtnChangeGrade");
		// RefreshBtn recolours and retitles this label and icon according to the member's grade.
		m_uiTitleChangeGrade = Any.GetChild<UILabel>(m_uiBtnMsgChangeGrade.transform, "Label");
		m_uiIconRoyal = Any.GetChild<UISprite>(m_uiBtnMsgChangeGrade.transform, "Icon");
	}

	public override void Start()
	{
		UIScrollView scrView = GetComponent<UIDragScrollView>().scrollView;
		m_uiBtnMsgInfo.gameObject.AddComponent<UIDragScrollView>().scrollView = scrView;
		m_uiBtnMsgKick.gameObject.AddComponent<UIDragScrollView>().scrollView = scrView;
		m_uiBtnMsgAccept.gameObject.AddComponent<UIDragScrollView>().scrollView = scrView;
		m_uiBtnMsgReject.gameObject.AddComponent<UIDragScrollView>().scrollView = scrView;
		m_uiBtnMsgChangeGrade.gameObject.AddComponent<UIDragScrollView>().scrollView = scrView;
	}
	#endregion

	public void SetData(JGuildUserListInfo jInfo, PageGuild.EListType eType, bool bMaster, bool bElder)
	{
		//-- 프로필
		JDictUnitInfo jUnitInfo = JData.Unit.GetUnitInfo(jInfo.m_sLeaderUnitID);
		// When the leader unit is not found, the face and attribute background keep their previous
		// contents.
		if(jUnitInfo != null)
		{
			m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			m_uiFace.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(jUnitInfo.m_strIcon);
			m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jUnitInfo.m_strIcon);
		}
		//---

		//-- 속성
		if(jUnitInfo != null)
		{
			string attribute = string.Empty;
			attribute += Stat.colInitial[(int)jUnitInfo.m_eAttribute];
			m_uiAttribute.spriteName = "Base" + attribute.ToUpper();
		}
		//----

		//-- 등급
		
		int nLv = JData.Settings.GetAccountLv(jInfo.m_nAccountExp);
		m_uiLv.text = "Lv." + nLv.ToString();
		//----

		//-- 닉
		m_uiNick.text = jInfo.m_strNick;
		//---

		//-- 마지막 접속시간
		string GetString = Strings.GetSTR("UI0301") + " ";

		//-- 마지막 접속시간
		int nTime = jInfo.m_sLastConnectTime;
		if (nTime > 0)
		{
			int nDay = nTime / 24;
			int nHour = nTime % 24;
			
			if (nDay > 0) 
			{
				GetString += nDay.ToString() + Strings.GetSTR("UI0302") + " ";
			}
			else if (nHour > 0) 
			{
				GetString += nHour.ToString() + Strings.GetSTR("UI0303") + " ";
			}
			
			GetString += Strings.GetSTR("UI0304");
		}
		else //현재 접속중
		{
			GetString += Strings.GetSTR("UI0326");
		}

		// The colour blends from green at 0 hours to red at 240 hours and stays red beyond that,
		// e.g. 60 hours gives 0.25 and the colour (0.25, 0.75, 0).
		float fPercent = Mathf.Clamp(nTime, 0, 240) / 240f;
		Color finalCol = new Color(1f, 0f, 0f, 1f) * fPercent + new Color(0f, 1f, 0f, 1f) * (1f - fPercent);
		m_uiLastConnect.color = finalCol;
		m_uiLastConnect.text = GetString;
		//---
		
		//-- 기부횟수 / 총 기부
		int nWeekPoint = jInfo.m_nWeekDonatePoint;
		int nTotPoint = jInfo.m_nTotDonatePoint;
		
		string strDonateDesc = Strings.GetSTR("UI0808") + " / " + Strings.GetSTR("UI0161");
		// "N0" formats with group separators and no decimals, following the current culture.
		string strDonatePoint = nWeekPoint.ToString("N0") + " / " + nTotPoint.ToString("N0")
			+ " pt";
		
		//-- 가입신청자들은 기부데이터 없이 표시
		if (eType == PageGuild.EListType.eGuildReqUser ||
			(nWeekPoint == 0 && nTotPoint == 0))
		{
			strDonateDesc = Strings.GetSTR("UI0765");
			strDonatePoint = string.Empty;
		}

		m_uiDonateDesc.text = strDonateDesc;
		m_uiDonatePoint.text = strDonatePoint;
		//---

		RefreshBtn(jInfo, eType, bMaster, bElder);
		
		//-- 유저가 등급이 있는 경우 아이콘을 표시해줍니다.
		if (jInfo.m_byUserGrade == 1) //--- 왕실
		{
			m_uiUserGrade.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			m_uiUserGrade.material.mainTexture = ContainerSys.UITexContainer.single.GetTex("Icon_Guild_Elder");
			m_uiUserGrade.mainTexture = ContainerSys.UITexContainer.single.GetTex("Icon_Guild_Elder");
		}
		if (jInfo.m_byUserGrade > 1)
		{
			m_uiUserGrade.gameObject.SetActive(false);
		}
		
		//-- 버튼 id 셋팅
		string[] sArg = new string[2] { jInfo.m_nAccountUID.ToString(),jInfo.m_strNick };
		m_uiBtnMsgInfo.SetEventKey("visit_user", sArg);
		
		// Kick, accept, reject and change-grade all go through confirm_msgbox, with the UID first,
		// the action name second and the nickname third.
		sArg = new string[]{ jInfo.m_nAccountUID.ToString(), "kick_user", jInfo.m_strNick };
		m_uiBtnMsgKick.SetEventKey("confirm_msgbox", sArg);
		
		sArg = new string[]{ jInfo.m_nAccountUID.ToString(), "accept_user", jInfo.m_strNick };
		m_uiBtnMsgAccept.SetEventKey("confirm_msgbox", sArg);
		
		sArg = new string[]{ jInfo.m_nAccountUID.ToString(), "reject_user", jInfo.m_strNick };
		m_uiBtnMsgReject.SetEventKey("confirm_msgbox", sArg);
		
		// The fourth argument is the target grade: 1 becomes "2", 2 becomes "1", and any other
		// grade leaves it null.
		sArg = new string[]{ jInfo.m_nAccountUID.ToString(), "change_grade_user", jInfo.m_strNick, null };
		if (jInfo.m_byUserGrade == 1) //왕실이면
		{
			sArg[3] = ((byte)2).ToString(); //길마로 변경하자
		}
		else if (jInfo.m_byUserGrade == 2) //길마
		{
			sArg[3] = ((byte)1).ToString(); //왕실로 변경하자
		}
		m_uiBtnMsgChangeGrade.SetEventKey("confirm_msgbox", sArg);
	}

	private void RefreshBtn(JGuildUserListInfo jInfo, PageGuild.EListType eType, bool bMaster, bool bElder)
	{
		//본인인 경우...
		if (jInfo.m_strNick == Info.jAccountInfo.m_strNick)
		{
			// On the viewer's own row the info button is greyed and its clicks disabled, the same
			// way the raid ranking row does it.
			m_uiBtnMsgInfo.enabled = false;

			BoxCollider col = m_uiBtnMsgInfo.transform.GetComponent<BoxCollider>();
			col.enabled = false;

			Color grayColor = new Color(0.5f, 0.5f, 0.5f);
			UIButtonColor btncolor = m_uiBtnMsgInfo.transform.GetComponent<UIButtonColor>();
			btncolor.enabled = false;
			
			UISprite uiSpriteBg = m_uiBtnMsgInfo.transform.GetComponent<UISprite>();
			uiSpriteBg.color = grayColor;
			
			UISprite uiIcon = Any.GetChild<UISprite>(m_uiBtnMsgInfo.transform, "Icon");
			uiIcon.color = grayColor;
			
			UILabel uiLabel = Any.GetChild<UILabel>(m_uiBtnMsgInfo.transform, "Label");
			uiLabel.color = grayColor;
		}

		switch (eType)
		{
		case PageGuild.EListType.eGuildUser:
			// Returning here means the viewer never gets a kick button on their own row.
			if(jInfo.m_strNick == Info.jAccountInfo.m_strNick)
			{
				return;
			}

			// A master can kick any other member; an elder can kick only members of grade 2.
			if (bMaster)
			{
				m_uiBtnMsgKick.gameObject.SetActive(true);
			}
			else if (bElder && jInfo.m_byUserGrade == 2)
			{
				m_uiBtnMsgKick.gameObject.SetActive(true);
			}
			break;
		case PageGuild.EListType.eGuildReqUser:
			// Either a master or an elder sees both accept and reject for each request.
			if (bMaster || bElder)
			{
				m_uiBtnMsgAccept.gameObject.SetActive(true);
				m_uiBtnMsgReject.gameObject.SetActive(true);
			}
			break;
		case PageGuild.EListType.eGuildChangeUserGrade:
			if(jInfo.m_strNick == Info.jAccountInfo.m_strNick)
			{
				return;
			}

			if( bMaster )
			{
				//인원 강퇴 버튼은 끄고..
				m_uiBtnMsgKick.gameObject.SetActive(false);

				// The grade-change button is shown for every member whose grade is not eMASTER.
				if( jInfo.m_byUserGrade != (byte)JDataDefine.GuildUserListDefine.EGrade.eMASTER )
				{
					m_uiBtnMsgChangeGrade.gameObject.SetActive(true);
				}

				// The tint and caption match the target grade that SetData places in the fourth
				// argument: grade 1 gets blue and UI0699, grade 2 gets orange and UI0698.
				if (jInfo.m_byUserGrade == 1) //// 왕실이면
				{
					//길마로 바꾸기.
					m_uiIconRoyal.color = new Color(0.738f, 0.933f, 1.0f, 1.0f);
					m_uiTitleChangeGrade.gradientTop = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					m_uiTitleChangeGrade.gradientBottom = new Color(0.425f, 0.855f, 1.0f, 1.0f);
					m_uiTitleChangeGrade.text = Strings.GetSTR("UI0699");
				}
				else if (jInfo.m_byUserGrade == 2) //// 길마이면
				{
					//왕실로 바꾸기.
					m_uiIconRoyal.color = new Color(1.0f, 0.773f, 0.3f, 1.0f);
					m_uiTitleChangeGrade.gradientTop = new Color(1.0f, 1.0f, 0.5f, 1.0f);
					m_uiTitleChangeGrade.gradientBottom = new Color(1.0f, 0.5f, 0.214f, 1.0f);
					m_uiTitleChangeGrade.text = Strings.GetSTR("UI0698");
				}
			}

			break;
		}
	}
}
