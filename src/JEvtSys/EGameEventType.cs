/*
 * Defines the two int-backed enums that the client and server must agree on. EEventID numbers
 * every message and JError numbers the result codes. Below 242, each request takes an even number
 * and its acknowledgement the next odd one. One-way log notifications, internal events and chat
 * messages sit in separate blocks starting at 5000, 10000 and 15000. Every EEventID member except
 * eEventMAX has an explicit value, so the numbers matter and the declaration order does not.
 * JError keeps -1 and 0 ahead of specific codes 1 to 114, and chat codes restart at 5000.
 */
namespace JEvtSys
{
	/// <summary>
	/// NET EvevntID 관련
	/// 제공 하는 EvenID는 Server에 전송시 사용 
	/// </summary>
	public enum EEventID : int
	{
		/// <summary>
		/// At -1, eDefault lies outside every real message number, so it can stand for "no event"
		/// without matching any message. Because the next member has its own explicit value,
		/// eDefault does not shift the numbering that follows.
		/// </summary>
		eDefault = -1,


		#region //Auth

		/// <summary>
		/// Every pair in the numeric range 0 to 241 follows ACK = REQ + 1. For example,
		/// eAccountLogin_REQ 0 is answered by eAccountLogin_ACK 1, and eItemDecompose_REQ 240 by
		/// eItemDecompose_ACK 241.
		/// </summary>
		eAccountLogin_REQ = 0,
		eAccountLogin_ACK = 1,

		#endregion Auth



		#region //PVE

		/// <summary>
		/// Start and finish are two separate round trips, taking 2/3 and 4/5.
		/// </summary>
		ePVEStart_REQ = 2,
		ePVEStart_ACK = 3,
		ePVEFinish_REQ = 4,
		ePVEFinish_ACK = 5,

		#endregion PVE



		#region //Unit

		/// <summary>
		/// The Unit block takes 6 to 23 with no gaps, so the Item block below starts right at 24.
		/// </summary>
		eUnitDequeInsert_REQ = 6,
		eUnitDequeInsert_ACK = 7,
		eUnitDequeDelete_REQ = 8,
		eUnitDequeDelete_ACK = 9,
		eUnitAllDequeDelete_REQ = 10,
		eUnitAllDequeDelete_ACK = 11,
		eUnitRandomBuy_REQ = 12,
		eUnitRandomBuy_ACK = 13,
		eUnitGainExp_REQ = 14,
		eUnitGainExp_ACK = 15,
		eUnitEvolution_REQ = 16,
		eUnitEvolution_ACK = 17,
		eUnitOverLimit_REQ = 18,
		eUnitOverLimit_ACK = 19,
		eUnitRandomBuyTen_REQ = 20,
		eUnitRandomBuyTen_ACK = 21,
		eUnitUpgrade_REQ = 22,
		eUnitUpgrade_ACK = 23,

		#endregion Unit

		#region // Item


		/// <summary>
		/// A #region is only an editor fold and has no effect on values. The Item numbers continue
		/// directly from the Unit block.
		/// </summary>
		eItemRandomBuy_REQ = 24,
		eItemRandomBuy_ACK = 25,
		eItemRandomBuyTen_REQ = 26,
		eItemRandomBuyTen_ACK = 27,
		eItemUpgrade_REQ = 28,
		eItemUpgrade_ACK = 29,
		eItemEvolution_REQ = 30,
		eItemEvolution_ACK = 31,
		eItemOverLimit_REQ = 32,
		eItemOverLimit_ACK = 33,
		eItemEquipInsert_REQ = 34,
		eItemEquipInsert_ACK = 35,
		eItemEquipDelete_REQ = 36,
		eItemEquipDelete_ACK = 37,


		#endregion Item


		#region // Check boss

