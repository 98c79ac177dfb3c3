/*
 * Holds the world boss tables: the boss monster lineup and the rank-based rewards. LoadInfo reads
 * both tab-text files through JUtil.ReadTabTxt as rows of column-name dictionaries and converts
 * each row into an info object. Monster rows are keyed by their position in the file, and reward
 * rows are keyed by their Grade column. The monster descriptions go through Strings.GetSTR, so the
 * string table should be loaded first. GetMaxRewardNumRank reads the loaded rewards to find the
 * last rank covered by fixed-rank rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UtilSys;

namespace JDict
{
    public class JDictWorldBossMonInfo
    {
        public byte                     m_byNum;
        public short                    m_sMonID;
        public EUnitAttr                m_eAttr;
        public string                   m_strDesc;

        public JDictWorldBossMonInfo()
        {
            m_byNum                     = 0;
            m_sMonID                    = -1;
            // eMAX and -1 are the values left when no row has been read.
            m_eAttr                     = EUnitAttr.eMAX;
            m_strDesc                   = string.Empty;
        }
    }

    public class JDictWorldBossRewardInfo
    {
        public byte                     m_byGrade;
        public byte                     m_byMinRank;
        public byte                     m_byMaxRank;
        public bool                     m_bPercent;
        public byte                     m_byRewardType1;
        public Int32                    m_nRewardValue1;
        public byte                     m_byRewardType2;
        public Int32                    m_nRewardValue2;

        public JDictWorldBossRewardInfo()
        {
            m_byGrade                   = 0;
            m_byMinRank                 = 0;
            m_byMaxRank                 = 0;
            m_bPercent                  = false;
            m_byRewardType1             = 100;
            m_nRewardValue1             = 0;
            m_byRewardType2             = 100;
            m_nRewardValue2             = 0;
        }
    }

    public class JDictWorldBoss
    {
        public Dictionary<byte, JDictWorldBossMonInfo> m_dictWorldBossMonInfo = new Dictionary<byte, JDictWorldBossMonInfo>();
        public Dictionary<byte, JDictWorldBossRewardInfo> m_dictWorldBossRewardInfo = new Dictionary<byte, JDictWorldBossRewardInfo>();

        public string ShowDataCount()
        {
            return "m_dictWorldBossMonInfo: " + m_dictWorldBossMonInfo.Count + "m_dictWorldBossRewardInfo: " + m_dictWorldBossRewardInfo.Count;
        }

        public bool LoadInfo(string path)
        {
            // listTable[0] and listTable[1] follow the order of the names added to listFileName.
            List<List<Dictionary<string, string>>> listTable;
            List<string> listFileName = new List<string>();

            listFileName.Add("xls.WorldBossMon");
            listFileName.Add("xls.WorldBossReward");

            // 파일읽기
            if (false == JUtil.ReadTabTxt(path, listFileName, out listTable))
                return false;

            // The key is the row's position in the file, starting at 0, held in a byte; more than
            // 256 rows would wrap back to 0 and Add would throw on the repeated key.
            byte byIdx = 0;
            foreach (Dictionary<string, string> DicData in listTable[0])
            {
                JDictWorldBossMonInfo info = new JDictWorldBossMonInfo();

                info.m_byNum = byIdx;
                // The Attr number is cast without a range check; a non-numeric cell makes Convert
                // throw, which leaves LoadInfo with an exception rather than false.
                info.m_eAttr = (EUnitAttr)Convert.ToInt32(DicData["Attr"]);
                info.m_sMonID = Convert.ToInt16(DicData["WorldBossMonID"]);
                // Desc holds a string-table key; the localized text is stored, or the key itself
                // if it is missing.
                info.m_strDesc = Strings.GetSTR(DicData["Desc"]);

                m_dictWorldBossMonInfo.Add(info.m_byNum, info);
                ++byIdx;
            }

            int iIdx2 = 0;
            foreach (Dictionary<string, string> DicData2 in listTable[1])
            {
                JDictWorldBossRewardInfo info = new JDictWorldBossRewardInfo();

                info.m_byGrade = Convert.ToByte(DicData2["Grade"]);
                info.m_byMinRank = Convert.ToByte(DicData2["MinRank"]);
                info.m_byMaxRank = Convert.ToByte(DicData2["MaxRank"]);
                // Convert.ToChar needs a cell of exactly one character. 'G' means MinRank and
                // MaxRank are fixed ranks; any other letter marks them as percentages.
                char cRankType = Convert.ToChar(DicData2["RankType"]);
                if (cRankType == 'G')
                {
                    info.m_bPercent = false;
                }
                else
                {
                    info.m_bPercent = true;
                }

                info.m_byRewardType1 = Convert.ToByte(DicData2["RewardType1"]);
                info.m_nRewardValue1 = Convert.ToInt32(DicData2["RewardValue1"]);
                info.m_byRewardType2 = Convert.ToByte(DicData2["RewardType2"]);
                info.m_nRewardValue2 = Convert.ToInt32(DicData2["RewardValue2"]);

                // A repeated Grade makes Add throw. The dictionaries are never cleared, so a
                // second LoadInfo call throws as well.
                m_dictWorldBossRewardInfo.Add(info.m_byGrade, info);
                ++iIdx2;
            }  

            return true;
        }

        /// <summary>
        /// Returns the highest MaxRank among fixed-rank rows and ignores percentage rows, or 0 if
        /// there are none. With fixed rows 1–3 and 4–10 and a percent row 11–50, it returns 10.
        /// </summary>
        public byte GetMaxRewardNumRank()
        {
            byte byMaxRank = 0;
            foreach(KeyValuePair<byte, JDictWorldBossRewardInfo> pair in m_dictWorldBossRewardInfo)
            {
                if (pair.Value.m_bPercent == true)
                    continue;

                if (byMaxRank < pair.Value.m_byMaxRank)
                    byMaxRank = pair.Value.m_byMaxRank;
            }

            return byMaxRank;
        }

    }
}
