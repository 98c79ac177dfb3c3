/*
 * Drives the arena list page, switching between an entrance view, the PvP group, and scene changes
 * to the tower or guild raid. The chosen mode is stored in Info.m_ePVPState, so the state setter
 * records it and also sets which child groups are visible and which escape key the page reports.
 * OnFocus replays a saved mode through the select_mode event. Awake must run first because the
 * other methods use the transforms and labels it caches.
 */
using UnityEngine;

public class PagePVPList : GUIPage
{
	public enum EState
	{
		eDefault = -1,
		ePVP,
		eGuildRaid,
		eTower,
	}

	Transform m_trEnterance;
	Transform m_trGrpPVP;
	Transform m_trGrpTower;

	UITexture m_uiGradeTexture;
	UILabel m_uiGradeLabel;
 	UILabel m_uiPointCur;
 	UILabel m_uiPointRemain;
 	UILabel m_uiRewardWin;
 	UILabel m_uiRewardLose;

 	Transform m_trRewardInfo;
 	Transform m_trGradeInfo;

	public PagePVPList()
	{
	}

	public void Awake()
	{
		Info.pgPVPList = this;
		this.keyEscape = "page_close";

		m_trEnterance = transform.FindChild("Enterance");
		m_trGrpPVP = transform.FindChild("GrpPVP");

		Transform trMyInfo = m_trGrpPVP.FindChild("myinfo");
		m_uiGradeTexture = Any.GetChild<UITexture>( trMyInfo, "ArenaGradeTexture" );
		m_uiGradeLabel = Any.GetChild<UILabel>( trMyInfo, "ArenaGradeLabel" );
		m_uiPointCur = Any.GetChild<UILabel>( trMyInfo, "pointCur" );
		m_uiPointRemain = Any.GetChild<UILabel>( trMyInfo, "pointRemain" );
		m_uiRewardWin = Any.GetChild<UILabel>( trMyInfo, "rewardWin" );
		m_uiRewardLose = Any.GetChild<UILabel>( trMyInfo, "rewardLose" );

		Transform trRewardInfo = m_trGrpPVP.FindChild("rewardinfo" );
		m_trRewardInfo = trRewardInfo.FindChild("RewardList");
		m_trGradeInfo = trRewardInfo.FindChild("GradeInfo");
		// Children grade0 to grade5 in both lists get grades 1 to 6, so the reward row and the
		// grade-info row for the same child index show the same grade.
		for( int i = 0; i < 6; ++i )
		{
			FramePVPReward frameReward = Any.GetChild<FramePVPReward>( m_trRewardInfo, "grade" + i.ToString() );
			FramePVPGradeInfo frameInfo = Any.GetChild<FramePVPGradeInfo>( m_trGradeInfo, "grade" + i.ToString() );
			frameReward.SetGrade( (byte)(i + 1) );
			frameInfo.SetGrade( (byte)(i + 1) );
		}


		m_trGrpTower = transform.FindChild("GrpTower");
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// A saved mode other than eDefault is sent as the select_mode event, with the enum number
		// as its only value; eTower, for example, sends 2.
		if( Info.m_ePVPState != EState.eDefault )
		{
			EventSys.EventKey key = new EventSys.EventKey();
			key.key = "select_mode";
			key.values = new float[ 1 ];
			key.values[ 0 ] = (int)Info.m_ePVPState;
			key.Run( null );
		}
	}

	public EState state
	{
		get { return Info.m_ePVPState; }
		// eGuildRaid leaves keyEscape at its previous value. The other three states set it either
		// to close the page or to go back to the main tab.
		set {
			Info.m_ePVPState = value;

			switch(Info.m_ePVPState)
			{
			case EState.eDefault: SelectDefault();
								  this.keyEscape = "page_close";
								  break;
			case EState.ePVP: 	  SelectPVP();
								  this.keyEscape = "back_to_main_tab";
								  break;
			case EState.eGuildRaid: SelectGuildRaid();
								  break;
			case EState.eTower:   SelectTower();
								  this.keyEscape = "back_to_main_tab";
								  break;
			}
		}
	}