		/// <summary>
		/// Boss messages are split across three blocks: 38 to 45 here, 70 to 71 for rewards and 100
		/// to 103 later. A numeric range therefore does not tell you which feature a message
		/// belongs to.
		/// </summary>
		eBossGetList_REQ = 38,
		eBossGetList_ACK = 39,
		eBossSummon_REQ = 40,
		eBossSummon_ACK = 41,
		eBossStart_REQ = 42,
		eBossStart_ACK = 43,
		eBossDamageUpdate_REQ = 44,
		eBossDamageUpdate_ACK = 45,

		#endregion Check boss


		#region //Friend

		/// <summary>
		/// The Friend block takes ten REQ/ACK pairs, 46 to 65.
		/// </summary>
		eFriendList_REQ = 46,
		eFriendList_ACK = 47,
		eFriendListRecommend_REQ = 48,
		eFriendListRecommend_ACK = 49,
		eFriendListReqToMe_REQ = 50,
		eFriendListReqToMe_ACK = 51,
		eFriendListReqByMe_REQ = 52,
		eFriendListReqByMe_ACK = 53,
		eFriendNickSearch_REQ = 54,
		eFriendNickSearch_ACK = 55,
		eFriendReq_REQ = 56,
		eFriendReq_ACK = 57,
		eFriendReqAccept_REQ = 58,
		eFriendReqAccept_ACK = 59,
		eFriendReqDel_REQ = 60,
		eFriendReqDel_ACK = 61,
		eFriendReqReject_REQ = 62,
		eFriendReqReject_ACK = 63,
		eFriendDel_REQ = 64,
		eFriendDel_ACK = 65,

		#endregion Friend

		#region //Achieve

		/// <summary>
		/// The Achieve block holds two pairs, 66 to 69.
		/// </summary>
		eAchieveList_REQ = 66,
		eAchieveList_ACK = 67,
		eAchieveGetReward_REQ = 68,
		eAchieveGetReward_ACK = 69,


		#endregion Achieve

		#region // Boss Reward

		eBossGetReward_REQ = 70,
		eBossGetReward_ACK = 71,

		#endregion Boss Reward


		#region // Post

		/// <summary>
		/// eHomeNewCheck sits inside the Post region, but its numbers 74/75 follow the same pairing
		/// rule as its neighbours.
		/// </summary>
		ePostList_REQ = 72,
		ePostList_ACK = 73,
		eHomeNewCheck_REQ = 74,
		eHomeNewCheck_ACK = 75,
		ePostListReceipt_REQ = 76,
		ePostListReceipt_ACK = 77,
		ePostListReceiptAll_REQ = 78,
		ePostListReceiptAll_ACK = 79,

		#endregion Post


		#region // etc Update

		/// <summary>
		/// This region mixes unit and item messages (80 to 85). The numbers follow the order in
		/// which entries were added, not the feature.
		/// </summary>
		eUnitDequeLeaderUpdate_REQ = 80,
		eUnitDequeLeaderUpdate_ACK = 81,
		eUnitSell_REQ = 82,
		eUnitSell_ACK = 83,
		eItemSell_REQ = 84,
		eItemSell_ACK = 85,

		#endregion etc Update

		#region // friend Point Gift

		eFriendPointSendAll_REQ = 86,
		eFriendPointSendAll_ACK = 87,
		eFriendPointSend_REQ = 88,
		eFriendPointSend_ACK = 89,

		#endregion friend Point Gift


		#region //PVP

		/// <summary>
		/// The four PVP steps take consecutive pairs 90 to 97, in the order the names list them.
		/// </summary>
		ePVPCheckLastPoint_REQ = 90,
		ePVPCheckLastPoint_ACK = 91,
		ePVPReady_REQ = 92,
		ePVPReady_ACK = 93,
		ePVPStart_REQ = 94,
		ePVPStart_ACK = 95,
		ePVPFinish_REQ = 96,
		ePVPFinish_ACK = 97,

		#endregion PVP



		#region //DynamicdataUpdate


		eDynamicDataUpdate_REQ = 98,
		eDynamicDataUpdate_ACK = 99,

		#endregion DynamicdataUpdate


