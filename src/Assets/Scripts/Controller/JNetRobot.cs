using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Text;

using JDict;
using JEvtSys;
using JClass;
using UtilSys;
using ContainerSys;
using SceneSys;

namespace JNetSys
{
    /// <summary>
    /// Holds one robot's network thread, request and reply queues, and its copy of the account
    /// state. InitializeJEvtMapper links reply event IDs to the handler methods below, and Update
    /// drives the behavior state machine defined at the end of the class.
    /// </summary>
    public class JNetRobot : JEvtMapper
    {
        /// <summary>
        /// Robot index, used in the login ID and the guild name. While it is negative Update
        /// returns at once, and Update sets it to -1 when a behavior has no table entry, which
        /// stops the robot for good.
        /// </summary>
        int idRobot = -1;
        /// <summary>
        /// True from the moment Update issues a request until the reply is handled, a REQ method
        /// decides not to send, the send or receive fails, or the server returns an error. While it
        /// is set, Update only dispatches replies and schedules nothing new.
        /// </summary>
        bool waiting = false;
        /// <summary>
        /// Time.time at which the next behavior may run. -1 means not yet scheduled, and the first
        /// Update replaces it with a random moment up to timeToAllLogin seconds ahead.
        /// </summary>
        float timeToWait = -1f;
        /// <summary>
        /// Set to Time.time each time Update issues a request.
        /// </summary>
        float timeToReq = 0f;
        /// <summary>
        /// Behavior that Update runs next. Its default is BH.Login, the first enum member, so every
        /// robot begins by logging in.
        /// </summary>
        BH nextBehavior;

        public float timeToLoginned = 0;
        public bool completeInjection = false;

        /// <summary>
        /// Static list shared by every robot. _check_heavy keeps it ordered by time, largest first,
        /// with at most seven entries.
        /// </summary>
        public static List<HeavyPacket> heavy = new List<HeavyPacket>();
        
        /// <summary>
        /// Endpoint shared by all robots. The first constructor builds it from m_strIP and m_nPort,
        /// and SetServerIP rebuilds it for every robot at once.
        /// </summary>
        private static System.Net.IPEndPoint m_ipEndPoint = null;
        private static string m_strIP = "203.0.113.10";
        private static int m_nPort = 9995;
        /// <summary>
        /// Background thread running Loop. The constructor starts it and Shutdown stops it.
        /// </summary>
        private Thread m_thLoop = null;
        /// <summary>
        /// Account snapshot. The login reply replaces it whole, each later reply patches it, and
        /// the REQ methods read it to pick units, items and parties.
        /// </summary>
        public JAccountInfo m_jAccountInfo = new JAccountInfo();

        // Robot State
        public Dictionary<long, JBossListInfo> m_dictBossListInfo = new Dictionary<long, JBossListInfo>();
        /// <summary>
        /// Boss UIDs with a reward to collect, taken from the last boss list reply.
        /// BossGetReward_REQ draws from it, and the reward reply does not shrink it.
        /// </summary>
        public List<long> m_listBossRewardUID = new List<long>();
        /// <summary>
        /// Summon cooldown from the last boss list reply. Nothing counts it down locally, so only a
        /// new list can let BossSummon_REQ proceed.
        /// </summary>
        public int m_nSummonRemainTime;
        /// <summary>
        /// Boss chosen by the last boss start reply. BossDamageUpdate_REQ skips while it is zero or
        /// less, and OnBossDamageUpdate_ACK uses it as the key into m_dictBossListInfo.
        /// </summary>
        public long m_nBossUID = -1;
        /// <summary>
        /// Dungeon IDs from the last DIM list reply; DIMStart_REQ picks one of them at random.
        /// </summary>
        public List<short> m_listDim = new List<short>();
        /// <summary>
        /// Dungeon picked by DIMStart_REQ. DIMFinish_REQ sends it again so both requests name the
        /// same dungeon.
        /// </summary>
        public short m_sDunID;
        /// <summary>
        /// Friends from the last friend list reply, plus any request accepted since. FriendReq_REQ,
        /// FriendPointSend_REQ and Visit_REQ read it.
        /// </summary>
        public List<JFriendInfo> m_listFriendInfo = new List<JFriendInfo>();
        /// <summary>
        /// Recommended accounts. FriendReq_REQ checks them against the friend, sent and received
        /// lists before choosing one.
        /// </summary>
        public List<JFriendInfo> m_listRecommendInfo = new List<JFriendInfo>();
        /// <summary>
        /// Friend requests received by this robot. FriendReqAccept_REQ takes the last entry, and
        /// the accept reply moves that entry into m_listFriendInfo.
        /// </summary>
        public List<JFriendInfo> m_listReqToMeInfo = new List<JFriendInfo>();
        /// <summary>
        /// Friend requests sent by this robot. Update skips FriendReq once this list holds ten, and
        /// FriendReq_REQ itself stops at thirty.
        /// </summary>
        public List<JFriendInfo> m_listReqByMeInfo = new List<JFriendInfo>();
        /// <summary>
        /// Inbox from the last post list reply. The receipt and coupon requests pick from it, and
        /// only the coupon reply removes an entry.
        /// </summary>
        public List<JPostList> m_listPostList = new List<JPostList>();
        /// <summary>
        /// Guilds this robot has applied to. GuildJoinReq_REQ stops at ten and never applies twice
        /// to a guild listed here.
        /// </summary>
        public List<JGuildListInfo> m_listGuildReqInfo = new List<JGuildListInfo>();
        /// <summary>
        /// Guilds recommended by the last guild list reply. The join and info requests draw from
        /// it.
        /// </summary>
        public List<JGuildListInfo> m_listGuildRecommendInfo = new List<JGuildListInfo>();
        /// <summary>
        /// Applicants to this robot's own guild, used by the accept and reject requests.
        /// </summary>
        public List<JGuildUserListInfo> m_listMyGuildReqUserListInfo = new List<JGuildUserListInfo>();
        /// <summary>
        /// Own guild from the last guild list reply. GuildCreate_REQ treats any UID above zero as
        /// membership, while most other guild requests only skip when the UID is exactly -1.
        /// </summary>
        public JGuildInfo m_jMyGuildInfo = new JGuildInfo();
        /// <summary>
        /// Raid user ranks from the last raid list reply.
        /// </summary>
        public List<JGuildRaidUserRankInfo> m_listGuildRaidUserRankInfo = new List<JGuildRaidUserRankInfo>();
        /// <summary>
        /// Raid flag from the last raid list reply. GuildRaidStart_REQ needs it true, while kick,
        /// withdrawal and breakup skip while it is true; it starts out true.
        /// </summary>
        public bool m_bGenerate = true;
        /// <summary>
        /// Raid play count, refreshed by the raid list and raid finish replies. GuildRaidStart_REQ
        /// stops at three.
        /// </summary>
        public byte m_byPlayCount;

        /// <summary>
        /// Requests pushed by PushSendEvt. Loop swaps this queue with m_queProcess under
        /// m_lockObject, so sending never holds the lock.
        /// </summary>
        private Queue<JEvent> m_queWait = new Queue<JEvent>();
        /// <summary>
        /// Queue that Loop drains on its own thread. It is always empty when it is swapped back in
        /// as the waiting queue.
        /// </summary>
        private Queue<JEvent> m_queProcess = new Queue<JEvent>();
        /// <summary>
        /// Guards only the enqueue in PushSendEvt and the queue swap in Loop.
        /// </summary>
        private System.Object m_lockObject = new System.Object();
        /// <summary>
        /// Decoded replies. Receive fills it on the network thread and Dispatch empties it; both
        /// lock on the queue object itself.
        /// </summary>
        private Queue<JEvent> m_queReceiveEvt = new Queue<JEvent>();

        /// <summary>
        /// Shutdown clears it, and Connect also checks it between retries so a shutdown does not
        /// wait for every attempt.
        /// </summary>
        private bool m_bLoopRun = true; // Main Thread loop run Flag

        // Account Information
        private int m_nAccountUID = -1;                     // AccountUID (If it being logged in, it is not -1)
        /// <summary>
        /// Auth code from the login reply. Send writes it, together with m_nAccountUID, into the
        /// header of every packet.
        /// </summary>
        private short m_sAuthCode;
        /// <summary>
        /// Socket for the request in flight. SendEvt opens it for a single request and closes it
        /// after the reply.
        /// </summary>
        private Socket m_socClient = null;                  // Connected Socket

        // Connect Variable
        private AutoResetEvent m_evtConnect = new AutoResetEvent(false);
        /// <summary>
        /// Result of the latest connect attempt. OnConnectResult sets it and SocketClose clears it.
        /// </summary>
        private bool m_bConnect = false;
        /// <summary>
        /// Reused for the achievement pairs that every reply carries; Receive clears it before each
        /// parse.
        /// </summary>
        private Dictionary<short, byte> m_dictAchComList = new Dictionary<short, byte>();

        /// <summary>
        /// The endpoint is static, so only the first robot builds it from the current IP and port;
        /// a later change needs SetServerIP. The network thread starts here and idles until
        /// requests are queued.
        /// </summary>
        public JNetRobot(int id)
        {
            idRobot = id;
            if (null == m_ipEndPoint)
            {
                // End Point에 IP Address 설정
                System.Net.IPAddress ipAddress = System.Net.IPAddress.Parse(m_strIP);
                m_ipEndPoint = new System.Net.IPEndPoint(ipAddress, m_nPort);
            }

            // 메인 통신 쓰래드 Loop 설정
            m_thLoop = new System.Threading.Thread(Loop);
            m_thLoop.Name = "JNetClient";
            // The thread runs from construction on, so Shutdown or the finalizer must end it.
            m_thLoop.Start();
        }

        /// <summary>
        /// Keys are request event IDs, so Dispatch only finds a handler when a reply carries the ID
        /// of the request it answers. A reply whose ID is not registered here is logged by Dispatch
        /// and never reaches a handler.
        /// </summary>
        protected override void InitializeJEvtMapper()
        {
            // Account
            m_jevtMapper.Add((int)EEventID.eAccountLogin_REQ, OnAccountLogin_ACK);

            // PVE
            m_jevtMapper.Add((int)EEventID.ePVEStart_REQ, OnPVEStart_ACK);
            m_jevtMapper.Add((int)EEventID.ePVEFinish_REQ, OnPVEFinish_ACK);

            // Unit & Item Set
            m_jevtMapper.Add((int)EEventID.eUnitDequeInsert_REQ, OnUnitDequeInsert_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitDequeDelete_REQ, OnUnitDequeDelete_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitAllDequeDelete_REQ, OnUnitAllDequeDelete_ACK);

            // Unit
            m_jevtMapper.Add((int)EEventID.eUnitRandomBuy_REQ, OnUnitRandomBuy_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitRandomBuyTen_REQ, OnUnitRandomBuyTen_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitGainExp_REQ, OnUnitGainExp_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitEvolution_REQ, OnUnitEvolution_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitOverLimit_REQ, OnUnitOverLimit_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitUpgrade_REQ, OnUnitUpgrade_ACK);

            // Item        
            m_jevtMapper.Add((int)EEventID.eItemRandomBuy_REQ, OnItemRandomBuy_ACK);
            m_jevtMapper.Add((int)EEventID.eItemRandomBuyTen_REQ, OnItemRandomBuyTen_ACK);
            m_jevtMapper.Add((int)EEventID.eItemUpgrade_REQ, OnItemUpgrade_ACK);
            m_jevtMapper.Add((int)EEventID.eItemOverLimit_REQ, OnItemOverLimit_ACK);
            m_jevtMapper.Add((int)EEventID.eItemEvolution_REQ, OnItemEvolution_ACK);

            // Equip
            m_jevtMapper.Add((int)EEventID.eItemEquipInsert_REQ, OnItemEquipInsert_ACK);
            m_jevtMapper.Add((int)EEventID.eItemEquipDelete_REQ, OnItemEquipDelete_ACK);

            // World Boss 
            m_jevtMapper.Add((int)EEventID.eBossGetList_REQ, OnBossGetList_ACK);
            m_jevtMapper.Add((int)EEventID.eBossSummon_REQ, OnBossSummon_ACK);
            m_jevtMapper.Add((int)EEventID.eBossStart_REQ, OnBossStart_ACK);
            m_jevtMapper.Add((int)EEventID.eBossDamageUpdate_REQ, OnBossDamageUpdate_ACK);
            m_jevtMapper.Add((int)EEventID.eBossRank_REQ, OnBossRank_ACK);
            m_jevtMapper.Add((int)EEventID.eBossListRenew_REQ, OnBossListRenew_ACK);
            m_jevtMapper.Add((int)EEventID.eBossGetReward_REQ, OnBossGetReward_ACK);

            // Etc
            m_jevtMapper.Add((int)EEventID.eUnitDequeLeaderUpdate_REQ, OnUnitDequeLeaderUpdate_ACK);
            m_jevtMapper.Add((int)EEventID.eUnitSell_REQ, OnUnitSell_ACK);
            m_jevtMapper.Add((int)EEventID.eItemSell_REQ, OnItemSell_ACK);
            m_jevtMapper.Add((int)EEventID.eAchieveList_REQ, OnAchieveList_ACK);
            m_jevtMapper.Add((int)EEventID.eAchieveGetReward_REQ, OnAchieveGetReward_ACK);
            m_jevtMapper.Add((int)EEventID.ePVPCheckLastPoint_REQ, OnPVPCheckLastPoint_ACK);
            m_jevtMapper.Add((int)EEventID.ePVPReady_REQ, OnPVPReady_ACK);
            m_jevtMapper.Add((int)EEventID.ePVPStart_REQ, OnPVPStart_ACK);
            m_jevtMapper.Add((int)EEventID.ePVPFinish_REQ, OnPVPFinish_ACK);
            m_jevtMapper.Add((int)EEventID.eDynamicDataUpdate_REQ, OnDynamicDataUpdate_ACK);
            m_jevtMapper.Add((int)EEventID.eCubicChargeStart_REQ, OnCubicChargeStart_ACK);
            m_jevtMapper.Add((int)EEventID.eCubicChargeFinish_REQ, OnCubicChargeFinish_ACK);
            m_jevtMapper.Add((int)EEventID.eGoldCharge_REQ, OnGoldCharge_ACK);
            m_jevtMapper.Add((int)EEventID.eCompassCharge_REQ, OnCompassCharge_ACK);
            m_jevtMapper.Add((int)EEventID.eFastBattleCharge_REQ, OnFastBattleCharge_ACK);

            // Friend
            m_jevtMapper.Add((int)EEventID.eFriendList_REQ, OnFriendList_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendListRecommend_REQ, OnFriendListRecommend_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendListReqToMe_REQ, OnFriendListReqToMe_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendListReqByMe_REQ, OnFriendListReqByMe_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendNickSearch_REQ, OnFriendNickSearch_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendReq_REQ, OnFriendReq_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendReqAccept_REQ, OnFriendReqAccept_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendReqDel_REQ, OnFriendReqDel_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendReqReject_REQ, OnFriendReqReject_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendDel_REQ, OnFriendDel_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendPointSend_REQ, OnFriendPointSend_ACK);
            m_jevtMapper.Add((int)EEventID.eFriendPointSendAll_REQ, OnFriendPointSendAll_ACK);
            m_jevtMapper.Add((int)EEventID.eVisit_REQ, OnVisit_ACK);

            // Post(inbox)
            m_jevtMapper.Add((int)EEventID.ePostList_REQ, OnPostList_ACK);
            m_jevtMapper.Add((int)EEventID.ePostListReceipt_REQ, OnPostListReceipt_ACK);
            m_jevtMapper.Add((int)EEventID.ePostListReceiptAll_REQ, OnPostListReceiptAll_ACK);
            m_jevtMapper.Add((int)EEventID.eHomeNewCheck_REQ, OnHomeNewCheck_ACK);
            m_jevtMapper.Add((int)EEventID.ePostCouponPay_REQ, OnPostCouponPay_ACK);

            // Name
            m_jevtMapper.Add((int)EEventID.eAccountNickCreate_REQ, OnAccountNickCreate_ACK);

            // Shop
            m_jevtMapper.Add((int)EEventID.eShopCostumeBuy_REQ, OnShopCostumeBuy_ACK);

            // Costume
            m_jevtMapper.Add((int)EEventID.eCostumeChange_REQ, OnCostumeChange_ACK);

            // DIM
            m_jevtMapper.Add((int)EEventID.eDIMList_REQ, OnDIMList_ACK);
            m_jevtMapper.Add((int)EEventID.eDIMStart_REQ, OnDIMStart_ACK);
            m_jevtMapper.Add((int)EEventID.eDIMFinish_REQ, OnDIMFinish_ACK);

            // Guild
            m_jevtMapper.Add((int)EEventID.eGuildCreate_REQ, OnGuildCreate_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildList_REQ, OnGuildList_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildJoinReq_REQ, OnGuildJoinReq_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildJoinReqCancel_REQ, OnGuildJoinReqCancel_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildReqAccept_REQ, OnGuildReqAccept_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildReqReject_REQ, OnGuildReqReject_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildUserKick_REQ, OnGuildUserKick_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildInfo_REQ, OnGuildInfo_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildIntroChange_REQ, OnGuildIntroChange_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildSearch_REQ, OnGuildSearch_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildUserGradeChange_REQ, OnGuildUserGradeChange_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildAllMessage_REQ, OnGuildAllMessage_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildWithdrawal_REQ, OnGuildWithdrawal_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildBreakup_REQ, OnGuildBreakup_ACK);
            m_jevtMapper.Add((int)EEventID.eColleagueList_REQ, OnColleagueList_ACK);

            // Raid
            m_jevtMapper.Add((int)EEventID.eGuildRaidGetList_REQ, OnGuildRaidGetList_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildRaidStart_REQ, OnGuildRaidStart_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildRaidFinish_REQ, OnGuildRaidFinish_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildRaidRankGetAll_REQ, OnGuildRaidRankGetAll_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildRaidLastRankGetAll_REQ, OnGuildRaidLastRankGetAll_ACK);
            m_jevtMapper.Add((int)EEventID.eGuildRaidUserRankGetAll_REQ, OnGuildRaidUserRankGetAll_ACK);

            // Speaker
            m_jevtMapper.Add((int)EEventID.eSpeakerItemBuy_REQ, OnSpeakerItemBuy_ACK);
            m_jevtMapper.Add((int)EEventID.eSpeakerItemUse_REQ, OnSpeakerItemUse_ACK);

            // Weldato
            m_jevtMapper.Add((int)EEventID.eWeldatoAccountCreate_REQ, OnWeldatoAccountCreate_ACK);
            m_jevtMapper.Add((int)EEventID.eWeldatoPasswordFind_REQ, OnWeldatoPasswordFind_ACK);

            // Tutorial
            m_jevtMapper.Add((int)EEventID.eTutoUpdate_REQ, OnTutoUpdate_ACK);

            // Handler for RobotGuildRecommend_REQ, the robot-only guild request issued by the
            // GuildRecommend behavior.
            m_jevtMapper.Add((int)EEventID.eRobotGuildRecommend_REQ, OnRobotGuildRecommend_ACK);

        }

        //////////////////////////////////////////////////////////////////////////
        //  ACK -> Recv JEvent On Dispatch Time
        //////////////////////////////////////////////////////////////////////////
        #region .
        // Account
        protected JError OnAccountLogin_ACK(JEvent jEvt)
        {
            // Clears waiting first, so the robot is released even if a later step throws. The
            // account UID and auth code saved below go into every later packet header; until then
            // they are -1 and the field default.
            waiting = false;
            JAccountInfo jAccountInfo = new JAccountInfo();     // AccountInfo
            bool bNewAccount = false;                           // New Account Flag

            // Fields are read in the order the server writes them: account info, then the
            // new-account flag.
            jEvt.Read().Get(ref jAccountInfo).Get(ref bNewAccount);

            m_nAccountUID = jAccountInfo.m_nAccountUID;
            m_jAccountInfo = jAccountInfo;
            m_sAuthCode = jAccountInfo.m_sAuthCode;
            // Static counter shared by all robots; each successful login adds one.
            JNetRobot.numLoginned += 1;
            Debug.Log("Robot Count : " + JNetRobot.numLoginned);
            return JError.eFRET_OK;
        }

