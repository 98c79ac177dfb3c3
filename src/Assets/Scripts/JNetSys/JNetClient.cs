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
		protected Socket m_socClient;
		protected bool m_bConnect;

		protected Queue<JEvent> m_queWait = new Queue<JEvent>();
		protected Queue<JEvent> m_queProcess = new Queue<JEvent>();
		protected object m_lockObject = new object();
		protected Queue<JEvent> m_queReceiveEvt = new Queue<JEvent>();
		protected List<KeyValuePair<short, byte>> m_listAchRecv = new List<KeyValuePair<short, byte>>();

		protected bool m_bLoopRun = true;

		// Account (-1 until logged in)
		public int m_nAccountUID = -1;
		protected short m_sAuthCode;

		protected AutoResetEvent m_evtConnect = new AutoResetEvent(false);
		private static JNetClient m_jInstance = null;

		// Answers kept for the pages that ask for them later
		protected List<JPostList> m_listPostList = new List<JPostList>();
		protected List<JFriendInfo> m_listReqToMeInfo = new List<JFriendInfo>();

		private JNetClient()
		{
			m_thLoop = new Thread(Loop);
			m_thLoop.Name = "JNetClient";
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
			m_strLoginID = strID;
			m_strLoginPass = strPassword;

			JEvent evtSend = new JEvent(EEventID.eAccountLogin_REQ);
			evtSend.Write().Put(strID ?? string.Empty).Put(strPassword ?? string.Empty).Put(strPushID ?? string.Empty).Put(bySocialType)
				.Put(Info.GetMyPushID() ?? string.Empty).Put(Info.GetDeviceID() ?? string.Empty).Put(Info.GetCountryCode() ?? string.Empty)
				.Put(JBillingMgr.Obj.m_strPlatformID ?? string.Empty).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
			PushSendEvt(evtSend);
		}
		public void DeviceConfirm_REQ()
		{
			JEvent evtSend = new JEvent(EEventID.eDeviceConfirm_REQ);
			evtSend.Write().Put(Info.GetDeviceID() ?? string.Empty).Put(JBillingMgr.Obj.m_strPlatformID ?? string.Empty);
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
			evtSend.Write().Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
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
			evtSend.Write().Put(sDungeonID).Put(byDunLv).Put(nFriendAccountUID);
			PushSendEvt(evtSend);
		}
		public void PVEFinish_REQ(short sDungeonID, bool bClear, byte byDunLv)
		{
			JEvent evtSend = new JEvent(EEventID.ePVEFinish_REQ);
			evtSend.Write().Put(sDungeonID).Put(bClear).Put(byDunLv).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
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
			evtSend.Write().Put(nGainUnitUID).Put(listConsumeUnitUID);
			PushSendEvt(evtSend);
		}
		public void UnitEvolution_REQ(long nLeftUnitUID, long nRightUnitUID)
		{
			JEvent evtSend = new JEvent(EEventID.eUnitEvolution_REQ);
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
			JEvent evtSend = new JEvent(EEventID.eBossDamageUpdate_REQ);
			evtSend.Write().Put(nBossUID).Put(fTotalDamage).Put((byte)eBossPlay).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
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
			evtSend.Write().Put(bWin).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
			PushSendEvt(evtSend);
		}

		// Shop
		public void CubicChargeStart_REQ(string strProductID)
		{
			JEvent evtSend = new JEvent(EEventID.eCubicChargeStart_REQ);
			evtSend.Write().Put(strProductID).Put(JBillingMgr.Obj.m_strPlatformID ?? string.Empty);
			PushSendEvt(evtSend);
		}
		public void CubicChargeFinish_REQ(string strProductID, int nAuthNum)
		{
			JEvent evtSend = new JEvent(EEventID.eCubicChargeFinish_REQ);
			evtSend.Write().Put(strProductID).Put(nAuthNum).Put(JBillingMgr.Obj.m_strPlatformID ?? string.Empty);
			PushSendEvt(evtSend);
		}
		public void DailyCubicPackageBuyStart_REQ(string strProductID)
		{
			JEvent evtSend = new JEvent(EEventID.eDailyCubicPackageBuyStart_REQ);
			evtSend.Write().Put(strProductID).Put(JBillingMgr.Obj.m_strPlatformID ?? string.Empty);
			PushSendEvt(evtSend);
		}
		public void DailyCubicPackageBuyFinish_REQ(string strProductID, int nAuthNum)
		{
			JEvent evtSend = new JEvent(EEventID.eDailyCubicPackageBuyFinish_REQ);
			evtSend.Write().Put(strProductID).Put(nAuthNum).Put(JBillingMgr.Obj.m_strPlatformID ?? string.Empty);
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
			evtSend.Write().Put(sDunID).Put(byDunLv).Put(nFriendAccountUID);
			PushSendEvt(evtSend);
		}
		public void DIMFinish_REQ(short sDunID, bool bWin, byte byDunLv)
		{
			JEvent evtSend = new JEvent(EEventID.eDIMFinish_REQ);
			evtSend.Write().Put(sDunID).Put(bWin).Put(byDunLv).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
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
			evtSend.Write().Put(bClear).Put(sFloor).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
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
			m_nKickAccountUID = nAccountUID;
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
			evtSend.Write().Put(listMemberAccountUID);
			PushSendEvt(evtSend);
		}
		public void GuildRaidFinish_REQ(float fDamage)
		{
			JEvent evtSend = new JEvent(EEventID.eGuildRaidFinish_REQ);
			evtSend.Write().Put(fDamage).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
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
			evtSend.Write().Put(listMemberAccountUID);
			PushSendEvt(evtSend);
		}
		public void WorldBossFinish_REQ(float fDamage)
		{
			JEvent evtSend = new JEvent(EEventID.eWorldBossFinish_REQ);
			evtSend.Write().Put(fDamage).Put(WeldatoLoginSystem.Obj.GetXigncodeCookie() ?? string.Empty);
			PushSendEvt(evtSend);
		}
		#endregion

