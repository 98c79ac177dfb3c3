/*
 * Loads five guild tables from tab-separated text through UtilSys.JUtil.ReadTabTxt into public
 * dictionaries and a list, then answers lookups against them. LoadInfo must run before any getter,
 * since every getter reads only what it filled. Guild grades form a chain: GetGuildGradeByRank
 * turns a rank into a grade key, and that key feeds GetGuildGrade for the label and
 * GetGuildAdvGoldRateByGrade for the rate. Donation and buff purchases are looked up by byte ID
 * and copied into ref parameters. GetGuildBuffName maps a buff ID string to a UI string code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using JDefine;

namespace JDict
{
    public class JDictGuild
	{
		/// <summary>
		/// Keyed by the GradeType column. GetGuildGradeByRank falls back to this dictionary's Count
		/// when no row matches.
		/// </summary>
		public Dictionary<byte, JDictGuildInfo> m_dictGuildInfo = new Dictionary<byte, JDictGuildInfo>();                                // 길드 정보
		/// <summary>
		/// Keyed by slot number 0 to 9, not by monster ID, which is stored inside each entry.
		/// </summary>
		public Dictionary<byte, JDictGuildRaidMonInfo> m_dictGuildRaidMonInfo = new Dictionary<byte, JDictGuildRaidMonInfo>();          // 길드 레이드 유닛 기본 정보
		public List<JDictGuildRaidRewardUserInfo> m_listGuildRaidUserRewardInfo = new List<JDictGuildRaidRewardUserInfo>();            // 길드 레이드 개인 보상 정보
		public Dictionary<byte, JDictDonateBuyInfo> m_dictDonateBuyInfo = new Dictionary<byte, JDictDonateBuyInfo>();                   // 기부 골드 구매 정보
		public Dictionary<byte, JDictGuildBuffBuyInfo> m_dictGuildBuffBuyInfo = new Dictionary<byte, JDictGuildBuffBuyInfo>();          // 기부 포인트 버프별 정보
		
		public string ShowDataCount()
		{
			return "m_dictGuildInfo: " + m_dictGuildInfo.Count.ToString();
		}

        /// <summary>
        /// Returns false only when the file read fails. A malformed cell makes Convert throw, and
        /// rows parsed before it stay in the collections. All inserts use Add, so a second call on
        /// the same instance throws on the first repeated key.
        /// </summary>
        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> listOut;
            List<string> listPath = new List<string>();
            listPath.Add("xls.Guild");
            listPath.Add("xls.GuildRaidMon");
            listPath.Add("xls.GuildRaidUserReward");
            listPath.Add("xls.GuildDonateBuy");
            listPath.Add("xls.GuildBuffBuy");

            // The indexes below assume the sheets come back in the order they were added to
            // listPath.
            if (UtilSys.JUtil.ReadTabTxt(path, listPath, out listOut) == false)
                return false;

            int iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[0])
            {
                JDictGuildInfo jInfo = new JDictGuildInfo();
                jInfo.m_byGradeType = Convert.ToByte(rec["GradeType"]);
                jInfo.m_strGradeName = rec["GradeName"];
                jInfo.m_byMinRank = Convert.ToByte(rec["MinRank"]);
                jInfo.m_byMaxRank = Convert.ToByte(rec["MaxRank"]);
                // Convert.ToChar throws unless the cell is exactly one character. 'G' marks an
                // absolute rank range; any other character marks a percent range.
                char cType = Convert.ToChar(rec["RankType"]);
                if (cType == 'G')
                    jInfo.m_bPercent = false;
                else
                    jInfo.m_bPercent = true;

                jInfo.m_nRewardCubic = Convert.ToInt32(rec["RewardCubic"]);
                // Invariant culture makes "0.5" parse the same way on any device locale.
                jInfo.m_fAdvGoldRate = Convert.ToSingle(rec["AdvGoldRate"], CultureInfo.InvariantCulture);
                jInfo.m_strIconName = rec["Icon"];

                m_dictGuildInfo.Add(jInfo.m_byGradeType, jInfo);
                iCount++;
            }

            // Guild Raid Mon Base Info
            iCount = 0;
            // Each row expands into ten entries keyed 0 to 9, so a second row in this sheet would
            // throw on the repeated keys.
            foreach (Dictionary<string, string> rec in listOut[1])
            {
                EUnitAttr eAttr = EUnitAttr.eRED;
                for (byte iIndex = 0; iIndex < 10; iIndex++)
                {
                    JDictGuildRaidMonInfo jInfo = new JDictGuildRaidMonInfo();
                    jInfo.m_byNum = iIndex;
                    jInfo.m_sMonID = Convert.ToInt16(rec["GuildRaidMonID_" + iIndex.ToString()]);
                    // The attribute restarts at eRED every fifth slot and steps one enum value
                    // otherwise. Slots 0 to 4 get eRED to eRED+4, and slots 5 to 9 repeat that
                    // cycle.
                    if (iIndex % 5 == 0)
                        eAttr = EUnitAttr.eRED;
                    else
                        eAttr = eAttr + 1;
                    jInfo.m_eAttr = eAttr;

                    m_dictGuildRaidMonInfo.Add(jInfo.m_byNum, jInfo);
                    iCount++;
                }
            }

            iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[2])
            {
                JDictGuildRaidRewardUserInfo jInfo = new JDictGuildRaidRewardUserInfo();
                jInfo.m_nRank = Convert.ToInt32(rec["Rank"]);
                jInfo.m_fRewardRate = Convert.ToSingle(rec["RewardRate"], CultureInfo.InvariantCulture);

                m_listGuildRaidUserRewardInfo.Add(jInfo);
                iCount++;
            }

            iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[3])
            {
                JDictDonateBuyInfo jInfo = new JDictDonateBuyInfo();
                jInfo.m_byDonateBuyID = Convert.ToByte(rec["BuyID"]);
                jInfo.m_nUseDonateGold = Convert.ToInt32(rec["UseGold"]);
                jInfo.m_nGetDonatePoint = Convert.ToInt32(rec["GetPoint"]);

                m_dictDonateBuyInfo.Add(jInfo.m_byDonateBuyID, jInfo);
                iCount++;
            }

            iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[4])
            {
                JDictGuildBuffBuyInfo jInfo = new JDictGuildBuffBuyInfo();
                jInfo.m_byGuildBuffBuyID = Convert.ToByte(rec["BuyID"]);
                jInfo.m_nUsePoint = Convert.ToInt32(rec["UsePoint"]);
                jInfo.m_strBuffID = rec["BuffID"];
                m_dictGuildBuffBuyInfo.Add(jInfo.m_byGuildBuffBuyID, jInfo);
                iCount++;
            }

            return true;
        }

        /// <summary>
        /// Grades 1 to 15 map from "SSS" down to "D-". Any other value, including 0, also yields
        /// "D-".
        /// </summary>
        public string GetGuildGrade(byte byGrade)
        {
            string strGrade = "D-";
            switch (byGrade)
            {
                case 1:
                    strGrade = "SSS";
                    break;
                case 2:
                    strGrade = "SS";
                    break;
                case 3:
                    strGrade = "S";
                    break;
                case 4:
                    strGrade = "A+";
                    break;
                case 5:
                    strGrade = "A";
                    break;
                case 6:
                    strGrade = "A-";
                    break;
                case 7:
                    strGrade = "B+";
                    break;
                case 8:
                    strGrade = "B";
                    break;
                case 9:
                    strGrade = "B-";
                    break;
                case 10:
                    strGrade = "C+";
                    break;
                case 11:
                    strGrade = "C";
                    break;
                case 12:
                    strGrade = "C-";
                    break;
                case 13:
                    strGrade = "D+";
                    break;
                case 14:
                    strGrade = "D";
                    break;
                case 15:
                    strGrade = "D-";
                    break;
            }

            return strGrade;
        }

        /// <summary>
        /// Only absolute-rank rows ('G' in RankType) count. The result is the largest MaxRank among
        /// them, or 0 when there are none.
        /// </summary>
        public byte GetMaxRewardNumRank()
        {
            byte byMaxRank = 0;
            foreach (KeyValuePair<byte, JDictGuildInfo> kvp in m_dictGuildInfo)
            {
                if (kvp.Value.m_bPercent == true)
                    continue;
                if (byMaxRank < kvp.Value.m_byMaxRank)
                {
                    byMaxRank = kvp.Value.m_byMaxRank;
                }
            }

            return byMaxRank;
        }

        /// <summary>
        /// Scans every grade of the requested rank kind whose inclusive range contains byRank. If
        /// several match, the last one enumerated wins. With no match the result is Count, so with
        /// 15 grades an out-of-range rank gives 15.
        /// </summary>
        public byte GetGuildGradeByRank(byte byRank, bool bPercent)
        {
            byte byGrade = 0;
            foreach (KeyValuePair<byte, JDictGuildInfo> kvp in m_dictGuildInfo)
            {
                if (kvp.Value.m_bPercent != bPercent)
                    continue;

                // Both bounds are inclusive: a row with MinRank 4 and MaxRank 10 accepts ranks 4
                // through 10.
                if (kvp.Value.m_byMinRank > byRank || kvp.Value.m_byMaxRank < byRank)
                    continue;

                byGrade = kvp.Key;
            }

            if (byGrade == 0)
                byGrade = (byte)m_dictGuildInfo.Count;

            return byGrade;
        }

        public float GetGuildAdvGoldRateByGrade(byte byGrade)
        {
            JDictGuildInfo jInfo;
            if (m_dictGuildInfo.TryGetValue(byGrade, out jInfo) == false)
                return 0f;

            return jInfo.m_fAdvGoldRate;
        }

        public bool GetGuildDonatePointInfo(byte byID, ref int nUseGold, ref int nGetPoint)
        {
            JDictDonateBuyInfo jInfo;
            if (m_dictDonateBuyInfo.TryGetValue(byID, out jInfo) == false)
                return false;

            nUseGold = jInfo.m_nUseDonateGold;
            nGetPoint = jInfo.m_nGetDonatePoint;

            return true;
        }
        public bool GetGuildBuffBuyInfo(byte byID, ref string strBuffID, ref int nUsePoint)
        {
            JDictGuildBuffBuyInfo jInfo;
            if (m_dictGuildBuffBuyInfo.TryGetValue(byID, out jInfo) == false)
                return false;

            strBuffID = jInfo.m_strBuffID;
            nUsePoint = jInfo.m_nUsePoint;

            return true;
        }

        /// <summary>
        /// Uses the segment after the first underscore, so "x_pvp_1" selects "pvp" and returns
        /// "UI0770". An ID with no underscore throws IndexOutOfRangeException, and an unknown
        /// segment returns an empty string.
        /// </summary>
        public string GetGuildBuffName(string strBuffID)
        {
            char[] delimiter = new char[] { '_' };
            string[] split = strBuffID.Split(delimiter);
            string strResult = string.Empty;

            switch (split[1])
            {
                case "adv":
                    strResult = "UI0771";
                    break;
                case "pvp":
                    strResult = "UI0770";
                    break;
                case "gr":
                    strResult = "UI0773";
                    break;
                case "wb":
                    strResult = "UI0772";
                    break;
            }
            return strResult;
        }
	}
}
