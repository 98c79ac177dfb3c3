// Stand-in for the game server's database: a small in-memory world of accounts, guilds and bosses, with the unit/item/shop tables read from data/Balance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JClass;
using JDict;

namespace GameServer
{
    // One row of a tab-separated table: column name -> text.
    public class Row : Dictionary<string, string>
    {
        public int Int(string strKey, int nDefault)
        {
            string str;
            int n;
            return TryGetValue(strKey, out str) && int.TryParse(str, out n) ? n : nDefault;
        }

        public float Float(string strKey, float fDefault)
        {
            string str;
            float f;
            return TryGetValue(strKey, out str) && float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : fDefault;
        }
    }

    // The tables the server draws from (units, items, shop); plain readers of data/Balance/xls.*.txt.
    public class Tables
    {
        public List<Row> Units = new List<Row>();
        public List<Row> Items = new List<Row>();
        public Dictionary<string, Row> Shop = new Dictionary<string, Row>();
        public List<Row> Achieves = new List<Row>();
        public List<short> BossIDs = new List<short>();
        public Dictionary<short, float> BossHP = new Dictionary<short, float>();
        public List<short> WeeklyDunIDs = new List<short>();
        public short WeeklyDay;
        public List<short> RaidMonIDs = new List<short>();
        public List<Row> UnitGrades = new List<Row>();
        public List<Row> ItemGrades = new List<Row>();
        public List<Row> UnitLevels = new List<Row>();
        public List<Row> AccountLevels = new List<Row>();
        public List<Row> DonateBuy = new List<Row>();
        public List<Row> GuildBuffBuy = new List<Row>();
        public List<short> WorldBossIDs = new List<short>();
        public List<Row> PVPGrades = new List<Row>();
        public List<Row> AttendRewards = new List<Row>();
        public List<Row> LvUpRewards = new List<Row>();
        public List<Row> Dungeons = new List<Row>();
        public List<Row> TowerFloors = new List<Row>();
        public Row Statics = new Row();

        public Tables(string strDataDir)
        {
            string strDir = Path.Combine(strDataDir ?? "data", "Balance");
            Units = Read(strDir, "xls.Unit").Where(r => r.Int("UnitID", -1) >= 0).ToList();
            Items = Read(strDir, "xls.Item").Where(r => r.Int("ItemID", -1) >= 0).ToList();
            foreach (Row r in Read(strDir, "xls.Shop"))
            {
                if (r.ContainsKey("ProductID"))
                    Shop[r["ProductID"]] = r;
            }
            Achieves = Read(strDir, "xls.Achieve").Where(r => r.Int("AchieveID", -1) >= 0).ToList();
            // The bosses a summon picks from: the monsters of level 1 (Monster_0..Monster_4), with their HP at that level.
            Row rowBoss = Read(strDir, "xls.Boss").FirstOrDefault(r => r.Int("BossLv", 0) == 1) ?? new Row();
            BossIDs = Enumerable.Range(0, 5).Select(i => (short)rowBoss.Int("Monster_" + i, -1)).Where(id => id > 0).ToList();
            foreach (Row r in Read(strDir, "xls.Monster"))
                BossHP[(short)r.Int("MonsterID", -1)] = r.Int("HP", 0) * rowBoss.Float("HPRate_0", 1f);
            // The dimension dungeons open now: those of the first weekly row (its day).
            Row rowWeekly = Read(strDir, "xls.WeeklyDungeon").FirstOrDefault() ?? new Row();
            WeeklyDay = (short)rowWeekly.Int("Weekly", 0);
            WeeklyDunIDs = Enumerable.Range(1, 5).Select(i => (short)rowWeekly.Int("OpenDunID" + i, -1)).Where(id => id > 0).ToList();
            RaidMonIDs = FirstColumn(Read(strDir, "xls.GuildRaidMon"));
            UnitGrades = Read(strDir, "xls.UnitGrade");
            ItemGrades = Read(strDir, "xls.ItemGrade");
            UnitLevels = Read(strDir, "xls.UnitLevel");
            AccountLevels = Read(strDir, "xls.AccountLevel");
            DonateBuy = Read(strDir, "xls.GuildDonateBuy");
            GuildBuffBuy = Read(strDir, "xls.GuildBuffBuy");
            WorldBossIDs = Read(strDir, "xls.WorldBossMon").Select(r => (short)r.Int("WorldBossMonID", 1)).ToList();
            PVPGrades = Read(strDir, "xls.PVP").OrderBy(r => r.Int("MinPoint", 0)).ToList();
            Statics = Read(strDir, "xls.StaticInfo").FirstOrDefault() ?? Statics;
            AttendRewards = Read(strDir, "xls.RewardAttend");
            LvUpRewards = Read(strDir, "xls.RewardLvUp");
            Dungeons = Read(strDir, "xls.Dungeon");
            TowerFloors = Read(strDir, "xls.TowerDungeon");

            if (Units.Count == 0)
                Units.Add(new Row { { "UnitID", "1" }, { "Grade", "1" }, { "SellGold", "100" } });
            if (Items.Count == 0)
                Items.Add(new Row { { "ItemID", "1" }, { "Grade", "1" }, { "SellGold", "100" }, { "Type", "0" } });
            if (BossIDs.Count == 0)
                BossIDs.Add(1);
            if (WeeklyDunIDs.Count == 0)
                WeeklyDunIDs.Add(1);
            if (RaidMonIDs.Count == 0)
                RaidMonIDs.Add(1);
            if (WorldBossIDs.Count == 0)
                WorldBossIDs.Add(1);
        }

