// Stand-in for the game server's social requests: friends, friend points, visits and guilds (join requests, grades, messages, donations, buffs).
using System;
using System.Collections.Generic;
using System.Linq;
using JClass;
using JDict;
using JEvtSys;

namespace GameServer
{
    public partial class Game
    {
        const int MaxFriends = 30;
        const int FriendPointGift = 10;
        const int MaxGuildMembers = 20;
        const int MaxGuildRequests = 5;
        const int GuildCreateGold = 10000;
        const int GuildMessageGold = 1000;

        void RegisterSocial()
        {
            On(EEventID.eFriendList_REQ, c => FriendList(c, c.Acc.Friends));
            On(EEventID.eFriendListReqToMe_REQ, c => FriendList(c, c.Acc.ReqToMe));
            On(EEventID.eFriendListReqByMe_REQ, c => FriendList(c, c.Acc.ReqByMe));
            On(EEventID.eFriendListRecommend_REQ, FriendListRecommend);
            On(EEventID.eFriendNickSearch_REQ, FriendNickSearch);
            On(EEventID.eFriendReq_REQ, FriendReq);
            On(EEventID.eFriendReqAccept_REQ, FriendReqAccept);
            On(EEventID.eFriendReqDel_REQ, c => FriendUnlink(c, (me, other) => { me.ReqByMe.Remove(other.Info.m_nAccountUID); other.ReqToMe.Remove(me.Info.m_nAccountUID); }));
            On(EEventID.eFriendReqReject_REQ, c => FriendUnlink(c, (me, other) => { me.ReqToMe.Remove(other.Info.m_nAccountUID); other.ReqByMe.Remove(me.Info.m_nAccountUID); }));
            On(EEventID.eFriendDel_REQ, c => FriendUnlink(c, (me, other) => { me.Friends.Remove(other.Info.m_nAccountUID); other.Friends.Remove(me.Info.m_nAccountUID); }));
            On(EEventID.eFriendPointSend_REQ, FriendPointSend);
            On(EEventID.eFriendPointSendAll_REQ, FriendPointSendAll);
            On(EEventID.eVisit_REQ, Visit);

            On(EEventID.eGuildCreate_REQ, GuildCreate);
            On(EEventID.eGuildList_REQ, GuildList);
            On(EEventID.eGuildJoinReq_REQ, GuildJoinReq);
            On(EEventID.eGuildJoinReqCancel_REQ, GuildJoinReqCancel);
            On(EEventID.eGuildReqAccept_REQ, GuildReqAccept);
            On(EEventID.eGuildReqReject_REQ, GuildReqReject);
            On(EEventID.eGuildUserKick_REQ, GuildUserKick);
            On(EEventID.eGuildInfo_REQ, c => { Guild g; if (!w.Guilds.TryGetValue(c.I(), out g)) return JError.eFRET_GUILD_USER_NOT_EXIST; c.Out.Put(w.GuildInfo(g)); return JError.eFRET_OK; });
            On(EEventID.eGuildIntroChange_REQ, GuildIntroChange);
            On(EEventID.eGuildSearch_REQ, GuildSearch);
            On(EEventID.eGuildUserGradeChange_REQ, GuildUserGradeChange);
            On(EEventID.eGuildAllMessage_REQ, GuildAllMessage);
            On(EEventID.eGuildWithdrawal_REQ, GuildWithdrawal);
            On(EEventID.eGuildBreakup_REQ, GuildBreakup);
            On(EEventID.eRobotGuildRecommend_REQ, c => JError.eFRET_OK);
            On(EEventID.eGuildDonatePointBuy_REQ, GuildDonatePointBuy);
            On(EEventID.eGuildBuffBuy_REQ, GuildBuffBuy);
            On(EEventID.eGuildBuffClear_REQ, GuildBuffClear);
        }

        //------------------------------------------------------------------------------------
        // Friends

        JFriendInfo Friend(Ctx c, Account other)
        {
            JFriendInfo f = w.FriendInfo(other);
            DateTime t;
            if (c.Acc.PointSent.TryGetValue(other.Info.m_nAccountUID, out t))
                f.m_nGiftRemainSec = Math.Max(0, (int)(t.AddDays(1) - DateTime.Now).TotalSeconds);
            return f;
        }

        JError FriendList(Ctx c, IEnumerable<int> uids)
        {
            c.Out.Put(uids.Select(n => w.Get(n)).Where(a => a != null).Select(a => Friend(c, a)).ToList());
            return JError.eFRET_OK;
        }

