/*
 * Loads monster stats and monster groups from two tab-separated tables into lookup dictionaries,
 * then answers lookups by monster id or group id. LoadInfo must run first; every getter reads only
 * the two dictionaries it fills. Each Monster row becomes a JDictMonsterInfo keyed by MonsterID,
 * with its skill list and attribute enum resolved while loading. Each MonsterGroup row becomes an
 * ordered list of monster ids, from which GetRndMonster picks one by index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UtilSys;

namespace JDict
{
    public class JDictMonster
    {
        /// <summary>
        /// Keyed by MonsterID and filled only by LoadInfo; a repeated MonsterID makes Add throw
        /// ArgumentException partway through the load.
        /// </summary>
        public Dictionary<short, JDictMonsterInfo> m_dictMonInfo = new Dictionary<short, JDictMonsterInfo>();
        /// <summary>
        /// Keyed by the GroupID text. Each list keeps the monster ids in Mon1..Mon15 column order,
        /// so it holds at most 15 entries.
        /// </summary>
        public Dictionary<string, List<short>> m_dictMonGroupList = new Dictionary<string, List<short>>();

        public JDictMonster()
        {
            // nothing.
        }

        public string ShowDataCount()
        {
            return ("m_dictMonInfo: " + m_dictMonInfo.Count.ToString());
        }

        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, String>>> aFileList;

            List<string> arrFileName = new List<string>();
            arrFileName.Add("xls.Monster");
            arrFileName.Add("xls.MonsterGroup");

            // ReadTabTxt returns one table per requested name, in request order, so index 0 is
            // Monster and index 1 is MonsterGroup. Each row is a column-name-to-text dictionary,
            // so a missing column throws KeyNotFoundException. On false nothing has been added
            // yet.
            if (false == JUtil.ReadTabTxt(path, arrFileName, out aFileList)) {
                return false;
            }

            int nTemp = 0;

            // Monster.
            foreach (Dictionary<string, string> dicTemp in aFileList[0]) {
                JDictMonsterInfo jInfo = new JDictMonsterInfo();

                jInfo.m_sMonID = Convert.ToInt16(dicTemp["MonsterID"]);
                jInfo.m_strResource = dicTemp["Resource"].ToLower();
                jInfo.m_strResInitial = dicTemp["ResInitial"].ToLower();
                jInfo.m_strIcon = dicTemp["Icon"].ToLower();
                jInfo.m_byGrade = Convert.ToByte(dicTemp["Grade"]);
                jInfo.m_cMonType = Convert.ToChar(dicTemp["MonType"]);
                jInfo.m_strName = Strings.GetSTR(dicTemp["Name"]);
                jInfo.m_nMaxHP = Convert.ToInt32(dicTemp["HP"]);
                // Float columns are parsed with the invariant culture, so "1.5" reads the same on
                // any device locale. The integer columns use the default culture.
                jInfo.m_fAtkPow = Convert.ToSingle(dicTemp["Atk"], CultureInfo.InvariantCulture);
                jInfo.m_fAtkSpeed = Convert.ToSingle(dicTemp["AtkSpeed"], CultureInfo.InvariantCulture);
                jInfo.m_fCriRate = Convert.ToSingle(dicTemp["CritRate"], CultureInfo.InvariantCulture);
                jInfo.m_fCriPower = Convert.ToSingle(dicTemp["CritPow"], CultureInfo.InvariantCulture);
                jInfo.m_strAttribute = dicTemp["Attribute"];
                jInfo.m_strBoneType = dicTemp["BoneType"];
                jInfo.m_strEffect = dicTemp["Effect"];
                jInfo.fillWidth = int.Parse(dicTemp["Horizon"]);
                jInfo.fillVertical = int.Parse(dicTemp["Vertical"]);
                jInfo.m_fScale = float.Parse(dicTemp["Scale"], CultureInfo.InvariantCulture);
                jInfo.m_fHeight = Convert.ToSingle(dicTemp["Height"], CultureInfo.InvariantCulture);

                // Reads SkillID0 up to SkillID(NumSkill-1). For example, NumSkill 3 with SkillID1
                // "-1" keeps only SkillID0, logs an error and stops, and SkillID2 is never read.
                int nSkillCount = int.Parse(dicTemp["NumSkill"]);
                for (int i = 0; i < nSkillCount; i++)
                {
                    string strSkill = dicTemp["SkillID" + i.ToString()];
                    if (strSkill == "-1") 
                    {
                        Debug.LogError(jInfo.m_strResource + " Use Invalide skill id(-1)");
                        break;
                    }
                    jInfo.listSkillID.Add(strSkill);
                }
                              
                // An attribute text outside the six listed values aborts the whole load with
                // false. Rows already added stay in m_dictMonInfo, and no group is loaded.
                switch (jInfo.m_strAttribute)
                {
                    case "RED": jInfo.m_eMonAttribute = EUnitAttr.eRED; break;
                    case "BLUE": jInfo.m_eMonAttribute = EUnitAttr.eBLUE; break;
                    case "GREEN": jInfo.m_eMonAttribute = EUnitAttr.eGREEN; break;
                    case "WHITE": jInfo.m_eMonAttribute = EUnitAttr.eWHITE; break;
                    case "BLACK": jInfo.m_eMonAttribute = EUnitAttr.eBLACK; break;
                    case "NONE": jInfo.m_eMonAttribute = EUnitAttr.eNONE; break;
                    default:
                        Debug.LogError("failed to load monster attribute! : " + jInfo.m_strAttribute.ToString());
                        return false;

                }
                nTemp++;

                m_dictMonInfo.Add(jInfo.m_sMonID, jInfo);
            }

            // MonsterGroup.
            foreach (Dictionary<string, string> dicTemp in aFileList[1]) {
                string strMapID = dicTemp["GroupID"];
                int MonCountMax = 15;
                List<short> temp = new List<short>();
                // Reads Mon1..Mon15 in order, and the first -1 ends the group. Each column up to
                // that terminator must exist and parse as a short, or the load throws.
                for (int i = 1; i < MonCountMax + 1; i++)
                {
                    string temp_MonID = "Mon" + i;
                    short currMonID = short.Parse(dicTemp[temp_MonID]);
                    if (currMonID == -1) break;     // except invalid id
                    temp.Add(currMonID);
                }
                
                m_dictMonGroupList.Add(strMapID, temp);
            }

            return true;
        }

        public int GetMonsterMaxHP(short sBossMonID)
        {
            JDictMonsterInfo jMonsterInfo;

            // An unknown id returns -1, so callers must test for it before using the result as HP.
            if (!m_dictMonInfo.TryGetValue(sBossMonID, out jMonsterInfo)) {
                return -1;
            }

            return jMonsterInfo.m_nMaxHP;
        }

        public bool GetMonsterAttribute(short sBossMonID, ref Byte byAttribute)
        {
            JDictMonsterInfo jMonsterInfo;

            if (!m_dictMonInfo.TryGetValue(sBossMonID, out jMonsterInfo)) {
                return false;
            }

            // byAttribute is overwritten before the range check, so the caller's variable changes
            // even when false is returned.
            byAttribute = (Byte)jMonsterInfo.m_eMonAttribute;

            if (byAttribute < 0 ||
                byAttribute >= (Byte)EUnitAttr.eMaxValue) {
                return false;
            }

            return true;
        }

        public short GetRndMonster(int rand, string strMonGroupID)
        {
            List<short> mList;
            if (!m_dictMonGroupList.TryGetValue(strMonGroupID, out mList))
            {
                return (-1);
            }

            // The modulo maps any non-negative rand onto the list. For example, rand 17 with 5
            // monsters picks index 2.
            rand = rand % mList.Count;
            return mList[rand];
        }
    }
}
