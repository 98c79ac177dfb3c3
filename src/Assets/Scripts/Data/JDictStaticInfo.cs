/*
 * Declares plain data holders with no behaviour. They are a per-level experience requirement, a
 * per-unit-level experience and compose-gold record, an attribute bonus table, and one flat set of
 * global tuning values. All state is public fields that start at the constructor defaults shown
 * and are set by whoever fills them.
 */
using System;
using UnityEngine;
using UtilSys;

namespace JDict
{
    /// <summary>
    /// One row of a level table, pairing a level with the experience it requires. Both fields start
    /// at 0.
    /// </summary>
    public class JDictLevelInfo
    {
        public int m_nLevel;
        public int m_nRequireExp;

        public JDictLevelInfo()
        {
            this.m_nLevel = 0;
            this.m_nRequireExp = 0;
        }
    }

    /// <summary>
    /// A unit level row that adds a gold amount next to the experience requirement. All three
    /// fields start at 0.
    /// </summary>
    public class JDictUnitLevelInfo
    {
        public int m_nLevel;
        public int m_nRequireExp;
        public int m_nComposeReqGold;

        public JDictUnitLevelInfo()
        {
            this.m_nLevel = 0;
            this.m_nRequireExp = 0;
            this.m_nComposeReqGold = 0;
        }
    }

    /// <summary>
    /// Holds one attribute and its bonus rates. The attribute starts at eNONE.
    /// </summary>
    public class JDictAttrBonus
    {
        public EUnitAttr m_eAttr = EUnitAttr.eNONE;
        /// <summary>
        /// The array is allocated once per instance with fixed bounds, so indexes must stay within
        /// 0..3 and 0..5 or access throws IndexOutOfRangeException.
        /// </summary>
        public JFloat[,] m_fBonusRate = new JFloat[4, 6]; // 4 => attackType, 6 => ObjectType

        public JDictAttrBonus()
        {
            // nothing
        }
    }

    /// <summary>
    /// A single record of global tuning values. Field widths bound their ranges: Int16 fields hold
    /// -32768..32767, and Byte fields 0..255.
    /// </summary>
    public class JDictStaticInfo
    {
        /// <summary>
        /// Only the four default unit ids start at -1. Every other field starts at 0.
        /// </summary>
        public Int16 m_sDefaultUnitID1;
        public Int16 m_sDefaultUnitID2;
        public Int16 m_sDefaultUnitID3;
        public Int16 m_sDefaultUnitID4;
        public Int16 m_sAdvCompassMax;
        public Int16 m_sAdvCompassRecTime;
        public Int16 m_sBossCompassMax;
        public Int16 m_sBossCompassRecTime;
        public Int16 m_sDimCompassMax;
        public Int16 m_sDimCompassRecTime;
        public Int16 m_sDimCompassConsume;
        public Int16 m_sBossSummonTime;
        public Int16 m_sBossRenewTime;
        public Int16 m_sBossExistTime;
        public Int32 m_nBossRenewGold;
        public Int16 m_sBossKillLimitTime;
        public Int16 m_sLvUp_Adv_Compass_RecValue;
        public Int16 m_sPVPInitPoint;
        public Int16 m_sPVPCompassMax;
        public Int16 m_sPVPCompassRecTime;
        public Int16 m_sPVPCompassConsume;
        /// <summary>
        /// These counts are bytes, so no limit stored here can exceed 255.
        /// </summary>
        public Byte m_byUnitLimitCount;
        public Byte m_byItemLimitCount;
        public Byte m_byFriendMaxCount;
        public Byte m_byFriendReqMaxCount;
        public Byte m_byFriendDayDelCount;
        public int m_nGuildCreateGold;
        public int m_nGuildAllMessageGold;
        public Byte m_byGuildJoinReqMaxCount;
        public Byte m_byGuildListMaxCount;
        /// <summary>
        /// The generate-hour values are bytes, so they hold 0..255 with no range check here.
        /// </summary>
        public Byte m_byGuildRaidGenerateHour;
        public Int16 m_sGuildRaidMaintainTime;
        public Int16 m_sGuildRaidNextGeneratetime;
        public Byte m_byMaxJoinCount;
        public Int16 m_sFriendPointMax;
        public Int16 m_sGuildRaidJoinLimitTime;
        public Byte m_byGuildRaidJoinMaxUser;
        public Int16 m_sGuildRaidBossAtkUpTimeSection;
        /// <summary>
        /// Float rate values start at 0 like the integers.
        /// </summary>
        public float m_fGuildRaidBossAtkUpRate;
        public Byte m_byRecommendMaxCount;
        public int m_nRecommendCubic;
        public int m_nUnitLimitExtendCubic;
        public int m_nItemLimitExtendCubic;
        public Byte m_byUnitMaxExtendSlot;
        public Byte m_byItemMaxExtendSlot;
        public Byte m_byWorldBossGenerateHour;
        public Int16 m_sWorldBossMaintainTime;
        public Int16 m_sWorldBossNextGeneratetime;
        public Byte m_byWorldBossMaxJoinCount;
        public Byte m_byWorldBossJoinMaxUser;
        public Int16 m_sWorldBossAtkUpTimeSection;
        public float m_fWorldBossAtkUpRate;
        public Int16 m_sTowerAdvCompassConsume;
        public int m_nDailyCubicCharge;
        /// <summary>
        /// Typed Int16 like the keys of JDictRandomBox.m_dicRandomBox. It defaults to 0, whereas
        /// JDictRandomBoxInfo starts its own id at -1.
        /// </summary>
        public Int16 m_sFirstUnitTenBuyRandomBoxID;

