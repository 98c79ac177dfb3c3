/*
 * Builds one row of a guild raid ranking list, showing either one player's entry or one guild's
 * entry depending on the list type passed in. Awake caches the child widgets by name, and Start
 * gives the info button its own drag-scroll component so drags that begin on it still scroll the
 * list. Each SetData overload stores its record and calls RefreshData. RefreshData toggles the
 * player-only and guild-only widgets, fills the labels and sets the info button's event key.
 */
using UnityEngine;
using JDefine;
using JClass;
using JDict;

public class GuildRaidRankItem : Frame
{
	private UILabel m_uiUserLv;
	private UILabel m_uiUserNick;
	private UILabel m_uiDamage;
	private UILabel m_uiPlayCnt;
	private UILabel m_uiGuildName;
	private UILabel m_uiRank;
	private UISprite m_uiAttribute;
	private UITexture m_uiUserFace;
	private FrameGuildGrade m_frmGuildGrade;
	private UIButtonMessage m_uiBtnMsg;
	private GameObject objStatic;

	private Transform m_transUnitSlot;

	private JGuildRaidRankInfo m_jRaidRankInfo;
	private JGuildRaidUserRankInfo m_jRaidUserRankInfo;
	
	#region Play Motion - Frame상속으로 인해 오버라이딩
	private void Awake()
	{
		// RefreshData and ActiveUserInfo use m_transUnitSlot and m_uiRank without checks, so a
		// prefab used with this row must contain both UnitSlot and Rank.
		m_transUnitSlot = transform.FindChild("UnitSlot");
		if( m_transUnitSlot )
		{
			m_uiUserFace = Any.GetChild<UITexture>(m_transUnitSlot, "face");
			m_uiAttribute = Any.GetChild<UISprite>(m_transUnitSlot, "background");
		}

		m_uiUserLv = Any.GetChild<UILabel>(transform, "Lv");
		// Nick is looked up under the Lv label rather than under the row root, so it shows and
		// hides together with Lv.
		m_uiUserNick = Any.GetChild<UILabel>(m_uiUserLv.transform, "Nick");
		m_uiDamage = Any.GetChild<UILabel>(transform, "Damage");
		m_uiPlayCnt = Any.GetChild<UILabel>(transform, "PlayCnt");
		objStatic = transform.FindChild("PlayCntStatic").gameObject;

		m_uiGuildName = Any.GetChild<UILabel>(transform, "GuildName");
		m_frmGuildGrade = Any.GetChild<FrameGuildGrade>(transform, "FrameGuildGrade");

		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnInfo");

		Transform transRank = transform.FindChild("Rank");
		if( transRank )
		{
			m_uiRank = Any.GetChild<UILabel>(transRank, "Val");
		}
	}

	public override void Start()
	{
		// The row itself must carry a UIDragScrollView; its scroll view is copied to a new one on
		// the button, whose own collider would otherwise catch the drag.
		UIScrollView scrView = GetComponent<UIDragScrollView>().scrollView;
		m_uiBtnMsg.gameObject.AddComponent<UIDragScrollView>().scrollView = scrView;
	}
	#endregion

	public void SetData( JGuildRaidUserRankInfo jInfo, PageGuildRaid.ERaidListType eType )
	{
		m_jRaidUserRankInfo = jInfo;
		// A player row has no guild total, so 0 is passed; only the guild branches read nTotalCnt.
		RefreshData(eType, 0);
	}

	public void SetData( JGuildRaidRankInfo jInfo, PageGuildRaid.ERaidListType eType, int nTotalCan )
	{
		m_jRaidRankInfo = jInfo;
		RefreshData(eType, nTotalCan);
	}