		#region //Boss
		/// <summary>
		/// This second Boss region continues at 100, after DynamicData's 98/99. It is separate from
		/// the boss pairs at 38 to 45.
		/// </summary>
		eBossRank_REQ = 100,
		eBossRank_ACK = 101,
		eBossListRenew_REQ = 102,
		eBossListRenew_ACK = 103,
		#endregion Boss


		#region //Cubic

		/// <summary>
		/// Start and finish again use separate pairs, 104/105 and 106/107.
		/// </summary>
		eCubicChargeStart_REQ = 104,
		eCubicChargeStart_ACK = 105,
		eCubicChargeFinish_REQ = 106,
		eCubicChargeFinish_ACK = 107,
		#endregion Cubic


		#region//Gold

		eGoldCharge_REQ = 108,
		eGoldCharge_ACK = 109,

		#endregion  Gold//Gold


		#region //Compass
		eCompassCharge_REQ = 110,
		eCompassCharge_ACK = 111,
		#endregion //Compass


		#region // Battle Battery
		eFastBattleCharge_REQ = 112,
		eFastBattleCharge_ACK = 113,
		#endregion Battle Battery







		/// <summary>
		/// From 114 up, the entries have no regions and run as unbroken REQ/ACK pairs through 241.
		/// </summary>
		eVisit_REQ = 114,
		eVisit_ACK = 115,
		ePostCouponPay_REQ = 116,
		ePostCouponPay_ACK = 117,
		eAccountNickCreate_REQ = 118,
		eAccountNickCreate_ACK = 119,
		eShopCostumeBuy_REQ = 120,
		eShopCostumeBuy_ACK = 121,
		eCostumeChange_REQ = 122,
		eCostumeChange_ACK = 123,

