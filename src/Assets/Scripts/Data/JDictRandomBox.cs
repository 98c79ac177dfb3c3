/*
 * Loads random boxes, each a set of reward types with probability rates, from one tab-separated
 * table. Verify checks that every box's rates sum to 1. GetEReward draws one reward type by
 * walking the rates cumulatively against a uniform random number. LoadInfo must run before either
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UtilSys;

namespace JDict
{
    public class JDictRandomBoxInfo
    {
        public Int16 m_sRandomBoxID;
        /// <summary>
        /// Maps each reward type to its rate. As a dictionary it holds each type at most once per
        /// box, so a repeated type in a row throws during loading.
        /// </summary>
        public Dictionary<EReward, float> m_dictReward;

        public JDictRandomBoxInfo()
        {
            this.m_sRandomBoxID = -1;
            m_dictReward = new Dictionary<EReward, float>();
        }

    }
    public class JDictRandomBox
    {
        public Dictionary<Int16, JDictRandomBoxInfo> m_dicRandomBox = new Dictionary<Int16, JDictRandomBoxInfo>();

        public JDictRandomBox()
        {
            // nothing.
        }

        public string ShowDataCount()
        {
            return ("m_dicRandomBox: " + m_dicRandomBox.Count.ToString());
        }

        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, String>>> aFileList;

            List<string> arrFileName = new List<string>();
            arrFileName.Add("xls.RandomBox");

            if (false == JUtil.ReadTabTxt(path, arrFileName, out aFileList)) {
                return false;
            }

            int nTemp = 0;

            // RandomBox.
            foreach (Dictionary<string, string> dicTemp in aFileList[0]) {
                JDictRandomBoxInfo jInfo = new JDictRandomBoxInfo();
                // The column key is spelled "RandoxBoxID" and must match the table header exactly.
                jInfo.m_sRandomBoxID = Convert.ToInt16(dicTemp["RandoxBoxID"]);
                EReward eReward = EReward.eNONE;
                Int16 sReward = -1;
                float fReward = 0; 
				// Reads up to 15 type/rate pairs, and type -1 ends the list. The rate is parsed
				// before the -1 check, so the terminating slot's rate column must still parse.
				for (int i = 1, nMin = 15; i < nMin + 1; ++i)
                {
				    sReward = Convert.ToInt16(dicTemp["RewardType_" + i]);
                    fReward = Convert.ToSingle(dicTemp["RewardRate_" + i], CultureInfo.InvariantCulture);
                    if (sReward == -1)
                    {
                        break;
                    }
                    eReward = (EReward)sReward;
                    jInfo.m_dictReward.Add(eReward,fReward);
                }
                nTemp++;

                m_dicRandomBox.Add(jInfo.m_sRandomBoxID, jInfo);
            }

         return true;
        }

        public bool Verify(ref Int16 sRandomBoxID)
        {
            foreach (KeyValuePair<Int16, JDictRandomBoxInfo> pair in m_dicRandomBox)
            {
                float fTotal = 0;
                foreach (KeyValuePair<EReward, float> pair2 in pair.Value.m_dictReward)
                {
                    // Rounding to 5 decimals at each step absorbs float drift, so rates such as
                    // 0.1, 0.2 and 0.7 compare equal to 1. The first failing box id is returned
                    // through the ref parameter.
                    fTotal = (float)Math.Round(fTotal + pair2.Value, 5);
                }

                if (fTotal != 1)
                {
                    sRandomBoxID = pair.Key;
                    return false;
                }
            }
            return true;
        }

        public EReward GetEReward(System.Random Ran,Int16 sRandomBoxID)
        {
            // NextDouble yields a value in [0, 1).
            float randomNumber = Convert.ToSingle(Ran.NextDouble());
            float current = 0;

            JDictRandomBoxInfo jInfo;

            if (!m_dicRandomBox.TryGetValue(sRandomBoxID, out jInfo))
            {
                return EReward.eNONE;
            }
            
            EReward eReward = EReward.eNONE;
            // Example: rates A 0.2, B 0.5, C 0.3 and a draw of 0.6 give 0.2, then 0.7 ≥ 0.6, so B
            // is chosen. If the rates sum below the draw, eNONE is returned.
            foreach (KeyValuePair<EReward, float> pair in jInfo.m_dictReward)
            {
                current += pair.Value;
                if (current >= randomNumber)
                {
                    eReward = pair.Key;
                    break;
                }
            }

            return eReward;
        }
    }
}