        bool Linked(Account me, Account other)
        {
            int n = other.Info.m_nAccountUID;
            return me.Friends.Contains(n) || me.ReqByMe.Contains(n) || me.ReqToMe.Contains(n);
        }

        JError FriendListRecommend(Ctx c)
        {
            List<JFriendInfo> list = w.Accounts.Values.Where(a => a != c.Acc && a.Info.m_strNick.Length > 0 && !Linked(c.Acc, a)).Take(10).Select(a => Friend(c, a)).ToList();
            c.Out.Put(list);
            return JError.eFRET_OK;
        }

        // Field: nick (or part of it). Answer: the accounts found.
        JError FriendNickSearch(Ctx c)
        {
            string strNick = c.Str().Trim();
            if (strNick.Length == 0)
                return JError.eFRET_FRIEND_SEARCH_WRONG_NICK_LEN;
            List<JFriendInfo> list = w.Accounts.Values.Where(a => a != c.Acc && a.Info.m_strNick.IndexOf(strNick, StringComparison.OrdinalIgnoreCase) >= 0).Take(10).Select(a => Friend(c, a)).ToList();
            c.Out.Put(list);
            return JError.eFRET_OK;
        }

        // Field: account UID. Answer: the account UID.
        JError FriendReq(Ctx c)
        {
            int nUID = c.I();
            Account other = w.Get(nUID);
            if (other == null)
                return JError.eFRET_ACCOUNT_NOT_EXISTS;
            if (other == c.Acc)
                return JError.eFRET_FRIEND_REQ_MY;
            if (c.Acc.Friends.Contains(nUID))
                return JError.eFRET_FRIEND_ALREADY;
            if (c.Acc.ReqByMe.Contains(nUID))
                return JError.eFRET_FRIEND_REQ_ALREADY;
            if (c.Acc.ReqToMe.Contains(nUID))
                return JError.eFRET_FRIEND_REQ_ALREADY_OTHER;
            if (c.Acc.Friends.Count >= MaxFriends)
                return JError.eFRET_FRIEND_LIST_MY_COUNT_MAX;
            if (other.ReqToMe.Count >= MaxFriends)
                return JError.eFRET_FRIEND_REQ_COUNT_MAX;
            c.Acc.ReqByMe.Add(nUID);
            other.ReqToMe.Add(c.A.m_nAccountUID);
            c.Out.Put(nUID);
            return JError.eFRET_OK;
        }

        JError FriendReqAccept(Ctx c)
        {
            int nUID = c.I();
            Account other = w.Get(nUID);
            if (other == null || !c.Acc.ReqToMe.Contains(nUID))
                return JError.eFRET_ACCOUNT_NOT_EXISTS;
            if (c.Acc.Friends.Count >= MaxFriends)
                return JError.eFRET_FRIEND_LIST_MY_COUNT_MAX;
            if (other.Friends.Count >= MaxFriends)
                return JError.eFRET_FRIEND_LIST_RECEIVE_COUNT_MAX;
            c.Acc.ReqToMe.Remove(nUID);
            other.ReqByMe.Remove(c.A.m_nAccountUID);
            c.Acc.Friends.Add(nUID);
            other.Friends.Add(c.A.m_nAccountUID);
            c.Out.Put(nUID);
            return JError.eFRET_OK;
        }

        // Field: account UID. Answer: the account UID.
        JError FriendUnlink(Ctx c, Action<Account, Account> unlink)
        {
            int nUID = c.I();
            Account other = w.Get(nUID);
            if (other == null)
                return JError.eFRET_ACCOUNT_NOT_EXISTS;
            unlink(c.Acc, other);
            c.Out.Put(nUID);
            return JError.eFRET_OK;
        }

        // Gives a friend points once a day; the sender gets as many. Returns false when not yet due.
        bool SendPoint(Account me, Account friend)
        {
            DateTime t;
            if (me.PointSent.TryGetValue(friend.Info.m_nAccountUID, out t) && t.AddDays(1) > DateTime.Now)
                return false;
            me.PointSent[friend.Info.m_nAccountUID] = DateTime.Now;
            friend.Info.m_sFriendPoint += FriendPointGift;
            me.Info.m_sFriendPoint += FriendPointGift;
            return true;
        }

        // Field: friend's UID. Answer: own points, friend's UID, seconds until the next gift to that friend.
        JError FriendPointSend(Ctx c)
        {
            int nUID = c.I();
            Account other = w.Get(nUID);
            if (other == null || !c.Acc.Friends.Contains(nUID))
                return JError.eFRET_ACCOUNT_NOT_EXISTS;
            if (!SendPoint(c.Acc, other))
                return JError.eFRET_FRIEND_POINT_SEND_NOT_TIME;
            c.Out.Put(c.A.m_sFriendPoint).Put(nUID).Put(Friend(c, other).m_nGiftRemainSec);
            return JError.eFRET_OK;
        }

