/*
 * Loads PVP grade rows from one tab-separated table into a dictionary keyed by grade, then answers
 * grade questions from it. GetPVPGrade turns a point total into a grade by walking the rows.
 * GetPVPGradeInfo looks a grade up directly, and RemainToNextGrade uses it to fetch the next
 * grade's threshold. LoadInfo must run before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UtilSys;

namespace JDict
{
    public class JDictPVPGradeInfo
    {
        public byte m_byGrade;
        public string m_strGradeName;
        public Int16 m_sMinPoint;
        public float m_fWinGoldRate;
        public float m_fLoseGoldRate;
        public Int16 m_sWinPoint;
        public Int16 m_sLosePoint;
        public Int16 m_sAIWinPoint;
        public Int16 m_sAILosePoint;
        public Byte m_byMoneyType;
        public Int32 m_nMoneyValue;

        public JDictPVPGradeInfo()
        {
            this.m_byGrade = 0;
            this.m_strGradeName = "-";
            this.m_sMinPoint = 0;
            this.m_fWinGoldRate = 0;
            this.m_fLoseGoldRate = 0;
            this.m_sWinPoint = 0;
            this.m_sLosePoint = 0;
            this.m_sAIWinPoint = 0;
            this.m_sAILosePoint = 0;
            this.m_byMoneyType = 0;
            this.m_nMoneyValue = 0;
        }
    }

    public class JDictPVP
    {
        /// <summary>
        /// Keyed by grade number and filled only by LoadInfo.
        /// </summary>
        public Dictionary<byte, JDictPVPGradeInfo> m_dictPVP = new Dictionary<byte, JDictPVPGradeInfo>();
        public JDictPVP()
        {
            // nothing.
        }

        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, String>>> aFileList;

            List<string> arrFileName = new List<string>();
            arrFileName.Add("xls.PVP");

            if (false == JUtil.ReadTabTxt(path, arrFileName, out aFileList)) {
                return false;
            }

            // PVP.
            foreach (Dictionary<string, string> dicTemp in aFileList[0]) {
                JDictPVPGradeInfo jInfo = new JDictPVPGradeInfo();
                jInfo.m_byGrade		= Convert.ToByte(dicTemp["Grade"]);
				jInfo.m_strGradeName = Strings.GetSTR(dicTemp["GradeName"]);
                jInfo.m_sMinPoint	= Convert.ToInt16(dicTemp["MinPoint"]);
                jInfo.m_fWinGoldRate= Convert.ToSingle(dicTemp["WinGoldRate"], CultureInfo.InvariantCulture);
                jInfo.m_fLoseGoldRate = Convert.ToSingle(dicTemp["LoseGoldRate"], CultureInfo.InvariantCulture);
                jInfo.m_sWinPoint	= Convert.ToInt16(dicTemp["WinPoint"]);
                jInfo.m_sLosePoint	= Convert.ToInt16(dicTemp["LosePoint"]);
                jInfo.m_sAIWinPoint = Convert.ToInt16(dicTemp["AIWinPoint"]);
                jInfo.m_sAILosePoint= Convert.ToInt16(dicTemp["AILosePoint"]);
                jInfo.m_byMoneyType = Convert.ToByte(dicTemp["MoneyType"]);
                jInfo.m_nMoneyValue = Convert.ToInt32(dicTemp["MoneyValue"]);

                m_dictPVP.Add(jInfo.m_byGrade, jInfo);
            }

            return true;
        }

        public string ShowDataCount()
        {
            return ("m_dicPVP: " + m_dictPVP.Count.ToString());
        }

        public byte GetPVPGrade(Int16 sPoint)
        {
            byte btRetGrade = 0;

            // Walks the entries in enumeration order and stops at the first minimum above the
            // point, so rows must be stored in ascending MinPoint order. Example: minimums 0, 100
            // and 300 for grades 1 to 3 with 150 points give grade 2. A point below the first
            // minimum returns 0.
            foreach (KeyValuePair<byte, JDictPVPGradeInfo> kvPair in m_dictPVP)
            {
                if (sPoint < kvPair.Value.m_sMinPoint)
                {
                    break;
                }
                btRetGrade = kvPair.Value.m_byGrade;
            }

            return btRetGrade;
        }

        public JDictPVPGradeInfo GetPVPGradeInfo(byte byGrade)
        {
            JDictPVPGradeInfo jInfo = new JDictPVPGradeInfo();

            // An unknown grade gives null, which RemainToNextGrade relies on.
            if (!m_dictPVP.TryGetValue(byGrade, out jInfo))
            {
                return null;
            }

            return jInfo;
        }

        public Int16 RemainToNextGrade(byte byGrade)
        {
            JDictPVPGradeInfo jInfo;

            // Returns the minimum point of the next grade, not a difference from the current
            // points. For example, grade 2 returns grade 3's MinPoint. On the highest grade the
            // lookup fails and 0 is returned. The byte cast wraps 255 + 1 to 0.
            jInfo = GetPVPGradeInfo((byte)(byGrade + 1));
            if (jInfo == null) { return 0; }

            return jInfo.m_sMinPoint;
        }
    }
}