        // PVE
        protected JError OnPVEStart_ACK(JEvent jEvt)
        {
            // Only the adventure compass count is kept. The enemy data is read off the buffer and
            // then dropped.
            waiting = false;
            short sAdvCompass = 0;
            JCollegueUnitInfo jEnemy = new JCollegueUnitInfo();

            jEvt.Read().Get(ref sAdvCompass).Get(ref jEnemy);
            m_jAccountInfo.m_sAdvCompass = sAdvCompass;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Reads the clear flag and the dungeon first; reward fields are read only on a clear, so a
        /// failed run changes nothing. Rewards are added with Dictionary.Add, which throws if a UID
        /// is already held.
        /// </summary>
        protected JError OnPVEFinish_ACK(JEvent jEvt)
        {
            waiting = false;
            bool bClear = false;
            short sDungeonID = -1;
            int nWolrdLevelUp = 0;
            int nPlayerLevelUp = 0;
            List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
            List<JItemInfo> listItemInfo = new List<JItemInfo>();
            byte byDropCount = 0;
            bool bFever = false;
            short sAdvCompass = 0;

            jEvt.Read().Get(ref bClear).Get(ref sDungeonID);
            if (bClear)
            {
                jEvt.Read().Get(ref nWolrdLevelUp).Get(ref nPlayerLevelUp)
                .Get(ref byDropCount).Get(ref bFever).Get(ref sAdvCompass).Get(ref listUnitInfo).Get(ref listItemInfo);

                foreach (JUnitInfo jInfo in listUnitInfo)
                {
                    m_jAccountInfo.m_dictUnit.Add(jInfo.m_nUnitUID, jInfo);
                }

                foreach (JItemInfo jInfo in listItemInfo)
                {
                    m_jAccountInfo.m_dictItem.Add(jInfo.m_nItemUID, jInfo);
                }

                // The compass count is updated only on a clear.
                m_jAccountInfo.m_sAdvCompass = sAdvCompass;
            }

            return JError.eFRET_OK;
        }

        // Unit & Item Set
        protected JError OnUnitDequeInsert_ACK(JEvent jEvt)
        {
            // Mirrors a party slot change. m_dictDequeUnit maps a party index to that party's
            // units keyed by UID. The displaced unit leaves the party when its reported position
            // is 100 and otherwise moves to byRemoveUnitPosition. The inserted unit then replaces
            // or adds its own entry, so after a swap both units show their new positions.
            waiting = false;

            byte byPartyIdx = 0;
            long nUnitUID = -1;
            byte byUnitPosition = 0;
            long nRemoveUnitUID = -1;
            byte byRemoveUnitPosition = 0;
            bool bLeader = false;

            jEvt.Read().Get(ref byPartyIdx).Get(ref nUnitUID).Get(ref byUnitPosition)
                .Get(ref nRemoveUnitUID).Get(ref byRemoveUnitPosition).Get(ref bLeader);

            // Used only when the party is not yet known; it becomes that party's unit map.
            Dictionary<long, JUnitDequeInfo> dictUnitDeque = new Dictionary<long, JUnitDequeInfo>();

            if (m_jAccountInfo.m_dictDequeUnit.ContainsKey(byPartyIdx)) // 파티가 이미 만들어진 상태라면
            {
                // Position Remove case, if exist Remove unit
                if (byRemoveUnitPosition == 100)
                {
                    // The displaced UID is often -1 or a unit outside the party, so each branch
                    // checks before touching it.
                    if (m_jAccountInfo.m_dictDequeUnit[byPartyIdx].ContainsKey(nRemoveUnitUID))
                    {
                        m_jAccountInfo.m_dictDequeUnit[byPartyIdx].Remove(nRemoveUnitUID);
                    }
                }
                else
                {
                    if (m_jAccountInfo.m_dictDequeUnit[byPartyIdx].ContainsKey(nRemoveUnitUID))
                    {
                        m_jAccountInfo.m_dictDequeUnit[byPartyIdx][nRemoveUnitUID].m_byUnitPosition = byRemoveUnitPosition;
                    }
                }

                JUnitDequeInfo jUnitDeque = new JUnitDequeInfo();
                jUnitDeque.m_nUnitUID = nUnitUID;
                jUnitDeque.m_byPartyIdx = byPartyIdx;
                jUnitDeque.m_byUnitPosition = byUnitPosition;
                jUnitDeque.m_bLeader = bLeader;

                // A unit already in the party has its entry replaced rather than added, which
                // avoids the throw Add gives on a duplicate key.
                if (!m_jAccountInfo.m_dictDequeUnit[byPartyIdx].ContainsKey(nUnitUID))
                {
                    m_jAccountInfo.m_dictDequeUnit[byPartyIdx].Add(nUnitUID, jUnitDeque);
                }
                else
                {
                    m_jAccountInfo.m_dictDequeUnit[byPartyIdx][nUnitUID] = jUnitDeque;
                }
            }
            else // 파티가 없는 경우
            {
                // First unit of a party not seen before. The displaced unit is ignored because
                // there is no party record to update.
                JUnitDequeInfo jUnitDeque = new JUnitDequeInfo();
                jUnitDeque.m_nUnitUID = nUnitUID;
                jUnitDeque.m_byPartyIdx = byPartyIdx;
                jUnitDeque.m_byUnitPosition = byUnitPosition;
                jUnitDeque.m_bLeader = bLeader;
                dictUnitDeque.Add(nUnitUID, jUnitDeque);
                m_jAccountInfo.m_dictDequeUnit.Add(byPartyIdx, dictUnitDeque);
            }
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Answers a request that Update never issues. It leaves waiting alone and only tells the
        /// open unit page, if there is one, that the unit left every party.
        /// </summary>
        protected JError OnUnitAllDequeDelete_ACK(JEvent jEvt)
        {
            long nUnitUID = -1;
            jEvt.Read().Get(ref nUnitUID);
            PageUnit pg = SceneSys.JPage.obj.GetPageComponent<PageUnit>();
            if (pg != null)
            {
                pg.OnLeavePartyACK(0, nUnitUID, true);
            }
            else
                Debug.LogError("ACK arrived Invalid page " + SceneSys.JPage.obj.GetCurPageName());
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Removes the unit from one party.
        /// </summary>
        protected JError OnUnitDequeDelete_ACK(JEvent jEvt)
        {
            waiting = false;
            long nUnitUID = -1;
            byte byPartyIdx = 0;

            jEvt.Read().Get(ref nUnitUID).Get(ref byPartyIdx);

            // Indexes the party directly, so a reply for a party the robot has no record of throws
            // KeyNotFoundException.
            m_jAccountInfo.m_dictDequeUnit[byPartyIdx].Remove(nUnitUID);

            return JError.eFRET_OK;
        }

        // Unit
        protected JError OnUnitRandomBuy_ACK(JEvent jEvt)
        {
            // Adds the new unit and replaces the balance of the currency used with the server's
            // remaining value: byType 0 updates gold, and any other value updates cubic.
            waiting = false;
            JUnitInfo jUnitInfo = new JUnitInfo();
            byte byType = 0; // 0 == Gold, 1 == Cubic
            int nLeftValue = 0;

            jEvt.Read().Get(ref jUnitInfo).Get(ref byType).Get(ref nLeftValue);

            // Add throws if the UID is already present.
            m_jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
            if (byType == 0)
            {
                m_jAccountInfo.m_nGold = nLeftValue;
            }
            else
            {
                m_jAccountInfo.m_nCubic = nLeftValue;
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Ten-pull reply. Every unit is added, and the cubic balance is replaced by the value the
        /// server reports.
        /// </summary>
        protected JError OnUnitRandomBuyTen_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
            int nLeftCubic = 0;

            jEvt.Read().Get(ref listUnitInfo).Get(ref nLeftCubic);

            foreach (JUnitInfo jUnitInfo in listUnitInfo)
            {
                m_jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
            }
            m_jAccountInfo.m_nCubic = nLeftCubic;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Same as the unit buy, for items: byType 0 replaces gold, any other value replaces cubic.
        /// </summary>
        protected JError OnItemRandomBuy_ACK(JEvent jEvt)
        {
            waiting = false;
            JItemInfo jItemInfo = new JItemInfo();
            byte byType = 0; // 0 == Gold, 1 == Cubic
            int nLeftValue = 0; // Remain money

            jEvt.Read().Get(ref jItemInfo).Get(ref byType).Get(ref nLeftValue);

            m_jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);
            if (byType == 0)
            {
                m_jAccountInfo.m_nGold = nLeftValue;
            }
            else
            {
                m_jAccountInfo.m_nCubic = nLeftValue;
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Every item from the ten-pull is added, and cubic is replaced by the remaining balance.
        /// </summary>
        protected JError OnItemRandomBuyTen_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JItemInfo> listItemInfo = new List<JItemInfo>();
            int nLeftCubic = 0;

            jEvt.Read().Get(ref listItemInfo).Get(ref nLeftCubic);

            foreach (JItemInfo jItemInfo in listItemInfo)
            {
                m_jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);
            }
            m_jAccountInfo.m_nCubic = nLeftCubic;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Removes each consumed unit from the unit map and from the equipment map, so no equipment
        /// record outlives its unit. The gaining unit's experience is overwritten with the server's
        /// total, not added to.
        /// </summary>
        protected JError OnUnitGainExp_ACK(JEvent jEvt)
        {
            waiting = false;
            int nRetValue = 0;
            long nGainUnitUID = -1;
            int nUnitExp = 0;
            List<long> listConsumeUnitUID = new List<long>();
            bool bMaterialAdvantage = false;
            int nMaterialAdvantage = 0;

            jEvt.Read().Get(ref nRetValue).Get(ref nGainUnitUID).Get(ref nUnitExp).Get(ref listConsumeUnitUID).Get(ref bMaterialAdvantage).Get(ref nMaterialAdvantage);

            foreach (long nUnitUID in listConsumeUnitUID)
            {
                m_jAccountInfo.m_dictUnit.Remove(nUnitUID);
                m_jAccountInfo.m_dictItemEquip.Remove(nUnitUID);
            }
            // The JUnitInfo created here is replaced by TryGetValue, so a gaining unit the robot
            // no longer holds is simply not updated.
            JUnitInfo jUnitInfo = new JUnitInfo();
            if (m_jAccountInfo.m_dictUnit.TryGetValue(nGainUnitUID, out jUnitInfo))
            {
                jUnitInfo.m_nUnitExp = nUnitExp;
            }


            return JError.eFRET_OK;
        }
        /// <summary>
        /// Adds the unit the server created and removes both material units, together with their
        /// equipment records.
        /// </summary>
        protected JError OnUnitEvolution_ACK(JEvent jEvt)
        {
            waiting = false;
            JUnitInfo jNewUnitInfo = new JUnitInfo();
            long nLeftUnitUID = -1;
            long nRightUnitUID = -1;
            byte byOldGrade = 0;
            int nRet = 0;

            jEvt.Read().Get(ref jNewUnitInfo).Get(ref nLeftUnitUID).Get(ref nRightUnitUID).Get(ref byOldGrade).Get(ref nRet);

            m_jAccountInfo.m_dictUnit.Add(jNewUnitInfo.m_nUnitUID, jNewUnitInfo);
            if (m_jAccountInfo.m_dictUnit.ContainsKey(nLeftUnitUID))
            {
                m_jAccountInfo.m_dictUnit.Remove(nLeftUnitUID);
                m_jAccountInfo.m_dictItemEquip.Remove(nLeftUnitUID);
            }
            if (m_jAccountInfo.m_dictUnit.ContainsKey(nRightUnitUID))
            {
                m_jAccountInfo.m_dictUnit.Remove(nRightUnitUID);
                m_jAccountInfo.m_dictItemEquip.Remove(nRightUnitUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Field order differs from the unit version: the two material UIDs come before the new
        /// item. The new item is added and both materials are removed.
        /// </summary>
        protected JError OnItemEvolution_ACK(JEvent jEvt)
        {
            waiting = false;
            long nLeftItemUID = -1;
            long nRightItemUID = -1;
            JItemInfo jItemInfo = new JItemInfo();
            byte byOldGrade = 0;
            int nRet = 0;

            jEvt.Read().Get(ref nLeftItemUID).Get(ref nRightItemUID).Get(ref jItemInfo).Get(ref byOldGrade).Get(ref nRet);

            m_jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);
            if (m_jAccountInfo.m_dictItem.ContainsKey(nLeftItemUID))
            {
                m_jAccountInfo.m_dictItem.Remove(nLeftItemUID);
            }
            if (m_jAccountInfo.m_dictItem.ContainsKey(nRightItemUID))
            {
                m_jAccountInfo.m_dictItem.Remove(nRightItemUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Stores the server's over-limit value on the target unit and removes the consumed unit
        /// with its equipment record.
        /// </summary>
        protected JError OnUnitOverLimit_ACK(JEvent jEvt)
        {
            waiting = false;
            long nUnitUID = -1;
            byte byOverLimit = 0;
            long nConsumeUnitUID = -1;

            jEvt.Read().Get(ref nUnitUID).Get(ref byOverLimit).Get(ref nConsumeUnitUID);

            JUnitInfo jUnitInfo = new JUnitInfo();
            if (m_jAccountInfo.m_dictUnit.TryGetValue(nUnitUID, out jUnitInfo))
            {
                jUnitInfo.m_byOverLimit = byOverLimit;
            }
            if (m_jAccountInfo.m_dictUnit.ContainsKey(nConsumeUnitUID))
            {
                m_jAccountInfo.m_dictUnit.Remove(nConsumeUnitUID);
                m_jAccountInfo.m_dictItemEquip.Remove(nConsumeUnitUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Item version of the over-limit reply. Items have no equipment record of their own to
        /// clear.
        /// </summary>
        protected JError OnItemOverLimit_ACK(JEvent jEvt)
        {
            waiting = false;
            long nItemUID = -1;
            byte byOverLimit = 0;
            long nConsumeItemUID = -1;

            jEvt.Read().Get(ref nItemUID).Get(ref byOverLimit).Get(ref nConsumeItemUID);

            JItemInfo jItemInfo = new JItemInfo();
            if (m_jAccountInfo.m_dictItem.TryGetValue(nItemUID, out jItemInfo))
            {
                jItemInfo.m_byOverLimit = byOverLimit;
            }
            if (m_jAccountInfo.m_dictItem.ContainsKey(nConsumeItemUID))
            {
                m_jAccountInfo.m_dictItem.Remove(nConsumeItemUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Removes the consumed unit whether or not the upgrade succeeded. Only on success does the
        /// gaining unit's upgrade level rise by one locally, for example from 4 to 5, the level
        /// UnitEvolution_REQ requires.
        /// </summary>
        protected JError OnUnitUpgrade_ACK(JEvent jEvt)
        {
            waiting = false;
            bool bSuccess = false;
            long nGainUnitUID = -1;
            long nConsumeUnitUID = -1;
            int nGold = 0;
            float fChance = 0f;

            jEvt.Read().Get(ref bSuccess).Get(ref nGainUnitUID).Get(ref nConsumeUnitUID).Get(ref nGold).Get(ref fChance);

            m_jAccountInfo.m_dictUnit.Remove(nConsumeUnitUID);
            m_jAccountInfo.m_dictItemEquip.Remove(nConsumeUnitUID);

            JUnitInfo jUnitInfo = new JUnitInfo();
            if (bSuccess && m_jAccountInfo.m_dictUnit.TryGetValue(nGainUnitUID, out jUnitInfo))
            {
                jUnitInfo.m_byUpgLv += 1;
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Item version. The consumed item is always removed, and success raises the level that
        /// ItemEvolution_REQ checks against 5.
        /// </summary>
        protected JError OnItemUpgrade_ACK(JEvent jEvt)
        {
            waiting = false;
            bool bSuccess = false;
            long nGainItemUID = -1;
            long nConsumeItemUID = -1;
            int nGold = 0;
            float fChance = 0f;

            jEvt.Read().Get(ref bSuccess).Get(ref nGainItemUID).Get(ref nConsumeItemUID).Get(ref nGold).Get(ref fChance);

            m_jAccountInfo.m_dictItem.Remove(nConsumeItemUID);

            JItemInfo jItemInfo = new JItemInfo();
            if (bSuccess && m_jAccountInfo.m_dictItem.TryGetValue(nGainItemUID, out jItemInfo))
            {
                jItemInfo.m_byUpgLv += 1;
            }

            return JError.eFRET_OK;
        }

        // Equip
        protected JError OnItemEquipInsert_ACK(JEvent jEvt)
        {
            // Keeps one JItemEquipUID per unit with a weapon slot and an accessory slot.
            // byEquipType 0 fills the weapon slot and any other value fills the accessory slot;
            // the record is created on the first equip.
            waiting = false;
            long nUnitUID = -1;
            long nItemUID = -1;
            byte byEquipType = 0; // 0 == Weapon, else Accessory
            long nRemoveItemUID = -1;

            jEvt.Read().Get(ref nUnitUID).Get(ref nItemUID).Get(ref byEquipType).Get(ref nRemoveItemUID);

            JItemEquipUID jEquipUID = new JItemEquipUID();
            // JItemEquipUID is a reference type, because OnItemEquipDelete_ACK assigns fields
            // through KeyValuePair.Value, which the language allows only for classes. The
            // write-back below therefore stores the same object the lookup returned.
            if (m_jAccountInfo.m_dictItemEquip.TryGetValue(nUnitUID, out jEquipUID))
            {
                if (byEquipType == 0)
                {
                    jEquipUID.m_nWeaponUID = nItemUID;
                }
                else
                {
                    jEquipUID.m_nAccessoryUID = nItemUID;
                }
                m_jAccountInfo.m_dictItemEquip[nUnitUID] = jEquipUID;
            }
            else
            {
                // First equipment for this unit; only the slot named by byEquipType is set.
                JItemEquipUID jNewEquip = new JItemEquipUID();
                if (byEquipType == 0)
                {
                    jNewEquip.m_nWeaponUID = nItemUID;
                }
                else
                {
                    jNewEquip.m_nAccessoryUID = nItemUID;
                }
                m_jAccountInfo.m_dictItemEquip.Add(nUnitUID, jNewEquip);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Searches every unit's record for the item, checking the weapon slot before the accessory
        /// slot. It empties the matching slot to -1 and drops the record once both slots are -1.
        /// </summary>
        protected JError OnItemEquipDelete_ACK(JEvent jEvt)
        {
            waiting = false;
            long nItemUID = -1;

            jEvt.Read().Get(ref nItemUID);

            foreach (KeyValuePair<long, JItemEquipUID> jEquipUID in m_jAccountInfo.m_dictItemEquip)
            {
                if (jEquipUID.Value.m_nWeaponUID == nItemUID)
                {
                    jEquipUID.Value.m_nWeaponUID = -1;
                }
                else if (jEquipUID.Value.m_nAccessoryUID == nItemUID)
                {
                    jEquipUID.Value.m_nAccessoryUID = -1;
                }
                else
                {
                    // Records that do not hold the item are passed over.
                    continue;
                }
                if (jEquipUID.Value.m_nWeaponUID == -1 && jEquipUID.Value.m_nAccessoryUID == -1)
                {
                    m_jAccountInfo.m_dictItemEquip.Remove(jEquipUID.Key);
                }
                // Leaving right after the match is required: removing a key and then continuing
                // the foreach would throw InvalidOperationException.
                break;
            }
            return JError.eFRET_OK;
        }

        // Boss
        protected JError OnBossGetList_ACK(JEvent jEvt)
        {
            // Replaces the boss list, the reward list, the boss compass count and the summon
            // cooldown with the server's values; the last remaining-time field is read but not
            // kept.
            waiting = false;
            Dictionary<long, JBossListInfo> dictBossListInfo = new Dictionary<long, JBossListInfo>();
            List<long> listBossRewardUID = new List<long>();
            short sBossCompass = 0;
            int nSummonRemainTime = 0;
            int nRemainTime = 0;
            jEvt.Read().Get(ref dictBossListInfo).Get(ref listBossRewardUID).Get(ref sBossCompass).Get(ref nSummonRemainTime).Get(ref nRemainTime);

            m_dictBossListInfo = dictBossListInfo;
            m_listBossRewardUID = listBossRewardUID;
            m_jAccountInfo.m_sBossCompass = sBossCompass;
            m_nSummonRemainTime = nSummonRemainTime;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The new boss is added to the current list. Add throws if its UID is already listed, and
        /// the next list reply replaces the whole dictionary anyway.
        /// </summary>
        protected JError OnBossSummon_ACK(JEvent jEvt)
        {
            waiting = false;
            JBossListInfo jBossInfo = new JBossListInfo();
            List<long> listRewardUID = new List<long>();

            jEvt.Read().Get(ref jBossInfo).Get(ref listRewardUID);

            m_dictBossListInfo.Add(jBossInfo.m_nBossUID, jBossInfo);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Remembers the boss UID so that BossDamageUpdate_REQ and its reply refer to the same
        /// boss. The rank data is read off the buffer and then dropped.
        /// </summary>
        protected JError OnBossStart_ACK(JEvent jEvt)
        {
            waiting = false;
            long nBossUID = -1;
            short sBossCompass = 0;
            short sSubCompass = -1;
            Dictionary<byte, JBossDamageInfo> dictRank = new Dictionary<byte, JBossDamageInfo>();

            jEvt.Read().Get(ref nBossUID).Get(ref sBossCompass).Get(ref sSubCompass).Get(ref dictRank);

            m_nBossUID = nBossUID;
            m_jAccountInfo.m_sBossCompass = sBossCompass;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Sets the current boss's state from the two flags: dead and top gives 1, dead and not top
        /// gives 2, and a living boss is left unchanged.
        /// </summary>
        protected JError OnBossDamageUpdate_ACK(JEvent jEvt)
        {
            waiting = false;
            Dictionary<byte, JBossDamageInfo> dictRank = new Dictionary<byte, JBossDamageInfo>();
            bool bDead = false;
            bool bTop = false;

            jEvt.Read().Get(ref dictRank).Get(ref bDead).Get(ref bTop);

            if (bDead && bTop) // 죽어 있는데, i'm Top
            {
                // Indexes by m_nBossUID, so a boss missing from the current list throws
                // KeyNotFoundException.
                m_dictBossListInfo[m_nBossUID].m_byState = 1;
            }
            else if (bDead && !bTop)
            {
                m_dictBossListInfo[m_nBossUID].m_byState = 2;
            }
            return JError.eFRET_OK;
        }
        /// <summary>
        /// The ranking is read and dropped; only waiting changes.
        /// </summary>
        protected JError OnBossRank_ACK(JEvent jEvt)
        {
            waiting = false;
            Dictionary<byte, JBossDamageInfo> dictRank = new Dictionary<byte, JBossDamageInfo>();

            jEvt.Read().Get(ref dictRank);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces gold after the renewal cost, then queues a boss list request at once. Because
        /// waiting is already clear, Update may issue another behavior before the list reply
        /// arrives and refreshes the boss state.
        /// </summary>
        protected JError OnBossListRenew_ACK(JEvent jEvt)
        {
            waiting = false;
            int nLeftGold = 0;

            jEvt.Read().Get(ref nLeftGold);

            m_jAccountInfo.m_nGold = nLeftGold;

            BossGetList_REQ();

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Adds the units and items won; the evolution stones are read but do not enter the account
        /// snapshot.
        /// </summary>
        protected JError OnBossGetReward_ACK(JEvent jEvt)
        {
            waiting = false;
            long nBossUID = -1;
            List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
            List<JItemInfo> listItemInfo = new List<JItemInfo>();
            List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();

            jEvt.Read().Get(ref nBossUID).Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

            foreach (JUnitInfo jInfo in listUnitInfo)
            {
                m_jAccountInfo.m_dictUnit.Add(jInfo.m_nUnitUID, jInfo);
            }

            foreach (JItemInfo jInfo in listItemInfo)
            {
                m_jAccountInfo.m_dictItem.Add(jInfo.m_nItemUID, jInfo);
            }

            Debug.Log(" Unit Count : " + m_jAccountInfo.m_dictUnit.Count);
            Debug.Log(" Item Count : " + m_jAccountInfo.m_dictItem.Count);

            return JError.eFRET_OK;
        }

        // Etc
        protected JError OnUnitDequeLeaderUpdate_ACK(JEvent jEvt)
        {
            // Answers a request Update never issues, so waiting is left as it is. It sets the
            // leader through the shared Info object, plays a sound and refreshes the party page,
            // instead of changing this robot's own state.
            long nUnitUID = -1;
            byte byPartyIdx = 0;

            jEvt.Read().Get(ref nUnitUID).Get(ref byPartyIdx);

            Info._selectedUnit = null;
            Info.SetLeader(byPartyIdx, nUnitUID);
            SoundContainer.single.Play("SkillBuff");
            Debug.Log("ACK " + nUnitUID + ", " + byPartyIdx);
            SceneSys.JPage.obj.PageParty_Refresh();
            SceneSys.JPage.obj.PageParty_State(FramePartySlot.EState.eNormal); // 리더 변경시 리스트 창 초기화

            PageUnit pg = SceneSys.JPage.obj.GetPageComponent<PageUnit>();
            // The lineup effect plays only when the unit page has a lineup component.
            if (pg.m_unitLineup)
            {
                pg.m_unitLineup.PlayLineupEffect(pg.m_unitLineup.GetIndex(nUnitUID), "clickout");
            }
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces gold with the server's value and removes the sold unit together with its
        /// equipment record.
        /// </summary>
        protected JError OnUnitSell_ACK(JEvent jEvt)
        {
            waiting = false;
            long nUnitUID = -1;
            int nLeftGold = 0;
            jEvt.Read().Get(ref nUnitUID).Get(ref nLeftGold);
            
            m_jAccountInfo.m_nGold = nLeftGold;
            if (m_jAccountInfo.m_dictUnit.ContainsKey(nUnitUID))
            {
                m_jAccountInfo.m_dictUnit.Remove(nUnitUID);
                m_jAccountInfo.m_dictItemEquip.Remove(nUnitUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces gold with the server's value and removes the sold item from the snapshot.
        /// </summary>
        protected JError OnItemSell_ACK(JEvent jEvt)
        {
            waiting = false;
            long nItemUID = -1;
            int nLeftGold = 0;
            jEvt.Read().Get(ref nItemUID).Get(ref nLeftGold);

            m_jAccountInfo.m_nGold = nLeftGold;
            if (m_jAccountInfo.m_dictItem.ContainsKey(nItemUID))
            {
                m_jAccountInfo.m_dictItem.Remove(nItemUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply. The achievement list goes to the achievement page when that is the
        /// current page, and nothing is stored on the robot.
        /// </summary>
        protected JError OnAchieveList_ACK(JEvent jEvt)
        {
            Dictionary<short, JAchieveInfo> dictAchieve = new Dictionary<short, JAchieveInfo>();

            jEvt.Read().Get(ref dictAchieve);

            PageAchieve pg = SceneSys.JPage.obj.GetCurPage().GetComponent<PageAchieve>();
            if (pg)
            {
                pg.SetAchieveInfo(dictAchieve);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-side reply with field order ID, b, t, i, j. For t == eRandomBox the reward lists
        /// follow, and each unit, item and stone is granted through Info. For any other type, money
        /// of type t is set to j and i is the amount shown in the message.
        /// </summary>
        protected JError OnAchieveGetReward_ACK(JEvent jEvt)
        {
            short sAchieveID = -1;
            EMoneyType t = EMoneyType.eMax;
            Int32 i = 0;
            byte b = 0;
            Int32 j = 0;

            jEvt.Read().Get(ref sAchieveID)
            .Get(ref b)
            .Get(ref t)
            .Get(ref i)
            .Get(ref j);

            // Clears the new-achievement flag for the achievement's kind: type 0 clears the normal
            // flag and type 1 the daily flag. An ID missing from the achievement table changes
            // neither.
            if (JData.Achieve.m_dictAchieve.ContainsKey(sAchieveID))
            {
                if (JData.Achieve.m_dictAchieve[sAchieveID].m_byType == 0)
                {
                    Info.newNormalAchieve = false;
                }
                else if (JData.Achieve.m_dictAchieve[sAchieveID].m_byType == 1)
                {
                    Info.newDailyAchieve = false;
                }
            }

            PageAchieve pg = SceneSys.JPage.obj.GetCurPage().GetComponent<PageAchieve>();
            if (pg)
            {
                pg.RefreshAchieve(sAchieveID, b);
            }

            // Built as "name, " per reward, so two units named A and B give "A, B, " with a
            // trailing separator.
            string rewards = string.Empty;

            if (t == EMoneyType.eRandomBox)
            {
                List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
                List<JItemInfo> listItemInfo = new List<JItemInfo>();
                List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();
                jEvt.Read().Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

                if (listUnitInfo.Count > 0)
                {
                    for (int i2 = 0; i2 < listUnitInfo.Count; i2++)
                    {
                        // Written to Info.jAccountInfo, not to this robot's m_jAccountInfo; Add
                        // throws on a duplicate UID.
                        Info.jAccountInfo.m_dictUnit.Add(listUnitInfo[i2].m_nUnitUID, listUnitInfo[i2]);

                        Int16 sID = listUnitInfo[i2].m_sUnitID;

                        // A unit ID seen for the first time is recorded in the unit book as false.
                        if (Info.jAccountInfo.m_dictUnitBook.ContainsKey(sID) == false)
                        {
                            Info.jAccountInfo.m_dictUnitBook.Add(sID, false);
                        }

                        JDictUnitInfo jDictInfo = JData.GetUnitInfo(sID);
                        if (jDictInfo != null)
                        {
                            rewards += jDictInfo.m_strName + ", ";
                        }
                    }
                }

                if (listItemInfo.Count > 0)
                {
                    for (int i2 = 0; i2 < listItemInfo.Count; i2++)
                    {
                        Info.jAccountInfo.m_dictItem.Add(listItemInfo[i2].m_nItemUID, listItemInfo[i2]);

                        JDictItemInfo jDictInfo = JData.Item.GetItemInfo(listItemInfo[i2].m_sItemID);
                        if (jDictInfo != null)
                        {
                            rewards += jDictInfo.m_strName + ", ";
                        }
                    }
                }

                if (listRewardEvlStone.Count > 0)
                {
                    for (int i2 = 0; i2 < listRewardEvlStone.Count; i2++)
                    {
                        // JAttrStone maps each stone's attribute to a money type, and the stone's
                        // value is then written through Info.SetMoney.
                        JAttrStone attrStone = new JAttrStone(listRewardEvlStone[i2].m_eAttr);
                        EMoneyType type = attrStone.moneyType;
                        Int16 value = listRewardEvlStone[i2].m_sCurValue;

                        Info.SetMoney(type, value);
                        rewards += JData.GetMoneyTypeText(type) + " x " + value.ToString() + ", ";
                    }
                }
            }
            else
            {
                Info.SetMoney(t, j);
                rewards = JData.GetMoneyTypeText(t) + " x " + i.ToString();
            }

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0353", rewards));

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Only the PVP compass count is kept; the season and score fields are read and dropped.
        /// </summary>
        protected JError OnPVPCheckLastPoint_ACK(JEvent jEvt)
        {
            waiting = false;
            short sSeason = 0;
            byte byIsLastWin = 0;
            short sDefeat = 0;
            short sKill = 0;
            short sPoint = 0;
            short sPVPCompass = 0;

            jEvt.Read().Get(ref sSeason).Get(ref byIsLastWin).Get(ref sDefeat)
                .Get(ref sKill).Get(ref sPoint).Get(ref sPVPCompass);

            m_jAccountInfo.m_sPVPCompass = sPVPCompass;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The rival data is read and logged as received; nothing is stored on the robot.
        /// </summary>
        protected JError OnPVPReady_ACK(JEvent jEvt)
        {
            waiting = false;
            // 상대 정보
            short sDefence_Point = 0;
            string strRival_Nick = "-";
            int nRival_Account_UID = -1;
            long nMoney = -1;
            short sIsLastWin = -1;
            short sPVPCompass = 0;

            jEvt.Read().Get(ref sDefence_Point).Get(ref strRival_Nick).Get(ref nRival_Account_UID)
                .Get(ref nMoney).Get(ref sIsLastWin).Get(ref sPVPCompass);

            Debug.Log("OnPVPReady_ACK Receive");

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The battle data is read so the reply is consumed; nothing is stored.
        /// </summary>
        protected JError OnPVPStart_ACK(JEvent jEvt)
        {
            waiting = false;
            // Packet에 저장해둔 것 읽음
            Dictionary<long, JPVPUnitInfo> dictPVPUnitInfo = new Dictionary<long, JPVPUnitInfo>();
            List<JItemMinInfo> listItemMinInfo = new List<JItemMinInfo>();
            Dictionary<long, short> mapUnitLevel = new Dictionary<long, short>();

            jEvt.Read().Get(ref dictPVPUnitInfo).Get(ref listItemMinInfo).Get(ref mapUnitLevel);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The result fields are read but not kept; only waiting changes.
        /// </summary>
        protected JError OnPVPFinish_ACK(JEvent jEvt)
        {
            waiting = false;

            // (Start에서 보내놨던 정보 + AccountUID)
            int nRival_Account_UID = 0;
            int nIs_First_Win = 0;
            // LastWin, 상태 변화시에만
            short sLast_Win = 0;
            short sPVPCompass = 0;

            jEvt.Read().Get(ref nRival_Account_UID).Get(ref nIs_First_Win).Get(ref sLast_Win).Get(ref sPVPCompass);
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Overwrites all four compass counts and the fast battle timer with the server's values.
        /// </summary>
        protected JError OnDynamicDataUpdate_ACK(JEvent jEvt)
        {
            waiting = false;

            short sAdv = 0;
            short sBoss = 0;
            short sPVPCompass = 0;
            short sDIMCompass = 0;
            int nFastRemainTime = 0;

            jEvt.Read().Get(ref sAdv).Get(ref sBoss).Get(ref sPVPCompass)
                .Get(ref sDIMCompass).Get(ref nFastRemainTime);

            m_jAccountInfo.m_sAdvCompass = sAdv;
            m_jAccountInfo.m_sBossCompass = sBoss;
            m_jAccountInfo.m_sPVPCompass = sPVPCompass;
            m_jAccountInfo.m_sDIMCompass = sDIMCompass;
            m_jAccountInfo.m_nFastBattleRemainTime = nFastRemainTime;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Leaves waiting alone, since Update never issues this request. The auth number is passed
        /// as a string to the billing manager. If billing is not initialised or the purchase cannot
        /// start, a message with code 2 or 3 is shown and eFRET_FAILED is returned, a value
        /// Dispatch does not look at.
        /// </summary>
        protected JError OnCubicChargeStart_ACK(JEvent jEvt)
        {
            int nAuthNum = 0;

            jEvt.Read().Get(ref nAuthNum);

            // Do Purchase
            if (JBillingMgr.Obj.IsInit() == false)
            {
                Debug.LogWarning("OnCubicChargeStart_ACK Billing Not Init");
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "2"));
                return JError.eFRET_FAILED;
            }

            if (JBillingMgr.Obj.StartPurchase(nAuthNum.ToString()) == false)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "3"));
                return JError.eFRET_FAILED;
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-side reply. It refreshes the displayed cubic balance and shows a confirmation; the
        /// robot's own snapshot is not touched.
        /// </summary>
        protected JError OnCubicChargeFinish_ACK(JEvent jEvt)
        {
            int nRemainCubic = 0;

            jEvt.Read().Get(ref nRemainCubic);
            GUIMgr.single.RefreshCubic(nRemainCubic);
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0341"));
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces both balances with the values left after the exchange.
        /// </summary>
        protected JError OnGoldCharge_ACK(JEvent jEvt)
        {
            waiting = false;

            int nLeftCubic = 0;
            int nLeftGold = 0;

            jEvt.Read().Get(ref nLeftCubic).Get(ref nLeftGold);

            m_jAccountInfo.m_nCubic = nLeftCubic;
            m_jAccountInfo.m_nGold = nLeftGold;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// byMoneyType chooses which balance nLeftMoney replaces: cubic or friend points, and any
        /// other type updates neither. The new count always goes to the adventure compass, whatever
        /// byCompassType says.
        /// </summary>
        protected JError OnCompassCharge_ACK(JEvent jEvt)
        {
            waiting = false;

            byte byMoneyType = 0;
            int nLeftMoney = 0;
            byte byCompassType = 0; // 1 == Advc
            int nNewCompassCount = 0;

            jEvt.Read().Get(ref byMoneyType).Get(ref nLeftMoney).Get(ref byCompassType).Get(ref nNewCompassCount);

            if (byMoneyType == (byte)EMoneyType.eCubic)
            {
                m_jAccountInfo.m_nCubic = nLeftMoney;
            }
            else if (byMoneyType == (byte)EMoneyType.eFriendPoint)
            {
                // Narrowed to short, so a value above 32767 wraps.
                m_jAccountInfo.m_sFriendPoint = (short)nLeftMoney;
            }

            m_jAccountInfo.m_sAdvCompass = (short)nNewCompassCount;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces cubic and the fast battle timer with the server's values.
        /// </summary>
        protected JError OnFastBattleCharge_ACK(JEvent jEvt)
        {
            waiting = false;
            int nLeftCubic = 0;
            int nFastRemainTime = 0;

            jEvt.Read().Get(ref nLeftCubic).Get(ref nFastRemainTime);

            m_jAccountInfo.m_nCubic = nLeftCubic;
            m_jAccountInfo.m_nFastBattleRemainTime = nFastRemainTime;

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces the whole friend list.
        /// </summary>
        protected JError OnFriendList_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

            jEvt.Read().Get(ref listFriendInfo);

            m_listFriendInfo = listFriendInfo;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces the recommended list that FriendReq_REQ chooses from.
        /// </summary>
        protected JError OnFriendListRecommend_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

            jEvt.Read().Get(ref listFriendInfo);

            m_listRecommendInfo = listFriendInfo;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces the list of requests received, which FriendReqAccept_REQ reads.
        /// </summary>
        protected JError OnFriendListReqToMe_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

            jEvt.Read().Get(ref listFriendInfo);

            m_listReqToMeInfo = listFriendInfo;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces the list of requests sent, which limits FriendReq both in Update and in
        /// FriendReq_REQ.
        /// </summary>
        protected JError OnFriendListReqByMe_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

            jEvt.Read().Get(ref listFriendInfo);

            m_listReqByMeInfo = listFriendInfo;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply. The results go to the friend page, which shows its empty-search text when
        /// nothing matched.
        /// </summary>
        protected JError OnFriendNickSearch_ACK(JEvent jEvt)
        {
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();

            jEvt.Read().Get(ref listFriendInfo);

            PageFriendList pg = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pg)
            {
                pg.RefreshGameFriendList(listFriendInfo);
                if (listFriendInfo.Count == 0)
                {
                    pg.ActiveEmptySearchDesc(true);
                }
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Only clears waiting. m_listReqByMeInfo does not gain the new request until the next
        /// FriendListReqByMe reply.
        /// </summary>
        protected JError OnFriendReq_ACK(JEvent jEvt)
        {
            waiting = false;
            int nAccountUID = -1;

            jEvt.Read().Get(ref nAccountUID);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Moves the accepted request from the received list into the friend list. If several
        /// entries share the UID, the last one is moved.
        /// </summary>
        protected JError OnFriendReqAccept_ACK(JEvent jEvt)
        {
            waiting = false;
            int nAccountUID = -1;

            jEvt.Read().Get(ref nAccountUID);

            JFriendInfo jReqInfo = new JFriendInfo(); // 친구 신청 받은 정보

            foreach (JFriendInfo jInfo in m_listReqToMeInfo)
            {
                if (jInfo.m_nAccountUID == nAccountUID)
                {
                    jReqInfo = jInfo;
                }
            }
            m_listReqToMeInfo.Remove(jReqInfo);
            m_listFriendInfo.Add(jReqInfo);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply: it closes the popup and removes the row from the friend page.
        /// </summary>
        protected JError OnFriendReqDel_ACK(JEvent jEvt)
        {
            int nAccountUID = -1;
            jEvt.Read().Get(ref nAccountUID);

            SceneSys.JPage.obj.ClosePopup();

            PageFriendList pg = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pg)
            {
                pg.RemoveItemList(nAccountUID);
            }
            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply. The popup is closed before the UID is read, and the row is then removed
        /// from the friend page.
        /// </summary>
        protected JError OnFriendReqReject_ACK(JEvent jEvt)
        {
            int nAccountUID = -1;
            SceneSys.JPage.obj.ClosePopup();

            jEvt.Read().Get(ref nAccountUID);

            PageFriendList pg = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pg)
            {
                pg.RemoveItemList(nAccountUID);
            }
            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply: it closes the popup and removes the deleted friend's row.
        /// </summary>
        protected JError OnFriendDel_ACK(JEvent jEvt)
        {
            int nAccountUID = -1;
            jEvt.Read().Get(ref nAccountUID);

            SceneSys.JPage.obj.ClosePopup();

            PageFriendList pg = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pg)
            {
                pg.RemoveItemList(nAccountUID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Only the remaining friend points are stored; the target and the points it received are
        /// read and dropped.
        /// </summary>
        protected JError OnFriendPointSend_ACK(JEvent jEvt)
        {
            waiting = false;
            short sLeftPoint = 0;
            int nAccountUID = -1;
            int nReceivePoint = 0;

            jEvt.Read().Get(ref sLeftPoint).Get(ref nAccountUID).Get(ref nReceivePoint);

            m_jAccountInfo.m_sFriendPoint = sLeftPoint;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Stores the remaining points; the per-friend results are read and dropped.
        /// </summary>
        protected JError OnFriendPointSendAll_ACK(JEvent jEvt)
        {
            waiting = false;

            short sLeftPoint = 0;
            Dictionary<int, int> dictResult = new Dictionary<int, int>();

            jEvt.Read().Get(ref sLeftPoint).Get(ref dictResult);

            m_jAccountInfo.m_sFriendPoint = sLeftPoint;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The visited account's party data is read and dropped.
        /// </summary>
        protected JError OnVisit_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
            List<JUnitDequeInfo> listUnitDeque = new List<JUnitDequeInfo>();
            Dictionary<long, short> mapLevelUnit = new Dictionary<long, short>();
            byte byPartyIndex = 1;

            jEvt.Read().Get(ref listUnitInfo).Get(ref listUnitDeque).Get(ref mapLevelUnit).Get(ref byPartyIndex);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces the inbox that the receipt and coupon requests choose from.
        /// </summary>
        protected JError OnPostList_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JPostList> listPostList = new List<JPostList>();
            jEvt.Read().Get(ref listPostList);

            m_listPostList = listPostList;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The results are read, but m_listPostList stays as it is until the next post list reply,
        /// so the same post can be chosen again.
        /// </summary>
        protected JError OnPostListReceipt_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JPostListReceipt> listPostResult = new List<JPostListReceipt>();
            jEvt.Read().Get(ref listPostResult);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Same as the single receipt: the inbox is not updated here.
        /// </summary>
        protected JError OnPostListReceiptAll_ACK(JEvent jEvt)
        {
            waiting = false;
            List<JPostListReceipt> listPostResult = new List<JPostListReceipt>();
            jEvt.Read().Get(ref listPostResult);

            return JError.eFRET_OK;
        }
        protected JError OnHomeNewCheck_ACK(JEvent jEvt)
        {
            waiting = false;

            bool bNewAchieveUnit = false;
            bool bNewAchieveItem = false;
            bool bNewPost = false;
            bool bNewFriendReq = false;

            jEvt.Read().Get(ref bNewAchieveUnit).Get(ref bNewAchieveItem).Get(ref bNewPost).Get(ref bNewFriendReq);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Removes the paid post from the inbox and adds the units and items it granted.
        /// </summary>
        protected JError OnPostCouponPay_ACK(JEvent jEvt)
        {
            waiting = false;
            long nPostUID = -1;
            List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
            List<JItemInfo> listItemInfo = new List<JItemInfo>();

            jEvt.Read().Get(ref nPostUID).Get(ref listUnitInfo).Get(ref listItemInfo);

            foreach (JPostList jInfo in m_listPostList)
            {
                if (jInfo.m_nPostUID == nPostUID)
                {
                    m_listPostList.Remove(jInfo);
                    // The break is required: removing from m_listPostList and then continuing the
                    // foreach would throw InvalidOperationException.
                    break;
                }
            }
            foreach (JUnitInfo jInfo in listUnitInfo)
            {
                m_jAccountInfo.m_dictUnit.Add(jInfo.m_nUnitUID, jInfo);
            }
            foreach (JItemInfo jInfo in listItemInfo)
            {
                m_jAccountInfo.m_dictItem.Add(jInfo.m_nItemUID, jInfo);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-side reply: it writes the nickname to the shared Info account and opens the Home
        /// scene.
        /// </summary>
        protected JError OnAccountNickCreate_ACK(JEvent jEvt)
        {
            string strNick = string.Empty;
            jEvt.Read().Get(ref strNick);

            Info.jAccountInfo.m_strNick = strNick;
            SceneSys.SceneMgr.single.OpenScene("Home");

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-side reply. It writes the new balance through Info.SetMoney, using the byte as an
        /// EMoneyType, and adds the costume once, logging a duplicate. It refreshes the costume
        /// page when one is open, and clears Info.shop_buying after using it in the message.
        /// </summary>
        protected JError OnShopCostumeBuy_ACK(JEvent jEvt)
        {
            short sCostumeID = -1;
            byte byType = 0;
            int nValue = -1;
            jEvt.Read().Get(ref sCostumeID).Get(ref byType).Get(ref nValue);
            Info.SetMoney((EMoneyType)byType, nValue);

            if (Info.jAccountInfo.m_listCostume.Contains(sCostumeID) == false)
            {
                Info.jAccountInfo.m_listCostume.Add(sCostumeID);
            }
            else
            {
                Debug.LogError("Request duplicated Costume inserted! " + sCostumeID);
            }

            if (Info.pgCostume != null)
            {
                Info.pgCostume.CostumeListRefresh(sCostumeID);
            }

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
            Info.shop_buying = string.Empty;
            return JError.eFRET_OK;
        }
        /// <summary>
        /// m_dicCostumeEquip maps a unit to its costume, and a costume ID of -1 removes the
        /// mapping. sLastCostumeID keeps the previous costume so the page can refresh both entries;
        /// it stays -1 when the unit had none.
        /// </summary>
        protected JError OnCostumeChange_ACK(JEvent jEvt)
        {
            long nUnitUID = -1;
            short sCostumeID = -1;
            jEvt.Read().Get(ref nUnitUID).Get(ref sCostumeID);

            short sLastCostumeID = -1;

            if (Info.jAccountInfo.m_dicCostumeEquip.ContainsKey(nUnitUID) == false)
            {
                if (sCostumeID != -1)
                {
                    Info.jAccountInfo.m_dicCostumeEquip.Add(nUnitUID, sCostumeID);
                }
            }
            else
            {
                sLastCostumeID = Info.jAccountInfo.m_dicCostumeEquip[nUnitUID];
                if (sCostumeID != -1)
                {
                    Info.jAccountInfo.m_dicCostumeEquip[nUnitUID] = sCostumeID;
                }
                else
                {
                    Info.jAccountInfo.m_dicCostumeEquip.Remove(nUnitUID);
                }
            }

            if (Info.pgCostume != null)
            {
                Info.PreviewCostume(sCostumeID);
                WorldCostume.single.ReLoad();
                Info.pgCostume.UnitListRefresh(nUnitUID);
                Info.pgCostume.CostumeListRefresh(sCostumeID);
                Info.pgCostume.CostumeListRefresh(sLastCostumeID);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Keeps only the dungeon list; the remaining count and the mission are read and dropped.
        /// </summary>
        protected JError OnDIMList_ACK(JEvent jEvt)
        {
            waiting = false;
            List<short> listDunID = new List<short>();
            short sRemainCount = 0;
            short sMissionID = 0;

            jEvt.Read().Get(ref listDunID).Get(ref sRemainCount).Get(ref sMissionID);

            m_listDim = listDunID;

            return JError.eFRET_OK;
        }

        /// <summary>
        /// The dungeon and enemy are read and dropped; DIMFinish_REQ uses the dungeon saved by
        /// DIMStart_REQ instead.
        /// </summary>
        protected JError OnDIMStart_ACK(JEvent jEvt)
        {
            waiting = false;
            short sDunID = 0;
            JCollegueUnitInfo jEnemy = new JCollegueUnitInfo();

            jEvt.Read().Get(ref sDunID).Get(ref jEnemy);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// As with PVE, reward fields are read only on a clear, and rewards go in with Add, which
        /// throws on a duplicate UID.
        /// </summary>
        protected JError OnDIMFinish_ACK(JEvent jEvt)
        {
            waiting = false;
            short sDunID = -1;
            bool bClear = false;
            List<JUnitInfo> listUnitInfo = new List<JUnitInfo>();
            List<JItemInfo> listItemInfo = new List<JItemInfo>();
            List<JRewardEvlStone> listRewardEvlStone = new List<JRewardEvlStone>();

            jEvt.Read().Get(ref bClear).Get(ref sDunID);

            if (bClear)
            {
                jEvt.Read().Get(ref listUnitInfo).Get(ref listItemInfo).Get(ref listRewardEvlStone);

                foreach (JUnitInfo jInfo in listUnitInfo)
                {
                    m_jAccountInfo.m_dictUnit.Add(jInfo.m_nUnitUID, jInfo);
                }

                foreach (JItemInfo jInfo in listItemInfo)
                {
                    m_jAccountInfo.m_dictItem.Add(jInfo.m_nItemUID, jInfo);
                }
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces gold after the creation cost. Only the guild UID is copied into m_jAccountInfo;
        /// m_jMyGuildInfo, which the guild requests check, changes only with the next guild list
        /// reply.
        /// </summary>
        protected JError OnGuildCreate_ACK(JEvent jEvt)
        {
            waiting = false;

            JGuildInfo jGuildInfo = new JGuildInfo();
            int nLeftGold = 0;

            jEvt.Read().Get(ref jGuildInfo).Get(ref nLeftGold);

            m_jAccountInfo.m_nGold = nLeftGold;
            m_jAccountInfo.m_jGuildInfo.m_nGuildUID = jGuildInfo.m_nGuildUID;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The only source of m_jMyGuildInfo and the three guild lists. In build_ai every guild
        /// action except GuildCreate is reached through a GuildList step, so these lists are fresh
        /// when the action runs.
        /// </summary>
        protected JError OnGuildList_ACK(JEvent jEvt)
        {
            waiting = false;

            List<JGuildListInfo> listMyGuildReqGuildListInfo = new List<JGuildListInfo>();
            List<JGuildListInfo> listGuildRecommendInfo = new List<JGuildListInfo>();
            List<JGuildUserListInfo> listMyGuildReqUserListInfo = new List<JGuildUserListInfo>();
            JGuildInfo jMyGuildInfo = new JGuildInfo();

            // Order on the wire: guilds applied to, recommended guilds, own guild, then applicants
            // to the own guild.
            jEvt.Read().Get(ref listMyGuildReqGuildListInfo).Get(ref listGuildRecommendInfo).Get(ref jMyGuildInfo).Get(ref listMyGuildReqUserListInfo);

            m_listGuildReqInfo = listMyGuildReqGuildListInfo;
            m_listGuildRecommendInfo = listGuildRecommendInfo;
            m_listMyGuildReqUserListInfo = listMyGuildReqUserListInfo;
            m_jMyGuildInfo = jMyGuildInfo;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// This reply and the guild replies down to the grade change only clear waiting and read
        /// their payload. The robot's guild state is refreshed by the next guild list reply.
        /// </summary>
        protected JError OnGuildJoinReq_ACK(JEvent jEvt)
        {
            waiting = false;

            JGuildListInfo jListInfo = new JGuildListInfo();

            jEvt.Read().Get(ref jListInfo);

            return JError.eFRET_OK;
        }
        protected JError OnGuildJoinReqCancel_ACK(JEvent jEvt)
        {
            waiting = false;

            int nGuildUID = -1;

            jEvt.Read().Get(ref nGuildUID);

            return JError.eFRET_OK;
        }
        protected JError OnGuildReqAccept_ACK(JEvent jEvt)
        {
            waiting = false;

            JGuildUserListInfo jUserInfo = new JGuildUserListInfo();

            jEvt.Read().Get(ref jUserInfo);

            return JError.eFRET_OK;
        }
        protected JError OnGuildReqReject_ACK(JEvent jEvt)
        {
            waiting = false;

            int nAccountUID = -1;

            jEvt.Read().Get(ref nAccountUID);

            return JError.eFRET_OK;
        }
        protected JError OnGuildUserKick_ACK(JEvent jEvt)
        {
            waiting = false;

            int nAccountUID = -1;

            jEvt.Read().Get(ref nAccountUID);

            return JError.eFRET_OK;
        }
        protected JError OnGuildInfo_ACK(JEvent jEvt)
        {
            waiting = false;

            JGuildInfo jGuildInfo = new JGuildInfo();

            jEvt.Read().Get(ref jGuildInfo);

            return JError.eFRET_OK;
        }
        protected JError OnGuildIntroChange_ACK(JEvent jEvt)
        {
            waiting = false;

            string strIntro = string.Empty;

            jEvt.Read().Get(ref strIntro);

            return JError.eFRET_OK;
        }
        protected JError OnGuildSearch_ACK(JEvent jEvt)
        {
            waiting = false;

            List<JGuildListInfo> listGuildInfo = new List<JGuildListInfo>();

            jEvt.Read().Get(ref listGuildInfo);

            return JError.eFRET_OK;
        }
        protected JError OnGuildUserGradeChange_ACK(JEvent jEvt)
        {
            waiting = false;

            int nAccountUID = -1;
            byte byGrade = 0;

            jEvt.Read().Get(ref nAccountUID).Get(ref byGrade);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Replaces gold after the guild message cost.
        /// </summary>
        protected JError OnGuildAllMessage_ACK(JEvent jEvt)
        {
            waiting = false;

            int nLeftGold = 0;

            jEvt.Read().Get(ref nLeftGold);

            m_jAccountInfo.m_nGold = nLeftGold;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Nothing to read; the guild state is refreshed by a later guild list reply.
        /// </summary>
        protected JError OnGuildWithdrawal_ACK(JEvent jEvt)
        {
            waiting = false;
            return JError.eFRET_OK;
        }
        protected JError OnGuildBreakup_ACK(JEvent jEvt)
        {
            waiting = false;
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Reply to RobotGuildRecommend_REQ; there is no payload to read.
        /// </summary>
        protected JError OnRobotGuildRecommend_ACK(JEvent jEvt)
        {
            waiting = false;
            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-side reply. The colleague list goes into the shared Info object, and the PVE start
        /// popup is refreshed when it exists.
        /// </summary>
        protected JError OnColleagueList_ACK(JEvent jEvt)
        {
            List<JCollegueInfo> listColleagueList = new List<JCollegueInfo>();

            jEvt.Read().Get(ref listColleagueList);

            Info.m_listPVECollegueList = listColleagueList;

            if (Info.puPVEStart)
            {
                Info.puPVEStart.RefreshFriendList();
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Stores the rank list, m_bGenerate and the play count, which the raid start, kick,
        /// withdrawal and breakup requests check. The rank and cost fields are read and dropped.
        /// </summary>
        protected JError OnGuildRaidGetList_ACK(JEvent jEvt)
        {
            waiting = false;

            List<JGuildRaidUserRankInfo> listRaidUserRankInfo = new List<JGuildRaidUserRankInfo>();
            short sCurRankCount = -1;
            byte byPlayCount = 0;
            int nMyGuildRank = 0;
            int nTargetGuildRank = 0;
            short sRefreshCost = 0;
            bool bGenerate = false;

            jEvt.Read().Get(ref listRaidUserRankInfo).Get(ref sCurRankCount).Get(ref byPlayCount)
                .Get(ref nMyGuildRank).Get(ref nTargetGuildRank).Get(ref sRefreshCost).Get(ref bGenerate);

            m_listGuildRaidUserRankInfo = listRaidUserRankInfo;
            m_bGenerate = bGenerate;
            m_byPlayCount = byPlayCount;
            Debug.Log(" Count : " + m_listGuildRaidUserRankInfo.Count + " Generate : " + m_bGenerate + " PlayCount : " + m_byPlayCount);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The enemy list is read and dropped.
        /// </summary>
        protected JError OnGuildRaidStart_ACK(JEvent jEvt)
        {
            waiting = false;

            List<JCollegueUnitInfo> listEnemyInfo = new List<JCollegueUnitInfo>();

            jEvt.Read().Get(ref listEnemyInfo);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// The server's play count keeps GuildRaidStart_REQ's limit of three current; the play time
        /// is read and dropped.
        /// </summary>
        protected JError OnGuildRaidFinish_ACK(JEvent jEvt)
        {
            waiting = false;

            byte byPlayCount = 0;
            float fPlayTime = 0f;
            jEvt.Read().Get(ref byPlayCount).Get(ref fPlayTime);

            m_byPlayCount = byPlayCount;

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Answers a request Update never issues; the ranking is read and dropped.
        /// </summary>
        protected JError OnGuildRaidRankGetAll_ACK(JEvent jEvt)
        {
            List<JGuildRaidRankInfo> listGuildRankInfo = new List<JGuildRaidRankInfo>();
            int nMyRank = 0;

            jEvt.Read().Get(ref listGuildRankInfo).Get(ref nMyRank);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply that feeds last season's guild ranking to the raid page, when that is the
        /// current page.
        /// </summary>
        protected JError OnGuildRaidLastRankGetAll_ACK(JEvent jEvt)
        {
            List<JGuildRaidRankInfo> listGuildRankInfo = new List<JGuildRaidRankInfo>();
            int nMyRank = 0;

            jEvt.Read().Get(ref listGuildRankInfo).Get(ref nMyRank);

            PageGuildRaid guildPage = SceneSys.JPage.obj.GetCurPage().GetComponent<PageGuildRaid>();
            if (guildPage)
            {
                guildPage.RefreshGuildUserList(listGuildRankInfo, PageGuildRaid.ERaidListType.ePrevGuildRank, nMyRank);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-only reply that feeds the user ranking to the raid page.
        /// </summary>
        protected JError OnGuildRaidUserRankGetAll_ACK(JEvent jEvt)
        {
            List<JGuildRaidUserRankInfo> listUserRankInfo = new List<JGuildRaidUserRankInfo>();

            jEvt.Read().Get(ref listUserRankInfo);

            PageGuildRaid guildPage = SceneSys.JPage.obj.GetCurPage().GetComponent<PageGuildRaid>();
            if (guildPage)
            {
                guildPage.RefreshGuildUserList(listUserRankInfo, PageGuildRaid.ERaidListType.eUser);
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// UI-side reply that writes cubic and the speaker count through the shared Info object.
        /// </summary>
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

            // The check is an exact type comparison, so a page derived from PopupChatLargeBox is
            // not refreshed.
            GUIPage page = SceneSys.JPage.obj.GetCurPage();

            if(page != null && page.GetType() == typeof(PopupChatLargeBox))
            {
                ((PopupChatLargeBox)page).RefreshChatBox();
            }

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Logs in through the shared client object, not through this robot, using the email and
        /// password from the open join popup.
        /// </summary>
        protected JError OnWeldatoAccountCreate_ACK(JEvent jEvt)
        {
            PopupWeldatoJoin comp = SceneSys.JPage.obj.GetPageComponent<PopupWeldatoJoin>();
            if (comp)
                JNetClient.Obj.AccountLogin_REQ(comp.GetEmail(), comp.GetReInputPass(), string.Empty, 0);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Resets the email field of the password popup when it is open, then shows the result
        /// message either way.
        /// </summary>
        protected JError OnWeldatoPasswordFind_ACK(JEvent jEvt)
        {
            PopupWeldatoFindPassword comp = SceneSys.JPage.obj.GetPageComponent<PopupWeldatoFindPassword>();
            if(comp)
            {
                comp.InitEmail();
            }

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0556"), "popup_close");

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Nothing to read or store.
        /// </summary>
        protected JError OnTutoUpdate_ACK(JEvent jEvt)
        {
            return JError.eFRET_OK;
        }
        #endregion
        //////////////////////////////////////////////////////////////////////////
        //  REQ -> Send JEvent By Button UI, ...
        //////////////////////////////////////////////////////////////////////////

        // Account
        public void AccountLogin_REQ()
        {
            // The login ID is built from the robot index padded to four digits, so robot 7 logs in
            // as ID0007 with the fixed suffix. The password is the same constant for every robot.
            string strID = "ID";
            strID += idRobot.ToString("0000");
            strID += "@jcrrobot";

            string strPassword = "Pass";

            // The push ID is fixed. The device, country, platform and cookie values come from
            // shared client objects, so every robot in one process sends the same ones.
            string m_strPushID = "-";
            byte bySocialType = 0;
            string m_strPhone = Info.GetMyPushID();              // Push Registration Key (In Client Only, others string.Empty)
            string m_strAdvertisingID = Info.GetDeviceID();
            string m_strCountryCode = Info.GetCountryCode();
            string m_strPlatform = JBillingMgr.Obj.m_strPlatformID;
            string m_strXigncodeCookie = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.eAccountLogin_REQ);

            // Values are put in the order the server parses the login request.
            evtSend.Write().Put(strID).Put(strPassword).Put(m_strPushID).Put(bySocialType).Put(m_strPhone).Put(m_strAdvertisingID).Put(m_strCountryCode).Put(m_strPlatform).Put(m_strXigncodeCookie);
            // This only queues the event. Loop sends it on the network thread, and the reply
            // reaches OnAccountLogin_ACK through Dispatch in a later Update.
            PushSendEvt(evtSend);
        }

        // Prolouge
        public void PVEStart_REQ()
        {
            // Sends the same fixed values every time. Per build_ai, PVEFinish follows it 90 to 120
            // seconds later.
            short sCompassUse = 0;          // 0 == use cubic, 1 == use compass
            byte byMode = 0;
            int nBestPower = -1;

            JEvent evtSend = new JEvent(EEventID.ePVEStart_REQ);
            evtSend.Write().Put(sCompassUse).Put(byMode).Put(nBestPower);
            PushSendEvt(evtSend);
        }
        public void PVEFinish_REQ()
        {
            // Always reports a clear of dungeon 0 with the automatic option, together with the
            // login system's cookie.
            short sDungeonID = 0;
            bool bClear = true;
            byte byStratagem = 0; // 0 == Auto, 1 == Skill
            string strXigncodeCookie = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.ePVEFinish_REQ);

            evtSend.Write().Put(sDungeonID).Put(bClear).Put(byStratagem).Put(strXigncodeCookie);
            PushSendEvt(evtSend);
        }

        // Unit & Item Set
        public void UnitDequeInsert_REQ()
        {
            // Picks a random owned unit by walking the dictionary to a random index, since a
            // Dictionary has no positional access. With no units, Random.Range(0, 0) returns 0,
            // the loop never runs and the request is skipped.
            long nUnitUID = -1;
            byte byPartyIdx = 0;
            byte byUnitPosition = 0;

            int random = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictUnit.Count);
            int index = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in m_jAccountInfo.m_dictUnit)
            {
                if (index == random)
                {
                    nUnitUID = jInfo.Value.m_nUnitUID;
                    break;
                }
                index++;
            }
            if (nUnitUID == -1)
            {
                waiting = false;
                return;
            }

            // The integer Random.Range excludes its upper bound, so the party is 0 to 4 and the
            // position 0 to 8.
            byPartyIdx = (byte)UnityEngine.Random.Range(0, 5);
            byUnitPosition = (byte)UnityEngine.Random.Range(0, 9);

            Dictionary<long, JUnitDequeInfo> dictUnitDeque;
            if (m_jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dictUnitDeque))
            {
                // A unit already in the chosen party is always sent. Otherwise a party holding
                // five or more units is only sent a request whose position is already taken.
                if (!dictUnitDeque.ContainsKey(nUnitUID))
                {
                    bool bSamePos = false;
                    foreach (KeyValuePair<long, JUnitDequeInfo> jUnitDeque in dictUnitDeque)
                    {
                        if(jUnitDeque.Value.m_byUnitPosition == byUnitPosition)
                        {
                            bSamePos = true;
                            break;
                        }
                    }
                    if (bSamePos == false && dictUnitDeque.Count >= 5)
                    {
                        waiting = false;
                        return;
                    }
                }
            }
            JEvent evtSend = new JEvent(EEventID.eUnitDequeInsert_REQ);
            evtSend.Write().Put(nUnitUID).Put(byPartyIdx).Put(byUnitPosition);
            PushSendEvt(evtSend);
        }
        public void UnitDequeDelete_REQ()
        {
            // Picks a random party and then a random member. The leader of party 0 is never
            // chosen, and a missing or empty party leaves the UID at -1, so the request is
            // skipped.
            long nUnitUID = -1;
            byte byPartyIdx = 0;

            byPartyIdx = (byte)UnityEngine.Random.Range(0, 5);
            Dictionary<long, JUnitDequeInfo> dictUnitDeque;
            if (m_jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dictUnitDeque))
            {
                int random = UnityEngine.Random.Range(0, dictUnitDeque.Count);
                int index = 0;
                foreach (KeyValuePair<long, JUnitDequeInfo> jUnitDeque in dictUnitDeque)
                {
                    if (index == random)
                    {
                        if (byPartyIdx == 0 && jUnitDeque.Value.m_bLeader == true)
                        {
                            break;
                        }
                        nUnitUID = jUnitDeque.Key;
                        break;
                    }
                    index++;
                }
            }
            if (nUnitUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eUnitDequeDelete_REQ);
            evtSend.Write().Put(nUnitUID).Put(byPartyIdx);
            PushSendEvt(evtSend);
        }
        /// <summary>
        /// Not issued by Update; its reply goes only to the unit page.
        /// </summary>
        public void UnitAllDequeDelete_REQ(long nUnitUID)
        {
            JEvent evtSend = new JEvent(EEventID.eUnitAllDequeDelete_REQ);
            evtSend.Write().Put(nUnitUID);
            PushSendEvt(evtSend);
        }

        // Unit
        public void UnitRandomBuy_REQ()
        {
            // Random.Range(0, 2) gives 0 or 1, so the gold and cubic boxes are equally likely; the
            // reply's byType tells the handler which balance to update.
            int nRandom = UnityEngine.Random.Range(0, 2);
            string strBoxMarketID = nRandom.Equals(0) ? "GoldBox_Unit" : "CubicBox_Unit";

            JEvent evtSend = new JEvent(EEventID.eUnitRandomBuy_REQ);
            evtSend.Write().Put(strBoxMarketID);
            PushSendEvt(evtSend);
        }
        public void UnitRandomBuyTen_REQ()
        {
            string strBoxMarketID = "CubicBox_Unit10X";

            // Stops at 70 units, on top of the limit check Update makes before BuyUnitTen.
            if(m_jAccountInfo.m_dictUnit.Count >= 70)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eUnitRandomBuyTen_REQ);
            evtSend.Write().Put(strBoxMarketID);
            PushSendEvt(evtSend);
        }
        public void ItemRandomBuy_REQ()
        {
            int nRandom = UnityEngine.Random.Range(0, 2);
            string strBoxMarketID = nRandom.Equals(0) ? "GoldBox_Weapon" : "CubicBox_Weapon";

            JEvent evtSend = new JEvent(EEventID.eItemRandomBuy_REQ);
            evtSend.Write().Put(strBoxMarketID);
            PushSendEvt(evtSend);
        }
        public void ItemRandomBuyTen_REQ()
        {
            string strBoxMarketID = "CubicBox_Weapon10X";

            // Same 70 cap as the unit ten-pull, applied to items.
            if (m_jAccountInfo.m_dictItem.Count >= 70)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eItemRandomBuyTen_REQ);
            evtSend.Write().Put(strBoxMarketID);
            PushSendEvt(evtSend);
        }
        public void UnitGainExp_REQ()
        {
            // Select 1 Unit
            long nGainUnitUID = -1;          // UnitUID of Gain Exp Unit
            List<long> listConsumeUnitUID = new List<long>(); // L/R

            // The gaining unit is drawn from all units, party members included.
            int random = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictUnit.Count);
            int index = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in m_jAccountInfo.m_dictUnit)
            {
                if (index == random)
                {
                    nGainUnitUID = jInfo.Key;
                    break;
                }
                index++;
            }

            // Free units are all units minus every unit placed in any party; only free units are
            // consumed.
            Dictionary<long, JUnitInfo> dictRemainUnitList = new Dictionary<long, JUnitInfo>();
            foreach (KeyValuePair<long, JUnitInfo> entry in m_jAccountInfo.m_dictUnit)
            {
                dictRemainUnitList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<byte, Dictionary<long, JUnitDequeInfo>> entry in m_jAccountInfo.m_dictDequeUnit)
            {
                foreach (KeyValuePair<long, JUnitDequeInfo> dequeEntry in entry.Value)
                {
                    if (dictRemainUnitList.ContainsKey(dequeEntry.Key))
                    {
                        dictRemainUnitList.Remove(dequeEntry.Key);
                    }
                }
            }

            // With twenty or more free units, the first five in enumeration order other than the
            // gaining unit are consumed, so 25 free units give 5. With fewer, one random free unit
            // is taken.
            if (dictRemainUnitList.Count >= 20)
            {
                foreach (KeyValuePair<long, JUnitInfo> entry in dictRemainUnitList)
                {
                    if (nGainUnitUID != entry.Key)
                    {
                        listConsumeUnitUID.Add(entry.Key);
                        if (listConsumeUnitUID.Count >= 5)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // This pick may be the gaining unit itself, and the check below then skips the
                // request.
                random = UnityEngine.Random.Range(0, dictRemainUnitList.Count);
                index = 0;
                foreach (KeyValuePair<long, JUnitInfo> entry in dictRemainUnitList)
                {
                    if (index == random)
                    {
                        listConsumeUnitUID.Add(entry.Key);
                        break;
                    }
                    index++;
                }
            }

            if (listConsumeUnitUID.Count <= 0)
            {
                waiting = false;
                return;
            }

            // Skips if any consumed unit is the gaining unit or no gaining unit was found.
            foreach (long nUnitUID in listConsumeUnitUID)
            {
                if (nGainUnitUID == nUnitUID || nGainUnitUID == -1 || nUnitUID == -1)
                {
                    waiting = false;
                    return;
                }
            }

            JEvent evtSend = new JEvent(EEventID.eUnitGainExp_REQ);
            evtSend.Write().Put(nGainUnitUID).Put(listConsumeUnitUID);
            PushSendEvt(evtSend);

        }
        /// <summary>
        /// Both units must come from the free units and be fully grown: experience at least the
        /// maximum for their grade's top level, and upgrade level at least 5.
        /// </summary>
        public void UnitEvolution_REQ() // L/R Set
        {
            long nLeftUnitUID = -1;
            long nRightUnitUID = -1;
            byte byUnitGrade = 0;
            EUnitAttr eLeftUnitAttr = EUnitAttr.eMAX;

            Dictionary<long, JUnitInfo> dictRemainUnitList = new Dictionary<long, JUnitInfo>();
            foreach (KeyValuePair<long, JUnitInfo> entry in m_jAccountInfo.m_dictUnit)
            {
                dictRemainUnitList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<byte, Dictionary<long, JUnitDequeInfo>> entry in m_jAccountInfo.m_dictDequeUnit)
            {
                foreach (KeyValuePair<long, JUnitDequeInfo> dequeEntry in entry.Value)
                {
                    if (dictRemainUnitList.ContainsKey(dequeEntry.Key))
                    {
                        dictRemainUnitList.Remove(dequeEntry.Key);
                    }
                }
            }


            int index;
            // Only the randomly drawn unit is tried for the left side. If it is not fully grown,
            // the whole request is skipped rather than another unit being tried.
            index = UnityEngine.Random.Range(0, dictRemainUnitList.Count);
            int counter = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in dictRemainUnitList)
            {//왼쪽 unit 선택
                if (index == counter)
                {
                    JDictUnitInfo jDictUnitInfo1 = JData.GetUnitInfo(jInfo.Value.m_sUnitID);
                    byte byMaxLv = JData.Unit.GetMaxUnitLv(jDictUnitInfo1.m_byGrade);
                    int nMaxExp = JData.Settings.GetUnitMaxExp(byMaxLv);
                    if (nMaxExp > jInfo.Value.m_nUnitExp || (byte)5 > jInfo.Value.m_byUpgLv)
                    {
                        waiting = false;
                        return;
                    }
                    nLeftUnitUID = jInfo.Key;
                    byUnitGrade = jDictUnitInfo1.m_byGrade;
                    eLeftUnitAttr = jDictUnitInfo1.m_eAttribute;
                    break;

                }
                counter++;
            }

            // The right side is the first other free unit that is fully grown and has the same
            // attribute and grade as the left one.
            foreach (KeyValuePair<long, JUnitInfo> jInfo in dictRemainUnitList)
            {//오른쪽 unit 선택
                if (nLeftUnitUID != jInfo.Key)
                {
                    JDictUnitInfo jDictUnitInfo1 = JData.GetUnitInfo(jInfo.Value.m_sUnitID);
                    byte byMaxLv = JData.Unit.GetMaxUnitLv(jDictUnitInfo1.m_byGrade);
                    int nMaxExp = JData.Settings.GetUnitMaxExp(byMaxLv);
                    if (nMaxExp > jInfo.Value.m_nUnitExp || (byte)5 > jInfo.Value.m_byUpgLv ||
                        eLeftUnitAttr != jDictUnitInfo1.m_eAttribute || byUnitGrade != jDictUnitInfo1.m_byGrade)
                    {
                        continue;
                    }
                    nRightUnitUID = jInfo.Key;
                    break;
                }

            }

            // Also catches an empty free list, where both UIDs stay -1.
            if (nLeftUnitUID == nRightUnitUID || nLeftUnitUID == -1 || nRightUnitUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eUnitEvolution_REQ);
            evtSend.Write().Put(nLeftUnitUID).Put(nRightUnitUID);
            PushSendEvt(evtSend);
        }
        public void ItemEvolution_REQ()
        {
            // Free items are those in no unit's weapon or accessory slot. The left item is a
            // random free item with upgrade level 5 or more; the right item is the first other
            // free item with level 5 or more and the same grade and equipment type.
            long nLeftItemUID = -1;
            long nRightItemUID = -1;
            byte byItemGrade = 0;
            byte byItemGrade2 = 100;
            EEquipType eLeftItemType = EEquipType.eMAX;

            Dictionary<long, JItemInfo> dictRemainItemList = new Dictionary<long, JItemInfo>();
            foreach (KeyValuePair<long, JItemInfo> entry in m_jAccountInfo.m_dictItem)
            {
                dictRemainItemList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<long, JItemEquipUID> entry in m_jAccountInfo.m_dictItemEquip)
            {
                if (entry.Value.m_nWeaponUID != -1)
                {
                    dictRemainItemList.Remove(entry.Value.m_nWeaponUID);
                }
                if (entry.Value.m_nAccessoryUID != -1)
                {
                    dictRemainItemList.Remove(entry.Value.m_nAccessoryUID);
                }
            }

            int index;
            // 1. 좌 우 > byItem 맞는 것 찾으면 됨

            index = UnityEngine.Random.Range(0, dictRemainItemList.Count);
            int counter = 0;
            foreach (KeyValuePair<long, JItemInfo> jInfo in dictRemainItemList)
            {//왼쪽 item 선택
                if (index == counter)
                {
                    JDictItemInfo jDictItemInfo = JData.Item.GetItemInfo(jInfo.Value.m_sItemID);
                    // As with units, only the drawn item is tried, and an item below level 5 skips
                    // the request.
                    if ((byte)5 > jInfo.Value.m_byUpgLv)
                    {
                        waiting = false;
                        return;
                    }
                    nLeftItemUID = jInfo.Key;
                    byItemGrade = jDictItemInfo.m_byGrade;
                    eLeftItemType = jDictItemInfo.m_eType;
                    break;

                }
                counter++;
            }

            foreach (KeyValuePair<long, JItemInfo> jInfo in dictRemainItemList)
            {//오른쪽 item 선택
                if (nLeftItemUID != jInfo.Key)
                {
                    JDictItemInfo jDictItemInfo = JData.Item.GetItemInfo(jInfo.Value.m_sItemID);
                    if ((byte)5 > jInfo.Value.m_byUpgLv ||
                        byItemGrade != jDictItemInfo.m_byGrade || eLeftItemType != jDictItemInfo.m_eType)
                    {
                        continue;
                    }
                    nRightItemUID = jInfo.Key;
                    break;
                }

            }

            if (nLeftItemUID == nRightItemUID || nLeftItemUID == -1 || nRightItemUID == -1)
            {
                waiting = false;
                return;
            }

            // Set only once every check has passed; it goes out as the third field of the request.
            byItemGrade2 = 9;

            JEvent evtSend = new JEvent(EEventID.eItemEvolution_REQ);
            evtSend.Write().Put(nLeftItemUID).Put(nRightItemUID).Put(byItemGrade2);
            PushSendEvt(evtSend);
        }
        public void UnitOverLimit_REQ()
        {
            long nUnitUID = -1;
            long nConsumeUnitUID = -1;
            short sLeftUnitID = -1;
            short sConsumeUnitID = -1;
            // The target is any owned unit, party members included.
            int index = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictUnit.Count);
            int counter = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in m_jAccountInfo.m_dictUnit)
            {
                if (index == counter)
                {
                    nUnitUID = jInfo.Key;
                    sLeftUnitID = jInfo.Value.m_sUnitID;
                    break;
                }
                counter++;
            }

            // 해당 인덱스를 가진 유닛을 고르지만 파티에 없는 녀석만 고름.
            Dictionary<long, JUnitInfo> listRemainUnitList = new Dictionary<long, JUnitInfo>();
            foreach (KeyValuePair<long, JUnitInfo> entry in m_jAccountInfo.m_dictUnit)
            {
                listRemainUnitList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<byte, Dictionary<long, JUnitDequeInfo>> entry in m_jAccountInfo.m_dictDequeUnit)
            {
                foreach (KeyValuePair<long, JUnitDequeInfo> dequeEntry in entry.Value)
                {
                    if (listRemainUnitList.ContainsKey(dequeEntry.Key))
                    {
                        listRemainUnitList.Remove(dequeEntry.Key);
                    }
                }
            }
            // The material is the first free unit with the same unit ID and a different UID. For
            // example, two copies of one unit ID, one of them outside every party, make a valid
            // pair.
            foreach (KeyValuePair<long, JUnitInfo> jInfo in listRemainUnitList)
            {
                if ((UtilSys.JShort)sLeftUnitID == jInfo.Value.m_sUnitID && nUnitUID != jInfo.Value.m_nUnitUID)
                {
                    nConsumeUnitUID = jInfo.Key;
                    sConsumeUnitID = jInfo.Value.m_sUnitID;

                    break;
                }
            }

            // Skips when no target or no material was found.
            if (nUnitUID == nConsumeUnitUID || nUnitUID == -1 || nConsumeUnitUID == -1)
            {
                waiting = false;
                return;
            }

            // A second guard that both sides really share a unit ID.
            if (sLeftUnitID != sConsumeUnitID || sLeftUnitID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eUnitOverLimit_REQ);
            evtSend.Write().Put(nUnitUID).Put(nConsumeUnitUID);
            PushSendEvt(evtSend);
        }
        public void ItemOverLimit_REQ()
        {
            long nItemUID = -1;
            long nConsumeItemUID = -1;
            short sLeftItemID = -1;
            short sConsumeItemID = -1;
            // Item version: the target is any owned item, including equipped ones.
            int index = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictItem.Count);
            int counter = 0;
            foreach (KeyValuePair<long, JItemInfo> jInfo in m_jAccountInfo.m_dictItem)
            {
                if (index == counter)
                {
                    nItemUID = jInfo.Key;
                    sLeftItemID = jInfo.Value.m_sItemID;
                    break;
                }
                counter++;
            }

            Dictionary<long, JItemInfo> listRemainItemList = new Dictionary<long, JItemInfo>();
            foreach (KeyValuePair<long, JItemInfo> entry in m_jAccountInfo.m_dictItem)
            {
                listRemainItemList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<long, JItemEquipUID> entry in m_jAccountInfo.m_dictItemEquip)
            {
                if (entry.Value.m_nWeaponUID != -1)
                {
                    listRemainItemList.Remove(entry.Value.m_nWeaponUID);
                }
                if (entry.Value.m_nAccessoryUID != -1)
                {
                    listRemainItemList.Remove(entry.Value.m_nAccessoryUID);
                }
            }

            // The material is the first unequipped item with the same item ID and a different UID.
            foreach (KeyValuePair<long, JItemInfo> jInfo in listRemainItemList)
            {
                if ((UtilSys.JShort)sLeftItemID == jInfo.Value.m_sItemID && nItemUID != jInfo.Value.m_nItemUID)
                {
                    nConsumeItemUID = jInfo.Key;
                    sConsumeItemID = jInfo.Value.m_sItemID;
                    break;
                }
                counter++;
            }

            // Skips when no target or no material was found.
            if (nItemUID == nConsumeItemUID || nItemUID == -1 || nConsumeItemUID == -1)
            {
                waiting = false;
                return;
            }

            if (sLeftItemID != sConsumeItemID || sLeftItemID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eItemOverLimit_REQ);
            evtSend.Write().Put(nItemUID).Put(nConsumeItemUID);
            PushSendEvt(evtSend);
        }
        public void UnitUpgrade_REQ()
        {
            long nGainUnitUID = -1;          // UnitUID of Gain Exp Unit
            long nConsumeUnitUID = -1;

            // The gaining unit comes from all units, the consumed unit from free units only.
            int index = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictUnit.Count);
            int counter = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in m_jAccountInfo.m_dictUnit)
            {
                if (index == counter)
                {
                    nGainUnitUID = jInfo.Key;
                    break;
                }
                counter++;
            }

            Dictionary<long, JUnitInfo> dictRemainUnitList = new Dictionary<long, JUnitInfo>();
            foreach (KeyValuePair<long, JUnitInfo> entry in m_jAccountInfo.m_dictUnit)
            {
                dictRemainUnitList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<byte, Dictionary<long, JUnitDequeInfo>> entry in m_jAccountInfo.m_dictDequeUnit)
            {
                foreach (KeyValuePair<long, JUnitDequeInfo> dequeEntry in entry.Value)
                {
                    if (dictRemainUnitList.ContainsKey(dequeEntry.Key))
                    {
                        dictRemainUnitList.Remove(dequeEntry.Key);
                    }
                }
            }

            index = UnityEngine.Random.Range(0, dictRemainUnitList.Count);
            counter = 0;
            foreach (KeyValuePair<long, JUnitInfo> entry in dictRemainUnitList)
            {
                if (index == counter)
                {
                    nConsumeUnitUID = entry.Key;
                    break;
                }
                counter++;
            }

            // Drawing the same unit for both roles, or finding none, skips the request.
            if (nGainUnitUID == nConsumeUnitUID || nGainUnitUID == -1 || nConsumeUnitUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eUnitUpgrade_REQ);
            evtSend.Write().Put(nGainUnitUID).Put(nConsumeUnitUID);
            PushSendEvt(evtSend);
        }
        public void ItemUpgrade_REQ()
        {
            long nGainItemUID = -1;          // UnitUID of Gain Exp Unit
            long nConsumeItemUID = -1;

            // The gaining item comes from all items, the consumed item from unequipped items only.
            int index = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictItem.Count);
            int counter = 0;
            foreach (KeyValuePair<long, JItemInfo> jInfo in m_jAccountInfo.m_dictItem)
            {
                if (index == counter)
                {
                    nGainItemUID = jInfo.Key;
                    break;
                }
                counter++;
            }

            Dictionary<long, JItemInfo> dictRemainItemList = new Dictionary<long, JItemInfo>();
            foreach (KeyValuePair<long, JItemInfo> entry in m_jAccountInfo.m_dictItem)
            {
                dictRemainItemList.Add(entry.Key, entry.Value);
            }
            foreach (KeyValuePair<long, JItemEquipUID> entry in m_jAccountInfo.m_dictItemEquip)
            {
                if (entry.Value.m_nWeaponUID != -1)
                {
                    dictRemainItemList.Remove(entry.Value.m_nWeaponUID);
                }
                if (entry.Value.m_nAccessoryUID != -1)
                {
                    dictRemainItemList.Remove(entry.Value.m_nAccessoryUID);
                }
            }

            index = UnityEngine.Random.Range(0, dictRemainItemList.Count);
            counter = 0;
            foreach (KeyValuePair<long, JItemInfo> entry in dictRemainItemList)
            {
                if (index == counter)
                {
                    nConsumeItemUID = entry.Key;
                    break;
                }
                counter++;
            }

            // The same item drawn twice, or none found, skips the request.
            if (nGainItemUID == nConsumeItemUID || nGainItemUID == -1 || nConsumeItemUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eItemUpgrade_REQ);
            evtSend.Write().Put(nGainItemUID).Put(nConsumeItemUID);
            PushSendEvt(evtSend);
        }

        // Equip
        public void ItemEquipInsert_REQ()
        {
            long nUnitUID = -1;
            long nItemUID = -1;
            byte byEquipType = 0; // 0 == Weapon, 1 == Accessory
            


            // Picks a random item and derives its slot from the item's table type: weapons go to
            // slot 0 and everything else to slot 1.
            int random = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictItem.Count);
            int index = 0;
            foreach (KeyValuePair<long, JItemInfo> jInfo in m_jAccountInfo.m_dictItem)
            {
                if(index == random)
                {
                    nItemUID = jInfo.Key;
                    JDictItemInfo jDictInfo = JData.Item.GetItemInfo(jInfo.Value.m_sItemID);
                    if(jDictInfo.m_eType == EEquipType.eWeapon)
                    {
                        byEquipType = 0;
                    }
                    else
                    {
                        byEquipType = 1;
                    }
                    break;
                }
                index++;
            }
            // An item already held in any unit's record is not equipped again, and the request is
            // skipped.
            foreach(KeyValuePair<long, JItemEquipUID> jInfo in m_jAccountInfo.m_dictItemEquip)
            {
                if(jInfo.Value.m_nWeaponUID == nItemUID || jInfo.Value.m_nAccessoryUID == nItemUID)
                {
                    nItemUID = -1;
                    break;
                }
            }
            if(nItemUID == -1)
            {
                waiting = false;
                return;
            }

            // The receiving unit is drawn from all units, party members included.
            random = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictUnit.Count);
            index = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in m_jAccountInfo.m_dictUnit)
            {
                if (index == random)
                {
                    nUnitUID = jInfo.Key;
                    break;
                }
                index++;
            }

            JEvent evtSend = new JEvent(EEventID.eItemEquipInsert_REQ);
            evtSend.Write().Put(nUnitUID).Put(nItemUID).Put(byEquipType);
            PushSendEvt(evtSend);
        }
        public void ItemEquipDelete_REQ()
        {
            long nItemUID = -1;

            // Picks a random equipment record and removes its weapon when one is set, otherwise
            // its accessory. With no records the UID stays -1 and the request is skipped.
            int random = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictItemEquip.Count);
            int index = 0;
            foreach (KeyValuePair<long, JItemEquipUID> jInfo in m_jAccountInfo.m_dictItemEquip)
            {
                if (index == random)
                {
                    if (jInfo.Value.m_nWeaponUID != -1)
                    {
                        nItemUID = jInfo.Value.m_nWeaponUID;
                    }
                    else
                    {
                        nItemUID = jInfo.Value.m_nAccessoryUID;
                    }
                    break;
                }
                index++;
            }

            if (nItemUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eItemEquipDelete_REQ);
            evtSend.Write().Put(nItemUID);
            PushSendEvt(evtSend);
        }

        // Sell
        public void UnitSell_REQ()
        {
            long nUnitUID = -1;

            // Party members are never sold: the drawn unit is dropped if any party holds it, and
            // no other unit is tried.
            int random = UnityEngine.Random.Range(0, m_jAccountInfo.m_dictUnit.Count);
            int index = 0;
            foreach (KeyValuePair<long, JUnitInfo> jInfo in m_jAccountInfo.m_dictUnit)
            {
                if (index == random)
                {
                    nUnitUID = jInfo.Key;
                    break;
                }
                index++;
            }
            // Unit in party can not be sold
            foreach (KeyValuePair<byte, Dictionary<long, JUnitDequeInfo>> entry in m_jAccountInfo.m_dictDequeUnit)
            {
                if (entry.Value.ContainsKey(nUnitUID))
                {
                    nUnitUID = -1;
                }
            }

            if (nUnitUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eUnitSell_REQ);
            evtSend.Write().Put(nUnitUID);
            PushSendEvt(evtSend);
        }
        public void ItemSell_REQ()
        {
            long nItemUID = -1;

            // Always the first item in enumeration order; with no items the request is skipped.
            foreach (KeyValuePair<long, JItemInfo> jInfo in m_jAccountInfo.m_dictItem)
            {
                nItemUID = jInfo.Key;
                break;
            }

            if (nItemUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eItemSell_REQ);
            evtSend.Write().Put(nItemUID);
            PushSendEvt(evtSend);
        }

        // Boss
        public void BossGetList_REQ()
        {
            // No payload. The reply replaces the whole boss state.
            JEvent evtSend = new JEvent(EEventID.eBossGetList_REQ);
            PushSendEvt(evtSend);
        }
        public void BossSummon_REQ()
        {
            // Waits out the cooldown from the last boss list reply.
            if(m_nSummonRemainTime > 0)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eBossSummon_REQ);
            PushSendEvt(evtSend);
        }
        public void BossStart_REQ()
        {
            // Needs at least one known boss. The last boss in the eBOSS_PLAY state is sent; if no
            // boss is in that state, the -1 default goes out.
            if(m_dictBossListInfo.Count <= 0)
            {
                waiting = false;
                return;
            }

            long nBossUID = -1;
            foreach (KeyValuePair<long, JBossListInfo> jInfo in m_dictBossListInfo)
            {
                if (jInfo.Value.m_byState == (byte)EBossState.eBOSS_PLAY)
                {
                    nBossUID = jInfo.Key;
                }
            }
            JEvent evtSend = new JEvent(EEventID.eBossStart_REQ);
            evtSend.Write().Put(nBossUID);
            PushSendEvt(evtSend);

        }
        public void BossDamageUpdate_REQ()
        {
            // Before any boss start reply m_nBossUID is -1, so the request is skipped.
            if(m_nBossUID <= 0)
            {
                waiting = false;
                return;
            }

            // Reports a fixed 1000 damage with a time-out result for the boss saved by the start
            // reply.
            long nBossUID = m_nBossUID;
            float fTotalDamage = 1000;
            byte byPlayResult = (byte)JDict.EBossPlay.eBP_TIME_OUT;
            string strXigncodeCookie = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.eBossDamageUpdate_REQ);
            evtSend.Write().Put(nBossUID).Put(fTotalDamage).Put(byPlayResult).Put(strXigncodeCookie);
            PushSendEvt(evtSend);
        }
        public void BossRank_REQ()
        {
            long nBossUID = -1;
            // Picks a random known boss; with none the UID stays -1 and the request is skipped.
            int random = UnityEngine.Random.Range(0, m_dictBossListInfo.Count);
            int index = 0;
            foreach (KeyValuePair<long, JBossListInfo> jInfo in m_dictBossListInfo)
            {
                if (index == random)
                {
                    nBossUID = jInfo.Key;
                    break;
                }
                index++;
            }

            if (nBossUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eBossRank_REQ);
            evtSend.Write().Put(nBossUID);
            PushSendEvt(evtSend);
        }
        public void BossListRenew_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.eBossListRenew_REQ);
            PushSendEvt(evtSend);
        }
        public void BossGetReward_REQ() 
        {
            long nBossUID = -1;
            // Picks a random reward UID from the last boss list; with none the request is skipped.
            int random = UnityEngine.Random.Range(0, m_listBossRewardUID.Count);
            int index = 0;
            foreach (long entry in m_listBossRewardUID)
            {
                if (index == random)
                {
                    nBossUID = entry;
                    break;
                }
                index++;
            }
            if (nBossUID == -1)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eBossGetReward_REQ);
            evtSend.Write().Put(nBossUID);
            PushSendEvt(evtSend);
        }

        // Etc
        public void UnitDequeLeaderUpdate_REQ(long nUnitUID, byte byPartyIdx)
        {
            // Not issued by Update; its reply drives the party page.
            JEvent evtSend = new JEvent(EEventID.eUnitDequeLeaderUpdate_REQ);
            evtSend.Write().Put(nUnitUID).Put(byPartyIdx);
            PushSendEvt(evtSend);
        }
        public void AchieveList_REQ()
        {
            // Not issued by Update; the reply fills the achievement page.
            JEvent evtSend = new JEvent(EEventID.eAchieveList_REQ);
            PushSendEvt(evtSend);
        }
        public void AchieveGetReward_REQ(short sAchieveID)
        {
            // Not issued by Update; the reply grants rewards through the shared Info object.
            JEvent evtSend = new JEvent(EEventID.eAchieveGetReward_REQ);
            evtSend.Write().Put(sAchieveID);
            PushSendEvt(evtSend);
        }
        public void PVPCheckLastPoint_REQ()
        {
            // Starts the PVP chain; no payload.
            JEvent evtSend = new JEvent(EEventID.ePVPCheckLastPoint_REQ);
            PushSendEvt(evtSend);
        }       
        public void PVPReady_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.ePVPReady_REQ);
            PushSendEvt(evtSend);
        }
        public void PVPStart_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.ePVPStart_REQ);
            PushSendEvt(evtSend);
        }
        public void PVPFinish_REQ()
        {
            // A win and a loss are equally likely, and the login system's cookie goes with the
            // result.
            int nRandom = UnityEngine.Random.Range(0, 2);
            bool bWin = (nRandom.Equals(0)) ? true : false;
            string strXigncodeCookie = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.ePVPFinish_REQ);
            evtSend.Write().Put(bWin).Put(strXigncodeCookie);
            PushSendEvt(evtSend);
        }
        public void DynamicDataUpdate_REQ()
        {
            // Sends only the cookie; the reply refreshes every compass count and the fast battle
            // timer.
            string strXigncodeCookie = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.eDynamicDataUpdate_REQ);
            evtSend.Write().Put(strXigncodeCookie);
            PushSendEvt(evtSend);
        }
        public void CubicChargeStart_REQ(string strProductID)
        {
            // Not issued by Update; the platform ID from the billing manager is appended.
            JEvent evtSend = new JEvent(EEventID.eCubicChargeStart_REQ);
            evtSend.Write().Put(strProductID).Put(JBillingMgr.Obj.m_strPlatformID);
            PushSendEvt(evtSend);
        }
        public void CubicChargeFinish_REQ(string strProductID, int nAuthNum)
        {
            // Not issued by Update; it sends the product, the auth number and the platform ID.
            JEvent evtSend = new JEvent(EEventID.eCubicChargeFinish_REQ);
            evtSend.Write().Put(strProductID).Put(nAuthNum).Put(JBillingMgr.Obj.m_strPlatformID);
            PushSendEvt(evtSend);
        }
        public void GoldCharge_REQ()
        {
            string[] arrayGoldMarketID = new string[]
                {
                    "CubicToGold_1", "CubicToGold_2", "CubicToGold_3",
                    "CubicToGold_4", "CubicToGold_5", "CubicToGold_6"
                };
            // Random.Range(0, 6) yields 0 to 5, picking one of the six market IDs with equal odds.
            int random = UnityEngine.Random.Range(0, 6);
            string strGoldMarketID = arrayGoldMarketID[random];

            JEvent evtSend = new JEvent(EEventID.eGoldCharge_REQ);
            evtSend.Write().Put(strGoldMarketID);
            PushSendEvt(evtSend);
        }
        public void CompassCharge_REQ()
        {
            // Always buys the same adventure compass product.
            string strCompassMarketID = "Advcompass_1";

            JEvent evtSend = new JEvent(EEventID.eCompassCharge_REQ);
            evtSend.Write().Put(strCompassMarketID);
            PushSendEvt(evtSend);
        }
        public void FastBattleCharge_REQ()
        {
            // Always buys the same fast battle product.
            string strFastBattleMarketID = "Speed2X_1";

            JEvent evtSend = new JEvent(EEventID.eFastBattleCharge_REQ);
            evtSend.Write().Put(strFastBattleMarketID);
            PushSendEvt(evtSend);
        }

        // Friend
        public void FriendList_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.eFriendList_REQ);
            PushSendEvt(evtSend);
        }
        public void FriendListRecommend_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.eFriendListRecommend_REQ);
            PushSendEvt(evtSend);
        }
        public void FriendListReqToMe_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.eFriendListReqToMe_REQ);
            PushSendEvt(evtSend);
        }
        public void FriendListReqByMe_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.eFriendListReqByMe_REQ);
            PushSendEvt(evtSend);
        }
        public void FriendNickSearch_REQ(string strNick)
        {
            JEvent evtSend = new JEvent(EEventID.eFriendNickSearch_REQ);
            evtSend.Write().Put(strNick);
            PushSendEvt(evtSend);
        }
        public void FriendReq_REQ()
        {
            int nAccountUID = -1;
            // Stops at thirty sent requests or thirty friends.
            if(m_listReqByMeInfo.Count >= 30)
            {
                waiting = false;
                return;
            }
            if(m_listFriendInfo.Count >= 30)
            {
                waiting = false;
                return;
            }

            // Takes the last recommended account that is not this robot and appears in none of the
            // sent, received or friend lists.
            foreach(JFriendInfo info1 in m_listRecommendInfo)
            {
                bool bExist = false;
                foreach(JFriendInfo info2 in m_listReqByMeInfo)
                {
                    if(info1.m_nAccountUID == info2.m_nAccountUID)
                    {
                        bExist = true;
                    }
                }
                foreach(JFriendInfo info2 in m_listReqToMeInfo)
                {
                    if (info1.m_nAccountUID == info2.m_nAccountUID)
                    {
                        bExist = true;
                    }
                }
                foreach(JFriendInfo info2 in m_listFriendInfo)
                {
                    if (info1.m_nAccountUID == info2.m_nAccountUID)
                    {
                        bExist = true;
                    }
                }

                if (bExist || info1.m_nAccountUID == m_nAccountUID)
                {
                    continue;
                }

                nAccountUID = info1.m_nAccountUID;
            }

            // Skips when no recommended account is left.
            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eFriendReq_REQ);
            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }
        public void FriendReqAccept_REQ()
        {
            int nAccountUID = -1;
            // Takes the last pending request; with none the request is skipped.
            foreach(JFriendInfo info in m_listReqToMeInfo)
            {
                nAccountUID = info.m_nAccountUID;
            }
            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eFriendReqAccept_REQ);
            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }
        public void FriendReqDel_REQ(int nReqDelAccountUID)
        {
            // Not issued by Update; the reply removes the row from the friend page.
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
        public void FriendPointSend_REQ()
        {
            int nAccountUID = -1;
            // Takes the last friend whose gift timer is zero or below; friends still on a timer
            // are passed over.
            foreach(JFriendInfo info in m_listFriendInfo)
            {
                if(info.m_nGiftRemainSec > 0)
                {
                    continue;
                }
                nAccountUID = info.m_nAccountUID;
            }

            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eFriendPointSend_REQ);
            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }
        public void FriendPointSendAll_REQ()
        {
            // No payload; the reply updates the robot's friend points.
            JEvent evtSend = new JEvent(EEventID.eFriendPointSendAll_REQ);
            PushSendEvt(evtSend);
        }
        public void Visit_REQ()
        {
            int nAccountUID = -1;
            if(m_listFriendInfo.Count <= 0)
            {
                waiting = false;
                return;
            }
            // Picks a random friend to visit; an empty list skips the request.
            int index = UnityEngine.Random.Range(0, m_listFriendInfo.Count);
            int counter = 0;
            foreach(JFriendInfo info in m_listFriendInfo)
            {
                if (counter == index)
                {
                    nAccountUID = info.m_nAccountUID;
                    break;
                }
                counter++;
            }

            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eVisit_REQ);
            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }

        // Post(inbox)
        public void PostList_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.ePostList_REQ);

            PushSendEvt(evtSend);
        }
        public void PostListReceipt_REQ()
        {
            long nPostUID = -1;
            // Takes the first post whose reward type is neither 5 nor 6; PostCouponPay_REQ takes
            // exactly those types instead.
            foreach(JPostList info in m_listPostList)
            {
                if(info.m_byRewardType == 5 || info.m_byRewardType == 6)
                {
                    continue;
                }
                nPostUID = info.m_nPostUID;
                break;
            }

            if(nPostUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.ePostListReceipt_REQ);
            evtSend.Write().Put(nPostUID);
            PushSendEvt(evtSend);
        }
        public void PostListReceiptAll_REQ()
        {
            // No payload, and the reply does not change the inbox.
            JEvent evtSend = new JEvent(EEventID.ePostListReceiptAll_REQ);

            PushSendEvt(evtSend);
        }
        public void HomeNewCheck_REQ()
        {
            // No payload; the flags in the reply are read and dropped.
            JEvent evtSend = new JEvent(EEventID.eHomeNewCheck_REQ);
            PushSendEvt(evtSend);
        }
        public void PostCouponPay_REQ()
        {
            long nPostUID = -1;
            // Takes the first post with reward type 5 or 6, the types PostListReceipt_REQ leaves
            // alone.
            foreach (JPostList info in m_listPostList)
            {
                if (info.m_byRewardType == 5 || info.m_byRewardType == 6)
                {
                    nPostUID = info.m_nPostUID;
                    break;
                }
            }

            if (nPostUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.ePostCouponPay_REQ);
            evtSend.Write().Put(nPostUID);
            PushSendEvt(evtSend);
        }
        // Name
        public void AccountNickCreate_REQ(string strNick)
        {
            // Not issued by Update; the reply opens the Home scene.
            JEvent evtSend = new JEvent(EEventID.eAccountNickCreate_REQ);
            evtSend.Write().Put(strNick);
            PushSendEvt(evtSend);
        }

        // Shop
        public void ShopCostumeBuy_REQ(string strProductID)
        {
            // Not issued by Update; the reply refreshes the costume page.
            JEvent evtSend = new JEvent(EEventID.eShopCostumeBuy_REQ);
            evtSend.Write().Put(strProductID);
            PushSendEvt(evtSend);
        }

        // Costume
        public void CostumeChange_REQ(long nUnitUID, short sCostumeID)
        {
            // Not issued by Update; -1 as the costume ID removes the unit's costume in the reply
            // handler.
            JEvent evtSend = new JEvent(EEventID.eCostumeChange_REQ);
            evtSend.Write().Put(nUnitUID).Put(sCostumeID);
            PushSendEvt(evtSend);
        }

        // DimList
        public void DIMList_REQ()
        {
            JEvent evtSend = new JEvent(EEventID.eDIMList_REQ);
            // Write is called with nothing put, so the request has an empty payload.
            evtSend.Write();

            PushSendEvt(evtSend);
        }
        // DimStart
        public void DIMStart_REQ()
        {
            // Skips when no dungeons are known or the robot holds 97 or more units or items. The
            // chosen dungeon is saved for DIMFinish_REQ.
            if (m_listDim.Count <= 0)
            {
                waiting = false;
                return;
            }
            int rnd = UnityEngine.Random.Range(0, m_listDim.Count);
            short sDunID = m_listDim[rnd];
            byte byCompassType = 0;
            int nBestPower = -1;
            if (m_jAccountInfo.m_dictUnit.Count >= 97 || m_jAccountInfo.m_dictItem.Count >= 97)
            {
                waiting = false;
                return;
            }
            m_sDunID = sDunID;
            JEvent evtSend = new JEvent(EEventID.eDIMStart_REQ);
            evtSend.Write().Put(sDunID).Put(byCompassType).Put(nBestPower);

            PushSendEvt(evtSend);
        }
        // DimFinish
        public void DIMFinish_REQ()
        {
            // Always reports a win in the dungeon DIMStart_REQ saved; m_sDunID is 0 if no start
            // was ever sent.
            short sDunID = m_sDunID;
            bool bWin = true;
            byte byStratagem = 0;
            string strXigncodeCookie = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.eDIMFinish_REQ);
            evtSend.Write().Put(sDunID).Put(bWin).Put(byStratagem).Put(strXigncodeCookie);

            PushSendEvt(evtSend);
        }
        public void GuildCreate_REQ()
        {
            // Skips when the robot is already in a guild, then proceeds on one draw in seven, when
            // Random.Range(0, 7) returns 0.
            if(m_jMyGuildInfo.m_nGuildUID > 0)
            {
                waiting = false;
                return;
            }
            int index = UnityEngine.Random.Range(0, 7);
            if(index != 0)
            {
                waiting = false;
                return;
            }


            // The name is G plus the four-digit index, so robot 12 creates G0012.
            string strGuildName = "G";
            strGuildName += idRobot.ToString("0000");
            string strIntro = "so cool~";
            

            JEvent evtSend = new JEvent(EEventID.eGuildCreate_REQ);

            evtSend.Write().Put(strGuildName).Put(strIntro);
            PushSendEvt(evtSend);
        }
        public void GuildList_REQ()
        {
            // No payload; the reply refreshes all guild state.
            JEvent evtSend = new JEvent(EEventID.eGuildList_REQ);

            PushSendEvt(evtSend);
        }
        public void GuildJoinReq_REQ()
        {
            int nGuildUID = -1;
            // Skips when ten applications are pending or the robot is already in a guild.
            if(m_listGuildReqInfo.Count >= 10 || m_jMyGuildInfo.m_nGuildUID > 0)
            {
                waiting = false;
                return;
            }
            // Draws a random recommended guild and drops it if the robot has already applied
            // there; no second draw is made.
            int index = UnityEngine.Random.Range(0, m_listGuildRecommendInfo.Count);
            int counter = 0;
            foreach(JGuildListInfo info in m_listGuildRecommendInfo)
            {
                if(counter == index)
                {
                    nGuildUID = info.m_nGuildUID;
                    foreach(JGuildListInfo info2 in m_listGuildReqInfo)
                    {
                        if(nGuildUID == info2.m_nGuildUID)
                        {
                            nGuildUID = -1;
                            break;
                        }
                    }
                    break;
                }
                counter++;
            }
            if(nGuildUID == -1)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eGuildJoinReq_REQ);

            evtSend.Write().Put(nGuildUID);
            PushSendEvt(evtSend);
        }
        public void GuildJoinReqCancel_REQ()
        {
            int nGuildUID = -1;
            // Picks a random guild the robot has applied to; with none the request is skipped.
            int index = UnityEngine.Random.Range(0, m_listGuildReqInfo.Count);
            int counter = 0;
            foreach(JGuildListInfo info in m_listGuildReqInfo)
            {
                if(counter == index)
                {
                    nGuildUID = info.m_nGuildUID;
                    break;
                }
                counter++;
            }

            if(nGuildUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eGuildJoinReqCancel_REQ);

            evtSend.Write().Put(nGuildUID);
            PushSendEvt(evtSend);
        }
        public void OnGuildReqAccept_REQ()
        {
            int nAccountUID = -1;
            // Needs at least one applicant and fewer than thirty members in the robot's guild.
            if(m_listMyGuildReqUserListInfo.Count <= 0 || m_jMyGuildInfo.m_listGuildUserList.Count >= 30)
            {
                waiting = false;
                return;
            }
            // The applicant to accept is drawn at random.
            int index = UnityEngine.Random.Range(0, m_listMyGuildReqUserListInfo.Count);
            int counter = 0;
            foreach(JGuildUserListInfo info in m_listMyGuildReqUserListInfo)
            {
                if (counter == index)
                {
                    nAccountUID = info.m_nAccountUID;
                    break;
                }
                counter++;
            }

            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eGuildReqAccept_REQ);

            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }
        public void GuildReqReject_REQ()
        {
            int nAccountUID = -1;
            // Rejects a random applicant; with none the request is skipped.
            if(m_listMyGuildReqUserListInfo.Count <= 0)
            {
                waiting = false;
                return;
            }
            int index = UnityEngine.Random.Range(0, m_listMyGuildReqUserListInfo.Count);
            int counter = 0;
            foreach(JGuildUserListInfo info in m_listMyGuildReqUserListInfo)
            {
                if (counter == index)
                {
                    nAccountUID = info.m_nAccountUID;
                    break;
                }
                counter++;
            }

            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eGuildReqReject_REQ);

            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }
        public void OnGuildUserKick_REQ()
        {
            int nAccountUID = -1;
            // Skips with no guild, or while m_bGenerate is set.
            if(m_jMyGuildInfo.m_nGuildUID == -1 || m_bGenerate)
            {
                waiting = false;
                return;
            }
            bool bIsMaster = false;
            byte byMyGrade = 2;
            // The robot must hold grade 0 or 1 in its own guild before it may kick anyone.
            foreach(JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if(m_nAccountUID == info.m_nAccountUID && info.m_byUserGrade <= 1)
                {
                    bIsMaster = true;
                    byMyGrade = info.m_byUserGrade;
                    break;
                }
            }
            if (bIsMaster)
            {
                // One random member is drawn and kicked only if it is not the robot and has a
                // higher grade number. A grade 1 robot drawing a grade 2 member sends the kick;
                // drawing a grade 0 member skips.
                int index = UnityEngine.Random.Range(0, m_jMyGuildInfo.m_listGuildUserList.Count);
                int counter = 0;
                foreach (JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
                {
                    if(counter == index && m_nAccountUID != info.m_nAccountUID && byMyGrade < info.m_byUserGrade)
                    {
                        nAccountUID = info.m_nAccountUID;
                        break;
                    }
                    counter++;
                }
            }
            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eGuildUserKick_REQ);

            evtSend.Write().Put(nAccountUID);
            PushSendEvt(evtSend);
        }
        public void GuildInfo_REQ()
        {
            int nGuildUID = -1;
            // Picks a random recommended guild to inspect; an empty list skips the request.
            int index = UnityEngine.Random.Range(0, m_listGuildRecommendInfo.Count);
            int counter = 0;
            foreach(JGuildListInfo info in m_listGuildRecommendInfo)
            {
                if(counter == index)
                {
                    nGuildUID = info.m_nGuildUID;
                    break;
                }
                counter++;
            }
            if(nGuildUID == -1)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eGuildInfo_REQ);

            evtSend.Write().Put(nGuildUID);
            PushSendEvt(evtSend);
        }
        public void GuildIntroChange_REQ()
        {
            // Skips with no guild, or when the robot's own entry is not master; a robot missing
            // from the member list is not stopped.
            if(m_jMyGuildInfo.m_nGuildUID == -1)
            {
                waiting = false;
                return;
            }
            foreach(JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if(m_nAccountUID == info.m_nAccountUID)
                {
                    if (info.m_byUserGrade == (byte)JDataDefine.GuildUserListDefine.EGrade.eMASTER) { }
                    else
                    {
                        waiting = false;
                        return;
                    }
                }
            }
            string[] strIntroBuff = new string[5]
            {
                "so cool~", "welcom", "no no no", "hi~", "Zero"
            };
            // One of the five fixed intros, chosen at random.
            int index = UnityEngine.Random.Range(0, strIntroBuff.Length);
            string strIntro = strIntroBuff[index];

            JEvent evtSend = new JEvent(EEventID.eGuildIntroChange_REQ);

            evtSend.Write().Put(strIntro);
            PushSendEvt(evtSend);
        }
        public void GuildSearch_REQ()
        {
            // Always searches for the same name.
            string strGuildName = "Guild";
            JEvent evtSend = new JEvent(EEventID.eGuildSearch_REQ);

            evtSend.Write().Put(strGuildName);
            PushSendEvt(evtSend);
        }
        public void GuildUserGradeChange_REQ()
        {
            int nAccountUID = -1;
            byte byGrade = 2;
            // Only a master changes grades.
            if(m_jMyGuildInfo.m_nGuildUID == -1)
            {
                waiting = false;
                return;
            }
            bool bIsMaster = false;
            foreach(JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if(m_nAccountUID == info.m_nAccountUID && info.m_byUserGrade == (byte)JDataDefine.GuildUserListDefine.EGrade.eMASTER)
                {
                    bIsMaster = true;
                    break;
                }
            }
            if (bIsMaster)
            {
                // A random other member is toggled: grade 2 becomes 1, and any other grade becomes
                // 2. Drawing the robot itself skips the request.
                int index = UnityEngine.Random.Range(0, m_jMyGuildInfo.m_listGuildUserList.Count);
                int counter = 0;
                foreach (JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
                {
                    if (counter == index && m_nAccountUID != info.m_nAccountUID)
                    {
                        nAccountUID = info.m_nAccountUID;
                        byGrade = (info.m_byUserGrade.Equals((byte)2)) ? (byte)1 : (byte)2;
                        break;
                    }
                    counter++;
                }
            }
            if(nAccountUID == -1)
            {
                waiting = false;
                return;
            }
            JEvent evtSend = new JEvent(EEventID.eGuildUserGradeChange_REQ);

            evtSend.Write().Put(nAccountUID).Put(byGrade);
            PushSendEvt(evtSend);
        }
        public void GuildAllMessage_REQ()
        {
            // Skips with no guild, or when the robot's grade is above 1.
            if(m_jMyGuildInfo.m_nGuildUID == -1)
            {
                waiting = false;
                return;
            }
            foreach(JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if(m_nAccountUID == info.m_nAccountUID && info.m_byUserGrade > 1)
                {
                    waiting = false;
                    return;
                }
            }
            string[] strMessageBuff = new string[3]
            {
                "Guild Notice!", "Guild Message!!", "Guild View!!!"
            };
            // One of the three fixed messages, chosen at random.
            int index = UnityEngine.Random.Range(0, strMessageBuff.Length);
            string strMessage = strMessageBuff[index];

            JEvent evtSend = new JEvent(EEventID.eGuildAllMessage_REQ);
            evtSend.Write().Put(strMessage);
            PushSendEvt(evtSend);
        }
        public void GuildWithdrawal_REQ()
        {
            // Skips with no guild or while m_bGenerate is set, and a master never withdraws.
            if(m_jMyGuildInfo.m_nGuildUID == -1 || m_bGenerate)
            {
                waiting = false;
                return;
            }

            foreach(JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if(m_nAccountUID == info.m_nAccountUID && info.m_byUserGrade == (byte)JDataDefine.GuildUserListDefine.EGrade.eMASTER)
                {
                    waiting = false;
                    return;
                }
            }

            JEvent evtSend = new JEvent(EEventID.eGuildWithdrawal_REQ);
            PushSendEvt(evtSend);
        }
        public void GuildBreakup_REQ()
        {
            // Same guards as withdrawal, but only a master may break up the guild.
            if(m_jMyGuildInfo.m_nGuildUID == -1 || m_bGenerate)
            {
                waiting = false;
                return;
            }

            foreach(JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if(m_nAccountUID == info.m_nAccountUID)
                {
                    if (info.m_byUserGrade == (byte)JDataDefine.GuildUserListDefine.EGrade.eMASTER) { }
                    else
                    {
                        waiting = false;
                        return;
                    }
                    
                }
            }

            JEvent evtSend = new JEvent(EEventID.eGuildBreakup_REQ);
            PushSendEvt(evtSend);
        }
        public void RobotGuildRecommend_REQ()
        {
            int guild = -1;
            // Master only. The robot's own guild UID is sent.
            if (m_jMyGuildInfo.m_nGuildUID == -1)
            {
                waiting = false;
                return;
            }
            foreach (JGuildUserListInfo info in m_jMyGuildInfo.m_listGuildUserList)
            {
                if (m_nAccountUID == info.m_nAccountUID)
                {
                    if (info.m_byUserGrade == (byte)JDataDefine.GuildUserListDefine.EGrade.eMASTER) { }
                    else
                    {
                        waiting = false;
                        return;
                    }
                }

            }
            guild = m_jMyGuildInfo.m_nGuildUID;
            JEvent evtSend = new JEvent(EEventID.eRobotGuildRecommend_REQ);
            evtSend.Write().Put(guild);
            PushSendEvt(evtSend);
        }
        public void ColleagueList_REQ(bool bAdventure)
        {
            // Not issued by Update; the reply fills the shared colleague list.
            JEvent evtSend = new JEvent(EEventID.eColleagueList_REQ);
            evtSend.Write().Put(bAdventure);
            PushSendEvt(evtSend);
        }
        public void GuildRaidGetList_REQ()
        {
            // Needs a guild; the reply refreshes m_bGenerate and the play count.
            if(m_jMyGuildInfo.m_nGuildUID == -1)
            {
                waiting = false;
                return;
            }

            JEvent evtSend = new JEvent(EEventID.eGuildRaidGetList_REQ);
            PushSendEvt(evtSend);
        }
        public void GuildRaidStart_REQ()
        {
            // Needs m_bGenerate set by the raid list reply and fewer than three plays; the member
            // list sent is always empty.
            if(m_bGenerate == false || m_byPlayCount >= 3)
            {
                waiting = false;
                return;
            }
            List<int> listMemberAccountUID = new List<int>();

            JEvent evtSend = new JEvent(EEventID.eGuildRaidStart_REQ);
            evtSend.Write().Put(listMemberAccountUID);
            PushSendEvt(evtSend);
        }
        public void GuildRaidFinish_REQ()
        {
            // Random.Range(0, 100000) gives 0 to 99999, which is sent as a float together with the
            // cookie.
            int temp = UnityEngine.Random.Range(0, 100000);
            float lasted = temp;
            string xigCode = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            JEvent evtSend = new JEvent(EEventID.eGuildRaidFinish_REQ);
            evtSend.Write().Put(lasted).Put(xigCode);
            PushSendEvt(evtSend);
        }
        public void GuildRaidRankGetAll_REQ()
        {
            // Not issued by Update; the reply is read and dropped.
            JEvent evtSend = new JEvent(EEventID.eGuildRaidRankGetAll_REQ);
            PushSendEvt(evtSend);
        }
        public void GuildRaidLastRankGetAll_REQ()
        {
            // Not issued by Update; the reply goes to the raid page.
            JEvent evtSend = new JEvent(EEventID.eGuildRaidLastRankGetAll_REQ);
            PushSendEvt(evtSend);
        }
        public void GuildRaidUserRankGetAll_REQ()
        {
            // Not issued by Update; the reply goes to the raid page.
            JEvent evtSend = new JEvent(EEventID.eGuildRaidUserRankGetAll_REQ);
            PushSendEvt(evtSend);
        }

        // Speaker
        public void SpeakerItemBuy_REQ(string strProductID)
        {
            // Not issued by Update; the reply writes to the shared Info account.
            JEvent evtSend = new JEvent(EEventID.eSpeakerItemBuy_REQ);
            evtSend.Write().Put(strProductID);
            PushSendEvt(evtSend);
        }

        public void SpeakerItemUse_REQ(string strMessage)
        {
            // Not issued by Update; the reply refreshes the large chat box when it is open.
            JEvent evtSend = new JEvent(EEventID.eSpeakerItemUse_REQ);
            evtSend.Write().Put(strMessage);
            PushSendEvt(evtSend);
        }

        // Weldato
        public void WeldatoAccountCreate_REQ(string strMail, string strPass)
        {
            // Not issued by Update; its reply logs in through the shared client object.
            JEvent evtSend = new JEvent(EEventID.eWeldatoAccountCreate_REQ);
            evtSend.Write().Put(strMail).Put(strPass);
            PushSendEvt(evtSend);
        }

        public void WeldatoPasswordFind_REQ(string strMail)
        {
            // Not issued by Update; the reply resets the password popup.
            JEvent evtSend = new JEvent(EEventID.eWeldatoPasswordFind_REQ);
            evtSend.Write().Put(strMail);
            PushSendEvt(evtSend);
        }
        // Tutorial
        public void TutoUpdate_REQ(int nTutoHistory)
        {
            // Not issued by Update, and its reply has no payload.
            JEvent evtSend = new JEvent(EEventID.eTutoUpdate_REQ);
            evtSend.Write().Put(nTutoHistory);
            PushSendEvt(evtSend);
        }
        ////////////////////////////////////////////////////////////////////////////////////
        ///////////////////////////for robot///////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////////
        public enum BH
        {
            /// <summary>
            /// States of the robot's behavior machine. A member can run only if restTime has an
            /// entry for it, and Max serves as the "no fixed successor" marker in
            /// JBehaviorProperty.
            /// </summary>
            Login,
            PVEStart,
            PVEFinish,
            BuyCompass,
            GetBossList,
            BossStart,
            BossFinish,
            GetBossList2,
            GenBoss,
            GetBossList3,
            BossRank,
            GetBossList4,
            BossRewardReceipt,
            BossRenew,

            GetDimList,
            DimStart,
            DimFinish,

            PVPCheckLastPoint,
            PVPReady,
            PVPStart,
            PVPFinish, //20

            BuyUnit,
            BuyUnitTen,
            BuyItem,
            BuyItemTen,
            GoldByCubic,

            SellUnit,
            SellItem,

            FriendList,
            FriendRecommendList,
            FriendReqToMeList,
            FriendReqByMeList,
            FriendReq,
            FriendAccept,
            FriendList2,
            FriendPointSend,
            FriendPointSendAll,

            GetPostList,
            PostReceipt,
            PostReceiptAll,
            PostCouponPay,

            UnitDequeInsert,
            UnitDequeDelete,

            ItemEquipInsert,
            ItemEquipDelete,

            UnitUpgrade,
            ItemUpgrade,
            UnitOverLimit,
            ItemOverLimit,
            UnitEvolution,
            ItemEvolution,

            UnitLevelUp,
            DynamicUpdate,
            FastBattle,
            Visit,
            HomeNewCheck,

            GuildCreate,
            GuildList,
            GuildJoinReq,
            GuildList2,
            GuildJoinReqCancel,
            GuildList3,
            GuildReqAccept,
            GuildList4,
            GuildReqReject,
            GuildList5,
            GuildInfo,
            GuildList6,
            GuildIntroChange,
            GuildList7,
            GuildSearch,
            GuildList8,
            GuildUserGradeChange,
            GuildList9,
            GuildAllMessage,
            GuildList10,
            GuildWithdrawal,
            GuildList11,
            GuildBreakup,

            GuildList12,
            GuildRecommend,

            GuildList13,
            GuildRaidGetList,
            GuildRaidStart,
            GuildRaidFinish,

            Max
        }
        /// <summary>
        /// Per behavior, holds the random wait range applied before that behavior runs and an
        /// optional fixed successor. Without a successor, the next behavior is drawn from
        /// listEnable, so chained steps such as PVEStart then PVEFinish always run in order, while
        /// the chain heads are drawn at random.
        /// </summary>
        public struct JBehaviorProperty
        {
            float minWait;
            float maxWait;
            BH nextEnabled;
            
            public JBehaviorProperty(float min, float max)
            {
                minWait = min;
                maxWait = max;
                nextEnabled = BH.Max;
            }
            public JBehaviorProperty(float min, float max, BH next)
            {
                minWait = min;
                maxWait = max;
                nextEnabled = next;
            }
            /// <summary>
            /// The float Random.Range includes both ends, so a range of (10, 40) gives a moment 10
            /// to 40 seconds from now.
            /// </summary>
            public float GetTimeToWait()
            {
                return Time.time + UnityEngine.Random.Range(minWait, maxWait);
            }
            public BH GetNextBehavior()
            {
                // Draws from the static listEnable shared by all robots; an empty list leaves no
                // valid index.
                if(nextEnabled == BH.Max)
                {
                    return listEnable[UnityEngine.Random.Range(0, listEnable.Count)];
                }
                else
                {
                    return nextEnabled;
                }
            }
            /// <summary>
            /// Used after a skipped request to restart from a random chain head, ignoring any fixed
            /// successor.
            /// </summary>
            static public BH GlobalNextBehavior()
            {
                return listEnable[UnityEngine.Random.Range(0, listEnable.Count)];
            }
        }
        /// <summary>
        /// Counts logins across all robots; OnAccountLogin_ACK adds one per login.
        /// </summary>
        public static int numLoginned = 0;
        public static int numBattle = 0;
        public static int numRecv = 0;
        public static bool invalideRecvTime = true;
        /// <summary>
        /// Upper bound, in seconds, of the random delay before a robot's first behavior, so robots
        /// log in spread over up to ten minutes.
        /// </summary>
        public static float timeToAllLogin = 600f; 
        public static float accRecvTime = 0f;
        /// <summary>
        /// Shared by all robots and filled once by build_ai. Update looks up both the behavior just
        /// run and its successor, so every reachable successor must be a key here.
        /// </summary>
        static Dictionary<BH, JBehaviorProperty> restTime = new Dictionary<BH, JBehaviorProperty>();
        /// <summary>
        /// Chain heads that GetNextBehavior draws from when no successor is fixed; each one must
        /// also be a restTime key.
        /// </summary>
        static List<BH> listEnable = new List<BH>();
        /// <summary>
        /// Fills restTime and listEnable with Add, so a second call throws on the duplicate Login
        /// key. In injection mode only Login is registered and listEnable stays empty.
        /// </summary>
        private static void build_ai() // num max 85
        {
            restTime.Add(BH.Login, new JBehaviorProperty(10, 20));
            if (!RobotMgr.modeInjection)
            {
                // The wait Update applies comes from the next behavior's own entry, so PVEFinish's
                // 90 to 120 seconds is the gap between sending PVEStart and sending PVEFinish. The
                // boss, DIM, PVP and raid chains end in the same way.
                restTime.Add(BH.PVEStart, new JBehaviorProperty(10, 40, BH.PVEFinish));
                restTime.Add(BH.PVEFinish, new JBehaviorProperty(90, 120));
                restTime.Add(BH.BuyCompass, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GetBossList, new JBehaviorProperty(10, 40, BH.BossStart));
                restTime.Add(BH.BossStart, new JBehaviorProperty(10, 40, BH.BossFinish));
                restTime.Add(BH.BossFinish, new JBehaviorProperty(90, 120));

                restTime.Add(BH.GetBossList2, new JBehaviorProperty(10, 40, BH.GenBoss));
                restTime.Add(BH.GenBoss, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GetBossList3, new JBehaviorProperty(10, 40, BH.BossRank));
                restTime.Add(BH.BossRank, new JBehaviorProperty(10, 40));
                
                restTime.Add(BH.GetBossList4, new JBehaviorProperty(10, 40, BH.BossRewardReceipt));
                restTime.Add(BH.BossRewardReceipt, new JBehaviorProperty(10, 40));

                restTime.Add(BH.BossRenew, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GetDimList, new JBehaviorProperty(10, 40, BH.DimStart));
                restTime.Add(BH.DimStart, new JBehaviorProperty(10, 40, BH.DimFinish));
                restTime.Add(BH.DimFinish, new JBehaviorProperty(90, 120));

                // Its 1 to 10 second range is the delay before PVPCheckLastPoint runs when it is
                // drawn as the next behavior.
                restTime.Add(BH.PVPCheckLastPoint, new JBehaviorProperty(1, 10, BH.PVPReady));
                restTime.Add(BH.PVPReady, new JBehaviorProperty(10, 40, BH.PVPStart));
                restTime.Add(BH.PVPStart, new JBehaviorProperty(10, 40, BH.PVPFinish));
                restTime.Add(BH.PVPFinish, new JBehaviorProperty(90, 120));

                restTime.Add(BH.BuyUnit, new JBehaviorProperty(10, 40));
                restTime.Add(BH.BuyUnitTen, new JBehaviorProperty(10, 40));
                restTime.Add(BH.BuyItem, new JBehaviorProperty(10, 40));
                restTime.Add(BH.BuyItemTen, new JBehaviorProperty(10, 40));
                restTime.Add(BH.GoldByCubic, new JBehaviorProperty(10, 40));

                restTime.Add(BH.SellUnit, new JBehaviorProperty(10, 40));
                restTime.Add(BH.SellItem, new JBehaviorProperty(10, 40));

                restTime.Add(BH.FriendList, new JBehaviorProperty(10, 40, BH.FriendRecommendList));
                restTime.Add(BH.FriendRecommendList, new JBehaviorProperty(10, 40, BH.FriendReqToMeList));
                restTime.Add(BH.FriendReqToMeList, new JBehaviorProperty(10, 40, BH.FriendReqByMeList));
                restTime.Add(BH.FriendReqByMeList, new JBehaviorProperty(10, 40, BH.FriendReq));
                // FriendReq ends the friend chain; Update additionally skips it once ten requests
                // are pending.
                restTime.Add(BH.FriendReq, new JBehaviorProperty(10, 40));
                restTime.Add(BH.FriendAccept, new JBehaviorProperty(10, 40));
                restTime.Add(BH.FriendList2, new JBehaviorProperty(10, 40, BH.FriendPointSend));
                restTime.Add(BH.FriendPointSend, new JBehaviorProperty(10, 40));
                restTime.Add(BH.FriendPointSendAll, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GetPostList, new JBehaviorProperty(10, 40, BH.PostReceipt));
                restTime.Add(BH.PostReceipt, new JBehaviorProperty(10, 40));
                restTime.Add(BH.PostReceiptAll, new JBehaviorProperty(10, 40));
                restTime.Add(BH.PostCouponPay, new JBehaviorProperty(10, 40));

                restTime.Add(BH.UnitDequeInsert, new JBehaviorProperty(10, 40));
                restTime.Add(BH.UnitDequeDelete, new JBehaviorProperty(10, 40));

                restTime.Add(BH.ItemEquipInsert, new JBehaviorProperty(10, 40));
                restTime.Add(BH.ItemEquipDelete, new JBehaviorProperty(10, 40));

                restTime.Add(BH.UnitUpgrade, new JBehaviorProperty(10, 40));
                restTime.Add(BH.ItemUpgrade, new JBehaviorProperty(10, 40));
                restTime.Add(BH.UnitOverLimit, new JBehaviorProperty(10, 40));
                restTime.Add(BH.ItemOverLimit, new JBehaviorProperty(10, 40));
                restTime.Add(BH.UnitEvolution, new JBehaviorProperty(10, 40));
                restTime.Add(BH.ItemEvolution, new JBehaviorProperty(10, 40));

                restTime.Add(BH.UnitLevelUp, new JBehaviorProperty(10, 40));
                restTime.Add(BH.DynamicUpdate, new JBehaviorProperty(10, 40));
                restTime.Add(BH.FastBattle, new JBehaviorProperty(10, 40));
                restTime.Add(BH.Visit, new JBehaviorProperty(10, 40));
                restTime.Add(BH.HomeNewCheck, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildCreate, new JBehaviorProperty(10, 40));
                restTime.Add(BH.GuildList, new JBehaviorProperty(10, 40, BH.GuildJoinReq));
                restTime.Add(BH.GuildJoinReq, new JBehaviorProperty(10, 40));
                restTime.Add(BH.GuildList2, new JBehaviorProperty(10, 40, BH.GuildJoinReqCancel));
                restTime.Add(BH.GuildJoinReqCancel, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList3, new JBehaviorProperty(10, 40, BH.GuildReqAccept));
                restTime.Add(BH.GuildReqAccept, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList4, new JBehaviorProperty(10, 40, BH.GuildReqReject));
                restTime.Add(BH.GuildReqReject, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList5, new JBehaviorProperty(10, 40, BH.GuildInfo));
                restTime.Add(BH.GuildInfo, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList6, new JBehaviorProperty(10, 40, BH.GuildIntroChange));
                restTime.Add(BH.GuildIntroChange, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList7, new JBehaviorProperty(10, 40, BH.GuildSearch));
                restTime.Add(BH.GuildSearch, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList8, new JBehaviorProperty(10, 40, BH.GuildUserGradeChange));
                restTime.Add(BH.GuildUserGradeChange, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList9, new JBehaviorProperty(10, 40, BH.GuildAllMessage));
                restTime.Add(BH.GuildAllMessage, new JBehaviorProperty(10, 40));


                restTime.Add(BH.GuildList10, new JBehaviorProperty(10, 40, BH.GuildWithdrawal));
                restTime.Add(BH.GuildWithdrawal, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList11, new JBehaviorProperty(10, 40, BH.GuildBreakup));
                restTime.Add(BH.GuildBreakup, new JBehaviorProperty(10, 40));

                restTime.Add(BH.GuildList12, new JBehaviorProperty(10, 40, BH.GuildRecommend));
                restTime.Add(BH.GuildRecommend, new JBehaviorProperty(10, 40));

                // raid
                restTime.Add(BH.GuildList13, new JBehaviorProperty(10, 40, BH.GuildRaidGetList));
                restTime.Add(BH.GuildRaidGetList, new JBehaviorProperty(10, 40, BH.GuildRaidStart));
                restTime.Add(BH.GuildRaidStart, new JBehaviorProperty(10, 40, BH.GuildRaidFinish));
                restTime.Add(BH.GuildRaidFinish, new JBehaviorProperty(90, 120));

                // Chain steps such as PVEFinish, BossStart, FriendReq and PostReceipt are absent
                // here, so they run only after their chain head.
                listEnable.Add(BH.PVEStart);
                listEnable.Add(BH.BuyCompass);

                listEnable.Add(BH.GetBossList);
                listEnable.Add(BH.GetBossList2);
                listEnable.Add(BH.GetBossList3);
                listEnable.Add(BH.GetBossList4);
                listEnable.Add(BH.BossRenew);

                listEnable.Add(BH.GetDimList);

                listEnable.Add(BH.PVPCheckLastPoint);

                listEnable.Add(BH.BuyUnit);
                listEnable.Add(BH.BuyUnitTen);
                listEnable.Add(BH.BuyItem);
                listEnable.Add(BH.BuyItemTen);
                listEnable.Add(BH.GoldByCubic);

                listEnable.Add(BH.SellUnit);
                listEnable.Add(BH.SellItem);

                listEnable.Add(BH.FriendList);
                listEnable.Add(BH.FriendAccept);
                listEnable.Add(BH.FriendList2);
                listEnable.Add(BH.FriendPointSend);
                listEnable.Add(BH.FriendPointSendAll);

                listEnable.Add(BH.GetPostList);
                listEnable.Add(BH.PostReceiptAll);
                listEnable.Add(BH.PostCouponPay);

                listEnable.Add(BH.UnitDequeInsert);
                listEnable.Add(BH.UnitDequeDelete);

                listEnable.Add(BH.ItemEquipInsert);
                listEnable.Add(BH.ItemEquipDelete);

                listEnable.Add(BH.UnitUpgrade);
                listEnable.Add(BH.ItemUpgrade);
                listEnable.Add(BH.UnitOverLimit);
                listEnable.Add(BH.ItemOverLimit);

                listEnable.Add(BH.UnitLevelUp);
                listEnable.Add(BH.DynamicUpdate);
                listEnable.Add(BH.FastBattle);
                listEnable.Add(BH.Visit);
                listEnable.Add(BH.HomeNewCheck);
                listEnable.Add(BH.UnitEvolution);
                listEnable.Add(BH.ItemEvolution);

                listEnable.Add(BH.GuildCreate);
                listEnable.Add(BH.GuildList);
                listEnable.Add(BH.GuildList2);
                listEnable.Add(BH.GuildList3);
                listEnable.Add(BH.GuildList4);
                listEnable.Add(BH.GuildList5);
                listEnable.Add(BH.GuildList6);
                listEnable.Add(BH.GuildList7);
                listEnable.Add(BH.GuildList8);
                listEnable.Add(BH.GuildList9);
                listEnable.Add(BH.GuildList10);
                listEnable.Add(BH.GuildList11);
                listEnable.Add(BH.GuildList12);
                listEnable.Add(BH.GuildList13);
            }

        }
        /// <summary>
        /// Must run before the first robot is built, because that constructor freezes m_strIP and
        /// m_nPort into the shared endpoint. It must also run only once, because build_ai adds to
        /// the static tables.
        /// </summary>
        public static void InitGlobal(string ip, int port, float gapConnectTime)
        {
            m_strIP = ip;
            m_nPort = port;
            build_ai();
        }
        public void Update()
        {
            // Disabled robots stop here, including any robot disabled below for a missing table
            // entry.
            if(idRobot < 0)
            {
                return;
            }
            // First call only: schedules this robot's first behavior, the login, at a random point
            // 1 to timeToAllLogin seconds from now.
            if(timeToWait < 0)
            {
                timeToWait = Time.time + UnityEngine.Random.Range(1f, timeToAllLogin);
            }
            // Handles at most one queued reply per call, before the waiting check, so a reply can
            // clear waiting and let this same call go on.
            Dispatch();
            if (waiting)
            {
                return;
            }
            if (Time.time < timeToWait)
            {
                return;
            }
            // nextBehavior is advanced before any check, so a step that is excepted or skipped
            // still moves the machine on.
            BH curStat = nextBehavior;
            nextBehavior = restTime[curStat].GetNextBehavior();

            bool bExcept = false;
            switch(curStat)
            {
                case BH.BuyUnitTen:
                case BH.BuyItemTen:
                    // A ten-pull needs room for eleven more entries under both the unit and the
                    // item limit. With a unit limit of 80, 68 units pass (68 + 11 = 79) and 69 do
                    // not (69 + 11 = 80).
                    if (m_jAccountInfo.m_byUnitLimitCount <= (m_jAccountInfo.m_dictUnit.Count + 11) ||
                        m_jAccountInfo.m_byItemLimitCount <= (m_jAccountInfo.m_dictItem.Count + 11))
                    {
                        Debug.Log("Unit or Item ten Max " + curStat.ToString() + " + " + m_jAccountInfo.m_dictUnit.Count + "|" + m_jAccountInfo.m_dictItem.Count);
                        bExcept = true;
                    }
                    break;
                case BH.BuyUnit:
                case BH.BuyItem:
                case BH.PVEStart:
                    // Single buys and PVE start need at least one free slot in both units and
                    // items.
                    if (m_jAccountInfo.m_byUnitLimitCount <= m_jAccountInfo.m_dictUnit.Count ||
                        m_jAccountInfo.m_byItemLimitCount <= m_jAccountInfo.m_dictItem.Count)
                    {
                        Debug.Log("Unit or Item Max " + curStat.ToString() + " + " + m_jAccountInfo.m_dictUnit.Count + "|" + m_jAccountInfo.m_dictItem.Count);
                        bExcept = true;
                    }
                    break;
                case BH.FriendReq:
                    // Friend requests stop here at ten pending, a tighter limit than the thirty
                    // checked inside FriendReq_REQ.
                    if (m_listReqByMeInfo.Count >= 10)
                    {
                        Debug.Log("Friend Req Max : " + m_listReqByMeInfo.Count);
                        bExcept = true;
                    }
                    break;
            }
            // An excepted step also passes over the behavior drawn after it: nextBehavior becomes
            // that behavior's own successor. timeToWait is not moved, so the next call proceeds at
            // once.
            if (bExcept)
            {
                nextBehavior = restTime[nextBehavior].GetNextBehavior();
                return;
            }

            JBehaviorProperty p;
            // The wait before the next behavior comes from that behavior's own entry, not from the
            // one just run. A behavior with no entry disables the robot.
            if (!restTime.TryGetValue(nextBehavior, out p))
            {
                Debug.LogError("Can not found " + nextBehavior.ToString() + " in dictionary");
                idRobot = -1;
                return;
            }
            timeToWait = p.GetTimeToWait();


            // Set before the request is built; each REQ method that decides not to send clears it
            // again.
            waiting = true;
            timeToReq = Time.time;
            Debug.Log(idRobot.ToString() + " : " + curStat.ToString() + "REQ");
            // curStat picks the request. Several behaviors share one request, such as the four
            // boss list steps and the thirteen guild list steps.
            switch (curStat)
            {
                case BH.Login:
                    AccountLogin_REQ();
                    break;
                case BH.PVEStart:
                    PVEStart_REQ();
                    break;
                case BH.PVEFinish:
                    PVEFinish_REQ();
                    break;
                case BH.BuyCompass:
                    CompassCharge_REQ();
                    break;
                case BH.GetBossList:
                case BH.GetBossList2:
                case BH.GetBossList3:
                case BH.GetBossList4:
                    BossGetList_REQ();
                    break;
                case BH.BossStart:
                    BossStart_REQ();
                    break;
                case BH.BossFinish:
                    BossDamageUpdate_REQ();
                    break;
                case BH.GenBoss:
                    BossSummon_REQ();
                    break;
                case BH.BossRank:
                    BossRank_REQ();
                    break;
                case BH.BossRewardReceipt:
                    BossGetReward_REQ();
                    break;
                case BH.BossRenew:
                    BossListRenew_REQ();
                    break;
                case BH.GetDimList:
                    DIMList_REQ();
                    break;
                case BH.DimStart:
                    DIMStart_REQ();
                    break;
                case BH.DimFinish:
                    DIMFinish_REQ();
                    break;
                case BH.PVPCheckLastPoint:
                    PVPCheckLastPoint_REQ();
                    break;
                case BH.PVPReady:
                    PVPReady_REQ();
                    break;
                case BH.PVPStart:
                    PVPStart_REQ();
                    break;
                case BH.PVPFinish:
                    PVPFinish_REQ();
                    break;
                case BH.BuyUnit:
                    UnitRandomBuy_REQ();
                    break;
                case BH.BuyUnitTen:
                    UnitRandomBuyTen_REQ();
                    break;
                case BH.BuyItem:
                    ItemRandomBuy_REQ();
                    break;
                case BH.BuyItemTen:
                    ItemRandomBuyTen_REQ();
                    break;
                case BH.GoldByCubic:
                    GoldCharge_REQ();
                    break;
                case BH.SellUnit:
                    UnitSell_REQ();
                    break;
                case BH.SellItem:
                    ItemSell_REQ();
                    break;
                case BH.FriendList:
                    FriendList_REQ();
                    break;
                case BH.FriendRecommendList:
                    FriendListRecommend_REQ();
                    break;
                case BH.FriendReqToMeList:
                    FriendListReqToMe_REQ();
                    break;
                case BH.FriendReqByMeList:
                    FriendListReqByMe_REQ();
                    break;
                case BH.FriendReq:
                    FriendReq_REQ();
                    break;
                case BH.FriendAccept:
                    FriendReqAccept_REQ();
                    break;
                case BH.FriendList2:
                    FriendList_REQ();
                    break;
                case BH.FriendPointSend:
                    FriendPointSend_REQ();
                    break;
                case BH.FriendPointSendAll:
                    FriendPointSendAll_REQ();
                    break;
                case BH.GetPostList:
                    PostList_REQ();
                    break;
                case BH.PostReceipt:
                    PostListReceipt_REQ();
                    break;
                case BH.PostReceiptAll:
                    PostListReceiptAll_REQ();
                    break;
                case BH.PostCouponPay:
                    PostCouponPay_REQ();
                    break;
                case BH.UnitDequeInsert:
                    UnitDequeInsert_REQ();
                    break;
                case BH.UnitDequeDelete:
                    UnitDequeDelete_REQ();
                    break;
                case BH.ItemEquipInsert:
                    ItemEquipInsert_REQ();
                    break;
                case BH.ItemEquipDelete:
                    ItemEquipDelete_REQ();
                    break;
                case BH.UnitUpgrade:
                    UnitUpgrade_REQ();
                    break;
                case BH.ItemUpgrade:
                    ItemUpgrade_REQ();
                    break;
                case BH.UnitOverLimit:
                    UnitOverLimit_REQ();
                    break;
                case BH.ItemOverLimit:
                    ItemOverLimit_REQ();
                    break;
                case BH.UnitEvolution:
                    UnitEvolution_REQ();
                    break;
                case BH.ItemEvolution:
                    ItemEvolution_REQ();
                    break;
                case BH.UnitLevelUp:
                    UnitGainExp_REQ();
                    break;
                case BH.DynamicUpdate:
                    DynamicDataUpdate_REQ();
                    break;
                case BH.FastBattle:
                    FastBattleCharge_REQ();
                    break;
                case BH.Visit:
                    Visit_REQ();
                    break;
                case BH.HomeNewCheck:
                    HomeNewCheck_REQ();
                    break;
                case BH.GuildCreate:
                    GuildCreate_REQ();
                    break;
                case BH.GuildList:
                case BH.GuildList2:
                case BH.GuildList3:
                case BH.GuildList4:
                case BH.GuildList5:
                case BH.GuildList6:
                case BH.GuildList7:
                case BH.GuildList8:
                case BH.GuildList9:
                case BH.GuildList10:
                case BH.GuildList11:
                case BH.GuildList12:
                case BH.GuildList13:
                    GuildList_REQ();
                    break;
                case BH.GuildJoinReq:
                    GuildJoinReq_REQ();
                    break;
                case BH.GuildJoinReqCancel:
                    GuildJoinReqCancel_REQ();
                    break;
                case BH.GuildReqAccept:
                    OnGuildReqAccept_REQ();
                    break;
                case BH.GuildReqReject:
                    GuildReqReject_REQ();
                    break;
                case BH.GuildInfo:
                    GuildInfo_REQ();
                    break;
                case BH.GuildIntroChange:
                    GuildIntroChange_REQ();
                    break;
                case BH.GuildSearch:
                    GuildSearch_REQ();
                    break;
                case BH.GuildUserGradeChange:
                    GuildUserGradeChange_REQ();
                    break;
                case BH.GuildAllMessage:
                    GuildAllMessage_REQ();
                    break;
                case BH.GuildWithdrawal:
                    GuildWithdrawal_REQ();
                    break;
                case BH.GuildBreakup:
                    GuildBreakup_REQ();
                    break;
                case BH.GuildRecommend:
                    RobotGuildRecommend_REQ();
                    break;

                case BH.GuildRaidGetList:
                    GuildRaidGetList_REQ();
                    break;
                case BH.GuildRaidStart:
                    GuildRaidStart_REQ();
                    break;
                case BH.GuildRaidFinish:
                    GuildRaidFinish_REQ();
                    break;

            }
            // A request that was not sent leaves waiting false. The robot then restarts at once
            // from a random chain head, dropping any fixed successor and the wait just scheduled.
            if (!waiting)
            {
                timeToWait = Time.time;
                nextBehavior = JBehaviorProperty.GlobalNextBehavior();
                Debug.Log(idRobot.ToString() + " : Skip " + curStat.ToString() + " to " + nextBehavior.ToString());
            }
        }
        /// <summary>
        /// Keeps heavy as a list of at most seven distinct names, ordered by time from largest to
        /// smallest. An existing entry for the name is kept if its time is at least the new one;
        /// otherwise it is removed and the name is reinserted before the first entry with a smaller
        /// time, and the list is trimmed back to seven. Example: times 9, 5, 2 and a new 6 give 9,
        /// 6, 5, 2. A time smaller than every entry is appended only while fewer than seven are
        /// held.
        /// </summary>
        void _check_heavy(string name, float time)
        {
            int his = -1;
            for (int i = 0; i < heavy.Count; ++i)
            {
                if (heavy[i].name == name)
                {
                    if (heavy[i].time < time)
                    {
                        his = i;
                        break;
                    }
                    else return;
                }
            }
            if (his > -1)
            {
                heavy.RemoveAt(his);
            }
            for (int i = 0; i < heavy.Count; ++i)
            {
                if (heavy[i].time < time)
                {
                    HeavyPacket temp;
                    temp = new HeavyPacket();
                    temp.name = name;
                    temp.time = time;
                    heavy.Insert(i, temp);
                    if (heavy.Count > 7)
                    {
                        heavy.RemoveAt(heavy.Count - 1);
                    }
                    return;
                }
            }
            if (heavy.Count < 7)
            {
                HeavyPacket temp;
                temp = new HeavyPacket();
                temp.name = name;
                temp.time = time;
                heavy.Add(temp);
            }
        }

        /// <paragraph name="파괴자별">
        ~JNetRobot()
        {
            // Stops the network thread when the robot is collected. Shutdown may then run a second
            // time, and that is harmless, because Join on a finished thread returns at once and
            // SocketClose tolerates a null socket.
            Shutdown();
        }
        /// <overview>
        /// JNetClient 종료 Proc
        /// </overview>
        public void Shutdown()
        {
            // Loop notices the flag after its 50 ms sleep unless a request is in flight, and a
            // blocking receive can last up to its 60 second timeout, hence the five-second Join
            // before Abort.
            m_bLoopRun = false;
            if (!m_thLoop.Join(5000))
            {
                m_thLoop.Abort(); // ThreadAbortException
                m_thLoop.Join(1000);
            }
            SocketClose();
        }
        /// <overview>
        /// IP 설정
        /// </overview>
        public void SetServerIP(string strIP)
        {
            // Rebuilds the static endpoint with the current port, so every robot's next connection
            // uses the new address.
            m_strIP = strIP;
            // End Point에 IP Address 설정
            System.Net.IPAddress ipAddress = System.Net.IPAddress.Parse(m_strIP);
            m_ipEndPoint = new System.Net.IPEndPoint(ipAddress, m_nPort);
        }
        /// <overview>
        /// 전송 JEvent 목록에 추가
        /// </overview>
        public void PushSendEvt(JEvent jEvt)
        {
            // A null event is ignored. Callers on any thread may push, since only this lock
            // touches m_queWait.
            if (jEvt != null)
            {
                lock (m_lockObject)
                {
                    m_queWait.Enqueue(jEvt);
                }
            }
        }
        /// </paragraph>

        /// <summary>
        /// 통신 쓰래드(ProcNetLoop) 처리 함수
        /// </summary>
        protected void Loop()
        {
            // Runs on the thread started by the constructor until m_bLoopRun is cleared or an
            // exception escapes.
            Debug.Log("JNetClient thread is Started successfuly");
            try
            {
                while (m_bLoopRun)
                {
                    System.Threading.Thread.Sleep(50);

                    // Double buffering: the swap hands every queued event to this thread inside
                    // one short lock, and the drained queue becomes the new, empty waiting queue.
                    Queue<JEvent> queTemp = m_queProcess;
                    lock (m_lockObject)
                    {
                        m_queProcess = m_queWait;
                        m_queWait = queTemp;
                    }
                    while (m_queProcess.Count > 0)
                    {
                        JEvent jEvt = m_queProcess.Dequeue();
                        // Each event is sent and its reply read before the next one starts, so
                        // replies arrive in request order.
                        bool bSend = SendEvt(jEvt);
                        if (!bSend)
                        {
                            Debug.LogError("JNetClient SendEvt Error : " + jEvt.m_eEventID.ToString());
                            // A failed connect, send or receive drops the event without retrying
                            // and clears waiting so Update can move on.
                            waiting = false;
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                // Any exception ends the loop, and with it all sending for this robot.
                Debug.LogError("JTCPServer Loop Exception : " + exp.ToString());
            }
        }

        /// <summary>
        /// 통신 쓰래드(ProcNetLoop)에서 호출하며 1개의 SendEvt에 대한 전송 및 Recv 수행 함수
        /// Connect, Send, Receive, SocketClose 4개의 함수를 호출한다.
        /// </summary>
        /// <returns>False인 경우 큰 Error, 승인 실패에 대해서는 Send에서 Error</returns>
        protected bool SendEvt(JEvent jEvt)
        {
            // 새롭게 연결.
            if (!Connect())
            {
                // One connection per event: connect, send, wait for exactly one reply, then close.
                return false;
            }
            // Sixty-second limits in both directions bound how long a single event can block this
            // thread.
            m_socClient.ReceiveTimeout = 60000;
            m_socClient.SendTimeout = 60000;
            // jEvt 보내기.
            if (!Send(jEvt))
            {
                // Failure paths return without closing the socket; the next Connect closes any old
                // socket first.
                return false;
            }
            // jEvt의 recv 결과 설정
            if (!Receive())
            {
                return false;
            }

            // 연결 끊기
            SocketClose();

            return true;
        }
        protected void SocketClose()
        {
            // Shuts down only a connected socket, but always closes and clears it, so this method
            // can be called repeatedly.
            if (m_socClient != null)
            {
                if (m_socClient.Connected)
                {
                    m_socClient.Shutdown(SocketShutdown.Both);
                }
                m_socClient.Close();
                m_socClient = null;
            }
            m_bConnect = false;
        }
        public bool Receive()
        {
            // Reads into a 2048-byte buffer and gathers everything in recvData until the announced
            // packet length has arrived.
            byte[] recvBuff = new byte[2048];
            List<byte> recvData = new List<byte>();
            int rcvCount = 0;
            int nReceivedBytes = 0;
            int nPacketSize = 0;
            bool bRecv = true;
            try
            {
                // 수신 Proc
                while (bRecv)
                {
                    // Blocks up to ReceiveTimeout; a timeout throws and is caught below as a
                    // failure.
                    rcvCount = m_socClient.Receive(recvBuff, SocketFlags.None);

                    // A zero-byte read means the server closed the connection; the check after the
                    // loop turns it into a failure.
                    if (rcvCount == 0)
                    {
                        break;
                    }
                    for (int i = 0; i < rcvCount; i++)
                    {
                        recvData.Add(recvBuff[i]);
                    }
                    nReceivedBytes += rcvCount;
                    // Once two bytes are present, they give the total packet length including
                    // those two bytes, read as a short in the machine's byte order. A header of
                    // 120 keeps reading until 120 bytes have arrived.
                    if (nPacketSize == 0 && nReceivedBytes >= 2)
                    {
                        byte[] arrTemp = new byte[sizeof(short)];
                        recvData.CopyTo(0, arrTemp, 0, sizeof(short));
                        nPacketSize = BitConverter.ToInt16(arrTemp, 0);
                    }
                    // Bytes beyond the announced size stay in recvData and are passed on with the
                    // packet; they are not split into a second packet.
                    if (nPacketSize > 0 && nReceivedBytes >= nPacketSize)
                    {
                        bRecv = false;
                    }
                }

                // 수신 후 처리 Proc
                if (rcvCount > 0)
                {
                    // Pass Length data, Decryption
                    recvData.RemoveRange(0, sizeof(short));         // Packet Size Header(2byte 제거)
                    byte[] arrDecData;

                    // The decrypted body starts with the event ID, the result code and the
                    // achievement dictionary. The rest becomes the new event's buffer, which the
                    // handler reads.
                    UtilSys.JUtil.DecryptData(recvData.ToArray(), out arrDecData);

                    short sEventID = -1;        // EEventID
                    short sRetValue = -1;       // EventResult
                    JEventBuff packet = new JEventBuff(arrDecData);

                    m_dictAchComList.Clear();
                    packet.Get(ref sEventID).Get(ref sRetValue).Get(ref m_dictAchComList);
                    JEvent evtRecv = new JEvent((EEventID)sEventID);
                    // Dispatch runs a handler only when this result is eFRET_OK.
                    evtRecv.m_eRetValue = (JError)sRetValue;

                    packet.Get(ref evtRecv.m_jBuff.m_listBuff);

                    // Achievements carried by any reply are appended to the shared Info list from
                    // this network thread.
                    if (m_dictAchComList.Count > 0)
                    {
                        foreach (KeyValuePair<short, byte> kvp in m_dictAchComList)
                        {
                            Info.m_listAchComList.Add(kvp);
                        }
                    }

                    // Locks the same object Dispatch locks when it dequeues.
                    lock (m_queReceiveEvt)
                    {
                        m_queReceiveEvt.Enqueue(evtRecv);
                    }

                }
                else if (rcvCount == 0)
                {
                    Debug.Log("Disconnected by Server");
                    return false;
                }
            }
            catch (System.Exception exc)
            {
                Debug.LogError("Receive Ex : " + exc.ToString());
                return false;
            }

            return true;
        }
        protected bool Send(JEvent evtSend)
        {
            try
            {
                // Send Proc
                // Create Packet
                JEventBuff jPacket = new JEventBuff();
                // Packet body: event ID as a short, account UID, auth code, then the request
                // payload. Before login the UID is -1.
                jPacket.Put((short)evtSend.m_eEventID).Put(m_nAccountUID).Put(m_sAuthCode).Put(evtSend.m_jBuff.m_listBuff);

                // Encryption And Set Packet Header
                byte[] byEncMsg = UtilSys.JUtil.EncryptData(jPacket.m_listBuff.ToArray());           // Length Data
                List<byte> byBitConvert = new List<byte>();
                byBitConvert.InsertRange(0, BitConverter.GetBytes((short)(byEncMsg.Length + sizeof(short))));      // I will send byMsg Length
                byBitConvert.InsertRange(sizeof(short), byEncMsg);                                  // after The Length, insert EventID, Padding

                
                // Send partial data and check sendtime. If too late, remove data
                int nLength = byBitConvert.Count;
                int sendBytes = 0;
                // Socket.Send may send fewer bytes than it was given. The sent prefix is removed
                // and the rest is sent again until all nLength bytes are out.
                while (nLength > sendBytes)
                {
                    int nSent = m_socClient.Send(byBitConvert.ToArray(), SocketFlags.None);
                    sendBytes += nSent;
                    byBitConvert.RemoveRange(0, nSent);
                    System.Threading.Thread.Sleep(1);
                    if (nLength < sendBytes)
                    {
                        Debug.LogError("DIVIDE SEND :" + nLength + " " + sendBytes);
                        break;
                    }
                }
            }
            catch (System.Exception exc)
            {
                Debug.LogError("Send Ex (" + m_nAccountUID + ")  : " + exc.ToString());
                return false;
            }

            return true;
        }
        protected bool Connect()
        {
            // Closes any socket left over from an earlier failure before opening a new one.
            if (m_socClient != null)
            {
                SocketClose();
            }
            int nTryCount = 0;
            // Connect Proc
            while (nTryCount < 4)
            {
                try
                {
                    // Shutdown stops reconnection between attempts.
                    if (!m_bLoopRun)
                    {
                        return false;
                    }
                    m_evtConnect.Reset();
                    // 접속 시도
                    m_socClient = new System.Net.Sockets.Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);

                    IAsyncResult beginCon = m_socClient.BeginConnect(m_ipEndPoint, new AsyncCallback(OnConnectResult), m_socClient);
                    if (null != beginCon)
                    {
                        if (false == beginCon.AsyncWaitHandle.WaitOne(5000, true))
                        {
                            Debug.LogError("Connect Time out ");
                            Socket socTimeout = m_socClient;
                            m_socClient = null;
                            socTimeout.Close();
                            m_bConnect = false;
                        }
                    }
                    // A missed signal counts as a failed attempt.
                    if (!m_evtConnect.WaitOne(500, true))
                    {
                        Debug.LogError("m_evtConnect WaitOne Error");
                        nTryCount++;
                        continue;
                    }
                    if (m_bConnect)
                    {
                        break;
                    }
                    nTryCount++;
                }
                catch (System.Exception exc)
                {
                    Debug.LogError("Connect Exception : " + exc.ToString());
                    nTryCount++;
                }
            }

            // True only if the last attempt's callback reported success.
            return m_bConnect;
        }
        /// <summary>
        /// Runs on a thread-pool thread. Only a callback for the current socket changes m_bConnect.
        /// A late callback for a socket already closed on timeout only logs and signals, so
        /// Connect's wait ends and the attempt counts as failed.
        /// </summary>
        protected void OnConnectResult(IAsyncResult result)
        {
            Socket sender = (Socket)result.AsyncState;
            if (null == sender)
            {
                return;
            }
            if (m_socClient != null && m_socClient == sender)
            {
                bool bConnect = true;
                try
                {
                    sender.EndConnect(result);
                }
                catch (System.Exception exc)
                {
                    if (sender == m_socClient)
                    {
                        m_socClient = null;
                    }
                    sender.Close();
                    bConnect = false;
                    Debug.LogError("OnConnectResult Exception : " + exc.ToString());
                }
                m_bConnect = bConnect;
            }
            else
            {
                Debug.LogError("OnConnectResult Error");
            }
            // Signalled on every path, so Connect never waits out its full 500 ms after a callback
            // has run.
            m_evtConnect.Set();
        }

        /// <summary>
        /// JNetLoop서 처리된 Recv한 Event에 대해, Mapper와 매칭시키는 함수
        /// </summary>
        public void Dispatch()
        {
            // Count is read without the lock. A reply that arrives at this moment is simply
            // handled on the next call.
            if (m_queReceiveEvt.Count == 0)
            {
                return;
            }

            JEvent jEvt;
            lock (m_queReceiveEvt)
            {
                jEvt = m_queReceiveEvt.Dequeue();
            }

            // A non-OK result clears waiting and skips the handler, so the robot moves on to its
            // next behavior.
            if (JError.eFRET_OK != jEvt.m_eRetValue)
            {
                waiting = false;
                Debug.LogError("Dispatch Error: " + jEvt.m_eRetValue.ToString() + " " + jEvt.m_eEventID.ToString());
                return;
            }

            // Looks up the handler registered for this event ID in InitializeJEvtMapper.
            JEvtMapper.EvtFun recvFunc = GetEvtHandler((int)jEvt.m_eEventID);
            if (recvFunc != null)
            {
                recvFunc(jEvt);
            }
            else
            {
                // An unregistered ID is only logged; waiting stays as it was.
                Debug.LogError("DispatchEvent Error : " + jEvt.m_eEventID.ToString());
            }
        }
    }
}