		eGuildCreate_REQ = 124,
		eGuildCreate_ACK = 125,
		eGuildList_REQ = 126,
		eGuildList_ACK = 127,
		eGuildJoinReq_REQ = 128,
		eGuildJoinReq_ACK = 129,
		eGuildJoinReqCancel_REQ = 130,
		eGuildJoinReqCancel_ACK = 131,
		eGuildReqAccept_REQ = 132,
		eGuildReqAccept_ACK = 133,
		eGuildReqReject_REQ = 134,
		eGuildReqReject_ACK = 135,
		eGuildUserKick_REQ = 136,
		eGuildUserKick_ACK = 137,
		eGuildInfo_REQ = 138,
		eGuildInfo_ACK = 139,
		eGuildIntroChange_REQ = 140,
		eGuildIntroChange_ACK = 141,
		eGuildSearch_REQ = 142,
		eGuildSearch_ACK = 143,
		eGuildUserGradeChange_REQ = 144,
		eGuildUserGradeChange_ACK = 145,
		eGuildAllMessage_REQ = 146,
		eGuildAllMessage_ACK = 147,
		eGuildWithdrawal_REQ = 148,
		eGuildWithdrawal_ACK = 149,
		eGuildBreakup_REQ = 150,
		eGuildBreakup_ACK = 151,
		eColleagueList_REQ = 152,
		eColleagueList_ACK = 153,
		eDIMList_REQ = 154,
		eDIMList_ACK = 155,
		eDIMStart_REQ = 156,
		eDIMStart_ACK = 157,
		eDIMFinish_REQ = 158,
		eDIMFinish_ACK = 159,
		/// <summary>
		/// The guild raid pairs run 160 to 171, between the DIM and Speaker pairs.
		/// </summary>
		eGuildRaidGetList_REQ = 160,
		eGuildRaidGetList_ACK = 161,
		eGuildRaidStart_REQ = 162,
		eGuildRaidStart_ACK = 163,
		eGuildRaidFinish_REQ = 164,
		eGuildRaidFinish_ACK = 165,
		eGuildRaidRankGetAll_REQ = 166,
		eGuildRaidRankGetAll_ACK = 167,
		eGuildRaidLastRankGetAll_REQ = 168,
		eGuildRaidLastRankGetAll_ACK = 169,
		eGuildRaidUserRankGetAll_REQ = 170,
		eGuildRaidUserRankGetAll_ACK = 171,
		eSpeakerItemBuy_REQ = 172,
		eSpeakerItemBuy_ACK = 173,
		eSpeakerItemUse_REQ = 174,
		eSpeakerItemUse_ACK = 175,
		eWeldatoAccountCreate_REQ = 176,
		eWeldatoAccountCreate_ACK = 177,
		eWeldatoPasswordFind_REQ = 178,
		eWeldatoPasswordFind_ACK = 179,
		eTutoUpdate_REQ = 180,
		eTutoUpdate_ACK = 181,
		eRobotGuildRecommend_REQ = 182,
		eRobotGuildRecommend_ACK = 183,
		eChangeUserOption_REQ = 184,
		eChangeUserOption_ACK = 185,
		eReviewReward_REQ = 186,
		eReviewReward_ACK = 187,
		eDeviceConfirm_REQ = 188,
		eDeviceConfirm_ACK = 189,
		eStoryUpdate_REQ = 190,
		eStoryUpdate_ACK = 191,
		eRecommendUser_REQ = 192,
		eRecommendUser_ACK = 193,
		eRecommendUserList_REQ = 194,
		eRecommendUserList_ACK = 195,
		eUnitSlotExtend_REQ = 196,
		eUnitSlotExtend_ACK = 197,
		eItemSlotExtend_REQ = 198,
		eItemSlotExtend_ACK = 199,
		eAccountUnregister_REQ = 200,
		eAccountUnregister_ACK = 201,
		eWorldBossList_REQ = 202,
		eWorldBossList_ACK = 203,
		eWorldBossRankList_REQ = 204,
		eWorldBossRankList_ACK = 205,
		eWorldBossLastRankList_REQ = 206,
		eWorldBossLastRankList_ACK = 207,
		eWorldBossStart_REQ = 208,
		eWorldBossStart_ACK = 209,
		eWorldBossFinish_REQ = 210,
		eWorldBossFinish_ACK = 211,
		eTowerStart_REQ = 212,
		eTowerStart_ACK = 213,
		eTowerFinish_REQ = 214,
		eTowerFinish_ACK = 215,
		eRepresentUnitUpdate_REQ = 216,
		eRepresentUnitUpdate_ACK = 217,
		eGuildDonatePointBuy_REQ = 218,
		eGuildDonatePointBuy_ACK = 219,
		eGuildBuffBuy_REQ = 220,
		eGuildBuffBuy_ACK = 221,
		eGuildBuffClear_REQ = 222,
		eGuildBuffClear_ACK = 223,
		eDailyCubicPackageBuyStart_REQ = 224,
		eDailyCubicPackageBuyStart_ACK = 225,
		eDailyCubicPackageBuyFinish_REQ = 226,
		eDailyCubicPackageBuyFinish_ACK = 227,
		eDailyCubicReceipt_REQ = 228,
		eDailyCubicReceipt_ACK = 229,
		eUnitSellByGrade_REQ = 230,
		eUnitSellByGrade_ACK = 231,
		eItemSellByGrade_REQ = 232,
		eItemSellByGrade_ACK = 233,
		eTutoComplete_REQ = 234,
		eTutoComplete_ACK = 235,
		eUnitReincarnation_REQ = 236,
		eUnitReincarnation_ACK = 237,
		eUnitDecompose_REQ = 238,
		eUnitDecompose_ACK = 239,
		eItemDecompose_REQ = 240,
		/// <summary>
		/// A new pair appended here would take 242/243 and keep the even/odd rule. C# accepts two
		/// members with the same value without any error, so a reused number would silently make
		/// two names refer to one message.
		/// </summary>
		eItemDecompose_ACK = 241,



		//Net
		#region //Log