        // Header line of column names, then one row a line (as JUtil.ReadTabTxt reads them).
        static List<Row> Read(string strDir, string strName)
        {
            List<Row> list = new List<Row>();
            string strPath = Path.Combine(strDir, strName + ".txt");
            if (!File.Exists(strPath))
                return list;
            string[] arLines = File.ReadAllText(strPath).Replace("\r", "").Split('\n');
            if (arLines.Length == 0)
                return list;
            string[] arKeys = arLines[0].Split('\t');
            for (int i = 1; i < arLines.Length; ++i)
            {
                if (arLines[i].Trim().Length == 0)
                    continue;
                string[] arValues = arLines[i].Split('\t');
                Row row = new Row();
                for (int k = 0; k < arKeys.Length && k < arValues.Length; ++k)
                {
                    if (arKeys[k].Length > 0)
                        row[arKeys[k]] = arValues[k];
                }
                list.Add(row);
            }
            return list;
        }

        static List<short> FirstColumn(List<Row> rows)
        {
            List<short> list = new List<short>();
            foreach (Row r in rows)
            {
                short s;
                if (r.Count > 0 && short.TryParse(r.Values.First(), out s))
                    list.Add(s);
            }
            return list;
        }

        public Row Unit(short sUnitID)
        {
            return Units.FirstOrDefault(r => r.Int("UnitID", -1) == sUnitID);
        }

        public Row Item(short sItemID)
        {
            return Items.FirstOrDefault(r => r.Int("ItemID", -1) == sItemID);
        }

        public Row Dungeon(short sDunID)
        {
            return Dungeons.FirstOrDefault(r => r.Int("DungeonID", -1) == sDunID) ?? new Row();
        }

        public Row TowerFloor(short sFloor)
        {
            return TowerFloors.FirstOrDefault(r => r.Int("Floor", -1) == sFloor) ?? new Row();
        }

        public Row UnitGrade(int nGrade)
        {
            return UnitGrades.FirstOrDefault(r => r.Int("Grade", -1) == nGrade) ?? new Row();
        }

        public Row ItemGrade(int nGrade)
        {
            return ItemGrades.FirstOrDefault(r => r.Int("Grade", -1) == nGrade) ?? new Row();
        }

        // Level of a unit's exp as the client counts it: the first level whose required exp is not reached, at most the grade's maximum.
        public int UnitLevel(int nGrade, int nExp)
        {
            int nMaxLv = UnitGrade(nGrade).Int("MaxLevel", 1);
            for (int nLv = 1; nLv <= nMaxLv; ++nLv)
            {
                Row r = UnitLevels.FirstOrDefault(x => x.Int("UnitLevel", -1) == nLv);
                if (r != null && nExp < r.Int("RequireExp", 0))
                    return nLv;
            }
            return nMaxLv;
        }

