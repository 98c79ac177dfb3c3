/*
 * Shows one of four friend lists as tabs on a Unity page, and forwards server data and user
 * actions to the child group component for the current tab. Awake publishes the page through
 * Info.pgFriendList and caches child transforms and group components by name. OnOpen picks the
 * game tab. SetFriendTabType stores the tab, updates the new icons and calls CallFriendList, which
 * sends a server request or restores the invite inner tab, then shows only the matching group.
 * Results come back through RefreshGameFriendList, which routes them by the tab stored at that
 * moment.
 */
using UnityEngine;
using System.Collections.Generic;
using JNetSys;
using JClass;

public class PageFriendList : GUIPage{
	/// <summary>
	/// eMax means no tab is selected. It is the starting value of m_eCurTabType, and no switch
	/// below has a case for it.
	/// </summary>
	public enum FriendTabType
	{
		eGame,			// 게임 친구목록
		eGameInvite,	// 게임초대 목록
		eRecommend,		// 추천 친구목록
        eRecommender,   // 친구를 추천한 유저로부터의 친구목록
		eMax
	}

	private Transform transGame;
	private GroupFriendGameList grpGame;		// 게임친구 리스트 그룹 (게임 친구목록)

	private Transform transGameInvite;
	private Transform transNewIconInvite;		// 게임초대 뉴! 아이콘
	private Transform transNewIconWaitAccept;	// 수락대기 뉴! 아이콘
	private GroupFriendGameInviteList grpGameInvite;

	private Transform transRecommend;
	private GroupFriendRecommendList grpRecommend;			// 친구 추천 리스트 그룹 (추천 친구목록)

	private Transform transRecommender;
	private GroupFriendRecommenderList grpRecommender;			// 친구를 추천한 유저 리스트 그룹

	/// <summary>
	/// The routing key for every refresh and remove call. It is set only by SetFriendTabType.
	/// </summary>
	private FriendTabType m_eCurTabType = FriendTabType.eMax;


	///////////////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		Info.pgFriendList = this;

		Transform trsFriendList = transform.FindChild( "FriendList" );
		// Without a FriendList child, every cached reference stays null, and the null-guarded
		// methods below then do nothing.
		if( trsFriendList == null )
			return;

		transGame = trsFriendList.FindChild("GroupGame");
		if ((bool)transGame)
			grpGame = transGame.GetComponent<GroupFriendGameList>();

		transGameInvite = trsFriendList.FindChild("GroupGameInvite");
		if ((bool)transGameInvite)
			grpGameInvite = transGameInvite.GetComponent<GroupFriendGameInviteList>();
		Transform trsWaitAccept = transGameInvite.FindChild("ModeWaitAccept");
		if( trsWaitAccept )
			transNewIconWaitAccept = trsWaitAccept.FindChild("Icon");

		// The game-invite new icon is looked up under FriendList's ModeGameInvite child. The
		// wait-accept icon is looked up under GroupGameInvite's ModeWaitAccept child.
		Transform trsIOInvite = trsFriendList.FindChild("ModeGameInvite");
		if( trsIOInvite )
			transNewIconInvite = trsIOInvite.FindChild("Icon");

		transRecommend = trsFriendList.FindChild("GroupRecommend");
		if ((bool)transRecommend)
			grpRecommend = transRecommend.GetComponent<GroupFriendRecommendList>();

