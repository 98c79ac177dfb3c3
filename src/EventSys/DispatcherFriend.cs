/*
 * Handles friend-screen events for a popup dispatcher whose default page is the friend list. Awake
 * runs the base class, caches PageFriendList from m_defaultPage and registers each handler, and
 * OnDestroy unregisters the same keys. Tab and sort handlers only change the page view. The point,
 * visit and friend-request handlers parse a user id from cmds[0] and send a server request.
 * EventConfirmMsgBox sits in front of the request handlers and turns a click into a yes/no prompt
 * that fires them.
 */
using UnityEngine;

namespace EventSys
{
	public class DispatcherFriend : DispatcherPopup
	{
		PageFriendList pageFriend;

		protected override void Awake()
		{
			base.Awake();

			_init();
		}
		void _init()
		{
			// Cached once, and the handlers that use the page return early when it is null.
			pageFriend = m_defaultPage.GetComponent<PageFriendList>();

			EventKey.RegisterRunable("select_friend_tab", EventSelectFriendTab);
			EventKey.RegisterRunable("select_game_invite_inside_tab", EventSelectGameInviteInsideTab);
			EventKey.RegisterRunable("sort_list", EventSortList);
			EventKey.RegisterRunable("send_point", EventSendPoint);
			EventKey.RegisterRunable("send_point_all", EventSendPointAll);
			EventKey.RegisterRunable("visit_friend", EventVisitFriend);
			EventKey.RegisterRunable("delete_friend", EventDeleteFriend);
			EventKey.RegisterRunable("request_friend", EventRequestFriend);
			EventKey.RegisterRunable("request_accept_friend", EventRequestAcceptFriend);
			EventKey.RegisterRunable("request_reject_friend", EventRequestRejectFriend);
			EventKey.RegisterRunable("request_cancel_friend", EventRequestCancelFriend);
			EventKey.RegisterRunable("refresh_recommend", EventRefreshRecommend);
			EventKey.RegisterRunable("confirm_msgbox", EventConfirmMsgBox);
			EventKey.RegisterRunable("input_recommender", EventInputRecommender);
		}
		protected override void Start()
		{
			base.Start();
			ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("select_friend_tab");
			EventKey.UnregisterRunable("select_game_invite_inside_tab");
			EventKey.UnregisterRunable("sort_list");
			EventKey.UnregisterRunable("send_point");
			EventKey.UnregisterRunable("send_point_all");
			EventKey.UnregisterRunable("visit_friend");
			EventKey.UnregisterRunable("delete_friend");
			EventKey.UnregisterRunable("request_friend");
			EventKey.UnregisterRunable("request_accept_friend");
			EventKey.UnregisterRunable("request_reject_friend");
			EventKey.UnregisterRunable("request_cancel_friend");
			EventKey.UnregisterRunable("refresh_recommend");
			EventKey.UnregisterRunable("confirm_msgbox");
			EventKey.UnregisterRunable("input_recommender");
		}

		/// <summary>
		/// cmds[2] selects both the prompt text and the key fired when the user agrees, and cmds[1]
		/// is inserted into the text. The whole cmds array is passed on, so the follow-up handler
		/// reads the same cmds[0] user id. An unrecognised cmds[2] leaves both strings empty.
		/// </summary>
		void EventConfirmMsgBox(Transform transUnit, EventKey key)
		{
			//key.cmds[2] this is next function~
			//key.cmds[1]	<< nickname

			string strResource = string.Empty;
			string strNextKey = string.Empty;
			switch (key.cmds[2])
			{
				case "send_point":
					strResource = "UI0337";
					strNextKey = "send_point";
					break;
				case "delete_friend":
					strResource = "UI0332";
					strNextKey = "delete_friend";
					break;
				case "request_friend":
					strResource = "UI0336";
					strNextKey = "request_friend";
					break;
				case "request_accept_friend":
					strResource = "UI0333";
					strNextKey = "request_accept_friend";
					break;
				case "request_reject_friend":
					strResource = "UI0334";
					strNextKey = "request_reject_friend";
					break;
				case "request_cancel_friend":
					strResource = "UI0335";
					strNextKey = "request_cancel_friend";
					break;
			}

			SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR(strResource, key.cmds[1]), strNextKey, key.cmds, (float[])null);
		}