        // Level of an account's exp as the client counts it (JDictSettings.GetAccountLv): the first level whose required exp is not reached (-1: the last level).
        public int AccountLevel(int nExp)
        {
            Row r = AccountLevels.FirstOrDefault(x => nExp < x.Int("RequireExp", 0) || x.Int("RequireExp", 0) == -1);
            return r == null ? 1 : r.Int("Level", 1);
        }
    }

    public class Account
    {
        public JAccountInfo Info = new JAccountInfo();
        public string Password = string.Empty;
        public string DeviceID = string.Empty;
        public HashSet<int> Friends = new HashSet<int>();
        public HashSet<int> ReqToMe = new HashSet<int>();
        public HashSet<int> ReqByMe = new HashSet<int>();
        public Dictionary<int, DateTime> PointSent = new Dictionary<int, DateTime>();
        public List<JPostList> Posts = new List<JPostList>();
        public Dictionary<short, JAchieveInfo> Achieves = new Dictionary<short, JAchieveInfo>();
        public Dictionary<short, byte> AchievesDone = new Dictionary<short, byte>();	// steps completed since the last answer
        public HashSet<int> GuildReqs = new HashSet<int>();
        public List<long> BossRewards = new List<long>();
        public short PVPPoint = 1000;
        public short PVPKill;
        public short PVPDefeat;
        public short PVPWins;
        public short PVPSeenPoint = 1000;
        public int PVPRival = -1;
        public short DunID = -1;
        public byte DunDiff;
        public DateTime NextSummon = DateTime.MinValue;
        public byte RaidPlayCount;
        public float RaidPoint;
        public float WorldBossPoint;
        public byte WorldBossPlayCount;
        public int PendingAuthNum;
        public string PendingProductID = string.Empty;
        public DateTime LastDailyCubic = DateTime.MinValue;
        public bool ReviewRewarded;
        public string Recommender = string.Empty;
        public int RecommendCount;
        public DateTime LastConnect = DateTime.Now;
        public DateTime[] NextCompass = new DateTime[4];	// when the adventure, boss, PVP and DIM compasses gain one
        public DateTime LastLogin = DateTime.MinValue;

        public JAccountInfo A { get { return Info; } }
    }

    public class Guild
    {
        public int UID;
        public string Name = string.Empty;
        public string Intro = string.Empty;
        public byte Grade = 1;
        public int DonatePoint;
        public string BuffID = string.Empty;
        public DateTime BuffEnd = DateTime.MinValue;
        public Dictionary<int, byte> Members = new Dictionary<int, byte>();    // account UID -> user grade (0 master, 1 elder, 2 member)
        public Dictionary<int, int> WeekDonate = new Dictionary<int, int>();
        public HashSet<int> JoinReqs = new HashSet<int>();
        public List<JChatGuildMsg> Chat = new List<JChatGuildMsg>();
        public float RaidPoint;
        public DateTime Founded = DateTime.Now;
    }

    public class Boss
    {
        public JBossListInfo Info = new JBossListInfo();
        public float MaxHP = 10000f;
        public DateTime End;
        public Dictionary<int, JBossDamageInfo> Damage = new Dictionary<int, JBossDamageInfo>();
    }

    public class World
    {
        public const int StartGold = 100000;
        public const int StartCubic = 1000;
        public const short StartCompass = 20;
        public const int SlotExtendStep = 5;
        public const int ChatChannels = 10;

        public readonly object Lock = new object();
        public Tables Tables;
        public Random Rand = new Random();
        public Dictionary<int, Account> Accounts = new Dictionary<int, Account>();
        public Dictionary<int, Guild> Guilds = new Dictionary<int, Guild>();
        public Dictionary<long, Boss> Bosses = new Dictionary<long, Boss>();
        public DateTime Started = DateTime.Now;

        int m_nNextAccountUID = 1000;
        int m_nNextGuildUID = 1;
        long m_nNextUID = 1;
        int m_nNextAuthNum = 5000;

        public World(string strDataDir)
        {
            Tables = new Tables(strDataDir);
        }

        public long NewUID() { return m_nNextUID++; }
        public int NewAuthNum() { return m_nNextAuthNum++; }
        public int NewGuildUID() { return m_nNextGuildUID++; }

        // JNetRobot's accounts (RobotMgr stress test)
        public static bool IsRobot(string strMail)
        {
            return strMail.EndsWith("@jcrrobot", StringComparison.OrdinalIgnoreCase);
        }