	void SelectDefault()
	{
		m_trEnterance.gameObject.SetActive(true);
 		m_trGrpPVP.gameObject.SetActive(false);
 		m_trGrpTower.gameObject.SetActive(false);
	}

	void SelectPVP()
	{
		m_trEnterance.gameObject.SetActive(false);
		m_trGrpTower.gameObject.SetActive(false);

		// The last-point request goes out only when the group changes from hidden to shown, so
		// selecting PvP again while it is visible sends nothing.
		if( m_trGrpPVP.gameObject.activeSelf == false )
		{
			m_trGrpPVP.gameObject.SetActive(true);
			JNetSys.JNetClient.Obj.PVPCheckLastPoint_REQ();
		}

		SceneSys.JTuto.obj.Check( JDict.ETutoCheck.ePVPEnter, string.Empty );
	}

	void SelectTower()
	{
		SceneSys.SceneMgr.single.OpenScene( "Tower" );
	}

	void SelectGuildRaid()
	{
		if( Info.bJoinGuild == false )
		{
			// Without a guild, the stored mode falls back to eDefault and only a message box
			// appears; the GuildRaid scene is not opened.
			Info.m_ePVPState = EState.eDefault;
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_GUILD_RAID_JOIN_NOT"));
			return ;
		}
		
		SceneSys.SceneMgr.single.OpenScene("GuildRaid");
	}

	public void RefreshMyInfo()
	{
		JDict.JDictPVPGradeInfo gradeInfo = JData.PVP.GetPVPGradeInfo( Info.byArenaGrade );
		if( gradeInfo == null )
			return;

		short sRemainGrade = JData.PVP.RemainToNextGrade( Info.byArenaGrade );
		short sRemainPoint = (short)(sRemainGrade - Info.sArenaPoint);
		short sCurGradePoint = (short)(sRemainGrade - gradeInfo.m_sMinPoint);
		Debug.Log(sRemainGrade + ", " + Info.sArenaPoint + ", " + gradeInfo.m_sMinPoint);
		// The two subtractions reduce to arena points minus the grade minimum, shown against the
		// next-grade value minus the minimum. With RemainToNextGrade 200, minimum 100 and 150
		// points, the label reads 50/100. A RemainToNextGrade of zero or less shows 0/0.
		sRemainPoint = (short)(sCurGradePoint - sRemainPoint);

		m_uiGradeTexture.mainTexture = ContainerSys.UITexContainer.single.GetTex( JData.GetPVPGradeTextureName( Info.byArenaGrade ) );
		m_uiGradeLabel.text = gradeInfo.m_strGradeName;
		m_uiPointCur.text = Info.sArenaPoint.ToString();
		m_uiPointRemain.text = (sRemainGrade > 0) ? sRemainPoint.ToString() + "/" + sCurGradePoint.ToString() : "0/0" ;
		// Gold is the current points times the grade's rate, truncated toward zero: 150 points at
		// rate 1.5 shows 225G.
		m_uiRewardWin.text = ((int)( Info.sArenaPoint * gradeInfo.m_fWinGoldRate )).ToString() + "G";
		m_uiRewardLose.text = ((int)( Info.sArenaPoint * gradeInfo.m_fLoseGoldRate )).ToString() + "G";
	}

	/// <summary>
	/// ShowGradeReward and ShowGradeInfo each leave exactly one of the two lists visible.
	/// </summary>
	public void ShowGradeReward()
	{
		m_trRewardInfo.gameObject.SetActive( true );
		m_trGradeInfo.gameObject.SetActive( false );
	}

	public void ShowGradeInfo()
	{
		m_trRewardInfo.gameObject.SetActive( false );
		m_trGradeInfo.gameObject.SetActive( true );
	}
}