        // Answer: own points, friend UID -> seconds until the next gift.
        JError FriendPointSendAll(Ctx c)
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            foreach (int nUID in c.Acc.Friends)
            {
                Account other = w.Get(nUID);
                if (other != null && SendPoint(c.Acc, other))
                    dict[nUID] = Friend(c, other).m_nGiftRemainSec;
            }
            c.Out.Put(c.A.m_sFriendPoint).Put(dict);
            return JError.eFRET_OK;
        }

        // Field: account UID. Answer: the units of its parties, the parties' places, unit levels, the party index shown.
        JError Visit(Ctx c)
        {
            Account other = w.Get(c.I());
            if (other == null)
                return JError.eFRET_ACCOUNT_NOT_EXISTS;
            List<JUnitDequeInfo> listDeque = other.Info.m_dictDequeUnit.Values.SelectMany(d => d.Values).ToList();
            List<JUnitInfo> listUnit = listDeque.Select(x => x.m_nUnitUID).Distinct().Where(other.Info.m_dictUnit.ContainsKey).Select(uid => other.Info.m_dictUnit[uid]).ToList();
            Dictionary<long, short> dictLevel = listUnit.ToDictionary(u => u.m_nUnitUID, u => (short)1);
            c.Out.Put(listUnit).Put(listDeque).Put(dictLevel).Put((byte)0);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Guilds (user grade 0 master, 1 elder, 2 member)

        byte GradeIn(Guild g, Account acc)
        {
            byte by;
            return g != null && g.Members.TryGetValue(acc.Info.m_nAccountUID, out by) ? by : (byte)255;
        }

        // Fields: name, intro. Answer: the guild, gold held.
        JError GuildCreate(Ctx c)
        {
            string strName = c.Str().Trim();
            string strIntro = c.Str();
            if (w.GuildOf(c.Acc) != null)
                return JError.eFRET_GUILD_ALREADY_EXIST;
            if (strName.Length == 0 || w.Guilds.Values.Any(g => g.Name == strName))
                return JError.eFRET_GUILD_NAME_EXIST;
            JError eRet = Pay(c.Acc, EMoneyType.eGold, GuildCreateGold);
            if (eRet != JError.eFRET_OK)
                return eRet;
            Guild guild = new Guild { UID = w.NewGuildUID(), Name = strName, Intro = strIntro };
            w.Guilds[guild.UID] = guild;
            w.SetGuild(c.Acc, guild, 0);
            c.Out.Put(w.GuildInfo(guild)).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        // Answer: guilds asked to join, recommended guilds, own guild, requests to join own guild.
        JError GuildList(Ctx c)
        {
            Guild mine = w.GuildOf(c.Acc);
            List<JGuildListInfo> listReq = c.Acc.GuildReqs.Where(n => w.Guilds.ContainsKey(n)).Select(n => w.GuildListInfo(w.Guilds[n])).ToList();
            List<JGuildListInfo> listRecommend = w.Guilds.Values.Where(g => g != mine && !c.Acc.GuildReqs.Contains(g.UID) && g.Members.Count < MaxGuildMembers).Take(10).Select(g => w.GuildListInfo(g)).ToList();
            List<JGuildUserListInfo> listUsers = new List<JGuildUserListInfo>();
            if (mine != null)
                listUsers = mine.JoinReqs.Select(n => w.Get(n)).Where(a => a != null).Select(a => w.GuildUser(null, a)).ToList();
            c.Out.Put(listReq).Put(listRecommend).Put(w.GuildInfo(mine)).Put(listUsers);
            return JError.eFRET_OK;
        }

        // Field: guild UID. Answer: the guild.
        JError GuildJoinReq(Ctx c)
        {
            Guild g;
            if (!w.Guilds.TryGetValue(c.I(), out g))
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            if (w.GuildOf(c.Acc) != null)
                return JError.eFRET_GUILD_ALREADY_EXIST;
            if (c.Acc.GuildReqs.Contains(g.UID))
                return JError.eFRET_GUILD_REQ_ALREADY_EXIST;
            if (c.Acc.GuildReqs.Count >= MaxGuildRequests)
                return JError.eFRET_JOIN_REQ_GUILD_REQ_MAX;
            if (g.Members.Count >= MaxGuildMembers)
                return JError.eFRET_GUILD_USER_FULL;
            c.Acc.GuildReqs.Add(g.UID);
            g.JoinReqs.Add(c.A.m_nAccountUID);
            c.Out.Put(w.GuildListInfo(g));
            return JError.eFRET_OK;
        }

        // Field: guild UID. Answer: the guild UID.
        JError GuildJoinReqCancel(Ctx c)
        {
            int nGuildUID = c.I();
            Guild g;
            if (w.Guilds.TryGetValue(nGuildUID, out g))
                g.JoinReqs.Remove(c.A.m_nAccountUID);
            c.Acc.GuildReqs.Remove(nGuildUID);
            c.Out.Put(nGuildUID);
            return JError.eFRET_OK;
        }

        // The caller's guild when the caller is master (or elder when allowed).
        JError Officer(Ctx c, bool bElderToo, out Guild g)
        {
            g = w.GuildOf(c.Acc);
            byte byGrade = GradeIn(g, c.Acc);
            if (g == null)
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            if (byGrade == 0 || (bElderToo && byGrade == 1))
                return JError.eFRET_OK;
            return bElderToo ? JError.eFRET_GUILD_ELDER_NOT : JError.eFRET_GUILD_MASTER_NOT;
        }

        // Field: account UID. Answer: the new member.
        JError GuildReqAccept(Ctx c)
        {
            Account other = w.Get(c.I());
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            if (other == null || !g.JoinReqs.Contains(other.Info.m_nAccountUID))
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            g.JoinReqs.Remove(other.Info.m_nAccountUID);
            if (w.GuildOf(other) != null)
                return JError.eFRET_GUILD_ALREADY_EXIST;
            if (g.Members.Count >= MaxGuildMembers)
                return JError.eFRET_GUILD_USER_FULL;
            w.SetGuild(other, g, 2);
            c.Out.Put(w.GuildUser(g, other));
            return JError.eFRET_OK;
        }

        // Field: account UID. Answer: the account UID.
        JError GuildReqReject(Ctx c)
        {
            int nUID = c.I();
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            g.JoinReqs.Remove(nUID);
            Account other = w.Get(nUID);
            if (other != null)
                other.GuildReqs.Remove(g.UID);
            c.Out.Put(nUID);
            return JError.eFRET_OK;
        }

        // Field: account UID. Answer: the account UID.
        JError GuildUserKick(Ctx c)
        {
            int nUID = c.I();
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            Account other = w.Get(nUID);
            byte byGrade = other == null ? (byte)255 : GradeIn(g, other);
            if (byGrade == 255)
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            if (byGrade <= GradeIn(g, c.Acc))
                return JError.eFRET_GUILD_USER_KICK_NOT;
            g.Members.Remove(nUID);
            w.SetGuild(other, null, 0);
            c.Out.Put(nUID);
            return JError.eFRET_OK;
        }

        // Field: intro. Answer: the intro.
        JError GuildIntroChange(Ctx c)
        {
            string strIntro = c.Str();
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            g.Intro = strIntro;
            c.Out.Put(strIntro);
            return JError.eFRET_OK;
        }

        // Field: name (or part of it). Answer: the guilds found.
        JError GuildSearch(Ctx c)
        {
            string strName = c.Str().Trim();
            if (strName.Length == 0)
                return JError.eFRET_GUILD_SEARCH_WRONG_NAME_LEN;
            c.Out.Put(w.Guilds.Values.Where(g => g.Name.IndexOf(strName, StringComparison.OrdinalIgnoreCase) >= 0).Take(10).Select(g => w.GuildListInfo(g)).ToList());
            return JError.eFRET_OK;
        }

        // Fields: account UID, grade (0 hands the mastership over). Answer: the same.
        JError GuildUserGradeChange(Ctx c)
        {
            int nUID = c.I();
            byte byGrade = c.B();
            Guild g;
            JError eRet = Officer(c, false, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            if (!g.Members.ContainsKey(nUID) || nUID == c.A.m_nAccountUID)
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            if (byGrade == 0)
                g.Members[c.A.m_nAccountUID] = 1;
            g.Members[nUID] = byGrade;
            c.Out.Put(nUID).Put(byGrade);
            return JError.eFRET_OK;
        }

        // Field: message, posted to every member. Answer: gold held.
        JError GuildAllMessage(Ctx c)
        {
            string strMsg = c.Str();
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            eRet = Pay(c.Acc, EMoneyType.eGold, GuildMessageGold);
            if (eRet != JError.eFRET_OK)
                return eRet;
            foreach (Account a in g.Members.Keys.Select(n => w.Get(n)).Where(a => a != null))
                a.Posts.Add(new JPostList { m_nPostUID = w.NewUID(), m_strSenderNick = c.A.m_strNick, m_byPostType = (byte)EPostType.eGift, m_strPostType = strMsg, m_byRewardType = (byte)EMoneyType.eGuildMessage, m_nValue = 0, m_nRemainTime = 7 * 24 });
            c.Out.Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        JError GuildWithdrawal(Ctx c)
        {
            Guild g = w.GuildOf(c.Acc);
            if (g == null)
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            if (GradeIn(g, c.Acc) == 0 && g.Members.Count > 1)
                return JError.eFRET_GUILD_MASTER_WITHDRAWAL;
            g.Members.Remove(c.A.m_nAccountUID);
            if (g.Members.Count == 0)
                w.Guilds.Remove(g.UID);
            w.SetGuild(c.Acc, null, 0);
            return JError.eFRET_OK;
        }

        JError GuildBreakup(Ctx c)
        {
            Guild g;
            JError eRet = Officer(c, false, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            foreach (Account a in g.Members.Keys.Select(n => w.Get(n)).Where(a => a != null).ToList())
                w.SetGuild(a, null, 0);
            foreach (Account a in g.JoinReqs.Select(n => w.Get(n)).Where(a => a != null))
                a.GuildReqs.Remove(g.UID);
            w.Guilds.Remove(g.UID);
            return JError.eFRET_OK;
        }

        // Field: donation ID (xls.GuildDonateBuy). Once a day, its gold becomes guild points. Answer: money type paid, money held, own week and total points, guild points.
        JError GuildDonatePointBuy(Ctx c)
        {
            byte byBuyID = c.B();
            Guild g = w.GuildOf(c.Acc);
            if (g == null)
                return JError.eFRET_GUILD_USER_NOT_EXIST;
            if (c.A.m_jGuildInfo.m_bGuildDonate)
                return JError.eFRET_DAY_DONATE_ALREADY;
            Row row = w.Tables.DonateBuy.FirstOrDefault(r => r.Int("BuyID", 0) == byBuyID);
            if (row == null)
                return JError.eFRET_GUILD_DONATE_POINT_NOT_ENOUGH;
            JError eRet = Pay(c.Acc, EMoneyType.eGold, row.Int("UseGold", 0));
            if (eRet != JError.eFRET_OK)
                return eRet;
            int nPoint = row.Int("GetPoint", 0);
            g.DonatePoint += nPoint;
            int nWeek;
            g.WeekDonate.TryGetValue(c.A.m_nAccountUID, out nWeek);
            g.WeekDonate[c.A.m_nAccountUID] = nWeek + nPoint;
            c.A.m_jGuildInfo.m_bGuildDonate = true;
            c.Out.Put((byte)EMoneyType.eGold).Put(c.A.m_nGold).Put(nWeek + nPoint).Put(nWeek + nPoint).Put(g.DonatePoint);
            return JError.eFRET_OK;
        }

        // Field: buff buy ID (xls.GuildBuffBuy); guild points buy a day-long buff for the guild. Answer: buff ID, minutes left, guild points.
        JError GuildBuffBuy(Ctx c)
        {
            byte byBuyID = c.B();
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            if (g.BuffEnd > DateTime.Now)
                return JError.eFRET_GUILD_BUFF_EXISTS;
            Row row = w.Tables.GuildBuffBuy.FirstOrDefault(r => r.Int("BuyID", 0) == byBuyID);
            if (row == null || g.DonatePoint < row.Int("UsePoint", 0))
                return JError.eFRET_GUILD_DONATE_POINT_NOT_ENOUGH;
            g.DonatePoint -= row.Int("UsePoint", 0);
            g.BuffID = row["BuffID"];
            g.BuffEnd = DateTime.Now.AddDays(1);
            w.RefreshGuildInfo(c.Acc);
            c.Out.Put(g.BuffID).Put(c.A.m_jGuildInfo.m_sGuildBuffRemainTime).Put(g.DonatePoint);
            return JError.eFRET_OK;
        }

        JError GuildBuffClear(Ctx c)
        {
            Guild g;
            JError eRet = Officer(c, true, out g);
            if (eRet != JError.eFRET_OK)
                return eRet;
            g.BuffID = string.Empty;
            g.BuffEnd = DateTime.MinValue;
            w.RefreshGuildInfo(c.Acc);
            return JError.eFRET_OK;
        }
    }
}