        public Account FindByMail(string strMail)
        {
            return Accounts.Values.FirstOrDefault(a => string.Equals(a.Info.m_strMail, strMail, StringComparison.OrdinalIgnoreCase));
        }

        public Account FindByNick(string strNick)
        {
            return Accounts.Values.FirstOrDefault(a => a.Info.m_strNick.Length > 0 && a.Info.m_strNick == strNick);
        }

        public Account Get(int nAccountUID)
        {
            Account acc;
            return Accounts.TryGetValue(nAccountUID, out acc) ? acc : null;
        }

        public Guild GuildOf(Account acc)
        {
            Guild g;
            return Guilds.TryGetValue(acc.Info.m_jGuildInfo.m_nGuildUID, out g) ? g : null;
        }

        // A new account: money, compass keys, a party of a few units and a few items from the tables.
        public Account Create(string strMail, string strPassword)
        {
            Account acc = new Account();
            JAccountInfo a = acc.Info;
            a.m_nAccountUID = m_nNextAccountUID++;
            a.m_strMail = strMail;
            acc.Password = strPassword;
            a.m_nGold = StartGold;
            a.m_nCubic = StartCubic;
            a.m_byUnitLimitCount = (byte)Tables.Statics.Int("UnitLimitCount", 50);
            a.m_byItemLimitCount = (byte)Tables.Statics.Int("ItemLimitCount", 50);
            a.m_sAdvCompass = (short)Tables.Statics.Int("Adv_Compass_Max", StartCompass);
            a.m_sBossCompass = (short)Tables.Statics.Int("Boss_Compass_Max", StartCompass);
            a.m_sPVPCompass = (short)Tables.Statics.Int("PVP_Compass_Max", StartCompass);
            a.m_sDIMCompass = (short)Tables.Statics.Int("Dim_Compass_Max", StartCompass);
            a.m_sFriendPoint = 100;
            a.m_sAuthCode = (short)Rand.Next(1, short.MaxValue);
            a.m_byDunProgressLv = 0;
            a.m_sDunProgressID = 1;     // the first adventure dungeon is open
            a.m_byAttendDay = 1;
            a.m_bPushMsg = true;
            a.m_sTowerFloor = 1;
            foreach (EUnitAttr eAttr in new EUnitAttr[] { EUnitAttr.eRED, EUnitAttr.eBLUE, EUnitAttr.eGREEN, EUnitAttr.eWHITE, EUnitAttr.eBLACK })
                a.m_dictEvlStone[eAttr] = 5;

            byte byPos = 0;
            foreach (Row r in Tables.Units.Take(3))
            {
                JUnitInfo u = AddUnit(acc, (short)r.Int("UnitID", 1));
                if (!a.m_dictDequeUnit.ContainsKey(0))
                    a.m_dictDequeUnit[0] = new Dictionary<long, JUnitDequeInfo>();
                a.m_dictDequeUnit[0][u.m_nUnitUID] = new JUnitDequeInfo { m_nUnitUID = u.m_nUnitUID, m_byPartyIdx = 0, m_byUnitPosition = byPos, m_bLeader = byPos == 0 };
                if (byPos == 0)
                    a.m_nRepresentUnitUID = u.m_nUnitUID;
                ++byPos;
            }
            foreach (Row r in Tables.Items.Take(3))
                AddItem(acc, (short)r.Int("ItemID", 1));

            acc.Posts.Add(new JPostList { m_nPostUID = NewUID(), m_strSenderNick = "GM", m_byPostType = (byte)EPostType.eEvent, m_strPostType = "Welcome", m_byRewardType = (byte)EMoneyType.eCubic, m_nValue = 100, m_nRemainTime = 7 * 24 });
            Accounts[a.m_nAccountUID] = acc;
            return acc;
        }

        public JUnitInfo AddUnit(Account acc, short sUnitID)
        {
            JUnitInfo u = new JUnitInfo { m_nUnitUID = NewUID(), m_sUnitID = sUnitID };
            acc.Info.m_dictUnit[u.m_nUnitUID] = u;
            if (!acc.Info.m_dictUnitBook.ContainsKey(sUnitID))
                acc.Info.m_dictUnitBook[sUnitID] = false;
            return u;
        }

