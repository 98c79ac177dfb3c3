/*
 * Requests from the game's pages become JEvents that PushSendEvt puts into m_queWait. Loop swaps
 * that queue into m_queProcess and hands each event to SendEvt, which frames and encrypts it and
 * then parses the answer's header into a JEvent for m_queReceiveEvt. When sending fails, Loop
 * queues a failure event under the matching answer ID instead and raises m_bLostConnection.
 * Dispatch takes one answer per call and passes it to OnError or to the handler that
 * InitializeJEvtMapper mapped to its ID. The handlers copy the results into Info's account data,
 * fill the open pages and open popups or scenes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

using JDict;
using JEvtSys;
using JClass;

namespace JNetSys
{
	/// <summary>
	/// The game's client of the game server: one request at a time, each on its own connection
	/// (connect, send, receive the answer, close) on the network thread; answers run on the main thread in Dispatch().
	/// </summary>
	public class JNetClient : UtilSys.JEvtMapper
	{
		//Thread
		protected Thread m_thLoop;
		/// <summary>
		/// A new socket is made for each request by Connect, and SocketClose sets this back to
		/// null.
		/// </summary>
		protected Socket m_socClient;
		/// <summary>
		/// Written by OnConnectResult on the connect callback's thread and read by Connect after
		/// m_evtConnect is set; SocketClose and a timeout set it back to false.
		/// </summary>
		protected bool m_bConnect;

		/// <summary>
		/// Filled by PushSendEvt from any thread; every access goes through m_lockObject.
		/// </summary>
		protected Queue<JEvent> m_queWait = new Queue<JEvent>();
		/// <summary>
		/// Only the network thread reads this queue; Loop swaps it with m_queWait, so the lock is
		/// held only for the swap and never during network I/O.
		/// </summary>
		protected Queue<JEvent> m_queProcess = new Queue<JEvent>();
		protected object m_lockObject = new object();
		/// <summary>
		/// Answers waiting for Dispatch. The queue object itself serves as the lock, and the same
		/// lock covers m_listAchRecv.
		/// </summary>
		protected Queue<JEvent> m_queReceiveEvt = new Queue<JEvent>();
		/// <summary>
		/// The achievement pairs that come in each answer's header; Dispatch moves them into
		/// Info.m_listAchComList.
		/// </summary>
		protected List<KeyValuePair<short, byte>> m_listAchRecv = new List<KeyValuePair<short, byte>>();

		/// <summary>
		/// Shutdown clears it to end Loop and to stop the retries in Connect.
		/// </summary>
		protected bool m_bLoopRun = true;
		protected volatile bool m_bLostConnection = false;	// the server closed the connection or cannot be reached

		// Account (-1 until logged in)
		public int m_nAccountUID = -1;
		/// <summary>
		/// Taken from the login answer and written into every packet header after the account UID;
		/// 0 before login.
		/// </summary>
		protected short m_sAuthCode;

		/// <summary>
		/// Set by OnConnectResult so that Connect knows the connect attempt has finished, whether
		/// it succeeded or failed.
		/// </summary>
		protected AutoResetEvent m_evtConnect = new AutoResetEvent(false);
		/// <summary>
		/// Created by the first read of Obj.
		/// </summary>
		private static JNetClient m_jInstance = null;

		// Answers kept for the pages that ask for them later
		protected List<JPostList> m_listPostList = new List<JPostList>();
		/// <summary>
		/// The friend requests sent to this account. Each FriendListReqToMe answer replaces the
		/// list, and accepting or rejecting one removes that account from it.
		/// </summary>
		protected List<JFriendInfo> m_listReqToMeInfo = new List<JFriendInfo>();

		private JNetClient()
		{
			// The thread starts in the constructor, so the first read of Obj also starts the loop
			// that sends queued requests.
			m_thLoop = new Thread(Loop);
			m_thLoop.Name = "JNetClient";
			// A background thread does not keep the process alive when the game exits.
			m_thLoop.IsBackground = true;
			m_thLoop.Start();
		}

		public static JNetClient Obj
		{
			get
			{
				if (m_jInstance == null)
					m_jInstance = new JNetClient();

				return m_jInstance;
			}
		}

		/// <summary>
		/// Maps each answer ID to its handler for GetEvtHandler in Dispatch. Several IDs share one
		/// handler, which then tells them apart by jEvt.m_eEventID: OnFriendList_ACK,
		/// OnFriendRemove_ACK, OnPostListReceipt_ACK and OnGuildLeave_ACK all do this. An answer ID
		/// missing from this table is logged by Dispatch and dropped.
		/// </summary>
		protected override void InitializeJEvtMapper()
		{
			// Account
			m_jevtMapper.Add((int)EEventID.eAccountLogin_ACK, OnAccountLogin_ACK);
			m_jevtMapper.Add((int)EEventID.eDeviceConfirm_ACK, OnDeviceConfirm_ACK);
			m_jevtMapper.Add((int)EEventID.eAccountNickCreate_ACK, OnAccountNickCreate_ACK);
			m_jevtMapper.Add((int)EEventID.eWeldatoAccountCreate_ACK, OnWeldatoAccountCreate_ACK);
			m_jevtMapper.Add((int)EEventID.eWeldatoPasswordFind_ACK, OnWeldatoPasswordFind_ACK);
			m_jevtMapper.Add((int)EEventID.eAccountUnregister_ACK, OnAccountUnregister_ACK);
			m_jevtMapper.Add((int)EEventID.eChangeUserOption_ACK, OnChangeUserOption_ACK);
			m_jevtMapper.Add((int)EEventID.eReviewReward_ACK, OnReviewReward_ACK);
			m_jevtMapper.Add((int)EEventID.eDynamicDataUpdate_ACK, OnDynamicDataUpdate_ACK);
			m_jevtMapper.Add((int)EEventID.eHomeNewCheck_ACK, OnHomeNewCheck_ACK);
			m_jevtMapper.Add((int)EEventID.eTutoUpdate_ACK, OnTutoUpdate_ACK);
			m_jevtMapper.Add((int)EEventID.eStoryUpdate_ACK, OnStoryUpdate_ACK);
			m_jevtMapper.Add((int)EEventID.eRecommendUser_ACK, OnRecommendUser_ACK);
			m_jevtMapper.Add((int)EEventID.eRecommendUserList_ACK, OnRecommendUserList_ACK);

			// PVE
			m_jevtMapper.Add((int)EEventID.ePVEStart_ACK, OnPVEStart_ACK);
			m_jevtMapper.Add((int)EEventID.ePVEFinish_ACK, OnPVEFinish_ACK);
			m_jevtMapper.Add((int)EEventID.eColleagueList_ACK, OnColleagueList_ACK);

			// Party
			m_jevtMapper.Add((int)EEventID.eUnitDequeInsert_ACK, OnUnitDequeInsert_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitDequeDelete_ACK, OnUnitDequeDelete_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitAllDequeDelete_ACK, OnUnitAllDequeDelete_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitDequeLeaderUpdate_ACK, OnUnitDequeLeaderUpdate_ACK);

			// Unit
			m_jevtMapper.Add((int)EEventID.eUnitRandomBuy_ACK, OnUnitRandomBuy_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitRandomBuyTen_ACK, OnUnitRandomBuyTen_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitGainExp_ACK, OnUnitGainExp_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitEvolution_ACK, OnUnitEvolution_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitOverLimit_ACK, OnUnitOverLimit_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitUpgrade_ACK, OnUnitUpgrade_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitSell_ACK, OnUnitSell_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitSellByGrade_ACK, OnUnitSellByGrade_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitSlotExtend_ACK, OnUnitSlotExtend_ACK);
			m_jevtMapper.Add((int)EEventID.eRepresentUnitUpdate_ACK, OnRepresentUnitUpdate_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitReincarnation_ACK, OnUnitReincarnation_ACK);
			m_jevtMapper.Add((int)EEventID.eUnitDecompose_ACK, OnUnitDecompose_ACK);

			// Item
			m_jevtMapper.Add((int)EEventID.eItemRandomBuy_ACK, OnItemRandomBuy_ACK);
			m_jevtMapper.Add((int)EEventID.eItemRandomBuyTen_ACK, OnItemRandomBuyTen_ACK);
			m_jevtMapper.Add((int)EEventID.eItemUpgrade_ACK, OnItemUpgrade_ACK);
			m_jevtMapper.Add((int)EEventID.eItemOverLimit_ACK, OnItemOverLimit_ACK);
			m_jevtMapper.Add((int)EEventID.eItemEvolution_ACK, OnItemEvolution_ACK);
			m_jevtMapper.Add((int)EEventID.eItemSell_ACK, OnItemSell_ACK);
			m_jevtMapper.Add((int)EEventID.eItemSellByGrade_ACK, OnItemSellByGrade_ACK);
			m_jevtMapper.Add((int)EEventID.eItemSlotExtend_ACK, OnItemSlotExtend_ACK);
			m_jevtMapper.Add((int)EEventID.eItemDecompose_ACK, OnItemDecompose_ACK);

			// Equip
			m_jevtMapper.Add((int)EEventID.eItemEquipInsert_ACK, OnItemEquipInsert_ACK);
			m_jevtMapper.Add((int)EEventID.eItemEquipDelete_ACK, OnItemEquipDelete_ACK);

			// Boss
			m_jevtMapper.Add((int)EEventID.eBossGetList_ACK, OnBossGetList_ACK);
			m_jevtMapper.Add((int)EEventID.eBossSummon_ACK, OnBossSummon_ACK);
			m_jevtMapper.Add((int)EEventID.eBossStart_ACK, OnBossStart_ACK);
			m_jevtMapper.Add((int)EEventID.eBossDamageUpdate_ACK, OnBossDamageUpdate_ACK);
			m_jevtMapper.Add((int)EEventID.eBossRank_ACK, OnBossRank_ACK);
			m_jevtMapper.Add((int)EEventID.eBossListRenew_ACK, OnBossListRenew_ACK);
			m_jevtMapper.Add((int)EEventID.eBossGetReward_ACK, OnBossGetReward_ACK);

			// Achieve
			m_jevtMapper.Add((int)EEventID.eAchieveList_ACK, OnAchieveList_ACK);
			m_jevtMapper.Add((int)EEventID.eAchieveGetReward_ACK, OnAchieveGetReward_ACK);

			// PVP
			m_jevtMapper.Add((int)EEventID.ePVPCheckLastPoint_ACK, OnPVPCheckLastPoint_ACK);
			m_jevtMapper.Add((int)EEventID.ePVPReady_ACK, OnPVPReady_ACK);
			m_jevtMapper.Add((int)EEventID.ePVPStart_ACK, OnPVPStart_ACK);
			m_jevtMapper.Add((int)EEventID.ePVPFinish_ACK, OnPVPFinish_ACK);

			// Shop
			m_jevtMapper.Add((int)EEventID.eCubicChargeStart_ACK, OnCubicChargeStart_ACK);
			m_jevtMapper.Add((int)EEventID.eCubicChargeFinish_ACK, OnCubicChargeFinish_ACK);
			m_jevtMapper.Add((int)EEventID.eDailyCubicPackageBuyStart_ACK, OnDailyCubicPackageBuyStart_ACK);
			m_jevtMapper.Add((int)EEventID.eDailyCubicPackageBuyFinish_ACK, OnDailyCubicPackageBuyFinish_ACK);
			m_jevtMapper.Add((int)EEventID.eDailyCubicReceipt_ACK, OnDailyCubicReceipt_ACK);
			m_jevtMapper.Add((int)EEventID.eGoldCharge_ACK, OnGoldCharge_ACK);
			m_jevtMapper.Add((int)EEventID.eCompassCharge_ACK, OnCompassCharge_ACK);
			m_jevtMapper.Add((int)EEventID.eFastBattleCharge_ACK, OnFastBattleCharge_ACK);
			m_jevtMapper.Add((int)EEventID.eShopCostumeBuy_ACK, OnShopCostumeBuy_ACK);
			m_jevtMapper.Add((int)EEventID.eCostumeChange_ACK, OnCostumeChange_ACK);
			m_jevtMapper.Add((int)EEventID.eSpeakerItemBuy_ACK, OnSpeakerItemBuy_ACK);
			m_jevtMapper.Add((int)EEventID.eSpeakerItemUse_ACK, OnSpeakerItemUse_ACK);

			// Friend
			m_jevtMapper.Add((int)EEventID.eFriendList_ACK, OnFriendList_ACK);
			// The recommend list and the list of requests sent use the friend-list handler;
			// OnFriendList_ACK updates different UID lists for each of the three IDs.
			m_jevtMapper.Add((int)EEventID.eFriendListRecommend_ACK, OnFriendList_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendListReqToMe_ACK, OnFriendListReqToMe_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendListReqByMe_ACK, OnFriendList_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendNickSearch_ACK, OnFriendNickSearch_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendReq_ACK, OnFriendReq_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendReqAccept_ACK, OnFriendReqAccept_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendReqDel_ACK, OnFriendRemove_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendReqReject_ACK, OnFriendRemove_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendDel_ACK, OnFriendRemove_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendPointSend_ACK, OnFriendPointSend_ACK);
			m_jevtMapper.Add((int)EEventID.eFriendPointSendAll_ACK, OnFriendPointSendAll_ACK);
			m_jevtMapper.Add((int)EEventID.eVisit_ACK, OnVisit_ACK);

			// Post
			m_jevtMapper.Add((int)EEventID.ePostList_ACK, OnPostList_ACK);
			m_jevtMapper.Add((int)EEventID.ePostListReceipt_ACK, OnPostListReceipt_ACK);
			m_jevtMapper.Add((int)EEventID.ePostListReceiptAll_ACK, OnPostListReceipt_ACK);
			m_jevtMapper.Add((int)EEventID.ePostCouponPay_ACK, OnPostCouponPay_ACK);

			// DIM
			m_jevtMapper.Add((int)EEventID.eDIMList_ACK, OnDIMList_ACK);
			m_jevtMapper.Add((int)EEventID.eDIMStart_ACK, OnDIMStart_ACK);
			m_jevtMapper.Add((int)EEventID.eDIMFinish_ACK, OnDIMFinish_ACK);

			// Tower
			m_jevtMapper.Add((int)EEventID.eTowerStart_ACK, OnTowerStart_ACK);
			m_jevtMapper.Add((int)EEventID.eTowerFinish_ACK, OnTowerFinish_ACK);

			// Guild
			m_jevtMapper.Add((int)EEventID.eGuildCreate_ACK, OnGuildCreate_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildList_ACK, OnGuildList_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildJoinReq_ACK, OnGuildJoinReq_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildJoinReqCancel_ACK, OnGuildJoinReqCancel_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildReqAccept_ACK, OnGuildReqAccept_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildReqReject_ACK, OnGuildReqReject_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildUserKick_ACK, OnGuildUserKick_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildInfo_ACK, OnGuildInfo_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildIntroChange_ACK, OnGuildIntroChange_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildSearch_ACK, OnGuildSearch_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildUserGradeChange_ACK, OnGuildUserGradeChange_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildAllMessage_ACK, OnGuildAllMessage_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildWithdrawal_ACK, OnGuildLeave_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildBreakup_ACK, OnGuildLeave_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildDonatePointBuy_ACK, OnGuildDonatePointBuy_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildBuffBuy_ACK, OnGuildBuffBuy_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildBuffClear_ACK, OnGuildBuffClear_ACK);

			// Guild raid
			m_jevtMapper.Add((int)EEventID.eGuildRaidGetList_ACK, OnGuildRaidGetList_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildRaidStart_ACK, OnGuildRaidStart_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildRaidFinish_ACK, OnGuildRaidFinish_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildRaidRankGetAll_ACK, OnGuildRaidRankGetAll_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildRaidLastRankGetAll_ACK, OnGuildRaidLastRankGetAll_ACK);
			m_jevtMapper.Add((int)EEventID.eGuildRaidUserRankGetAll_ACK, OnGuildRaidUserRankGetAll_ACK);

			// World boss
			m_jevtMapper.Add((int)EEventID.eWorldBossList_ACK, OnWorldBossList_ACK);
			m_jevtMapper.Add((int)EEventID.eWorldBossRankList_ACK, OnWorldBossRankList_ACK);
			// The last season's ranking fills the same rank list as the current one; the handler
			// does not look at the ID.
			m_jevtMapper.Add((int)EEventID.eWorldBossLastRankList_ACK, OnWorldBossRankList_ACK);
			m_jevtMapper.Add((int)EEventID.eWorldBossStart_ACK, OnWorldBossStart_ACK);
			m_jevtMapper.Add((int)EEventID.eWorldBossFinish_ACK, OnWorldBossFinish_ACK);
		}

		//////////////////////////////////////////////////////////////////////////
		//  REQ
		//////////////////////////////////////////////////////////////////////////
		#region REQ
		// Account
		public void AccountLogin_REQ(string strID, string strPassword, string strPushID, byte bySocialType)
		{
			// Kept so that OnAccountLogin_ACK can save them for the next login once the server has
			// accepted them.
			m_strLoginID = strID;
			m_strLoginPass = strPassword;

			JEvent evtSend = new JEvent(EEventID.eAccountLogin_REQ);
			// Each Put appends to the event's buffer, so the fields go out in exactly this order
			// and the server reads them in the same order.
			evtSend.Write().Put(strID).Put(strPassword).Put(strPushID).Put(bySocialType)
				.Put(Info.GetMyPushID()).Put(Info.GetDeviceID()).Put(Info.GetCountryCode())
				.Put(JBillingMgr.Obj.m_strPlatformID).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			// Only queues the request; the answer comes later, through Dispatch, to
			// OnAccountLogin_ACK or, when refused, to OnError.
			PushSendEvt(evtSend);
		}
		public void DeviceConfirm_REQ()
		{
			JEvent evtSend = new JEvent(EEventID.eDeviceConfirm_REQ);
			// The device ID is sent once; the answer sets the reported_device_id flag in
			// PlayerPrefs.
			evtSend.Write().Put(Info.GetDeviceID()).Put(JBillingMgr.Obj.m_strPlatformID);
			PushSendEvt(evtSend);
		}
		public void AccountNickCreate_REQ(string strNick)
		{
			JEvent evtSend = new JEvent(EEventID.eAccountNickCreate_REQ);
			evtSend.Write().Put(strNick);
			PushSendEvt(evtSend);
		}
		public void WeldatoAccountCreate_REQ(string strMail, string strPass)
		{
			JEvent evtSend = new JEvent(EEventID.eWeldatoAccountCreate_REQ);
			evtSend.Write().Put(strMail).Put(strPass);
			PushSendEvt(evtSend);
		}
		public void WeldatoPasswordFind_REQ(string strMail)
		{
			JEvent evtSend = new JEvent(EEventID.eWeldatoPasswordFind_REQ);
			evtSend.Write().Put(strMail);
			PushSendEvt(evtSend);
		}
		public void AccountUnregister_REQ()
		{
			// An event with no body sends only the header that Send adds: event ID, account UID
			// and auth code.
			PushSendEvt(new JEvent(EEventID.eAccountUnregister_REQ));
		}
		public void ChangeUserOption_REQ(bool bPushMsg)
		{
			JEvent evtSend = new JEvent(EEventID.eChangeUserOption_REQ);
			evtSend.Write().Put(bPushMsg);
			PushSendEvt(evtSend);
		}
		public void ReviewReward_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eReviewReward_REQ));
		}
		public void DynamicDataUpdate_REQ()
		{
			JEvent evtSend = new JEvent(EEventID.eDynamicDataUpdate_REQ);
			// Carries the same login-system cookie that the login request and the battle-finish
			// requests add.
			evtSend.Write().Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}
		public void TutoUpdate_REQ(int nTutoHistory)
		{
			JEvent evtSend = new JEvent(EEventID.eTutoUpdate_REQ);
			evtSend.Write().Put(nTutoHistory);
			PushSendEvt(evtSend);
		}
		public void StoryUpdate_REQ(int nStoryHistory)
		{
			JEvent evtSend = new JEvent(EEventID.eStoryUpdate_REQ);
			evtSend.Write().Put(nStoryHistory);
			PushSendEvt(evtSend);
		}
		public void HomeNewCheck_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eHomeNewCheck_REQ));
		}
		public void RecommendUser_REQ(string strNick)
		{
			JEvent evtSend = new JEvent(EEventID.eRecommendUser_REQ);
			evtSend.Write().Put(strNick);
			PushSendEvt(evtSend);
		}
		public void RecommendUserList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eRecommendUserList_REQ));
		}

		// PVE
		public void PVEStart_REQ(short sDungeonID, byte byDunLv, int nFriendAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.ePVEStart_REQ);
			// nFriendAccountUID is the friend chosen to fight alongside; OnPVEStart_ACK stores the
			// colleague unit from the answer and opens the battle.
			evtSend.Write().Put(sDungeonID).Put(byDunLv).Put(nFriendAccountUID);
			PushSendEvt(evtSend);
		}
		public void PVEFinish_REQ(short sDungeonID, bool bClear, byte byDunLv)
		{
			JEvent evtSend = new JEvent(EEventID.ePVEFinish_REQ);
			// The clear flag and the difficulty go with the dungeon ID; a cleared run's answer
			// carries the rewards and the new dungeon progress.
			evtSend.Write().Put(sDungeonID).Put(bClear).Put(byDunLv).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}
		public void ColleagueList_REQ(byte byColleType)
		{
			JEvent evtSend = new JEvent(EEventID.eColleagueList_REQ);
			evtSend.Write().Put(byColleType);
			PushSendEvt(evtSend);
		}

		// Party
		public void UnitDequeInsert_REQ(long nUnitUID, byte byPartyIdx, byte byUnitPosition)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitDequeInsert_REQ);
			// byUnitPosition is the place in the party; the answer can also name a unit it
			// displaced, with that unit's new position.
			evtSend.Write().Put(nUnitUID).Put(byPartyIdx).Put(byUnitPosition);
			PushSendEvt(evtSend);
		}
		public void UnitDequeDelete_REQ(long nUnitUID, byte byPartyIdx)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitDequeDelete_REQ);
			evtSend.Write().Put(nUnitUID).Put(byPartyIdx);
			PushSendEvt(evtSend);
		}
		public void UnitAllDequeDelete_REQ(long nUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitAllDequeDelete_REQ);
			evtSend.Write().Put(nUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitDequeLeaderUpdate_REQ(long nUnitUID, byte byPartyIdx)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitDequeLeaderUpdate_REQ);
			evtSend.Write().Put(nUnitUID).Put(byPartyIdx);
			PushSendEvt(evtSend);
		}

		// Unit
		public void UnitRandomBuy_REQ(string strBoxMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitRandomBuy_REQ);
			evtSend.Write().Put(strBoxMarketID);
			PushSendEvt(evtSend);
		}
		public void UnitRandomBuyTen_REQ(string strBoxMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitRandomBuyTen_REQ);
			evtSend.Write().Put(strBoxMarketID);
			PushSendEvt(evtSend);
		}
		public void UnitGainExp_REQ(long nGainUnitUID, List<long> listConsumeUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitGainExp_REQ);
			// The whole list of material UIDs is written as one field; OnUnitGainExp_ACK removes
			// the UIDs that the answer sends back.
			evtSend.Write().Put(nGainUnitUID).Put(listConsumeUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitEvolution_REQ(long nLeftUnitUID, long nRightUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitEvolution_REQ);
			// The two material units; the answer removes both of them and adds the new unit.
			evtSend.Write().Put(nLeftUnitUID).Put(nRightUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitOverLimit_REQ(long nUnitUID, long nConsumeUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitOverLimit_REQ);
			evtSend.Write().Put(nUnitUID).Put(nConsumeUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitUpgrade_REQ(long nGainUnitUID, long nConsumeUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitUpgrade_REQ);
			evtSend.Write().Put(nGainUnitUID).Put(nConsumeUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitSell_REQ(long nUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitSell_REQ);
			evtSend.Write().Put(nUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitSellByGrade_REQ(byte byGrade)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitSellByGrade_REQ);
			evtSend.Write().Put(byGrade);
			PushSendEvt(evtSend);
		}
		public void UnitSlotExtend_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eUnitSlotExtend_REQ));
		}
		public void RepresentUnitUpdate_REQ(long nUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eRepresentUnitUpdate_REQ);
			evtSend.Write().Put(nUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitReincarnation_REQ(long nUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitReincarnation_REQ);
			evtSend.Write().Put(nUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitDecompose_REQ(long nUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitDecompose_REQ);
			evtSend.Write().Put(nUnitUID);
			PushSendEvt(evtSend);
		}

		// Item
		public void ItemRandomBuy_REQ(string strBoxMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemRandomBuy_REQ);
			evtSend.Write().Put(strBoxMarketID);
			PushSendEvt(evtSend);
		}
		public void ItemRandomBuyTen_REQ(string strBoxMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemRandomBuyTen_REQ);
			evtSend.Write().Put(strBoxMarketID);
			PushSendEvt(evtSend);
		}
		public void ItemUpgrade_REQ(long nGainItemUID, long nConsumeItemUID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemUpgrade_REQ);
			evtSend.Write().Put(nGainItemUID).Put(nConsumeItemUID);
			PushSendEvt(evtSend);
		}
		public void ItemOverLimit_REQ(long nItemUID, long nConsumeItemUID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemOverLimit_REQ);
			evtSend.Write().Put(nItemUID).Put(nConsumeItemUID);
			PushSendEvt(evtSend);
		}
		public void ItemEvolution_REQ(long nLeftItemUID, long nRightItemUID, byte byStoneType)
		{
			JEvent evtSend = new JEvent(EEventID.eItemEvolution_REQ);
			evtSend.Write().Put(nLeftItemUID).Put(nRightItemUID).Put(byStoneType);
			PushSendEvt(evtSend);
		}
		public void ItemSell_REQ(long nItemUID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemSell_REQ);
			evtSend.Write().Put(nItemUID);
			PushSendEvt(evtSend);
		}
		public void ItemSellByGrade_REQ(byte byGrade)
		{
			JEvent evtSend = new JEvent(EEventID.eItemSellByGrade_REQ);
			evtSend.Write().Put(byGrade);
			PushSendEvt(evtSend);
		}
		public void ItemSlotExtend_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eItemSlotExtend_REQ));
		}
		public void ItemDecompose_REQ(long nItemUID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemDecompose_REQ);
			evtSend.Write().Put(nItemUID);
			PushSendEvt(evtSend);
		}

		// Equip
		public void ItemEquipInsert_REQ(long nUnitUID, long nItemUID, byte byEquipType)
		{
			JEvent evtSend = new JEvent(EEventID.eItemEquipInsert_REQ);
			// OnItemEquipInsert_ACK puts the item into the weapon slot for byEquipType 0 and into
			// the accessory slot for any other value.
			evtSend.Write().Put(nUnitUID).Put(nItemUID).Put(byEquipType);
			PushSendEvt(evtSend);
		}
		public void ItemEquipDelete_REQ(long nItemUID)
		{
			JEvent evtSend = new JEvent(EEventID.eItemEquipDelete_REQ);
			evtSend.Write().Put(nItemUID);
			PushSendEvt(evtSend);
		}

		// Boss
		public void BossGetList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eBossGetList_REQ));
		}
		public void BossSummon_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eBossSummon_REQ));
		}
		public void BossStart_REQ(long nBossUID)
		{
			JEvent evtSend = new JEvent(EEventID.eBossStart_REQ);
			evtSend.Write().Put(nBossUID);
			PushSendEvt(evtSend);
		}
		public void BossDamageUpdate_REQ(long nBossUID, float fTotalDamage, EBossPlay eBossPlay)
		{
			// Remembered so that OnBossDamageUpdate_ACK opens the result popup after a finishing
			// update even when the boss is still alive; every later call overwrites it.
			m_bBossFinishSent = eBossPlay == EBossPlay.eBP_FINISH;
			JEvent evtSend = new JEvent(EEventID.eBossDamageUpdate_REQ);
			// The play state is sent as one byte, followed by the cookie.
			evtSend.Write().Put(nBossUID).Put(fTotalDamage).Put((byte)eBossPlay).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}
		public void BossRank_REQ(long nBossUID)
		{
			JEvent evtSend = new JEvent(EEventID.eBossRank_REQ);
			evtSend.Write().Put(nBossUID);
			PushSendEvt(evtSend);
		}
		public void BossListRenew_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eBossListRenew_REQ));
		}
		public void BossGetReward_REQ(long nBossUID)
		{
			JEvent evtSend = new JEvent(EEventID.eBossGetReward_REQ);
			evtSend.Write().Put(nBossUID);
			PushSendEvt(evtSend);
		}

		// Achieve
		public void AchieveList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eAchieveList_REQ));
		}
		public void AchieveGetReward_REQ(short sAchieveID)
		{
			JEvent evtSend = new JEvent(EEventID.eAchieveGetReward_REQ);
			evtSend.Write().Put(sAchieveID);
			PushSendEvt(evtSend);
		}

		// PVP
		public void PVPCheckLastPoint_REQ()
		{
			PushSendEvt(new JEvent(EEventID.ePVPCheckLastPoint_REQ));
		}
		public void PVPReady_REQ()
		{
			PushSendEvt(new JEvent(EEventID.ePVPReady_REQ));
		}
		public void PVPStart_REQ()
		{
			PushSendEvt(new JEvent(EEventID.ePVPStart_REQ));
		}
		public void PVPFinish_REQ(bool bWin)
		{
			JEvent evtSend = new JEvent(EEventID.ePVPFinish_REQ);
			// The win flag is the whole result; the answer brings the gold, the new point and the
			// PVP compass count.
			evtSend.Write().Put(bWin).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}

		// Shop
		public void CubicChargeStart_REQ(string strProductID)
		{
			JEvent evtSend = new JEvent(EEventID.eCubicChargeStart_REQ);
			// JBillingMgr's platform ID goes with both the start and the finish of a purchase.
			evtSend.Write().Put(strProductID).Put(JBillingMgr.Obj.m_strPlatformID);
			PushSendEvt(evtSend);
		}
		public void CubicChargeFinish_REQ(string strProductID, int nAuthNum)
		{
			JEvent evtSend = new JEvent(EEventID.eCubicChargeFinish_REQ);
			// nAuthNum is the number that the start answer returned and that StartPurchase handed
			// to the billing manager.
			evtSend.Write().Put(strProductID).Put(nAuthNum).Put(JBillingMgr.Obj.m_strPlatformID);
			PushSendEvt(evtSend);
		}
		public void DailyCubicPackageBuyStart_REQ(string strProductID)
		{
			JEvent evtSend = new JEvent(EEventID.eDailyCubicPackageBuyStart_REQ);
			evtSend.Write().Put(strProductID).Put(JBillingMgr.Obj.m_strPlatformID);
			PushSendEvt(evtSend);
		}
		public void DailyCubicPackageBuyFinish_REQ(string strProductID, int nAuthNum)
		{
			JEvent evtSend = new JEvent(EEventID.eDailyCubicPackageBuyFinish_REQ);
			evtSend.Write().Put(strProductID).Put(nAuthNum).Put(JBillingMgr.Obj.m_strPlatformID);
			PushSendEvt(evtSend);
		}
		public void DailyCubicReceipt_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eDailyCubicReceipt_REQ));
		}
		public void GoldCharge_REQ(string strGoldMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eGoldCharge_REQ);
			evtSend.Write().Put(strGoldMarketID);
			PushSendEvt(evtSend);
		}
		public void CompassCharge_REQ(string strCompassMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eCompassCharge_REQ);
			evtSend.Write().Put(strCompassMarketID);
			PushSendEvt(evtSend);
		}
		public void FastBattleCharge_REQ(string strFastBattleMarketID)
		{
			JEvent evtSend = new JEvent(EEventID.eFastBattleCharge_REQ);
			evtSend.Write().Put(strFastBattleMarketID);
			PushSendEvt(evtSend);
		}
		public void ShopCostumeBuy_REQ(string strProductID)
		{
			JEvent evtSend = new JEvent(EEventID.eShopCostumeBuy_REQ);
			evtSend.Write().Put(strProductID);
			PushSendEvt(evtSend);
		}
		public void CostumeChange_REQ(long nUnitUID, short sCostumeID)
		{
			JEvent evtSend = new JEvent(EEventID.eCostumeChange_REQ);
			// A costume ID of -1 takes the costume off, as OnCostumeChange_ACK handles it.
			evtSend.Write().Put(nUnitUID).Put(sCostumeID);
			PushSendEvt(evtSend);
		}
		public void SpeakerItemBuy_REQ(string strProductID)
		{
			JEvent evtSend = new JEvent(EEventID.eSpeakerItemBuy_REQ);
			evtSend.Write().Put(strProductID);
			PushSendEvt(evtSend);
		}
		public void SpeakerItemUse_REQ(string strMessage)
		{
			JEvent evtSend = new JEvent(EEventID.eSpeakerItemUse_REQ);
			evtSend.Write().Put(strMessage);
			PushSendEvt(evtSend);
		}

		// Friend
		public void FriendList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eFriendList_REQ));
		}
		public void FriendListRecommend_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eFriendListRecommend_REQ));
		}
		public void FriendListReqToMe_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eFriendListReqToMe_REQ));
		}
		public void FriendListReqByMe_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eFriendListReqByMe_REQ));
		}
		public void FriendNickSearch_REQ(string strNick)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendNickSearch_REQ);
			evtSend.Write().Put(strNick);
			PushSendEvt(evtSend);
		}
		public void FriendReq_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendReq_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}
		public void FriendReqAccept_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendReqAccept_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}
		public void FriendReqDel_REQ(int nReqDelAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendReqDel_REQ);
			evtSend.Write().Put(nReqDelAccountUID);
			PushSendEvt(evtSend);
		}
		public void FriendReqReject_REQ(int nReqRejectAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendReqReject_REQ);
			evtSend.Write().Put(nReqRejectAccountUID);
			PushSendEvt(evtSend);
		}
		public void FriendDel_REQ(int nDelAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendDel_REQ);
			evtSend.Write().Put(nDelAccountUID);
			PushSendEvt(evtSend);
		}
		public void FriendPointSend_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eFriendPointSend_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}
		public void FriendPointSendAll_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eFriendPointSendAll_REQ));
		}
		public void Visit_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eVisit_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}

		// Post
		public void PostList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.ePostList_REQ));
		}
		public void PostListReceipt_REQ(long nPostUID)
		{
			JEvent evtSend = new JEvent(EEventID.ePostListReceipt_REQ);
			evtSend.Write().Put(nPostUID);
			PushSendEvt(evtSend);
		}
		public void PostListReceiptAll_REQ()
		{
			PushSendEvt(new JEvent(EEventID.ePostListReceiptAll_REQ));
		}
		public void PostCouponPay_REQ(long nPostUID)
		{
			JEvent evtSend = new JEvent(EEventID.ePostCouponPay_REQ);
			evtSend.Write().Put(nPostUID);
			PushSendEvt(evtSend);
		}

		// DIM
		public void DIMList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eDIMList_REQ));
		}
		public void DIMStart_REQ(short sDunID, byte byDunLv, int nFriendAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eDIMStart_REQ);
			// Same layout as PVEStart_REQ: dungeon, level and the friend who fights alongside.
			evtSend.Write().Put(sDunID).Put(byDunLv).Put(nFriendAccountUID);
			PushSendEvt(evtSend);
		}
		public void DIMFinish_REQ(short sDunID, bool bWin, byte byDunLv)
		{
			JEvent evtSend = new JEvent(EEventID.eDIMFinish_REQ);
			evtSend.Write().Put(sDunID).Put(bWin).Put(byDunLv).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}

		// Tower
		public void TowerStart_REQ(short sFloor)
		{
			JEvent evtSend = new JEvent(EEventID.eTowerStart_REQ);
			evtSend.Write().Put(sFloor);
			PushSendEvt(evtSend);
		}
		public void TowerFinish_REQ(bool bClear, short sFloor)
		{
			JEvent evtSend = new JEvent(EEventID.eTowerFinish_REQ);
			// Here the clear flag comes before the floor, and the cookie comes last.
			evtSend.Write().Put(bClear).Put(sFloor).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}

		// Guild
		public void GuildCreate_REQ(string strGuildName, string strIntro)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildCreate_REQ);
			evtSend.Write().Put(strGuildName).Put(strIntro);
			PushSendEvt(evtSend);
		}
		public void GuildList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eGuildList_REQ));
		}
		public void GuildJoinReq_REQ(int nGuildUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildJoinReq_REQ);
			evtSend.Write().Put(nGuildUID);
			PushSendEvt(evtSend);
		}
		public void GuildJoinReqCancel_REQ(int nGuildUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildJoinReqCancel_REQ);
			evtSend.Write().Put(nGuildUID);
			PushSendEvt(evtSend);
		}
		/// <summary>
		/// Queues the accept request; its answer is handled by OnGuildReqAccept_ACK, which tells
		/// the chat server about the new member.
		/// </summary>
		public void OnGuildReqAccept_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildReqAccept_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}
		public void GuildReqReject_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildReqReject_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}
		public void OnGuildUserKick_REQ(int nAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildUserKick_REQ);
			evtSend.Write().Put(nAccountUID);
			PushSendEvt(evtSend);
		}
		public void GuildInfo_REQ(int nGuildUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildInfo_REQ);
			evtSend.Write().Put(nGuildUID);
			PushSendEvt(evtSend);
		}
		public void GuildIntroChange_REQ(string strIntro)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildIntroChange_REQ);
			evtSend.Write().Put(strIntro);
			PushSendEvt(evtSend);
		}
		public void GuildSearch_REQ(string strGuildName)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildSearch_REQ);
			evtSend.Write().Put(strGuildName);
			PushSendEvt(evtSend);
		}
		public void GuildUserGradeChange_REQ(int nAccountUID, byte byGrade)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildUserGradeChange_REQ);
			evtSend.Write().Put(nAccountUID).Put(byGrade);
			PushSendEvt(evtSend);
		}
		public void GuildAllMessage_REQ(string strMessage)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildAllMessage_REQ);
			evtSend.Write().Put(strMessage);
			PushSendEvt(evtSend);
		}
		public void GuildWithdrawal_REQ(long nAccountUID)
		{
			PushSendEvt(new JEvent(EEventID.eGuildWithdrawal_REQ));
		}
		public void GuildBreakup_REQ(long nAccountUID)
		{
			PushSendEvt(new JEvent(EEventID.eGuildBreakup_REQ));
		}
		public void GuildDonatePointBuy_REQ(byte byDonateCode)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildDonatePointBuy_REQ);
			evtSend.Write().Put(byDonateCode);
			PushSendEvt(evtSend);
		}
		public void GuildBuffBuy_REQ(byte byBuff)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildBuffBuy_REQ);
			evtSend.Write().Put(byBuff);
			PushSendEvt(evtSend);
		}
		public void GuildBuffClear_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eGuildBuffClear_REQ));
		}

		// Guild raid
		public void GuildRaidGetList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eGuildRaidGetList_REQ));
		}
		public void GuildRaidStart_REQ(List<int> listMemberAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildRaidStart_REQ);
			// The member UIDs go as one list; OnGuildRaidStart_ACK stores the unit list of the
			// answer in Info.m_listExternCollegeUnit before the battle opens.
			evtSend.Write().Put(listMemberAccountUID);
			PushSendEvt(evtSend);
		}
		public void GuildRaidFinish_REQ(float fDamage)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildRaidFinish_REQ);
			evtSend.Write().Put(fDamage).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}
		public void GuildRaidRankGetAll_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eGuildRaidRankGetAll_REQ));
		}
		public void GuildRaidLastRankGetAll_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eGuildRaidLastRankGetAll_REQ));
		}
		public void GuildRaidUserRankGetAll_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eGuildRaidUserRankGetAll_REQ));
		}

		// World boss
		public void WorldBossList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eWorldBossList_REQ));
		}
		public void WorldBossRankList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eWorldBossRankList_REQ));
		}
		public void WorldBossLastRankList_REQ()
		{
			PushSendEvt(new JEvent(EEventID.eWorldBossLastRankList_REQ));
		}
		public void WorldBossStart_REQ(List<int> listMemberAccountUID)
		{
			JEvent evtSend = new JEvent(EEventID.eWorldBossStart_REQ);
			// Same layout as the guild raid start; the answer's units also go into
			// Info.m_listExternCollegeUnit.
			evtSend.Write().Put(listMemberAccountUID);
			PushSendEvt(evtSend);
		}
		public void WorldBossFinish_REQ(float fDamage)
		{
			JEvent evtSend = new JEvent(EEventID.eWorldBossFinish_REQ);
			evtSend.Write().Put(fDamage).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie());
			PushSendEvt(evtSend);
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		//  ACK -> run on the main thread by Dispatch
		//////////////////////////////////////////////////////////////////////////
		#region ACK
		protected string m_strLoginID = string.Empty;
		protected string m_strLoginPass = string.Empty;
		/// <summary>
		/// Stays as the last BossDamageUpdate_REQ left it until the next call.
		/// </summary>
		protected bool m_bBossFinishSent = false;

		// Units and items won: kept in the account and shown one by one by the popups that show them
		protected void AddUnits(List<JUnitInfo> listUnitInfo, bool bShow)
		{
			foreach (JUnitInfo jInfo in listUnitInfo)
			{
				// Indexer assignment, so a unit that is already held is replaced instead of
				// throwing.
				Info.jAccountInfo.m_dictUnit[jInfo.m_nUnitUID] = jInfo;
				short sID = jInfo.m_sUnitID;
				// A new unit ID enters the unit book with false; an ID already there keeps its
				// value.
				if (Info.jAccountInfo.m_dictUnitBook.ContainsKey(sID) == false)
					Info.jAccountInfo.m_dictUnitBook.Add(sID, false);
				// Queued units are what ShowWonUnitsAndItems, and the popup it opens, show to the
				// player.
				if (bShow)
					Info.m_qUnitShowMsgBox.Enqueue(jInfo);
			}
		}
		protected void AddItems(List<JItemInfo> listItemInfo, bool bShow)
		{
			foreach (JItemInfo jInfo in listItemInfo)
			{
				// Indexer assignment as for units; items have no book entry.
				Info.jAccountInfo.m_dictItem[jInfo.m_nItemUID] = jInfo;
				if (bShow)
					Info.m_qItemShowMsgBox.Enqueue(jInfo);
			}
		}
		protected void AddEvlStones(List<JRewardEvlStone> listRewardEvlStone)
		{
			foreach (JRewardEvlStone jStone in listRewardEvlStone)
			{
				// Sets the stone count of the attribute to the value that was sent.
				Info.SetStone(jStone.m_eAttr, jStone.m_sCurValue);
			}
		}
		protected void ShowWonUnitsAndItems()
		{
			// Units come first: the item popup opens here only when no unit is queued.
			if (Info.m_qUnitShowMsgBox.Count > 0)
				SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");
			else if (Info.m_qItemShowMsgBox.Count > 0)
				SceneSys.JPage.obj.OpenPopup("PopupShopItemBuy");
		}
		protected void RemoveItem(long nItemUID)
		{
			JItemInfo jItemInfo;
			// An equipped item is also taken out of its unit's weapon or accessory slot, so no
			// unit keeps the UID of a removed item.
			if (Info.jAccountInfo.m_dictItem.TryGetValue(nItemUID, out jItemInfo) && jItemInfo.m_nEquipUnitUID != -1)
			{
				JItemEquipUID jEquip;
				if (Info.jAccountInfo.m_dictItemEquip.TryGetValue(jItemInfo.m_nEquipUnitUID, out jEquip))
				{
					if (jEquip.m_nWeaponUID == nItemUID) jEquip.m_nWeaponUID = -1;
					if (jEquip.m_nAccessoryUID == nItemUID) jEquip.m_nAccessoryUID = -1;
				}
			}
			// Remove does nothing for a UID that is not held.
			Info.jAccountInfo.m_dictItem.Remove(nItemUID);
		}
		// The popup that sent the request, if a yes/no box or its own button has not closed it already
		protected void ClosePopup(string strName)
		{
			// Only the top page is compared, so a popup lying under another one stays open.
			if (SceneSys.JPage.obj.GetCurPageName() == strName)
				SceneSys.JPage.obj.ClosePopup();
		}
		protected void StartBattle()
		{
			SceneSys.SceneMgr.single.OpenScene("Battle");
		}
		// The battle's world waits for its result page after the victory animation
		protected void SetResultPage(GUIPage page)
		{
			// When no World exists, for example outside a battle scene, the page is not stored and
			// simply stays open.
			if (WorldSys.World.ExistInstance())
				WorldSys.World.single.resultPage = page;
		}

		// Account
		protected JError OnAccountLogin_ACK(JEvent jEvt)
		{
			JAccountInfo jAccountInfo = new JAccountInfo();
			bool bNewAccount = false;

			// Fields are read in the order the server wrote them: the account, then the
			// new-account flag.
			jEvt.Read().Get(ref jAccountInfo).Get(ref bNewAccount);

			// From now on, every packet header (Send) carries this UID and auth code.
			m_nAccountUID = jAccountInfo.m_nAccountUID;
			m_sAuthCode = jAccountInfo.m_sAuthCode;
			Info.jAccountInfo = jAccountInfo;
			// A guild UID of -1 means no guild, the same test that SetMyGuild uses.
			Info.bJoinGuild = jAccountInfo.m_jGuildInfo.m_nGuildUID != -1;

			Info.m_nAdvRemainSec = jAccountInfo.m_nAdvRemainTime;
			Info.m_nBossRemainSec = jAccountInfo.m_nBossRemainTime;
			Info.m_nDimRemainSec = jAccountInfo.m_nDimRemainTime;
			Info.m_nPVPRemainSec = jAccountInfo.m_nPVPRemainTime;

			// The login panel logs in again with these next time
			PlayerPrefs.SetString("LastLoginType", ((int)ELoginType.WELDATO).ToString());
			// Stored encrypted. OnAccountUnregister_ACK, and a refused login in OnError, delete
			// these three keys.
			PlayerPrefs.SetString("LastLoginMail", UtilSys.JUtil.EncryptString(m_strLoginID));
			PlayerPrefs.SetString("LastLoginPass", UtilSys.JUtil.EncryptString(m_strLoginPass));

			// A new account, or one with an empty nick, opens Intro; OnAccountNickCreate_ACK opens
			// Home once the nick is set.
			if (bNewAccount || jAccountInfo.m_strNick.Length == 0)
				SceneSys.SceneMgr.single.OpenScene("Intro");
			else
				SceneSys.SceneMgr.single.OpenScene("Home");

			return JError.eFRET_OK;
		}
		protected JError OnDeviceConfirm_ACK(JEvent jEvt)
		{
			// A PlayerPrefs flag set to 1 once the server has answered the device confirmation.
			PlayerPrefs.SetInt("reported_device_id", 1);
			return JError.eFRET_OK;
		}
		protected JError OnAccountNickCreate_ACK(JEvent jEvt)
		{
			string strNick = string.Empty;
			jEvt.Read().Get(ref strNick);

			Info.jAccountInfo.m_strNick = strNick;
			SceneSys.SceneMgr.single.OpenScene("Home");

			return JError.eFRET_OK;
		}
		protected JError OnWeldatoAccountCreate_ACK(JEvent jEvt)
		{
			// Right after the account is made, the join popup's email and re-entered password log
			// in, behind a wait popup of Any.timeWaitNetACK seconds; with no join popup open,
			// nothing follows.
			PopupWeldatoJoin comp = SceneSys.JPage.obj.GetPageComponent<PopupWeldatoJoin>();
			if (comp)
			{
				SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK, true, true);
				AccountLogin_REQ(comp.GetEmail(), comp.GetReInputPass(), string.Empty, 0);
			}

			return JError.eFRET_OK;
		}
		protected JError OnWeldatoPasswordFind_ACK(JEvent jEvt)
		{
			PopupWeldatoFindPassword comp = SceneSys.JPage.obj.GetPageComponent<PopupWeldatoFindPassword>();
			if (comp)
				comp.InitEmail();

			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0556"), "popup_close");

			return JError.eFRET_OK;
		}
		protected JError OnAccountUnregister_ACK(JEvent jEvt)
		{
			PlayerPrefs.DeleteKey("LastLoginType");
			PlayerPrefs.DeleteKey("LastLoginMail");
			PlayerPrefs.DeleteKey("LastLoginPass");

			// The UID goes back to its logged-out value before the application quits.
			m_nAccountUID = -1;
			Application.Quit();
			return JError.eFRET_OK;
		}
		protected JError OnChangeUserOption_ACK(JEvent jEvt)
		{
			bool bPushMsg = false;
			jEvt.Read().Get(ref bPushMsg);
			Info.jAccountInfo.m_bPushMsg = bPushMsg;
			return JError.eFRET_OK;
		}
		protected JError OnReviewReward_ACK(JEvent jEvt)
		{
			int nCubic = 0;
			jEvt.Read().Get(ref nCubic);
			// The value from the server is handed to SetMoney as the cubic amount.
			Info.SetMoney(EMoneyType.eCubic, nCubic);
			return JError.eFRET_OK;
		}
		protected JError OnDynamicDataUpdate_ACK(JEvent jEvt)
		{
			short sAdv = 0;
			short sBoss = 0;
			short sPVPCompass = 0;
			short sDIMCompass = 0;
			int nFastRemainTime = 0;

			// Read order: adventure, boss, PVP and DIM compasses, then the fast-battle time. The
			// PVP compass goes to the key display instead of SetMoney.
			jEvt.Read().Get(ref sAdv).Get(ref sBoss).Get(ref sPVPCompass).Get(ref sDIMCompass).Get(ref nFastRemainTime);

			Info.SetMoney(EMoneyType.eAdvCompass, sAdv);
			Info.SetMoney(EMoneyType.eBossCompass, sBoss);
			Info.SetMoney(EMoneyType.eDimCompass, sDIMCompass);
			GUIMgr.single.RefreshKeyPVP(sPVPCompass);
			Info.jAccountInfo.m_nFastBattleRemainTime = nFastRemainTime;

			return JError.eFRET_OK;
		}
		protected JError OnTutoUpdate_ACK(JEvent jEvt)
		{
			return JError.eFRET_OK;
		}
		protected JError OnStoryUpdate_ACK(JEvent jEvt)
		{
			return JError.eFRET_OK;
		}
		protected JError OnHomeNewCheck_ACK(JEvent jEvt)
		{
			bool bNewAchieveUnit = false;
			bool bNewAchieveItem = false;
			bool bNewPost = false;
			bool bNewFriendReq = false;

			jEvt.Read().Get(ref bNewAchieveUnit).Get(ref bNewAchieveItem).Get(ref bNewPost).Get(ref bNewFriendReq);

			// The two achievement flags share one icon on the home page: either one lights it.
			Info.newNormalAchieve = bNewAchieveUnit;
			Info.newDailyAchieve = bNewAchieveItem;
			Info.newPost = bNewPost;
			Info.newReqFriend = bNewFriendReq;

			// The flags are stored even when the home page is not open, so it can read them later.
			if (Info.pgHome != null)
			{
				Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eAchieve, bNewAchieveUnit || bNewAchieveItem);
				Info.pgHome.ActiveNewIcon(PageHome.NewIconType.ePost, bNewPost);
				Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eFriend, bNewFriendReq);
			}
			return JError.eFRET_OK;
		}
		protected JError OnRecommendUser_ACK(JEvent jEvt)
		{
			ClosePopup("PopupRecommendUser");
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0341"));
			return JError.eFRET_OK;
		}
		protected JError OnRecommendUserList_ACK(JEvent jEvt)
		{
			List<JRecommendUserInfo> listInfo = new List<JRecommendUserInfo>();
			jEvt.Read().Get(ref listInfo);

			List<JFriendInfo> listFriend = new List<JFriendInfo>();
			// Each recommended user is copied field by field into a JFriendInfo, so PageFriendList
			// draws it as a friend slot; fields that are not copied keep JFriendInfo's defaults.
			foreach (JRecommendUserInfo jInfo in listInfo)
			{
				JFriendInfo jFriend = new JFriendInfo();
				jFriend.m_nAccountUID = jInfo.m_nAccountUID;
				jFriend.m_strNick = jInfo.m_strNick;
				jFriend.m_sUnitID = jInfo.m_sUnitID;
				jFriend.m_nAccountExp = jInfo.m_nAccountExp;
				jFriend.m_byFriendCount = jInfo.m_byFriendCount;
				jFriend.m_sLastConnectTime = jInfo.m_sLastConnectTime;
				jFriend.m_strGuildName = jInfo.m_strGuildName;
				listFriend.Add(jFriend);
			}
			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
				pg.RefreshGameFriendList(listFriend);
			return JError.eFRET_OK;
		}

		// PVE
		protected JError OnPVEStart_ACK(JEvent jEvt)
		{
			short sAdvCompass = 0;
			JCollegueUnitInfo jColleague = new JCollegueUnitInfo();

			jEvt.Read().Get(ref sAdvCompass).Get(ref jColleague);

			Info.SetMoney(EMoneyType.eAdvCompass, sAdvCompass);
			Info.m_jCollegeUnit = jColleague;
			// Every start handler sets is_pvp and m_eCurDunType before StartBattle opens the
			// Battle scene.
			Info.is_pvp = false;
			Info.m_eCurDunType = EDunType.eDunAdv;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnPVEFinish_ACK(JEvent jEvt)
		{
			bool bClear = false;
			short sDungeonID = -1;
			int nWorldLevelUp = 0;
			int nPlayerLevelUp = 0;
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			List<JItemInfo> listItemInfo = new List<JItemInfo>();
			byte byDropCount = 0;
			bool bFever = false;
			short sAdvCompass = 0;
			// Starts from the gold and exp held, so a failed run passes them unchanged to the
			// result popup and back into the account.
			int nGold = Info.jAccountInfo.m_nGold;
			int nExp = Info.jAccountInfo.m_nExp;

			// A failure sends only the clear flag and the dungeon ID; the rest is read only when
			// bClear is set.
			jEvt.Read().Get(ref bClear).Get(ref sDungeonID);
			if (bClear)
			{
				// then the account's gold, exp and adventure progress after the reward
				jEvt.Read().Get(ref nWorldLevelUp).Get(ref nPlayerLevelUp)
					.Get(ref byDropCount).Get(ref bFever).Get(ref sAdvCompass).Get(ref listUnitInfo).Get(ref listItemInfo)
					.Get(ref nGold).Get(ref nExp).Get(ref Info.jAccountInfo.m_sDunProgressID).Get(ref Info.jAccountInfo.m_byDunProgressLv);

				// the result popup keeps the dropped units and items as it shows them (ShowNextReward)
				Info.SetMoney(EMoneyType.eAdvCompass, sAdvCompass);
				// the dungeon list opens PopupLevelUp (PagePVEList.Start)
				if (nPlayerLevelUp > 0)
					Info.bLvUpState = true;
			}

			// a failed adventure has its own result page (PopupPVEResult with m_bFailed)
			PopupPVEResult pop = SceneSys.JPage.obj.OpenPopup(bClear ? "PopupPVEResult" : "PopupPVEFailed") as PopupPVEResult;
			// The difficulty comes from Info, not from the answer; when the opened page is not a
			// PopupPVEResult, pop is null and SetInfo is skipped.
			if (pop)
				pop.SetInfo(nGold, nExp, listUnitInfo, listItemInfo, sDungeonID, (byte)Info.m_eCurSelectedDunDiff);
			SetResultPage(pop);
			// The account takes the new gold and exp only after the popup has received them.
			Info.jAccountInfo.m_nGold = nGold;
			Info.jAccountInfo.m_nExp = nExp;

			return JError.eFRET_OK;
		}
		protected JError OnColleagueList_ACK(JEvent jEvt)
		{
			List<JCollegueInfo> listColleagueList = new List<JCollegueInfo>();

			jEvt.Read().Get(ref listColleagueList);

			// The list is replaced whole; the PVE start popup refreshes only while it is open.
			Info.m_listPVECollegueList = listColleagueList;
			if (Info.puPVEStart)
				Info.puPVEStart.RefreshFriendList();

			return JError.eFRET_OK;
		}

		// Party
		protected JError OnUnitDequeInsert_ACK(JEvent jEvt)
		{
			byte byPartyIdx = 0;
			long nUnitUID = -1;
			byte byUnitPosition = 0;
			long nRemoveUnitUID = -1;
			byte byRemoveUnitPosition = 0;
			bool bLeader = false;

			jEvt.Read().Get(ref byPartyIdx).Get(ref nUnitUID).Get(ref byUnitPosition)
				.Get(ref nRemoveUnitUID).Get(ref byRemoveUnitPosition).Get(ref bLeader);

			// While PageUnit is open, it applies the change itself and the Info update below is
			// skipped.
			PageUnit pg = SceneSys.JPage.obj.GetPageComponent<PageUnit>();
			if (pg)
			{
				pg.OnUnitDequeACK(byPartyIdx, byRemoveUnitPosition, nRemoveUnitUID, byUnitPosition, nUnitUID);
				return JError.eFRET_OK;
			}

			// Without PageUnit the party dictionary is changed here: the party is created on first
			// use, the displaced unit is moved or dropped, and then the new unit is written.
			Dictionary<long, JUnitDequeInfo> dictDeque;
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dictDeque))
			{
				dictDeque = new Dictionary<long, JUnitDequeInfo>();
				Info.jAccountInfo.m_dictDequeUnit.Add(byPartyIdx, dictDeque);
			}
			if (dictDeque.ContainsKey(nRemoveUnitUID))
			{
				// Position 100 marks the displaced unit as leaving the party; any other value is
				// its new place.
				if (byRemoveUnitPosition == 100)
					dictDeque.Remove(nRemoveUnitUID);
				else
					dictDeque[nRemoveUnitUID].m_byUnitPosition = byRemoveUnitPosition;
			}
			JUnitDequeInfo jUnitDeque = new JUnitDequeInfo();
			jUnitDeque.m_nUnitUID = nUnitUID;
			jUnitDeque.m_byPartyIdx = byPartyIdx;
			jUnitDeque.m_byUnitPosition = byUnitPosition;
			jUnitDeque.m_bLeader = bLeader;
			// Indexer assignment, so a unit already in this party is overwritten with its new
			// place and leader flag.
			dictDeque[nUnitUID] = jUnitDeque;

			return JError.eFRET_OK;
		}
		protected JError OnUnitDequeDelete_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			byte byPartyIdx = 0;

			jEvt.Read().Get(ref nUnitUID).Get(ref byPartyIdx);

			PageUnit pg = SceneSys.JPage.obj.GetPageComponent<PageUnit>();
			if (pg)
				pg.OnLeavePartyACK(byPartyIdx, nUnitUID, false);
			else if (Info.jAccountInfo.m_dictDequeUnit.ContainsKey(byPartyIdx))
				Info.jAccountInfo.m_dictDequeUnit[byPartyIdx].Remove(nUnitUID);

			return JError.eFRET_OK;
		}
		protected JError OnUnitAllDequeDelete_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			jEvt.Read().Get(ref nUnitUID);

			PageUnit pg = SceneSys.JPage.obj.GetPageComponent<PageUnit>();
			if (pg)
				pg.OnLeavePartyACK(0, nUnitUID, true);
			else
			{
				// The unit leaves every party that holds it; a party without it is left unchanged.
				foreach (KeyValuePair<byte, Dictionary<long, JUnitDequeInfo>> kvp in Info.jAccountInfo.m_dictDequeUnit)
					kvp.Value.Remove(nUnitUID);
			}
			return JError.eFRET_OK;
		}
		protected JError OnUnitDequeLeaderUpdate_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			byte byPartyIdx = 0;

			jEvt.Read().Get(ref nUnitUID).Get(ref byPartyIdx);

			// The selection is cleared before the party pages are redrawn and returned to the
			// normal state.
			Info._selectedUnit = null;
			Info.SetLeader(byPartyIdx, nUnitUID);
			ContainerSys.SoundContainer.single.Play("SkillBuff");
			SceneSys.JPage.obj.PageParty_Refresh();
			SceneSys.JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);

			PageUnit pg = SceneSys.JPage.obj.GetPageComponent<PageUnit>();
			if (pg && pg.m_unitLineup)
				pg.m_unitLineup.PlayLineupEffect(pg.m_unitLineup.GetIndex(nUnitUID), "clickout");

			return JError.eFRET_OK;
		}

		// Unit
		protected JError OnUnitRandomBuy_ACK(JEvent jEvt)
		{
			JUnitInfo jUnitInfo = new JUnitInfo();
			byte byType = 0; // 0 == Gold, 1 == Cubic
			int nLeftValue = 0;

			jEvt.Read().Get(ref jUnitInfo).Get(ref byType).Get(ref nLeftValue);

			AddUnits(new List<JUnitInfo>() { jUnitInfo }, true);
			// byType 0 charges gold; any other value charges cubic.
			Info.SetMoney(byType == 0 ? EMoneyType.eGold : EMoneyType.eCubic, nLeftValue);
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnUnitRandomBuyTen_ACK(JEvent jEvt)
		{
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			int nLeftCubic = 0;

			jEvt.Read().Get(ref listUnitInfo).Get(ref nLeftCubic);

			AddUnits(listUnitInfo, true);
			Info.SetMoney(EMoneyType.eCubic, nLeftCubic);
			// Marks the first ten-unit purchase as done for the account.
			Info.jAccountInfo.m_bFirstUnitTenBuy = true;
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnUnitGainExp_ACK(JEvent jEvt)
		{
			int nRetValue = 0;
			long nGainUnitUID = -1;
			int nUnitExp = 0;
			List<long> listConsumeUnitUID = new List<long>();
			bool bMaterialAdvantage = false;
			int nMaterialAdvantage = 0;
			bool bFirstMaxLv = false;
			int nCubic = 0;

			jEvt.Read().Get(ref nRetValue).Get(ref nGainUnitUID).Get(ref nUnitExp).Get(ref listConsumeUnitUID).Get(ref bMaterialAdvantage).Get(ref nMaterialAdvantage)
				.Get(ref bFirstMaxLv).Get(ref nCubic);

			// The material units are removed first; then the kept unit takes its new exp.
			foreach (long nUnitUID in listConsumeUnitUID)
				Info.UnitRemove(nUnitUID);

			JUnitInfo jUnitInfo;
			if (Info.jAccountInfo.m_dictUnit.TryGetValue(nGainUnitUID, out jUnitInfo))
			{
				jUnitInfo.m_nUnitExp = nUnitExp;
				// |= keeps a first-max-level flag once it has been set.
				jUnitInfo.m_bFirstMaxLv |= bFirstMaxLv;
			}
			// The first field of the answer is handed to RefreshGold.
			GUIMgr.single.RefreshGold(nRetValue);

			// The level-up animation shows the result; a first maximum level offers its cubic reward (msgbox_first_maxlv counts it from the cubic held).
			if (Info.frmWaitAbtUp)
			{
				Info.frmWaitAbtUp.get_result = true;
				Info.frmWaitAbtUp.first_maxlv = bFirstMaxLv;
				Info.frmWaitAbtUp.first_maxlv_unitUID = nGainUnitUID;
				Info.frmWaitAbtUp.first_maxlv_reward_cubic = nCubic;
			}
			else
				Info.SetMoney(EMoneyType.eCubic, nCubic);

			// The materials are cleared in both cases; the level-up page is refreshed only when no
			// animation plays.
			Info.m_listMatUnitUID.Clear();
			if (!Info.frmWaitAbtUp)
				SceneSys.JPage.obj.PageUnitLevelupRefresh();

			return JError.eFRET_OK;
		}
		protected JError OnUnitEvolution_ACK(JEvent jEvt)
		{
			JUnitInfo jNewUnitInfo = new JUnitInfo();
			long nLeftUnitUID = -1;
			long nRightUnitUID = -1;
			byte byOldGrade = 0;
			int nRet = 0;

			jEvt.Read().Get(ref jNewUnitInfo).Get(ref nLeftUnitUID).Get(ref nRightUnitUID).Get(ref byOldGrade).Get(ref nRet);

			// the stones of the units' attribute held
			JUnitInfo jLeftUnitInfo;
			// Looked up before the UnitRemove calls below, because the stone's attribute comes
			// from the left material unit.
			if (Info.UnitGetInfo(nLeftUnitUID, out jLeftUnitInfo))
				Info.SetMoney(new JAttrStone(JData.Unit.GetAttributeByUnitID(jLeftUnitInfo.m_sUnitID)).moneyType, nRet);
			Info.UnitRemove(nLeftUnitUID);
			Info.UnitRemove(nRightUnitUID);
			// the animation, when it runs, tells the won unit itself
			AddUnits(new List<JUnitInfo>() { jNewUnitInfo }, !Info.frmWaitAbtUp);

			Info._selectedUnit = null;
			Info.UnitEvolMat1 = -1L;
			Info.UnitEvolMat2 = -1L;
			// Both material fields go back to -1 and the result holds the new unit's UID.
			Info.UnitEvolResult = jNewUnitInfo.m_nUnitUID;
			// This handler has no failure path, so the animation always ends as a success.
			SetAbilityUpResult(true);
			// a refresh now would close the popup and stop its animation: it closes itself once the animation's box is closed
			if (!Info.frmWaitAbtUp)
				SceneSys.JPage.obj.PageUnitEvolutionRefresh();
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnUnitOverLimit_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			byte byOverLimit = 0;
			long nConsumeUnitUID = -1;

			jEvt.Read().Get(ref nUnitUID).Get(ref byOverLimit).Get(ref nConsumeUnitUID);

			JUnitInfo jUnitInfo;
			if (Info.jAccountInfo.m_dictUnit.TryGetValue(nUnitUID, out jUnitInfo))
				jUnitInfo.m_byOverLimit = byOverLimit;
			Info.UnitRemove(nConsumeUnitUID);

			Info.m_nMatUnitUID = -1L;
			SetAbilityUpResult(true);
			SceneSys.JPage.obj.PageUnitOverlimitRefresh();

			return JError.eFRET_OK;
		}
		protected JError OnUnitUpgrade_ACK(JEvent jEvt)
		{
			bool bSuccess = false;
			long nGainUnitUID = -1;
			long nConsumeUnitUID = -1;
			int nGold = 0;
			float fChance = 0f;

			jEvt.Read().Get(ref bSuccess).Get(ref nGainUnitUID).Get(ref nConsumeUnitUID).Get(ref nGold).Get(ref fChance);

			Info.UnitRemove(nConsumeUnitUID);
			JUnitInfo jUnitInfo;
			if (Info.jAccountInfo.m_dictUnit.TryGetValue(nGainUnitUID, out jUnitInfo))
			{
				// On failure the level stays, and m_fUpgFailBonus still takes the chance value
				// that was sent.
				if (bSuccess)
					jUnitInfo.m_byUpgLv += 1;
				jUnitInfo.m_fUpgFailBonus = fChance;
			}
			GUIMgr.single.RefreshGold(nGold);

			Info.m_nMatUnitUID = -1L;
			SetAbilityUpResult(bSuccess);
			SceneSys.JPage.obj.PageUnitUpgradeRefresh();

			return JError.eFRET_OK;
		}
		protected JError OnUnitSell_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			int nLeftGold = 0;
			jEvt.Read().Get(ref nUnitUID).Get(ref nLeftGold);

			Info.UnitRemove(nUnitUID);
			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			Info._selectedUnit = null;
			SceneSys.JPage.obj.PageParty_Refresh();
			SceneSys.JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);

			return JError.eFRET_OK;
		}
		protected JError OnUnitSellByGrade_ACK(JEvent jEvt)
		{
			List<long> listUnitUID = new List<long>();
			int nLeftGold = 0;
			jEvt.Read().Get(ref listUnitUID).Get(ref nLeftGold);

			foreach (long nUnitUID in listUnitUID)
				Info.UnitRemove(nUnitUID);
			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			ClosePopup("PopupSellByGrade");
			SceneSys.JPage.obj.PageParty_Refresh();
			SceneSys.JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);

			return JError.eFRET_OK;
		}
		protected JError OnUnitSlotExtend_ACK(JEvent jEvt)
		{
			int nLeftCubic = 0;
			short sExtend = 0;
			jEvt.Read().Get(ref nLeftCubic).Get(ref sExtend);

			Info.SetMoney(EMoneyType.eCubic, nLeftCubic);
			// The limit grows by the difference between the new and old extend counts: going from
			// 2 to 3 adds 1 slot.
			Info.jAccountInfo.m_byUnitLimitCount += (byte)(sExtend - Info.jAccountInfo.m_sUnitInvenExtend);
			Info.jAccountInfo.m_sUnitInvenExtend = sExtend;
			if (Info.pgUnitList)
				Info.pgUnitList.RemoveAllInven();
			SceneSys.JPage.obj.PageParty_Refresh();

			return JError.eFRET_OK;
		}
		protected JError OnRepresentUnitUpdate_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			jEvt.Read().Get(ref nUnitUID);

			Info.jAccountInfo.m_nRepresentUnitUID = nUnitUID;
			// Closes the top popup without checking its name, unlike ClosePopup(name).
			SceneSys.JPage.obj.ClosePopup();

			return JError.eFRET_OK;
		}
		protected JError OnUnitReincarnation_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			JUnitInfo jNewUnitInfo = new JUnitInfo();
			int nLeftGold = 0;
			jEvt.Read().Get(ref nUnitUID).Get(ref jNewUnitInfo).Get(ref nLeftGold);

			Info.UnitRemove(nUnitUID);
			AddUnits(new List<JUnitInfo>() { jNewUnitInfo }, true);
			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			// Flags the rebirth for the page that shows the new unit; the unit itself goes through
			// the won-unit popup.
			Info.m_bReincarnationUnit = true;
			SceneSys.JPage.obj.ClosePopup();
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnUnitDecompose_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			jEvt.Read().Get(ref nUnitUID).Get(ref listUnitInfo);

			Info.UnitRemove(nUnitUID);
			// Decompose results go into the account without the won-unit popup; the decompose
			// popup receives the list instead.
			AddUnits(listUnitInfo, false);
			if (Info.puDecompose)
				Info.puDecompose.CompleteDecompose(listUnitInfo);

			return JError.eFRET_OK;
		}

		// The growth animation playing (FrameWaitAbilityUp) ends with the answer.
		protected void SetAbilityUpResult(bool bSuccess)
		{
			// With no growth animation playing, nothing is stored and the caller's page refresh
			// shows the result.
			if (Info.frmWaitAbtUp)
			{
				Info.frmWaitAbtUp.get_result = true;
				Info.frmWaitAbtUp.success = bSuccess;
			}
		}

		// Item
		protected JError OnItemRandomBuy_ACK(JEvent jEvt)
		{
			JItemInfo jItemInfo = new JItemInfo();
			byte byType = 0; // 0 == Gold, 1 == Cubic
			int nLeftValue = 0;

			jEvt.Read().Get(ref jItemInfo).Get(ref byType).Get(ref nLeftValue);

			AddItems(new List<JItemInfo>() { jItemInfo }, true);
			Info.SetMoney(byType == 0 ? EMoneyType.eGold : EMoneyType.eCubic, nLeftValue);
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnItemRandomBuyTen_ACK(JEvent jEvt)
		{
			List<JItemInfo> listItemInfo = new List<JItemInfo>();
			int nLeftCubic = 0;

			jEvt.Read().Get(ref listItemInfo).Get(ref nLeftCubic);

			AddItems(listItemInfo, true);
			Info.SetMoney(EMoneyType.eCubic, nLeftCubic);
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnItemUpgrade_ACK(JEvent jEvt)
		{
			bool bSuccess = false;
			long nGainItemUID = -1;
			long nConsumeItemUID = -1;
			int nGold = 0;
			float fChance = 0f;

			jEvt.Read().Get(ref bSuccess).Get(ref nGainItemUID).Get(ref nConsumeItemUID).Get(ref nGold).Get(ref fChance);

			// The material is removed first; then the upgraded item changes, as for units.
			RemoveItem(nConsumeItemUID);
			JItemInfo jItemInfo;
			if (Info.jAccountInfo.m_dictItem.TryGetValue(nGainItemUID, out jItemInfo))
			{
				if (bSuccess)
					jItemInfo.m_byUpgLv += 1;
				jItemInfo.m_fUpgFailBonus = fChance;
			}
			GUIMgr.single.RefreshGold(nGold);

			Info.matItemUID = -1L;
			SetAbilityUpResult(bSuccess);
			SceneSys.JPage.obj.PageItemUpgradeRefresh();

			return JError.eFRET_OK;
		}
		protected JError OnItemOverLimit_ACK(JEvent jEvt)
		{
			long nItemUID = -1;
			byte byOverLimit = 0;
			long nConsumeItemUID = -1;

			jEvt.Read().Get(ref nItemUID).Get(ref byOverLimit).Get(ref nConsumeItemUID);

			JItemInfo jItemInfo;
			if (Info.jAccountInfo.m_dictItem.TryGetValue(nItemUID, out jItemInfo))
				jItemInfo.m_byOverLimit = byOverLimit;
			// The consumed item also leaves any unit that still wore it (RemoveItem).
			RemoveItem(nConsumeItemUID);

			Info.matItemUID = -1L;
			SetAbilityUpResult(true);
			SceneSys.JPage.obj.PageItemOverlimitRefresh();

			return JError.eFRET_OK;
		}
		protected JError OnItemEvolution_ACK(JEvent jEvt)
		{
			long nLeftItemUID = -1;
			long nRightItemUID = -1;
			JItemInfo jItemInfo = new JItemInfo();
			byte byOldGrade = 0;
			int nRet = 0;

			jEvt.Read().Get(ref nLeftItemUID).Get(ref nRightItemUID).Get(ref jItemInfo).Get(ref byOldGrade).Get(ref nRet);

			RemoveItem(nLeftItemUID);
			RemoveItem(nRightItemUID);
			AddItems(new List<JItemInfo>() { jItemInfo }, true);
			// The stone type comes from Info.m_eEvolStoneAttr, while for units it comes from the
			// left material unit.
			Info.SetMoney(new JAttrStone(Info.m_eEvolStoneAttr).moneyType, nRet);

			Info._selectedItem = null;
			Info.ItemEvolMat1 = -1L;
			Info.ItemEvolMat2 = -1L;
			Info.ItemEvolResult = jItemInfo.m_nItemUID;
			SetAbilityUpResult(true);
			// The page is refreshed here before the animation check, unlike OnUnitEvolution_ACK,
			// which skips the refresh while the animation plays.
			SceneSys.JPage.obj.PageItemEvolutionRefresh();
			// the animation, when it runs, opens the won item's popup itself
			if (!Info.frmWaitAbtUp)
				ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}
		protected JError OnItemSell_ACK(JEvent jEvt)
		{
			long nItemUID = -1;
			int nLeftGold = 0;
			jEvt.Read().Get(ref nItemUID).Get(ref nLeftGold);

			// RemoveItem also clears the weapon or accessory slot of the unit that wore it.
			RemoveItem(nItemUID);
			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			Info._selectedItem = null;
			SceneSys.JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
			if (Info.pgItemList)
				Info.pgItemList.RefreshAll();

			return JError.eFRET_OK;
		}
		protected JError OnItemSellByGrade_ACK(JEvent jEvt)
		{
			List<long> listItemUID = new List<long>();
			int nLeftGold = 0;
			jEvt.Read().Get(ref listItemUID).Get(ref nLeftGold);

			foreach (long nItemUID in listItemUID)
				RemoveItem(nItemUID);
			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			ClosePopup("PopupSellByGrade");
			SceneSys.JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
			if (Info.pgItemList)
				Info.pgItemList.RefreshAll();

			return JError.eFRET_OK;
		}
		protected JError OnItemSlotExtend_ACK(JEvent jEvt)
		{
			int nLeftCubic = 0;
			short sExtend = 0;
			jEvt.Read().Get(ref nLeftCubic).Get(ref sExtend);

			Info.SetMoney(EMoneyType.eCubic, nLeftCubic);
			Info.jAccountInfo.m_byItemLimitCount += (byte)(sExtend - Info.jAccountInfo.m_sItemInvenExtend);
			Info.jAccountInfo.m_sItemInvenExtend = sExtend;
			if (Info.pgItemList)
			{
				Info.pgItemList.RemoveAllInven();
				Info.pgItemList.RefreshAll();
			}

			return JError.eFRET_OK;
		}
		protected JError OnItemDecompose_ACK(JEvent jEvt)
		{
			long nItemUID = -1;
			List<JItemInfo> listItemInfo = new List<JItemInfo>();
			jEvt.Read().Get(ref nItemUID).Get(ref listItemInfo);

			RemoveItem(nItemUID);
			AddItems(listItemInfo, false);
			if (Info.puDecompose)
				Info.puDecompose.CompleteDecompose(listItemInfo);

			return JError.eFRET_OK;
		}

		// Equip
		protected JError OnItemEquipInsert_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			long nItemUID = -1;
			byte byEquipType = 0; // 0 == Weapon, else Accessory
			long nRemoveItemUID = -1;
			int nLeftGold = 0;

			jEvt.Read().Get(ref nUnitUID).Get(ref nItemUID).Get(ref byEquipType).Get(ref nRemoveItemUID).Get(ref nLeftGold);

			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			JItemInfo jItemInfo;
			// The item that was in the slot before loses its owner.
			if (nRemoveItemUID != -1 && Info.jAccountInfo.m_dictItem.TryGetValue(nRemoveItemUID, out jItemInfo))
				jItemInfo.m_nEquipUnitUID = -1;
			if (Info.jAccountInfo.m_dictItem.TryGetValue(nItemUID, out jItemInfo))
			{
				// the item leaves the unit that wore it
				JItemEquipUID jOld;
				if (jItemInfo.m_nEquipUnitUID != -1 && Info.jAccountInfo.m_dictItemEquip.TryGetValue(jItemInfo.m_nEquipUnitUID, out jOld))
				{
					if (jOld.m_nWeaponUID == nItemUID) jOld.m_nWeaponUID = -1;
					if (jOld.m_nAccessoryUID == nItemUID) jOld.m_nAccessoryUID = -1;
				}
				// After leaving its old unit, the item records its new one.
				jItemInfo.m_nEquipUnitUID = nUnitUID;
			}

			JItemEquipUID jEquipUID;
			// A unit without any equipment yet gets a new entry.
			if (!Info.jAccountInfo.m_dictItemEquip.TryGetValue(nUnitUID, out jEquipUID))
			{
				jEquipUID = new JItemEquipUID();
				Info.jAccountInfo.m_dictItemEquip.Add(nUnitUID, jEquipUID);
			}
			if (byEquipType == 0)
				jEquipUID.m_nWeaponUID = nItemUID;
			else
				jEquipUID.m_nAccessoryUID = nItemUID;

			SceneSys.JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
			if (Info.pgItemList)
			{
				Info.pgItemList.RefreshAll();
				// The effect plays on the unit and item that were just equipped.
				Info.pgItemList.PlayEquipEffect(nUnitUID, nItemUID, "equip");
			}

			return JError.eFRET_OK;
		}
		protected JError OnItemEquipDelete_ACK(JEvent jEvt)
		{
			long nItemUID = -1;
			int nLeftGold = 0;

			jEvt.Read().Get(ref nItemUID).Get(ref nLeftGold);

			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			// Stops at the first unit that holds the item; a unit left with both slots at -1
			// leaves the dictionary, and the break right after the Remove ends the enumeration
			// there.
			foreach (KeyValuePair<long, JItemEquipUID> jEquipUID in Info.jAccountInfo.m_dictItemEquip)
			{
				if (jEquipUID.Value.m_nWeaponUID == nItemUID)
					jEquipUID.Value.m_nWeaponUID = -1;
				else if (jEquipUID.Value.m_nAccessoryUID == nItemUID)
					jEquipUID.Value.m_nAccessoryUID = -1;
				else
					continue;
				if (jEquipUID.Value.m_nWeaponUID == -1 && jEquipUID.Value.m_nAccessoryUID == -1)
					Info.jAccountInfo.m_dictItemEquip.Remove(jEquipUID.Key);
				break;
			}
			JItemInfo jItemInfo;
			// The item's owner is cleared even when no unit listed it.
			if (Info.jAccountInfo.m_dictItem.TryGetValue(nItemUID, out jItemInfo))
				jItemInfo.m_nEquipUnitUID = -1;

			SceneSys.JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
			if (Info.pgItemList)
				Info.pgItemList.RefreshAll();

			return JError.eFRET_OK;
		}

		// Boss
		protected JError OnBossGetList_ACK(JEvent jEvt)
		{
			Dictionary<long, JBossListInfo> dictBossListInfo = new Dictionary<long, JBossListInfo>();
			List<long> listBossRewardUID = new List<long>();
			short sBossCompass = 0;
			int nSummonRemainTime = 0;
			int nRemainTime = 0;
			jEvt.Read().Get(ref dictBossListInfo).Get(ref listBossRewardUID).Get(ref sBossCompass).Get(ref nSummonRemainTime).Get(ref nRemainTime);

			Info.m_dicBossList = dictBossListInfo;
			Info.m_dicBossRemainTime.Clear();
			// Each boss's remaining seconds become an end time on Time.realtimeSinceStartup: 300 s
			// at 1000 gives 1300.
			foreach (KeyValuePair<long, JBossListInfo> kvp in dictBossListInfo)
				Info.m_dicBossRemainTime[kvp.Key] = Time.realtimeSinceStartup + kvp.Value.m_nRemainTime;
			Info.SetMoney(EMoneyType.eBossCompass, sBossCompass);

			if (Info.pgPVEList)
			{
				// The page's boss list is cleared and rebuilt from the dictionary values.
				Info.pgPVEList.ClearBossList();
				Info.pgPVEList.SetRewardList(listBossRewardUID);
				Info.pgPVEList.RefreshBossList(new List<JBossListInfo>(dictBossListInfo.Values));
				Info.pgPVEList.SetRefreshBossListTime(nRemainTime, nSummonRemainTime);
			}

			return JError.eFRET_OK;
		}
		protected JError OnBossSummon_ACK(JEvent jEvt)
		{
			JBossListInfo jBossInfo = new JBossListInfo();
			List<long> listRewardUID = new List<long>();

			jEvt.Read().Get(ref jBossInfo).Get(ref listRewardUID);

			Info.m_dicBossList[jBossInfo.m_nBossUID] = jBossInfo;
			Info.m_dicBossRemainTime[jBossInfo.m_nBossUID] = Time.realtimeSinceStartup + jBossInfo.m_nRemainTime;
			if (Info.pgPVEList)
			{
				Info.pgPVEList.AddBossList(jBossInfo, listRewardUID);
				// The summon wait restarts from the static setting, which is multiplied by 60
				// before it goes to the page: a setting of 30 gives 1800.
				Info.pgPVEList.SetSummonTime(JData.Settings.m_jDictStaticInfo.m_sBossSummonTime * 60);
			}

			return JError.eFRET_OK;
		}
		protected JError OnBossStart_ACK(JEvent jEvt)
		{
			long nBossUID = -1;
			short sBossCompass = 0;
			short sSubCompass = -1;
			Dictionary<byte, JBossDamageInfo> dictRank = new Dictionary<byte, JBossDamageInfo>();

			jEvt.Read().Get(ref nBossUID).Get(ref sBossCompass).Get(ref sSubCompass).Get(ref dictRank);

			Info.SetMoney(EMoneyType.eBossCompass, sBossCompass);
			Info.m_nCurSelectedBossUID = nBossUID;
			// The player's own damage starts at 0 and takes the rank entry whose account UID is
			// this account's; if several match, the last one in the loop wins.
			Info.m_fCurSelectedBossMyTotalDmg = 0f;
			JBossDamageInfo jMine = null;
			foreach (KeyValuePair<byte, JBossDamageInfo> kvp in dictRank)
			{
				if (kvp.Value.m_nAccountUID == m_nAccountUID)
					jMine = kvp.Value;
			}
			if (jMine != null)
				Info.m_fCurSelectedBossMyTotalDmg = jMine.m_fDamage;
			// the boss fight's dungeon (its boss pattern and scene); the boss itself is the listed one
			Info.m_sCurSelectedBossDunID = JData.Dungeon.GetDunID(EDunType.eDunBoss);
			Info.is_pvp = false;
			Info.m_eCurDunType = EDunType.eDunBoss;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnBossDamageUpdate_ACK(JEvent jEvt)
		{
			Dictionary<byte, JBossDamageInfo> dictRank = new Dictionary<byte, JBossDamageInfo>();
			bool bDead = false;
			bool bTop = false;

			jEvt.Read().Get(ref dictRank).Get(ref bDead).Get(ref bTop);

			JBossListInfo jBoss = Info.GetBossInList(Info.m_nCurSelectedBossUID);
			// A killed boss takes state 1 when bTop is set, otherwise 2; a living boss keeps its
			// state.
			if (jBoss != null && bDead)
				jBoss.m_byState = (byte)(bTop ? 1 : 2);

			// An open boss result popup is updated in place; without one, a popup opens only after
			// a finishing update or a kill, and any other update opens nothing.
			if (Info.puBossResult)
				Info.puBossResult.SetInfo(dictRank, Strings.GetSTR(bDead ? "UI0079" : "UI0396"));
			else if (m_bBossFinishSent || bDead)
			{
				PopupBossResult pop = SceneSys.JPage.obj.OpenPopup("PopupBossResult") as PopupBossResult;
				if (pop)
					pop.SetInfo(dictRank, Strings.GetSTR(bDead ? "UI0079" : "UI0396"));
				SetResultPage(pop);
			}

			return JError.eFRET_OK;
		}
		protected JError OnBossRank_ACK(JEvent jEvt)
		{
			Dictionary<byte, JBossDamageInfo> dictRank = new Dictionary<byte, JBossDamageInfo>();

			jEvt.Read().Get(ref dictRank);

			PopupBossRecord pop = SceneSys.JPage.obj.GetPageComponent<PopupBossRecord>();
			if (pop)
				pop.SetRecordList(dictRank);

			return JError.eFRET_OK;
		}
		protected JError OnBossListRenew_ACK(JEvent jEvt)
		{
			int nLeftGold = 0;

			jEvt.Read().Get(ref nLeftGold);

			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			// After the gold is taken, the boss list is requested again, and OnBossGetList_ACK
			// redraws it.
			BossGetList_REQ();

			return JError.eFRET_OK;
		}
		protected JError OnBossGetReward_ACK(JEvent jEvt)
		{
			long nBossUID = -1;
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			List<JItemInfo> listItemInfo = new List<JItemInfo>();
			List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();

			jEvt.Read().Get(ref nBossUID).Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

			AddUnits(listUnitInfo, true);
			AddItems(listItemInfo, true);
			AddEvlStones(listRewardEvlStone);
			// The boss leaves the list once its reward has been taken.
			Info.m_dicBossList.Remove(nBossUID);
			if (Info.pgPVEList)
			{
				Info.pgPVEList.ActiveRewardBtn(false, nBossUID);
				Info.pgPVEList.RefreshBossList(new List<JBossListInfo>(Info.m_dicBossList.Values));
			}
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}

		// Achieve
		protected JError OnAchieveList_ACK(JEvent jEvt)
		{
			Dictionary<short, JAchieveInfo> dictAchieve = new Dictionary<short, JAchieveInfo>();

			jEvt.Read().Get(ref dictAchieve);

			PageAchieve pg = SceneSys.JPage.obj.GetPageComponent<PageAchieve>();
			if (pg)
				pg.SetAchieveInfo(dictAchieve);

			return JError.eFRET_OK;
		}
		protected JError OnAchieveGetReward_ACK(JEvent jEvt)
		{
			short sAchieveID = -1;
			EMoneyType t = EMoneyType.eMax;
			Int32 i = 0;
			byte b = 0;
			Int32 j = 0;

			// Read order: achievement ID, b for RefreshAchieve, reward type t, the amount i shown
			// in the text, and j, the value passed to SetMoney.
			jEvt.Read().Get(ref sAchieveID).Get(ref b).Get(ref t).Get(ref i).Get(ref j);

			if (JData.Achieve.m_dictAchieve.ContainsKey(sAchieveID))
			{
				// Type 0 clears the normal achievement flag and type 1 the daily one; other types
				// clear neither.
				if (JData.Achieve.m_dictAchieve[sAchieveID].m_byType == 0)
					Info.newNormalAchieve = false;
				else if (JData.Achieve.m_dictAchieve[sAchieveID].m_byType == 1)
					Info.newDailyAchieve = false;
			}

			PageAchieve pg = SceneSys.JPage.obj.GetPageComponent<PageAchieve>();
			if (pg)
				pg.RefreshAchieve(sAchieveID, b);

			string rewards = string.Empty;
			// A random box sends three more lists after the header fields; every other reward type
			// is a single money value.
			if (t == EMoneyType.eRandomBox)
			{
				List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
				List<JItemInfo> listItemInfo = new List<JItemInfo>();
				List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();
				jEvt.Read().Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

				// These are not queued for the won-unit popup; their names go into the message box
				// instead, each followed by a comma and a space.
				AddUnits(listUnitInfo, false);
				AddItems(listItemInfo, false);
				foreach (JUnitInfo jInfo in listUnitInfo)
				{
					JDictUnitInfo jDictInfo = JData.GetUnitInfo(jInfo.m_sUnitID);
					if (jDictInfo != null)
						rewards += jDictInfo.m_strName + ", ";
				}
				foreach (JItemInfo jInfo in listItemInfo)
				{
					JDictItemInfo jDictInfo = JData.Item.GetItemInfo(jInfo.m_sItemID);
					if (jDictInfo != null)
						rewards += jDictInfo.m_strName + ", ";
				}
				foreach (JRewardEvlStone jStone in listRewardEvlStone)
				{
					EMoneyType type = new JAttrStone(jStone.m_eAttr).moneyType;
					short value = jStone.m_sCurValue;
					Info.SetMoney(type, value);
					rewards += JData.GetMoneyTypeText(type) + " x " + value.ToString() + ", ";
				}
			}
			else
			{
				Info.SetMoney(t, j);
				rewards = JData.GetMoneyTypeText(t) + " x " + i.ToString();
			}

			// The reward text is the argument of the UI0353 string.
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0353", rewards));

			return JError.eFRET_OK;
		}

		// PVP
		protected JError OnPVPCheckLastPoint_ACK(JEvent jEvt)
		{
			short sSeason = 0;
			byte byIsLastWin = 0;
			short sDefeat = 0;
			short sKill = 0;
			short sPoint = 0;
			short sPVPCompass = 0;
			short sChangePoint = 0;

			jEvt.Read().Get(ref sSeason).Get(ref byIsLastWin).Get(ref sDefeat).Get(ref sKill).Get(ref sPoint).Get(ref sPVPCompass).Get(ref sChangePoint);

			Info.sArenaPoint = sPoint;
			// The grade is worked out on the client from the point.
			Info.byArenaGrade = JData.PVP.GetPVPGrade(sPoint);
			GUIMgr.single.RefreshKeyPVP(sPVPCompass);
			if (Info.pgPVPList)
				Info.pgPVPList.RefreshMyInfo();

			// The record of the battles fought since the last look.
			if (byIsLastWin != 0)
			{
				// A non-zero byIsLastWin opens the history popup with the point, kills, defeats
				// and point change.
				PopupPVPHistory pop = SceneSys.JPage.obj.OpenPopup("PopupPVPHistory") as PopupPVPHistory;
				if (pop)
					pop.SetData(sPoint, sKill, sDefeat, sChangePoint);
			}

			return JError.eFRET_OK;
		}
		protected JError OnPVPReady_ACK(JEvent jEvt)
		{
			short sDefencePoint = 0;
			string strRivalNick = "-";
			int nRivalAccountUID = -1;
			long nRivalUnitUID = -1;
			short sRivalUnitID = -1;
			short sPVPCompass = 0;

			jEvt.Read().Get(ref sDefencePoint).Get(ref strRivalNick).Get(ref nRivalAccountUID)
				.Get(ref nRivalUnitUID).Get(ref sRivalUnitID).Get(ref sPVPCompass);

			Info.m_sArenaEnemyPoint = sDefencePoint;
			Info.m_strArenaEnemyNick = strRivalNick;
			Info.m_nArenaEnemyUnitUID = nRivalUnitUID;
			Info.m_sArenaEnemyUnitID = sRivalUnitID;
			// The PVP compass goes to the key display, as in the other PVP answers.
			GUIMgr.single.RefreshKeyPVP(sPVPCompass);

			PopupPVPReady pop = SceneSys.JPage.obj.OpenPopup("PopupPVPReady") as PopupPVPReady;
			if (pop)
				pop.SetUnitRenderID(nRivalUnitUID, sRivalUnitID);

			return JError.eFRET_OK;
		}
		protected JError OnPVPStart_ACK(JEvent jEvt)
		{
			Dictionary<long, JPVPUnitInfo> dictPVPUnitInfo = new Dictionary<long, JPVPUnitInfo>();
			List<JItemMinInfo> listItemMinInfo = new List<JItemMinInfo>();
			Dictionary<long, short> mapUnitLevel = new Dictionary<long, short>();

			jEvt.Read().Get(ref dictPVPUnitInfo).Get(ref listItemMinInfo).Get(ref mapUnitLevel);

			Info.m_dicPVPEnemyUnitList = dictPVPUnitInfo;
			Info.m_listPVPEnemyItemInfo = listItemMinInfo;
			Info.is_pvp = true;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnPVPFinish_ACK(JEvent jEvt)
		{
			int nRivalAccountUID = 0;
			int nIsFirstWin = 0;
			short sLastWin = 0;
			short sPVPCompass = 0;
			int nGold = 0;
			short sPoint = 0;

			jEvt.Read().Get(ref nRivalAccountUID).Get(ref nIsFirstWin).Get(ref sLastWin).Get(ref sPVPCompass).Get(ref nGold).Get(ref sPoint);

			GUIMgr.single.RefreshKeyPVP(sPVPCompass);

			PopupPVPResult pop = SceneSys.JPage.obj.OpenPopup("PopupPVPResult") as PopupPVPResult;
			// The change is the new point minus Info.sArenaPoint, which this handler leaves
			// unchanged: going from 1200 to 1235 shows 35.
			if (pop)
				pop.SetInfo(nGold, sPoint, (short)(sPoint - Info.sArenaPoint));
			SetResultPage(pop);

			return JError.eFRET_OK;
		}

		// Shop
		protected JError OnCubicChargeStart_ACK(JEvent jEvt)
		{
			int nAuthNum = 0;
			jEvt.Read().Get(ref nAuthNum);
			// Both purchase-start answers hand the server's auth number, as a string, to the
			// billing manager.
			StartPurchase(nAuthNum);
			return JError.eFRET_OK;
		}
		protected JError OnDailyCubicPackageBuyStart_ACK(JEvent jEvt)
		{
			int nAuthNum = 0;
			jEvt.Read().Get(ref nAuthNum);
			StartPurchase(nAuthNum);
			return JError.eFRET_OK;
		}
		protected void StartPurchase(int nAuthNum)
		{
			// The argument 2 or 3 of UI0340 tells which step stopped: billing not ready, or the
			// purchase not started.
			if (JBillingMgr.Obj.IsInit() == false)
			{
				Debug.LogWarning("StartPurchase Billing Not Init");
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "2"));
				return;
			}
			if (JBillingMgr.Obj.StartPurchase(nAuthNum.ToString()) == false)
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "3"));
		}
		protected JError OnCubicChargeFinish_ACK(JEvent jEvt)
		{
			int nRemainCubic = 0;

			jEvt.Read().Get(ref nRemainCubic);
			GUIMgr.single.RefreshCubic(nRemainCubic);
			// Marks the account's first cubic purchase.
			Info.jAccountInfo.m_bFirstBuyCubic = true;
			if (Info.pgHome)
				Info.pgHome.ActiveEvent2X();
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0341"));
			return JError.eFRET_OK;
		}
		protected JError OnDailyCubicPackageBuyFinish_ACK(JEvent jEvt)
		{
			int nRemainCubic = 0;
			byte byRemainDay = 0;

			jEvt.Read().Get(ref nRemainCubic).Get(ref byRemainDay);
			GUIMgr.single.RefreshCubic(nRemainCubic);
			Info.jAccountInfo.m_byRemainDay = byRemainDay;
			// The finish answer and the receipt answer set the same two fields and refresh the
			// same views.
			Info.jAccountInfo.m_bDailyCubicReceipt = true;
			if (Info.pgHome)
				Info.pgHome.RefreshDailyCubicDay();
			if (Info.puDailyCubicInfo)
				Info.puDailyCubicInfo.RefreshRemainDay();
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0341"));
			return JError.eFRET_OK;
		}
		protected JError OnDailyCubicReceipt_ACK(JEvent jEvt)
		{
			int nRemainCubic = 0;
			byte byRemainDay = 0;

			jEvt.Read().Get(ref nRemainCubic).Get(ref byRemainDay);
			GUIMgr.single.RefreshCubic(nRemainCubic);
			Info.jAccountInfo.m_byRemainDay = byRemainDay;
			Info.jAccountInfo.m_bDailyCubicReceipt = true;
			if (Info.pgHome)
				Info.pgHome.RefreshDailyCubicDay();
			if (Info.puDailyCubicInfo)
				Info.puDailyCubicInfo.RefreshRemainDay();
			return JError.eFRET_OK;
		}
		protected JError OnGoldCharge_ACK(JEvent jEvt)
		{
			int nLeftCubic = 0;
			int nLeftGold = 0;

			jEvt.Read().Get(ref nLeftCubic).Get(ref nLeftGold);

			Info.SetMoney(EMoneyType.eCubic, nLeftCubic);
			Info.SetMoney(EMoneyType.eGold, nLeftGold);

			return JError.eFRET_OK;
		}
		protected JError OnCompassCharge_ACK(JEvent jEvt)
		{
			byte byMoneyType = 0;
			int nLeftMoney = 0;
			byte byCompassType = 0;
			int nNewCompassCount = 0;

			jEvt.Read().Get(ref byMoneyType).Get(ref nLeftMoney).Get(ref byCompassType).Get(ref nNewCompassCount);

			Info.SetMoney((EMoneyType)byMoneyType, nLeftMoney);
			Info.SetMoney((EMoneyType)(byCompassType + 1), nNewCompassCount);	// 1 adventure, 2 boss, 3 DIM

			return JError.eFRET_OK;
		}
		protected JError OnFastBattleCharge_ACK(JEvent jEvt)
		{
			int nLeftCubic = 0;
			int nFastRemainTime = 0;

			jEvt.Read().Get(ref nLeftCubic).Get(ref nFastRemainTime);

			Info.SetMoney(EMoneyType.eCubic, nLeftCubic);
			Info.jAccountInfo.m_nFastBattleRemainTime = nFastRemainTime;

			return JError.eFRET_OK;
		}
		protected JError OnShopCostumeBuy_ACK(JEvent jEvt)
		{
			short sCostumeID = -1;
			byte byType = 0;
			int nValue = -1;
			jEvt.Read().Get(ref sCostumeID).Get(ref byType).Get(ref nValue);
			// The costume's price type and the money left of that type.
			Info.SetMoney((EMoneyType)byType, nValue);

			if (Info.jAccountInfo.m_listCostume.Contains(sCostumeID) == false)
				Info.jAccountInfo.m_listCostume.Add(sCostumeID);

			if (Info.pgCostume != null)
				Info.pgCostume.CostumeListRefresh(sCostumeID);

			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
			// shop_buying fills the message and is then emptied.
			Info.shop_buying = string.Empty;
			return JError.eFRET_OK;
		}
		protected JError OnCostumeChange_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			short sCostumeID = -1;
			jEvt.Read().Get(ref nUnitUID).Get(ref sCostumeID);

			short sLastCostumeID = -1;
			// A costume ID of -1 means taking the costume off: the unit's entry is removed, or
			// never created.
			if (Info.jAccountInfo.m_dicCostumeEquip.ContainsKey(nUnitUID) == false)
			{
				if (sCostumeID != -1)
					Info.jAccountInfo.m_dicCostumeEquip.Add(nUnitUID, sCostumeID);
			}
			else
			{
				// The previous costume is remembered so that its list entry is redrawn too.
				sLastCostumeID = Info.jAccountInfo.m_dicCostumeEquip[nUnitUID];
				if (sCostumeID != -1)
					Info.jAccountInfo.m_dicCostumeEquip[nUnitUID] = sCostumeID;
				else
					Info.jAccountInfo.m_dicCostumeEquip.Remove(nUnitUID);
			}

			if (Info.pgCostume != null)
			{
				Info.PreviewCostume(sCostumeID);
				WorldCostume.single.ReLoad();
				Info.pgCostume.UnitListRefresh(nUnitUID);
				Info.pgCostume.CostumeListRefresh(sCostumeID);
				// Both the new and the old costume entries are redrawn; -1 is passed when there
				// was no old one.
				Info.pgCostume.CostumeListRefresh(sLastCostumeID);
			}

			return JError.eFRET_OK;
		}
		protected JError OnSpeakerItemBuy_ACK(JEvent jEvt)
		{
			int nCubic = 0;
			short sNum = 0;

			jEvt.Read().Get(ref nCubic).Get(ref sNum);

			Info.SetMoney(EMoneyType.eCubic, nCubic);
			Info.jAccountInfo.m_sSpeakerItemNum = sNum;

			return JError.eFRET_OK;
		}
		protected JError OnSpeakerItemUse_ACK(JEvent jEvt)
		{
			short leftNum = 0;

			jEvt.Read().Get(ref leftNum);

			Info.jAccountInfo.m_sSpeakerItemNum = leftNum;
			if (Info.puChatLargeBox != null)
				Info.puChatLargeBox.RefreshChatBox();

			return JError.eFRET_OK;
		}

		// Friend
		protected JError OnFriendList_ACK(JEvent jEvt)
		{
			List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

			jEvt.Read().Get(ref listFriendInfo);

			// One handler serves three lists: the friend list rebuilds m_listFriendUID, the list
			// of requests sent rebuilds m_listFriendRequestUID, and the recommend list keeps no
			// UID list.
			if (jEvt.m_eEventID == EEventID.eFriendList_ACK)
			{
				Info.m_listFriendUID.Clear();
				foreach (JFriendInfo jInfo in listFriendInfo)
					Info.m_listFriendUID.Add(jInfo.m_nAccountUID);
			}
			else if (jEvt.m_eEventID == EEventID.eFriendListReqByMe_ACK)
			{
				Info.m_listFriendRequestUID.Clear();
				foreach (JFriendInfo jInfo in listFriendInfo)
					Info.m_listFriendRequestUID.Add(jInfo.m_nAccountUID);
			}

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
			{
				pg.RefreshGameFriendList(listFriendInfo);
				if (jEvt.m_eEventID == EEventID.eFriendListRecommend_ACK)
					pg.ActiveEmptySearchDesc(listFriendInfo.Count == 0);
			}

			return JError.eFRET_OK;
		}
		protected JError OnFriendListReqToMe_ACK(JEvent jEvt)
		{
			List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

			jEvt.Read().Get(ref listFriendInfo);

			// Kept for later; the new-friend flag is on while any request to this account is left.
			m_listReqToMeInfo = listFriendInfo;
			Info.newReqFriend = listFriendInfo.Count > 0;

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
				pg.RefreshGameFriendList(listFriendInfo);

			return JError.eFRET_OK;
		}
		protected JError OnFriendNickSearch_ACK(JEvent jEvt)
		{
			List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

			jEvt.Read().Get(ref listFriendInfo);

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
			{
				pg.RefreshGameFriendList(listFriendInfo);
				pg.ActiveEmptySearchDesc(listFriendInfo.Count == 0);
			}

			return JError.eFRET_OK;
		}
		protected JError OnFriendReq_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;

			jEvt.Read().Get(ref nAccountUID);

			// The request is recorded once, and the requested account leaves the shown list.
			if (!Info.m_listFriendRequestUID.Contains(nAccountUID))
				Info.m_listFriendRequestUID.Add(nAccountUID);

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
				pg.RemoveItemList(nAccountUID);
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0341"));

			return JError.eFRET_OK;
		}
		protected JError OnFriendReqAccept_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;

			jEvt.Read().Get(ref nAccountUID);

			// Accepting removes the request from the kept list and adds the friend once.
			m_listReqToMeInfo.RemoveAll(jInfo => jInfo.m_nAccountUID == nAccountUID);
			if (!Info.m_listFriendUID.Contains(nAccountUID))
				Info.m_listFriendUID.Add(nAccountUID);

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
				pg.RemoveItemList(nAccountUID);

			return JError.eFRET_OK;
		}
		protected JError OnFriendRemove_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;
			jEvt.Read().Get(ref nAccountUID);

			// The ID chooses the list that loses the UID: a friend deletion, the cancel of my
			// request, or the rejection of a request made to me.
			if (jEvt.m_eEventID == EEventID.eFriendDel_ACK)
				Info.m_listFriendUID.Remove(nAccountUID);
			else if (jEvt.m_eEventID == EEventID.eFriendReqDel_ACK)
				Info.m_listFriendRequestUID.Remove(nAccountUID);
			else
				m_listReqToMeInfo.RemoveAll(jInfo => jInfo.m_nAccountUID == nAccountUID);

			// Closes the confirmation box if it is still on top.
			ClosePopup("PopupMsgBoxOK");

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
				pg.RemoveItemList(nAccountUID);

			return JError.eFRET_OK;
		}
		protected JError OnFriendPointSend_ACK(JEvent jEvt)
		{
			short sLeftPoint = 0;
			int nAccountUID = -1;
			int nReceivePoint = 0;

			jEvt.Read().Get(ref sLeftPoint).Get(ref nAccountUID).Get(ref nReceivePoint);

			Info.SetMoney(EMoneyType.eFriendPoint, sLeftPoint);

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
				pg.RefreshSendPointBtn(nAccountUID, nReceivePoint);

			return JError.eFRET_OK;
		}
		protected JError OnFriendPointSendAll_ACK(JEvent jEvt)
		{
			short sLeftPoint = 0;
			Dictionary<int, int> dictResult = new Dictionary<int, int>();

			jEvt.Read().Get(ref sLeftPoint).Get(ref dictResult);

			Info.SetMoney(EMoneyType.eFriendPoint, sLeftPoint);

			PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
			if (pg)
			{
				// Each pair is an account UID and the points it received.
				foreach (KeyValuePair<int, int> kvp in dictResult)
					pg.RefreshSendPointBtn(kvp.Key, kvp.Value);
				pg.RefreshSendPointAllBtn();
			}

			return JError.eFRET_OK;
		}
		protected JError OnVisit_ACK(JEvent jEvt)
		{
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			List<JUnitDequeInfo> listUnitDeque = new List<JUnitDequeInfo>();
			Dictionary<long, short> mapLevelUnit = new Dictionary<long, short>();
			byte byPartyIndex = 1;

			jEvt.Read().Get(ref listUnitInfo).Get(ref listUnitDeque).Get(ref mapLevelUnit).Get(ref byPartyIndex);

			// Kept in Info for the VisitHome scene, which opens next.
			Info.m_listVisitUnitInfo = listUnitInfo;
			Info.m_listVisitUnitDequeInfo = listUnitDeque;
			SceneSys.SceneMgr.single.OpenScene("VisitHome");

			return JError.eFRET_OK;
		}

		// Post
		protected JError OnPostList_ACK(JEvent jEvt)
		{
			List<JPostList> listPostList = new List<JPostList>();
			jEvt.Read().Get(ref listPostList);

			// Kept so that the receipt answers can trim it and recompute Info.newPost.
			m_listPostList = listPostList;
			Info.newPost = listPostList.Count > 0;
			if (Info.puPostList)
				Info.puPostList.DivideList(listPostList);

			return JError.eFRET_OK;
		}
		protected JError OnPostListReceipt_ACK(JEvent jEvt)
		{
			List<JPostListReceipt> listPostResult = new List<JPostListReceipt>();
			jEvt.Read().Get(ref listPostResult);

			// Receiving all shows the rewards one by one (show_next_reward).
			PopupMultipleReward pop = jEvt.m_eEventID == EEventID.ePostListReceiptAll_ACK ? SceneSys.JPage.obj.OpenPopup("PopupMultipleReward") as PopupMultipleReward : null;
			foreach (JPostListReceipt jResult in listPostResult)
			{
				// Each receipt sets the money to m_nCurValue, while the popup lists m_nGetValue,
				// the amount gained.
				Info.SetMoney((EMoneyType)jResult.m_byRewardType, jResult.m_nCurValue);
				if (pop)
					pop.listAmountsMaterial.Add(new PopupMultipleReward.AmountsMaterial((EMoneyType)jResult.m_byRewardType, jResult.m_nGetValue));
				// The received post leaves the kept list and the open post popup.
				m_listPostList.RemoveAll(jPost => jPost.m_nPostUID == jResult.m_nPostUID);
				if (Info.puPostList)
					Info.puPostList.RemoveItem(jResult.m_nPostUID);
			}
			// newPost stays true while any kept post is left.
			Info.newPost = m_listPostList.Count > 0;
			if (pop)
				pop.ShowNextProduct();

			return JError.eFRET_OK;
		}
		protected JError OnPostCouponPay_ACK(JEvent jEvt)
		{
			long nPostUID = -1;
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			List<JItemInfo> listItemInfo = new List<JItemInfo>();

			jEvt.Read().Get(ref nPostUID).Get(ref listUnitInfo).Get(ref listItemInfo);

			m_listPostList.RemoveAll(jPost => jPost.m_nPostUID == nPostUID);
			if (Info.puPostList)
				Info.puPostList.RemoveItem(nPostUID);
			AddUnits(listUnitInfo, true);
			AddItems(listItemInfo, true);
			ShowWonUnitsAndItems();

			return JError.eFRET_OK;
		}

		// DIM
		protected JError OnDIMList_ACK(JEvent jEvt)
		{
			List<short> listDunID = new List<short>();
			short sRemainCount = 0;
			short sMissionID = 0;

			jEvt.Read().Get(ref listDunID).Get(ref sRemainCount).Get(ref sMissionID);

			// The DIM compass count is set to the remaining count that was sent.
			Info.SetMoney(EMoneyType.eDimCompass, sRemainCount);
			if (Info.pgPVEList)
				Info.pgPVEList.SetCurList(listDunID, sMissionID);

			return JError.eFRET_OK;
		}
		protected JError OnDIMStart_ACK(JEvent jEvt)
		{
			short sDunID = 0;
			JCollegueUnitInfo jColleague = new JCollegueUnitInfo();

			jEvt.Read().Get(ref sDunID).Get(ref jColleague);

			Info.m_sCurSelectedWeeklyDunID = sDunID;
			Info.m_jCollegeUnit = jColleague;
			Info.is_pvp = false;
			Info.m_eCurDunType = EDunType.eDunDim;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnDIMFinish_ACK(JEvent jEvt)
		{
			short sDunID = -1;
			bool bClear = false;
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			List<JItemInfo> listItemInfo = new List<JItemInfo>();
			List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();

			jEvt.Read().Get(ref bClear).Get(ref sDunID);
			if (bClear)
			{
				jEvt.Read().Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

				// the result popup keeps the dropped units and items as it shows them (ShowNextReward)
				AddEvlStones(listRewardEvlStone);
			}

			PopupWeeklyResult pop = SceneSys.JPage.obj.OpenPopup("PopupWeeklyResult") as PopupWeeklyResult;
			if (pop)
			{
				// A failure passes the empty lists that were made above.
				pop.SetInfo(listUnitInfo, listItemInfo, listRewardEvlStone);
				pop.ChangeResultInfo(bClear);
			}
			SetResultPage(pop);

			return JError.eFRET_OK;
		}

		// Tower
		protected JError OnTowerStart_ACK(JEvent jEvt)
		{
			short sFloor = 0;
			short sAdvCompass = 0;
			jEvt.Read().Get(ref sFloor).Get(ref sAdvCompass);

			Info.m_sCurTowerFloor = sFloor;
			GUIMgr.single.RefreshKeyAdv(sAdvCompass);
			Info.is_pvp = false;
			Info.m_eCurDunType = EDunType.eDunTower;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnTowerFinish_ACK(JEvent jEvt)
		{
			bool bClear = false;
			short sFloor = 0;
			byte byMoneyType = 0;
			int nRewardVal = 0;
			int nCurValue = 0;
			List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
			List<JItemInfo> listItemInfo = new List<JItemInfo>();
			List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();
			// The floor played comes from OnTowerStart_ACK, not from sFloor; on a clear, sFloor
			// becomes the account's tower floor.
			short sPlayFloor = Info.m_sCurTowerFloor;

			jEvt.Read().Get(ref bClear).Get(ref sFloor);
			if (bClear)
			{
				jEvt.Read().Get(ref byMoneyType).Get(ref nRewardVal).Get(ref nCurValue)
					.Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

				// the result popup keeps the money, units and items as it shows them (ShowReward)
				Info.jAccountInfo.m_sTowerFloor = sFloor;
				AddEvlStones(listRewardEvlStone);
			}

			PopupTowerResult pop = SceneSys.JPage.obj.OpenPopup("PopupTowerResult") as PopupTowerResult;
			if (pop)
			{
				pop.SetDunName(sPlayFloor);
				pop.SetSuccess(bClear);
				if (bClear)
					pop.SetRewardInfo(sPlayFloor, (EMoneyType)byMoneyType, nRewardVal, nCurValue, listUnitInfo, listItemInfo, listRewardEvlStone);
				// StartShow runs after the success flag and the rewards have been set.
				pop.StartShow();
			}
			SetResultPage(pop);

			return JError.eFRET_OK;
		}

		// Guild
		protected void SetMyGuild(JGuildInfo jGuildInfo)
		{
			// Only the UID and the grade are copied; a UID of -1 means no guild.
			Info.jAccountInfo.m_jGuildInfo.m_nGuildUID = jGuildInfo.m_nGuildUID;
			Info.jAccountInfo.m_jGuildInfo.m_byGuildGrade = jGuildInfo.m_byGuildGrade;
			Info.bJoinGuild = jGuildInfo.m_nGuildUID != -1;
		}
		protected JError OnGuildCreate_ACK(JEvent jEvt)
		{
			JGuildInfo jGuildInfo = new JGuildInfo();
			int nLeftGold = 0;

			jEvt.Read().Get(ref jGuildInfo).Get(ref nLeftGold);

			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			SetMyGuild(jGuildInfo);
			// Joins the guild chat once the account data shows the guild.
			JChatNetClient.Obj.Guild_Chat_Join_REQ();

			SceneSys.JPage.obj.ClosePopup();
			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.SetInfo(new List<JGuildListInfo>(), new List<JGuildListInfo>(), new List<JGuildUserListInfo>(), jGuildInfo);

			return JError.eFRET_OK;
		}
		protected JError OnGuildList_ACK(JEvent jEvt)
		{
			List<JGuildListInfo> listMyGuildReqGuildListInfo = new List<JGuildListInfo>();
			List<JGuildListInfo> listGuildRecommendInfo = new List<JGuildListInfo>();
			List<JGuildUserListInfo> listMyGuildReqUserListInfo = new List<JGuildUserListInfo>();
			JGuildInfo jMyGuildInfo = new JGuildInfo();

			jEvt.Read().Get(ref listMyGuildReqGuildListInfo).Get(ref listGuildRecommendInfo).Get(ref jMyGuildInfo).Get(ref listMyGuildReqUserListInfo);

			SetMyGuild(jMyGuildInfo);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.SetInfo(listMyGuildReqGuildListInfo, listGuildRecommendInfo, listMyGuildReqUserListInfo, jMyGuildInfo);

			return JError.eFRET_OK;
		}
		protected JError OnGuildJoinReq_ACK(JEvent jEvt)
		{
			JGuildListInfo jListInfo = new JGuildListInfo();

			jEvt.Read().Get(ref jListInfo);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.RequestAddItem(jListInfo);

			return JError.eFRET_OK;
		}
		protected JError OnGuildJoinReqCancel_ACK(JEvent jEvt)
		{
			int nGuildUID = -1;

			jEvt.Read().Get(ref nGuildUID);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.RemoveGuildListItem(nGuildUID, PageGuild.EListType.eGuildRequest);

			return JError.eFRET_OK;
		}
		protected JError OnGuildReqAccept_ACK(JEvent jEvt)
		{
			JGuildUserListInfo jUserInfo = new JGuildUserListInfo();

			jEvt.Read().Get(ref jUserInfo);

			// The chat server is told about the new member before the page moves the user from the
			// request list to the member list.
			JChatNetClient.Obj.Guild_Chat_Accept_Join_NOT(jUserInfo.m_nAccountUID);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
			{
				pg.RemoveGuildUserItem(jUserInfo.m_nAccountUID, PageGuild.EListType.eGuildReqUser);
				pg.UserAddItem(jUserInfo);
			}

			return JError.eFRET_OK;
		}
		protected JError OnGuildReqReject_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;

			jEvt.Read().Get(ref nAccountUID);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.RemoveGuildUserItem(nAccountUID, PageGuild.EListType.eGuildReqUser);

			return JError.eFRET_OK;
		}
		protected JError OnGuildUserKick_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;

			jEvt.Read().Get(ref nAccountUID);

			// The chat server is told about the kick before the page drops the member.
			JChatNetClient.Obj.Guild_Chat_Kick_Withdrawal_NOT(nAccountUID);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.RemoveGuildUserItem(nAccountUID, PageGuild.EListType.eGuildUser);

			return JError.eFRET_OK;
		}
		protected JError OnGuildInfo_ACK(JEvent jEvt)
		{
			JGuildInfo jGuildInfo = new JGuildInfo();

			jEvt.Read().Get(ref jGuildInfo);

			// Opens the popup first and then finds it through GetPageComponent to fill it.
			SceneSys.JPage.obj.OpenPopup("PopupGuildInfo");
			PopupGuildInfo pu = SceneSys.JPage.obj.GetPageComponent<PopupGuildInfo>();
			if (pu)
				pu.SetGuildInfo(jGuildInfo);

			return JError.eFRET_OK;
		}
		protected JError OnGuildIntroChange_ACK(JEvent jEvt)
		{
			string strIntro = string.Empty;

			jEvt.Read().Get(ref strIntro);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.SetGuildIntro(strIntro);

			return JError.eFRET_OK;
		}
		protected JError OnGuildSearch_ACK(JEvent jEvt)
		{
			List<JGuildListInfo> listGuildInfo = new List<JGuildListInfo>();

			jEvt.Read().Get(ref listGuildInfo);

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
			{
				pg.RefreshGuildList(listGuildInfo, PageGuild.EListType.eGuildRecommend);
				pg.ActiveRecommendEmptyDesc(listGuildInfo.Count == 0);
			}

			return JError.eFRET_OK;
		}
		protected JError OnGuildUserGradeChange_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;
			byte byGrade = 0;

			jEvt.Read().Get(ref nAccountUID).Get(ref byGrade);

			// Only a change to this account updates the account's own grade.
			if (nAccountUID == m_nAccountUID)
				Info.jAccountInfo.m_jGuildInfo.m_byGuildGrade = byGrade;

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.ChangeUserGrade(nAccountUID, byGrade);

			return JError.eFRET_OK;
		}
		protected JError OnGuildAllMessage_ACK(JEvent jEvt)
		{
			int nLeftGold = 0;

			jEvt.Read().Get(ref nLeftGold);

			Info.SetMoney(EMoneyType.eGold, nLeftGold);
			SceneSys.JPage.obj.ClosePopup();

			return JError.eFRET_OK;
		}
		protected JError OnGuildLeave_ACK(JEvent jEvt)
		{
			// Breakup and withdrawal leave the guild chat in different ways; the account's guild
			// data is reset the same way for both.
			if (jEvt.m_eEventID == EEventID.eGuildBreakup_ACK)
				JChatNetClient.Obj.Guild_Chat_Breakup_REQ();
			else
				JChatNetClient.Obj.Guild_Chat_Withdrawal_REQ();

			Info.jAccountInfo.m_jGuildInfo.m_nGuildUID = -1;
			Info.jAccountInfo.m_jGuildInfo.m_byGuildGrade = 0;
			Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
			Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;
			Info.bJoinGuild = false;
			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
			{
				pg.m_bMyGuildExist = false;
				pg.ChangeGuildInfoTabType(PageGuild.EInfoTabType.eGuildList);
			}

			// Asks for the guild lists again; OnGuildList_ACK then redraws the page.
			GuildList_REQ();

			return JError.eFRET_OK;
		}
		protected JError OnGuildDonatePointBuy_ACK(JEvent jEvt)
		{
			byte byMoneyType = 0;
			int nLeftMoney = 0;
			int nWeekPoint = 0;
			int nTotalPoint = 0;
			int nGuildPoint = 0;

			jEvt.Read().Get(ref byMoneyType).Get(ref nLeftMoney).Get(ref nWeekPoint).Get(ref nTotalPoint).Get(ref nGuildPoint);

			Info.SetMoney((EMoneyType)byMoneyType, nLeftMoney);
			// Marks the donation as done for the account.
			Info.jAccountInfo.m_jGuildInfo.m_bGuildDonate = true;
			SceneSys.JPage.obj.ClosePopup();

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.ChangeDonateInfo(nWeekPoint, nTotalPoint, nGuildPoint);

			return JError.eFRET_OK;
		}
		protected JError OnGuildBuffBuy_ACK(JEvent jEvt)
		{
			string strBuffID = string.Empty;
			short sRemainTime = 0;
			int nGuildPoint = 0;

			jEvt.Read().Get(ref strBuffID).Get(ref sRemainTime).Get(ref nGuildPoint);

			Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = strBuffID;
			Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = sRemainTime;
			SceneSys.JPage.obj.ClosePopup();

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
			{
				pg.SetCurGuildPoint(nGuildPoint);
				pg.RefreshGuildBuffBenefit();
			}

			return JError.eFRET_OK;
		}
		protected JError OnGuildBuffClear_ACK(JEvent jEvt)
		{
			Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
			Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;

			PageGuild pg = SceneSys.JPage.obj.GetPageComponent<PageGuild>();
			if (pg)
				pg.RefreshGuildBuffBenefit();

			return JError.eFRET_OK;
		}

		// Guild raid
		protected JError OnGuildRaidGetList_ACK(JEvent jEvt)
		{
			List<JGuildRaidUserRankInfo> listRaidUserRankInfo = new List<JGuildRaidUserRankInfo>();
			short sMonsterID = -1;
			byte byPlayCount = 0;
			int nMyGuildRank = 0;
			int nTotalGuildCount = 0;
			short sRemainTime = 0;
			bool bGenerate = false;

			jEvt.Read().Get(ref listRaidUserRankInfo).Get(ref sMonsterID).Get(ref byPlayCount)
				.Get(ref nMyGuildRank).Get(ref nTotalGuildCount).Get(ref sRemainTime).Get(ref bGenerate);

			// The flag is stored even when the raid page is closed.
			Info.bEnableGuildRaid = bGenerate;
			if (Info.pgGuildRaid)
				Info.pgGuildRaid.SetGuildRaidInfo(listRaidUserRankInfo, sMonsterID, byPlayCount, nMyGuildRank, nTotalGuildCount, sRemainTime, bGenerate);

			return JError.eFRET_OK;
		}
		protected JError OnGuildRaidStart_ACK(JEvent jEvt)
		{
			List<JCollegueUnitInfo> listEnemyInfo = new List<JCollegueUnitInfo>();

			jEvt.Read().Get(ref listEnemyInfo);

			Info.m_listExternCollegeUnit = listEnemyInfo;
			Info.is_pvp = false;
			Info.m_eCurDunType = EDunType.eDunGuildRaid;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnGuildRaidFinish_ACK(JEvent jEvt)
		{
			byte byPlayCount = 0;
			float fPoint = 0f;
			jEvt.Read().Get(ref byPlayCount).Get(ref fPoint);

			PopupGuildRaidResult pop = SceneSys.JPage.obj.OpenPopup("PopupGuildRaidResult") as PopupGuildRaidResult;
			if (pop)
				pop.SetInfo(byPlayCount, (int)fPoint);
			SetResultPage(pop);

			return JError.eFRET_OK;
		}
		protected JError OnGuildRaidRankGetAll_ACK(JEvent jEvt)
		{
			List<JGuildRaidRankInfo> listGuildRankInfo = new List<JGuildRaidRankInfo>();
			int nMyRank = 0;

			jEvt.Read().Get(ref listGuildRankInfo).Get(ref nMyRank);

			if (Info.pgGuildRaid)
				Info.pgGuildRaid.RefreshGuildUserList(listGuildRankInfo, PageGuildRaid.ERaidListType.eCurGuildRank, nMyRank);

			return JError.eFRET_OK;
		}
		protected JError OnGuildRaidLastRankGetAll_ACK(JEvent jEvt)
		{
			List<JGuildRaidRankInfo> listGuildRankInfo = new List<JGuildRaidRankInfo>();
			int nMyRank = 0;

			jEvt.Read().Get(ref listGuildRankInfo).Get(ref nMyRank);

			if (Info.pgGuildRaid)
				Info.pgGuildRaid.RefreshGuildUserList(listGuildRankInfo, PageGuildRaid.ERaidListType.ePrevGuildRank, nMyRank);

			return JError.eFRET_OK;
		}
		protected JError OnGuildRaidUserRankGetAll_ACK(JEvent jEvt)
		{
			List<JGuildRaidUserRankInfo> listUserRankInfo = new List<JGuildRaidUserRankInfo>();

			jEvt.Read().Get(ref listUserRankInfo);

			if (Info.pgGuildRaid)
				Info.pgGuildRaid.RefreshGuildUserList(listUserRankInfo, PageGuildRaid.ERaidListType.eUser);

			return JError.eFRET_OK;
		}

		// World boss
		protected JError OnWorldBossList_ACK(JEvent jEvt)
		{
			bool bGenerate = false;
			short sMonID = -1;
			short sRemainTime = 0;
			byte byPlayCount = 0;
			int nRank = 0;
			int nTotCount = 0;
			float fPoint = 0f;

			jEvt.Read().Get(ref bGenerate).Get(ref sMonID).Get(ref sRemainTime).Get(ref byPlayCount).Get(ref nRank).Get(ref nTotCount).Get(ref fPoint);

			// The flag is stored even when the dungeon list page is closed.
			Info.bEnableWorldBoss = bGenerate;
			if (Info.pgPVEList)
				Info.pgPVEList.SetWorldBossInfo(bGenerate, sMonID, sRemainTime, byPlayCount, nRank, nTotCount, fPoint);

			return JError.eFRET_OK;
		}
		protected JError OnWorldBossRankList_ACK(JEvent jEvt)
		{
			List<JWorldBossRankInfo> listRank = new List<JWorldBossRankInfo>();

			jEvt.Read().Get(ref listRank);

			if (Info.pgPVEList)
				Info.pgPVEList.SetListRank(listRank);

			return JError.eFRET_OK;
		}
		protected JError OnWorldBossStart_ACK(JEvent jEvt)
		{
			List<JCollegueUnitInfo> listColleagueInfo = new List<JCollegueUnitInfo>();

			jEvt.Read().Get(ref listColleagueInfo);

			Info.m_listExternCollegeUnit = listColleagueInfo;
			Info.is_pvp = false;
			Info.m_eCurDunType = EDunType.eDunWorldBoss;
			StartBattle();

			return JError.eFRET_OK;
		}
		protected JError OnWorldBossFinish_ACK(JEvent jEvt)
		{
			byte byPlayCount = 0;
			float fPoint = 0f;
			jEvt.Read().Get(ref byPlayCount).Get(ref fPoint);

			PopupWorldBossResult pop = SceneSys.JPage.obj.OpenPopup("PopupWorldBossResult") as PopupWorldBossResult;
			if (pop)
				pop.SetInfo(byPlayCount, (int)fPoint);
			SetResultPage(pop);

			return JError.eFRET_OK;
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		//  Network thread
		//////////////////////////////////////////////////////////////////////////
		#region NET
		public short GetAuthCode()
		{
			return m_sAuthCode;
		}

		/// <summary>
		/// 서버 종료
		/// </summary>
		public void Shutdown()
		{
			// Loop sees this after its current sleep or request. Join waits up to 5 s; then
			// Interrupt wakes a sleeping thread, whose ThreadInterruptedException Loop catches,
			// and Join waits 1 s more.
			m_bLoopRun = false;
			if (!m_thLoop.Join(5000))
			{
				m_thLoop.Interrupt();
				m_thLoop.Join(1000);
			}
			SocketClose();
		}

		public void PushSendEvt(JEvent jEvt)
		{
			// A null event is ignored.
			if (jEvt != null)
			{
				lock (m_lockObject)
				{
					m_queWait.Enqueue(jEvt);
				}
			}
		}

		protected void Loop()
		{
			try
			{
				while (m_bLoopRun)
				{
					// Polls every 50 ms; requests queued in the meantime are sent in the next
					// round.
					Thread.Sleep(50);

					// The filled wait queue becomes the process queue, and the emptied process
					// queue takes new requests; only this swap is under the lock, so PushSendEvt
					// never waits for network I/O.
					Queue<JEvent> queTemp = m_queProcess;
					lock (m_lockObject)
					{
						m_queProcess = m_queWait;
						m_queWait = queTemp;
					}
					// Requests go out one at a time in queue order; a failure does not stop the
					// rest of the batch.
					while (m_queProcess.Count > 0)
					{
						// The request stays queued while SendEvt sends it and reads its answer, and leaves the queue after that (or its failure)
						JEvent jEvt = m_queProcess.Peek();
						if (!SendEvt(jEvt))
						{
							Debug.LogError("JNetClient SendEvt Error : " + jEvt.m_eEventID.ToString());
							m_bLostConnection = true;

							// The page waiting for the answer hears of the failure
							JEvent jFail = new JEvent(JEventAck.GetAckID(jEvt.m_eEventID));
							jFail.m_eRetValue = JError.eFRET_FAILED;
							lock (m_queReceiveEvt)
							{
								m_queReceiveEvt.Enqueue(jFail);
							}
						}
						m_queProcess.Dequeue();
					}
				}
			}
			catch (ThreadInterruptedException)
			{
			}
			catch (Exception e)
			{
				Debug.LogError("JNetClient Loop Exception : " + e.ToString());
			}
		}

		// Connect, Send, Receive, SocketClose for one request
		protected bool SendEvt(JEvent jEvt)
		{
			// When the connection fails, the request fails without being sent.
			if (!Connect())
				return false;

			// 60 s limit for each blocking Send and Receive call.
			m_socClient.ReceiveTimeout = 60000;
			m_socClient.SendTimeout = 60000;

			// Receive runs only after a complete send.
			bool bResult = Send(jEvt) && Receive();

			// The socket is closed after every request, whether it succeeded or not.
			SocketClose();
			return bResult;
		}

		protected bool Send(JEvent evtSend)
		{
			try
			{
				JEventBuff jPacket = new JEventBuff();
				// Header: 16-bit event ID, account UID, auth code, then the body bytes.
				jPacket.Put((short)evtSend.m_eEventID).Put(m_nAccountUID).Put(m_sAuthCode).Put(evtSend.m_jBuff.m_listBuff);

				// Header and body are encrypted together, and a 16-bit total length goes in front
				// unencrypted: 30 encrypted bytes make a 32-byte packet whose first two bytes hold
				// 32 in BitConverter's byte order.
				byte[] byEncMsg = UtilSys.JUtil.EncryptData(jPacket.m_listBuff.ToArray());
				byte[] byData = new byte[byEncMsg.Length + sizeof(short)];
				BitConverter.GetBytes((short)byData.Length).CopyTo(byData, 0);
				byEncMsg.CopyTo(byData, sizeof(short));

				int nSent = 0;
				// Send can take only part of the buffer, so it is called until every byte has
				// gone.
				while (nSent < byData.Length)
				{
					nSent += m_socClient.Send(byData, nSent, byData.Length - nSent, SocketFlags.None);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("JNetClient Send Ex : " + e.ToString());
				return false;
			}
			return true;
		}

		protected bool Receive()
		{
			byte[] recvBuff = new byte[2048];
			List<byte> recvData = new List<byte>();
			int nPacketSize = 0;
			try
			{
				// Reads until the 2-byte length has arrived and the buffer holds that many bytes;
				// the length counts itself, and any bytes beyond it are not used.
				while (nPacketSize == 0 || recvData.Count < nPacketSize)
				{
					int rcvCount = m_socClient.Receive(recvBuff, SocketFlags.None);
					// 0 bytes means the server closed the connection.
					if (rcvCount == 0)
					{
						Debug.Log("Disconnected by Server");
						return false;
					}
					for (int i = 0; i < rcvCount; i++)
						recvData.Add(recvBuff[i]);

					// The length is read once, from the first two bytes received.
					if (nPacketSize == 0 && recvData.Count >= sizeof(short))
						nPacketSize = BitConverter.ToInt16(recvData.ToArray(), 0);
				}

				// After the prefix is removed, a length of 100 leaves 98 encrypted bytes to
				// decrypt.
				recvData.RemoveRange(0, sizeof(short));
				byte[] arrDecData;
				UtilSys.JUtil.DecryptData(recvData.GetRange(0, nPacketSize - sizeof(short)).ToArray(), out arrDecData);

				short sEventID = -1;
				short sRetValue = -1;
				Dictionary<short, byte> dictAchComList = new Dictionary<short, byte>();
				JEventBuff packet = new JEventBuff(arrDecData);
				// Answer header: 16-bit event ID, 16-bit result code and the achievement pairs;
				// the rest of the packet becomes the event's body.
				packet.Get(ref sEventID).Get(ref sRetValue).Get(ref dictAchComList);

				JEvent evtRecv = new JEvent((EEventID)sEventID);
				evtRecv.m_eRetValue = (JError)sRetValue;
				packet.Get(ref evtRecv.m_jBuff.m_listBuff);
				Debug.Log("[RECV: ]" + evtRecv.m_eEventID.ToString());

				// The answer and its achievement pairs are added under the same lock that Dispatch
				// takes.
				lock (m_queReceiveEvt)
				{
					m_listAchRecv.AddRange(dictAchComList);
					m_queReceiveEvt.Enqueue(evtRecv);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("JNetClient Receive Ex : " + e.ToString());
				return false;
			}
			return true;
		}

		protected void SocketClose()
		{
			if (m_socClient != null)
			{
				// Shutdown only on a connected socket; Close in every case.
				if (m_socClient.Connected)
					m_socClient.Shutdown(SocketShutdown.Both);
				m_socClient.Close();
				m_socClient = null;
			}
			m_bConnect = false;
		}

		// The server chosen in FeiraSky.txt (Info.InitCore)
		protected IPEndPoint GetServerEndPoint()
		{
			if (Info._listServers.Count == 0)
				return null;

			// A selection out of range is clamped: index 5 with three servers picks the last one,
			// index 2.
			Info.ServerInfo server = Info._listServers[Mathf.Clamp(Info._nSelServer, 0, Info._listServers.Count - 1)];
			IPAddress ipAddress;
			// A host that is not written as an IP address is resolved by DNS, and its first
			// address is used.
			if (!IPAddress.TryParse(server.ip, out ipAddress))
			{
				try
				{
					ipAddress = Dns.GetHostAddresses(server.ip)[0];
				}
				catch (Exception e)
				{
					Debug.LogError("JNetClient server address Exception : " + e.ToString());
					return null;
				}
			}
			return new IPEndPoint(ipAddress, server.port);
		}

		protected bool Connect()
		{
			// A socket left over from before is closed first.
			if (m_socClient != null)
				SocketClose();

			IPEndPoint ipEndPoint = GetServerEndPoint();
			if (ipEndPoint == null)
			{
				Debug.LogError("JNetClient no server in the server list");
				return false;
			}

			// Up to 4 tries; each ends early when Shutdown has cleared m_bLoopRun.
			for (int nTryCount = 0; nTryCount < 4; ++nTryCount)
			{
				try
				{
					if (!m_bLoopRun)
						return false;

					// Reset so that the wait below sees only this attempt's callback.
					m_evtConnect.Reset();
					m_socClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

					// The socket is passed as the state, so OnConnectResult can tell it apart from
					// a later one.
					IAsyncResult beginCon = m_socClient.BeginConnect(ipEndPoint, OnConnectResult, m_socClient);
					// After 5 s without a result, the socket is dropped and closed; when that
					// attempt's callback runs, its socket no longer matches m_socClient.
					if (beginCon != null && beginCon.AsyncWaitHandle.WaitOne(5000, true) == false)
					{
						Debug.LogError("Connect Time out ");
						Socket socTimeout = m_socClient;
						m_socClient = null;
						socTimeout.Close();
						m_bConnect = false;
					}
					// Waits up to 0.5 s for the callback to report; without it, the next try
					// starts.
					if (!m_evtConnect.WaitOne(500, true))
					{
						Debug.LogError("m_evtConnect WaitOne Error");
						continue;
					}
					// m_bConnect is false after a refused or timed-out connect, so the loop tries
					// again.
					if (m_bConnect)
						break;
				}
				catch (Exception e)
				{
					Debug.LogError("Connect Exception : " + e.ToString());
				}
			}

			// False after four failed tries.
			return m_bConnect;
		}

		protected void OnConnectResult(IAsyncResult result)
		{
			Socket sender = (Socket)result.AsyncState;
			if (sender == null)
				return;

			// Only the result for the current socket counts; a callback for an older socket is
			// only logged.
			if (m_socClient != null && m_socClient == sender)
			{
				bool bConnect = true;
				try
				{
					sender.EndConnect(result);
				}
				catch (Exception e)
				{
					if (sender == m_socClient)
						m_socClient = null;
					sender.Close();
					bConnect = false;
					Debug.LogError("OnConnectResult Exception : " + e.ToString());
				}
				m_bConnect = bConnect;
			}
			else
			{
				Debug.LogError("OnConnectResult Error");
			}
			// Set in every case, so the wait in Connect ends.
			m_evtConnect.Set();
		}

		/// <summary>
		/// Runs the answers received, on the main thread (DispatcherCommon.Update).
		/// </summary>
		public void Dispatch()
		{
			// The lost-connection flag raised by the network thread shows the shutdown popup once,
			// unless that popup is already the current page.
			if (m_bLostConnection && SceneSys.JPage.obj != null)
			{
				m_bLostConnection = false;
				if (SceneSys.JPage.obj.GetCurPageName() != "PopupMsgBoxShutdown")
					SceneSys.JPage.obj.PopupShutdown(Strings.GetSTR("UI0488"));
			}

			// A quick check before taking the lock; the dequeue below is done under the lock.
			if (m_queReceiveEvt.Count == 0)
				return;

			JEvent jEvt;
			lock (m_queReceiveEvt)
			{
				// One answer per call, so at most one handler runs per frame.
				jEvt = m_queReceiveEvt.Dequeue();
				// The achievement pairs of all answers received so far move to Info together with
				// this one.
				for (int i = 0; i < m_listAchRecv.Count; ++i)
					Info.m_listAchComList.Add(m_listAchRecv[i]);
				m_listAchRecv.Clear();
			}

			if (SceneSys.JPage.obj != null)
				SceneSys.JPage.obj.CloseWait();

			if (jEvt.m_eRetValue != JError.eFRET_OK)
			{
				Debug.LogError("Dispatch Error: " + jEvt.m_eRetValue.ToString() + " " + jEvt.m_eEventID.ToString());
				// Failed answers never reach their handler.
				OnError(jEvt);
				return;
			}

			EvtFun evtFun = GetEvtHandler((int)jEvt.m_eEventID);
			if (evtFun != null)
			{
				evtFun(jEvt);
			}
			else
			{
				Debug.LogError("DispatchEvent Error : " + jEvt.m_eEventID.ToString());
			}
		}

		// The server's error code is the key of its message in the string table
		protected void OnError(JEvent jEvt)
		{
			if (SceneSys.JPage.obj == null)
				return;

			// The result code's enum name is the key: eFRET_FAILED looks up the string with that
			// same name.
			string strMsg = Strings.GetSTR(jEvt.m_eRetValue.ToString());
			// A growth animation playing shows the error when it ends.
			if (Info.frmWaitAbtUp)
			{
				// While a growth animation plays, the error waits for it instead of opening a
				// message box, whatever the answer ID.
				Info.frmWaitAbtUp.error = strMsg;
				return;
			}
			switch (jEvt.m_eEventID)
			{
				case EEventID.eAccountLogin_ACK:
					// A refused saved login is forgotten, so the login panel asks again
					PlayerPrefs.DeleteKey("LastLoginType");
					PlayerPrefs.DeleteKey("LastLoginMail");
					PlayerPrefs.DeleteKey("LastLoginPass");
					SceneSys.JPage.obj.MsgBoxConfirm(strMsg, "open_login_panel");
					{
						GUIPage page = SceneSys.JPage.obj.GetCurPage();
						if (page is PopupMsgBoxConfirm)
							page.keyEscape = "open_login_panel";	// its OK closes it (DispatcherLogin.EventOpenLoginPanel)
					}
					break;
				// These background answers fail without any message.
				case EEventID.eDeviceConfirm_ACK:
				case EEventID.eDynamicDataUpdate_ACK:
				case EEventID.eHomeNewCheck_ACK:
					break;
				// A refused sale leaves the page's selling state too (nothing of that grade to sell)
				case EEventID.eItemSell_ACK:
				case EEventID.eItemSellByGrade_ACK:
					SceneSys.JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
					SceneSys.JPage.obj.MsgBoxConfirm(strMsg);
					break;
				case EEventID.eUnitSell_ACK:
				case EEventID.eUnitSellByGrade_ACK:
					SceneSys.JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
					SceneSys.JPage.obj.MsgBoxConfirm(strMsg);
					break;
				case EEventID.eFriendNickSearch_ACK:
					{
						PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
						// The empty-search text shows, as it does for an empty result.
						if (pg)
							pg.ActiveEmptySearchDesc(true);
						SceneSys.JPage.obj.MsgBoxConfirm(strMsg);
					}
					break;
				default:
					SceneSys.JPage.obj.MsgBoxConfirm(strMsg);
					break;
			}
		}
		#endregion
	}
}
