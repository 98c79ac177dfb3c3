/*
 * Fills one row of a guild list, showing either a guild (search or recommend lists) or a guild
 * member (eGuildInfo). Each SetData overload stores one info object and calls RefreshData, which
 * for eGuildInfo reads only the member info and otherwise only the guild info, so the list type
 * must match the overload used. The row's buttons get event keys and arguments that handlers
 * elsewhere act on.
 */
using UnityEngine;
using JClass;
using JDict;

public class GuildListItem : Frame 
{
	private UILabel m_uiTitle = null;
	private UILabel m_uiMasterNick = null;
	private UITexture m_uiFace = null;
	private UITexture m_uiUserGradeIcon = null;
	private UISprite m_uiAttribute = null;
	private FrameGuildGrade m_frmGuildGrade = null;

	private UIButtonMessage m_uiBtnMsgJoin = null;
	private UIButtonMessage m_uiBtnMsgCancel = null;
	private UIButtonMessage m_uiBtnMsgInfo = null;
	
	private Transform m_transBtnJoin = null;
	private Transform m_transBtnCancel = null;
	
	private JGuildListInfo m_jGuildListInfo = null;
	private JGuildUserListInfo m_jGuildUserListInfo = null;
	
	private PageGuild m_pageGuild = null;
	
	void Awake()
	{
		m_uiTitle = Any.GetChild<UILabel>(transform, "Title");
		m_uiMasterNick = Any.GetChild<UILabel>(transform, "MasterName");
		m_uiFace = Any.GetChild<UITexture>(transform, "Face");
		m_uiUserGradeIcon = Any.GetChild<UITexture>(transform, "UserGradeIcon");
		m_uiAttribute = Any.GetChild<UISprite>(transform, "Attribute");
		m_uiBtnMsgJoin = Any.GetChild<UIButtonMessage>(transform, "BtnJoin");
		m_uiBtnMsgCancel = Any.GetChild<UIButtonMessage>(transform, "BtnCancel");
		m_uiBtnMsgInfo = Any.GetChild<UIButtonMessage>(transform, "BtnInfo");
		m_frmGuildGrade = Any.GetChild<FrameGuildGrade>(transform, "FrameGuildGrade");
		
		m_transBtnJoin = transform.FindChild("BtnJoin");
		m_transBtnCancel = transform.FindChild("BtnCancel");
		
		// RefreshBtn reads m_bMyGuildExist from this page, so Info.pgGuild must be set before rows
		// are created.
		if(Info.pgGuild != null)
		{
			m_pageGuild = Info.pgGuild;
		}
	}

	
	/// <summary>
	/// The row's own UIDragScrollView must already point at its scroll view; that view is copied
	/// onto the three buttons so a drag starting on a button still scrolls the list.
	/// </summary>
	public override void Start()
	{
		UIScrollView uiScrollView = GetComponent<UIDragScrollView>().scrollView;
		
		m_uiBtnMsgJoin.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		m_uiBtnMsgCancel.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		m_uiBtnMsgInfo.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;		
	}
	
	public void SetData(JGuildListInfo jInfo, PageGuild.EListType eType)
	{
		m_jGuildListInfo = jInfo;
		RefreshData(eType);
	}
	
	
	public void SetData(JGuildUserListInfo jInfo, PageGuild.EListType eType)
	{
		m_jGuildUserListInfo = jInfo;		
		RefreshData(eType);
	}
	
