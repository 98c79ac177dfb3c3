/*
 * Keeps boss data per boss level, read from the "xls.Boss" sheet: for every unit attribute a
 * normal and an awakening monster with their reward box IDs, plus an awakening stone count and
 * separate attack and HP rates for the two forms. GetBossMonID rolls whether the boss awakens and
 * which attribute it takes, GetBossRewardByBossLv turns a level, attribute and awakening flag into
 * a reward box ID and stone count, and GetBossHPRate picks the HP rate. All three return a failure
 * value for a level the sheet did not contain.
 */
using DictSys;
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
    /// <summary>
    /// Pairs one boss monster with the random box it rewards; -1 in both fields marks an entry not
    /// yet filled.
    /// </summary>
    public class JDictBossRewardInfo
    {
        public Int16 m_sMonsterID;                   
        public Int16 m_sRewardRanBoxID;               

        public JDictBossRewardInfo()
        {
            m_sMonsterID = -1;                   
            m_sRewardRanBoxID = -1;               
        }
    }
	public class JDictBossInfo
	{
        public Byte m_byBossLv;                      
                                                        
        /// <summary>
        /// Keyed by attribute values 0 up to eMaxValue - 1, one entry each, filled by LoadInfo;
        /// m_dictAwakeningMonID uses the same keys for the awakened form.
        /// </summary>
        public Dictionary<EUnitAttr, JDictBossRewardInfo> m_dictMonsterID;

        public Dictionary<EUnitAttr, JDictBossRewardInfo> m_dictAwakeningMonID;

        /// <summary>
        /// Handed out only for awakened bosses, by GetBossRewardByBossLv.
        /// </summary>
        public Int16 m_sAwakeningRewardStoneCount;    

        public float m_fAtkRate;                      
        public float m_fHPRate;                       
        public float m_fAwaAtkRate;                   
        public float m_fAwaHPRate;                    

        public JDictBossInfo()
        {
            m_byBossLv = 0;                      

            m_dictMonsterID = new Dictionary<EUnitAttr, JDictBossRewardInfo>();
            m_dictAwakeningMonID = new Dictionary<EUnitAttr, JDictBossRewardInfo>();

            m_sAwakeningRewardStoneCount = 0;    

            m_fAtkRate = 0.0f;                   
            m_fHPRate = 0.0f;                    
            m_fAwaAtkRate = 0.0f;                
            m_fAwaHPRate = 0.0f;                 
        }
	}

	public class JDictBoss
	{
		public Dictionary<Byte, JDictBossInfo> m_dictBossInfo = new Dictionary<Byte, JDictBossInfo>();
		
		public JDictBoss()
		{
			
		}

		public string ShowDataCount()
		{
			int nCount = m_dictBossInfo.Count;
			
			return "m_dictBossInfo: " + nCount.ToString(); ;
		}

		public bool LoadInfo(string path)
		{
			List< List<Dictionary<string, string >>> dict;
            List<string> listSheet = new List<string>();
            listSheet.Add("xls.Boss");

			if (!JUtil.ReadTabTxt(path, listSheet, out dict))
			{
				return false;
			}
            int nKey = 0;
            foreach (Dictionary<string, string> item in dict[0])
            {
                JDictBossInfo nNode = new JDictBossInfo();

                nNode.m_byBossLv = Convert.ToByte(item["BossLv"]);
                nNode.m_sAwakeningRewardStoneCount = Convert.ToInt16(item["Awakening_RewardStoneCount"]);

                // Normal, Awakening 일반 보스 몬스터 데이터 얻기.
                EUnitAttr BossAttr = EUnitAttr.eRED;
                // Column names carry the loop index, so i = 0 reads Monster_0, RewardBoxID_0,
                // AwakeningMon_0 and AwRewardBoxID_0; a missing column throws
                // KeyNotFoundException.
                for (byte i = 0; i < (byte)EUnitAttr.eMaxValue; i ++)
                {
                    JDictBossRewardInfo BossMonID = new JDictBossRewardInfo();        
                    JDictBossRewardInfo AwakeBossMonID = new JDictBossRewardInfo();   
                    BossMonID.m_sMonsterID = Convert.ToInt16(item["Monster_" + i]);
                    BossMonID.m_sRewardRanBoxID = Convert.ToInt16(item["RewardBoxID_" + i]);

                    AwakeBossMonID.m_sMonsterID = Convert.ToInt16(item["AwakeningMon_" + i]);
                    AwakeBossMonID.m_sRewardRanBoxID = Convert.ToInt16(item["AwRewardBoxID_" + i]);

                    // The index itself becomes the attribute key, which is what lets GetBossMonID
                    // turn a random index straight into an EUnitAttr.
                    BossAttr = (EUnitAttr)i;
                    nNode.m_dictMonsterID.Add(BossAttr, BossMonID);
                    nNode.m_dictAwakeningMonID.Add(BossAttr, AwakeBossMonID);
                }

                // Suffix _0 holds the normal rates and _1 the awakening ones; InvariantCulture
                // makes "1.5" parse the same under any device locale.
                nNode.m_fAtkRate = Convert.ToSingle(item["AtkRate_0"], CultureInfo.InvariantCulture);               
                nNode.m_fHPRate = Convert.ToSingle(item["HPRate_0"], CultureInfo.InvariantCulture);                

                nNode.m_fAwaAtkRate = Convert.ToSingle(item["AtkRate_1"], CultureInfo.InvariantCulture);            
                nNode.m_fAwaHPRate = Convert.ToSingle(item["HPRate_1"], CultureInfo.InvariantCulture);                
                nKey++;
                // Dictionary.Add throws ArgumentException on a repeated BossLv, and rows before it
                // stay loaded.
                m_dictBossInfo.Add(nNode.m_byBossLv, nNode);
            }

			return true;
		}

        // 보스 랜덤 몬스터 얻기
        public bool GetBossMonID(Random Ran, Byte byLv, ref Int16 sBossMonID, ref bool bAwakening)
        {
            JDictBossInfo infoNode;
            if (!m_dictBossInfo.TryGetValue(byLv, out infoNode))
            {
                return false;
            }

            // NextDouble lies in [0, 1), so about 8% of rolls awaken, e.g. 0.05 does and 0.5 does
            // not; a roll that does not awaken leaves bAwakening as the caller passed it.
            float fAwakeningRate = Convert.ToSingle(Ran.NextDouble());
            if (0.08f >= fAwakeningRate)
            {
                bAwakening = true;
            }

            int nRand = 0;
            EUnitAttr BossAttr = EUnitAttr.eNONE;
            JDictBossRewardInfo infoBossReward = new JDictBossRewardInfo();
            if (bAwakening)
            {
                // Next's upper bound is exclusive, so with four entries the index is 0..3,
                // matching the keys LoadInfo stored.
                nRand = Ran.Next(0, infoNode.m_dictAwakeningMonID.Count);
                BossAttr = (EUnitAttr)nRand;
                if (!infoNode.m_dictAwakeningMonID.TryGetValue(BossAttr, out infoBossReward))
                {
                    return false;
                }
                sBossMonID = infoBossReward.m_sMonsterID;
            }
            else
            {
                nRand = Ran.Next(0, infoNode.m_dictMonsterID.Count);
                BossAttr = (EUnitAttr)nRand;
                if (!infoNode.m_dictMonsterID.TryGetValue(BossAttr, out infoBossReward))
                {
                    return false;
                }
                sBossMonID = infoBossReward.m_sMonsterID;
            }

            // 일반 보스 몬스터
            if (0 > sBossMonID)
            {
                return false;
            }

            return true;
        }

        // 해당 레벨의 BOSS REWARD의 아이템들을 가져온다.
        public bool GetBossRewardByBossLv(Byte byLv, EUnitAttr eBossAttri, bool bAwakening, ref Int16 sRandomBoxID, ref Int16 sStoneCount)
        {
            JDictBossInfo infoNode;
            if (!m_dictBossInfo.TryGetValue(byLv, out infoNode))
            {
                return false;
            }

            JDictBossRewardInfo infoRewardBox = null;
            if (bAwakening)
            {
                if (!infoNode.m_dictAwakeningMonID.TryGetValue(eBossAttri, out infoRewardBox))
                {
                    return false;
                }
                // The stone count is set only for awakened bosses; otherwise sStoneCount keeps the
                // caller's value.
                sStoneCount = infoNode.m_sAwakeningRewardStoneCount;
            }
            else
            {
                if (!infoNode.m_dictMonsterID.TryGetValue(eBossAttri, out infoRewardBox))
                {
                    return false;
                }
            }

            if (null == infoRewardBox)
            {
                return false;
            }
            sRandomBoxID = infoRewardBox.m_sRewardRanBoxID;

            return true;
        }

        // 해당 레벨의 BossHP Rate Get.
        public float GetBossHPRate(Byte byBossLv, bool bAwakening)
        {
            // 0.0f is the answer for an unknown level, so a caller scaling HP by it gets zero
            // rather than an error.
            float fBossRate = 0.0f;
            // 보스 정보.
            JDictBossInfo infoBoss;
            if (!m_dictBossInfo.TryGetValue(byBossLv, out infoBoss))
            {
                return fBossRate;
            }

            // 일반/각성 보스 몬스터 이냐.
            if (bAwakening)
            {
                fBossRate = infoBoss.m_fAwaHPRate;
            }
            else
            {
                fBossRate = infoBoss.m_fHPRate;
            }

            return fBossRate;
        }
	}
}
