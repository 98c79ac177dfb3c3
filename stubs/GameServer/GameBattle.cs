// Stand-in for the game server's battle requests: adventure (PVE), dimension (DIM) and tower dungeons, bosses, world boss, PVP and guild raids.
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
        const int BossMinutes = 60;

        void RegisterBattle()
        {
            On(EEventID.ePVEStart_REQ, PVEStart);
            On(EEventID.ePVEFinish_REQ, PVEFinish);
            On(EEventID.eColleagueList_REQ, ColleagueList);
            On(EEventID.eDIMList_REQ, DIMList);
            On(EEventID.eDIMStart_REQ, DIMStart);
            On(EEventID.eDIMFinish_REQ, DIMFinish);
            On(EEventID.eTowerStart_REQ, TowerStart);
            On(EEventID.eTowerFinish_REQ, TowerFinish);

            On(EEventID.eBossGetList_REQ, BossGetList);
            On(EEventID.eBossSummon_REQ, BossSummon);
            On(EEventID.eBossStart_REQ, BossStart);
            On(EEventID.eBossDamageUpdate_REQ, BossDamageUpdate);
            On(EEventID.eBossRank_REQ, c => { Boss b = FindBoss(c.L()); if (b == null) return JError.eFRET_BOSS_TIME_OUT; c.Out.Put(Rank(b)); return JError.eFRET_OK; });
            On(EEventID.eBossListRenew_REQ, c => { JError e = Pay(c.Acc, EMoneyType.eGold, w.Tables.Statics.Int("Boss_Renew_Gold", 500)); if (e == JError.eFRET_OK) c.Out.Put(c.A.m_nGold); return e; });
            On(EEventID.eBossGetReward_REQ, BossGetReward);

            On(EEventID.eWorldBossList_REQ, WorldBossList);
            On(EEventID.eWorldBossRankList_REQ, WorldBossRankList);
            On(EEventID.eWorldBossLastRankList_REQ, WorldBossRankList);
            On(EEventID.eWorldBossStart_REQ, WorldBossStart);
            On(EEventID.eWorldBossFinish_REQ, WorldBossFinish);

            On(EEventID.ePVPCheckLastPoint_REQ, PVPCheckLastPoint);
            On(EEventID.ePVPReady_REQ, PVPReady);
            On(EEventID.ePVPStart_REQ, PVPStart);
            On(EEventID.ePVPFinish_REQ, PVPFinish);

            On(EEventID.eGuildRaidGetList_REQ, GuildRaidGetList);
            On(EEventID.eGuildRaidStart_REQ, GuildRaidStart);
            On(EEventID.eGuildRaidFinish_REQ, GuildRaidFinish);
            On(EEventID.eGuildRaidRankGetAll_REQ, GuildRaidRank);
            On(EEventID.eGuildRaidLastRankGetAll_REQ, GuildRaidRank);
            On(EEventID.eGuildRaidUserRankGetAll_REQ, GuildRaidUserRank);
        }

        // The chosen helper (another account's leader), or an empty one.
        JCollegueUnitInfo Helper(Ctx c, int nAccountUID)
        {
            Account other = w.Get(nAccountUID);
            return other == null || other == c.Acc ? new JCollegueUnitInfo() : w.CollegueUnit(other);
        }

        // A battle's drop: a unit or an item when there is room.
        void Drop(Ctx c, List<JUnitInfo> listUnit, List<JItemInfo> listItem)
        {
            if (w.Rand.Next(2) == 0 && !w.UnitsFull(c.Acc, 1))
                listUnit.Add(w.AddUnit(c.Acc, w.RandomUnitID(1)));
            else if (!w.ItemsFull(c.Acc, 1))
                listItem.Add(w.AddItem(c.Acc, w.RandomItemID(1)));
        }

        //------------------------------------------------------------------------------------
        // Dungeons

        // Fields: dungeon ID, difficulty, helper account UID. Answer: adventure compasses left, the helper.
        JError PVEStart(Ctx c)
        {
            short sDunID = c.S();
            byte byDiff = c.B();
            int nHelper = c.I();
            JError eRet = Pay(c.Acc, EMoneyType.eAdvCompass, w.Tables.Dungeon(sDunID).Int("Cost_" + byDiff, 1));
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.Acc.DunID = sDunID;
            c.Acc.DunDiff = byDiff;
            c.Out.Put(c.A.m_sAdvCompass).Put(Helper(c, nHelper));
            return JError.eFRET_OK;
        }

        // Fields: dungeon ID, cleared, stratagem, cookie. Answer: cleared, dungeon ID; when cleared: world progress, account levels gained (xls.AccountLevel), drops, fever, compasses, units, items, gold, exp, progress dungeon and level.
        JError PVEFinish(Ctx c)
        {
            short sDunID = c.S();
            bool bClear = c.Z();
            c.Out.Put(bClear).Put(sDunID);
            if (!bClear)
                return JError.eFRET_OK;
            int nWorldUp = 0;
            if (sDunID >= c.A.m_sDunProgressID)
            {
                c.A.m_sDunProgressID = (short)(sDunID + 1);
                nWorldUp = 1;
            }
            Row row = w.Tables.Dungeon(sDunID);
            c.A.m_nGold += row.Int("Gold_" + c.Acc.DunDiff, 0);
            int nLevel = w.Tables.AccountLevel(c.A.m_nExp);
            c.A.m_nExp += row.Int("Exp_" + c.Acc.DunDiff, 0);
            int nLevelUp = w.Tables.AccountLevel(c.A.m_nExp) - nLevel;
            for (int nLv = nLevel + 1; nLv <= nLevel + nLevelUp; ++nLv)
                LevelUp(c, nLv);
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            Drop(c, listUnit, listItem);
            c.Out.Put(nWorldUp).Put(nLevelUp).Put((byte)(listUnit.Count + listItem.Count)).Put(false).Put(c.A.m_sAdvCompass).Put(listUnit).Put(listItem)
                .Put(c.A.m_nGold).Put(c.A.m_nExp).Put(c.A.m_sDunProgressID).Put(c.A.m_byDunProgressLv);
            return JError.eFRET_OK;
        }

        // A level reached pays the adventure compasses of xls.StaticInfo and posts the level's xls.RewardLvUp row (PopupLevelUp shows both).
        void LevelUp(Ctx c, int nLv)
        {
            c.A.m_sAdvCompass += (short)w.Tables.Statics.Int("LvUp_Adv_Compass_RecValue", 0);
            Row r = w.Tables.LvUpRewards.FirstOrDefault(x => x.Int("Level", 0) == nLv);
            if (r != null)
                c.Acc.Posts.Add(new JPostList { m_nPostUID = w.NewUID(), m_byPostType = (byte)EPostType.eLevelUp, m_byRewardType = (byte)r.Int("Reward", 0), m_nValue = r.Int("Value", 0), m_nRemainTime = 7 * 24 });
        }

        // Field: dungeon kind. Answer: friends first, then other accounts, as helpers.
        JError ColleagueList(Ctx c)
        {
            c.B();
            List<JCollegueInfo> list = new List<JCollegueInfo>();
            foreach (Account a in w.Accounts.Values.Where(x => x != c.Acc).OrderByDescending(x => c.Acc.Friends.Contains(x.Info.m_nAccountUID)).Take(10))
            {
                JUnitInfo u = w.LeaderUnit(a);
                if (u != null)
                    list.Add(new JCollegueInfo { m_nAccountUID = a.Info.m_nAccountUID, m_strNick = a.Info.m_strNick, m_sLeaderUnitID = u.m_sUnitID, m_nUnitExp = u.m_nUnitExp, m_byUnitUpgLv = u.m_byUpgLv, m_sLeaderSkillID = u.m_sLeaderSkillID });
            }
            c.Out.Put(list);
            return JError.eFRET_OK;
        }

        // Answer: open dimension dungeons, compasses left, the weekly day they belong to.
        JError DIMList(Ctx c)
        {
            c.Out.Put(w.Tables.WeeklyDunIDs).Put(c.A.m_sDIMCompass).Put(w.Tables.WeeklyDay);
            return JError.eFRET_OK;
        }

        // Fields: dungeon ID, difficulty, helper account UID. Answer: dungeon ID, the helper.
        JError DIMStart(Ctx c)
        {
            short sDunID = c.S();
            byte byDiff = c.B();
            int nHelper = c.I();
            JError eRet = Pay(c.Acc, EMoneyType.eDimCompass, w.Tables.Dungeon(sDunID).Int("Cost_" + byDiff, 1));
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.Acc.DunID = sDunID;
            c.Out.Put(sDunID).Put(Helper(c, nHelper));
            return JError.eFRET_OK;
        }

        // Fields: dungeon ID, cleared, stratagem, cookie. Answer: cleared, dungeon ID; when cleared: units, items, evolution stones.
        JError DIMFinish(Ctx c)
        {
            short sDunID = c.S();
            bool bClear = c.Z();
            c.Out.Put(bClear).Put(sDunID);
            if (!bClear)
                return JError.eFRET_OK;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            Drop(c, listUnit, listItem);
            c.Out.Put(listUnit).Put(listItem).Put(new List<JRewardEvlStone> { w.RewardStone(c.Acc, 2) });
            return JError.eFRET_OK;
        }

        // Field: floor. Answer: the floor, adventure compasses left.
        JError TowerStart(Ctx c)
        {
            short sFloor = c.S();
            if (sFloor > c.A.m_sTowerFloor)
                return JError.eFRET_DUN_PROGRESS_IMPOSSIBLE;
            JError eRet = Pay(c.Acc, EMoneyType.eAdvCompass, w.Tables.Statics.Int("TowerAdvCompass_Consume", 1));
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.Out.Put(sFloor).Put(c.A.m_sAdvCompass);
            return JError.eFRET_OK;
        }

        // Fields: cleared, floor, cookie. Answer: cleared, highest floor open; when cleared: money type, amount given, amount held, units, items, evolution stones.
        JError TowerFinish(Ctx c)
        {
            bool bClear = c.Z();
            short sFloor = c.S();
            if (bClear && sFloor >= c.A.m_sTowerFloor)
                c.A.m_sTowerFloor = (short)(sFloor + 1);
            c.Out.Put(bClear).Put(c.A.m_sTowerFloor);
            if (!bClear)
                return JError.eFRET_OK;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            Drop(c, listUnit, listItem);
            Row row = w.Tables.TowerFloor(sFloor);
            EMoneyType eType = (EMoneyType)row.Int("RewardType", 0);
            int nValue = row.Int("RewardVal", 0);
            c.Out.Put((byte)eType).Put(nValue).Put(w.AddMoney(c.Acc, eType, nValue)).Put(listUnit).Put(listItem).Put(new List<JRewardEvlStone>());
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Bosses (summoned by a player, fought by everyone until killed or timed out)

        Boss FindBoss(long nUID)
        {
            Boss b;
            if (!w.Bosses.TryGetValue(nUID, out b))
                return null;
            RefreshBoss(b);
            return b;
        }

        void RefreshBoss(Boss b)
        {
            b.Info.m_nRemainTime = Math.Max(0, (int)(b.End - DateTime.Now).TotalSeconds);
            if (b.Info.m_byState == (byte)EBossState.eBOSS_PLAY && b.Info.m_nRemainTime == 0)
                b.Info.m_byState = (byte)EBossState.eBOSS_TIME_OUT;
        }

        Dictionary<byte, JBossDamageInfo> Rank(Boss b)
        {
            Dictionary<byte, JBossDamageInfo> dict = new Dictionary<byte, JBossDamageInfo>();
            byte byRank = 1;
            foreach (JBossDamageInfo d in b.Damage.Values.OrderByDescending(x => x.m_fDamage).Take(10))
                dict[byRank++] = d;
            return dict;
        }

        // Answer: bosses by UID, bosses with a reward waiting, boss compasses, seconds to the next summon, seconds left.
        JError BossGetList(Ctx c)
        {
            Dictionary<long, JBossListInfo> dict = new Dictionary<long, JBossListInfo>();
            foreach (Boss b in w.Bosses.Values)
            {
                RefreshBoss(b);
                if (b.Info.m_byState == (byte)EBossState.eBOSS_PLAY || c.Acc.BossRewards.Contains(b.Info.m_nBossUID))
                    dict[b.Info.m_nBossUID] = b.Info;
            }
            c.Out.Put(dict).Put(c.Acc.BossRewards).Put(c.A.m_sBossCompass).Put(Math.Max(0, (int)Math.Ceiling((c.Acc.NextSummon - DateTime.Now).TotalSeconds))).Put(c.A.m_nBossRemainTime);
            return JError.eFRET_OK;
        }

        // Answer: the new boss, bosses with a reward waiting. An account summons once every Boss_Summon_Time minutes (xls.StaticInfo).
        JError BossSummon(Ctx c)
        {
            if (DateTime.Now < c.Acc.NextSummon)
                return JError.eFRET_BOSS_SUMMON_NOT_TIME;
            c.Acc.NextSummon = DateTime.Now.AddMinutes(w.Tables.Statics.Int("Boss_Summon_Time", 0));
            Boss b = new Boss();
            b.Info.m_nBossUID = w.NewUID();
            b.Info.m_sMonsterID = w.Tables.BossIDs[w.Rand.Next(w.Tables.BossIDs.Count)];
            b.Info.m_strCreatorNick = c.A.m_strNick;
            b.Info.m_byBossLv = 1;
            w.Tables.BossHP.TryGetValue(b.Info.m_sMonsterID, out b.MaxHP);
            b.Info.m_byState = (byte)EBossState.eBOSS_PLAY;
            b.End = DateTime.Now.AddMinutes(BossMinutes);
            RefreshBoss(b);
            w.Bosses[b.Info.m_nBossUID] = b;
            c.Out.Put(b.Info).Put(c.Acc.BossRewards);
            return JError.eFRET_OK;
        }

        // Field: boss UID. Answer: boss UID, boss compasses left, sub compasses, damage ranking.
        JError BossStart(Ctx c)
        {
            Boss b = FindBoss(c.L());
            if (b == null || b.Info.m_byState == (byte)EBossState.eBOSS_TIME_OUT)
                return JError.eFRET_BOSS_TIME_OUT;
            if (b.Info.m_byState == (byte)EBossState.eBOSS_FINISH)
                return JError.eFRET_BOSS_COMPLETE;
            JError eRet = Pay(c.Acc, EMoneyType.eBossCompass, 1);
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.Out.Put(b.Info.m_nBossUID).Put(c.A.m_sBossCompass).Put((short)0).Put(Rank(b));
            return JError.eFRET_OK;
        }

        // Fields: boss UID, this account's total damage, play result, cookie. Answer: ranking, killed, this account on top.
        JError BossDamageUpdate(Ctx c)
        {
            Boss b = FindBoss(c.L());
            float fDamage = c.F();
            if (b == null)
                return JError.eFRET_BOSS_TIME_OUT;
            if (b.Info.m_byState == (byte)EBossState.eBOSS_PLAY)
            {
                JBossDamageInfo d;
                if (!b.Damage.TryGetValue(c.A.m_nAccountUID, out d))
                    b.Damage[c.A.m_nAccountUID] = d = new JBossDamageInfo { m_nAccountUID = c.A.m_nAccountUID, m_strNick = c.A.m_strNick };
                // the client reports its running total
                b.Info.m_fBossDamage += Math.Max(0f, fDamage - d.m_fDamage);
                d.m_fDamage = Math.Max(d.m_fDamage, fDamage);
                if (b.Info.m_fBossDamage >= b.MaxHP)
                {
                    b.Info.m_byState = (byte)EBossState.eBOSS_FINISH;
                    foreach (int nUID in b.Damage.Keys)
                    {
                        Account a = w.Get(nUID);
                        if (a != null && !a.BossRewards.Contains(b.Info.m_nBossUID))
                            a.BossRewards.Add(b.Info.m_nBossUID);
                    }
                }
            }
            bool bDead = b.Info.m_byState == (byte)EBossState.eBOSS_FINISH;
            bool bTop = b.Damage.Count > 0 && b.Damage.Values.OrderByDescending(x => x.m_fDamage).First().m_nAccountUID == c.A.m_nAccountUID;
            c.Out.Put(Rank(b)).Put(bDead).Put(bTop);
            return JError.eFRET_OK;
        }

        // Field: boss UID. Answer: boss UID, units, items, evolution stones.
        JError BossGetReward(Ctx c)
        {
            long nBossUID = c.L();
            if (!c.Acc.BossRewards.Remove(nBossUID))
                return JError.eFRET_REWARD_NOT_EXISTS;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            Drop(c, listUnit, listItem);
            c.Out.Put(nBossUID).Put(listUnit).Put(listItem).Put(new List<JRewardEvlStone> { w.RewardStone(c.Acc, 3) });
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // World boss (one for everyone; ranked by total damage)

        List<JWorldBossRankInfo> WorldBossRanks()
        {
            List<JWorldBossRankInfo> list = new List<JWorldBossRankInfo>();
            int nRank = 1;
            foreach (Account a in w.Accounts.Values.Where(x => x.WorldBossPoint > 0).OrderByDescending(x => x.WorldBossPoint))
                list.Add(new JWorldBossRankInfo { m_nAccountUID = a.Info.m_nAccountUID, m_strNick = a.Info.m_strNick, m_nRank = nRank++, m_fPoint = a.WorldBossPoint, m_byPlayCount = a.WorldBossPlayCount, m_nAccountExp = a.Info.m_nExp, m_sLeaderUnitID = w.LeaderUnitID(a) });
            return list;
        }

        int WorldBossRank(Ctx c)
        {
            JWorldBossRankInfo mine = WorldBossRanks().FirstOrDefault(x => x.m_nAccountUID == c.A.m_nAccountUID);
            return mine == null ? 0 : mine.m_nRank;
        }

        // A boss is up <prefix>MaintainTime minutes from its origin, then away <prefix>NextGenerateTime minutes,
        // and so on (xls.StaticInfo, in minutes as the world boss and raid pages read them): the world boss from the
        // server's start, a guild's raid boss from the guild's founding. Minutes left until it leaves (up) or comes (away).
        short BossMinutesLeft(string strPrefix, DateTime origin, out bool bUp)
        {
            int nUp = w.Tables.Statics.Int(strPrefix + "MaintainTime", 120);
            int nCycle = nUp + w.Tables.Statics.Int(strPrefix + "NextGenerateTime", 10080);
            int nAt = (int)(DateTime.Now - origin).TotalMinutes % nCycle;
            bUp = nAt < nUp;
            return (short)((bUp ? nUp : nCycle) - nAt);
        }

        // Answer: boss up, its monster ID, minutes left, own play count, own rank, ranked count, own damage.
        JError WorldBossList(Ctx c)
        {
            bool bUp;
            short sLeft = BossMinutesLeft("WorldBoss", w.Started, out bUp);
            c.Out.Put(bUp).Put(w.Tables.WorldBossIDs[0]).Put(sLeft).Put(c.Acc.WorldBossPlayCount).Put(WorldBossRank(c)).Put(WorldBossRanks().Count).Put(c.Acc.WorldBossPoint);
            return JError.eFRET_OK;
        }

        // Answer: the ranking.
        JError WorldBossRankList(Ctx c)
        {
            c.Out.Put(WorldBossRanks());
            return JError.eFRET_OK;
        }

        // Field: helper account UIDs. Answer: the helpers.
        JError WorldBossStart(Ctx c)
        {
            List<int> listHelper = c.ListI();
            bool bUp;
            BossMinutesLeft("WorldBoss", w.Started, out bUp);
            if (!bUp)
                return JError.eFRET_WORLD_BOSS_NOT_GENERATE;
            if (c.Acc.WorldBossPlayCount >= w.Tables.Statics.Int("WorldBossMaxJoinCount", 3))
                return JError.eFRTE_START_COUNT_MAX;
            c.Acc.WorldBossPlayCount++;
            c.Out.Put(listHelper.Select(n => Helper(c, n)).ToList());
            return JError.eFRET_OK;
        }

        // Fields: damage, cookie. Answer: own play count, own total damage.
        JError WorldBossFinish(Ctx c)
        {
            c.Acc.WorldBossPoint += c.F();
            c.Out.Put(c.Acc.WorldBossPlayCount).Put(c.Acc.WorldBossPoint);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // PVP (a rival's first party; alone, the account meets its own party)

        // The grade row of these points (xls.PVP).
        Row PVPGrade(short sPoint)
        {
            return w.Tables.PVPGrades.LastOrDefault(r => r.Int("MinPoint", 0) <= sPoint) ?? new Row();
        }

        // Answer: season, 1 when battles were fought since the last check, defeats and wins since then, points, PVP compasses, point change since then.
        JError PVPCheckLastPoint(Ctx c)
        {
            Account a = c.Acc;
            c.Out.Put((short)1).Put((byte)(a.PVPKill + a.PVPDefeat > 0 ? 1 : 0)).Put(a.PVPDefeat).Put(a.PVPKill).Put(a.PVPPoint).Put(c.A.m_sPVPCompass).Put((short)(a.PVPPoint - a.PVPSeenPoint));
            a.PVPKill = 0;
            a.PVPDefeat = 0;
            a.PVPSeenPoint = a.PVPPoint;
            return JError.eFRET_OK;
        }

        // Answer: rival's points, nick, account UID, leader unit UID and unit ID, PVP compasses.
        JError PVPReady(Ctx c)
        {
            Account rival = w.OtherAccount(c.Acc) ?? c.Acc;
            JUnitInfo leader = w.LeaderUnit(rival);
            c.Acc.PVPRival = rival.Info.m_nAccountUID;
            c.Out.Put(rival.PVPPoint).Put(rival.Info.m_strNick).Put(rival.Info.m_nAccountUID).Put(leader == null ? -1L : leader.m_nUnitUID).Put(leader == null ? (short)-1 : leader.m_sUnitID).Put(c.A.m_sPVPCompass);
            return JError.eFRET_OK;
        }

        // Answer: rival's party units by UID, their equipped items, their levels.
        JError PVPStart(Ctx c)
        {
            Account rival = w.Get(c.Acc.PVPRival);
            if (rival == null)
                return JError.eFRET_PVP_TARGET_NOT_EXIST;
            w.Recharge(c.Acc);
            if (c.A.m_sPVPCompass <= 0)
                return JError.eFRET_MONEY_NOT_ENOUGH;
            c.A.m_sPVPCompass--;
            Dictionary<long, JPVPUnitInfo> dictUnit = new Dictionary<long, JPVPUnitInfo>();
            List<JItemMinInfo> listItem = new List<JItemMinInfo>();
            Dictionary<long, short> dictLevel = new Dictionary<long, short>();
            Dictionary<long, JUnitDequeInfo> d;
            if (rival.Info.m_dictDequeUnit.TryGetValue(0, out d))
            {
                foreach (JUnitDequeInfo di in d.Values)
                {
                    JUnitInfo u;
                    if (!rival.Info.m_dictUnit.TryGetValue(di.m_nUnitUID, out u))
                        continue;
                    dictUnit[u.m_nUnitUID] = new JPVPUnitInfo { m_nUnitUID = u.m_nUnitUID, m_byUnitPosition = di.m_byUnitPosition, m_bLeader = di.m_bLeader, m_sUnitID = u.m_sUnitID, m_nUnitExp = u.m_nUnitExp, m_byUpgLv = u.m_byUpgLv, m_sLeaderSkillID = u.m_sLeaderSkillID };
                    dictLevel[u.m_nUnitUID] = 1;
                    listItem.AddRange(rival.Info.m_dictItem.Values.Where(i => i.m_nEquipUnitUID == u.m_nUnitUID));
                }
            }
            c.Out.Put(dictUnit).Put(listItem).Put(dictLevel);
            return JError.eFRET_OK;
        }

        // Fields: won, cookie. Answer: rival UID, first win (1/0), won (1/0), PVP compasses, gold held, points. Points and gold follow the grade's row of xls.PVP.
        JError PVPFinish(Ctx c)
        {
            bool bWin = c.Z();
            Account a = c.Acc;
            bool bFirst = bWin && a.PVPWins == 0;
            Row grade = PVPGrade(a.PVPPoint);
            int nGold = (int)(a.PVPPoint * grade.Float(bWin ? "WinGoldRate" : "LoseGoldRate", 0f));
            if (bWin)
            {
                a.PVPKill++;
                a.PVPWins++;
            }
            else
                a.PVPDefeat++;
            a.PVPPoint = (short)Math.Max(0, a.PVPPoint + grade.Int(bWin ? "WinPoint" : "LosePoint", 0));
            c.Out.Put(a.PVPRival).Put(bFirst ? 1 : 0).Put((short)(bWin ? 1 : 0)).Put(c.A.m_sPVPCompass).Put(w.AddMoney(a, EMoneyType.eGold, nGold)).Put(a.PVPPoint);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Guild raid (members fight in turn; the guild's points rank it)

        List<JGuildRaidUserRankInfo> RaidUsers(Guild g)
        {
            List<JGuildRaidUserRankInfo> list = new List<JGuildRaidUserRankInfo>();
            int nRank = 1;
            foreach (Account a in g.Members.Keys.Select(n => w.Get(n)).Where(a => a != null).OrderByDescending(a => a.RaidPoint))
                list.Add(new JGuildRaidUserRankInfo { m_nGuildUID = g.UID, m_nAccountUID = a.Info.m_nAccountUID, m_strAccountNick = a.Info.m_strNick, m_nRank = nRank++, m_fPoint = a.RaidPoint, m_byPlayCount = a.RaidPlayCount, m_nAccountExp = a.Info.m_nExp, m_sLeaderUnitID = w.LeaderUnitID(a) });
            return list;
        }

        List<JGuildRaidRankInfo> RaidGuilds()
        {
            List<JGuildRaidRankInfo> list = new List<JGuildRaidRankInfo>();
            int nRank = 1;
            foreach (Guild g in w.Guilds.Values.OrderByDescending(x => x.RaidPoint))
                list.Add(new JGuildRaidRankInfo { m_nGuildUID = g.UID, m_strGuildName = g.Name, m_nRank = nRank++, m_fPoint = g.RaidPoint });
            return list;
        }

        int RaidRank(Guild g)
        {
            JGuildRaidRankInfo r = RaidGuilds().FirstOrDefault(x => x.m_nGuildUID == g.UID);
            return r == null ? 0 : r.m_nRank;
        }

        // Answer: members' ranking, raid monster ID, own play count, own guild's rank, guild count, minutes left, raid up.
        JError GuildRaidGetList(Ctx c)
        {
            Guild g = w.GuildOf(c.Acc);
            if (g == null)
                return JError.eFRET_GUILD_RAID_JOIN_NOT;
            bool bUp;
            short sLeft = BossMinutesLeft("GuildRaid", g.Founded, out bUp);
            c.Out.Put(RaidUsers(g)).Put(w.Tables.RaidMonIDs[0]).Put(c.Acc.RaidPlayCount).Put(RaidRank(g)).Put(w.Guilds.Count).Put(sLeft).Put(bUp);
            return JError.eFRET_OK;
        }

        // Field: helper account UIDs (guild members taken along). Answer: the helpers.
        JError GuildRaidStart(Ctx c)
        {
            List<int> listHelper = c.ListI();
            Guild g = w.GuildOf(c.Acc);
            if (g == null)
                return JError.eFRET_GUILD_RAID_JOIN_NOT;
            bool bUp;
            BossMinutesLeft("GuildRaid", g.Founded, out bUp);
            if (!bUp)
                return JError.eFRET_GUILD_RAID_NOT_GENERATE;
            if (c.Acc.RaidPlayCount >= w.Tables.Statics.Int("GuildRaidMaxJoinCount", 3))
                return JError.eFRTE_START_COUNT_MAX;
            c.Out.Put(listHelper.Select(n => Helper(c, n)).ToList());
            return JError.eFRET_OK;
        }

        // Fields: damage (points), cookie. Answer: play count, own points.
        JError GuildRaidFinish(Ctx c)
        {
            float fDamage = c.F();
            Guild g = w.GuildOf(c.Acc);
            if (g == null)
                return JError.eFRET_GUILD_RAID_JOIN_NOT;
            c.Acc.RaidPlayCount++;
            c.Acc.RaidPoint += fDamage;
            g.RaidPoint += fDamage;
            c.Out.Put(c.Acc.RaidPlayCount).Put(c.Acc.RaidPoint);
            return JError.eFRET_OK;
        }

        // Answer: the guilds' ranking, own guild's rank.
        JError GuildRaidRank(Ctx c)
        {
            Guild g = w.GuildOf(c.Acc);
            c.Out.Put(RaidGuilds()).Put(g == null ? 0 : RaidRank(g));
            return JError.eFRET_OK;
        }

        JError GuildRaidUserRank(Ctx c)
        {
            Guild g = w.GuildOf(c.Acc);
            c.Out.Put(g == null ? new List<JGuildRaidUserRankInfo>() : RaidUsers(g));
            return JError.eFRET_OK;
        }
    }
}
