/*
 * Builds the achievement table from the "xls.Achieve" sheet, where each row is one step of an
 * achievement and rows sharing an AchieveID must repeat the same name, type, goal type,
 * description and icon. LoadInfo creates a JDictAchieveInfo on the first row of an ID, files that
 * ID under its goal type in m_dictAchiGoalToID, and adds one JDictAchieveStepInfo per row. A
 * mismatch, a duplicate step or an out-of-range type stops the load with false, and rows read
 * before it stay stored. GetAchieveIDList and GetAchieveGoalType answer lookups from the two
 * dictionaries afterwards.
 */
using System;
using System.Collections.Generic;

using UtilSys;

namespace JDict
{
    /// <summary>
    /// One step of an achievement, filled from a single sheet row: the goal value for that step and
    /// the reward's type, name and amount.
    /// </summary>
    public class JDictAchieveStepInfo
    {
        public Byte m_byStep;                         
        public Int32 m_nGoalValue;                    
        public string m_strMoneyName;                 
        public Byte m_byMoneyType;                    
        public Int32 m_nMoneyValue;

        public JDictAchieveStepInfo()
        {
            m_byStep = 0;                         
            m_nGoalValue = 0;                    
            m_byMoneyType = 0;                    
            m_nMoneyValue = 0;                    
        }
    }
    public class JDictAchieveInfo
    {
        public Int16 m_sAchieveID;                   
        public string m_strAchieveName;              
        public Byte m_byType;                         
        public Byte m_byGoalType;                     
        public string m_strAchieveDesc;              
        public string m_strIconName;                 

        /// <summary>
        /// Steps keyed by their step number; LoadInfo rejects a second row with the same step for
        /// one achievement.
        /// </summary>
        public Dictionary<byte, JDictAchieveStepInfo> m_dictStep;

        public JDictAchieveInfo()
        {
            m_sAchieveID = -1;                   
            m_strAchieveName = "-";              
            m_byType = 0;                         
            m_byGoalType = 0;                     
            m_strAchieveDesc = System.String.Empty;              
            m_strIconName = System.String.Empty;                 
            m_dictStep = new Dictionary<byte, JDictAchieveStepInfo>();
        }
    }
    public class JDictAchieve
    {
        /// <summary>
        /// Achievements keyed by AchieveID, one entry however many step rows the sheet holds for
        /// that ID.
        /// </summary>
        public Dictionary<Int16, JDictAchieveInfo> m_dictAchieve = new Dictionary<Int16, JDictAchieveInfo>();        

        //! 목표 타입별로 업적 ID 리스트 저장.
        public Dictionary<EAchiGoalType, List<Int16>> m_dictAchiGoalToID = new Dictionary<EAchiGoalType, List<Int16>>();

        public JDictAchieve()
        {
            
        }
		public string ShowDataCount()
		{
			// Adds the achievement count to the number of goal-type groups, so 10 achievements
			// spread over 3 goal types report "m_dicAchieve: 13".
			int nCount = m_dictAchieve.Count + m_dictAchiGoalToID.Count;
			
			return "m_dicAchieve: " + nCount.ToString(); ;
		}

        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> dict;
            List<string> listSheet = new List<string>();
            listSheet.Add("xls.Achieve");

            if (!JUtil.ReadTabTxt(path, listSheet, out dict))
            {
                return false;
            }