		eLogAccountConnect_NOT = 5000,
		/// <summary>
		/// The log entries are one-way _NOT messages with no ACK partner. They count up by one from
		/// eLogAccountConnect_NOT at 5000 to 5051, so the even/odd pairing does not apply here.
		/// </summary>
		eLogCubicCharge_NOT = 5001,
		eLogPayUnit_NOT = 5002,
		eLogPayItem_NOT = 5003,
		eLogGoldByCubic_NOT = 5004,
		eLogAdvCompassCharge_NOT = 5005,
		eLogFastBattleCharge_NOT = 5006,
		eLogUnitGrowth_NOT = 5007,
		eLogUnitUpgrade_NOT = 5008,
		eLogUnitOverLimit_NOT = 5009,
		eLogUnitSell_NOT = 5010,
		eLogUnitEvolution_NOT = 5011,
		eLogItemUpgrade_NOT = 5012,
		eLogItemOverLimit_NOT = 5013,
		eLogItemEvolution_NOT = 5014,
		eLogItemSell_NOT = 5015,
		eLogFriendPointSendReward_NOT = 5016,
		eLogPostInsert_NOT = 5017,
		eLogPostReceipt_NOT = 5018,
		eLogPVEStart_NOT = 5019,
		eLogPVEFinish_NOT = 5020,
		eLogDIMStart_NOT = 5021,
		eLogDIMFinish_NOT = 5022,
		eLogAccountCreate_NOT = 5023,
		eLogDeviceConfirm_NOT = 5024,
		eLogBuyGameItem_NOT = 5025,
		eLogSpeakerCharge_NOT = 5026,
		eLogPayEvlStone_NOT = 5027,
		eLogAchieveReward_NOT = 5028,
		eLogBossRenew_NOT = 5029,
		eLogGuildCreate_NOT = 5030,
		eLogGuildMessage_NOT = 5031,
		eLogBossReward_NOT = 5032,
		eLogGuildRaidStart_NOT = 5033,
		eLogGuildRaidFinish_NOT = 5034,
		eLogPVPReady_NOT = 5035,
		eLogPVPStart_NOT = 5036,
		eLogPVPFinish_NOT = 5037,
		eLogBossSummon_NOT = 5038,
		eLogBossStart_NOT = 5039,
		eLogBossDamageUpdate_NOT = 5040,
		eLogRecommendUser_NOT = 5041,
		eLogGuildActive_NOT = 5042,
		eLogUnitSlotExtend_NOT = 5043,
		eLogItemSlotExtend_NOT = 5044,
		eLogWorldBossStart_NOT = 5045,
		eLogWorldBossFinish_NOT = 5046,
		eLogTowerStart_NOT = 5047,
		eLogTowerFinish_NOT = 5048,
		eLogGuildDonatePointBuy_NOT = 5049,
		eLogGuildBuffBuy_NOT = 5050,
		eLogGuildBuffClear_NOT = 5051,

		#endregion //Log

		#region // Internal Event

		/// <summary>
		/// The internal events take their own block from 10000 to 10003. They are one-way _NOT
		/// entries, well clear of the log and chat numbers.
		/// </summary>
		eEIT_USER_DELETE_NOT = 10000,
		eEIT_PEER_ACCOUNT_SET_NOT = 10001,
		eEIT_CHATUSER_DELETE_NOT = 10002,
		eEIT_CHAT_HEARTBIT_NOT = 10003,
		#endregion // Internal Event




		#region  //CHS

		/// <summary>
		/// The chat block starts at 15000 with pairs, but each _NOT inserted between pairs flips
		/// the parity. eCHS_Chat_NOT at 15004 makes eCHS_ChangeChannel_REQ odd (15005) and its ACK
		/// even (15006). Parity therefore cannot tell a REQ from an ACK across the whole enum.
		/// </summary>
		eCHS_Login_REQ = 15000,
		eCHS_Login_ACK = 15001,
		eCHS_Chat_REQ = 15002,
		eCHS_Chat_ACK = 15003,
		eCHS_Chat_NOT = 15004,
		eCHS_ChangeChannel_REQ = 15005,
		eCHS_ChangeChannel_ACK = 15006,
		eCHS_CheckUserGetNotice_REQ = 15007,
		eCHS_CheckUserGetNotice_ACK = 15008,
		eCHS_UserGetNotice_NOT = 15009,