        public JDictStaticInfo()
        {
            this.m_sDefaultUnitID1 = -1;
            this.m_sDefaultUnitID2 = -1;
            this.m_sDefaultUnitID3 = -1;
            this.m_sDefaultUnitID4 = -1;
            this.m_sAdvCompassMax = 0;
            this.m_sAdvCompassRecTime = 0;
            this.m_sBossCompassMax = 0;
            this.m_sBossCompassRecTime = 0;
            this.m_sDimCompassMax = 0;
            this.m_sDimCompassRecTime = 0;
            this.m_sDimCompassConsume = 0;
            this.m_sBossSummonTime = 0;
            this.m_sBossRenewTime = 0;
            this.m_sBossExistTime = 0;
            this.m_nBossRenewGold = 0;
            this.m_sBossKillLimitTime = 0;
            this.m_sLvUp_Adv_Compass_RecValue = 0;
            this.m_sPVPInitPoint = 0;
            this.m_sPVPCompassMax = 0;
            this.m_sPVPCompassRecTime = 0;
            this.m_sPVPCompassConsume = 0;
            this.m_byUnitLimitCount = 0;
            this.m_byItemLimitCount = 0;
            this.m_byFriendMaxCount = 0;
            this.m_byFriendReqMaxCount = 0;
            this.m_byFriendDayDelCount = 0;
            this.m_nGuildCreateGold = 0;
            this.m_nGuildAllMessageGold = 0;
            this.m_byGuildJoinReqMaxCount = 0;
            this.m_byGuildListMaxCount = 0;
            this.m_byGuildRaidGenerateHour = 0;
            this.m_sGuildRaidMaintainTime = 0;
            this.m_sGuildRaidNextGeneratetime = 0;
            this.m_byMaxJoinCount = 0;
            this.m_sFriendPointMax = 0;
            this.m_sGuildRaidJoinLimitTime = 0;
            this.m_byGuildRaidJoinMaxUser = 0;
            this.m_sGuildRaidBossAtkUpTimeSection = 0;
            this.m_fGuildRaidBossAtkUpRate = 0;
            this.m_byRecommendMaxCount = 0;
            this.m_nRecommendCubic = 0;
            this.m_nUnitLimitExtendCubic = 0;
            this.m_nItemLimitExtendCubic = 0;
            this.m_byUnitMaxExtendSlot = 0;
            this.m_byItemMaxExtendSlot = 0;
            this.m_byWorldBossGenerateHour = 0;
            this.m_sWorldBossMaintainTime = 0;
            this.m_sWorldBossNextGeneratetime = 0;
            this.m_byWorldBossMaxJoinCount = 0;
            this.m_byWorldBossJoinMaxUser = 0;
            this.m_sWorldBossAtkUpTimeSection = 0;
            this.m_fWorldBossAtkUpRate = 0;
            this.m_sTowerAdvCompassConsume = 0;
            this.m_nDailyCubicCharge = 0;
            this.m_sFirstUnitTenBuyRandomBoxID = 0;
        }
    }
}
