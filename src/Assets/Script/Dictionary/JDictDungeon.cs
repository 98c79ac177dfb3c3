/*
 * Holds the dungeon data tables and answers lookups on them. LoadInfo must run first: it reads six
 * sheets from one tab-separated file and fills dungeons with their per-difficulty stats, chapter
 * membership, the previous/next chain of dungeon IDs, normal and boss monster placement patterns,
 * weekly open lists and tower floors. The query methods then only read these dictionaries. A
 * dungeon ID resolves to a chapter, a pattern, a boss or a reward, and the chain plus each
 * dungeon's AppearDunDiff drive how progress moves from one dungeon and difficulty to the next.
 */
namespace JDict
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using UtilSys;

    public class JDictMonPatternBase
    {
        private static byte maxRow = 3;
        protected byte m_byExcelIndex;

        public JDictMonPatternBase()
        { }

        /// <summary>
        /// Write-only; the subclass constructors assign m_byExcelIndex directly rather than through
        /// this setter.
        /// </summary>
        public byte i { set { m_byExcelIndex = value; } }
        /// <summary>
        /// Maps a 0-based cell index onto a board three rows deep: x is index / 3 and z is 2 -
        /// index % 3, so rows count from the far end. Index 7 gives x = 2 and z = 2 - (7 - 6) = 1;
        /// the 15 cells the loader reads span x 0..4.
        /// </summary>
        public int x { get { return m_byExcelIndex / maxRow; } }
        public int z { get { return (maxRow - 1) - (m_byExcelIndex - (maxRow * x)); } }
    }

    /// <summary>
    /// One cell of a normal monster pattern: its cell index plus the placement type read from the
    /// sheet.
    /// </summary>
    public class JDictMonRanPattern : JDictMonPatternBase
    {
        public EMonPattType m_ePattType;

        public JDictMonRanPattern(byte byIdx, EMonPattType eType)
        {
            m_byExcelIndex = byIdx;
            m_ePattType = eType;
        }
    }

    /// <summary>
    /// One cell of a boss pattern: its cell index plus the monster ID placed there.
    /// </summary>
    public class JDictMonBossPattern : JDictMonPatternBase
    {
        public Int16 m_sMonID = -1;
        public JDictMonBossPattern(byte byIdx, Int16 sMonID)
        {
            m_byExcelIndex = byIdx;
            m_sMonID = sMonID;
        }
    }

    /// <summary>
    /// Per-difficulty settings for one dungeon: up to three reward box IDs, attack and HP rates,
    /// gold, experience, and the compass cost that GetUseCompass returns.
    /// </summary>
    public class JDictDunLvInfo
    {
        public EDunLv m_eDunLv;
        public List<Int16> m_listRewardBoxID;
        public float m_fAtkRate;
        public float m_fHPRate;
        public int m_nGold;
        public int m_nExp;
        public Int16 m_sCompassCost;

        public JDictDunLvInfo()
        {
            m_eDunLv = EDunLv.eMAX;
            m_listRewardBoxID = new List<Int16>();
            m_fAtkRate = 0.0f;
            m_fHPRate = 0.0f;
            m_nGold = 0;
            m_nExp = 0;
            m_sCompassCost = 0;
        }
    }


    /// <summary>
    /// One row of the Dungeon sheet. m_listMonPat holds up to five pattern names that
    /// GetJacoPattern chooses between, m_strBosPat names an entry of the boss pattern table, and
    /// m_dictDunLvInfo gets one entry per difficulty below eMAX.
    /// </summary>
    public class JDictDungeonInfo
    {
        public Int16 m_sDungeonID;
        public EDunType m_eDunType;

        // 맵 속성
        public EUnitAttr eAttr;

        public String m_strChapter;
        public String m_strName;
        public List<String> m_listMonPat;
        public String m_strBosPat;
        public Int16 m_sBossID;
        public String m_strMonGroup;
        public String m_strStoryExplain;
        /// <summary>
        /// GetNextDungeonInfo and GetBeforeDungeon compare this with the player's difficulty to
        /// pass over dungeons that are not open at that difficulty.
        /// </summary>
        public EDunLv m_eAppearDunDiff;

        public Dictionary<EDunLv, JDictDunLvInfo> m_dictDunLvInfo;

        public JDictDungeonInfo()
        {
            m_sDungeonID = -1;
            m_eDunType = EDunType.eMAX;
            // 맵 속성
            eAttr = EUnitAttr.eNONE;

            m_strName = String.Empty;
            m_listMonPat = new List<string>();
            m_strBosPat = String.Empty;
            m_sBossID = -1;
            m_strMonGroup = String.Empty;
            m_strStoryExplain = String.Empty;
            m_eAppearDunDiff = EDunLv.eDUN_EASY;

            m_dictDunLvInfo = new Dictionary<EDunLv, JDictDunLvInfo>();
        }
    }

    public class JDictDunChapterBaseInfo
    {
        public EDunChapter m_eChapter;	// 챕터
        public String m_strName;			// 이름

        public JDictDunChapterBaseInfo()
        {
            m_eChapter = EDunChapter.eMAX;
            m_strName = String.Empty;
        }
    }

    /// <summary>
    /// A chapter and its dungeon IDs in sheet order. m_jDictChapterBase is the same object that is
    /// stored under each of those IDs in m_dictDunChapterBaseInfo.
    /// </summary>
    public class JDictDunChapterInfo
    {
        public JDictDunChapterBaseInfo m_jDictChapterBase;
        public List<Int16> m_listDunID;

        public JDictDunChapterInfo()
        {
            m_jDictChapterBase = new JDictDunChapterBaseInfo();
            m_listDunID = new List<Int16>();
        }
    }

    /// <summary>
    /// Open list for one weekly key; sheet rows that share the key append to the same list.
    /// </summary>
    public class JDictWeeklyDungeonInfo
    {
        public String m_strTitle;
        public List<Int16> m_listOpenDunID;

        public JDictWeeklyDungeonInfo()
        {
            m_strTitle = String.Empty;
            m_listOpenDunID = new List<Int16>();
        }
    }

    /// <summary>
    /// One floor of the tower sheet, keyed by m_sFloor. m_strRewardVal stays as text, and
    /// GetTowerReward converts it to a number.
    /// </summary>
    public class JDictTowerDungeonInfo
    {
        public Int16 m_sFloor;
        public String m_strName;
        public EDungeonAttr m_eAttr;
        public EDungeonAttr m_eBgAttr;
        public String m_strBosPat;
        public Int16 m_sBossID;
        public String m_strMonGroup;
        public List<String> m_listMonPat;
        public String m_strRewardName;
        public JClass.EMoneyType m_eRewardType;
        public String m_strRewardVal;
        public float m_fAtkRate;
        public float m_fHPRate;

        public JDictTowerDungeonInfo()
        {
            m_listMonPat = new List<string>();
            m_eRewardType = JClass.EMoneyType.eMax;
            m_fAtkRate = 1.0f;
            m_fHPRate = 1.0f;
        }
    }

    public class JDictDungeon
    {
        // 던전 정보
        public Dictionary<Int16, JDictDungeonInfo> m_dicDungeon;
        public Dictionary<EDunChapter, JDictDunChapterInfo> m_dictDunChapterInfo = new Dictionary<EDunChapter, JDictDunChapterInfo>();
        public Dictionary<Int16, JDictDunChapterBaseInfo> m_dictDunChapterBaseInfo = new Dictionary<Int16, JDictDunChapterBaseInfo>();
        /// <summary>
        /// Links each dungeon ID to the one after it in chapter sheet order, and m_dictPrevDunID
        /// holds the reverse links.
        /// </summary>
        public Dictionary<Int16, Int16> m_dictNextDunID = new Dictionary<Int16, Int16>();
        public Dictionary<Int16, Int16> m_dictPrevDunID = new Dictionary<Int16, Int16>();
        // 자코 패턴 정보
        public Dictionary<String, KeyValuePair<byte, List<JDictMonRanPattern>>> m_dicMonPatternList;

        // 보스 패턴 정보
        public Dictionary<String, KeyValuePair<byte, List<JDictMonBossPattern>>> m_dicBossPatternList;

        // 보스 정보
        public Dictionary<EUnitAttr, List<Int16>> m_dictBossDunInfo;

        /// <summary>
        /// Weekly open lists keyed by the value of the Weekly column.
        /// </summary>
        public Dictionary<Int16, JDictWeeklyDungeonInfo> m_dictDimDungeinInfo;

        public Dictionary<Int16, JDictTowerDungeonInfo> m_dictTowerDungeonInfo;

        public JDictDungeon()
        {
            m_dicDungeon = new Dictionary<Int16, JDictDungeonInfo>();
            m_dictDunChapterInfo = new Dictionary<EDunChapter, JDictDunChapterInfo>();
            m_dictDunChapterBaseInfo = new Dictionary<Int16, JDictDunChapterBaseInfo>();
            m_dictNextDunID = new Dictionary<Int16, Int16>();
            m_dictPrevDunID = new Dictionary<Int16, Int16>();

            m_dicMonPatternList = new Dictionary<String, KeyValuePair<byte, List<JDictMonRanPattern>>>();
            m_dicBossPatternList = new Dictionary<String, KeyValuePair<byte, List<JDictMonBossPattern>>>();

            m_dictBossDunInfo = new Dictionary<EUnitAttr, List<Int16>>();
            m_dictDimDungeinInfo = new Dictionary<Int16, JDictWeeklyDungeonInfo>();

            m_dictTowerDungeonInfo = new Dictionary<Int16, JDictTowerDungeonInfo>();
        }

        public String ShowDataCount()
        {
            return "m_dicDungeon: " + m_dicDungeon.Count.ToString()
            + "\nm_dictDunChapterBaseInfo: " + m_dictDunChapterBaseInfo.Count.ToString()
            + "\nm_dictDunChapterInfo:" + m_dictDunChapterInfo.Count.ToString()
            + "\nm_dictNextDunID:" + m_dictNextDunID.Count.ToString()
            + "\nm_dictPrevDunID:" + m_dictPrevDunID.Count.ToString()
            + "\nm_dicMonPatternList:" + m_dicMonPatternList.Count.ToString()
            + "\nm_dicBossPatternList:" + m_dicBossPatternList.Count.ToString()
            + "\nm_dictBossDunInfo:" + m_dictBossDunInfo.Count.ToString()
            + "\nm_dictDimDungeinInfo:" + m_dictDimDungeinInfo.Count.ToString()
            + "\nm_dictTowerDungeonInfo:" + m_dictTowerDungeonInfo.Count.ToString();
        }

        /// <summary>
        /// Reads the six sheets named below from the file at path and fills every table. The k-th
        /// list in ListTBL is read as the rows of the k-th name added, so the Add order must match
        /// the indexes used below. Returns false only when reading fails. A missing column throws
        /// KeyNotFoundException, a number that does not parse or fit throws, and a repeated key in
        /// any Add throws ArgumentException. Any of these stops the load partway, with the earlier
        /// tables already filled.
        /// </summary>
        public bool LoadInfo(String path)
        {
            List<List<Dictionary<String, String>>> ListTBL;
            List<String> ls = new List<String>();
            ls.Add("xls.Dungeon");
            ls.Add("xls.Chapter");
            ls.Add("xls.MonsterPatt");
            ls.Add("xls.MonsterBossPatt");
            ls.Add("xls.WeeklyDungeon");
            ls.Add("xls.TowerDungeon");
            if (!JUtil.ReadTabTxt(path, ls, out ListTBL))
                return false;

            Int32 n = 0;

            foreach (Dictionary<String, String> D in ListTBL[0])
            {
                JDictDungeonInfo dungeonInfo = new JDictDungeonInfo();
                dungeonInfo.m_sDungeonID = Convert.ToInt16(D["DungeonID"]);
                dungeonInfo.m_eDunType = (EDunType)Convert.ToByte(D["DunType"]);
                // 챕터
                dungeonInfo.m_strChapter = D["Chapter"];
                // 던전 이름
                dungeonInfo.m_strName = Strings.GetSTR(D["Name"]);
                // 맵 속성
                String strAttrType = D["Background"];
                // Background names other than the five listed keep eNONE. This attribute is also
                // the key under which a boss dungeon is grouped below.
                EUnitAttr eAttr = EUnitAttr.eNONE;
                if (strAttrType == "RED")
                    eAttr = EUnitAttr.eRED;
                else if (strAttrType == "BLUE")
                    eAttr = EUnitAttr.eBLUE;
                else if (strAttrType == "GREEN")
                    eAttr = EUnitAttr.eGREEN;
                else if (strAttrType == "WHITE")
                    eAttr = EUnitAttr.eWHITE;
                else if (strAttrType == "BLACK")
                    eAttr = EUnitAttr.eBLACK;

                dungeonInfo.eAttr = eAttr;

                // 몬스터 패턴
                int nMonPatCount = 5;
                // Reads MonPat1 to MonPat5 and stops at the first "-1", so any filled columns
                // after a -1 are ignored.
                for (int i = 1; i < nMonPatCount + 1; i++)
                {
                    String strMonPattern = D["MonPat" + i];
                    if (strMonPattern == "-1")
                        break;

                    dungeonInfo.m_listMonPat.Add(strMonPattern);
                }

                // 보스 패턴
                dungeonInfo.m_strBosPat = D["BosPat"];
                // 보스 ID
                dungeonInfo.m_sBossID = System.Int16.Parse(D["BosID"]);
                // 몬스터 그룹
                dungeonInfo.m_strMonGroup = D["MonGroup"];
                // 스토리 해설
                dungeonInfo.m_strStoryExplain = Strings.GetSTR(D["StroyExplain"]);
                // 등장 던전 난이도
                dungeonInfo.m_eAppearDunDiff = (EDunLv)Convert.ToByte(D["AppearDunDiff"]);

                // Builds one JDictDunLvInfo for each difficulty from 0 up to eMAX - 1, reading the
                // columns suffixed with that number, for example AtkRate_2 for difficulty 2.
                for (byte i = 0; i < (byte)EDunLv.eMAX; ++i)
                {
                    JDictDunLvInfo info = new JDictDunLvInfo();
                    info.m_eDunLv = (EDunLv)i;

                    Int16 anValue = -1;
                    for (byte j = 0; j < 3; ++j)
                    {
                        // Column names join the difficulty digit and the slot digit, so difficulty
                        // 1, slot 2 reads RewardBoxID_12; the first -1 ends that difficulty's
                        // list.
                        anValue = Convert.ToInt16(D["RewardBoxID_" + i.ToString() + j.ToString()]);
                        if (anValue == -1)
                            break;

                        info.m_listRewardBoxID.Add(anValue);
                    }

                    // Invariant culture makes the decimal point in the sheet parse the same on
                    // every device locale.
                    info.m_fAtkRate = Convert.ToSingle(D["AtkRate_" + i], CultureInfo.InvariantCulture);

                    info.m_fHPRate = Convert.ToSingle(D["HPRate_" + i], CultureInfo.InvariantCulture);

                    info.m_nGold = Convert.ToInt32(D["Gold_" + i]);
                    info.m_nExp = Convert.ToInt32(D["Exp_" + i]);
                    info.m_sCompassCost = Convert.ToInt16(D["Cost_" + i]);
                    dungeonInfo.m_dictDunLvInfo.Add(info.m_eDunLv, info);
                }

                // Boss dungeons are grouped by background attribute so that GetBossDunID can draw
                // one at random. A list is created only together with its first ID, so a stored
                // list is never empty.
                if (dungeonInfo.m_eDunType == EDunType.eDunBoss)
                {
                    List<Int16> listBossID = new List<Int16>();
                    if (m_dictBossDunInfo.ContainsKey(eAttr) == false)
                    {
                        listBossID.Add(dungeonInfo.m_sDungeonID);
                        m_dictBossDunInfo.Add(eAttr, listBossID);
                    }
                    else
                    {
                        m_dictBossDunInfo[eAttr].Add(dungeonInfo.m_sDungeonID);
                    }
                }

                ++n;
                m_dicDungeon.Add(dungeonInfo.m_sDungeonID, dungeonInfo);
            }

            n = 0;
            // sPrevID lives outside the chapter loop, so the first dungeon of a chapter is linked
            // to the last dungeon of the chapter row before it. Only the very first ID read gets
            // no previous link.
            Int16 sPrevID = -1;

            foreach (Dictionary<String, String> D in ListTBL[1])
            {
                JDictDunChapterInfo chapInfo = new JDictDunChapterInfo();

                chapInfo.m_jDictChapterBase.m_eChapter = (EDunChapter)Convert.ToByte(D["Num"]);
                chapInfo.m_jDictChapterBase.m_strName = Strings.GetSTR(D["Name"]);

                byte max = 40;
                // Reads DunID_1 to DunID_40 until the first -1. An ID may appear only once across
                // all chapters, because the Add calls below throw on a repeated key.
                for (byte i = 1; i <= max; ++i)
                {
                    Int16 sDunID = Convert.ToInt16(D["DunID_" + i]);
                    if (sDunID == -1)
                        break;
                    if (sPrevID >= 0)
                    {
                        m_dictNextDunID.Add(sPrevID, sDunID);
                        m_dictPrevDunID.Add(sDunID, sPrevID);
                    }

                    sPrevID = sDunID;

                    chapInfo.m_listDunID.Add(sDunID);
                    m_dictDunChapterBaseInfo.Add(sDunID, chapInfo.m_jDictChapterBase);
                }

                ++n;
                m_dictDunChapterInfo.Add(chapInfo.m_jDictChapterBase.m_eChapter, chapInfo);
            }

            n = 0;

            foreach (Dictionary<String, String> D in ListTBL[2])
            {
                String strKey = D["DunPattID"];
                // 패턴에 등장하는 몬스터의 수
                byte length = byte.Parse(D["Length"]);
                // 패턴 정보에 대한 링크정보
                List<JDictMonRanPattern> patterns = new List<JDictMonRanPattern>();
                // 몬스터 패턴이 배치되는 squares의 수
                int nMaxPattern = 15;
                // Scans all 15 cells, Idx0..Idx14, without stopping and leaves out negative cells.
                // Each kept entry therefore holds its own cell index i for the x/z mapping.
                for (byte i = 0; i < nMaxPattern; i++)
                {
                    int nVal = int.Parse(D["Idx" + i.ToString()]);
                    if (nVal > -1)
                    {
                        patterns.Add(new JDictMonRanPattern(i, (EMonPattType)nVal));
                    }
                }
                m_dicMonPatternList.Add(strKey, new KeyValuePair<byte, List<JDictMonRanPattern>>(length, patterns));
            }

            n = 0;
            foreach (Dictionary<String, String> D in ListTBL[3])
            {
                String strKey = D["DunPattID"];

                // 패턴에 등장하는 몬스터의 수
                byte length = 3;

                // 패턴 정보에 대한 링크정보
                List<JDictMonBossPattern> patterns = new List<JDictMonBossPattern>();

                // 몬스터 패턴이 배치되는 squares의 수
                int nMaxPattern = 15;
                // Boss patterns store a fixed length of 3 instead of reading a Length column.
                // Cells are kept the same way as normal pattern cells, with the value used as the
                // monster ID.
                for (byte i = 0; i < nMaxPattern; i++)
                {
                    Int16 sVal = Int16.Parse(D["Idx" + i.ToString()]);
                    if (sVal > -1)
                    {
                        patterns.Add(new JDictMonBossPattern(i, sVal));
                    }
                }

                m_dicBossPatternList.Add(strKey, new KeyValuePair<byte, List<JDictMonBossPattern>>(length, patterns));
            }

            n = 0;
            foreach (Dictionary<String, String> D in ListTBL[4])
            {
                Int16 sWeeklyDun = Convert.ToInt16(D["Weekly"]);
                String strTitle = Strings.GetSTR(D["Title"]);

                // Only the first row for a weekly key sets the title; later rows with the same key
                // only add to its open list.
                if (m_dictDimDungeinInfo.ContainsKey(sWeeklyDun) == false)
                {
                    JDictWeeklyDungeonInfo jWeeklyInfo = new JDictWeeklyDungeonInfo();
                    jWeeklyInfo.m_strTitle = strTitle;
                    m_dictDimDungeinInfo.Add(sWeeklyDun, jWeeklyInfo);
                }

                // Unlike the other column loops, this one continues past a negative ID, so a -1 in
                // OpenDunID2 still lets OpenDunID3 to OpenDunID5 be read.
                for (byte i = 1; i <= 5; ++i)
                {
                    Int16 sDunID = Int16.Parse(D["OpenDunID" + i]);
                    if (sDunID <= -1)
                        continue;

                    m_dictDimDungeinInfo[sWeeklyDun].m_listOpenDunID.Add(sDunID);
                }

                n++;
            }

            n = 0;

            foreach (Dictionary<String, String> D in ListTBL[5])
            {
                JDictTowerDungeonInfo info = new JDictTowerDungeonInfo();

                info.m_sFloor = Convert.ToInt16(D["Floor"]);
                info.m_eAttr = (EDungeonAttr)Convert.ToInt32(D["Attr"]);
                // 배경 속성
                String strAttrType = D["BgAttr"];
                if (strAttrType == "RED")
                    info.m_eBgAttr = EDungeonAttr.eRED;
                else if (strAttrType == "BLUE")
                    info.m_eBgAttr = EDungeonAttr.eBLUE;
                else if (strAttrType == "GREEN")
                    info.m_eBgAttr = EDungeonAttr.eGREEN;
                else if (strAttrType == "WHITE")
                    info.m_eBgAttr = EDungeonAttr.eWHITE;
                else if (strAttrType == "BLACK")
                    info.m_eBgAttr = EDungeonAttr.eBLACK;
                else
                    info.m_eBgAttr = EDungeonAttr.eNONE;

                // 몬스터 패턴
                int nMonPatCount = 3;
                // Tower column names differ from the Dungeon sheet (MonPatt, BossPatt, BossID).
                // Only three patterns are read, stopping at the first "-1".
                for (int i = 1; i < nMonPatCount + 1; i++)
                {
                    String strMonPattern = D["MonPatt" + i];
                    if (strMonPattern == "-1")
                        break;

                    info.m_listMonPat.Add(strMonPattern);
                }

                // 보스 패턴
                info.m_strBosPat = D["BossPatt"];
                // 보스 ID
                info.m_sBossID = System.Int16.Parse(D["BossID"]);
                // 몬스터 그룹
                info.m_strMonGroup = D["MonGroup"];
                // 보상 문자열
                info.m_strRewardName = D["RewardName"];
                // 보상 종류
                info.m_eRewardType = (JClass.EMoneyType)Convert.ToInt32(D["RewardType"]);
                // 보상 값
                info.m_strRewardVal = D["RewardVal"];
                // 공격력
                info.m_fAtkRate = Convert.ToSingle(D["AtkRate"], CultureInfo.InvariantCulture);
                // 체력
                info.m_fHPRate = Convert.ToSingle(D["HPRate"], CultureInfo.InvariantCulture);

                ++n;

                // Floors are keyed by the Floor column, so every tower lookup in this class takes
                // a floor number as its ID.
                m_dictTowerDungeonInfo.Add(info.m_sFloor, info);
            }

            return true;
        }

        public bool GetDungeon(Int16 sDungeonID, out JDictDungeonInfo jDict)
        {
            return m_dicDungeon.TryGetValue(sDungeonID, out jDict);
        }

        public bool GetTowerDungeon(Int16 sFloorID, out JDictTowerDungeonInfo jDict)
        {
            return m_dictTowerDungeonInfo.TryGetValue(sFloorID, out jDict);
        }

        /// <summary>
        /// Returns 0 both for an unknown dungeon and for a missing difficulty entry.
        /// </summary>
        public Int16 GetUseCompass(Int16 sDungeonID, EDunLv eDunLv)
        {
            JDictDungeonInfo jDungeon;
            if (m_dicDungeon.TryGetValue(sDungeonID, out jDungeon) == false)
                return 0;

            JDictDunLvInfo info;
            if (jDungeon.m_dictDunLvInfo.TryGetValue(eDunLv, out info) == false)
                return 0;

            return info.m_sCompassCost;
        }

        /// <summary>
        /// Same two lookups as GetUseCompass, but returns the whole entry, or null when either
        /// lookup fails.
        /// </summary>
        public JDictDunLvInfo GetDunLvInfo(Int16 sDungeonID, EDunLv eDunLv)
        {
            JDictDungeonInfo jDungeon;
            if (m_dicDungeon.TryGetValue(sDungeonID, out jDungeon) == false)
                return null;

            JDictDunLvInfo info;
            if (jDungeon.m_dictDunLvInfo.TryGetValue(eDunLv, out info) == false)
                return null;

            return info;
        }

        /// <summary>
        /// Finds the dungeon and difficulty that follow sDunID at eDunLv, using 0 as the next ID
        /// when this difficulty has no further dungeon; the difficulty then goes up by one.
        /// Example: if 101 links to 102, the result is (eDunLv, 102). If 102's AppearDunDiff is
        /// eDUN_DIFFICULT and eDunLv is below that, the result is (eDunLv + 1, 0). Returns false
        /// when sDunID is in no chapter or its next ID has no dungeon row.
        /// </summary>
        public Boolean GetNextDungeonInfo(EDunLv eDunLv, Int16 sDunID, ref EDunLv eNextDunLv, ref Int16 sNextDunID)
        {
            // Any level at or past eMAX, which includes the level after the last one, reports
            // eDUN_MASTER with ID 0 without touching the tables.
            if (eDunLv >= EDunLv.eMAX)
            {
                eNextDunLv = EDunLv.eDUN_MASTER;
                sNextDunID = 0;
                return true;
            }

            if (m_dictDunChapterBaseInfo.ContainsKey(sDunID) == false)
                return false;

            // The last dungeon in the chain has no next entry; the 0 it gets moves the result to
            // the next difficulty below.
            if (m_dictNextDunID.TryGetValue(sDunID, out sNextDunID) == false)
            {
                sNextDunID = 0;
            }
            else
            {
                JDictDungeonInfo jDunInfo;
                if (m_dicDungeon.TryGetValue(sNextDunID, out jDunInfo) == false)
                    return false;

                // Only the immediate next dungeon is checked. If its AppearDunDiff is
                // eDUN_DIFFICULT and the current level is lower, it is treated as the end of the
                // chain.
                if (eDunLv < EDunLv.eDUN_DIFFICULT && jDunInfo.m_eAppearDunDiff == EDunLv.eDUN_DIFFICULT)
                    sNextDunID = 0;
            }

            if (sNextDunID == 0)
                eNextDunLv = eDunLv + 1;
            else
                eNextDunLv = eDunLv;

            return true;
        }

        /// <summary>
        /// Tells whether (eDunLv, sDungeonID) is at or before the current pair, comparing
        /// difficulty first and then the raw dungeon ID. With current (1, 105), the pairs (0, 300)
        /// and (1, 104) pass, but (1, 106) and (2, 1) fail. Any eDunLv at or past eMAX passes.
        /// </summary>
        public Boolean CheckDuneonProgress(EDunLv eDunLv, Int16 sDungeonID, EDunLv eCurDunLv, Int16 sCurDungeonID)
        {
            if (eDunLv >= EDunLv.eMAX)
                return true;

            if (eDunLv > eCurDunLv)
                return false;

            if (eDunLv == eCurDunLv && sDungeonID > sCurDungeonID)
                return false;

            return true;
        }

        /// <summary>
        /// Tower types take sDungeonID as a floor number, and every other type looks in the dungeon
        /// table. Returns "-1" when the lookup misses.
        /// </summary>
        public string GetMonsterGroupID(EDunType eType, Int16 sDungeonID)
        {
            if (eType == EDunType.eDunTower)
            {
                JDictTowerDungeonInfo jTowerInfo;
                if (m_dictTowerDungeonInfo.TryGetValue(sDungeonID, out jTowerInfo) == false)
                    return "-1";

                return jTowerInfo.m_strMonGroup;
            }
            else
            {
                JDictDungeonInfo jDunInfo = new JDictDungeonInfo();
                if (m_dicDungeon.TryGetValue(sDungeonID, out jDunInfo) == false)
                    return "-1";

                return jDunInfo.m_strMonGroup;
            }
        }

        /// <summary>
        /// Picks one of the dungeon's or floor's pattern names by patternRand modulo the name
        /// count: with three names, patternRand 7 picks index 1. patternRand must not be negative,
        /// because % keeps the sign and a negative index throws. Types other than eNORMAL, eDunDim
        /// and eDunTower, a missing entry, an empty name list or an unknown pattern name give false
        /// with an empty list. On success the list returned is the stored one, so changing it
        /// changes the loaded data.
        /// </summary>
        public bool GetJacoPattern(EDunType eType, int patternRand, Int16 sDungeonID, out List<JDictMonRanPattern> listPattern)
        {
            listPattern = new List<JDictMonRanPattern>();

            if (eType == EDunType.eNORMAL || eType == EDunType.eDunDim || eType == EDunType.eDunTower)
            {
                KeyValuePair<byte, List<JDictMonRanPattern>> pattern = new KeyValuePair<byte, List<JDictMonRanPattern>>();
                if (eType == EDunType.eNORMAL || eType == EDunType.eDunDim)
                {
                    JDictDungeonInfo jDunInfo = new JDictDungeonInfo();

                    if (m_dicDungeon.TryGetValue(sDungeonID, out jDunInfo) == false ||
                        jDunInfo.m_listMonPat.Count == 0)
                        return false;

                    int nPattern = patternRand % jDunInfo.m_listMonPat.Count;

                    if (m_dicMonPatternList.TryGetValue(jDunInfo.m_listMonPat[nPattern], out pattern) == false)
                        return false;
                }
                else if (eType == EDunType.eDunTower)
                {
                    JDictTowerDungeonInfo jDunInfo = new JDictTowerDungeonInfo();

                    if (m_dictTowerDungeonInfo.TryGetValue(sDungeonID, out jDunInfo) == false ||
                        jDunInfo.m_listMonPat.Count == 0)
                        return false;

                    int nPattern = patternRand % jDunInfo.m_listMonPat.Count;

                    if (m_dicMonPatternList.TryGetValue(jDunInfo.m_listMonPat[nPattern], out pattern) == false)
                        return false;
                }

                listPattern = pattern.Value;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the boss pattern named by the floor (for eDunTower) or by the dungeon (for any
        /// other type). Returns false with an empty list when either lookup misses; on success the
        /// stored list itself is returned.
        /// </summary>
        public bool GetBossPattern(EDunType eType, Int16 sDungeonID, out List<JDictMonBossPattern> listPattern)
        {
            listPattern = new List<JDictMonBossPattern>();
            KeyValuePair<byte, List<JDictMonBossPattern>> pattern = new KeyValuePair<byte, List<JDictMonBossPattern>>();

            if (eType == EDunType.eDunTower)
            {
                JDictTowerDungeonInfo jDunInfo = new JDictTowerDungeonInfo();
                if (m_dictTowerDungeonInfo.TryGetValue(sDungeonID, out jDunInfo) == false)
                    return false;

                if (m_dicBossPatternList.TryGetValue(jDunInfo.m_strBosPat, out pattern) == false)
                    return false;
            }
            else
            {
                JDictDungeonInfo jDunInfo = new JDictDungeonInfo();
                if (m_dicDungeon.TryGetValue(sDungeonID, out jDunInfo) == false)
                    return false;

                if (m_dicBossPatternList.TryGetValue(jDunInfo.m_strBosPat, out pattern) == false)
                    return false;
            }

            listPattern = pattern.Value;

            return true;
        }

        /// <summary>
        /// Resolves a dungeon in two steps: dungeon ID to chapter base, then the base's chapter
        /// number to the full chapter entry. jChapInfo is null when the first step fails.
        /// </summary>
        public bool GetChapterInfo(Int16 sDunID, out JDictDunChapterInfo jChapInfo)
        {
            jChapInfo = null;

            JDictDunChapterBaseInfo jChapBase = new JDictDunChapterBaseInfo();

            if (m_dictDunChapterBaseInfo.TryGetValue(sDunID, out jChapBase) == false)
                return false;

            return m_dictDunChapterInfo.TryGetValue(jChapBase.m_eChapter, out jChapInfo);
        }

        /// <summary>
        /// Returns eMAX when the dungeon belongs to no chapter.
        /// </summary>
        public EDunChapter GetChapterID(Int16 sDunID)
        {
            JDictDunChapterBaseInfo jChapBase = new JDictDunChapterBaseInfo();

            if (m_dictDunChapterBaseInfo.TryGetValue(sDunID, out jChapBase) == false)
                return EDunChapter.eMAX;

            return jChapBase.m_eChapter;
        }

        /// <summary>
        /// Both boss ID getters return -1 for an unknown key; the tower version takes a floor
        /// number.
        /// </summary>
        public Int16 GetBossID(Int16 sDunID)
        {
            JDictDungeonInfo jDunInfo = new JDictDungeonInfo();

            if (m_dicDungeon.TryGetValue(sDunID, out jDunInfo) == false)
                return -1;

            return jDunInfo.m_sBossID;
        }

        public Int16 GetTowerBossID(Int16 sTowerFloor)
        {
            JDictTowerDungeonInfo jDunInfo = new JDictTowerDungeonInfo();

            if (m_dictTowerDungeonInfo.TryGetValue(sTowerFloor, out jDunInfo) == false)
                return -1;

            return jDunInfo.m_sBossID;
        }

        /// <summary>
        /// Draws uniformly from the boss dungeons grouped under eAttri; Next excludes its upper
        /// bound, so the index stays in range. Returns -1 when no boss dungeon has that attribute.
        /// </summary>
        public Int16 GetBossDunID(System.Random Ran, EUnitAttr eAttri)
        {
            List<Int16> listBossID;

            if (m_dictBossDunInfo.TryGetValue(eAttri, out listBossID) == false)
                return -1;

            Int32 temp = Ran.Next(0, listBossID.Count);

            return listBossID[temp];
        }

        /// <summary>
        /// Steps back one dungeon along the chain. A sCurDunID of 0, the ID GetNextDungeonInfo
        /// reports when it moves up a difficulty, stands for the start of eDunLv. Above eDUN_EASY
        /// it searches eDUN_CHAP3 from its last dungeon backwards for the first one whose
        /// AppearDunDiff is at most eDunLv - 1, and returns that dungeon at eDunLv - 1. If that
        /// chapter is missing, the outputs are left as passed; otherwise, with no step back, they
        /// are set to the inputs.
        /// </summary>
        public void GetBeforeDungeon(EDunLv eDunLv, Int16 sCurDunID, ref EDunLv eBeforeDunLv, ref Int16 sBeforeDunID)
        {
            if (sCurDunID == 0)
            {
                if (eDunLv > EDunLv.eDUN_EASY)
                {
                    JDictDunChapterInfo chapInfo;
                    if (m_dictDunChapterInfo.TryGetValue(EDunChapter.eDUN_CHAP3, out chapInfo) == false)
                        return;

                    for (int i = chapInfo.m_listDunID.Count - 1; i >= 0; --i)
                    {
                        JDictDungeonInfo dunInfo;
                        if (GetDungeon(chapInfo.m_listDunID[i], out dunInfo) == false)
                            continue;

                        if (eDunLv - 1 >= dunInfo.m_eAppearDunDiff)
                        {
                            eBeforeDunLv = eDunLv - 1;
                            sBeforeDunID = dunInfo.m_sDungeonID;
                            return;
                        }
                    }
                }
                eBeforeDunLv = eDunLv;
                sBeforeDunID = sCurDunID;
                return;
            }

            Int16 sPrevID;
            if (m_dictPrevDunID.TryGetValue(sCurDunID, out sPrevID) == false)
            {
                eBeforeDunLv = eDunLv;
                sBeforeDunID = sCurDunID;
                return;
            }

            eBeforeDunLv = eDunLv;
            sBeforeDunID = sPrevID;
        }

        /// <summary>
        /// Keeps overwriting the result, so it returns the ID of the last matching entry the
        /// enumeration reaches, or -1 when no dungeon has type eType.
        /// </summary>
        public Int16 GetDunID(EDunType eType)
        {
            Int16 sDunID = -1;

            foreach (KeyValuePair<Int16, JDictDungeonInfo> item in m_dicDungeon)
            {
                if (item.Value.m_eDunType == eType)
                    sDunID = item.Value.m_sDungeonID;

            }

            return sDunID;
        }

        /// <summary>
        /// Outputs eMax and -1 for an unknown floor. Otherwise it returns the stored reward type
        /// and the reward text converted by Convert.ToInt32, which throws if the text is not a
        /// whole number.
        /// </summary>
        public bool GetTowerReward(Int16 sFloorID, out JClass.EMoneyType eRewardType, out int nRewardVal)
        {
            eRewardType = JClass.EMoneyType.eMax;
            nRewardVal = -1;

            JDictTowerDungeonInfo jInfo;
            if (!GetTowerDungeon(sFloorID, out jInfo))
                return false;

            eRewardType = jInfo.m_eRewardType;
            nRewardVal = Convert.ToInt32(jInfo.m_strRewardVal);

            return true;
        }
    }
}