		/// <summary>
		/// After eCHS_UserGetNotice_NOT at 15009, requests return to even numbers, starting with
		/// 15010.
		/// </summary>
		eCHS_CheckOperNotice_REQ = 15010,
		eCHS_CheckOperNotice_ACK = 15011,
		eCHS_CheckSpeackerItemNotice_REQ = 15012,
		eCHS_CheckSpeackerItemNotice_ACK = 15013,
		eCHS_Guild_Chat_REQ = 15014,
		eCHS_Guild_Chat_ACK = 15015,
		eCHS_Guild_Chat_NOT = 15016,
		eCHS_Guild_Chat_Join_REQ = 15017,
		eCHS_Guild_Chat_Join_ACK = 15018,
		/// <summary>
		/// This lone notification at 15019 flips parity again, so eCHS_Guild_Chat_Withdrawal_REQ
		/// becomes 15020.
		/// </summary>
		eCHS_Guild_Chat_Accept_Join_NOT = 15019,
		eCHS_Guild_Chat_Withdrawal_REQ = 15020,
		eCHS_Guild_Chat_Withdrawal_ACK = 15021,
		eCHS_Guild_Chat_Kick_Withdrawal_NOT = 15022,
		eCHS_Guild_Chat_Breakup_REQ = 15023,
		eCHS_Guild_Chat_Breakup_ACK = 15024,
		eCHS_CCU_NOT = 15025,
		eCHS_Change_NICK_REQ = 15026,
		eCHS_Change_NICK_ACK = 15027,

		#endregion //CHS




		/// <summary>
		/// eEventMAX has no explicit value, so it takes one past the previous member:
		/// eCHS_Change_NICK_ACK 15027 + 1 = 15028. It is an upper bound, not a count, because 242
		/// to 4999, 5052 to 9999 and other ranges are unused. It moves only when members are added
		/// directly above it.
		/// </summary>
		eEventMAX
	}


	/// <summary>
	/// JERROR is returned by the server
	/// </summary>

	public enum JError : int
	{
		/// <summary>
		/// The specific codes start at 1, so comparing a result with eFRET_OK separates success
		/// from every other outcome, including -1.
		/// </summary>
		eFRET_FAILED = -1,
		eFRET_OK = 0,
		eFRET_DB_EXCEPTION_HANDLED = 1,
		eFRET_ACCOUNT_NOT_EXISTS = 2,

