/*
 * Plain data-holder classes for post, colleague, guild, friend-point, notice and world-boss
 * records, each with a parameterless constructor that assigns every field a default: -1 for most
 * UID and ID fields, empty strings (or "-" in the two notice classes), zero for counters and
 * points, and an empty member list in JGuildInfo. JEventAck keeps one shared dictionary that pairs
 * each request event ID with its acknowledgment ID. Its static constructor fills that dictionary
 * once, before the class is first used, and GetAckID looks IDs up there, falling back to eDefault.
 */
using UnityEngine;
using JEvtSys;
using System.Collections.Generic;

namespace JClass
{
#region POST

    /// <summary>
    /// One post record. The constructor sets both UIDs to -1 and the type, reward and value fields
    /// to 0, so a new instance describes no post until its fields are filled in.
    /// </summary>
    public class JLogPostInfo
    {
        public int m_nAccountUID;
        /// <summary>
        /// The post UID is a long, wider than the int account UID. The -1 default widens to long
        /// implicitly.
        /// </summary>
        public long m_nPostUID;
        public string m_strSenderNick;
        /// <summary>
        /// The post type and reward type are bytes, so only values 0 to 255 fit. Both default to 0.
        /// </summary>
        public byte m_byPostType;
        public byte m_byRewardType;
        public int m_nValue;

        public JLogPostInfo()
        {
            m_nAccountUID = -1;
            m_nPostUID = -1;
            m_strSenderNick = string.Empty;
            m_byPostType = 0;
            m_byRewardType = 0;
            m_nValue = 0;
        }
    }

#endregion POST

#region COLLEGUE

    /// <summary>
    /// One colleague entry: an account, its nick, a leader unit with its experience and upgrade
    /// level, and a leader skill. The unit and skill IDs default to -1, and the experience and
    /// upgrade level default to 0.
    /// </summary>
    public class JCollegueInfo
    {
        public int m_nAccountUID;
        public string m_strNick;
        public short m_sLeaderUnitID;
        /// <summary>
        /// The experience and upgrade level use the UtilSys wrapper types instead of plain int and
        /// byte. The constructor can assign them the literal 0 only because those types accept an
        /// implicit conversion from an integer constant.
        /// </summary>
        public UtilSys.JInt m_nUnitExp;
        public UtilSys.JByte m_byUnitUpgLv;
        public short m_sLeaderSkillID;

        public JCollegueInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_sLeaderUnitID = -1;
            m_nUnitExp = 0;
            m_byUnitUpgLv = 0;
            m_sLeaderSkillID = -1;
        }
    }

#endregion

