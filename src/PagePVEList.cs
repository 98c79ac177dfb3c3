/*
 * Runs the dungeon selection page, which has four tabs (story, boss, weekly, world boss), each
 * with a group, a compass frame and a toggle cached in typeInfo. SetListType stores the tab.
 * RefreshDungeonList then clears the other tabs' lists, records the dungeon type in Info, and
 * either builds the story list directly or sends a network request whose answer returns through
 * the forwarding methods. Selected dungeon ID and difficulty are shared through Info, where -1 and
 * eMAX mean unset. Update fades lists in, and downToBottom carries the story scroll position
 * through LateUpdate to the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class PagePVEList : GUIPage
{
	/// <summary>
	/// Each value doubles as an index into typeInfo, and eMax is the array length, so any new tab
	/// must be placed before eMax.
	/// </summary>
	public enum EListType
	{
		eStroy,
		eBoss,
		eWeekly,
		eWorldBoss,
		eMax,
	}

	/// <summary>
	/// Per-tab objects whose active state or toggle value RefreshDungeonList sets to match the
	/// current tab.
	/// </summary>
	struct TypeInfo
	{
		public Transform transGroup;
		public Transform transCompass;
		public UIToggle uiTap;
	}

	TypeInfo[] typeInfo;

	Transform m_transGrpAdventure;
	UILabel m_lbChapter;
	UIScrollView m_uiDungeonList;
	UIScrollBar m_uiScrollBar;

	UILabel m_uiDiff;
	UIPanel m_uiDiffPanel;
	UIPanel m_pnDungeonList;
	UIPanel m_pnBossList;
	UIPanel m_pnWeeklyList;

	UIButtonMessage m_btnDiff;
	UISprite[] m_uiDiffList;
	UILabel[] m_lbDiffList;
	UILabel m_uiWorldBossJoinCnt;

	UIButtonMessage m_btnChapterL;
	UIButtonMessage m_btnChapterR;

	/// <summary>
	/// m_fItemHeight must be set before Awake runs, because Awake uses it to fix m_squareOne and it
	/// also sets the spacing between story rows.
	/// </summary>
	public float m_fItemWidth;
	public float m_fItemHeight;
	public int m_nAlignAmount;
	float m_fSpacingX = 15;
	/// <summary>
	/// Centre of the first story row. With a 400-high panel and 100-high items it sits at y 150,
	/// and row n sits at 150 - 100n.
	/// </summary>
	protected Vector3 m_squareOne;
	List<DungeonListItem> mListDunItem = new List<DungeonListItem>();
	/// <summary>
	/// Scroll bar value per chapter, written by SetScrollFactor when the page leaves a chapter.
	/// </summary>
	Dictionary<JDict.EDunChapter, float> mDictScrollFactor = new Dictionary<JDict.EDunChapter, float>();

	GroupBossList grpBossList;
	GroupWeeklyList grpWeeklyList;
	GroupWorldBoss grpWorldBoss;

	private EListType m_eListType;
	/// <summary>
	/// 0 means idle, 1 means the story list was just rebuilt, and 2 means Update should place the
	/// scroll bar.
	/// </summary>
	public int downToBottom;

	public PagePVEList()
	{

	}

	#region Boss List
	void GetBossList()
	{
		JNetSys.JNetClient.Obj.BossGetList_REQ();
	}

	public void AddBossList( JClass.JBossListInfo jInfo, List<long> listBossRewardUID )
	{
		// Each boss forwarder does nothing when the boss tab has no GroupBossList component.
		if( grpBossList != null )
			grpBossList.AddBossList( jInfo, listBossRewardUID );
	}

	public void RefreshBossList( List<JClass.JBossListInfo> listInfo )
	{
		if( grpBossList != null )
			grpBossList.RefreshBossList( listInfo );

		// Setting alpha to zero restarts the fade-in that Update runs.
		m_pnBossList.alpha = 0f;
	}

	public void ClearBossList( )
	{
		if( grpBossList != null )
			grpBossList.ClearBossList( );
	}

	public void ActiveRewardBtn( bool bActive, long nBossUID )
	{
		if( grpBossList != null )
			grpBossList.ActiveRewardBtn( bActive, nBossUID );
	}

	public void ActiveSummonInfo( bool bActive )
	{
		if( grpBossList != null )
			grpBossList.ActiveSummonInfo( bActive );
	}

	public void SetRewardList( List<long> listReward )
	{
		if( grpBossList != null )
			grpBossList.SetRewardList( listReward );
	}

	public void SetRefreshBossListTime( float fRefreshTime, float fSummonTime )
	{
		if( grpBossList != null )
			grpBossList.SetRefreshBossListTime( fRefreshTime, fSummonTime );
	}

	public void SetSummonTime( float fSummonTime )
	{
		if( grpBossList != null )
			grpBossList.SetSummonTime( fSummonTime );
	}

	public float GetCurSummonBossTime()
	{
		if( grpBossList != null )
			return grpBossList.GetCurSummonBossTime();

		// Returns 0 when the boss group component is missing.
		return 0f;
	}
	#endregion Boss List

	public void Awake()
	{
		Info.pgPVEList = this;
		this.keyEscape = "page_close";
		mListDunItem.Clear();
		mDictScrollFactor.Clear();

		Transform trDungeonList = transform.FindChild("DungeonList");
		Transform trCompassAll = transform.FindChild("MenuTopLeft");
		// Sized by eMax so each tab's entries can be reached by casting its EListType to int.
		typeInfo = new TypeInfo[ (int)EListType.eMax ];
		typeInfo[ (int)EListType.eStroy ].transGroup		= trDungeonList.FindChild("GrpAdventure");
		typeInfo[ (int)EListType.eStroy ].transCompass		= trCompassAll.FindChild("FrameCompass");
		typeInfo[ (int)EListType.eStroy ].uiTap				= Any.GetChild<UIToggle>(trDungeonList, "ModeAdventure" );
		typeInfo[ (int)EListType.eBoss ].transGroup			= trDungeonList.FindChild("GrpBoss");
		typeInfo[ (int)EListType.eBoss ].transCompass		= trCompassAll.FindChild("FrameCompassBoss");
		typeInfo[ (int)EListType.eBoss ].uiTap				= Any.GetChild<UIToggle>(trDungeonList, "ModeBoss" );
		typeInfo[ (int)EListType.eWeekly ].transGroup		= trDungeonList.FindChild("GrpWeekly");
		typeInfo[ (int)EListType.eWeekly ].transCompass		= trCompassAll.FindChild("FrameCompassWeekly");
		typeInfo[ (int)EListType.eWeekly ].uiTap			= Any.GetChild<UIToggle>(trDungeonList, "ModeWeekly" );
		typeInfo[ (int)EListType.eWorldBoss ].transGroup	= trDungeonList.FindChild("GrpWorldBoss");
		typeInfo[ (int)EListType.eWorldBoss ].transCompass	= trCompassAll.FindChild("FrameCompassWorldBoss");
		typeInfo[ (int)EListType.eWorldBoss ].uiTap			= Any.GetChild<UIToggle>(trDungeonList, "ModeWorldBoss" );


		Transform trGrp = typeInfo[ (int)EListType.eStroy ].transGroup;
		{
			Transform trMenu;
			trMenu = trGrp.FindChild("HorizonSelectMenu");
			m_lbChapter = Any.GetChild<UILabel>(trMenu, "Chapter");
			m_btnChapterL = Any.GetChild<UIButtonMessage>(trMenu, "moveLeft");
			m_btnChapterR = Any.GetChild<UIButtonMessage>(trMenu, "moveRight");

			m_btnDiff = Any.GetChild<UIButtonMessage>(trGrp, "BtnDiff" );
			m_uiDiff = Any.GetChild<UILabel>(m_btnDiff.transform, "Label");

			m_uiDiffPanel = Any.GetChild<UIPanel>(typeInfo[ (int)EListType.eStroy].transGroup, "difflist" );
			Transform tr = m_uiDiffPanel.transform;
			m_uiDiffList = new UISprite[ 4 ];
			m_lbDiffList = new UILabel[ 4 ];
			m_uiDiffList[ 0 ]	= Any.GetChild<UISprite>(tr, "easy");
			m_uiDiffList[ 1 ]	= Any.GetChild<UISprite>(tr, "normal");
			m_uiDiffList[ 2 ]	= Any.GetChild<UISprite>(tr, "hard");
			m_uiDiffList[ 3 ]	= Any.GetChild<UISprite>(tr, "veryhard");

			for( int i = 0; i < 4; i++ )
				m_lbDiffList[ i ] = Any.GetChild<UILabel>(m_uiDiffList[ i ].transform, "label");

			m_uiDiffPanel.gameObject.SetActive(false);

			Transform trPanel = typeInfo[ (int)EListType.eStroy ].transGroup.FindChild( "DraggablePanel" );
			m_pnDungeonList					= Any.GetChild<UIPanel>( trPanel, "UIDraggablePanel" );
			m_uiDungeonList					= Any.GetChild<UIScrollView>( trPanel, "UIDraggablePanel" );
			m_uiDungeonList.numMaintainActivate = 4;
			m_uiScrollBar					= Any.GetChild<UIScrollBar>( trPanel, "VScroll" );

			UIPanel panel = m_uiDungeonList.GetComponent<UIPanel>( );
			m_squareOne = new Vector3( 0, panel.height / 2 - m_fItemHeight / 2, 0 );
		}

		// GetComponent can return null here, which is why every forwarder checks these group
		// fields first.
		grpBossList = typeInfo[ (int)EListType.eBoss ].transGroup.GetComponent<GroupBossList>( );
		grpWeeklyList = typeInfo[ (int)EListType.eWeekly ].transGroup.GetComponent<GroupWeeklyList>( );

		{
			Transform trPanel = typeInfo[ (int)EListType.eBoss ].transGroup.FindChild( "DraggablePanel" );
			m_pnBossList = Any.GetChild<UIPanel>( trPanel, "UIDraggablePanel" );
			trPanel = typeInfo[ (int)EListType.eWeekly ].transGroup.FindChild( "DraggablePanel" );
			m_pnWeeklyList = Any.GetChild<UIPanel>( trPanel, "UIDraggablePanel" );
		}

		grpWorldBoss = typeInfo[ (int)EListType.eWorldBoss ].transGroup.GetComponent<GroupWorldBoss>();
		m_uiWorldBossJoinCnt = Any.GetChild<UILabel>( typeInfo[ (int)EListType.eWorldBoss ].transCompass, "JoinCnt");

	}

	public override void OnOpen()
	{
		base.OnOpen();

		switch(Info.m_eCurDunType)
		{
		case JDict.EDunType.eDunAdv:	SetListType(EListType.eStroy);	break;
		case JDict.EDunType.eDunBoss:	SetListType(EListType.eBoss);	break;
		case JDict.EDunType.eDunDim:	SetListType(EListType.eWeekly);	break;
		case JDict.EDunType.eDunWorldBoss:	SetListType(EListType.eWorldBoss);	break;
		// Any other dungeon type opens the story tab.
		default: SetListType(EListType.eStroy); break;
		}
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// Only the story tab has chapter buttons, so the other tabs skip this step.
		if( m_eListType == EListType.eStroy )
			RefreshChapterBtn();

		SceneSys.JTuto.obj.Check( JDict.ETutoCheck.ePopupOpen, SceneSys.JPage.obj.GetCurPageName() );
	}

	public override void Start()
	{
		base.Start();
		// The level-up popup waits while a tutorial runs. The Info flag stays set so the popup can
		// still be shown later.
		if( Info.bLvUpState )
		{
			if( SceneSys.JTuto.obj.onTutorial == false )
			{
				Info.bLvUpState = false;
				SceneSys.JPage.obj.PopupLevelup();
			}
		}
	}

	public void RefreshDungeonList()
	{
		// The top layer is turned off here and turned back on only for the world boss tab.
		GUIMgr.single.UseTopLayer( false );
		switch(m_eListType)
		{
		case EListType.eStroy:
			Info.m_eCurDunType = JDict.EDunType.eDunAdv;
			ClearWeeklyList();
			ClearBossList();
			// The order matters: SetSelectDunID fills in the selected ID and difficulty that
			// RefreshStoryList and FocusToCurDun then read.
			SetSelectDunID();
			RefreshStoryList();
			FocusToCurDun();
			break;
		case EListType.eBoss:
			Info.m_eCurDunType = JDict.EDunType.eDunBoss;
			ClearDungeonList();
			ClearWeeklyList();
			GetBossList();

			break;
		case EListType.eWeekly:
			Info.m_eCurDunType = JDict.EDunType.eDunDim;
			ClearDungeonList();
			ClearBossList();
			GetWeeklyList();

			break;
		case EListType.eWorldBoss:
			Info.m_eCurDunType = JDict.EDunType.eDunWorldBoss;
			GUIMgr.single.UseTopLayer( true );
			ClearDungeonList();
			ClearWeeklyList();
			ClearBossList();
			GetWorldBossInfo();
			break;
		}

		// Shows only the current tab's group and compass and checks only its toggle, so the tabs
		// stay mutually exclusive.
		for( EListType e = EListType.eStroy; e < EListType.eMax; e++ )
		{
			typeInfo[ (int)e ].transGroup.gameObject.SetActive( m_eListType == e );
			typeInfo[ (int)e ].transCompass.gameObject.SetActive( m_eListType == e );
			typeInfo[ (int)e ].uiTap.@value = ( m_eListType == e );
		}
	}

	public void SetListType( EListType eListType )
	{
		m_eListType = eListType;
		RefreshDungeonList();
	}

	public void Update()
	{
		// Each panel adds twice the frame time to its alpha, so a fade from 0 reaches 1 in about
		// half a second.
		if( m_pnDungeonList.alpha < 1f )
			m_pnDungeonList.alpha += Time.deltaTime * 2f;

		if( m_pnBossList.alpha < 1f )
			m_pnBossList.alpha += Time.deltaTime * 2f;

		if( m_pnWeeklyList.alpha < 1f )
			m_pnWeeklyList.alpha += Time.deltaTime * 2f;

		// Returns until LateUpdate has promoted the flag to 2, so the scroll bar is set on the
		// Update after that LateUpdate.
		if( downToBottom < 2 )
			return;

		if( m_eListType == EListType.eStroy )
		{
			// More than three rows puts the scroll bar at 1; three or fewer put it at 0.
			if( mListDunItem != null
				&& mListDunItem.Count > 3 )
				m_uiScrollBar.@value = 1f;
			else
				m_uiScrollBar.@value = 0f;
		}
		downToBottom = 0;
	}

	public EListType GetCurListType()
	{
		return m_eListType;
	}

	public void LateUpdate()
	{
		if( downToBottom == 1 )
		{
			// The flag advances only on the story tab; on other tabs it stays at 1 and Update
			// keeps returning early.
			if( m_eListType == EListType.eStroy )
				downToBottom = 2;
		}
	}

	public void RefreshChapterBtn()
	{
		JDict.JDictDunChapterInfo jDictChapter;
		SetChapterBtnEnable( out jDictChapter );
	}

	void SetChapterBtnEnable( out JDict.JDictDunChapterInfo jDictChapter )
	{
		jDictChapter = new JDict.JDictDunChapterInfo();
		// When no chapter is found, the method returns early and leaves the labels and buttons as
		// they were.
		if( !JData.Dungeon.GetChapterInfo( Info.m_sCurSelectedDunID, out jDictChapter ) )
		{
			Debug.Log( "Cannot found chappter info by Cur DunID " + Info.jAccountInfo.m_sDunProgressID );
			return;
		}

		m_uiDiff.text = JData.GetDiffStr( Info.m_eCurSelectedDunDiff );
		// The chapter enum is zero-based for display, so chapter value 0 shows "Chapter. 1".
		m_lbChapter.text = "Chapter. " + ( ( int )jDictChapter.m_jDictChapterBase.m_eChapter + 1 ).ToString();

		if( Info.m_sCurSelectedDunID == -1 )
			Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;

		JDict.JDictDunChapterInfo jDictNextChapter;
		bool bRightEnable = JData.GetNextChapter( Info.m_sCurSelectedDunID, false, out jDictNextChapter );
		if( jDictNextChapter == null || jDictNextChapter.m_listDunID.Count == 0 )
			bRightEnable = false;

		// Chapter 3 always disables the right button, whatever GetNextChapter returned.
		if( jDictChapter.m_jDictChapterBase.m_eChapter == JDict.EDunChapter.eDUN_CHAP3 )
			bRightEnable = false;

		if( bRightEnable )
		{
			short sNextChapterDunID = jDictNextChapter.m_listDunID[ 0 ];
			// The next chapter is locked when its first dungeon is past the account's progress ID
			// and the selected difficulty is at or above the progress level. For example, progress
			// level 1 with difficulty 1 locks it, while difficulty 0 does not.
			if( sNextChapterDunID > Info.jAccountInfo.m_sDunProgressID
					&& ( byte )Info.m_eCurSelectedDunDiff >= Info.jAccountInfo.m_byDunProgressLv )
				bRightEnable = false;
		}

		// The left button is disabled only in chapter 1.
		m_btnChapterL.ButtonEnable( !( jDictChapter.m_jDictChapterBase.m_eChapter == JDict.EDunChapter.eDUN_CHAP1 ) );
		m_btnChapterR.ButtonEnable( bRightEnable );
	}

	public void RefreshStoryList()
	{
		DiffButtonHide();
		JDict.JDictDunChapterInfo jDictChapter;
		SetChapterBtnEnable( out jDictChapter );

		int nIndex = 0;
		foreach( short sDunID in jDictChapter.m_listDunID )
		{
			JDict.JDictDungeonInfo jDictDun = new JDict.JDictDungeonInfo();
			// Dungeons that appear only at a higher difficulty than the selected one are skipped.
			// If the lookup fails, the dungeon is kept.
			if( JData.Dungeon.GetDungeon(sDunID, out jDictDun) )
				if( jDictDun.m_eAppearDunDiff > Info.m_eCurSelectedDunDiff )
					continue;

			// Existing row objects are reused by index. A new row is created and positioned only
			// when the chapter has more visible dungeons than rows already built.
			if( nIndex >= mListDunItem.Count )
			{
				float fXPos = m_squareOne.x;
				float fYPos = m_squareOne.y - ( m_fItemHeight ) * nIndex;

				GameObject instance = GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI( "DungeonListItem" ) );
				instance.name = "{index:" + nIndex + "}";
				instance.transform.parent = m_uiDungeonList.transform;
				instance.transform.localPosition = new Vector3( fXPos - m_fSpacingX, fYPos, 0f );
				instance.AddComponent<UIDragScrollView>().scrollView = m_uiDungeonList;
				mListDunItem.Add( instance.GetComponent<DungeonListItem>( ) );
			}
			mListDunItem[ nIndex ].SetData( sDunID );
			mListDunItem[ nIndex ].playable = Info.CheckDungeonProgess( sDunID, Info.m_eCurSelectedDunDiff );

			// Unplayable rows at index 0 or 1 are still counted and the loop continues. From index
			// 2 on, the first unplayable row is the last one shown.
			if( mListDunItem[ nIndex ].playable == false )
			{
				if( nIndex > 1 )
					break;		// 더이상 진행하지 않고 남은 리스트도 보여줄 필요가 없음
			}

			++nIndex;
		}

		// Resetting alpha starts the fade-in, and setting downToBottom to 1 starts the scroll-bar
		// handoff through LateUpdate and Update.
		m_pnDungeonList.alpha = 0f;
		downToBottom = 1;
	}

	public void SetSelectDunID()
	{
		// eMAX marks "no reserved difficulty". A reserved difficulty wins, and the reservation is
		// consumed once used.
		if( Info.m_eReserveDunDiff != JDict.EDunLv.eMAX )
		{
			Info.m_eCurSelectedDunDiff = Info.m_eReserveDunDiff;
			Info.m_eReserveDunDiff = JDict.EDunLv.eMAX;
		}
		else if( Info.m_eCurSelectedDunDiff == JDict.EDunLv.eMAX )
		{
			Info.m_eCurSelectedDunDiff = (JDict.EDunLv)Info.jAccountInfo.m_byDunProgressLv;

			// A progress level of master is shown as very difficult, because the story list's
			// difficulty choice stops there.
			if( Info.m_eCurSelectedDunDiff == JDict.EDunLv.eDUN_MASTER )
				Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_VERYDIFFICULT;
		}

		// -1 marks "no reserved dungeon". Under a tutorial the selection and the start popup are
		// skipped, but the reservation is still cleared below.
		if( Info.m_sReserveDunID != -1 )
		{
			SceneSys.JTuto.obj.Check( JDict.ETutoCheck.ePopupOpen, this.name );
			if( SceneSys.JTuto.obj.onTutorial == false )
			{
				Info.m_sCurSelectedDunID = Info.m_sReserveDunID;

				EventSys.EventKey key = new EventSys.EventKey();
				key.key = "popup_open";
				key.cmds = new string[ 1 ];
				key.cmds[ 0 ] = "PopupPVEStart";
				key.Run( null );
			}

			Info.m_sReserveDunID = -1;
		}
		else
		{
			if( Info.m_sCurSelectedDunID == -1 )
				Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;
		}
	}

	public void FocusToCurDun()
	{
		m_uiScrollBar.@value = 0;
		m_uiDungeonList.RestrictWithinBounds(true);
	}

	public void moveLeft()
	{
		moveChapter( true );
	}

	public void moveRight()
	{
		moveChapter( false );
	}

	public void moveChapter( bool bLeft )
	{
		if( Info.m_sCurSelectedDunID == -1 )
			Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;

		JDict.JDictDunChapterInfo jDictChapter;
		// bLeft set to true asks for the previous chapter. A missing or empty chapter logs an
		// error and leaves the selection unchanged.
		if( !JData.GetNextChapter(Info.m_sCurSelectedDunID, bLeft, out jDictChapter) || ( jDictChapter.m_listDunID.Count <= 0 ) )
		{
			Debug.LogError( "Invalid ChappterInfo " + Info.m_sCurSelectedDunID );
			return;
		}

		short sNewSelectedDunID = jDictChapter.m_listDunID[ 0 ];

		// This is the same lock rule that disables the right button. If the player still reaches
		// here, a message box is shown and nothing changes.
		if( sNewSelectedDunID > Info.jAccountInfo.m_sDunProgressID
				&& ( byte )Info.m_eCurSelectedDunDiff >= Info.jAccountInfo.m_byDunProgressLv )
		{
			SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR( "UI0156" ) );
			return;
		}

		// Saves the scroll position of the chapter being left. It must run before the selected ID
		// is replaced.
		SetScrollFactor( JData.Dungeon.GetChapterID( Info.m_sCurSelectedDunID ) );

		Info.m_sCurSelectedDunID = sNewSelectedDunID;

		// Clearing first makes RefreshStoryList build fresh rows for the new chapter instead of
		// reusing the old ones.
		ClearDungeonList( );
		RefreshDungeonList();
	}

	public void ClearDungeonList( )
	{
		mListDunItem.Clear();
		// Unity's Destroy is deferred until the end of the frame, so childCount stays stable while
		// the loop runs.
		for( int i = 0; i < m_uiDungeonList.transform.childCount; i++ )
			Destroy( m_uiDungeonList.transform.GetChild( i ).gameObject );
	}

	public void SetScrollFactor( JDict.EDunChapter eChapter )
	{
		// The first visit to a chapter stores 0; later visits store the current scroll bar value.
		if( mDictScrollFactor.ContainsKey( eChapter ) )
		{
			mDictScrollFactor[ eChapter ] = m_uiScrollBar.@value;
			Debug.Log( eChapter.ToString() + ", " + m_uiScrollBar.@value );
		}
		else
			mDictScrollFactor.Add( eChapter, 0f );
	}

	public void DiffButtonShow()
	{
		// A second press while the panel is open closes it, so the button acts as a toggle.
		if( m_uiDiffPanel.gameObject.activeSelf == true )
		{
			DiffButtonHide( );
			return ;
		}

		m_uiDiffPanel.gameObject.SetActive(true);

		for( byte i = 0; i < 4; i++ )
		{
			// Levels up to the account's progress level are clickable. With progress level 1, easy
			// and normal are lit, while hard and very hard are greyed out with their colliders
			// off.
			if( i <= Info.jAccountInfo.m_byDunProgressLv )
			{
				if( m_uiDiffList[ i ].GetComponent<BoxCollider>( ).enabled == false )
					m_uiDiffList[ i ].GetComponent<BoxCollider>( ).enabled = true;
				m_uiDiffList[ i ].color = new Color( 1f, 1f, 1f, 1f );
				m_lbDiffList[ i ].alpha = 1f;
			}
			else
			{
				if( m_uiDiffList[ i ].GetComponent<BoxCollider>( ).enabled == true )
					m_uiDiffList[ i ].GetComponent<BoxCollider>( ).enabled = false;
				m_uiDiffList[ i ].color = new Color( 0.2f, 0.2f, 0.2f, 1f );
				m_lbDiffList[ i ].alpha = 0.5f;
			}
		}
	}

	public void DiffButtonHide()
	{
		m_uiDiffPanel.gameObject.SetActive(false);
	}

	#region Weekly
	void GetWeeklyList()
	{
		JNetSys.JNetClient.Obj.DIMList_REQ();
	}

	public void SetCurDay( short sDay )
	{
		if( grpWeeklyList != null )
			grpWeeklyList.SetCurDay( sDay );
	}

	public void SetCurList( List<short> listInfo, short sDay )
	{
		if( grpWeeklyList != null )
			grpWeeklyList.SetCurList( listInfo, sDay );

		// Setting alpha to zero restarts the weekly list's fade-in in Update.
		m_pnWeeklyList.alpha = 0f;
	}

	public void ChangeDiffName( )
	{
		if( grpWeeklyList != null )
			grpWeeklyList.ChangeDiffName( );

		grpWeeklyList.DiffButtonHide( );
	}

	public void ClearWeeklyList( )
	{
		if( grpWeeklyList != null )
			grpWeeklyList.ClearWeeklyList( );
	}

	#endregion Weekly

	#region World Boss

	void GetWorldBossInfo()
	{
		JNetSys.JNetClient.Obj.WorldBossList_REQ();
	}

	public void SetWorldBossInfo( bool bGenerate, short sMonID, short sRemainTime, byte byPlayCount, int nRank, int nTotCount, float fPoint )
	{
		if( grpWorldBoss != null )
			grpWorldBoss.SetWorldBossInfo( bGenerate, sMonID, sRemainTime, byPlayCount, nRank, nTotCount, fPoint );

		if( m_uiWorldBossJoinCnt != null )
		{
			// The label shows plays against the allowed maximum, for example "3 / 5".
			byte byMaxJoinCount = JData.Statics.m_byWorldBossMaxJoinCount;
			string strCnt = byPlayCount.ToString() + " / " + byMaxJoinCount.ToString();
			m_uiWorldBossJoinCnt.text = strCnt;
		}
	}

	public void ChangeWorldBossTab( GroupWorldBoss.ETabType eType )
	{
		if( grpWorldBoss != null )
			grpWorldBoss.ChangeWorldBossTab( eType );
	}

	public void RankLeft( )
	{
		MoveRank( true );
	}

	public void RankRight( )
	{
		MoveRank( false );
	}
	public void MoveRank( bool bLeft )
	{
		if( grpWorldBoss != null )
			grpWorldBoss.MoveRank( bLeft );
	}

	public void ShowTooltipWorldBoss( Transform transUnit )
	{
		if( grpWorldBoss != null )
			grpWorldBoss.ShowTooltip( transUnit );
	}

	public void SetListRank( List<JClass.JWorldBossRankInfo> listRank )
	{
		if( grpWorldBoss != null )
			grpWorldBoss.SetListRank( listRank );
	}

	public GroupWorldBoss.ETabType GetWorldBossCurTabType()
	{
		if( grpWorldBoss != null )
			return grpWorldBoss.GetWorldBossCurTabType();

		// Returns the info tab when the world boss group is missing.
		return GroupWorldBoss.ETabType.eInfo;
	}

	public byte GetWorldBossPlayCnt()
	{
		if( grpWorldBoss != null )
			return grpWorldBoss.GetPlayCnt();

		// Returns 0 plays when the world boss group is missing.
		return 0;
	}

	#endregion World Boss

}