		/// <summary>
		/// Codes 3 to 13 form one run of NOT_ENOUGH results, one for each resource named.
		/// </summary>
		eFRET_MONEY_NOT_ENOUGH = 3,
		eFRET_GOLD_NOT_ENOUGH = 4,
		eFRET_CUBIC_NOT_ENOUGH = 5,
		eFRET_COMPASS_ADV_NOT_ENOUGH = 6,
		eFRET_COMPASS_BOSS_NOT_ENOUGH = 7,
		eFRET_COMPASS_DIM_NOT_ENOUGH = 8,
		eFRET_UNIT_COUPON_NOT_ENOUGH = 9,
		eFRET_ITEM_COUPON_NOT_ENOUGH = 10,
		eFRET_FRIEND_POINT_NOT_ENOUGH = 11,
		eFRET_FAME_POINT_NOT_ENOUGH = 12,
		eFRET_EVOL_STONE_NOT_ENOUGH = 13,
		eFRET_UNIT_EVOL_ATTR_DIFFERENT = 14,
		eFRET_ITEM_EVOL_TYPE_DIFFERENT = 15,
		eFRET_BOSS_SUMMON_NOT_TIME = 16,
		eFRET_BOSS_COMPLETE = 17,
		eFRET_BOSS_TIME_OUT = 18,
		eFRET_ONLY_UNIT_UPG_EXP = 19,
		eFRET_ONLY_ITEM_UPG = 20,
		eFRET_DUN_PROGRESS_IMPOSSIBLE = 21,
		eFRET_CUBIC_CHARGE_AUTH_NUM_EXISTS = 22,
		eFRET_UNIT_GRADE_DIFFERENT = 23,
		eFRET_ITEM_GRADE_DIFFERENT = 24,
		eFRET_UNIT_MAX_LV_NOT_EXISTS = 25,
		eFRET_UNIT_5_UPG_NOT_EXISTS = 26,
		eFRET_ITEM_5_UPG_NOT_EXISTS = 27,
		eFRET_UNIT_NOT_EQUAL = 28,
		eFRET_ITEM_NOT_EQUAL = 29,
		eFRET_UNIT_COUNT_MAX = 30,
		eFRET_ITEM_COUNT_MAX = 31,
		eFRET_REWARD_NOT_EXISTS = 32,
		eFRET_POST_INSERT_MAX = 33,
		eFRET_FRIEND_DAY_DEL_MAX = 34,
		eFRET_FRIEND_REQ_MY = 35,
		eFRET_FRIEND_ALREADY = 36,
		eFRET_FRIEND_REQ_COUNT_MAX = 37,
		eFRET_FRIEND_POINT_SEND_NOT_TIME = 38,
		eFRET_FRIEND_LIST_MY_COUNT_MAX = 39,
		eFRET_FRIEND_LIST_RECEIVE_COUNT_MAX = 40,
		eFRET_FRIEND_SEARCH_WRONG_NICK_LEN = 41,
		eFRET_UNIT_EQUAL_EXISTS = 42,
		eFRET_ACCOUNT_ALREADY_EXIST = 43,
		eFRET_ACCOUNT_JOIN_PASS = 44,
		eFRET_ACCOUNT_BICOREKEY_THREE = 45,
		eFRET_ACCOUNT_EMAIL = 46,
		eFRET_ACCOUNT_DROP_OUT = 47,
		eFRET_ACCOUNT_INVALID_PASS = 48,
		eFRET_ACCOUNT_NICK_EXISTS = 49,
		eFRET_GUILD_REQ_COUNT_MAX = 50,
		eFRET_GUILD_REQ_ALREADY_EXIST = 51,
		eFRET_GUILD_REQ_REJECT = 52,
		eFRET_GUILD_REQ_ACCEPT = 53,
		eFRET_GUILD_USER_NOT_EXIST = 54,
		eFRET_GUILD_MASTER_WITHDRAWAL = 55,
		eFRET_GUILD_MASTER_NOT = 56,
		eFRET_GUILD_USER_FULL = 57,
		eFRET_GUILD_NAME_EXIST = 58,
		eFRET_GUILD_SEARCH_WRONG_NAME_LEN = 59,
		eFRET_GUILD_ELDER_NOT = 60,
		eFRET_COLLEGUE_SUMMON_TIME = 61,
		eFRET_COSTUME_ALREADY_EXIST = 62,
		eFRET_COSTUME_NOT_EXIST = 63,
		eFRET_DIM_DUN_IMPOSSIBLE = 64,
		eFRET_UNIT_NOT_ENOUGH = 65,
		eFRET_ITEM_NOT_ENOUGH = 66,
		eFRET_PVP_TARGET_NOT_EXIST = 67,
		eFRET_GUILD_RAID_NOT_GENERATE = 68,
		eFRET_FRIEND_REQ_ALREADY = 69,
		eFRET_FRIEND_REQ_ALREADY_OTHER = 70,
		eFRET_PAY_FRIEND_POINT_MAX = 71,
		eFRET_SPEAKER_ITEM_NOT_ENOUGH = 72,
		eFRET_GUILD_RAID_GENERATE_WITHDRAWAL = 73,
		eFRET_GUILD_RAID_GENERATE_BREAKUP = 74,
		eFRET_GUILD_USER_KICK_NOT = 75,
		eFRET_WRONG_AUTH_CODE = 76,
		eFRET_GUILD_RAID_GENERATE_KICK = 77,
		eFRET_GUILD_RAID_JOIN_NOT = 78,
		eFRET_ACCOUNT_LV_NOT_ENOUGH = 79,
		eFRET_GUILD_ALREADY_EXIST = 80,
		eFRET_DEQUE_DELETE_LEADER_UNIT = 81,
		eFRET_DIM_DUN_LV_LIMIT = 82,
		eFRET_HACK_DETECTED = 83,
		eFRET_REVIEW_REWARD_ALREADY = 84,
		eFRET_RECOMMEND_USER_NAME_NOT = 85,
		eFRET_RECOMMEND_USER_NOT_EXISTS = 86,
		eFRET_RECOMMEND_USER_MY_COUNT = 87,
		eFRET_RECOMMEND_USER_YOUR_COUNT = 88,
		eFRET_RECOMMEND_USER_ME = 89,
		eFRET_MAX_UNIT_SLOT_EXTEND = 90,
		eFRET_UNIT_1SLOT_NOT_ENOUGH = 91,
		eFRET_ITEM_1SLOT_NOT_ENOUGH = 92,
		eFRET_ACCOUNT_BLOCK = 93,
		eFRET_NICK_STR_FILTER = 94,
		eFRET_JOIN_REQ_GUILD_REQ_MAX = 95,		
		eFRET_ACCOUNT_EXIST_MAIL = 96,
		eFRET_RE_JOIN_TIME = 97,
		eFRET_UNIT_NOT_EXISTS = 98,
		eFRET_UNIT_REPRESENT_EXISTS = 99,
		eFRET_UNIT_REPRESENT_UPG_EXP = 100,
		eFRET_WORLD_BOSS_NOT_GENERATE = 101,
		/// <summary>
		/// This member is spelled eFRTE rather than eFRET. Code must reference it by exactly this
		/// name. Its value 102 fits the running sequence.
		/// </summary>
		eFRTE_START_COUNT_MAX = 102,
		eFRET_DAY_DONATE_ALREADY = 103,
		eFRET_GUILD_DONATE_POINT_NOT_ENOUGH = 104,
		eFRET_GUILD_BUFF_EXISTS = 105,
		eFRET_DAILY_CUBIC_REMAIN_TIME = 106,
		eFRET_BUY_NOT = 107,
		eFRET_PAY_ALREADY = 108,
		eFRET_UNIT_SELL_BY_GRADE_NOTHING = 109,
		eFRET_ITEM_SELL_BY_GRADE_NOTHING = 110,
		eFRET_UNIT_REINCARNATION_NOT_UPG = 111,
		eFRET_UNIT_REINCARNATION_NOT_GRADE = 112,
		eFRET_UNIT_DECOMPOSE_GRADE = 113,
		/// <summary>
		/// The general codes end at 114. The chat codes below restart at 5000, leaving 115 to 4999
		/// unused.
		/// </summary>
		eFRET_ITEM_DECOMPOSE_GRADE = 114,






		//CHS ERROR
		#region // ChatServer Error

		eFRET_CHAT_NOT_ENOUGH_CHANNEL = 5000,
		/// <summary>
		/// The chat codes run 5000 to 5005. These numbers also appear among the EEventID log
		/// messages, but because the two enums are distinct types, an incoming int must be cast to
		/// the correct enum.
		/// </summary>
		eFRET_CHAT_OVERQUICK_NORMAL_CHAT = 5001,
		eFRET_CHAT_GUILD_NOT_JOIN = 5002,
		eFRET_CHAT_INVALID_WORD_USE = 5003,
		eFRET_CHAT_SIMILARITY = 5004,
		eFRET_CHAT_TOO_LONG = 5005,


		#endregion / ChatServer Error


	}
}
