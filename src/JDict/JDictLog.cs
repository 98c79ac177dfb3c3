/*
 * Loads two product tables from tab-separated text and maps a product ID string to its numeric
 * IDX. JDictLogCash holds cubic/price rows and JDictLogGameItem holds item-count/cubic/gold rows.
 * Both lookup methods return 0 for an unknown product ID. LoadInfo must run before them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JDefine;

namespace JDict
{
    //-----------------------------------------------------
    public class JDictLogCash
    {
        public int      m_nIdx;           // IDX
        public string   m_strName;        // 명
        public int      m_nCubic;         // 큐빅
        public int      m_nPrice;         // 가격

        public JDictLogCash()
        {
            m_nIdx = 0;
            m_strName = string.Empty;
            m_nCubic = 0;
            m_nPrice = 0;
        }
    }
    //-----------------------------------------------------
    public class JDictLogGameItem
    {
        public int      m_nIdx;           // IDX
        public string   m_strName;        // 명
        public int      m_nItemCount;     // 아이템 개수
        public int      m_nCubic;         // 큐빅
        public int      m_nGold;          // 골드

        public JDictLogGameItem()
        {
            m_nIdx = 0;
            m_strName = string.Empty;
            m_nItemCount = 0;
            m_nCubic = 0;
            m_nGold = 0;
        }
    }
    public class JDictLog
    {
        /// <summary>
        /// Both dictionaries are keyed by the ProductID column rather than by IDX.
        /// </summary>
        public Dictionary<string, JDictLogCash> m_dictLogCash = new Dictionary<string, JDictLogCash>();
        public Dictionary<string, JDictLogGameItem> m_dictLogGameItem = new Dictionary<string, JDictLogGameItem>();

        public string ShowDataCount()
        {
            return "m_listLogCash: " + m_dictLogCash.Count.ToString()
                + "m_listLogGameItem: " + m_dictLogGameItem.Count.ToString();
        }

        /// <summary>
        /// Returns false only when the read fails. A repeated ProductID within a sheet throws, and
        /// so does calling LoadInfo twice on the same instance.
        /// </summary>
        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> listOut;
            List<string> listPath = new List<string>();
            listPath.Add("xls.LogCash");
            listPath.Add("xls.LogGameItem");

            if (UtilSys.JUtil.ReadTabTxt(path, listPath, out listOut) == false)
                return false;

            int iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[0])
            {
                JDictLogCash jInfo = new JDictLogCash();

                jInfo.m_nIdx = Convert.ToInt32(rec["IDX"]);
                jInfo.m_strName = Strings.GetSTR(rec["Name"]);
                jInfo.m_nCubic = Convert.ToInt32(rec["Cubic"]);
                jInfo.m_nPrice = Convert.ToInt32(rec["Price"]);
                string strProductID = rec["ProductID"];
                iCount++;

                m_dictLogCash.Add(strProductID, jInfo);
            }

            iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[1])
            {
                JDictLogGameItem jInfo = new JDictLogGameItem();

                jInfo.m_nIdx = Convert.ToInt32(rec["IDX"]);
                jInfo.m_strName = Strings.GetSTR(rec["Name"]);
                jInfo.m_nItemCount = Convert.ToInt32(rec["ItemCount"]);
                jInfo.m_nCubic = Convert.ToInt32(rec["Cubic"]);
                jInfo.m_nGold = Convert.ToInt32(rec["Gold"]);
                string strProductID = rec["ProductID"];
                iCount++;

                m_dictLogGameItem.Add(strProductID, jInfo);
            }
            return true;
        }

        /// <summary>
        /// An IDX of 0 in the data can't be told apart from a missing product.
        /// </summary>
        public int GetLogCashIdx(string strProductID)
        {
            JDictLogCash jInfo = null;
            if (m_dictLogCash.TryGetValue(strProductID, out jInfo))
                return jInfo.m_nIdx;

            return 0;
        }
        public int GetLogGameItemIdx(string strProductID)
        {
            JDictLogGameItem jInfo = null;
            if (m_dictLogGameItem.TryGetValue(strProductID, out jInfo))
                return jInfo.m_nIdx;

            return 0;
        }
    }
}