	/// <summary>
	/// Each branch reads only the record stored by the matching SetData overload, so eType must
	/// agree with the overload that was called.
	/// </summary>
	private void RefreshData( PageGuildRaid.ERaidListType eType, int nTotalCnt)
	{
		switch( eType )
		{
		case PageGuildRaid.ERaidListType.eUser:
			{
				ActiveUserInfo(true);

				// On the viewer's own row, matched by nickname, the visit button is greyed and
				// disabled.
				if( m_jRaidUserRankInfo.m_strAccountNick == Info.jAccountInfo.m_strNick )
				{ DisEnableVisitBtn(); }

				//-- Rank
				int nRank = m_jRaidUserRankInfo.m_nRank;
				m_uiRank.text = Strings.GetSTR("UI0582", nRank.ToString());
				//---

				//-- 프로필
				JDictUnitInfo jUnitInfo = JData.Unit.GetUnitInfo(m_jRaidUserRankInfo.m_sLeaderUnitID);
				if(jUnitInfo != null)
				{
					m_uiUserFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
					m_uiUserFace.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(jUnitInfo.m_strIcon);
					m_uiUserFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jUnitInfo.m_strIcon);

					//-- 속성
					string attribute = string.Empty;
					// colInitial is indexed by the attribute enum; that entry upper-cased and
					// prefixed with "Base" gives the background sprite name.
					attribute += Stat.colInitial[(int)jUnitInfo.m_eAttribute];
					m_uiAttribute.spriteName = "Base" + attribute.ToUpper();
				}
				//---

				//-- 등급
				int nLv = JData.Settings.GetAccountLv(m_jRaidUserRankInfo.m_nAccountExp);
				m_uiUserLv.text = "Lv." + nLv.ToString();
				//----
				
				//-- 닉
				m_uiUserNick.text = m_jRaidUserRankInfo.m_strAccountNick;
				//---

				m_uiDamage.text = ((int)m_jRaidUserRankInfo.m_fPoint).ToString();

				//-- 플레이횟수
				byte PlayCnt = m_jRaidUserRankInfo.m_byPlayCount;
				byte nMaxPlayCnt = JData.Settings.m_jDictStaticInfo.m_byMaxJoinCount;
				m_uiPlayCnt.text = PlayCnt.ToString() + " / " + nMaxPlayCnt.ToString();
				//---

				//-- 버튼 id
				string[] sArg = new string[2] { m_jRaidUserRankInfo.m_nAccountUID.ToString(), m_jRaidUserRankInfo.m_strAccountNick };
				// visit_user receives two arguments, the account UID and then the nickname.
				m_uiBtnMsg.SetEventKey("visit_user", sArg);
			}
			break;
		case PageGuildRaid.ERaidListType.eCurGuildRank:
		case PageGuildRaid.ERaidListType.ePrevGuildRank:
			{
				ActiveUserInfo(false);

				byte nGuildGrade = 0;
				int nRank = m_jRaidRankInfo.m_nRank;
				// Ranks within the reward limit are graded by absolute rank; lower ranks are
				// graded by top percentage, e.g. rank 45 of 200 gives 22.5, rounded up to 23.
				if( nRank <= JData.Guild.GetMaxRewardNumRank() )
				{
					nGuildGrade = JData.Guild.GetGuildGradeByRank( (byte)nRank, false );
				}
				else
				{
					byte nPercent = (byte)Mathf.Min(100, Mathf.CeilToInt( (float)nRank / (float)nTotalCnt * 100f ));
					nGuildGrade = JData.Guild.GetGuildGradeByRank(nPercent, true);
				}
				
				// A grade of 0 leaves FrameGuildGrade showing whatever it was last given.
				if( nGuildGrade > 0 )
				{
					m_frmGuildGrade.SetData( nGuildGrade );
				}

				//-- Rank
				m_uiRank.text = Strings.GetSTR("UI0582", nRank.ToString());
				//---

				m_uiGuildName.text = m_jRaidRankInfo.m_strGuildName;
				m_uiDamage.text = ((int)m_jRaidRankInfo.m_fPoint).ToString();

				//-- 버튼 id
				string[] sArg = new string[1] { m_jRaidRankInfo.m_nGuildUID.ToString() };
				// visit_guild receives a single argument, the guild UID.
				m_uiBtnMsg.SetEventKey("visit_guild", sArg);
			}
			break;
		}
	}

	private void ActiveUserInfo(bool bActive)
	{
		// true shows the unit slot, level, play count and its static label and hides the guild
		// name and grade frame; false does the reverse.
		m_transUnitSlot.gameObject.SetActive(bActive);
		m_uiUserLv.gameObject.SetActive(bActive);
		m_uiPlayCnt.gameObject.SetActive(bActive);
		objStatic.SetActive(bActive);

		m_uiGuildName.gameObject.SetActive(!bActive);
		m_frmGuildGrade.gameObject.SetActive(!bActive);
	}

	//자신은 방문하지 못하게 하기
	private void DisEnableVisitBtn()
	{
		// Both the message component and the collider are turned off, and UIButtonColor is
		// disabled so its tinting cannot replace the grey set below.
		m_uiBtnMsg.enabled = false;

		BoxCollider col = m_uiBtnMsg.transform.GetComponent<BoxCollider>();
		col.enabled = false;
		
		UIButtonColor btncolor = m_uiBtnMsg.transform.GetComponent<UIButtonColor>();
		btncolor.enabled = false;
		
		Color grayColor = new Color(0.5f, 0.5f, 0.5f);
		
		UISprite uiSpriteBg = m_uiBtnMsg.transform.GetComponent<UISprite>();
		uiSpriteBg.color = grayColor;
		
		UISprite uiIcon = Any.GetChild<UISprite>(m_uiBtnMsg.transform, "Icon");
		uiIcon.color = grayColor;

		UILabel uiLabel = Any.GetChild<UILabel>(m_uiBtnMsg.transform, "Label");
		uiLabel.color = grayColor;
		
		return;
	}

}