		transRecommender = trsFriendList.FindChild("GroupRecommender");
		if ((bool)transRecommender)
			grpRecommender = transRecommender.GetComponent<GroupFriendRecommenderList>();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public override void OnOpen()
	{
		base.OnOpen();

		// Every open resets to the game tab, which sends FriendList_REQ again.
		SetFriendTabType(FriendTabType.eGame);			//< 게임친구 탭부터 조회
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void SetFriendTabType( FriendTabType eType )
	{
		m_eCurTabType = eType;
		// Both new icons follow Info.newReqFriend on every tab change, whichever tab is chosen.
		ActiveNewIcon( Info.newReqFriend );
		CallFriendList();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	private void CallFriendList()
	{
		// Only the invite tab is filled locally. The other tabs ask the server, and the reply
		// later reaches the group through RefreshGameFriendList.
		switch (m_eCurTabType)
		{
		case FriendTabType.eGame:	// 게임 친구목록
			{
				JNetClient.Obj.FriendList_REQ();	//< 서버로부터 정보 요청
			}
			break;
		case FriendTabType.eGameInvite:	// 게임초대 목록
			{
				if (grpGameInvite != null)
				{
					GroupFriendGameInviteList.InviteInsideTabType eCurInsideTabType = grpGameInvite.GetCurInsideTabType();		//< 이전에 확인한 탭 확인

					// An inner tab of eMax means the invite list has not been viewed yet, so it
					// opens on eAccept. Otherwise the last inner tab is shown again.
					if (eCurInsideTabType == GroupFriendGameInviteList.InviteInsideTabType.eMax)
						eCurInsideTabType = GroupFriendGameInviteList.InviteInsideTabType.eAccept;

					grpGameInvite.SetInsideTabType(eCurInsideTabType);
				}
			}
			break;
		case FriendTabType.eRecommend:		// 추천 친구목록
			{
				JNetClient.Obj.FriendListRecommend_REQ();	//< 서버로부터 정보 요청
			}
			break;
		case FriendTabType.eRecommender:	// 친구를 추천한 유저목록
			{
				JNetClient.Obj.RecommendUserList_REQ();	//< 서버로부터 정보 요청
			}
			break;
		}

		// Exactly one group is made visible. If the current tab is eMax, all four are hidden.
		transGame.gameObject.SetActive(m_eCurTabType == FriendTabType.eGame);
		transGameInvite.gameObject.SetActive(m_eCurTabType == FriendTabType.eGameInvite);
		transRecommend.gameObject.SetActive(m_eCurTabType == FriendTabType.eRecommend);
		transRecommender.gameObject.SetActive(m_eCurTabType == FriendTabType.eRecommender);
	}

    ///////////////////////////////////////////////////////////////////////////////////////////////
    public FriendTabType GetCurType()
    {
        return m_eCurTabType;
    }

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void RefreshGameFriendList(List<JFriendInfo> listInfo)
	{
		// All four groups must exist. If any one is missing, nothing is refreshed, even for the
		// current tab.
		if (grpGame == null
			|| grpGameInvite == null
			|| grpRecommend == null
            || grpRecommender == null)
			return;

		// The list goes to whichever tab is current when the reply arrives. For example, a reply
		// to FriendList_REQ that arrives after a switch to eRecommend is passed to
		// RefreshRecommendFriendList.
		switch (m_eCurTabType)
		{
		case FriendTabType.eGame:	// 게임 친구목록
			{
				grpGame.RefreshGameFriendList(listInfo);
			}
			break;
		case FriendTabType.eGameInvite:	// 게임초대 목록
			{
				grpGameInvite.RefreshGameFriendInviteList(listInfo);
			}
			break;
		case FriendTabType.eRecommend:	// 추천 친구목록
			{
				grpRecommend.RefreshRecommendFriendList(listInfo);
			}
			break;
        case FriendTabType.eRecommender:  // 친구를 추천한 유저로부터의 친구목록
            {
                grpRecommender.RefreshRecommenderList(listInfo);
            }
            break;
        default:
            break;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void RemoveItemList(int nFriendUID)
	{
		// grpRecommender is not required here. There is no eRecommender case, so a remove made
		// while that tab is current does nothing.
		if (grpGame == null
			|| grpGameInvite == null
			|| grpRecommend == null)
			return;

		switch (m_eCurTabType)
		{
		case FriendTabType.eGame:	// 게임 친구목록
			{
				grpGame.RemoveGameListItem(nFriendUID);
			}
			break;
		case FriendTabType.eGameInvite:	// 게임초대 목록
			{
				grpGameInvite.RemoveInviteListItem(nFriendUID);
			}
			break;
		case FriendTabType.eRecommend:	// 추천 친구목록
			{
				grpRecommend.RemoveItem(nFriendUID);
			}
			break;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void SortGameList(GroupFriendGameList.FriendSortType eSortType)
	{
		// Sorting applies only to the game friend group, whichever tab is current.
		if (grpGame != null)
			grpGame.SortGameList(eSortType);
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public GroupFriendGameList.FriendSortType GetCurSortType()
	{
		if (grpGame != null)
			return grpGame.GetCurSortType();

		// With no game group, eName is reported as the sort type.
		return GroupFriendGameList.FriendSortType.eName;
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void RefreshSendPointBtn(int nFriendUID, int nRemainTime)
	{
		if (grpGame != null)
		{
			grpGame.RefreshSendPointBtn(nFriendUID, nRemainTime);
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void RefreshSendPointAllBtn()
	{
		if (grpGame != null)
		{
			grpGame.RefreshSendPointAllBtn();
		}
	}

    ///////////////////////////////////////////////////////////////////////////////////////////////
	public int	GetGameFriendCount()
	{
		// With no game group, the count is 0.
		if (grpGame == null)
			return 0;

		return grpGame.GetGameFriendCount();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void SetInsideTabType(GroupFriendGameInviteList.InviteInsideTabType eInsideTabType)
	{
		if (grpGameInvite != null)
		{
			grpGameInvite.SetInsideTabType(eInsideTabType);
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public GroupFriendGameInviteList.InviteInsideTabType GetCurInsideTabType()
	{
		if (grpGameInvite != null)
		{
			return grpGameInvite.GetCurInsideTabType();
		}

		// The eAccept fallback matches the default that CallFriendList uses for an unvisited
		// invite tab.
		return GroupFriendGameInviteList.InviteInsideTabType.eAccept;
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	private void ActiveNewIcon(bool bActive)
	{
		// Only the invite icon is checked for null, and both icons are then switched on or off
		// together.
		if (transNewIconInvite == null)
			return;

		transNewIconInvite.gameObject.SetActive(bActive);
		transNewIconWaitAccept.gameObject.SetActive(bActive);
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	public void ActiveEmptySearchDesc(bool bActive)
	{
		// The empty-search description belongs to the recommend group, so nothing happens if that
		// group is absent.
		if (grpRecommend != null)
		{
			grpRecommend.ActiveEmptySearchDesc(bActive);
		}
	}
}