#region GUILD

    /// <summary>
    /// One row of a guild list: UID, grade, name and master nick. The UID defaults to -1, the grade
    /// to 0 and both strings to empty.
    /// </summary>
    public class JGuildListInfo
    {
        public int m_nGuildUID;
        public byte m_byGuildGrade;
        public string m_strGuildName;
        public string m_strGuildMasterNick;

        public JGuildListInfo()
        {
            m_nGuildUID = -1;
            m_byGuildGrade = 0;
            m_strGuildName = string.Empty;
            m_strGuildMasterNick = string.Empty;
        }
    }

    /// <summary>
    /// One guild member row. The account UID and leader unit ID default to -1, and the experience,
    /// grade, connect time and both donation totals default to 0.
    /// </summary>
    public class JGuildUserListInfo
    {
        public int m_nAccountUID;
        public short m_sLeaderUnitID;
        public int m_nAccountExp;
        public string m_strNick;
        public byte m_byUserGrade;
        /// <summary>
        /// The last connect time is a short, so it holds only -32768 to 32767.
        /// </summary>
        public short m_sLastConnectTime;
        /// <summary>
        /// The weekly and total donation points are independent fields that both start at 0.
        /// Nothing in this class keeps the weekly value at or below the total.
        /// </summary>
        public int m_nWeekDonatePoint;
        public int m_nTotDonatePoint;

        public JGuildUserListInfo()
        {
            m_nAccountUID = -1;
            m_sLeaderUnitID = -1;
            m_nAccountExp = 0;
            m_strNick = string.Empty;
            m_byUserGrade = 0;
            m_sLastConnectTime = 0;
            m_nWeekDonatePoint = 0;
            m_nTotDonatePoint = 0;
        }
    }

    /// <summary>
    /// Guild state that can change during play: identity, grade, active buff and whether a donation
    /// has been made. The UID starts at -1 and the donation flag starts false.
    /// </summary>
    public class JGuildDynamicInfo
    {
        public int m_nGuildUID;
        public string m_strGuildName;
        public byte m_byGuildGrade;
        /// <summary>
        /// Unlike the numeric UIDs, the buff ID is a string, so its default is an empty string
        /// rather than -1. The remaining time beside it is a short that starts at 0.
        /// </summary>
        public string m_strGuildBuffID;
        public short m_sGuildBuffRemainTime;
        public bool m_bGuildDonate;

        public JGuildDynamicInfo()
        {
            m_nGuildUID = -1;
            m_strGuildName = string.Empty;
            m_byGuildGrade = 0;
            m_strGuildBuffID = string.Empty;
            m_sGuildBuffRemainTime = 0;
            m_bGuildDonate = false;
        }
    }

    /// <summary>
    /// A full guild record with its intro text, member list and donation points.
    /// </summary>
    public class JGuildInfo
    {
        public int m_nGuildUID;
        public string m_strGuildName;
        public string m_strGuildIntro;
        public byte m_byGuildGrade;
        public List<JGuildUserListInfo> m_listGuildUserList;
        public int m_nDonatePoint;

        public JGuildInfo()
        {
            m_nGuildUID = -1;
            m_strGuildName = string.Empty;
            m_strGuildIntro = string.Empty;
            m_byGuildGrade = 0;
            // The constructor creates the list, so a newly built instance never has a null member
            // list and members can be added straight away. The field is public, though, so other
            // code can still replace it.
            m_listGuildUserList = new List<JGuildUserListInfo>();
            m_nDonatePoint = 0;
        }
    }

    /// <summary>
    /// One guild entry in a guild raid ranking. The rank defaults to 0, and the point total is a
    /// float whose integer 0 default converts implicitly.
    /// </summary>
    public class JGuildRaidRankInfo
    {
        public int m_nGuildUID;
        public string m_strGuildName;
        public int m_nRank;
        public float m_fPoint;

        public JGuildRaidRankInfo()
        {
            m_nGuildUID = -1;
            m_strGuildName = string.Empty;
            m_nRank = 0;
            m_fPoint = 0;
        }
    }

    /// <summary>
    /// One player's entry in a guild raid ranking, tied to both a guild UID and an account UID,
    /// which both default to -1.
    /// </summary>
    public class JGuildRaidUserRankInfo
    {
        public int m_nGuildUID;
        public int m_nAccountUID;
        public string m_strAccountNick;
        public int m_nRank;
        public float m_fPoint;
        /// <summary>
        /// The play count is a byte, so it holds 0 to 255.
        /// </summary>
        public byte m_byPlayCount;
        public int m_nAccountExp;
        public short m_sLeaderUnitID;

        public JGuildRaidUserRankInfo()
        {
            m_nGuildUID = -1;
            m_nAccountUID = -1;
            m_strAccountNick = string.Empty;
            m_nRank = 0;
            m_fPoint = 0;
            m_byPlayCount = 0;
            m_nAccountExp = 0;
            // In this class the leader unit ID defaults to 0, whereas JCollegueInfo,
            // JGuildUserListInfo and JWorldBossRankInfo default theirs to -1. A fresh instance
            // therefore does not match a test for -1.
            m_sLeaderUnitID = 0;
        }
    }

#endregion GUILD

#region FRIEND_POINT_SEND

    /// <summary>
    /// One friend-point transfer to a target account. The target UID starts at -1, and the two
    /// short amounts start at 0.
    /// </summary>
    public class JFriendPointSendInfo
    {
        public int m_nTargetAccountUID;
        public short m_sGetValue;
        public short m_sCurValue;

        public JFriendPointSendInfo()
        {
            m_nTargetAccountUID = -1;
            m_sGetValue = 0;
            m_sCurValue = 0;
        }
    }

#endregion FRIEND_POINT_SEND