        public JItemInfo AddItem(Account acc, short sItemID)
        {
            Row r = Tables.Item(sItemID) ?? new Row();
            JItemInfo i = new JItemInfo { m_nItemUID = NewUID(), m_sItemID = sItemID, m_fValue1 = Roll(r, 1), m_fValue2 = Roll(r, 2) };
            acc.Info.m_dictItem[i.m_nItemUID] = i;
            return i;
        }

        // An ability value of the item's row, between its MinValue_n and MaxValue_n.
        float Roll(Row r, int n)
        {
            float fMin = r.Float("MinValue_" + n, 1f);
            return fMin + (float)Rand.NextDouble() * (r.Float("MaxValue_" + n, fMin) - fMin);
        }

        // The compasses gain one every Xxx_Compass_RecTime minutes up to Xxx_Compass_Max (xls.StaticInfo); a full one's
        // timer stands at a whole period. Sets the seconds left to the next one.
        public void Recharge(Account acc)
        {
            JAccountInfo a = acc.Info;
            a.m_sAdvCompass = Recharge(acc, 0, "Adv", a.m_sAdvCompass, out a.m_nAdvRemainTime);
            a.m_sBossCompass = Recharge(acc, 1, "Boss", a.m_sBossCompass, out a.m_nBossRemainTime);
            a.m_sPVPCompass = Recharge(acc, 2, "PVP", a.m_sPVPCompass, out a.m_nPVPRemainTime);
            a.m_sDIMCompass = Recharge(acc, 3, "Dim", a.m_sDIMCompass, out a.m_nDimRemainTime);
        }

        short Recharge(Account acc, int nKind, string strKind, short sCount, out int nRemainSec)
        {
            int nMax = Tables.Statics.Int(strKind + "_Compass_Max", StartCompass);
            TimeSpan period = TimeSpan.FromMinutes(Tables.Statics.Int(strKind + "_Compass_RecTime", 5));
            DateTime now = DateTime.Now;
            if (acc.NextCompass[nKind] == DateTime.MinValue)
                acc.NextCompass[nKind] = now + period;
            for (; sCount < nMax && acc.NextCompass[nKind] <= now; ++sCount)
                acc.NextCompass[nKind] += period;
            if (sCount >= nMax)
                acc.NextCompass[nKind] = now + period;
            nRemainSec = (int)Math.Ceiling((acc.NextCompass[nKind] - now).TotalSeconds);
            return sCount;
        }

        // A unit ID of at least (or exactly) the grade, any when the table has none.
        public short RandomUnitID(int nGrade, bool bExact = false)
        {
            List<Row> rows = Tables.Units.Where(r => bExact ? r.Int("Grade", 1) == nGrade : r.Int("Grade", 1) >= nGrade).ToList();
            if (rows.Count == 0)
                rows = Tables.Units;
            return (short)rows[Rand.Next(rows.Count)].Int("UnitID", 1);
        }

        // With a type (W or A): of that type and not upgrade-only, as JDictItem.GetRandomReward's lists; of its highest grade when the table has none of the grade.
        public short RandomItemID(int nGrade, bool bExact = false, string strType = null)
        {
            List<Row> kind = Tables.Items.Where(r => strType == null || r.GetValueOrDefault("Type") == strType && r.GetValueOrDefault("OnlyUpg") != "O").ToList();
            List<Row> rows = kind.Where(r => bExact ? r.Int("Grade", 1) == nGrade : r.Int("Grade", 1) >= nGrade).ToList();
            if (rows.Count == 0 && strType != null && kind.Count > 0)
            {
                int nTop = kind.Max(k => k.Int("Grade", 1));
                rows = kind.Where(r => r.Int("Grade", 1) == nTop).ToList();
            }
            if (rows.Count == 0)
                rows = Tables.Items;
            return (short)rows[Rand.Next(rows.Count)].Int("ItemID", 1);
        }

        public int UnitSlots(Account acc) { return acc.Info.m_byUnitLimitCount; }
        public int ItemSlots(Account acc) { return acc.Info.m_byItemLimitCount; }
        public bool UnitsFull(Account acc, int nAdd) { return acc.Info.m_dictUnit.Count + nAdd > UnitSlots(acc); }
        public bool ItemsFull(Account acc, int nAdd) { return acc.Info.m_dictItem.Count + nAdd > ItemSlots(acc); }

