/*
 * Displays one guild's details and its member list, with a join-request button. Awake caches the
 * widgets under DraggablePanel and InfoPanel. SetGuildInfo fills the name, master, member count
 * and introduction, points the button at "join_guild" with the guild UID, and sets whether the
 * button is enabled from the player's guild state. It then calls RefreshList, which clears the old
 * rows and builds one GuildListItem per member, stacking them down from the top of the panel's
 * clip region.
 */
using UnityEngine;
using JDataDefine;
using System.Collections.Generic;

public class PopupGuildInfo : GUIPage
{
	// uilabel
	private UILabel m_uiGuildName;
	private UILabel m_uiMasterNick;
	private UILabel m_uiCurGuildNum;		// 현재 길드원 수
	private UILabel m_uiIntroduce;			// 소개글

	// frame
	private FrameGuildGrade m_frmGuildGrade;

	// button
	private UIButtonMessage m_uiBtnMsg;

	// list
	private UIScrollView m_uiList;
	private UIPanel m_uiListPanel;

	List<GuildListItem> m_listContent;

	void Awake()
	{
		// list
		Transform draggablePanel = transform.FindChild("DraggablePanel");
		// If a panel is missing, its fields stay null, and later calls that use them will fail.
		if (draggablePanel)
		{
			m_uiList = Any.GetChild<UIScrollView>(draggablePanel, "UIDraggablePanel");
			m_uiList.numMaintainActivate = 5;
			m_uiListPanel = Any.GetChild<UIPanel>(draggablePanel, "UIDraggablePanel");
		}

		Transform infoPanel = transform.FindChild("InfoPanel");
		if (infoPanel)
		{
			Transform titlePanel = infoPanel.FindChild("TitlePanel");
			if (titlePanel)
			{
				m_uiGuildName = Any.GetChild<UILabel>(titlePanel, "GuildName");		// 길드이름

				m_uiMasterNick = Any.GetChild<UILabel>(titlePanel, "MasterNick");	// 길드마스터 닉네임
				m_frmGuildGrade = Any.GetChild<FrameGuildGrade>(titlePanel, "FrameGuildGrade");
			}

			Transform introPanel = infoPanel.FindChild("IntroducePanel");
			if (introPanel)
			{
				m_uiIntroduce = Any.GetChild<UILabel>(introPanel, "Desc");			// 길드소개
			}

			m_uiCurGuildNum = Any.GetChild<UILabel>(infoPanel, "CurNum");			// 현재 길드원 수
		}

		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnJoinReq");

		m_listContent = new List<GuildListItem>();
	}

	public void SetGuildInfo(JClass.JGuildInfo jInfo)
	{
		m_frmGuildGrade.SetData(jInfo.m_byGuildGrade);
		m_uiGuildName.text = jInfo.m_strGuildName;

		foreach (var v in jInfo.m_listGuildUserList)
		{
			// Takes the first member with the master grade; if there is none, the label keeps its
			// previous text.
			if (v.m_byUserGrade == (byte)GuildUserListDefine.EGrade.eMASTER)
			{
				m_uiMasterNick.text = v.m_strNick;
				break;
			}
		}

		// 현재 길드원 수
		m_uiCurGuildNum.text = jInfo.m_listGuildUserList.Count.ToString()
									+ " / " + JData.Settings.GetGuildUserListMaxCount().ToString()
									+ " ";

		// 길드 소개글
		m_uiIntroduce.text = jInfo.m_strGuildIntro;

		// 가입신청 버튼 이벤트 - 해당길드 방문하기
		string[] parameters = new string[1];
		parameters[0] = jInfo.m_nGuildUID.ToString();
		// The guild UID travels as the button's only event parameter.
		m_uiBtnMsg.SetEventKey("join_guild", parameters);

		// 가입버튼 - 길드가입신청을 이미 했거나, 길드가입이 되어있는 경우는 막아놓는다.
		bool bEnable = true;
		// Disabled when the account's guild UID is anything other than −1, or when both
		// join-request-list flags are set.
		if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1 || (Info.bIsGuildJoinReqList && Info.bClickVisitGuildByJoinReqList))
			bEnable = false;
		m_uiBtnMsg.ButtonEnable(bEnable);

		// 유저리스트
		RefreshList(jInfo.m_listGuildUserList);
	}

	void RefreshList(List<JClass.JGuildUserListInfo> listInfo)
    {
		ClearList();

		// A null list still clears the old rows first.
		if (listInfo == null)
			return;

		// 스크롤을 맨 위로 올림 - 이걸 하지 않으면 아래 menuInfo의 BegisPage가 호출되지 않아서 콘텐트들이 안그려짐
		m_uiList.SetDragAmount(m_uiList.relativePositionOnReset.x, m_uiList.relativePositionOnReset.y, false);

		// contents 사이즈 구하기 - 첫 번째 요소의 사이즈를 기준으로
		float fContentsHeight = 0f;

		List<GameObject> listObject = new List<GameObject>();
		for (int i = 0; i < listInfo.Count; ++i)
		{
			GameObject item = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("GuildListItem"));
			// Rows are named "{index:0}", "{index:1}" and so on, in member order.
			item.name = "{index:" + i + "}";
			item.transform.parent = m_uiList.transform;
			// Dragging on a row scrolls the list.
			item.AddComponent<UIDragScrollView>().scrollView = m_uiList;
			listObject.Add(item);

			GuildListItem listComponent = item.GetComponent<GuildListItem>();
			if (listComponent)
				listComponent.SetData(listInfo[i], PageGuild.EListType.eGuildInfo);

			if (i == 0)
			{
				Transform trns = item.transform.FindChild("background");
				if (trns)
				{
					UISprite uiSprite = trns.GetComponent<UISprite>();
					if (uiSprite)
					{
						// Row height comes from the first row's background plus 6 for spacing; if
						// that sprite is missing it stays 0 and every row lands at the same
						// position.
						fContentsHeight = uiSprite.localSize.y + 6f;
					}
				}
			}
		}

		// contents 배치시키기

		float fAdjustX = -17f;
		// baseClipRegion holds the centre in x, y and the size in z, w, so this is the clip's top
		// edge less half a row. With y 0, w 400 and a row of 80, centerY is 160.
		float centerY = m_uiListPanel.baseClipRegion.y + (m_uiListPanel.baseClipRegion.w - fContentsHeight) * 0.5f;
		for (int i = 0; i < listObject.Count; ++i)
		{
			Transform trns = listObject[i].transform;

			Vector3 vPos = Vector3.zero;
			vPos.x += fAdjustX;
			// Sets y to centerY − i × height; with the numbers above, rows sit at 160, 80, 0 and
			// so on.
			vPos.y -= (-centerY + (i * fContentsHeight));
			trns.localPosition = vPos;
		}
	}

	void ClearList()
	{
		if (m_uiList == null)
			return;

		if (m_listContent.Count > 0)
			m_listContent.Clear();

		// Destroy takes effect at the end of the frame, so childCount does not drop during this
		// loop and every old row is visited.
		for (int i = 0; i < m_uiList.transform.childCount; ++i)
		{
			Destroy(m_uiList.transform.GetChild(i).gameObject);
		}
	}
}