#region SPECIAL_NOTICE

    /// <summary>
    /// A notice that a player obtained a unit or an item, recording where it was obtained and the
    /// ID of what was obtained.
    /// </summary>
    public class JUserGetNotice
    {
        /// <summary>
        /// The members take their implicit values, eUnit = 0 and eItem = 1. Reordering them changes
        /// those numbers.
        /// </summary>
        public enum EGetType
        {
            eUnit,
            eItem,
        };

        /// <summary>
        /// The implicit values are eEvolution = 0, eRandomBuy = 1 and eInfinitiTop = 2. Reordering
        /// the members shifts these numbers.
        /// </summary>
        public enum ELocType
        {
            eEvolution,
            eRandomBuy,
            eInfinitiTop,
        };

        public string m_strNick;
        public EGetType m_eGetType;
        public ELocType m_eLocType;
        public int m_nGetID;


        /// <summary>
        /// The nick defaults to "-" rather than an empty string. The get type defaults to eItem
        /// (value 1), not to the enum's first member, the location to eEvolution (value 0), and the
        /// obtained ID to -1.
        /// </summary>
        public JUserGetNotice() {
            m_strNick = "-";
            m_eGetType = EGetType.eItem;
            m_eLocType = ELocType.eEvolution;
            m_nGetID = -1;
        }
    }

    /// <summary>
    /// A message sent with a speaker item. Both the nick and the message default to "-" rather than
    /// an empty string.
    /// </summary>
    public class JSpeackerItemNotice
    {
        public string m_strNick;
        public string m_strMessage;

        public JSpeackerItemNotice()
        {
            m_strNick = "-";
            m_strMessage = "-";
        }
    }
#endregion

#region WORLD_BOSS_RAID

    /// <summary>
    /// One player's world boss ranking entry. It has the same shape as JGuildRaidUserRankInfo
    /// without the guild UID, and here the leader unit ID defaults to -1.
    /// </summary>
    public class JWorldBossRankInfo
    {
        public int m_nAccountUID;
        public string m_strNick;
        public int m_nRank;
        public float m_fPoint;
        public byte m_byPlayCount;
        public int m_nAccountExp;
        public short m_sLeaderUnitID;

        public JWorldBossRankInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_nRank = 0;
            m_fPoint = 0;
            m_byPlayCount = 0;
            m_nAccountExp = 0;
            m_sLeaderUnitID = -1;
        }
    }

#endregion WORLD_BOSS_RAID

}