		void EventSelectFriendTab(Transform transUnit, EventKey key)
		{
			if (pageFriend == null)
				return;

			// An unknown tab name falls through as eMax. Selecting the tab that is already showing
			// does nothing.
			PageFriendList.FriendTabType eType = PageFriendList.FriendTabType.eMax;
			switch (key.cmds[0])
			{
				case "game":
					eType = PageFriendList.FriendTabType.eGame;
					break;
				case "game_invite":
					eType = PageFriendList.FriendTabType.eGameInvite;
					break;
				case "recommend":
					eType = PageFriendList.FriendTabType.eRecommend;
					break;
				case "recommender":
					eType = PageFriendList.FriendTabType.eRecommender;
					break;
			}

			if (pageFriend.GetCurType() == eType)
				return;

			pageFriend.SetFriendTabType(eType);
		}
		void EventSelectGameInviteInsideTab(Transform transUnit, EventKey key)
		{
			if (pageFriend == null)
				return;

			GroupFriendGameInviteList.InviteInsideTabType eType = GroupFriendGameInviteList.InviteInsideTabType.eMax;
			switch (key.cmds[0])
			{
				case "accept":
					eType = GroupFriendGameInviteList.InviteInsideTabType.eAccept;
					break;
				case "request":
					eType = GroupFriendGameInviteList.InviteInsideTabType.eRequest;
					break;
			}

			if (pageFriend.GetCurInsideTabType() == eType)
				return;

			pageFriend.SetInsideTabType(eType);
		}
		void EventSortList(Transform transUnit, EventKey key)
		{
			if (pageFriend == null)
				return;

			// Choosing name again is ignored, while connect_time toggles: it sorts ascending
			// first, then descending if ascending is already active. Any other value is passed on
			// as eMax.
			GroupFriendGameList.FriendSortType eSortType = GroupFriendGameList.FriendSortType.eMax;
			switch (key.cmds[0])
			{
				case "name":
					eSortType = GroupFriendGameList.FriendSortType.eName;
					if (pageFriend.GetCurSortType() == eSortType)
						return;
					break;
				case "connect_time":
					eSortType = GroupFriendGameList.FriendSortType.eConnectTime_Ascend;
					if (pageFriend.GetCurSortType() == GroupFriendGameList.FriendSortType.eConnectTime_Ascend)
						eSortType = GroupFriendGameList.FriendSortType.eConnectTime_Descend;
					break;
			}

			pageFriend.SortGameList(eSortType);
		}

		void EventSendPoint(Transform transUnit, EventKey key)
		{
			//최대값 검사
			if (Info.jAccountInfo.m_sFriendPoint + JData.Reward.GeteFixedValueByPostType(JDict.EPostType.eGiftSend) > JData.Statics.m_sFriendPointMax)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_PAY_FRIEND_POINT_MAX"));
				return;
			}

			JNetSys.JNetClient.Obj.FriendPointSend_REQ(int.Parse(key.cmds[0]));
		}
		void EventSendPointAll(Transform transUnit, EventKey key)
		{
			if (pageFriend == null)
				return;

			//최대값 검사
			int nGainFriendPoint = pageFriend.GetGameFriendCount() * JData.Reward.GeteFixedValueByPostType(JDict.EPostType.eGiftSend);
			if (Info.jAccountInfo.m_sFriendPoint + nGainFriendPoint > JData.Statics.m_sFriendPointMax)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_PAY_FRIEND_POINT_MAX"));
				return;
			}

			JNetSys.JNetClient.Obj.FriendPointSendAll_REQ();
		}
		void EventVisitFriend(Transform transUnit, EventKey key)
		{
			// Stores cmds[1] as the visited nickname before sending the visit request. cmds[0]
			// must be numeric or int.Parse throws.
			Info.m_strVisitNick = key.cmds[1];
			JNetSys.JNetClient.Obj.Visit_REQ(int.Parse(key.cmds[0]));
		}
		void EventDeleteFriend(Transform transUnit, EventKey key)
		{
			// Like the other request handlers here, parses cmds[0] with int.Parse, which throws
			// FormatException on a non-numeric id.
			JNetSys.JNetClient.Obj.FriendDel_REQ(int.Parse(key.cmds[0]));
		}
		void EventRequestFriend(Transform transUnit, EventKey key)
		{
			JNetSys.JNetClient.Obj.FriendReq_REQ(int.Parse(key.cmds[0]));
		}
		void EventRequestAcceptFriend(Transform transUnit, EventKey key)
		{
			JNetSys.JNetClient.Obj.FriendReqAccept_REQ(int.Parse(key.cmds[0]));
		}
		void EventRequestRejectFriend(Transform transUnit, EventKey key)
		{
			JNetSys.JNetClient.Obj.FriendReqReject_REQ(int.Parse(key.cmds[0]));
		}
		void EventRequestCancelFriend(Transform transUnit, EventKey key)
		{
			JNetSys.JNetClient.Obj.FriendReqDel_REQ(int.Parse(key.cmds[0]));
		}
		void EventRefreshRecommend(Transform transUnit, EventKey key)
		{
			JNetSys.JNetClient.Obj.FriendListRecommend_REQ();
		}

		void EventInputRecommender(Transform transUnit, EventKey key)
		{
			// Closes the input popup first, so any error box below opens on its own.
			SceneSys.JPage.obj.ClosePopup();

			string strRecommender = string.Empty;
			if (Info.puRecommendUser != null)
				strRecommender = Info.puRecommendUser.recommenderNick;
			else
				Debug.LogError("Invalid page. Cannot found RecommendUser UI!");

			// A nickname must be 1 to 8 characters long. If the recommend page was missing, the
			// empty string fails here and the UI0394 message is shown.
			if (strRecommender.Length == 0 || strRecommender.Length > 8)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0394"));
				return;
			}

			JNetSys.JNetClient.Obj.RecommendUser_REQ(strRecommender);
		}
	}
}