//ACK_SECTION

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
					Thread.Sleep(50);

					Queue<JEvent> queTemp = m_queProcess;
					lock (m_lockObject)
					{
						m_queProcess = m_queWait;
						m_queWait = queTemp;
					}
					while (m_queProcess.Count > 0)
					{
						JEvent jEvt = m_queProcess.Dequeue();
						if (!SendEvt(jEvt))
						{
							Debug.LogError("JNetClient SendEvt Error : " + jEvt.m_eEventID.ToString());

							// The page waiting for the answer hears of the failure
							JEvent jFail = new JEvent(JEventAck.GetAckID(jEvt.m_eEventID));
							jFail.m_eRetValue = JError.eFRET_FAILED;
							lock (m_queReceiveEvt)
							{
								m_queReceiveEvt.Enqueue(jFail);
							}
						}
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
			if (!Connect())
				return false;

			m_socClient.ReceiveTimeout = 60000;
			m_socClient.SendTimeout = 60000;

			bool bResult = Send(jEvt) && Receive();

			SocketClose();
			return bResult;
		}

		protected bool Send(JEvent evtSend)
		{
			try
			{
				JEventBuff jPacket = new JEventBuff();
				jPacket.Put((short)evtSend.m_eEventID).Put(m_nAccountUID).Put(m_sAuthCode).Put(evtSend.m_jBuff.m_listBuff);

				byte[] byEncMsg = UtilSys.JUtil.EncryptData(jPacket.m_listBuff.ToArray());
				byte[] byData = new byte[byEncMsg.Length + sizeof(short)];
				BitConverter.GetBytes((short)byData.Length).CopyTo(byData, 0);
				byEncMsg.CopyTo(byData, sizeof(short));

				int nSent = 0;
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
				while (nPacketSize == 0 || recvData.Count < nPacketSize)
				{
					int rcvCount = m_socClient.Receive(recvBuff, SocketFlags.None);
					if (rcvCount == 0)
					{
						Debug.Log("Disconnected by Server");
						return false;
					}
					for (int i = 0; i < rcvCount; i++)
						recvData.Add(recvBuff[i]);

					if (nPacketSize == 0 && recvData.Count >= sizeof(short))
						nPacketSize = BitConverter.ToInt16(recvData.ToArray(), 0);
				}

				recvData.RemoveRange(0, sizeof(short));
				byte[] arrDecData;
				UtilSys.JUtil.DecryptData(recvData.GetRange(0, nPacketSize - sizeof(short)).ToArray(), out arrDecData);

				short sEventID = -1;
				short sRetValue = -1;
				Dictionary<short, byte> dictAchComList = new Dictionary<short, byte>();
				JEventBuff packet = new JEventBuff(arrDecData);
				packet.Get(ref sEventID).Get(ref sRetValue).Get(ref dictAchComList);

				JEvent evtRecv = new JEvent((EEventID)sEventID);
				evtRecv.m_eRetValue = (JError)sRetValue;
				packet.Get(ref evtRecv.m_jBuff.m_listBuff);
				Debug.Log("[RECV: ]" + evtRecv.m_eEventID.ToString());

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

			Info.ServerInfo server = Info._listServers[Mathf.Clamp(Info._nSelServer, 0, Info._listServers.Count - 1)];
			IPAddress ipAddress;
			if (!IPAddress.TryParse(server.ip, out ipAddress))
				ipAddress = Dns.GetHostAddresses(server.ip)[0];
			return new IPEndPoint(ipAddress, server.port);
		}

		protected bool Connect()
		{
			if (m_socClient != null)
				SocketClose();

			IPEndPoint ipEndPoint = GetServerEndPoint();
			if (ipEndPoint == null)
			{
				Debug.LogError("JNetClient no server in the server list");
				return false;
			}

			for (int nTryCount = 0; nTryCount < 4; ++nTryCount)
			{
				try
				{
					if (!m_bLoopRun)
						return false;

					m_evtConnect.Reset();
					m_socClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

					IAsyncResult beginCon = m_socClient.BeginConnect(ipEndPoint, OnConnectResult, m_socClient);
					if (beginCon != null && beginCon.AsyncWaitHandle.WaitOne(5000, true) == false)
					{
						Debug.LogError("Connect Time out ");
						Socket socTimeout = m_socClient;
						m_socClient = null;
						socTimeout.Close();
						m_bConnect = false;
					}
					if (!m_evtConnect.WaitOne(500, true))
					{
						Debug.LogError("m_evtConnect WaitOne Error");
						continue;
					}
					if (m_bConnect)
						break;
				}
				catch (Exception e)
				{
					Debug.LogError("Connect Exception : " + e.ToString());
				}
			}

			return m_bConnect;
		}

		protected void OnConnectResult(IAsyncResult result)
		{
			Socket sender = (Socket)result.AsyncState;
			if (sender == null)
				return;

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
			m_evtConnect.Set();
		}

		/// <summary>
		/// Runs the answers received, on the main thread (DispatcherCommon.Update).
		/// </summary>
		public void Dispatch()
		{
			if (m_queReceiveEvt.Count == 0)
				return;

			JEvent jEvt;
			lock (m_queReceiveEvt)
			{
				jEvt = m_queReceiveEvt.Dequeue();
				for (int i = 0; i < m_listAchRecv.Count; ++i)
					Info.m_listAchComList.Add(m_listAchRecv[i]);
				m_listAchRecv.Clear();
			}

			if (SceneSys.JPage.obj != null)
				SceneSys.JPage.obj.CloseWait();

			if (jEvt.m_eRetValue != JError.eFRET_OK)
			{
				Debug.LogError("Dispatch Error: " + jEvt.m_eRetValue.ToString() + " " + jEvt.m_eEventID.ToString());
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

			string strMsg = Strings.GetSTR(jEvt.m_eRetValue.ToString());
			switch (jEvt.m_eEventID)
			{
				case EEventID.eAccountLogin_ACK:
					SceneSys.JPage.obj.MsgBoxConfirm(strMsg, "open_login_panel");
					break;
				case EEventID.eDeviceConfirm_ACK:
				case EEventID.eDynamicDataUpdate_ACK:
				case EEventID.eHomeNewCheck_ACK:
					break;
				case EEventID.eFriendNickSearch_ACK:
					{
						PageFriendList pg = SceneSys.JPage.obj.GetPageComponent<PageFriendList>();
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
