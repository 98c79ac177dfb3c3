/*
 * Runs the guild page: a no-guild view with two guild lists (join requests sent and recommended or
 * searched guilds), and a my-guild view with guild details and a member or join-request list.
 * OnOpen sends a guild list request. SetInfo decides which view is shown, fills both guild lists
 * and stores the member lists. On the first switch into the my-guild view it also fills the guild
 * details and the member tab. Each list is rebuilt by destroying every row and creating one row
 * per entry, so the data list, the item list and the rows stay in the same order. m_eCurListType
 * and m_eCurUserListTabType record what is on screen, and the remove, sort and refresh calls read
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using JDefine;
using JClass;
using JDict;
using SceneSys;
using ContainerSys;
using JNetSys;
using jarvis;

/// <summary>
/// Both guild lists share the same row-building and layout code, and so does the member list. Rows
/// are named by their position ("{index:n}") so a single row can be found and destroyed after
/// removal.
/// </summary>
public class PageGuild : GUIPage {
    private UILabel m_uiRequestNum;

    private UIScrollView m_uiSV_Request;
    private UIScrollView m_uiSV_Recommend;
    private UIPanel m_uiPanel_Request;
    private UIPanel m_uiPanel_Recommend;

    private UIInput m_uiSearchInput;

    /// <summary>
    /// The info lists hold the data for the rows on screen, index for index with the item lists
    /// below. RemoveGuildListItem removes from both at the same index, so this order must hold.
    /// </summary>
    private List<JGuildListInfo> m_listRequestInfo;
    private List<JGuildListInfo> m_listRecommendInfo;

    private List<GuildListItem> m_listRequestItem;
    private List<GuildListItem> m_listRecommendItem;
    
	private Transform m_transRequestEmptyDesc;			// 가입 신청한 길드 리스트가 없습니다.
	private Transform m_transRecommendEmptyDesc;		// 추천 길드 리스트가 없습니다.

	private Transform m_transRequestList;				// 길드 가입 요청 중인 길드 리스트
	private Transform m_transRecommendList;				// 길드 생성 및 추천 길드 리스트
	
	private Transform m_transGroupGuildCreate;		// 길드 생성 UI
	private Transform m_transGroupGuildInfo;		// 길드 정보 UI

	private Transform m_transGuildInfo;				// 내 길드 정보 화면

	/// <summary>
	/// Set to true by SetInfo once a guild UID above -1 arrives. Nothing in this class sets it back
	/// to false.
	/// </summary>
	public bool m_bMyGuildExist	= false;			// 내 길드 존재 유무

	//길드정보 탭
	private UILabel m_uiUserCnt;
	private UILabel m_uiGuildName;
	private UILabel m_uiMasterNick;
	private UILabel m_uiGuildExistBtnTitle;

	private UILabel m_uiGuildPoint;
	private UILabel[]	m_uiBenefit;
	private UIInput		m_uiIntro;

	private UISprite m_uiGuildInfoNewIcon;
	private UISprite m_uiReqListNewIcon;

	private FrameGuildGrade m_frmGuildGrade;

	private UIButtonMessage m_MsgGuildExit;
	private UIButtonMessage m_MsgDonateBtn;

	private UIScrollView m_uiSV_User;
	private UIPanel m_uiPanel_User;
	private UIToggle[] m_uiToggleUserList;
	
	private List<JGuildUserListInfo> m_listUserInfo;
	private List<JGuildUserListInfo> m_listReqUserInfo;
	
	private List<GuildUserListItem> m_listUserItem;

	private Transform m_transBtnChangeUserGrade;
	private Transform m_transBtnAllSendMsg;
	private Transform m_transChangeIntro;

	private Transform m_transReqListEmptyDesc;

	private Transform m_transBuyBuff;
	private Transform m_transClearBuff;

	/// <summary>
	/// Set from the account's own row in SetMyGuildData: grade 0 gives master, grade 1 gives elder.
	/// Both flags are passed to every member row and decide which buttons are shown.
	/// </summary>
	private bool m_bMaster = false;
	private bool m_bElder = false;

	/// <summary>
	/// eMax means nothing has been drawn yet. Both RefreshGuildList and RefreshGuildUserList write
	/// this field, so it holds whichever list was rebuilt last.
	/// </summary>
	private EListType m_eCurListType = EListType.eMax;
	/// <summary>
	/// Holds the intro text from before editing began, so SubmitGuildIntro can restore it when the
	/// new text is rejected.
	/// </summary>
	private string m_strPrevIntro = string.Empty;

	private EInfoTabType m_eCurInfoTabType = EInfoTabType.eMax;
	private EUserListTabType m_eCurUserListTabType = EUserListTabType.eMax;

	private int m_nCurGuildPoint;

	public enum EListType
	{
		eGuildRequest = 0,
		eGuildRecommend,
		eGuildInfo,
		eGuildUser,
		eGuildReqUser,
		eGuildChangeUserGrade,

		eMax,

		/// <summary>
		/// Has the same value, 0, as eGuildRequest, so any switch treats eGuildSearch exactly like
		/// the request list.
		/// </summary>
		eGuildSearch = eGuildRequest,	// guilds I asked to join
	}

	public enum EInfoTabType
	{
		eGuildInfo = 0,
		eGuildList,

		eMax
	}

	public enum EUserListTabType
	{
		eUser = 0,
		eReqUser,

		eMax
	}

	/// <summary>
	/// Registers the page in Info.pgGuild and caches the UI parts by hierarchy path. If
	/// GroupGuildInfo or its GuildInfo child is missing, it returns early. In that case the member
	/// lists, toggles and info labels stay null, and the my-guild methods cannot be used.
	/// </summary>
	void Awake()
	{
		Info.pgGuild = this;

		this.keyEscape = "page_close"; 

		m_listRequestInfo		= new List<JGuildListInfo>();
		m_listRecommendInfo		= new List<JGuildListInfo>();
		
		m_listRequestItem		= new List<GuildListItem>();
		m_listRecommendItem		= new List<GuildListItem>();

		Transform transBaseList = transform.FindChild("ListRequest");
		if(transBaseList)
		{
			Transform transDraggablePanel = transBaseList.FindChild("DraggablePanel");
			if(transDraggablePanel)
			{
				m_uiSV_Request	= jarvis.Any.GetChild<UIScrollView>(transDraggablePanel, "UIDraggablePanel");
				m_uiSV_Request.numMaintainActivate = 6;
				m_uiPanel_Request = jarvis.Any.GetChild<UIPanel>(transDraggablePanel, "UIDraggablePanel");
			}

			// This lookup runs outside the null check above, so it expects the "DraggablePanel"
			// child to exist.
			m_transRequestEmptyDesc = transDraggablePanel.FindChild("Empty");

			Transform transInfoBox = transBaseList.FindChild("InfoBox");
			if(transInfoBox)
			{
				m_uiRequestNum = jarvis.Any.GetChild<UILabel>(transInfoBox, "Title");
			}
		}

		transBaseList = transform.FindChild("ListRecommend");
		if(transBaseList)
		{
			Transform transDraggablePanel = transBaseList.FindChild("DraggablePanel");
			if(transDraggablePanel)
			{
				m_uiSV_Recommend = jarvis.Any.GetChild<UIScrollView>(transDraggablePanel, "UIDraggablePanel");
				m_uiSV_Recommend.numMaintainActivate = 5;
				m_uiPanel_Recommend = jarvis.Any.GetChild<UIPanel>(transDraggablePanel, "UIDraggablePanel");
			}

			m_transRecommendEmptyDesc = transDraggablePanel.FindChild("Empty");

			Transform transInfoBox = transBaseList.FindChild("FindBox");
			if(transInfoBox)
			{
				Transform transInput = transInfoBox.FindChild("ChatInput");
				if(transInput)
				{
					m_uiSearchInput = jarvis.Any.GetChild<UIInput>(transInput, "Input");
				}
			}
		}

		m_transRequestList		= transform.FindChild("ListRequest");
		m_transRecommendList	= transform.FindChild("ListRecommend");

		m_transGroupGuildCreate = transform.FindChild("GroupGuildCreate");
		m_transGroupGuildInfo	= transform.FindChild("GroupGuildInfo");

		if(m_transGroupGuildInfo == null) return;

		Transform transModeGuildInfo = m_transGroupGuildInfo.FindChild("ModeGuildInfo");
		if(transModeGuildInfo)
		{
			m_uiGuildInfoNewIcon = jarvis.Any.GetChild<UISprite>(transModeGuildInfo, "New");
		}

		m_listUserInfo				= new List<JGuildUserListInfo>();
		m_listReqUserInfo			= new List<JGuildUserListInfo>();

		m_listUserItem				= new List<GuildUserListItem>();

		m_transGuildInfo			= m_transGroupGuildInfo.FindChild("GuildInfo");

		if(m_transGuildInfo == null) return;

		// The toggle array is indexed by EUserListTabType, so eMax gives one slot per tab.
		m_uiToggleUserList			= new UIToggle[(int)EUserListTabType.eMax];
		m_uiToggleUserList[0]		= jarvis.Any.GetChild<UIToggle>(m_transGuildInfo, "ModeUserList");
		m_uiToggleUserList[1]		= jarvis.Any.GetChild<UIToggle>(m_transGuildInfo, "ModeReqList");
		m_uiReqListNewIcon			= Any.GetChild<UISprite>(m_uiToggleUserList[(int)EUserListTabType.eReqUser].transform, "New");

		Transform transGuidUserList = m_transGuildInfo.FindChild("DraggablePanel");
		if(transGuidUserList)
		{
			m_uiSV_User			= jarvis.Any.GetChild<UIScrollView>(transGuidUserList, "UIDraggablePanel");
			m_uiSV_User.numMaintainActivate = 7;
			m_uiPanel_User		= jarvis.Any.GetChild<UIPanel>(transGuidUserList, "UIDraggablePanel");

			m_transReqListEmptyDesc = transGuidUserList.FindChild("EmptyReqDesc");
		}

		// The member-count label is a child of the member tab toggle. RefreshGuildUserList writes
		// the "(count/max)" suffix into it.
		m_uiUserCnt				= jarvis.Any.GetChild<UILabel>(m_uiToggleUserList[0].transform, "Label");

		Transform transInfoPanel = m_transGuildInfo.FindChild("InfoPanel");
		if(transInfoPanel)
		{
			Transform transTitlePanel = transInfoPanel.FindChild("TitlePanel");
			if(transTitlePanel)
			{
				m_uiGuildName				= jarvis.Any.GetChild<UILabel>(transTitlePanel, "GuildName");
				m_uiMasterNick				= jarvis.Any.GetChild<UILabel>(transTitlePanel, "MasterNick");
				m_frmGuildGrade				= Any.GetChild<FrameGuildGrade>(transTitlePanel, "FrameGuildGrade");
			}

			transTitlePanel = transInfoPanel.FindChild("TitleBenefit");
			if(transTitlePanel)
			{
				m_uiBenefit					= new UILabel[2];
				m_uiBenefit[0]				= jarvis.Any.GetChild<UILabel>(transTitlePanel, "Benefit_0");
				m_uiBenefit[1]				= jarvis.Any.GetChild<UILabel>(transTitlePanel, "Benefit_1");
			}

			transTitlePanel = transInfoPanel.FindChild("TitlePoint");
			if(transTitlePanel)
			{
				m_uiGuildPoint				= jarvis.Any.GetChild<UILabel>(transTitlePanel, "Point");
			}

			transTitlePanel = transInfoPanel.FindChild("IntroducePanel");
			if(transTitlePanel)
			{
				m_uiIntro					= Any.GetChild<UIInput>(transTitlePanel, "Input");
			}

			m_MsgGuildExit					= Any.GetChild<UIButtonMessage>(transInfoPanel, "BtnGuildExit");
			// The exit button's label changes between withdraw and disband depending on rank.
			// SetMyGuildData sets it.
			m_uiGuildExistBtnTitle			= jarvis.Any.GetChild<UILabel>(m_MsgGuildExit.transform, "Label");

			m_MsgDonateBtn					= Any.GetChild<UIButtonMessage>(transInfoPanel, "BtnDonateGold");

			m_transBtnChangeUserGrade		= transInfoPanel.FindChild("BtnChangeUserGrade");
			m_transBtnAllSendMsg			= transInfoPanel.FindChild("BtnAllSendMsg");
			m_transChangeIntro				= transInfoPanel.FindChild("BtnChangeIntro");

			m_transBuyBuff					= transInfoPanel.FindChild("BtnBuyBuff");
			m_transClearBuff				= transInfoPanel.FindChild("BtnClearBuff");
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();
		
		// This only sends the request. The page content is filled later through SetInfo and the
		// other public setters.
		JNetClient.Obj.GuildList_REQ();
	}

	public override void OnFocus ()
	{
		base.OnFocus ();

		// Re-reads the account's donate flag each time the page gains focus, so the donate button
		// follows a donation made elsewhere.
		RefreshDonateBtn();
	}

	/// <summary>
	/// The previous m_bMyGuildExist value is kept so that the details, the tab choice and the
	/// member list are built only on the first change from no guild to guild. Later calls refresh
	/// the lists but leave the details alone. The guild chat tab and the Info.bJoinGuild flag
	/// follow whether a guild exists.
	/// </summary>
	public void			SetInfo(List<JGuildListInfo> listReqInfo, List<JGuildListInfo> listRecommendInfo, List<JGuildUserListInfo> listReqUserInfo, JGuildInfo jGuildInfo)
	{
		bool bMyGuildExist = m_bMyGuildExist;

		// A UID of -1 means the account has no guild. Any value above it counts as membership.
		if(jGuildInfo.m_nGuildUID > -1)
		{
			m_bMyGuildExist = true;
		}

		SetGuildist(listReqInfo, listRecommendInfo, jGuildInfo.m_listGuildUserList, listReqUserInfo);	// 리스트 정보 세팅
		
		if(m_bMyGuildExist)
		{
			Info.eCurChatTabType = Info.EChatTabType.eChatGuild;
			Info.bJoinGuild = true;

			if(!bMyGuildExist)
			{
				SetMyGuildData(jGuildInfo);
				ChangeGuildInfoTabType(EInfoTabType.eGuildInfo);
				ChangeGuildUserListTabType(EUserListTabType.eUser);
			}

			this.m_transGroupGuildCreate.gameObject.SetActive(false);
			this.m_transGroupGuildInfo.gameObject.SetActive(true);
		}
		else
		{
			Info.eCurChatTabType = Info.EChatTabType.eChatNormal;
			Info.bJoinGuild = false;

			this.m_transGroupGuildCreate.gameObject.SetActive(true);
			this.m_transGroupGuildInfo.gameObject.SetActive(false);
		}

		// Pending join requests turn the "new" markers on. This method never turns them off. They
		// are cleared when the request tab is opened.
		if(listReqUserInfo.Count > 0)
		{
			ActiveNewIcon(true);
		}
	}

	// 길드 생성, 리스트
	public void			SetGuildist(List<JGuildListInfo> listReqInfo, List<JGuildListInfo> listRecommendInfo, List<JGuildUserListInfo> listUserInfo, List<JGuildUserListInfo> listReqUserInfo)
	{
		// These lists are stored by reference, not copied. Later Add, Sort and RemoveAt calls
		// change the caller's lists too.
		m_listUserInfo				= listUserInfo;
		m_listReqUserInfo			= listReqUserInfo;

		RefreshGuildList(listReqInfo, EListType.eGuildRequest);
		RefreshGuildList(listRecommendInfo, EListType.eGuildRecommend);
	}
	
	/// <summary>
	/// Clears the existing rows before the null check, so passing null simply empties that list.
	/// Each row gets its data, is placed under the matching scroll view, and is made draggable with
	/// it. Only the first row's background sprite sets the row height used for every row. If that
	/// sprite is missing, the height stays 0 and all rows are placed at the same point.
	/// </summary>
	public void RefreshGuildList(List<JGuildListInfo> listInfo, EListType eType)
	{
		ClearList(eType);

		if(listInfo == null) return;

		// m_eCurListType is set here only for a non-null list.
		m_eCurListType = eType;

		float fHeight = 0.0f;
		List<GameObject> listGo = new List<GameObject>();
		for(int i = 0; i < listInfo.Count; i++)
		{
			// Two rows with the same index cannot exist at once. ClearList has already queued the
			// old children for destruction, and the new rows get names starting again at 0.
			GameObject goItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("GuildListItem"));
			goItem.name = "{index:" + i + "}";
			GuildListItem hGuildListItem = goItem.GetComponent<GuildListItem>();
			if(hGuildListItem != null)
			{
				hGuildListItem.SetData(listInfo[i], eType);
			}

			switch(eType)
			{
			case EListType.eGuildRequest:
				goItem.transform.parent = m_uiSV_Request.transform;
				goItem.AddComponent<UIDragScrollView>().scrollView = m_uiSV_Request;
				m_listRequestItem.Add(hGuildListItem);
				break;
			case EListType.eGuildRecommend:
				goItem.transform.parent = m_uiSV_Recommend.transform;
				goItem.AddComponent<UIDragScrollView>().scrollView = m_uiSV_Recommend;
				m_listRecommendItem.Add(hGuildListItem);
				break;
			}

			listGo.Add(goItem);

			if(i == 0)
			{
				Transform transBackground = goItem.transform.FindChild("background");
				if(transBackground)
				{
					UISprite uiSprite = transBackground.GetComponent<UISprite>();
					if(uiSprite)
					{
						fHeight = uiSprite.localSize.y;
					}
				}
			}
		}

		float fStartX = -15.0f;			// X 옵셋
		float fStartY = 0.0f;			// Y 옵셋
		switch(eType)
		{
		case EListType.eGuildRequest:
			m_listRequestInfo = listInfo;
			
			// Scrolls back to the reset position so the rebuilt list starts at its top.
			m_uiSV_Request.SetDragAmount(m_uiSV_Request.relativePositionOnReset.x, m_uiSV_Request.relativePositionOnReset.y, false);

			// Puts the first row's centre half a row below the top of the clip area. For example,
			// with clip y = 0, height 400 and row height 80, the start is 0 + (400 − 80) × 0.5 =
			// 160, which is the top edge 200 minus 40.
			fStartY = (m_uiPanel_Request.baseClipRegion.y + (m_uiPanel_Request.baseClipRegion.w - fHeight) * 0.5f);

			// Shows the sent-request count against the configured maximum, for example "(2/5)"
			// after the title text.
			m_uiRequestNum.text = Strings.GetSTR("UI0467") + "(" + listInfo.Count + "/" + JData.Settings.GetGuildJoinReqMaxCount() + ")";
			
			m_transRequestEmptyDesc.gameObject.SetActive(listInfo.Count == 0);
			break;
		case EListType.eGuildRecommend:
			m_listRecommendInfo = listInfo;

			m_uiSV_Recommend.SetDragAmount(m_uiSV_Recommend.relativePositionOnReset.x, m_uiSV_Recommend.relativePositionOnReset.y, false);

			fStartY = (m_uiPanel_Recommend.baseClipRegion.y + (m_uiPanel_Recommend.baseClipRegion.w - fHeight) * 0.5f);

			// The recommend list always hides its empty text here. ActiveRecommendEmptyDesc shows
			// it separately.
			m_transRecommendEmptyDesc.gameObject.SetActive(false);
			break;
		}

		for(int i = 0; i < listGo.Count; i++)
		{
			Transform trans = listGo[i].transform;

			Vector3 vecLocalPos = Vector3.zero;
			vecLocalPos.x += fStartX;
			// Rows step down by one row height from the start. With the example above they sit at
			// y = 160, 80, 0, −80.
			vecLocalPos.y -= (-fStartY + i * fHeight);
			trans.localPosition = vecLocalPos;
		}

		// Uses the request item list whichever list was rebuilt, so refreshing the recommend list
		// also re-evaluates this flag.
		Info.bIsGuildJoinReqList = false;
		if(m_listRequestItem.Count > 0)
		{
			Info.bIsGuildJoinReqList = true;
		}
	}

	/// <summary>
	/// GameObject.Destroy is deferred to the end of the frame, so childCount does not shrink during
	/// the loop and every child is reached. The user-list cases share one scroll view and one item
	/// list.
	/// </summary>
	private void ClearList(EListType eType)
	{
		switch(eType)
		{
		case EListType.eGuildRequest:
			if(m_listRequestItem.Count > 0)
			{
				m_listRequestItem.Clear();
			}

			for(int i = 0; i < m_uiSV_Request.transform.childCount; i++)
			{
				GameObject.Destroy(m_uiSV_Request.transform.GetChild(i).gameObject);
			}
			break;
		case EListType.eGuildRecommend:
			if(m_listRecommendItem.Count > 0)
			{
				m_listRecommendItem.Clear();
			}

			for(int i = 0; i < m_uiSV_Recommend.transform.childCount; i++)
			{
				GameObject.Destroy(m_uiSV_Recommend.transform.GetChild(i).gameObject);
			}
			break;
		case EListType.eGuildUser:
		case EListType.eGuildReqUser:
		case EListType.eGuildChangeUserGrade:
			if(m_listUserItem.Count > 0)
			{
				m_listUserItem.Clear();
			}
			
			for(int i = 0; i < m_uiSV_User.transform.childCount; i++)
			{
				GameObject.Destroy(m_uiSV_User.transform.GetChild(i).gameObject);
			}
			break;
		}
	}

	/// <summary>
	/// Appends to the stored request list, which may be the caller's list, and rebuilds every row
	/// so names and positions stay in order.
	/// </summary>
	public void RequestAddItem(JGuildListInfo jInfo)
	{
		m_listRequestInfo.Add(jInfo);
		RefreshGuildList(m_listRequestInfo, EListType.eGuildRequest);
	}

	/// <summary>
	/// Removes the entry whose guild UID matches from both the info list and the item list at the
	/// same index. It then destroys that row and rebuilds the list, so the remaining rows are
	/// renamed from 0 without gaps. An unknown UID removes nothing, but the list is still rebuilt.
	/// Only eGuildRequest and eGuildRecommend are handled here.
	/// </summary>
	public void RemoveGuildListItem(int nGuildUID, EListType eType)
	{
		UIScrollView uiSV = null;
		List<JGuildListInfo> listInfo = null;
		List<GuildListItem> listItem = null;
		switch(eType)
		{
		case EListType.eGuildRequest:
			uiSV = m_uiSV_Request;
			listInfo = m_listRequestInfo;
			listItem = m_listRequestItem;
			break;
		case EListType.eGuildRecommend:
			uiSV = m_uiSV_Recommend;
			listInfo = m_listRecommendInfo;
			listItem = m_listRecommendItem;
			break;
		}

		int nId = -1;
		for(int i = 0; i < listInfo.Count; i++)
		{
			if(listInfo[i].m_nGuildUID == nGuildUID)
			{
				listInfo.RemoveAt(i);
				listItem.RemoveAt(i);
				nId = i;
				break;
			}
		}

		if(nId > -1)
		{
			string strName = "{index:" + nId + "}";
			Transform findTrans = uiSV.transform.FindChild(strName);
			if(findTrans)
			{
				GameObject.Destroy(findTrans.gameObject);
			}
		}
		
		RefreshGuildList(listInfo, eType);
	}

	/// <summary>
	/// Empty input is ignored without a message. A single character shows a notice. Two or more
	/// characters send the search and clear the field.
	/// </summary>
	public void OnSearch()
	{
		if(m_uiSearchInput == null) return;
		if(m_uiSearchInput.value.Length == 0) return;
		
		if(m_uiSearchInput.value.Length < 2)
		{
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0321"));
			return;
		}
		
		JNetClient.Obj.GuildSearch_REQ(m_uiSearchInput.value);

		m_uiSearchInput.value = string.Empty;
	}

	public void ActiveRecommendEmptyDesc(bool bActive)
	{
		m_transRecommendEmptyDesc.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// The guild info tab and the guild list tab replace each other: the two guild lists and the
	/// guild info panel are always shown opposite to each other.
	/// </summary>
	public void ChangeGuildInfoTabType(EInfoTabType eType)
	{
		m_eCurInfoTabType = eType;

		switch(eType)
		{
		case EInfoTabType.eGuildInfo:
			ActiveGuildList(false);
			break;
		case EInfoTabType.eGuildList:
			ActiveGuildList(true);
			break;
		}
	}
	
	private void ActiveGuildList(bool bActive)
	{
		m_transRequestList.gameObject.SetActive(bActive);
		m_transRecommendList.gameObject.SetActive(bActive);

		m_transGuildInfo.gameObject.SetActive(!bActive);
	}

	/// <summary>
	/// The member tab is sorted by grade in ascending order, so grade 0 (the master, as
	/// SetMyGuildData treats it) comes first. List.Sort is not stable, so members of equal grade
	/// may change order. Opening the request tab clears the "new" markers, and the empty text
	/// appears only for an empty request list.
	/// </summary>
	public void ChangeGuildUserListTabType(EUserListTabType eType)
	{
		m_eCurUserListTabType = eType;

		bool bEmptyDesc = false;
		List<JGuildUserListInfo> listInfo = null;
		EListType eListType = EListType.eMax;
		switch(eType)
		{
		case EUserListTabType.eUser:
			listInfo = m_listUserInfo;
			eListType = EListType.eGuildUser;

			listInfo.Sort(delegate(JGuildUserListInfo x, JGuildUserListInfo y) {
				if(x.m_byUserGrade < y.m_byUserGrade) return -1;
				else if(x.m_byUserGrade > y.m_byUserGrade) return 1;
				else return 0;
			});
			break;
		case EUserListTabType.eReqUser:
			listInfo = m_listReqUserInfo;
			eListType = EListType.eGuildReqUser;

			ActiveNewIcon(false);
			bEmptyDesc = listInfo.Count == 0;
			break;
		}

		m_transReqListEmptyDesc.gameObject.SetActive(bEmptyDesc);

		RefreshGuildUserList(listInfo, eListType);
	}
	
	/// <summary>
	/// Switches between the grade-change view and the plain member view. From the request tab it
	/// first switches the toggles to the member tab and opens the grade-change view. If the
	/// grade-change view is the last list drawn, it goes back to the plain member list. Otherwise
	/// it opens the grade-change view.
	/// </summary>
	public void ChangeGradeUserList()
	{
		EListType eChangeGrageListType = EListType.eGuildChangeUserGrade;
		if(m_eCurUserListTabType == EUserListTabType.eReqUser)
		{
			m_uiToggleUserList[(int)EUserListTabType.eUser].value = true;
			m_uiToggleUserList[(int)EUserListTabType.eReqUser].value = false;
			m_eCurUserListTabType = EUserListTabType.eUser;
		}
		else if(m_eCurListType == EListType.eGuildChangeUserGrade)
		{
			eChangeGrageListType = EListType.eGuildUser;
		}

		m_listUserInfo.Sort(delegate(JGuildUserListInfo x, JGuildUserListInfo y) {
			if(x.m_byUserGrade < y.m_byUserGrade) return -1;
			else if(x.m_byUserGrade > y.m_byUserGrade) return 1;
			else return 0;
		});

		RefreshGuildUserList(m_listUserInfo, eChangeGrageListType);
	}

	/// <summary>
	/// Fills the details only when a guild grade entry exists in the data table. The gold-rate
	/// benefit is shown as a percent, so 0.05 becomes 5. Rank flags come from matching the account
	/// nickname against member rows. The master name comes from any grade 0 row, and the last such
	/// row wins.
	/// </summary>
	private void SetMyGuildData(JGuildInfo jInfo)
	{
		if(jInfo.m_nGuildUID == -1) return;

		m_frmGuildGrade.SetData(jInfo.m_byGuildGrade);

		JDictGuildInfo jDataInfo;
		if (JData.Guild.m_dictGuildInfo.TryGetValue(jInfo.m_byGuildGrade, out jDataInfo))
		{
			m_uiGuildName.text = jInfo.m_strGuildName;

			m_uiIntro.value = jInfo.m_strGuildIntro;

			SetCurGuildPoint(jInfo.m_nDonatePoint);

			float f = jDataInfo.m_fAdvGoldRate * 100.0f;

			m_uiBenefit[0].text = Strings.GetSTR("UI0512", f.ToString());

			RefreshGuildBuffBenefit();
		}

		// 마스터 계급 세팅
		foreach(JGuildUserListInfo jUserInfo in jInfo.m_listGuildUserList)
		{
			if(jUserInfo.m_strNick == Info.jAccountInfo.m_strNick)
			{
				if(jUserInfo.m_byUserGrade == 0)
				{
					m_bMaster = true;
				}
				else if(jUserInfo.m_byUserGrade == 1)
				{
					m_bElder = true;
				}
			}

			if(jUserInfo.m_byUserGrade == 0)
			{
				m_uiMasterNick.text = jUserInfo.m_strNick;
			}
		}

		// Masters get the disband key and extra buttons. Elders get the message and buff buttons.
		// Other members lose the join-request tab.
		string strBtnTitle = "UI0508";		// 길드 탈퇴
		string strEventKey = "withdrawal_guild";
		if(m_bMaster)
		{
			this.m_transBtnChangeUserGrade.gameObject.SetActive(true);
			this.m_transBtnAllSendMsg.gameObject.SetActive(true);
			this.m_transChangeIntro.gameObject.SetActive(true);

			this.m_transBuyBuff.gameObject.SetActive(true);
			this.m_transClearBuff.gameObject.SetActive(true);

			strBtnTitle = "UI0509";			// 길드 해산
			strEventKey = "breakup_guild";
		}
		else if(m_bElder)
		{
			this.m_transBtnAllSendMsg.gameObject.SetActive(true);

			this.m_transBuyBuff.gameObject.SetActive(true);
			this.m_transClearBuff.gameObject.SetActive(true);
		}
		else
		{
			this.m_uiToggleUserList[(int)EUserListTabType.eReqUser].gameObject.SetActive(false);
		}

		m_uiGuildExistBtnTitle.text = Strings.GetSTR(strBtnTitle);
		// The exit button opens a confirm box carrying the guild UID, the action key and the guild
		// name, in that order.
		m_MsgGuildExit.SetEventKey("confirm_msgbox", new string[]{jInfo.m_nGuildUID.ToString(), strEventKey, jInfo.m_strGuildName}, null);
	}

	/// <summary>
	/// Rebuilds the shared member scroll view with one row per entry. It uses the same layout rule
	/// as RefreshGuildList: centre offset from the clip region, one row height apart. The count
	/// suffix is shown only while the member tab is selected. The list passed in replaces the
	/// stored list for its type.
	/// </summary>
	public void RefreshGuildUserList(List<JGuildUserListInfo> listInfo, EListType eType)
	{
		ClearList(eType);
		
		if(listInfo == null) return;
		
		m_eCurListType = eType;

		string strLimitCnt = "(" + listInfo.Count + "/" + JData.Settings.GetGuildUserListMaxCount() + ")";
		m_uiUserCnt.text = Strings.GetSTR("UI0477") + ((m_eCurUserListTabType == EUserListTabType.eUser) ? strLimitCnt : string.Empty);

		switch(eType)
		{
		case EListType.eGuildUser:
		case EListType.eGuildChangeUserGrade:
			m_listUserInfo = listInfo;
			break;
		case EListType.eGuildReqUser:
			m_listReqUserInfo = listInfo;
			break;
		}
		
		m_uiSV_User.SetDragAmount(m_uiSV_User.relativePositionOnReset.x, m_uiSV_User.relativePositionOnReset.y, false);

		float fHeight = 0.0f;
		List<GameObject> listGo = new List<GameObject>();
		for(int i = 0; i < listInfo.Count; i++)
		{
			GameObject goItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("GuildUserListItem"));
			goItem.name = "{index:" + i + "}";

			goItem.transform.parent = m_uiSV_User.transform;
			goItem.AddComponent<UIDragScrollView>().scrollView = m_uiSV_User;

			listGo.Add(goItem);

			GuildUserListItem hUserListItem = goItem.GetComponent<GuildUserListItem>();
			if(hUserListItem)
			{
				hUserListItem.SetData(listInfo[i], eType, m_bMaster, m_bElder);
			}

			m_listUserItem.Add(hUserListItem);

			if(i == 0)
			{
				Transform transBackground = goItem.transform.FindChild("background");
				if(transBackground)
				{
					UISprite uiSprite = transBackground.GetComponent<UISprite>();
					if(uiSprite)
					{
						fHeight = uiSprite.localSize.y;
					}
				}
			}
		}
		
		float fStartX = -15.0f;			// X 옵셋
		float fStartY = (m_uiPanel_User.baseClipRegion.y + (m_uiPanel_User.baseClipRegion.w - fHeight) * 0.5f);			// Y 옵셋
		
		for(int i = 0; i < listGo.Count; i++)
		{
			Transform trans = listGo[i].transform;
			
			Vector3 vecLocalPos = Vector3.zero;
			vecLocalPos.x += fStartX;
			vecLocalPos.y -= (-fStartY + i * fHeight);
			trans.localPosition = vecLocalPos;
		}
	}

	// 길드원 추가
	public void UserAddItem(JGuildUserListInfo jInfo)
	{
		// A new member always brings the view back to the member tab, even from the request tab,
		// so the appended entry is visible.
		m_uiToggleUserList[(int)EUserListTabType.eUser].value = true;
		m_uiToggleUserList[(int)EUserListTabType.eReqUser].value = false;
		m_eCurUserListTabType = EUserListTabType.eUser;

		m_listUserInfo.Add(jInfo);

		RefreshGuildUserList(m_listUserInfo, EListType.eGuildUser);

		if(m_bMaster)
		{
			// Only the master reports the new member count to the achievement.
			JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eGUILD_USER_COUNT, m_listUserInfo.Count);
		}
	}

	/// <summary>
	/// A row is destroyed only when the list type matches the visible tab, because m_listUserItem
	/// holds only the rows on screen. For example, removing a request while the member tab is shown
	/// gives bShown = false: the entry leaves m_listReqUserInfo and the screen stays as it is.
	/// </summary>
	public void RemoveGuildUserItem(int nAccountUID, EListType eType)
	{
		List<JGuildUserListInfo> listInfo = null;
		switch(eType)
		{
		case EListType.eGuildUser:
			listInfo = m_listUserInfo;
			break;
		case EListType.eGuildReqUser:
			listInfo = m_listReqUserInfo;
			break;
		}
		
		int nId = -1;
		bool bShown = (eType == EListType.eGuildReqUser) == (m_eCurUserListTabType == EUserListTabType.eReqUser);
		for(int i = 0; i < listInfo.Count; i++)
		{
			if(listInfo[i].m_nAccountUID == nAccountUID)
			{
				listInfo.RemoveAt(i);
				if(bShown)
				{
					m_listUserItem.RemoveAt(i);
					nId = i;
				}
				break;
			}
		}
		
		if(nId > -1)
		{
			string strName = "{index:" + nId + "}";
			Transform findTrans = m_uiSV_User.transform.FindChild(strName);
			if(findTrans)
			{
				GameObject.Destroy(findTrans.gameObject);
			}
		}
		
		if(bShown)
			RefreshGuildUserList(listInfo, eType);
	}

	/// <summary>
	/// Only the grade value changes; the list is not sorted again here. The rows are redrawn only
	/// when the request tab is not shown.
	/// </summary>
	public void ChangeUserGrade(int nAccountUID, byte byChangeGrade)
	{
		for(int i = 0; i < m_listUserInfo.Count; i++)
		{
			if(m_listUserInfo[i].m_nAccountUID == nAccountUID)
			{
				m_listUserInfo[i].m_byUserGrade = byChangeGrade;
				break;
			}
		}

		if(m_eCurUserListTabType != EUserListTabType.eReqUser)
			RefreshGuildUserList(m_listUserInfo, EListType.eGuildUser);
	}

	/// <summary>
	/// Sorts the list of the current tab by last connect time, smallest value first, and redraws
	/// it. If no tab has been chosen yet (eMax), a null list is passed, which only clears the rows.
	/// </summary>
	public void SortConnectTime()
	{
		List<JGuildUserListInfo> listInfo = null;
		EListType eListType = EListType.eMax;
		switch(m_eCurUserListTabType)
		{
		case EUserListTabType.eUser:
			m_listUserInfo.Sort(delegate(JGuildUserListInfo x, JGuildUserListInfo y) {
				if(x.m_sLastConnectTime < y.m_sLastConnectTime) return -1;
				else if(x.m_sLastConnectTime > y.m_sLastConnectTime) return 1;
				else return 0;
			});

			eListType = EListType.eGuildUser;
			listInfo = m_listUserInfo;
			break;
		case EUserListTabType.eReqUser:
			m_listReqUserInfo.Sort(delegate(JGuildUserListInfo x, JGuildUserListInfo y) {
				if(x.m_sLastConnectTime < y.m_sLastConnectTime) return -1;
				else if(x.m_sLastConnectTime > y.m_sLastConnectTime) return 1;
				else return 0;
			});

			eListType = EListType.eGuildReqUser;
			listInfo = m_listReqUserInfo;
			break;
		}

		RefreshGuildUserList(listInfo, eListType);
	}

	private void ActiveNewIcon(bool bActive)
	{
		m_uiGuildInfoNewIcon.gameObject.SetActive(bActive);
		m_uiReqListNewIcon.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// Focuses the intro input and saves the current text so a rejected edit can be undone.
	/// </summary>
	public void ChangeGuildIntro()
	{
		m_uiIntro.isSelected = true;
		m_strPrevIntro = m_uiIntro.value;
	}
	
	/// <summary>
	/// Text longer than 30 characters, or text the ban filter catches, is reverted with a message.
	/// Otherwise the change request is sent and the input keeps the new text until SetGuildIntro
	/// applies the result.
	/// </summary>
	public void SubmitGuildIntro()
	{
		if(m_uiIntro.value.Length > 30)
		{
			m_uiIntro.value = m_strPrevIntro;
			m_uiIntro.isSelected = false;
			
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0541"));
			return;
		}

		if(Strings.IsBanChat(m_uiIntro.value))
		{
			m_uiIntro.value = m_strPrevIntro;
			m_uiIntro.isSelected = false;
			
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
			return;
		}
		
		JNetClient.Obj.GuildIntroChange_REQ(m_uiIntro.value);
	}

	/// <summary>
	/// Clears the saved intro and the input focus, then shows the given text.
	/// </summary>
	public void SetGuildIntro(string strIntro)
	{
		m_strPrevIntro = string.Empty;
		m_uiIntro.isSelected = false;
		m_uiIntro.value = strIntro;
	}

	public void SetCurGuildPoint(int nPoint)
	{
		m_nCurGuildPoint = nPoint;
		// "N0" adds group separators for the current culture, for example 12345 becomes "12,345
		// pt".
		m_uiGuildPoint.text = nPoint.ToString("N0") + " pt";
	}

	/// <summary>
	/// Reads the buff from the account's guild info, not from the page. A buff counts as present
	/// when it has an ID or remaining time. Its value is the first effect's value as a percent, so
	/// 0.1 becomes 10. The value is wrapped in NGUI colour markup. Without a buff, the "none" text
	/// is shown.
	/// </summary>
	public void RefreshGuildBuffBenefit()
	{
		string strMsg = Strings.GetSTR("UI0762");			// 없음
		if(Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length > 0 || Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime > 0)
		{
			string strBuffID = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;

			float f = 0.0f;
			JDictBuffEffectInfo buffEffeceInfo = JData.GetEffectInfo(strBuffID);
			if(buffEffeceInfo != null)
			{
				f = (float)buffEffeceInfo.listEffectiveness[0].m_fValue * 100.0f;
			}

			string strName = Strings.GetSTR(JData.Guild.GetGuildBuffName(strBuffID));
			string strValue = Strings.GetSTR("UI0769", f.ToString());

			strMsg = "- " + strName + " [ff6600]" + strValue + "[-]";
		}

		m_uiBenefit[1].text = strMsg;
	}

	private void RefreshDonateBtn()
	{
		// The button is disabled once the account has donated.
		bool bDonate = Info.jAccountInfo.m_jGuildInfo.m_bGuildDonate;

		m_MsgDonateBtn.ButtonEnable(!bDonate);
	}

	/// <summary>
	/// Updates the guild total and the account's own weekly and total points, found by nickname.
	/// The member rows are redrawn unless the request tab is shown.
	/// </summary>
	public void ChangeDonateInfo(int nCurWeekPoint, int nCurTotalPoint, int nCurGuildPoint)
	{
		SetCurGuildPoint(nCurGuildPoint);

		for(int i = 0; i < m_listUserInfo.Count; i++)
		{
			if(m_listUserInfo[i].m_strNick == Info.jAccountInfo.m_strNick)
			{
				m_listUserInfo[i].m_nWeekDonatePoint = nCurWeekPoint;
				m_listUserInfo[i].m_nTotDonatePoint = nCurTotalPoint;
				break;
			}
		}

		if(m_eCurUserListTabType != EUserListTabType.eReqUser)
			RefreshGuildUserList(m_listUserInfo, EListType.eGuildUser);
	}
	
	public EInfoTabType GetCurGuildInfoTabType()
	{
		return m_eCurInfoTabType;
	}
	
	public EUserListTabType GetCurGuildUserListTabType()
	{
		return m_eCurUserListTabType;
	}

	public int GetCurGuildPoint()
	{
		return m_nCurGuildPoint;
	}

	/// <summary>
	/// Finds the account's own row by nickname. If there is no match, the ref arguments keep the
	/// values the caller passed in.
	/// </summary>
	public void GetMyDonatePoint(ref int nWeekPoint, ref int nTotalPoint)
	{
		for(int i = 0; i < m_listUserInfo.Count; i++)
		{
			if(m_listUserInfo[i].m_strNick == Info.jAccountInfo.m_strNick)
			{
				nWeekPoint  = m_listUserInfo[i].m_nWeekDonatePoint;
				nTotalPoint = m_listUserInfo[i].m_nTotDonatePoint;
				break;
			}
		}
	}
}
