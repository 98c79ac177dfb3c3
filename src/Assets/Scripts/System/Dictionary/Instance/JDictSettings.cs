/*
 * Loads four tab-separated game tables from a folder path and answers level, experience, gold and
 * attribute-bonus queries from them. LoadInfo(path) reads the tables one at a time through the
 * two-argument overload. That overload asks UtilSys.JUtil.ReadTabTxt for rows, each a dictionary
 * from column name to cell text, and passes the first result list to the parser for that table.
 * Account levels, unit levels and the two bonus sides go into dictionaries, while the static table
 * fills a single JDictStaticInfo object. The query methods only read these fields, so their
 * answers reflect a table only after it has been loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace JDict
{
    /// <summary>
    /// 기본설정 정보
    /// xls.AccountLevel         
    /// xls.UnitLevel        
    /// </summary>
    public class JDictSettings
    {
        public JDictSettings()
        {
            // Both bonus slots must exist before LoadAttrBonus or ShowDataCount runs, because
            // those methods call Clear or Count on them. Index 0 and index 1 correspond to the
            // isLeft column values 0 and 1.
            m_dicAttrBonueList[0] = new Dictionary<EUnitAttr, JDictAttrBonus>();
            m_dicAttrBonueList[1] = new Dictionary<EUnitAttr, JDictAttrBonus>();
        }

        // xls.AccountLevel
        public Dictionary<int, JDictLevelInfo> m_dicRequireLevel =                  new Dictionary<int, JDictLevelInfo>();
        // xls.UnitLevel
        public Dictionary<int, JDictUnitLevelInfo> m_dicUnitRequireLevel =          new Dictionary<int, JDictUnitLevelInfo>();
        // xls.AttrBonus
        public Dictionary<EUnitAttr, JDictAttrBonus>[] m_dicAttrBonueList = new Dictionary<EUnitAttr, JDictAttrBonus>[2];
        // xls.StaticInfo
        public JDictStaticInfo m_jDictStaticInfo =                                  new JDictStaticInfo();
        

        /// <summary>
        /// Builds a multi-line diagnostic string with the entry count of each keyed table. The
        /// static info has no count and is left out.
        /// </summary>
        public string ShowDataCount()
        {
            return "m_dicRequireLevel: " + m_dicRequireLevel.Count
             + "\nm_dicUnitRequireLevel: " + m_dicUnitRequireLevel.Count
             + "\nm_dicAttrBonueList[0]: " + m_dicAttrBonueList[0].Count
             + "\nm_dicAttrBonueList[1]: " + m_dicAttrBonueList[1].Count;
        }


        /// <summary>
        /// Returns false at the first table that ReadTabTxt cannot read, and tables loaded before
        /// it keep their new contents. A missing column or a bad cell inside a parser throws rather
        /// than returning false. No parser uses another table, so the fixed order only decides
        /// which tables end up loaded when a read fails.
        /// </summary>
        public bool LoadInfo(string path)
        {
            if (LoadInfo(path, "xls.AccountLevel") == false)
                return false;
            if (LoadInfo(path, "xls.UnitLevel") == false)
                return false;
            if (LoadInfo(path, "xls.StaticInfo") == false)
                return false;
            if (LoadInfo(path, "xls.AttrBonus") == false)
                return false;

            return true;
        }





        public bool LoadInfo(string path, string strFileName)
        {
            // ReadTabTxt fills one list of rows per requested file name, so with a single name
            // v[0] holds every row of this table.
            List<List<Dictionary<string, string>>> v;
            List<string> listFile = new List<string>();
            listFile.Add(strFileName);

            if (UtilSys.JUtil.ReadTabTxt(path, listFile, out v) == false)
                return false;

            switch (strFileName)
            {
            case "xls.AccountLevel":
                LoadBasicInfo(v[0]);
                break;
            case "xls.UnitLevel":
                LoadUnitBasicInfo(v[0]);
                break;
            case "xls.StaticInfo":
                LoadStaticInfo(v[0]);
                break;
            case "xls.AttrBonus":
                LoadAttrBonus(v[0]);
                break;
            // The file is read before its name is checked, so an unsupported name still goes to
            // ReadTabTxt, then logs an error and returns false.
            default:
                Debug.LogError("File Name not existsed! " + strFileName);
                return false;
            }

            return true;
        }







        /// <summary>
        /// AccountLevel 읽기
        /// </summary>
        protected void LoadBasicInfo(List<Dictionary<string, string>> dicRawData)
        {
            // Clearing first makes a reload replace the table instead of adding to it. Add throws
            // ArgumentException if two rows share a Level.
            m_dicRequireLevel.Clear();

            int nCount = 0;
            foreach (Dictionary<string, string> dic in dicRawData)
            {
                JDictLevelInfo info = new JDictLevelInfo();

                // Level becomes the dictionary key, and RequireExp is the threshold that
                // GetAccountLv compares experience against.
                info.m_nLevel = Convert.ToInt32(dic["Level"]);
                info.m_nRequireExp = Convert.ToInt32(dic["RequireExp"]);
                ++nCount;

                m_dicRequireLevel.Add(info.m_nLevel, info);
            }
        }



        /// <summary>
        /// UnitLevel 읽기
        /// </summary>
        protected void LoadUnitBasicInfo(List<Dictionary<string, string>> dicRawData)
        {
            // Same reload rule as the account table. Rows are keyed by UnitLevel, so two rows with
            // the same level throw.
            m_dicUnitRequireLevel.Clear();

            int nCount = 0;
            foreach (Dictionary<string, string> dic in dicRawData)
            {
                JDictUnitLevelInfo info = new JDictUnitLevelInfo();

                info.m_nLevel = Convert.ToInt32(dic["UnitLevel"]);
                info.m_nRequireExp = Convert.ToInt32(dic["RequireExp"]);
                // ComposeReqGold is the per-material cost that GetUnitGainExpUseGold multiplies.
                info.m_nComposeReqGold = Convert.ToInt32(dic["ComposeReqGold"]);

                ++nCount;

                m_dicUnitRequireLevel.Add(info.m_nLevel, info);
            }
        }



        protected void LoadAttrBonus(List<Dictionary<string, string>> dicRawData)
        {
            // Both sides are emptied before any row is read, so a reload never mixes old and new
            // bonus rows.
            m_dicAttrBonueList[0].Clear();
            m_dicAttrBonueList[1].Clear();

            foreach (Dictionary<string, string> dic in dicRawData)
            {
                // A row whose isLeft value is anything other than 0 or 1 falls through the switch
                // and is skipped without error. A non-numeric value throws FormatException.
                int nIsLeft = int.Parse(dic["isLeft"]);
                switch (nIsLeft)
                {
                case 0:
                case 1:
                    JDictAttrBonus info = new JDictAttrBonus();

                    // The Attribute value becomes the row's key within its side, so if one side
                    // lists the same attribute twice, Add throws.
                    info.m_eAttr = (EUnitAttr)int.Parse(dic["Attribute"]);
                    // Fills a 4 by 6 block of the bonus matrix. The first index is the 0 to 3
                    // suffix on the column name, which GetAttrBonus uses as the dungeon-level
                    // index. The second index is the target colour, in the order RED, BLUE, GREEN,
                    // WHITE, BLACK, NONE. For example, column GREEN_2 lands in m_fBonusRate[2, 2].
                    for (int i = 0; i < 4; i++)
                    {
                        // InvariantCulture makes a cell such as 1.25 parse the same way on a
                        // device whose locale uses a comma as the decimal separator.
                        info.m_fBonusRate[i, 0] = float.Parse(dic["RED_" + i.ToString()], System.Globalization.CultureInfo.InvariantCulture);
                        info.m_fBonusRate[i, 1] = float.Parse(dic["BLUE_" + i.ToString()], System.Globalization.CultureInfo.InvariantCulture);
                        info.m_fBonusRate[i, 2] = float.Parse(dic["GREEN_" + i.ToString()], System.Globalization.CultureInfo.InvariantCulture);
                        info.m_fBonusRate[i, 3] = float.Parse(dic["WHITE_" + i.ToString()], System.Globalization.CultureInfo.InvariantCulture);
                        info.m_fBonusRate[i, 4] = float.Parse(dic["BLACK_" + i.ToString()], System.Globalization.CultureInfo.InvariantCulture);
                        info.m_fBonusRate[i, 5] = float.Parse(dic["NONE_" + i.ToString()], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    m_dicAttrBonueList[nIsLeft].Add(info.m_eAttr, info);
                    break;
                }
            }
        }





        /// <summary>
        /// StaticInfo 읽기
        /// (static info는 item등처럼 리스트로 관리하지 않는다)
        /// </summary>
        protected void LoadStaticInfo(List<Dictionary<string, string>> dicRawData)
        {
            int nCount = 0;
            // Nothing is cleared, and every row overwrites all fields, so only the last row's
            // values remain. An empty table leaves the previous values in place.
            foreach (Dictionary<string, string> dic in dicRawData)
            {
                // Short fields use Convert.ToInt16, which throws OverflowException for a cell
                // outside -32768 to 32767. The byte fields further down throw for anything outside
                // 0 to 255.
                m_jDictStaticInfo.m_sDefaultUnitID1 = Convert.ToInt16(dic["DefaultUnitID_1"]);
                m_jDictStaticInfo.m_sDefaultUnitID2 = Convert.ToInt16(dic["DefaultUnitID_2"]);
                m_jDictStaticInfo.m_sDefaultUnitID3 = Convert.ToInt16(dic["DefaultUnitID_3"]);
                m_jDictStaticInfo.m_sDefaultUnitID4 = Convert.ToInt16(dic["DefaultUnitID_4"]);
                m_jDictStaticInfo.m_sAdvCompassMax = Convert.ToInt16(dic["Adv_Compass_Max"]);
                m_jDictStaticInfo.m_sAdvCompassRecTime = Convert.ToInt16(dic["Adv_Compass_RecTime"]);
                m_jDictStaticInfo.m_sBossCompassMax = Convert.ToInt16(dic["Boss_Compass_Max"]);
                m_jDictStaticInfo.m_sBossCompassRecTime = Convert.ToInt16(dic["Boss_Compass_RecTime"]);
                m_jDictStaticInfo.m_sDimCompassMax = Convert.ToInt16(dic["Dim_Compass_Max"]);
                m_jDictStaticInfo.m_sDimCompassRecTime = Convert.ToInt16(dic["Dim_Compass_RecTime"]);
                m_jDictStaticInfo.m_sDimCompassConsume = Convert.ToInt16(dic["Dim_Compass_Consume"]);
                m_jDictStaticInfo.m_sBossSummonTime = Convert.ToInt16(dic["Boss_Summon_Time"]);
                m_jDictStaticInfo.m_sBossRenewTime = Convert.ToInt16(dic["Boss_Renew_Time"]);
                m_jDictStaticInfo.m_sBossExistTime = Convert.ToInt16(dic["Boss_Exist_Time"]);
                m_jDictStaticInfo.m_nBossRenewGold = Convert.ToInt32(dic["Boss_Renew_Gold"]);
                m_jDictStaticInfo.m_sBossKillLimitTime = Convert.ToInt16(dic["Boss_Kill_Limit_Time"]);
                m_jDictStaticInfo.m_sLvUp_Adv_Compass_RecValue = Convert.ToInt16(dic["LvUp_Adv_Compass_RecValue"]);
                m_jDictStaticInfo.m_sPVPInitPoint = Convert.ToInt16(dic["PVP_InitPoint"]);
                m_jDictStaticInfo.m_sPVPCompassMax = Convert.ToInt16(dic["PVP_Compass_Max"]);
                m_jDictStaticInfo.m_sPVPCompassRecTime = Convert.ToInt16(dic["PVP_Compass_RecTime"]);
                m_jDictStaticInfo.m_sPVPCompassConsume = Convert.ToInt16(dic["PVP_Compass_Consume"]);

				m_jDictStaticInfo.m_byUnitLimitCount = Convert.ToByte(dic["UnitLimitCount"]);
				m_jDictStaticInfo.m_byItemLimitCount = Convert.ToByte(dic["ItemLimitCount"]);

				m_jDictStaticInfo.m_byFriendMaxCount = Convert.ToByte(dic["FriendListMaxCount"]);
				m_jDictStaticInfo.m_byFriendReqMaxCount = Convert.ToByte(dic["FriendReqMaxCount"]);
				m_jDictStaticInfo.m_byFriendDayDelCount = Convert.ToByte(dic["DayFriendDelCount"]);

                m_jDictStaticInfo.m_nGuildCreateGold = Convert.ToInt32(dic["GuildCreateGold"]);
                m_jDictStaticInfo.m_nGuildAllMessageGold = Convert.ToInt32(dic["GuildAllMessageGold"]);
                m_jDictStaticInfo.m_byGuildJoinReqMaxCount = Convert.ToByte(dic["GuildJoinReqMaxCount"]);
                m_jDictStaticInfo.m_byGuildListMaxCount = Convert.ToByte(dic["GuildListMaxCount"]);
                m_jDictStaticInfo.m_byGuildRaidGenerateHour = Convert.ToByte(dic["GuildRaidGenerateTime"]);
                m_jDictStaticInfo.m_sGuildRaidMaintainTime = Convert.ToInt16(dic["GuildRaidMaintainTime"]);
                m_jDictStaticInfo.m_sGuildRaidNextGeneratetime = Convert.ToInt16(dic["GuildRaidNextGenerateTime"]);
                m_jDictStaticInfo.m_byMaxJoinCount = Convert.ToByte(dic["GuildRaidMaxJoinCount"]);

                m_jDictStaticInfo.m_sFriendPointMax = Convert.ToInt16(dic["FriendPointMax"]);
                m_jDictStaticInfo.m_sGuildRaidJoinLimitTime = Convert.ToInt16(dic["GuildRaidJoinLimitTime"]);
                m_jDictStaticInfo.m_byGuildRaidJoinMaxUser = Convert.ToByte(dic["GuildRaidJoinMaxUser"]);

                m_jDictStaticInfo.m_sGuildRaidBossAtkUpTimeSection = Convert.ToInt16(dic["GuildRaidBossAtkUpTimeSection"]);
                // Float cells use InvariantCulture, so a dot is always read as the decimal
                // separator.
                m_jDictStaticInfo.m_fGuildRaidBossAtkUpRate = Convert.ToSingle(dic["GuildRaidBossAtkUpRate"], System.Globalization.CultureInfo.InvariantCulture);

                m_jDictStaticInfo.m_byRecommendMaxCount = Convert.ToByte(dic["RecommendMaxCount"]);

                m_jDictStaticInfo.m_nRecommendCubic = Convert.ToInt32(dic["RecommendCubic"]);
                m_jDictStaticInfo.m_nUnitLimitExtendCubic = Convert.ToInt32(dic["UnitLimitExtendCubic"]);
                m_jDictStaticInfo.m_nItemLimitExtendCubic = Convert.ToInt32(dic["ItemLimitExtendCubic"]);

                m_jDictStaticInfo.m_byUnitMaxExtendSlot = Convert.ToByte(dic["UnitLimitExtendSlot"]);
                m_jDictStaticInfo.m_byItemMaxExtendSlot = Convert.ToByte(dic["ItemLimitExtendSlot"]);

                m_jDictStaticInfo.m_byWorldBossGenerateHour = Convert.ToByte(dic["WorldBossGenerateTime"]);
                m_jDictStaticInfo.m_sWorldBossMaintainTime = Convert.ToInt16(dic["WorldBossMaintainTime"]);
                m_jDictStaticInfo.m_sWorldBossNextGeneratetime = Convert.ToInt16(dic["WorldBossNextGenerateTime"]);
                m_jDictStaticInfo.m_byWorldBossMaxJoinCount = Convert.ToByte(dic["WorldBossMaxJoinCount"]);
                m_jDictStaticInfo.m_byWorldBossJoinMaxUser = Convert.ToByte(dic["WorldBossJoinMaxUser"]);
                m_jDictStaticInfo.m_sWorldBossAtkUpTimeSection = Convert.ToInt16(dic["WorldBossAtkUpTimeSection"]);
                m_jDictStaticInfo.m_fWorldBossAtkUpRate = Convert.ToSingle(dic["WorldBossAtkUpRate"], System.Globalization.CultureInfo.InvariantCulture);

                m_jDictStaticInfo.m_sTowerAdvCompassConsume = Convert.ToInt16(dic["TowerAdvCompass_Consume"]);
                m_jDictStaticInfo.m_nDailyCubicCharge = Convert.ToInt32(dic["DailyCubicPack"]);

                m_jDictStaticInfo.m_sFirstUnitTenBuyRandomBoxID = Convert.ToInt16(dic["FirstUnitTenRBID"]);

                ++nCount;
            }
        }

        /// <summary>
        /// 기본정보
        /// 어카운트 레벨
        /// </summary>
        /// <returns>계정 레벨</returns>
        public int GetAccountLv(int nExp)
        {
            // Returns the level of the first entry, in the dictionary's enumeration order, whose
            // RequireExp is above nExp or equals -1. The result is therefore only right if the
            // table enumerates in ascending level order. With rows 1:100, 2:250 and 3:-1, an nExp
            // of 50 gives 1, an nExp of 100 gives 2, and an nExp of 300 reaches the -1 row and
            // gives 3.
            foreach (KeyValuePair<int, JDictLevelInfo> pairInfo in m_dicRequireLevel)
            {
                if (nExp < pairInfo.Value.m_nRequireExp)
                    return pairInfo.Value.m_nLevel;
                else if (pairInfo.Value.m_nRequireExp == -1)
                    return pairInfo.Value.m_nLevel;
            }
            // Reached when the table is empty, or when nExp is at or above every threshold and no
            // row is marked -1.
            return 1;
        }

        /// <summary>
        /// 기본 정보
        /// 어카운트 레벨
        /// </summary>
        public int GetAccountMaxExp(int nLevel)
        {
            JDictLevelInfo jInfo = new JDictLevelInfo();
            // Returns the RequireExp stored for exactly this level, or 0 when the level is not in
            // the table.
            if (m_dicRequireLevel.TryGetValue(nLevel, out jInfo) == true)
                return jInfo.m_nRequireExp;
            return 0;
        }

        /// <summary>
        /// 유닛 레벨 
        /// </summary>
        /// <returns>유닛 레벨</returns>
        public int GetUnitLv(byte byMaxLv, int nUnitExp)
        {
            // 0 means that no level has matched yet. If it is still 0 after the loop, it is
            // replaced by byMaxLv.
            int nLv = 0;
            // Every level from 1 up to byMaxLv must be in the unit table, or the indexer throws
            // KeyNotFoundException. Take RequireExp values of 10, 30 and 60 for levels 1 to 3 with
            // byMaxLv 3: nUnitExp 35 passes 10 and 30 and stops at level 3, while nUnitExp 70
            // matches nothing and is capped at 3. A byMaxLv of 0 skips the loop and returns 0.
            for (int i = 1; i <= byMaxLv; ++i)
            {
                if (nUnitExp < m_dicUnitRequireLevel[i].m_nRequireExp)
                {
                    nLv = i;
                    break;
                }
            }
            if (nLv == 0)
                nLv = byMaxLv;
            return nLv;
        }

        /// <summary>
        /// 유닛 경험치 획득
        /// 유닛보유 골드
        /// </summary>
        public int GetUnitGainExpUseGold(int nUnitLv, int nMaterialCount)
        {
            // A level absent from the table costs 0. Otherwise the cost is ComposeReqGold times
            // the material count, for example 500 and 3 give 1500. The product is not
            // range-checked.
            JDictUnitLevelInfo info;
            if (m_dicUnitRequireLevel.TryGetValue(nUnitLv, out info) == false)
                return 0;
            return info.m_nComposeReqGold * nMaterialCount;
        }

        /// <summary>
        /// 유닛 최대 경험치
        /// </summary>
        public int GetUnitMaxExp(byte byUnitMaxLv) 
        {
            // Uses the RequireExp of the level just below the maximum, so byUnitMaxLv 3 reads
            // level 2's entry. A value of 0 or 1 looks up key -1 or 0, which throws
            // KeyNotFoundException unless the table has such a row.
            int nLv = byUnitMaxLv;
            return m_dicUnitRequireLevel[nLv-1].m_nRequireExp;
        }

        /// <summary>
        /// StaticInfo
        /// Boss 갱신 비용
        /// </summary>
        /// <returns>보스 갱신 비용</returns>
        public int GetBossRenewGold()
        {
            // This getter and the static getters below return whatever the last xls.StaticInfo row
            // set, or the field's initial value if that table was never loaded.
            return m_jDictStaticInfo.m_nBossRenewGold;
        }

        /// <summary>
        /// 기본정보
        /// </summary>
        public int GetCreateGuildGold()
        {
            return m_jDictStaticInfo.m_nGuildCreateGold;
        }
        public byte GetGuildJoinReqMaxCount()
        {
            return m_jDictStaticInfo.m_byGuildJoinReqMaxCount;
        }
        public byte GetGuildUserListMaxCount()
        {
            return m_jDictStaticInfo.m_byGuildListMaxCount;
        }
        public int GetGuildUserAllMessageGold()
        {
            return m_jDictStaticInfo.m_nGuildAllMessageGold;
        }

        /// <summary>
        /// Tutorial 끝나는 시점
        /// 4번째 유닛 리턴
        /// </summary>
        public short GetDefaultUnitID4()
        {
            return m_jDictStaticInfo.m_sDefaultUnitID4;
        }

        /// <summary>
        /// nIsLeft : 0 = boss dungeon, 1 = boss dungeon monster
        /// eDunLv : dun level
        /// myAttr : my attr
        /// tarAttr : target attr
        /// </summary>
        public float GetAttrBonus(int nIsLeft, EDunLv eDunLv, EUnitAttr myAttr, EUnitAttr tarAttr)
        {
            // Each guard returns 1.0, a multiplier that leaves a value unchanged. The guards fire
            // when the side is not 0 or 1, when the attribute has no row on that side, or when an
            // index reaches past the matrix bounds.
            if (nIsLeft < 0 || nIsLeft > 1)
                return 1.0f;

            JDictAttrBonus bonus = new JDictAttrBonus();
            if(m_dicAttrBonueList[nIsLeft].TryGetValue(myAttr,out bonus) == false)
                return 1.0f;

            if (bonus.m_fBonusRate.GetLength(0) <= ((int)eDunLv) ||
                bonus.m_fBonusRate.GetLength(1) <= ((int)tarAttr))
                return 1.0f;

            // Reads the myAttr row of the chosen side at [dungeon level, target attribute], using
            // the enums' integer values. For example, dungeon level 2 against a target whose value
            // is 1 returns the value loaded from column BLUE_2.
            return bonus.m_fBonusRate[(int)eDunLv, (int)tarAttr];
        }
    }
}