            // Only one sheet was requested, so dict[0] holds all its rows in sheet order.
            foreach (Dictionary<string, string> item in dict[0])
            {
                // Convert.ToInt16 throws on text that is not a number or lies outside
                // -32768..32767, so such a row ends the load with an exception instead of false.
                Int16 nKey = Convert.ToInt16(item["AchieveID"]);
                JDictAchieveInfo nValue = null;

                // 키 값이 존재 한다면 인포가 일치 하는지 체크.
                if (m_dictAchieve.TryGetValue(nKey, out nValue))
                {
                    // A repeated ID only compares these columns; a row that differs returns false
                    // after earlier rows were already stored.
                    if (nValue.m_strAchieveName != Strings.GetSTR(item["Name"]))
                    {
                        return false;
                    }
                    if (nValue.m_byType != Convert.ToByte(item["Type"]))
                    {
                        return false;
                    }
                    if (nValue.m_byGoalType != Convert.ToByte(item["GoalType"]))
                    {
                        return false;
                    }
                    if (nValue.m_strAchieveDesc != Strings.GetSTR(item["Desc"]))
                    {
                        return false;
                    }
                    if (nValue.m_strIconName != item["IconName"])
                    {
                        return false;
                    }
                }
                // 키 값이 없다면 INFO 생성.
                else
                {
                    nValue = new JDictAchieveInfo();

                    nValue.m_sAchieveID = nKey;
                    nValue.m_strAchieveName = Strings.GetSTR(item["Name"]);
                    nValue.m_byType = Convert.ToByte(item["Type"]);
                    nValue.m_byGoalType = Convert.ToByte(item["GoalType"]);
                    nValue.m_strAchieveDesc = Strings.GetSTR(item["Desc"]);
                    nValue.m_strIconName = item["IconName"];

                    // Checked before the Add below, so a row whose goal type is at or above
                    // eMaxType leaves nothing of this achievement behind.
                    if (nValue.m_byGoalType >= (Byte)EAchiGoalType.eMaxType)
                        return false;

                    // 딕셔너리 목록에 추가
                    m_dictAchieve.Add(nKey, nValue);

                    // 목표 타입별 업적 ID 리스트에 추가.
                    if (m_dictAchiGoalToID.ContainsKey((EAchiGoalType)nValue.m_byGoalType))
                    {
                        m_dictAchiGoalToID[(EAchiGoalType)nValue.m_byGoalType].Add(nKey);
                    }
                    else
                    {
                        List<Int16> listID = new List<short>();
                        listID.Add(nKey);
                        m_dictAchiGoalToID.Add((EAchiGoalType)nValue.m_byGoalType, listID);
                    }
                }

                // ObtainStep 정보 체크 & 추가
                Byte byStep = Convert.ToByte(item["Step"]);
                // Each step number may appear once per achievement, e.g. two rows with AchieveID 5
                // and Step 1 fail the load.
                if (nValue.m_dictStep.ContainsKey(byStep))
                {
                    return false;
                }

                JDictAchieveStepInfo nStep = new JDictAchieveStepInfo();
                nStep.m_byStep = byStep;
                nStep.m_nGoalValue = Convert.ToInt32(item["GoalValue"]);
                nStep.m_strMoneyName = Strings.GetSTR(item["RewardName"]);
                nStep.m_byMoneyType = Convert.ToByte(item["RewardType"]);
                nStep.m_nMoneyValue = Convert.ToInt32(item["RewardValue"]);

                // The reward type is checked before the step is stored, so an invalid one leaves
                // the achievement without this step.
                if (nStep.m_byMoneyType >= (Byte)JClass.EMoneyType.eMax)
                    return false;

                nValue.m_dictStep.Add(byStep, nStep);
            }

            return true;
        }

        //! Goal Type에 맞는 업적 ID 리스트를 얻어온다.
        public bool GetAchieveIDList(EAchiGoalType eAchiGoalType, ref List<Int16> listAchiID)
        {
            // On a miss TryGetValue sets listAchiID to null; on a hit it receives the stored list
            // itself, so changing that list changes the index.
            if(!m_dictAchiGoalToID.TryGetValue(eAchiGoalType, out listAchiID))
            {
                return false;
            }

            return true;
        }

        //! achieve id를 가지고 해당 업적 타입을 리턴.
        public EAchiGoalType GetAchieveGoalType(Int16 sAchieveID)
        {
            JDictAchieveInfo infoAchive = new JDictAchieveInfo();
            if (!m_dictAchieve.TryGetValue(sAchieveID, out infoAchive))
            {
                // eMaxType doubles as the not-found answer, so callers must compare against it
                // before using the result.
                return EAchiGoalType.eMaxType;
            }

            return (EAchiGoalType)infoAchive.m_byGoalType;
        }
    }
}