namespace JEvtSys
{
    /// <summary>
    /// Maps each request event ID to the acknowledgment ID expected for it. Entries are held in a
    /// single static dictionary shared by all callers.
    /// </summary>
    static public class JEventAck
    {
        /// <summary>
        /// The runtime runs this constructor once, before any member of JEventAck is first used.
        /// Dictionary.Add throws on a duplicate key, so registering the same request twice makes
        /// the type initializer fail, and every later access to JEventAck then throws
        /// TypeInitializationException. Each request ID may therefore appear only once, while two
        /// requests could share an acknowledgment.
        /// </summary>
        static JEventAck()
        {
            m_dicEventPair.Add(EEventID.eAccountLogin_REQ, EEventID.eAccountLogin_ACK);
            m_dicEventPair.Add(EEventID.ePVEStart_REQ, EEventID.ePVEStart_ACK);
            m_dicEventPair.Add(EEventID.ePVEFinish_REQ, EEventID.ePVEFinish_ACK);
            m_dicEventPair.Add(EEventID.eCHS_Login_REQ, EEventID.eCHS_Login_ACK);
            m_dicEventPair.Add(EEventID.eCHS_Chat_REQ, EEventID.eCHS_Chat_ACK);
            m_dicEventPair.Add(EEventID.eUnitDequeInsert_REQ, EEventID.eUnitDequeInsert_ACK);
            m_dicEventPair.Add(EEventID.eUnitDequeDelete_REQ, EEventID.eUnitDequeDelete_ACK);
            m_dicEventPair.Add(EEventID.eUnitAllDequeDelete_REQ, EEventID.eUnitAllDequeDelete_ACK);
            m_dicEventPair.Add(EEventID.eUnitRandomBuy_REQ, EEventID.eUnitRandomBuy_ACK);
            m_dicEventPair.Add(EEventID.eCHS_ChangeChannel_REQ, EEventID.eCHS_ChangeChannel_ACK);
            m_dicEventPair.Add(EEventID.eUnitGainExp_REQ, EEventID.eUnitGainExp_ACK);
            m_dicEventPair.Add(EEventID.eUnitEvolution_REQ, EEventID.eUnitEvolution_ACK);
            m_dicEventPair.Add(EEventID.eUnitOverLimit_REQ, EEventID.eUnitOverLimit_ACK);
            m_dicEventPair.Add(EEventID.eUnitRandomBuyTen_REQ, EEventID.eUnitRandomBuyTen_ACK);
            m_dicEventPair.Add(EEventID.eUnitUpgrade_REQ, EEventID.eUnitUpgrade_ACK);
            m_dicEventPair.Add(EEventID.eItemRandomBuy_REQ, EEventID.eItemRandomBuy_ACK);
            m_dicEventPair.Add(EEventID.eItemRandomBuyTen_REQ, EEventID.eItemRandomBuyTen_ACK);
            m_dicEventPair.Add(EEventID.eItemUpgrade_REQ, EEventID.eItemUpgrade_ACK);
            m_dicEventPair.Add(EEventID.eItemEvolution_REQ, EEventID.eItemEvolution_ACK);
            m_dicEventPair.Add(EEventID.eItemOverLimit_REQ, EEventID.eItemOverLimit_ACK);
            m_dicEventPair.Add(EEventID.eItemEquipInsert_REQ, EEventID.eItemEquipInsert_ACK);
            m_dicEventPair.Add(EEventID.eItemEquipDelete_REQ, EEventID.eItemEquipDelete_ACK);
            m_dicEventPair.Add(EEventID.eBossGetList_REQ, EEventID.eBossGetList_ACK);
            m_dicEventPair.Add(EEventID.eBossSummon_REQ, EEventID.eBossSummon_ACK);
            m_dicEventPair.Add(EEventID.eBossStart_REQ, EEventID.eBossStart_ACK);
            m_dicEventPair.Add(EEventID.eBossDamageUpdate_REQ, EEventID.eBossDamageUpdate_ACK);
            m_dicEventPair.Add(EEventID.eFriendList_REQ, EEventID.eFriendList_ACK);
            m_dicEventPair.Add(EEventID.eFriendListRecommend_REQ, EEventID.eFriendListRecommend_ACK);
            m_dicEventPair.Add(EEventID.eFriendListReqToMe_REQ, EEventID.eFriendListReqToMe_ACK);
            m_dicEventPair.Add(EEventID.eFriendListReqByMe_REQ, EEventID.eFriendListReqByMe_ACK);
            m_dicEventPair.Add(EEventID.eFriendNickSearch_REQ, EEventID.eFriendNickSearch_ACK);
            m_dicEventPair.Add(EEventID.eFriendReq_REQ, EEventID.eFriendReq_ACK);
            m_dicEventPair.Add(EEventID.eFriendReqAccept_REQ, EEventID.eFriendReqAccept_ACK);
            m_dicEventPair.Add(EEventID.eFriendReqDel_REQ, EEventID.eFriendReqDel_ACK);
            m_dicEventPair.Add(EEventID.eFriendReqReject_REQ, EEventID.eFriendReqReject_ACK);
            m_dicEventPair.Add(EEventID.eFriendDel_REQ, EEventID.eFriendDel_ACK);
            m_dicEventPair.Add(EEventID.eAchieveList_REQ, EEventID.eAchieveList_ACK);
            m_dicEventPair.Add(EEventID.eAchieveGetReward_REQ, EEventID.eAchieveGetReward_ACK);
            m_dicEventPair.Add(EEventID.eBossGetReward_REQ, EEventID.eBossGetReward_ACK);
            m_dicEventPair.Add(EEventID.ePostList_REQ, EEventID.ePostList_ACK);
            m_dicEventPair.Add(EEventID.eHomeNewCheck_REQ, EEventID.eHomeNewCheck_ACK);
            m_dicEventPair.Add(EEventID.ePostListReceipt_REQ, EEventID.ePostListReceipt_ACK);
            m_dicEventPair.Add(EEventID.ePostListReceiptAll_REQ, EEventID.ePostListReceiptAll_ACK);
            m_dicEventPair.Add(EEventID.eUnitDequeLeaderUpdate_REQ, EEventID.eUnitDequeLeaderUpdate_ACK);
            m_dicEventPair.Add(EEventID.eUnitSell_REQ, EEventID.eUnitSell_ACK);
            m_dicEventPair.Add(EEventID.eItemSell_REQ, EEventID.eItemSell_ACK);
            m_dicEventPair.Add(EEventID.eFriendPointSendAll_REQ, EEventID.eFriendPointSendAll_ACK);
            m_dicEventPair.Add(EEventID.eFriendPointSend_REQ, EEventID.eFriendPointSend_ACK);
            m_dicEventPair.Add(EEventID.ePVPCheckLastPoint_REQ, EEventID.ePVPCheckLastPoint_ACK);
            m_dicEventPair.Add(EEventID.ePVPReady_REQ, EEventID.ePVPReady_ACK);
            m_dicEventPair.Add(EEventID.ePVPStart_REQ, EEventID.ePVPStart_ACK);
            m_dicEventPair.Add(EEventID.ePVPFinish_REQ, EEventID.ePVPFinish_ACK);
            m_dicEventPair.Add(EEventID.eDynamicDataUpdate_REQ, EEventID.eDynamicDataUpdate_ACK);
            m_dicEventPair.Add(EEventID.eBossRank_REQ, EEventID.eBossRank_ACK);
            m_dicEventPair.Add(EEventID.eBossListRenew_REQ, EEventID.eBossListRenew_ACK);
            m_dicEventPair.Add(EEventID.eCubicChargeStart_REQ, EEventID.eCubicChargeStart_ACK);
            m_dicEventPair.Add(EEventID.eCubicChargeFinish_REQ, EEventID.eCubicChargeFinish_ACK);
            m_dicEventPair.Add(EEventID.eGoldCharge_REQ, EEventID.eGoldCharge_ACK);
            m_dicEventPair.Add(EEventID.eCompassCharge_REQ, EEventID.eCompassCharge_ACK);
            m_dicEventPair.Add(EEventID.eFastBattleCharge_REQ, EEventID.eFastBattleCharge_ACK);
            m_dicEventPair.Add(EEventID.eVisit_REQ, EEventID.eVisit_ACK);
            m_dicEventPair.Add(EEventID.ePostCouponPay_REQ, EEventID.ePostCouponPay_ACK);
            m_dicEventPair.Add(EEventID.eAccountNickCreate_REQ, EEventID.eAccountNickCreate_ACK);
            m_dicEventPair.Add(EEventID.eShopCostumeBuy_REQ, EEventID.eShopCostumeBuy_ACK);
            m_dicEventPair.Add(EEventID.eCostumeChange_REQ, EEventID.eCostumeChange_ACK);
            m_dicEventPair.Add(EEventID.eGuildCreate_REQ, EEventID.eGuildCreate_ACK);
            m_dicEventPair.Add(EEventID.eGuildList_REQ, EEventID.eGuildList_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinReq_REQ, EEventID.eGuildJoinReq_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinReqCancel_REQ, EEventID.eGuildJoinReqCancel_ACK);
            m_dicEventPair.Add(EEventID.eGuildReqAccept_REQ, EEventID.eGuildReqAccept_ACK);
            m_dicEventPair.Add(EEventID.eGuildReqReject_REQ, EEventID.eGuildReqReject_ACK);
            m_dicEventPair.Add(EEventID.eGuildUserKick_REQ, EEventID.eGuildUserKick_ACK);
            m_dicEventPair.Add(EEventID.eGuildInfo_REQ, EEventID.eGuildInfo_ACK);
            m_dicEventPair.Add(EEventID.eGuildIntroChange_REQ, EEventID.eGuildIntroChange_ACK);
            m_dicEventPair.Add(EEventID.eGuildSearch_REQ, EEventID.eGuildSearch_ACK);
            m_dicEventPair.Add(EEventID.eGuildUserGradeChange_REQ, EEventID.eGuildUserGradeChange_ACK);
            m_dicEventPair.Add(EEventID.eGuildAllMessage_REQ, EEventID.eGuildAllMessage_ACK);
            m_dicEventPair.Add(EEventID.eGuildWithdrawal_REQ, EEventID.eGuildWithdrawal_ACK);
            m_dicEventPair.Add(EEventID.eGuildBreakup_REQ, EEventID.eGuildBreakup_ACK);
            m_dicEventPair.Add(EEventID.eColleagueList_REQ, EEventID.eColleagueList_ACK);
            m_dicEventPair.Add(EEventID.eDIMList_REQ, EEventID.eDIMList_ACK);
            m_dicEventPair.Add(EEventID.eDIMStart_REQ, EEventID.eDIMStart_ACK);
            m_dicEventPair.Add(EEventID.eDIMFinish_REQ, EEventID.eDIMFinish_ACK);

            m_dicEventPair.Add(EEventID.eCHS_CheckUserGetNotice_REQ, EEventID.eCHS_CheckUserGetNotice_ACK);

            m_dicEventPair.Add(EEventID.eGuildRaidGetList_REQ, EEventID.eGuildRaidGetList_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidStart_REQ, EEventID.eGuildRaidStart_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidFinish_REQ, EEventID.eGuildRaidFinish_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidRankGetAll_REQ, EEventID.eGuildRaidRankGetAll_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidLastRankGetAll_REQ, EEventID.eGuildRaidLastRankGetAll_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidUserRankGetAll_REQ, EEventID.eGuildRaidUserRankGetAll_ACK);

            m_dicEventPair.Add(EEventID.eSpeakerItemBuy_REQ, EEventID.eSpeakerItemBuy_ACK);
            m_dicEventPair.Add(EEventID.eSpeakerItemUse_REQ, EEventID.eSpeakerItemUse_ACK);
            m_dicEventPair.Add(EEventID.eCHS_CheckSpeackerItemNotice_REQ, EEventID.eCHS_CheckSpeackerItemNotice_ACK);

            m_dicEventPair.Add(EEventID.eWeldatoAccountCreate_REQ, EEventID.eWeldatoAccountCreate_ACK);
            m_dicEventPair.Add(EEventID.eWeldatoPasswordFind_REQ, EEventID.eWeldatoPasswordFind_ACK);

            m_dicEventPair.Add(EEventID.eTutoUpdate_REQ, EEventID.eTutoUpdate_ACK);

            m_dicEventPair.Add(EEventID.eCHS_Guild_Chat_REQ, EEventID.eCHS_Guild_Chat_ACK);
            m_dicEventPair.Add(EEventID.eCHS_Guild_Chat_Join_REQ, EEventID.eCHS_Guild_Chat_Join_ACK);
            m_dicEventPair.Add(EEventID.eCHS_Guild_Chat_Withdrawal_REQ, EEventID.eCHS_Guild_Chat_Withdrawal_ACK);
            m_dicEventPair.Add(EEventID.eCHS_Guild_Chat_Breakup_REQ, EEventID.eCHS_Guild_Chat_Breakup_ACK);

            m_dicEventPair.Add(EEventID.eRobotGuildRecommend_REQ, EEventID.eRobotGuildRecommend_ACK);

            m_dicEventPair.Add(EEventID.eChangeUserOption_REQ, EEventID.eChangeUserOption_ACK);
            m_dicEventPair.Add(EEventID.eReviewReward_REQ, EEventID.eReviewReward_ACK);
            m_dicEventPair.Add(EEventID.eDeviceConfirm_REQ, EEventID.eDeviceConfirm_ACK);
            m_dicEventPair.Add(EEventID.eStoryUpdate_REQ, EEventID.eStoryUpdate_ACK);

            m_dicEventPair.Add(EEventID.eRecommendUser_REQ, EEventID.eRecommendUser_ACK);
            m_dicEventPair.Add(EEventID.eRecommendUserList_REQ, EEventID.eRecommendUserList_ACK);

            m_dicEventPair.Add(EEventID.eUnitSlotExtend_REQ, EEventID.eUnitSlotExtend_ACK);
            m_dicEventPair.Add(EEventID.eItemSlotExtend_REQ, EEventID.eItemSlotExtend_ACK);

            m_dicEventPair.Add(EEventID.eAccountUnregister_REQ, EEventID.eAccountUnregister_ACK);

            m_dicEventPair.Add(EEventID.eCHS_Change_NICK_REQ, EEventID.eCHS_Change_NICK_ACK);

            m_dicEventPair.Add(EEventID.eWorldBossList_REQ, EEventID.eWorldBossList_ACK);
            m_dicEventPair.Add(EEventID.eWorldBossRankList_REQ, EEventID.eWorldBossRankList_ACK);
            m_dicEventPair.Add(EEventID.eWorldBossLastRankList_REQ, EEventID.eWorldBossLastRankList_ACK);
            m_dicEventPair.Add(EEventID.eWorldBossStart_REQ, EEventID.eWorldBossStart_ACK);
            m_dicEventPair.Add(EEventID.eWorldBossFinish_REQ, EEventID.eWorldBossFinish_ACK);

            m_dicEventPair.Add(EEventID.eTowerStart_REQ, EEventID.eTowerStart_ACK);
            m_dicEventPair.Add(EEventID.eTowerFinish_REQ, EEventID.eTowerFinish_ACK);

            m_dicEventPair.Add(EEventID.eRepresentUnitUpdate_REQ, EEventID.eRepresentUnitUpdate_ACK);

            m_dicEventPair.Add(EEventID.eGuildDonatePointBuy_REQ, EEventID.eGuildDonatePointBuy_ACK);
            m_dicEventPair.Add(EEventID.eGuildBuffBuy_REQ, EEventID.eGuildBuffBuy_ACK);
            m_dicEventPair.Add(EEventID.eGuildBuffClear_REQ, EEventID.eGuildBuffClear_ACK);

            m_dicEventPair.Add(EEventID.eDailyCubicPackageBuyStart_REQ, EEventID.eDailyCubicPackageBuyStart_ACK);
            m_dicEventPair.Add(EEventID.eDailyCubicPackageBuyFinish_REQ, EEventID.eDailyCubicPackageBuyFinish_ACK);
            m_dicEventPair.Add(EEventID.eDailyCubicReceipt_REQ, EEventID.eDailyCubicReceipt_ACK);

            m_dicEventPair.Add(EEventID.eUnitSellByGrade_REQ, EEventID.eUnitSellByGrade_ACK);
            m_dicEventPair.Add(EEventID.eItemSellByGrade_REQ, EEventID.eItemSellByGrade_ACK);

            m_dicEventPair.Add(EEventID.eTutoComplete_REQ, EEventID.eTutoComplete_ACK);

            m_dicEventPair.Add(EEventID.eUnitReincarnation_REQ, EEventID.eUnitReincarnation_ACK);

            m_dicEventPair.Add(EEventID.eUnitDecompose_REQ, EEventID.eUnitDecompose_ACK);
            m_dicEventPair.Add(EEventID.eItemDecompose_REQ, EEventID.eItemDecompose_ACK);
        }

        /// <summary>
        /// The method checks for the key first and then reads it, which costs two lookups. For
        /// example, eTowerStart_REQ returns eTowerStart_ACK. An ID that is not a key returns
        /// eDefault: eDefault itself, or any _ACK value, since every registered key is a _REQ.
        /// Callers must treat eDefault as meaning no pairing was found.
        /// </summary>
        static public EEventID GetAckID(EEventID eEventID)
        {
            if (m_dicEventPair.ContainsKey(eEventID)) {
                return m_dicEventPair[eEventID];
            }
            return EEventID.eDefault;
        }

        /// <summary>
        /// The field appears after the static constructor in the source, but static field
        /// initializers run before the static constructor body, so the dictionary already exists
        /// when the Add calls run. The field is public and mutable, so entries that other code adds
        /// or removes change what GetAckID returns.
        /// </summary>
        static public System.Collections.Generic.Dictionary<EEventID, EEventID> m_dicEventPair = new System.Collections.Generic.Dictionary<EEventID,EEventID>();
    }
}