        public int UnitGrade(JUnitInfo u)
        {
            Row r = Tables.Unit(u.m_sUnitID);
            return r == null ? 1 : r.Int("Grade", 1);
        }

        public int ItemGrade(JItemInfo i)
        {
            Row r = Tables.Item(i.m_sItemID);
            return r == null ? 1 : r.Int("Grade", 1);
        }

        public int UnitSellGold(JUnitInfo u)
        {
            return Tables.UnitGrade(UnitGrade(u)).Int("SellGold", 100);
        }

        public int ItemSellGold(JItemInfo i)
        {
            return Tables.ItemGrade(ItemGrade(i)).Int("SellGold", 100);
        }

        public bool InDeque(Account acc, long nUnitUID)
        {
            return acc.Info.m_dictDequeUnit.Values.Any(d => d.ContainsKey(nUnitUID));
        }

        // Removes a unit with its equipment links, party places and costume.
        public void RemoveUnit(Account acc, long nUnitUID)
        {
            JAccountInfo a = acc.Info;
            a.m_dictUnit.Remove(nUnitUID);
            JItemEquipUID eq;
            if (a.m_dictItemEquip.TryGetValue(nUnitUID, out eq))
            {
                foreach (long nItemUID in new long[] { eq.m_nWeaponUID, eq.m_nAccessoryUID })
                {
                    JItemInfo i;
                    if (a.m_dictItem.TryGetValue(nItemUID, out i))
                        i.m_nEquipUnitUID = -1;
                }
                a.m_dictItemEquip.Remove(nUnitUID);
            }
            foreach (Dictionary<long, JUnitDequeInfo> d in a.m_dictDequeUnit.Values)
                d.Remove(nUnitUID);
            a.m_dicCostumeEquip.Remove(nUnitUID);
        }

        public void RemoveItem(Account acc, long nItemUID)
        {
            JAccountInfo a = acc.Info;
            JItemInfo i;
            if (a.m_dictItem.TryGetValue(nItemUID, out i) && i.m_nEquipUnitUID != -1)
                Unequip(acc, i);
            a.m_dictItem.Remove(nItemUID);
        }

        public void Unequip(Account acc, JItemInfo i)
        {
            JItemEquipUID eq;
            if (acc.Info.m_dictItemEquip.TryGetValue(i.m_nEquipUnitUID, out eq))
            {
                if (eq.m_nWeaponUID == i.m_nItemUID) eq.m_nWeaponUID = -1;
                if (eq.m_nAccessoryUID == i.m_nItemUID) eq.m_nAccessoryUID = -1;
                if (eq.m_nWeaponUID == -1 && eq.m_nAccessoryUID == -1)
                    acc.Info.m_dictItemEquip.Remove(i.m_nEquipUnitUID);
            }
            i.m_nEquipUnitUID = -1;
        }

        // Counts toward the achievements of a goal type (xls.Achieve): m_byStep is the step being run
        // (past the last one when all are done), m_nCurValue the count so far; a step reached is reported in the next answer.
        public void Progress(Account acc, EAchiGoalType eGoal, int nAdd)
        {
            foreach (IGrouping<int, Row> rows in Tables.Achieves.Where(r => r.Int("GoalType", -1) == (int)eGoal).GroupBy(r => r.Int("AchieveID", -1)))
            {
                short sID = (short)rows.Key;
                JAchieveInfo info;
                if (!acc.Achieves.TryGetValue(sID, out info))
                    acc.Achieves[sID] = info = new JAchieveInfo { m_sAchieveID = sID, m_byStep = 1 };
                info.m_nCurValue += nAdd;
                Row step;
                while ((step = rows.FirstOrDefault(r => r.Int("Step", 0) == info.m_byStep)) != null && info.m_nCurValue >= step.Int("GoalValue", 0))
                    acc.AchievesDone[sID] = info.m_byStep++;
            }
        }

