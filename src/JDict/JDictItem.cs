/*
 * Loads item and item-grade tables and serves item stats, upgrade odds and costs, random reward
 * pools, and effect rolls. LoadInfo first creates empty reward pools for three EReward ranges. It
 * then parses each item row and files its ID into those pools through SetRandomReward, and finally
 * parses per-grade upgrade data. Upgrade results combine the base item's grade row with the
 * material item's grade, and random draws use a System.Random passed in by the caller. Most
 * getters return 0, -1, false or an enum sentinel for unknown IDs instead of throwing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;
using JDefine;

namespace JDict
{
    /// <summary>
    /// m_nType holds an EAbility value as an int. It is -1 until a row sets it.
    /// </summary>
    public class JItemEffectInfo
    {
        public int m_nType;
        public float m_fMinValue;
        public float m_fMaxValue;

        public JItemEffectInfo()
        {
            m_nType = -1;
            m_fMinValue = 0f;
            m_fMaxValue = 0f;
        }
    }

    /// <summary>
    /// m_eType is eMAX until loaded, the same value GetItemType returns for unknown IDs.
    /// </summary>
    public class JDictItemInfo
    {
        public short m_sItemID;
        public EEquipType m_eType;
        public byte m_byGrade;
        public string m_strName;
        public JItemEffectInfo m_jEffect1;
        public JItemEffectInfo m_jEffect2;
        public bool m_bOnlyUpg;
        public string m_strIcon;

        public JDictItemInfo()
        {
            m_sItemID = -1;
            m_eType = EEquipType.eMAX;
            m_byGrade = 0;
            m_strName = string.Empty;
            m_jEffect1 = new JItemEffectInfo();
            m_jEffect2 = new JItemEffectInfo();
            m_bOnlyUpg = false;
            m_strIcon = string.Empty;
        }
    }

    /// <summary>
    /// Per-grade upgrade data. Each m_*Per* stat is the amount added per upgrade level by
    /// CalcItemAbility.
    /// </summary>
    public class JDictItemGradeInfo
    {
        public byte m_byGrade;
        public UtilSys.JInt m_nUpgPerAttackPower;
        public UtilSys.JFloat m_fUpgPerCriRate;
        public UtilSys.JFloat m_fUpgPerCriPower;
        public UtilSys.JFloat m_fUpgPerAttackSpeed;
        public UtilSys.JFloat m_fUpgPerBloodsuckingRate;
        public UtilSys.JInt m_nUpgPerHP;
        public UtilSys.JFloat m_fUpgPerMissProb;
        public UtilSys.JInt m_nUpgPerRecHP;
        public byte m_byOverLimitCount;
        public int m_nReqEvolutionStone;
        public int m_nSellGold;
        public int m_nEquipDelGold;
        /// <summary>
        /// UpgradeRate_1 to UpgradeRate_6, keyed by material grade 1 to 6.
        /// </summary>
        public Dictionary<byte, float> m_dictUpgProb;
        /// <summary>
        /// UpgradeFailRewardRate_1 to UpgradeFailRewardRate_6, also keyed by material grade.
        /// </summary>
        public Dictionary<byte, float> m_dictUpgFailBonusProb;
        /// <summary>
        /// UpgradeGold_0 to UpgradeGold_14, keyed by the current upgrade level.
        /// </summary>
        public Dictionary<byte, int> m_dictReqUpgGold;
        public Dictionary<EEquipType, EReward> m_dictEvolReward;

        public JDictItemGradeInfo()
        {
            m_byGrade = 0;
            m_nUpgPerAttackPower = 0;
            m_fUpgPerCriRate = 0f;
            m_fUpgPerCriPower = 0f;
            m_fUpgPerAttackSpeed = 0f;
            m_fUpgPerBloodsuckingRate = 0f;
            m_nUpgPerHP = 0;
            m_fUpgPerMissProb = 0f;
            m_nUpgPerRecHP = 0;
            m_byOverLimitCount = 0;
            m_nReqEvolutionStone = 0;
            m_nSellGold = 0;
            m_dictUpgProb = new Dictionary<byte, float>();
            m_dictUpgFailBonusProb = new Dictionary<byte, float>();
            m_dictReqUpgGold = new Dictionary<byte, int>();
            m_dictEvolReward = new Dictionary<EEquipType, EReward>();
        }
    }
    
    public class JDictItem
    {
        public Dictionary<short, JDictItemInfo> m_dicItemInfo = new Dictionary<short, JDictItemInfo>();
        public Dictionary<byte, JDictItemGradeInfo> m_dicItemGradeInfo = new Dictionary<byte, JDictItemGradeInfo>();
        /// <summary>
        /// One pool of item IDs per reward value. GetRandomReward draws uniformly from a pool.
        /// </summary>
        public Dictionary<EReward, List<short>> m_dictRandomReward = new Dictionary<EReward, List<short>>();
        /// <summary>
        /// Grade to the first only-upgrade reward value seen for that grade. It is read back by
        /// GetItemDecomposeRewardByGrade.
        /// </summary>
        public Dictionary<byte, EReward> m_dictDecomposeReward = new Dictionary<byte, EReward>();

        public string ShowDataCount()
        {
            return "m_dicItemInfo: " + m_dicItemInfo.Count.ToString();
        }

        /// <summary>
        /// The pools must exist before the item rows are read, because SetRandomReward only adds to
        /// pools that are already present.
        /// </summary>
        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> listOut;
            List<string> listPath = new List<string>();
            listPath.Add("xls.Item");
            listPath.Add("xls.ItemGrade");

            if (UtilSys.JUtil.ReadTabTxt(path, listPath, out listOut) == false)
                return false;

            // Each loop creates one empty pool for every numeric enum value in its inclusive
            // range. Repeating LoadInfo throws on these Adds.
            for (EReward eReward = EReward.eWEAPON_1; eReward <= EReward.eACCESSORY_6; eReward++)
            {
                List<short> listItemID = new List<short>();
                m_dictRandomReward.Add(eReward, listItemID);
            }

            for (EReward eReward = EReward.eITEM_ONLY_UPG_1; eReward <= EReward.eITEM_ONLY_UPG_6; eReward++)
            {
                List<short> listItemID = new List<short>();
                m_dictRandomReward.Add(eReward, listItemID);
            }

            for (EReward eReward = EReward.eALL_ITEM_1; eReward <= EReward.eALL_ITEM_6; eReward++)
            {
                List<short> listItemID = new List<short>();
                m_dictRandomReward.Add(eReward, listItemID);
            }

            int iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[0])
            {
                JDictItemInfo jInfo = new JDictItemInfo();

                jInfo.m_sItemID = Convert.ToInt16(rec["ItemID"]);

                // 'W' makes a weapon and any other character an accessory. An OnlyUpg cell of 'O'
                // marks an item as usable only for upgrades.
                char cType = Convert.ToChar(rec["Type"]);
                if (cType == 'W')
                    jInfo.m_eType = EEquipType.eITEM_WEAPON;
                else
                    jInfo.m_eType = EEquipType.eITEM_ACCESSORY;

                jInfo.m_byGrade = Convert.ToByte(rec["Grade"]);
                jInfo.m_strName = Strings.GetSTR(rec["Name"]);

                jInfo.m_jEffect1.m_nType = Convert.ToInt32(rec["EffectIdx_1"]);
                jInfo.m_jEffect1.m_fMinValue = Convert.ToSingle(rec["MinValue_1"], CultureInfo.InvariantCulture);
                jInfo.m_jEffect1.m_fMaxValue = Convert.ToSingle(rec["MaxValue_1"], CultureInfo.InvariantCulture);

                jInfo.m_jEffect2.m_nType = Convert.ToInt32(rec["EffectIdx_2"]);
                jInfo.m_jEffect2.m_fMinValue = Convert.ToSingle(rec["MinValue_2"], CultureInfo.InvariantCulture);
                jInfo.m_jEffect2.m_fMaxValue = Convert.ToSingle(rec["MaxValue_2"], CultureInfo.InvariantCulture);

                char cOnlyUpg = Convert.ToChar(rec["OnlyUpg"]);
                if (cOnlyUpg == 'O')
                    jInfo.m_bOnlyUpg = true;
                else
                    jInfo.m_bOnlyUpg = false;

                jInfo.m_strIcon = rec["Icon"];

                iCount++;

                m_dicItemInfo.Add(jInfo.m_sItemID, jInfo);
                SetRandomReward(jInfo.m_byGrade, jInfo.m_eType, jInfo.m_sItemID, jInfo.m_bOnlyUpg);
            }


            iCount = 0;
            foreach (Dictionary<string, string> rec in listOut[1])
            {
                JDictItemGradeInfo jInfo = new JDictItemGradeInfo();

                jInfo.m_byGrade = Convert.ToByte(rec["Grade"]);

                jInfo.m_nUpgPerAttackPower = Convert.ToInt32(rec["AttackPower"]);
                jInfo.m_fUpgPerCriRate = Convert.ToSingle(rec["CriRate"], CultureInfo.InvariantCulture);
                jInfo.m_fUpgPerCriPower = Convert.ToSingle(rec["CriPower"], CultureInfo.InvariantCulture);
                jInfo.m_fUpgPerAttackSpeed = Convert.ToSingle(rec["AttackSpeed"], CultureInfo.InvariantCulture);
                jInfo.m_fUpgPerBloodsuckingRate = Convert.ToSingle(rec["bloodsuckingRate"], CultureInfo.InvariantCulture);
                jInfo.m_nUpgPerHP = Convert.ToInt32(rec["HP"]);
                jInfo.m_fUpgPerMissProb = Convert.ToSingle(rec["MissProb"], CultureInfo.InvariantCulture);
                jInfo.m_nUpgPerRecHP = Convert.ToInt32(rec["RecHP"]);

                jInfo.m_byOverLimitCount = Convert.ToByte(rec["OverLimitCount"]);

                jInfo.m_nSellGold = Convert.ToInt32(rec["SellGold"]);
                jInfo.m_nEquipDelGold = Convert.ToInt32(rec["EquipDelGold"]);
                jInfo.m_nReqEvolutionStone = Convert.ToInt32(rec["ReqEvolutionStone"]);

                // Fills the odds for material grades 1 to 6. Rows must carry all twelve columns,
                // or the indexer throws KeyNotFoundException.
                for (byte i = 1; i <= 6; i++)
                {
                    float fUpgProb = Convert.ToSingle(rec["UpgradeRate_" + i], CultureInfo.InvariantCulture);
                    float fUpgFailRewardRate = Convert.ToSingle(rec["UpgradeFailRewardRate_" + i], CultureInfo.InvariantCulture);
                    jInfo.m_dictUpgProb.Add(i, fUpgProb);
                    jInfo.m_dictUpgFailBonusProb.Add(i, fUpgFailRewardRate);
                }

                for (byte i = 0; i <= 14; i++)
                {
                    int nGold = Convert.ToInt32(rec["UpgradeGold_" + i]);
                    jInfo.m_dictReqUpgGold.Add(i, nGold);
                }

                // The column suffix is each equipment type's numeric value, so one column is read
                // for every value from eITEM_WEAPON up to but not including eITEM_MAX.
                for (EEquipType eType = EEquipType.eITEM_WEAPON; eType < EEquipType.eITEM_MAX; eType++)
                {
                    EReward eReward = (EReward)Convert.ToInt16(rec["EvolReward_" + (byte)eType]);
                    jInfo.m_dictEvolReward.Add(eType, eReward);
                }

                iCount++;

                m_dicItemGradeInfo.Add(jInfo.m_byGrade, jInfo);
            }

            return true;
        }

        public JDictItemInfo GetItemInfo(short sItemID)
		{
			JDictItemInfo jInfo = new JDictItemInfo();

			if (m_dicItemInfo.TryGetValue(sItemID, out jInfo) == false)
			{
				Debug.LogError("Cannot found JDictUnitInfo! : " + sItemID);
				return null;			
			}

            return jInfo;
		}
        
        /// <summary>
        /// Returns -1 for a reward value that has no pool. An existing but empty pool throws,
        /// because Next(0, 0) returns 0 and index 0 is out of range.
        /// </summary>
        public short GetRandomReward(System.Random Ran, EReward eReward)
        {
            List<short> listItemID;
            if (m_dictRandomReward.TryGetValue(eReward, out listItemID) == false)
                return -1;

            int iIndex = Ran.Next(0, listItemID.Count);
            return listItemID[iIndex];
        }

        public byte GetItemGrade(short sItemID)
        {
            JDictItemInfo jInfo;
            if (m_dicItemInfo.TryGetValue(sItemID, out jInfo) == false)
                return 0;

            return jInfo.m_byGrade;
        }

        /// <summary>
        /// Grade 0 stands for an unknown item, so unknown IDs and unknown grades both sell for 0.
        /// </summary>
        public int GetItemSellGold(short sItemID)
        {
            byte byGrade = GetItemGrade(sItemID);
            if (byGrade == 0)
                return 0;

            JDictItemGradeInfo jInfo;
            if (m_dicItemGradeInfo.TryGetValue(byGrade, out jInfo) == false)
                return 0;

            return jInfo.m_nSellGold;
        }

        public int GetItemUpgradeUseGold(byte byBaseGrade, byte byUpgLv)
        {
            JDictItemGradeInfo jInfo;
            if (m_dicItemGradeInfo.TryGetValue(byBaseGrade, out jInfo) == false)
                return 0;

            int nGold;
            if (jInfo.m_dictReqUpgGold.TryGetValue(byUpgLv, out nGold) == false)
                return 0;

            return nGold;
        }

        /// <summary>
        /// Returns false when either item or grade data is missing or a grade is outside 1 to 6;
        /// otherwise it returns true whether or not the roll succeeds. On success it sets bSuccess
        /// and leaves fFailRewardRate untouched. On failure it leaves bSuccess as passed in and
        /// writes fFailRewardRate, so callers should preset bSuccess to false.
        /// </summary>
        public bool GetItemUpgradeResult(System.Random Ran, short sBaseItemID, short sMatItemID, float fUpgFailBonus, ref bool bSuccess, ref float fFailRewardRate)
        {
            JDictItemInfo jBaseInfo;
            JDictItemInfo jMatInfo;
            if (m_dicItemInfo.TryGetValue(sBaseItemID, out jBaseInfo) == false || m_dicItemInfo.TryGetValue(sMatItemID, out jMatInfo) == false)
                return false;

            byte byBaseGrade = jBaseInfo.m_byGrade;
            byte byMatGrade = jMatInfo.m_byGrade;
            if (byBaseGrade <= 0 || byBaseGrade > 6 || byMatGrade <= 0 || byMatGrade > 6)
                return false;

            JDictItemGradeInfo jItemGrade;
            if (m_dicItemGradeInfo.TryGetValue(byBaseGrade, out jItemGrade) == false)
                return false;

            float fBaseProb;
            if (jItemGrade.m_dictUpgProb.TryGetValue(byMatGrade, out fBaseProb) == false)
                return false;

            // Example: a table rate of 0.5 plus a bonus of 0.1 gives 0.6. An only-upgrade material
            // multiplies that by 1.2, giving 0.72, and anything above 1 is clamped to 1.
            fBaseProb = fBaseProb + fUpgFailBonus;

            float fOnlyUpgBonus = 1.0f;
            if (jMatInfo.m_bOnlyUpg)
                fOnlyUpgBonus = fOnlyUpgBonus + 0.2f;
            fBaseProb = fBaseProb * fOnlyUpgBonus;

            if (fBaseProb > 1.0f)
                fBaseProb = 1.0f;

            float fRand = System.Convert.ToSingle(Ran.NextDouble());
            // NextDouble is in [0, 1), so a probability of 1 always succeeds and 0 succeeds only
            // on a roll of exactly 0.
            if (fBaseProb >= fRand)
            {
                bSuccess = true;             
                return true;
            }

            if (jItemGrade.m_dictUpgFailBonusProb.TryGetValue(byMatGrade, out fFailRewardRate) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Applies the same formula as GetItemUpgradeResult without rolling, so the two must change
        /// together for displayed odds to match real ones.
        /// </summary>
        public bool GetItemUpgradeProb(short sBaseItemID, short sMatItemID, float fUpgFailBonus, ref float fProb)
        {
            JDictItemInfo jBaseInfo;
            JDictItemInfo jMatInfo;
            if (m_dicItemInfo.TryGetValue(sBaseItemID, out jBaseInfo) == false || m_dicItemInfo.TryGetValue(sMatItemID, out jMatInfo) == false)
                return false;

            byte byBaseGrade = jBaseInfo.m_byGrade;
            byte byMatGrade = jMatInfo.m_byGrade;
            if (byBaseGrade <= 0 || byBaseGrade > 6 || byMatGrade <= 0 || byMatGrade > 6)
                return false;

            JDictItemGradeInfo jItemGrade;
            if (m_dicItemGradeInfo.TryGetValue(byBaseGrade, out jItemGrade) == false)
                return false;

            if (jItemGrade.m_dictUpgProb.TryGetValue(byMatGrade, out fProb) == false)
                return false;

            fProb = fProb + fUpgFailBonus;

            float fOnlyUpgBonus = 1.0f;
            if (jMatInfo.m_bOnlyUpg)
                fOnlyUpgBonus = fOnlyUpgBonus + 0.2f;
            fProb = fProb * fOnlyUpgBonus;

            if (fProb > 1.0f)
                fProb = 1.0f;

            return true;
        }

        public EEquipType GetItemType(short sItemID)
        {
            JDictItemInfo jInfo;
            if (m_dicItemInfo.TryGetValue(sItemID, out jInfo) == false)
                return EEquipType.eMAX;

            return jInfo.m_eType;
        }

        public EReward GetERewardByGradeEquipType(byte byGrade, EEquipType eEquipType)
        {
            JDictItemGradeInfo jInfo;
            if (m_dicItemGradeInfo.TryGetValue(byGrade, out jInfo) == false)
                return EReward.eNONE;

            EReward eReward;
            if (jInfo.m_dictEvolReward.TryGetValue(eEquipType, out eReward) == false)
                return EReward.eNONE;

            return eReward;
        }

        public int GetUseStoneCountByItemGrade(byte byGrade)
        {
            JDictItemGradeInfo jInfo;
            if (m_dicItemGradeInfo.TryGetValue(byGrade, out jInfo) == false)
                return -1;

            return jInfo.m_nReqEvolutionStone;
        }

        public bool GetItemEffectValue(System.Random Ran, ref JClass.JItemBuyMinInfo jItemMinInfo)
        {
            JDictItemInfo jInfo;
            if (m_dicItemInfo.TryGetValue(jItemMinInfo.m_sResultID, out jInfo) == false)
                return false;

            jItemMinInfo.m_fValue1 = GetItemEffectValueCalc(Ran, jInfo.m_jEffect1);
            jItemMinInfo.m_fValue2 = GetItemEffectValueCalc(Ran, jInfo.m_jEffect2);

            return true;
        }
        public float GetItemEffectValueCalc(System.Random Ran, JItemEffectInfo jInfo)
        {
            float fValue = 0;

            float fMinValue = jInfo.m_fMinValue;
            float fMaxValue = jInfo.m_fMaxValue;
            // The value is min plus range times a roll in [0, 1), rounded to 4 decimals. Attack
            // power, recovery HP and HP are then rounded to whole numbers with banker's rounding:
            // min 10 and max 20 with a roll of 0.37 gives 13.7, which becomes 14, while 12.5 would
            // become 12.
            float fRangeValue = (float)System.Math.Round((fMaxValue - fMinValue), 4);
            fValue = (float)System.Math.Round((fMinValue + (fRangeValue * (float)Ran.NextDouble())), 4);

            if (jInfo.m_nType == (int)EAbility.eATTACKPOWER || jInfo.m_nType == (int)EAbility.eRECOVERYHP || jInfo.m_nType == (int)EAbility.eHP)
                fValue = (float)System.Math.Round(fValue, 0);

            return fValue;
        }

        /// <summary>
        /// An unknown ID returns true, the same answer as an only-upgrade item.
        /// </summary>
        public bool CheckOnlyItemUpg(short sItemID)
        {
            JDictItemInfo jInfo;
            if (m_dicItemInfo.TryGetValue(sItemID, out jInfo) == false)
                return true;

            if (jInfo.m_bOnlyUpg)
                return true;

            return false;
        }

        /// <summary>
        /// Adds the item to its pool and, for normal items, to the all-items pool of the same
        /// grade. It returns false when the computed reward value has no pool.
        /// </summary>
        public bool SetRandomReward(byte byGrade, EEquipType eEquipType, short sItemID, bool bOnlyUpg)
        {            
            EReward eReward = EReward.eNONE;

            if (bOnlyUpg)
                eReward = EReward.eITEM_ONLY_UPG_1;
            else
            {
                if (eEquipType == EEquipType.eITEM_WEAPON)
                    eReward = EReward.eWEAPON_1;
                else
                    eReward = EReward.eACCESSORY_1;
            }

            // The grade is an offset from the first value of the chosen range: a grade 3 weapon
            // goes to eWEAPON_1 + 2 and also to eALL_ITEM_1 + 2.
            eReward = eReward + (byGrade - 1);

            // This entry is recorded before the pool check, so it is written even when the method
            // then returns false.
            if (bOnlyUpg && m_dictDecomposeReward.ContainsKey(byGrade) == false)
                m_dictDecomposeReward.Add(byGrade, eReward);

            if (m_dictRandomReward.ContainsKey(eReward))
            {
                m_dictRandomReward[eReward].Add(sItemID);

                if (bOnlyUpg == false)
                {
                    eReward = EReward.eALL_ITEM_1;
                    eReward = eReward + (byGrade - 1);
                    m_dictRandomReward[eReward].Add(sItemID);
                }

                return true;
            }

            return false;            
        }

        /// <summary>
        /// Two unknown IDs both give grade 0 and count as the same grade.
        /// </summary>
        public bool IsSameGrade(short sItemID1, short sItemID2)
        {
            return (GetItemGrade(sItemID1) == GetItemGrade(sItemID2));
        }

        public bool GetItemNameGrade(short sItemID, ref string strItemName, ref byte byGrade)
        {
            JDictItemInfo jInfo;
            if (m_dicItemInfo.TryGetValue(sItemID, out jInfo) == false)
                return false;

            strItemName = jInfo.m_strName;
            byGrade = jInfo.m_byGrade;

            return true;
        }

        public bool GetItemEffectType(short sItemID, ref int nEffect1, ref int nEffect2)
        {
            JDictItemInfo jInfo;
            if (m_dicItemInfo.TryGetValue(sItemID, out jInfo) == false)
                return false;

            nEffect1 = jInfo.m_jEffect1.m_nType;
            nEffect2 = jInfo.m_jEffect2.m_nType;

            return true;
        }


        /// <summary>
        /// Returns the base value plus the per-level gain times the upgrade level. For example, 100
        /// attack with 5 per level at level 3 gives 115. An unknown grade or ability type returns
        /// 0, not fValue.
        /// </summary>
        public float CalcItemAbility(int nType, float fValue, byte byGrade, byte byUpgLv)
        {
            JDictItemGradeInfo jInfo;
            if (m_dicItemGradeInfo.TryGetValue(byGrade, out jInfo) == false)
                return 0;

            float fUpgPerValue = 0;
            switch ((EAbility)nType)
            {
                case EAbility.eATTACKPOWER:
                    fUpgPerValue = jInfo.m_nUpgPerAttackPower;
                    break;
                case EAbility.eCRI:
                    fUpgPerValue = jInfo.m_fUpgPerCriRate;
                    break;
                case EAbility.eCRIPOWER:
                    fUpgPerValue = jInfo.m_fUpgPerCriPower;
                    break;
                case EAbility.eATTACKSPEED:
                    fUpgPerValue = jInfo.m_fUpgPerAttackSpeed;
                    break;
                case EAbility.eRECOVERYHP:
                    fUpgPerValue = jInfo.m_nUpgPerRecHP;
                    break;
                case EAbility.eHP:
                    fUpgPerValue = jInfo.m_nUpgPerHP;
                    break;
                case EAbility.eEVASION:
                    fUpgPerValue = jInfo.m_fUpgPerMissProb;
                    break;
                case EAbility.eBLOODSUCKING:
                    fUpgPerValue = jInfo.m_fUpgPerBloodsuckingRate;
                    break;
                default:
                    return 0;
            }

            fValue = fValue + (fUpgPerValue * byUpgLv);

            return fValue;
        }
        /// <summary>
        /// Grades 2 to 6 map to the only-upgrade reward recorded for one grade lower, so grade 4
        /// reads the entry for grade 3. A missing entry returns the enum's default value as set by
        /// TryGetValue.
        /// </summary>
        public EReward GetItemDecomposeRewardByGrade(byte byGrade)
        {
            EReward eReward = EReward.eNONE;

            if (byGrade <= 1 || byGrade > 6)
                return eReward;

            byte byDecomposeGrade = (byte)(byGrade - 1);

            if (byDecomposeGrade <= 0 || byDecomposeGrade > 5)
                return eReward;

            if (m_dictDecomposeReward.TryGetValue(byDecomposeGrade, out eReward) == false)
                return eReward;

            return eReward;
        }
    }
}