	private void RefreshData(PageGuild.EListType eType)
	{
		RefreshBtn(eType);
		
		string[] arrKeys = null;

		
		if(eType == PageGuild.EListType.eGuildInfo)
		{
			// Grade 1 gets the elder icon below; any grade above 1 hides the icon.
			if(m_jGuildUserListInfo.m_byUserGrade > 1)
			{
				m_uiUserGradeIcon.gameObject.SetActive(false);
			}
			m_frmGuildGrade.gameObject.SetActive(false);
			m_uiFace.gameObject.SetActive(true);
			m_uiAttribute.gameObject.SetActive(true);
			m_uiTitle.text = Strings.GetSTR("UI0269") + " " + JData.Settings.GetAccountLv(m_jGuildUserListInfo.m_nAccountExp);
			m_uiMasterNick.text = m_jGuildUserListInfo.m_strNick;
			
    		JDictUnitInfo jInfo = JData.Unit.GetUnitInfo(m_jGuildUserListInfo.m_sLeaderUnitID);
			if (jInfo != null)
			{
				m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				m_uiFace.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(jInfo.m_strIcon);
				m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jInfo.m_strIcon);
				
				// The attribute sprite name is "Base" plus the attribute's initial in upper case.
				string text = string.Empty + Stat.colInitial[(int)jInfo.m_eAttribute];
				m_uiAttribute.spriteName = "Base" + text.ToUpper();
			}
			
			if(m_jGuildUserListInfo.m_byUserGrade == 1)
			{
				m_uiUserGradeIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				m_uiUserGradeIcon.material.mainTexture = ContainerSys.UITexContainer.single.GetTex("Icon_Guild_Elder");
				m_uiUserGradeIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex("Icon_Guild_Elder");
			}
			
			// Shifts are relative to the current positions, so each refresh in this mode moves
			// title, icon and nickname another 20 units left.
			Vector3 localPos = m_uiTitle.transform.localPosition;
			localPos.x -= 20f;
			m_uiTitle.transform.localPosition = localPos;
			
			localPos = m_uiUserGradeIcon.transform.localPosition;
			localPos.x -= 20f;
			m_uiUserGradeIcon.transform.localPosition = localPos;
			
			localPos = m_uiMasterNick.transform.localPosition;
			localPos.x -= 20f;
			m_uiMasterNick.transform.localPosition = localPos;
			
			// The visit_user handler receives the account UID and the nickname.
			arrKeys = new string[2];
			arrKeys[0] = m_jGuildUserListInfo.m_nAccountUID.ToString();
			arrKeys[1] = m_jGuildUserListInfo.m_strNick;
			
			m_uiBtnMsgInfo.SetEventKey("visit_user", arrKeys);
		}
		else
		{
			m_frmGuildGrade.gameObject.SetActive(true);
			m_uiFace.gameObject.SetActive(false);
			m_uiAttribute.gameObject.SetActive(false);
			m_uiTitle.text = m_jGuildListInfo.m_strGuildName;
			m_uiMasterNick.text = m_jGuildListInfo.m_strGuildMasterNick;
			m_frmGuildGrade.SetData(m_jGuildListInfo.m_byGuildGrade);
			
			// Join and cancel both open a confirmation box with guild UID, action name and guild
			// name; the info button passes the guild UID and the list type as a byte.
			arrKeys = new string[3];
			
			arrKeys[0] = m_jGuildListInfo.m_nGuildUID.ToString();
			arrKeys[1] = "join_guild";
			arrKeys[2] = m_jGuildListInfo.m_strGuildName;
			
			m_uiBtnMsgJoin.SetEventKey("confirm_msgbox", arrKeys);

			arrKeys = new string[3];
			
			arrKeys[0] = m_jGuildListInfo.m_nGuildUID.ToString();
			arrKeys[1] = "cancel_guild";
			arrKeys[2] = m_jGuildListInfo.m_strGuildName;
			
			m_uiBtnMsgCancel.SetEventKey("confirm_msgbox", arrKeys);
			
			arrKeys = new string[2];
			
			arrKeys[0] = m_jGuildListInfo.m_nGuildUID.ToString();
			arrKeys[1] = ((byte)eType).ToString();
			
			m_uiBtnMsgInfo.SetEventKey("visit_guild", arrKeys);
		}


	}
	
	/// <summary>
	/// Member rows and players already in a guild get neither button; search rows show cancel,
	/// recommend rows show join, and any other list type leaves both as they were.
	/// </summary>
	private void RefreshBtn(PageGuild.EListType eType)
	{
		if(eType == PageGuild.EListType.eGuildInfo ||
			m_pageGuild.m_bMyGuildExist)
		{
			m_transBtnJoin.gameObject.SetActive(false);
			m_transBtnCancel.gameObject.SetActive(false);
		}
		else if(eType == PageGuild.EListType.eGuildSearch)
		{
			m_transBtnJoin.gameObject.SetActive(false);
			m_transBtnCancel.gameObject.SetActive(true);
			
		}
		else if(eType == PageGuild.EListType.eGuildRecommend)
		{
			m_transBtnJoin.gameObject.SetActive(true);
			m_transBtnCancel.gameObject.SetActive(false);
			
		}
	}

}