        // Adds an amount of a money kind; returns the amount held afterwards.
        public int AddMoney(Account acc, EMoneyType eType, int nValue)
        {
            JAccountInfo a = acc.Info;
            switch (eType)
            {
                case EMoneyType.eGold: a.m_nGold += nValue; return a.m_nGold;
                case EMoneyType.eCubic: a.m_nCubic += nValue; return a.m_nCubic;
                case EMoneyType.eAdvCompass: a.m_sAdvCompass += (short)nValue; return a.m_sAdvCompass;
                case EMoneyType.eBossCompass: a.m_sBossCompass += (short)nValue; return a.m_sBossCompass;
                case EMoneyType.eDimCompass: a.m_sDIMCompass += (short)nValue; return a.m_sDIMCompass;
                case EMoneyType.eFriendPoint: a.m_sFriendPoint += (short)nValue; return a.m_sFriendPoint;
                case EMoneyType.eSpeakerItem: a.m_sSpeakerItemNum += (short)nValue; return a.m_sSpeakerItemNum;
                case EMoneyType.eRedStone: return AddStone(acc, EUnitAttr.eRED, nValue);
                case EMoneyType.eBlueStone: return AddStone(acc, EUnitAttr.eBLUE, nValue);
                case EMoneyType.eGreenStone: return AddStone(acc, EUnitAttr.eGREEN, nValue);
                case EMoneyType.eWhiteStone: return AddStone(acc, EUnitAttr.eWHITE, nValue);
                case EMoneyType.eBlackStone: return AddStone(acc, EUnitAttr.eBLACK, nValue);
            }
            return nValue;
        }

        public int Money(Account acc, EMoneyType eType)
        {
            return AddMoney(acc, eType, 0);
        }

        int AddStone(Account acc, EUnitAttr eAttr, int nValue)
        {
            short s;
            acc.Info.m_dictEvlStone.TryGetValue(eAttr, out s);
            s += (short)nValue;
            acc.Info.m_dictEvlStone[eAttr] = s;
            return s;
        }

        public JRewardEvlStone RewardStone(Account acc, short sCount)
        {
            EUnitAttr eAttr = (EUnitAttr)Rand.Next(0, (int)EUnitAttr.eALL);
            return new JRewardEvlStone { m_eAttr = eAttr, m_sGetValue = sCount, m_sCurValue = (short)AddStone(acc, eAttr, sCount) };
        }

        public JFriendInfo FriendInfo(Account acc)
        {
            Guild g = GuildOf(acc);
            JFriendInfo f = new JFriendInfo();
            f.m_nAccountUID = acc.Info.m_nAccountUID;
            f.m_nAccountExp = acc.Info.m_nExp;
            f.m_strNick = acc.Info.m_strNick;
            f.m_sUnitID = LeaderUnitID(acc);
            f.m_sLastConnectTime = (short)Math.Min(short.MaxValue, (DateTime.Now - acc.LastConnect).TotalMinutes);
            f.m_byFriendCount = (byte)Math.Min(255, acc.Friends.Count);
            f.m_strGuildName = g == null ? string.Empty : g.Name;
            return f;
        }

        public JUnitInfo LeaderUnit(Account acc)
        {
            JUnitInfo u;
            if (acc.Info.m_dictUnit.TryGetValue(acc.Info.m_nRepresentUnitUID, out u))
                return u;
            Dictionary<long, JUnitDequeInfo> d;
            if (acc.Info.m_dictDequeUnit.TryGetValue(0, out d))
            {
                foreach (JUnitDequeInfo di in d.Values.OrderByDescending(x => x.m_bLeader))
                {
                    if (acc.Info.m_dictUnit.TryGetValue(di.m_nUnitUID, out u))
                        return u;
                }
            }
            return acc.Info.m_dictUnit.Values.FirstOrDefault();
        }

        public short LeaderUnitID(Account acc)
        {
            JUnitInfo u = LeaderUnit(acc);
            return u == null ? (short)-1 : u.m_sUnitID;
        }

