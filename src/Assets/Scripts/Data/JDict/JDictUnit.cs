/*
 * Loads unit, grade, leader skill, costume and experience-unit tables from one tab-separated file
 * into lookup collections, then answers game-rule queries from them. LoadInfo must run once,
 * before any other method, because every query reads only what it filled in. While units load,
 * SetRandomReward sorts each one into reward pools keyed by colour, grade and restriction, and
 * records decompose rewards for upgrade-only units. Upgrade chance, experience gain and stat
 * growth all come from the per-grade table joined with the unit's own colour and flags. Lookups
 * that miss mostly return 0, -1, eNONE, null or false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

using UnityEngine;

namespace JDict
{
    //=============================================================
    // Unit
    //=============================================================
    public class JDictUnit
    {
		/// <summary>
		/// Units by UnitID; only rows whose Public column is "o" (any case) are stored.
		/// </summary>
		public Dictionary<Int16, JDictUnitInfo> m_dicUnit = new Dictionary<Int16, JDictUnitInfo>();
		/// <summary>
		/// Pools of unit IDs drawn by GetRandomReward. LoadInfo creates the keys up front, and
		/// SetRandomReward only appends to keys that already exist.
		/// </summary>
		public Dictionary<EReward, List<Int16>> m_dictRandomReward = new Dictionary<EReward, List<Int16>>();
		/// <summary>
		/// Per-grade rules (max level, upgrade odds, gold costs, evolution rewards), keyed by the
		/// Grade column.
		/// </summary>
		public Dictionary<Byte, JDictUnitGradeInfo> m_dictUnitGrade = new Dictionary<Byte, JDictUnitGradeInfo>();
		public Dictionary<Int16, JDictUnitLeaderSkillInfo> m_dictUnitLeaderSkill = new Dictionary<Int16, JDictUnitLeaderSkillInfo>();
		public Dictionary<Int16, JDictCostumeInfo> m_dicCostumeList = new Dictionary<Int16, JDictCostumeInfo>();

        /// <summary>
        /// Unit IDs grouped by lower-cased ResInitial. Several units can share one initial.
        /// </summary>
        public Dictionary<string, List<Int16>> m_dicInitialUnit = new Dictionary<string, List<Int16>>();
        /// <summary>
        /// Costume IDs grouped by lower-cased ResInitial, built the same way as m_dicInitialUnit.
        /// </summary>
        public Dictionary<string, List<Int16>> m_dicInitialCostume = new Dictionary<string, List<Int16>>();
        public List<JDictExperienceUnitInfo> m_listExperienceUnit = new List<JDictExperienceUnitInfo>();
		/// <summary>
		/// IDs of units whose CharType is 'M' or 'N'. GetRandomReward uses this list to favour
		/// them.
		/// </summary>
		public List<Int16> m_listMonUnit = new List<Int16>();
        /// <summary>
        /// Grade to (colour to reward key), filled only from upgrade-only units and read by
        /// GetDecomposeRewardByGradeAttribute.
        /// </summary>
        public Dictionary<byte, Dictionary<EUnitAttr, EReward>> m_dictDecomposeReward = new Dictionary<byte, Dictionary<EUnitAttr, EReward>>();

		/// <summary>
		/// Upgrade-level cap for each over-limit count 0 to 5. For example, over-limit 2 allows
		/// levels below 9.
		/// </summary>
		private byte[] upgByOver = { 5, 7, 9, 11, 13, 15 };

        //-------------------------------------------------------------
        // Load
        //-------------------------------------------------------------
        public string ShowDataCount() { return (m_dicUnit.Count.ToString() + " units loaded"); }
        /// <summary>
        /// Returns false when the file cannot be read or a unit has an unknown class or attribute.
        /// Entries already added stay in place. Calling it a second time on the same instance
        /// throws, because the reward keys would be added again.
        /// </summary>
        public bool LoadInfo(string path)
        {
			List<List<Dictionary<string, string>>> ResultList;
			List<string> TableName = new List<string>();
			TableName.Add("xls.Unit");
			TableName.Add("xls.UnitGrade");
			TableName.Add("xls.UnitLeaderSkill");
			TableName.Add("xls.Costume");
			TableName.Add("xls.ExperienceUnit");

			// ResultList holds one list per table, in the order of TableName, so index 0 is Unit
			// and index 4 is ExperienceUnit.
			if(!JUtil.ReadTabTxt(path, TableName, out ResultList)) {
				return false;
			}

            // reward
            for (EReward eU = EReward.eRED_UNIT_1; eU <= EReward.eBLACK_UNIT_6; eU++)
            {
				List<Int16> listNew = new List<Int16>();
				m_dictRandomReward.Add(eU, listNew);
			}
			for (EReward eU = EReward.eRED_ONLY_UPG_UNIT_1; eU <= EReward.eBLACK_ONLY_EXP_UNIT_6; eU++)
			{
				List<Int16> listNew = new List<Int16>();
				m_dictRandomReward.Add(eU, listNew);
			}
			for (EReward eU = EReward.eALL_UNIT_1; eU <= EReward.eALL_UNIT_6; eU++)
			{
				List<Int16> listNew = new List<Int16>();
				m_dictRandomReward.Add(eU, listNew);
			}

			int i = 0;
			foreach (Dictionary<string, string> line in ResultList[0]) {

				// Rows not marked public are skipped entirely and never reach any pool or index.
				if (line["Public"].ToLower() != "o") continue;

				JDictUnitInfo jDictUnitInfo = new JDictUnitInfo();

				// Convert and int.Parse throw on malformed cells, and Dictionary.Add below throws
				// on a duplicate UnitID. Neither is caught here.
				jDictUnitInfo.m_sUnitID 			= Convert.ToInt16(line["UnitID"]);
				jDictUnitInfo.m_strRes 				= line["ResName"].ToLower();
				jDictUnitInfo.m_strClass 			= line["Class"];
				// Convert.ToChar needs a string of exactly one character, so an empty CharType
				// cell throws.
				jDictUnitInfo.m_cCharType 			= Convert.ToChar (line["CharType"]);

				if (jDictUnitInfo.m_cCharType == 'M' || jDictUnitInfo.m_cCharType == 'N')
					m_listMonUnit.Add(jDictUnitInfo.m_sUnitID);

				jDictUnitInfo.m_strBoneType			= line["BoneType"];
				jDictUnitInfo.m_byGrade 			= Convert.ToByte(line["Grade"]);
				jDictUnitInfo.m_strAttribute 		= line["Attribute"];

				string strTitle = line["Title"];
				// An empty Title keeps the field's default instead of going through
				// Strings.GetSTR.
				if (strTitle.Length > 0)
					jDictUnitInfo.m_strTitle 		= Strings.GetSTR(strTitle);

				jDictUnitInfo.m_strName 			= Strings.GetSTR(line["Name"]);
				jDictUnitInfo.m_nMaxHP 				= Convert.ToInt32(line["MaxHP"]);
				jDictUnitInfo.m_nAtkPow 			= Convert.ToInt32(line["AttackPower"]);
				jDictUnitInfo.m_fAtkSpeed 			= Convert.ToSingle(line["AttackSpeed"], CultureInfo.InvariantCulture);
				jDictUnitInfo.m_fCriRate 			= Convert.ToSingle(line["CriRate"], CultureInfo.InvariantCulture);
				jDictUnitInfo.m_fCriPower 			= Convert.ToSingle(line["CriPower"], CultureInfo.InvariantCulture);
				jDictUnitInfo.m_strSkillID1 		= line["SkillID1"];

				jDictUnitInfo.m_strSkillID2 		= line["SkillID2"];
				jDictUnitInfo.m_strResInitial 		= line["ResInitial"].ToLower();
				jDictUnitInfo.m_strIcon 			= line["Icon"];
				jDictUnitInfo.m_strEffect 			= line["Effect"];
				jDictUnitInfo.m_strAtkNorAni        = line["NorAtkAni"].ToLower();
				jDictUnitInfo.m_strAtkNorEvent      = line["NorAtkEvt"].ToLower();
				jDictUnitInfo.m_fHeight             = Convert.ToSingle(line["Height"], CultureInfo.InvariantCulture);
                jDictUnitInfo.fillWidth             = int.Parse(line["Horizon"]);
                jDictUnitInfo.fillVertical          = int.Parse(line["Vertical"]);
				jDictUnitInfo.m_strStory 			= line["Story"];

				// Only an uppercase 'O' sets the flag, unlike the case-insensitive Public check
				// above.
				char cOnlyUpg = Convert.ToChar(line["OnlyUpg"]);
				if (cOnlyUpg == 'O')
					jDictUnitInfo.m_bOnlyUpg = true;
				else
					jDictUnitInfo.m_bOnlyUpg = false;

				char cOnlyExp = Convert.ToChar(line["OnlyExp"]);
				if (cOnlyExp == 'O')
					jDictUnitInfo.m_bOnlyExp = true;
				else
					jDictUnitInfo.m_bOnlyExp = false;

				switch (jDictUnitInfo.m_strClass)
				{
				case "GN":		jDictUnitInfo.m_eClass = EUnitClass.eGN;	break;
				case "FT":		jDictUnitInfo.m_eClass = EUnitClass.eFT;	break;
				case "HN":		jDictUnitInfo.m_eClass = EUnitClass.eHN;	break;
				case "MG":		jDictUnitInfo.m_eClass = EUnitClass.eMG;	break;
				case "PR":		jDictUnitInfo.m_eClass = EUnitClass.ePR;	break;
				case "MON":		jDictUnitInfo.m_eClass = EUnitClass.eMON;	break;
				case "BOS":		jDictUnitInfo.m_eClass = EUnitClass.eBOSS;	break;
				default:		Debug.LogError("failed to load unit class! : " + jDictUnitInfo.m_strClass.ToString()); return false;
				}

				switch (jDictUnitInfo.m_strAttribute)
				{
				case "RED":		jDictUnitInfo.m_eAttribute = EUnitAttr.eRED;	break;
				case "BLUE":	jDictUnitInfo.m_eAttribute = EUnitAttr.eBLUE;	break;
				case "GREEN":	jDictUnitInfo.m_eAttribute = EUnitAttr.eGREEN;	break;
				case "WHITE":	jDictUnitInfo.m_eAttribute = EUnitAttr.eWHITE;	break;
				case "BLACK":	jDictUnitInfo.m_eAttribute = EUnitAttr.eBLACK;	break;
				case "NONE":	jDictUnitInfo.m_eAttribute = EUnitAttr.eNONE;	break;
				default:		Debug.LogError("failed to load unit attribute! : " + jDictUnitInfo.m_strAttribute); return false;
				}

                i++;
				m_dicUnit.Add(jDictUnitInfo.m_sUnitID, jDictUnitInfo);

				// Pool placement depends on grade, colour and both flags, so all of these must be
				// parsed before this call.
				if (!SetRandomReward(jDictUnitInfo.m_byGrade, jDictUnitInfo.m_eAttribute, jDictUnitInfo.m_sUnitID, jDictUnitInfo.m_bOnlyUpg, jDictUnitInfo.m_bOnlyExp)) return false;

				if (!m_dicInitialUnit.ContainsKey(jDictUnitInfo.m_strResInitial)) {
					List<Int16> listInit = new List<Int16>();
					m_dicInitialUnit.Add(jDictUnitInfo.m_strResInitial, listInit);
				}
				m_dicInitialUnit[jDictUnitInfo.m_strResInitial].Add(jDictUnitInfo.m_sUnitID);
			}

            // 유닛 승급 정보
			i = 0;
			foreach (Dictionary<string, string> line in ResultList[1]) 
            {
				JDictUnitGradeInfo jDictUnitGradeInfo 				= new JDictUnitGradeInfo();

				jDictUnitGradeInfo.m_byGrade					= Convert.ToByte(line["Grade"]);
				jDictUnitGradeInfo.m_byMaxLv 					= Convert.ToByte(line["MaxLevel"]);
				jDictUnitGradeInfo.m_byOverLimitCount			= Convert.ToByte(line["OverLimitCount"]);
				jDictUnitGradeInfo.m_nReqEvolutionStone 		= Convert.ToInt32(line["ReqEvolutionStone"]);
				jDictUnitGradeInfo.m_nUnitBookCubic 			= Convert.ToInt32(line["UnitBookCubic"]);
				jDictUnitGradeInfo.m_fMaxLvAbility 				= Convert.ToSingle(line["MaxLvAbility"], CultureInfo.InvariantCulture);
				jDictUnitGradeInfo.m_fUpgradeStep1Ability 		= Convert.ToSingle(line["UpgradeStep1Ability"], CultureInfo.InvariantCulture);
				jDictUnitGradeInfo.m_nMaxLvCubic 				= Convert.ToInt32(line["MaxLvCubic"]);
				jDictUnitGradeInfo.m_nMaterialExp 				= Convert.ToInt32(line["MaterialExp"]);
				jDictUnitGradeInfo.m_nSellGold 					= Convert.ToInt32(line["SellGold"]);

				// Upgrade success and fail-bonus rates are keyed by the material's grade, 1 to 6.
				// GetUnitUpgradeResult and GetUnitUpgradeProb look them up with that key.
				for (byte by=1; by<=6; by++) {
					float fUpgradeRate = Convert.ToSingle(line["UpgradeRate_" + by], CultureInfo.InvariantCulture);
					float fUpgradeFailRewardRate = Convert.ToSingle(line["UpgradeFailRewardRate_" + by], CultureInfo.InvariantCulture);
					jDictUnitGradeInfo.m_dictUpgProb.Add(by, fUpgradeRate);
					jDictUnitGradeInfo.m_dictUpgFailBonusProb.Add(by, fUpgradeFailRewardRate);
				}

				// Gold cost for each upgrade level 0 to 14, read by GetUnitUpgradeUseGold.
				for (byte by=0; by<=14; by++) {
					int nUpgradeGold = Convert.ToInt32(line["UpgradeGold_" + by]);
					jDictUnitGradeInfo.m_dictReqUpgGold.Add(by, nUpgradeGold);
				}

				// Column suffixes are the numeric attribute values, for every attribute from eRED
				// up to but not including eALL. Each cell is cast straight to an EReward.
				for (EUnitAttr eUnitAttr=EUnitAttr.eRED; eUnitAttr<EUnitAttr.eALL; eUnitAttr++) {
					EReward eEvolReward = (EReward)Convert.ToInt16(line["EvolReward_" + (byte)eUnitAttr]);
					jDictUnitGradeInfo.m_dictEvolReward.Add(eUnitAttr, eEvolReward);
				}
                i++;
				m_dictUnitGrade.Add(jDictUnitGradeInfo.m_byGrade, jDictUnitGradeInfo);
			}

            // 리더 스킬
			i = 0;
			foreach (Dictionary<string, string> line in ResultList[2]) 
            {
				JDictUnitLeaderSkillInfo jDictLeaderSkillInfo 				= new JDictUnitLeaderSkillInfo();

				jDictLeaderSkillInfo.m_sLeaderSkillID					= Convert.ToInt16(line["LeaderSkillID"]);
				jDictLeaderSkillInfo.m_byGrade							= Convert.ToByte(line["Grade"]);
				jDictLeaderSkillInfo.m_jEffective.m_nType				= Convert.ToInt32(line["EffectType"]);
				jDictLeaderSkillInfo.m_jEffective.m_fValue				= Convert.ToSingle(line["EffectValue"], CultureInfo.InvariantCulture);
				jDictLeaderSkillInfo.m_byteLeaderCondition				= Convert.ToByte(line["LeaderCondition"]);
                i++;
				m_dictUnitLeaderSkill.Add(jDictLeaderSkillInfo.m_sLeaderSkillID, jDictLeaderSkillInfo);
			}

			// 코스튬
			i = 0;
			foreach (Dictionary<string, string> line in ResultList[3]) 
            {
                JDictCostumeInfo jDic 	= new JDictCostumeInfo();

				jDic.m_sCostumeID 				= Convert.ToInt16(line["CostumeID"]);
				jDic.m_strResInitial			= line["ResInitial"].ToLower();
				jDic.m_strResourceID			= line["ResourceID"].ToLower();
                i++;
				m_dicCostumeList.Add(jDic.m_sCostumeID, jDic);

				if (!m_dicInitialCostume.ContainsKey(jDic.m_strResInitial)) {
					List<Int16> listInit = new List<Int16>();
					m_dicInitialCostume.Add(jDic.m_strResInitial, listInit);
				}
				m_dicInitialCostume[jDic.m_strResInitial].Add(jDic.m_sCostumeID);
			}

            // 경험치 하우스
            i = 0;
			// Experience-house rows are kept in file order with no key, so duplicates are allowed.
			foreach (var line in ResultList[4]) 
            {
                JDictExperienceUnitInfo jDic = new JDictExperienceUnitInfo();

				jDic.m_byDimType 			= Convert.ToByte(line["DimType"]);
				jDic.m_sUnitID		        = Convert.ToInt16(line["UnitID"]);
				jDic.m_nUnitExp				= Convert.ToInt32(line["UnitExp"]);
				jDic.m_byUnitUpg			= Convert.ToByte(line["UnitUpg"]);
				jDic.m_sLeaderSkillID		= Convert.ToInt16(line["LeaderSkillID"]);
                i++;
				m_listExperienceUnit.Add(jDic);
			}

            return true;
        }
        
        /// <summary>
        /// Logs an error and returns null when the ID is unknown. GetUnitHP and GetUnitAtkPow rely
        /// on that null.
        /// </summary>
        public JDictUnitInfo GetUnitInfo(Int16 sUnitID)
        {
			JDictUnitInfo jDIctUnit = new JDictUnitInfo();
			if(!m_dicUnit.TryGetValue(sUnitID, out jDIctUnit)) {
                Debug.LogError("Cannot found JDictUnitInfo! : " + sUnitID.ToString());
				return null;
			}
            return jDIctUnit;
        }

		/// <summary>
		/// Returns -1 when the reward key has no pool. Otherwise it returns a unit ID from that
		/// pool.
		/// </summary>
		public Int16 GetRandomReward(System.Random Ran, EReward eReward) {
			bool bMon = false;
			// Coloured and all-colour unit pools are biased toward monster units. The restricted
			// upgrade-only and experience-only pools are not.
			if (EReward.eRED_UNIT_1 <= eReward && eReward <= EReward.eBLACK_UNIT_6) {
				bMon = true;
			}
			else if (EReward.eALL_UNIT_1 <= eReward && eReward <= EReward.eALL_UNIT_6) {
				bMon = true;
			}

			List<Int16> listUnitID;
            if (!m_dictRandomReward.TryGetValue(eReward, out listUnitID)) {
                return (-1);
            }

			int nCount = -1;
			if (bMon) {
				// Two indices are drawn. The first is kept if it points at a monster unit;
				// otherwise the second is used whatever it is. This raises the odds of landing on
				// a monster.
				int nCount1 = Ran.Next(0, listUnitID.Count);
				int nCount2 = Ran.Next(0, listUnitID.Count);
				if (m_listMonUnit.Contains(listUnitID[nCount1])) {
					nCount = nCount1;
				}
				else {
					nCount = nCount2;
				}
			}
			else {
				nCount = Ran.Next(0, listUnitID.Count);
			}

            return listUnitID[nCount];
        }

		/// <summary>
		/// Sums experience over all materials. An empty list gives 0, and any unknown material or
		/// grade makes the whole result 0 rather than a partial sum.
		/// </summary>
		public int GetUnitGainExp (Int16 sBaseUnitID, List<Int16> listUnitID) {
			JDictUnitInfo jBaseUnitInfo;
			if(!m_dicUnit.TryGetValue(sBaseUnitID, out jBaseUnitInfo)) {
				return (0);
			}

			EUnitAttr eBaseUnitAttr = jBaseUnitInfo.m_eAttribute;

			int nGainExp = 0;
			foreach (Int16 sMatUnitID in listUnitID) {
				JDictUnitInfo jMatUnitInfo;
				if(!m_dicUnit.TryGetValue(sMatUnitID, out jMatUnitInfo)) {
					return (0);
				}

				JDictUnitGradeInfo jMatUnitGradeInfo;
				if(!m_dictUnitGrade.TryGetValue(jMatUnitInfo.m_byGrade, out jMatUnitGradeInfo)) {
					return (0);
				}
				
				// Example: MaterialExp 100 with the same colour as the base (+0.2) and
				// experience-only (+0.3) gives 100 × 1.5 = 150. Each material is truncated to int
				// before it is added.
				int nBaseExp = jMatUnitGradeInfo.m_nMaterialExp;
				float fExpRate = 1.0f;
			    if (eBaseUnitAttr == jMatUnitInfo.m_eAttribute)
			        fExpRate += 0.2f;

				if (jMatUnitInfo.m_bOnlyExp) {
					fExpRate += 0.3f;
				}

			    nBaseExp = (int)(nBaseExp * fExpRate);
			    nGainExp += nBaseExp;
			}

			return nGainExp;
		}

		public byte GetUnitGrade (Int16 sUnitID) {
			JDictUnitInfo jUnitInfo;
			if(!m_dicUnit.TryGetValue(sUnitID, out jUnitInfo)) {
				return (0);
			}

			return (jUnitInfo.m_byGrade);
		}

		public byte GetMaxUnitLv(byte byGrade) {
			JDictUnitGradeInfo dic;
			if(!m_dictUnitGrade.TryGetValue(byGrade, out dic)) {
				return (0);
			}

			return dic.m_byMaxLv;
		}

		/// <summary>
		/// Grade 0 is the value GetUnitGrade returns for an unknown unit, so it stops the lookup
		/// early.
		/// </summary>
		public int GetUnitSellGold (Int16 sUnitID) {
			byte byGrade = GetUnitGrade(sUnitID);
			if (byGrade == 0) {
				return (0);
			}

			JDictUnitGradeInfo jUnitGradeInfo;
			if(!m_dictUnitGrade.TryGetValue(byGrade, out jUnitGradeInfo)) {
				return (0);
			}

			return (jUnitGradeInfo.m_nSellGold);
		}

		/// <summary>
		/// Reads the grade table's EvolReward entry for the colour, or eNONE when either the grade
		/// or the colour is missing.
		/// </summary>
		public EReward GetERewardByGradeAttribute(byte byGrade, EUnitAttr eAttribute) {
			JDictUnitGradeInfo jUnitGradeInfo;
			if(!m_dictUnitGrade.TryGetValue(byGrade, out jUnitGradeInfo)) {
				return (EReward.eNONE);
			}

			EReward eReward;
			if (!jUnitGradeInfo.m_dictEvolReward.TryGetValue(eAttribute, out eReward)) {
				return (EReward.eNONE);
			}

			return eReward;
		}

		public EUnitAttr GetAttributeByUnitID (Int16 sUnitID) {
			JDictUnitInfo jUnitInfo;
			if(!m_dicUnit.TryGetValue(sUnitID, out jUnitInfo)) {
				return (EUnitAttr.eNONE);
			}

			return jUnitInfo.m_eAttribute;
		}

		public int GetUseStoneCountByUnitGrade (byte byGrade) {
			JDictUnitGradeInfo jUnitGradeInfo;
			if(!m_dictUnitGrade.TryGetValue(byGrade, out jUnitGradeInfo)) {
				return (-1);
			}

			return jUnitGradeInfo.m_nReqEvolutionStone;
		}
        
		/// <summary>
		/// The return value only says whether the lookups succeeded. The roll's outcome is reported
		/// through the ref parameters. On success only bSuccess is set. On failure only
		/// fFailRewardRate is set, and bSuccess keeps whatever the caller passed in.
		/// </summary>
		public bool GetUnitUpgradeResult(System.Random Ran, Int16 sBaseUnitID, Int16 sMatUnitID, float fUpgFailBonus, ref bool bSuccess, ref float fFailRewardRate) {
			JDictUnitInfo jBaseUnitInfo, jMatUnitInfo;
			if(!m_dicUnit.TryGetValue(sBaseUnitID, out jBaseUnitInfo) || !m_dicUnit.TryGetValue(sMatUnitID, out jMatUnitInfo)) {
				return (false);
			}

			byte byBaseGrade = jBaseUnitInfo.m_byGrade;
			byte byMatGrade = jMatUnitInfo.m_byGrade;
			// Both grades must be 1 to 6 to match the keys of the grade table's rate maps.
			if (byBaseGrade <=0 || byBaseGrade > 6 || byMatGrade <=0 || byMatGrade > 6) {
				return (false);
			}

            JDictUnitGradeInfo jUnitGradeInfo;
            if (!m_dictUnitGrade.TryGetValue(byBaseGrade, out jUnitGradeInfo)) {
                return (false);
            }
            
            float fProb;
            if (!jUnitGradeInfo.m_dictUpgProb.TryGetValue(byMatGrade, out fProb)) {
                return (false);
            }
			// The bonus is added before the multiplier, so it is scaled too. Example: rate 0.5
			// plus bonus 0.1 is 0.6, and ×1.4 for an upgrade-only material of the same colour
			// gives 0.84.
			fProb += fUpgFailBonus;

			float fValue = 1.0f;

			if (jMatUnitInfo.m_bOnlyUpg) {
				fValue += 0.2f;
			}

			//속성 보너스
			if (jBaseUnitInfo.m_eAttribute == jMatUnitInfo.m_eAttribute) {
				fValue += 0.2f;
			}

			fProb = fProb * fValue;

		    //100%이상 성공하지 않도록
		    if (fProb > 1.0f)
		        fProb = 1.0f;

            // NextDouble lies in [0, 1), so a clamped chance of 1.0 succeeds on every roll.
            float fRandom = System.Convert.ToSingle(Ran.NextDouble());
                
			if (fProb >= fRandom)
			{
				bSuccess = true;
			}
			else
			{
				// The fail reward rate is also keyed by the material's grade, not the base unit's.
				if (!jUnitGradeInfo.m_dictUpgFailBonusProb.TryGetValue(byMatGrade, out fFailRewardRate)) {
					return (false);
				}
			}
			return (true);
		}

		/// <summary>
		/// Repeats GetUnitUpgradeResult's chance calculation without rolling, so the two must be
		/// changed together to keep the shown odds matching the real ones.
		/// </summary>
		public bool GetUnitUpgradeProb (Int16 sBaseUnitID, Int16 sMatUnitID, float fUpgFailBonus, ref float fProb) {
			JDictUnitInfo jBaseUnitInfo, jMatUnitInfo;
			if(!m_dicUnit.TryGetValue(sBaseUnitID, out jBaseUnitInfo) || !m_dicUnit.TryGetValue(sMatUnitID, out jMatUnitInfo)) {
				return (false);
			}

			byte byBaseGrade = jBaseUnitInfo.m_byGrade;
			byte byMatGrade = jMatUnitInfo.m_byGrade;
			if (byBaseGrade <=0 || byBaseGrade > 6 || byMatGrade <=0 || byMatGrade > 6) {
				return (false);
			}
            
            JDictUnitGradeInfo jUnitGradeInfo;
			if(!m_dictUnitGrade.TryGetValue(byBaseGrade, out jUnitGradeInfo)) {
				return (false);
			}

			if (!jUnitGradeInfo.m_dictUpgProb.TryGetValue(byMatGrade, out fProb)) {
				return (false);
			}

			fProb += fUpgFailBonus;

			float fValue = 1.0f;

			if (jMatUnitInfo.m_bOnlyUpg) {
				fValue += 0.2f;
			}

			if (jBaseUnitInfo.m_eAttribute == jMatUnitInfo.m_eAttribute) {
				fValue += 0.2f;
			}

	        fProb = fProb * fValue;
	        if (fProb > 1.0f)
	            fProb = 1.0f;

			return (true);
		}

		/// <summary>
		/// Returns 0 both for an unknown grade and for a level outside 0 to 14. A cost of 0 cannot
		/// be told apart from a lookup miss.
		/// </summary>
		public int GetUnitUpgradeUseGold (byte byBaseGrade, byte byUpgLv) {
			JDictUnitGradeInfo jUnitGradeInfo;
			if(!m_dictUnitGrade.TryGetValue(byBaseGrade, out jUnitGradeInfo)) {
				return (0);
			}

			int nUseGold;
            if (!jUnitGradeInfo.m_dictReqUpgGold.TryGetValue(byUpgLv, out nUseGold)) {
                return (0);
            }

			return (nUseGold);
		}

		/// <summary>
		/// An unknown unit counts as restricted and returns true. CheckOnlyUnitExp and
		/// CheckOnlyUnitUpgExp do the same.
		/// </summary>
		public bool CheckOnlyUnitUpg (Int16 sUnitID) {
			JDictUnitInfo jBaseUnitInfo;
			if(!m_dicUnit.TryGetValue(sUnitID, out jBaseUnitInfo)) {
				return (true);
			}
			
			if (jBaseUnitInfo.m_bOnlyUpg) {
				return (true);
			}

			return (false);
		}

		public bool CheckOnlyUnitExp (Int16 sUnitID) {
			JDictUnitInfo jBaseUnitInfo;
			if(!m_dicUnit.TryGetValue(sUnitID, out jBaseUnitInfo)) {
				return (true);
			}
			
			if (jBaseUnitInfo.m_bOnlyExp) {
				return (true);
			}

			return (false);
		}

		public bool CheckOnlyUnitUpgExp (Int16 sUnitID) {
			JDictUnitInfo jBaseUnitInfo;
			if(!m_dicUnit.TryGetValue(sUnitID, out jBaseUnitInfo)) {
				return (true);
			}
			
			if (jBaseUnitInfo.m_bOnlyUpg || jBaseUnitInfo.m_bOnlyExp) {
				return (true);
			}

			return (false);
		}

		/// <summary>
		/// Returns false only when the computed key has no pre-created pool, which makes LoadInfo
		/// stop.
		/// </summary>
		protected bool SetRandomReward(byte byGrade, EUnitAttr eUnitAttr, Int16 sUnitID, bool bOnlyUpg, bool bOnlyExp) {
			EReward eReward = EReward.eNONE;
			if (bOnlyUpg) {
				if (eUnitAttr == EUnitAttr.eRED)		eReward = EReward.eRED_ONLY_UPG_UNIT_1;
				if (eUnitAttr == EUnitAttr.eBLUE)		eReward = EReward.eBLUE_ONLY_UPG_UNIT_1;
				if (eUnitAttr == EUnitAttr.eGREEN)		eReward = EReward.eGREEN_ONLY_UPG_UNIT_1;
				if (eUnitAttr == EUnitAttr.eWHITE)		eReward = EReward.eWHITE_ONLY_UPG_UNIT_1;
				if (eUnitAttr == EUnitAttr.eBLACK)		eReward = EReward.eBLACK_ONLY_UPG_UNIT_1;
			}
			else if (bOnlyExp) {
				if (eUnitAttr == EUnitAttr.eRED)		eReward = EReward.eRED_ONLY_EXP_UNIT_1;
				if (eUnitAttr == EUnitAttr.eBLUE)		eReward = EReward.eBLUE_ONLY_EXP_UNIT_1;
				if (eUnitAttr == EUnitAttr.eGREEN)		eReward = EReward.eGREEN_ONLY_EXP_UNIT_1;
				if (eUnitAttr == EUnitAttr.eWHITE)		eReward = EReward.eWHITE_ONLY_EXP_UNIT_1;
				if (eUnitAttr == EUnitAttr.eBLACK)		eReward = EReward.eBLACK_ONLY_EXP_UNIT_1;
			}
			else {
				if (eUnitAttr == EUnitAttr.eRED)		eReward = EReward.eRED_UNIT_1;
				if (eUnitAttr == EUnitAttr.eBLUE)		eReward = EReward.eBLUE_UNIT_1;
				if (eUnitAttr == EUnitAttr.eGREEN)		eReward = EReward.eGREEN_UNIT_1;
				if (eUnitAttr == EUnitAttr.eWHITE)		eReward = EReward.eWHITE_UNIT_1;
				if (eUnitAttr == EUnitAttr.eBLACK)		eReward = EReward.eBLACK_UNIT_1;
			}
			// a unit without a colour has no reward key
			if (eReward == EReward.eNONE)
				return true;
			// Reward keys for grades are assumed to be consecutive after the _1 value. Example: a
			// red grade-3 unit gets the key two past eRED_UNIT_1.
			eReward += (byGrade-1);

			// Every upgrade-only unit of the same grade and colour yields the same key, so
			// overwriting an existing entry stores the same value again.
			if (bOnlyUpg) {
				if (m_dictDecomposeReward.ContainsKey(byGrade)) {
					m_dictDecomposeReward[byGrade][eUnitAttr] = eReward;
				}
				else {
					Dictionary<EUnitAttr, EReward> dict = new Dictionary<EUnitAttr, EReward>();
					dict.Add(eUnitAttr, eReward);
					m_dictDecomposeReward.Add(byGrade, dict);
				}
			}

			if (m_dictRandomReward.ContainsKey(eReward)) {
				m_dictRandomReward[eReward].Add(sUnitID);

				// Unrestricted units are also added to the all-colour pool for their grade,
				// counted from eALL_UNIT_1.
				if (!bOnlyUpg && !bOnlyExp) {
					eReward = EReward.eALL_UNIT_1;
					eReward += (byGrade-1);
					m_dictRandomReward[eReward].Add(sUnitID);
				}

				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Leaves both ref values untouched when the unit is unknown.
		/// </summary>
		public bool GetUnitNameGrade(Int16 sUnitID, ref string strUnitName, ref byte byGrade) {
			JDictUnitInfo jUnitInfo;
			if(!m_dicUnit.TryGetValue(sUnitID, out jUnitInfo))
				return false;

			strUnitName = jUnitInfo.m_strName;
			byGrade = jUnitInfo.m_byGrade;

			return true;
		}

		/// <summary>
		/// Over-limit counts above 5 use the last cap. Example: 2 returns 9, and 8 is clamped to 5
		/// and returns 15.
		/// </summary>
		public byte GetMaxUpgrade(byte byOverLimit) {
			if (byOverLimit > 5) {
				byOverLimit = 5;
			}

			return upgByOver[byOverLimit];
		}

		/// <summary>
		/// True while the upgrade level is still below the cap. Example: over-limit 0 allows levels
		/// 0 to 4, and level 5 returns false.
		/// </summary>
		public bool GetCheckUpgrade(byte byUpgLv, byte byOverLimit) {
			if (byOverLimit > 5) {
				byOverLimit = 5;
			}

			if (byUpgLv >= upgByOver[byOverLimit]) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Two unknown units both give grade 0, so they compare as equal. IsSameAttribute likewise
		/// compares eNONE with eNONE.
		/// </summary>
		public bool IsSameGrade(Int16 sUnitID1, Int16 sUnitID2) {
			return (GetUnitGrade(sUnitID1) == GetUnitGrade(sUnitID2));
		}

		public bool IsSameAttribute(Int16 sUnitID1, Int16 sUnitID2) {
			return (GetAttributeByUnitID(sUnitID1) == GetAttributeByUnitID(sUnitID2));
		}

		public int GetUnitHP(Int16 sUnitID, byte byUpgLv, byte byCurLv) {
			JDictUnitInfo jUnitInfo = GetUnitInfo(sUnitID);
			if (jUnitInfo == null) {
				return 0;
			}

			return CalcUnitAbility((int)jUnitInfo.m_nMaxHP, jUnitInfo.m_byGrade, byUpgLv, byCurLv);
		}

		public int GetUnitAtkPow(Int16 sUnitID, byte byUpgLv, byte byCurLv) {
			JDictUnitInfo jUnitInfo = GetUnitInfo(sUnitID);
			if (jUnitInfo == null) {
				return 0;
			}

			return CalcUnitAbility((int)jUnitInfo.m_nAtkPow, jUnitInfo.m_byGrade, byUpgLv, byCurLv);
		}

		/// <summary>
		/// Base plus 20% per upgrade level plus level growth that reaches m_fMaxLvAbility × base at
		/// max level. Example: base 1000, upgrade 2 gives 400; factor 1.5 over max level 30 is 0.05
		/// per level, so level 10 gives 500, for 1900 in all.
		/// </summary>
		private int CalcUnitAbility(int nVal, byte byGrade, byte byUpgLv, byte byCurLv) {
		    int nUpgVal = (int)(nVal * byUpgLv * 0.2f);

			JDictUnitGradeInfo jDictUnitGradeInfo;
			if(!m_dictUnitGrade.TryGetValue(byGrade, out jDictUnitGradeInfo)) {
				return 0;
			}

		    float fMaxValFactor = jDictUnitGradeInfo.m_fMaxLvAbility;

		    byte byMaxUnitLv = GetMaxUnitLv(byGrade);
		    float fLvValFactor = fMaxValFactor / byMaxUnitLv;
		    int nLvVal = (int)(nVal * byCurLv * fLvValFactor);

		    return nVal + nLvVal + nUpgVal;
		}

        /// <summary>
        /// Returns null on a miss without logging, unlike GetUnitInfo.
        /// </summary>
        public JDictCostumeInfo GetCostumeInfo(Int16 sCostumeID)
        {
            JDictCostumeInfo jCostumeInfo = new JDictCostumeInfo();
            if (!m_dicCostumeList.TryGetValue(sCostumeID, out jCostumeInfo))
            {
                return null;
            }
            return jCostumeInfo;
        }

        /// <summary>
        /// 패싯이 추가되는 경우 패시브 스킬의 위치에 따라서
        /// 패싯의 추가되는 위치가 달라질 수 있도록(일부 패싯이 가려지지 않도록) 하기 위한 기능
        /// 추가되는 패싯의 위치를 계산함
        /// 불가능한 경우 100을 반환함
        /// </summary>
        public byte GetAdditionalPos(Int16 sUnitID, byte byOrigin)
        {
            JDictUnitInfo jInfo;
            if (!m_dicUnit.TryGetValue(sUnitID, out jInfo))
                return 100;

            // Returns 99 for a one-cell unit, a value kept apart from the failure code 100.
            if (jInfo.fillWidth == 1 && jInfo.fillVertical == 1)
                return 99;

            // Positions are indices into a 3×3 grid, read row by row. Example: origin 5 is column
            // 2, row 1, and a 2×2 unit moves it to column 1, row 2, which is index 7.
            int x = byOrigin % 3;
            int y = byOrigin / 3;

            int newX = x - (jInfo.fillWidth - 1);
            int newY = y + (jInfo.fillVertical - 1);

            if (newX < 0 || newX > 2 || newY < 0 || newY > 2)
                return 100;

            return (byte)((newY * 3) + newX);
        }

        /// <summary>
        /// Uses the upgrade-only reward recorded for the grade one lower. Example: grade 3 in red
        /// returns the red grade-2 upgrade-only key, and eNONE when none was recorded.
        /// </summary>
        public EReward GetDecomposeRewardByGradeAttribute(byte byGrade, EUnitAttr eAttribute)
        {
            EReward eReward = EReward.eNONE;

            if (byGrade <= 1 || byGrade > 6) //1번 등급 제외
                return eReward;

            byte byResultGrade = (byte)(byGrade - 1);
            if (byResultGrade <= 0 || byResultGrade > 5)
                return eReward;

            Dictionary<EUnitAttr, EReward> tmpDic = new Dictionary<EUnitAttr, EReward>();
            if (!m_dictDecomposeReward.TryGetValue(byResultGrade, out tmpDic))
                return eReward;

            if (!tmpDic.TryGetValue(eAttribute, out eReward))
                return eReward;

            return eReward;
        }

    }
}