        // A helper/enemy unit taken from another account's leader (or the account's own when alone).
        public JCollegueUnitInfo CollegueUnit(Account acc)
        {
            JCollegueUnitInfo c = new JCollegueUnitInfo();
            JUnitInfo u = LeaderUnit(acc);
            c.m_nAccountUID = acc.Info.m_nAccountUID;
            if (u != null)
            {
                c.m_nUnitUID = u.m_nUnitUID;
                c.m_sUnitID = u.m_sUnitID;
                c.m_nUnitExp = u.m_nUnitExp;
                c.m_byUnitUpgLv = u.m_byUpgLv;
                c.m_sLeaderSkillID = u.m_sLeaderSkillID;
                short sCostume;
                if (acc.Info.m_dicCostumeEquip.TryGetValue(u.m_nUnitUID, out sCostume))
                    c.m_sCostumeID = sCostume;
                foreach (JItemInfo i in acc.Info.m_dictItem.Values.Where(x => x.m_nEquipUnitUID == u.m_nUnitUID))
                    c.m_listItemInfo.Add(i);
            }
            return c;
        }

        public Account OtherAccount(Account acc)
        {
            List<Account> list = Accounts.Values.Where(a => a != acc && a.Info.m_dictUnit.Count > 0).ToList();
            return list.Count == 0 ? null : list[Rand.Next(list.Count)];
        }

        public JGuildUserListInfo GuildUser(Guild g, Account acc)
        {
            byte byGrade = 2;
            if (g != null)
                g.Members.TryGetValue(acc.Info.m_nAccountUID, out byGrade);
            int nWeek = 0;
            if (g != null)
                g.WeekDonate.TryGetValue(acc.Info.m_nAccountUID, out nWeek);
            return new JGuildUserListInfo
            {
                m_nAccountUID = acc.Info.m_nAccountUID,
                m_sLeaderUnitID = LeaderUnitID(acc),
                m_nAccountExp = acc.Info.m_nExp,
                m_strNick = acc.Info.m_strNick,
                m_byUserGrade = byGrade,
                m_sLastConnectTime = 0,
                m_nWeekDonatePoint = nWeek,
                m_nTotDonatePoint = nWeek,
            };
        }

        public JGuildInfo GuildInfo(Guild g)
        {
            JGuildInfo info = new JGuildInfo();
            if (g == null)
                return info;
            info.m_nGuildUID = g.UID;
            info.m_strGuildName = g.Name;
            info.m_strGuildIntro = g.Intro;
            info.m_byGuildGrade = g.Grade;
            info.m_nDonatePoint = g.DonatePoint;
            foreach (int nUID in g.Members.Keys)
            {
                Account m = Get(nUID);
                if (m != null)
                    info.m_listGuildUserList.Add(GuildUser(g, m));
            }
            return info;
        }

        public JGuildListInfo GuildListInfo(Guild g)
        {
            Account master = Get(g.Members.FirstOrDefault(kv => kv.Value == 0).Key);
            return new JGuildListInfo { m_nGuildUID = g.UID, m_byGuildGrade = g.Grade, m_strGuildName = g.Name, m_strGuildMasterNick = master == null ? string.Empty : master.Info.m_strNick };
        }

        // Links an account to a guild (or unlinks it with null).
        public void SetGuild(Account acc, Guild g, byte byGrade)
        {
            JGuildDynamicInfo d = acc.Info.m_jGuildInfo;
            if (g == null)
            {
                acc.Info.m_jGuildInfo = new JGuildDynamicInfo();
                return;
            }
            g.Members[acc.Info.m_nAccountUID] = byGrade;
            d.m_nGuildUID = g.UID;
            d.m_strGuildName = g.Name;
            d.m_byGuildGrade = g.Grade;
            d.m_strGuildBuffID = g.BuffID;
            acc.GuildReqs.Clear();
            foreach (Guild other in Guilds.Values)
                other.JoinReqs.Remove(acc.Info.m_nAccountUID);
        }

        public void RefreshGuildInfo(Account acc)
        {
            Guild g = GuildOf(acc);
            if (g == null)
            {
                if (acc.Info.m_jGuildInfo.m_nGuildUID != -1)
                    SetGuild(acc, null, 0);
                return;
            }
            JGuildDynamicInfo d = acc.Info.m_jGuildInfo;
            d.m_strGuildName = g.Name;
            d.m_byGuildGrade = g.Grade;
            d.m_strGuildBuffID = g.BuffEnd > DateTime.Now ? g.BuffID : string.Empty;
            d.m_sGuildBuffRemainTime = (short)Math.Max(0, Math.Min(short.MaxValue, (g.BuffEnd - DateTime.Now).TotalMinutes));
        }
    }
}
