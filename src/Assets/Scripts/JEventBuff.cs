/*
 * Turns game data objects into a growable list of bytes and reads them back, field by field, in
 * the same order. Every Put appends to the end of m_listBuff, and every Get reads at the
 * m_nReadIdx cursor and then moves it forward. The reader must therefore call the Get overloads in
 * exactly the order the writer called the matching Put overloads, because nothing in the bytes
 * names a field or a type. Record overloads chain per-field calls. Collection overloads write a
 * count and then each element. All of them end in the primitive overloads at the bottom, which use
 * BitConverter in the machine's byte order and length-prefixed UTF-8 for strings. Every overload
 * returns this, so calls can be chained.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Text;

using JDict;
using JClass;

namespace JEvtSys
{
    /// <summary>
    /// One instance holds both the bytes and a single read cursor. Writing never moves the cursor
    /// and reading never removes bytes, so a buffer can be filled, read from the start, and read
    /// again after ResetReadIdx.
    /// </summary>
    public class JEventBuff
    {
        /// <summary>
        /// Index in m_listBuff of the next byte a Get will read. It starts at 0, and only the Get
        /// overloads and ResetReadIdx change it. Each primitive Get moves it forward by the exact
        /// size it consumed.
        /// </summary>
        int m_nReadIdx;
        /// <summary>
        /// The serialized bytes. Put overloads only append here; Get overloads only read. The field
        /// is public, so callers can take the raw bytes out or inspect them directly.
        /// </summary>
        public List<byte> m_listBuff;

        /// <summary>
        /// Starts an empty buffer for writing. The cursor is already 0, so bytes written can be
        /// read back from the start without a reset.
        /// </summary>
        public JEventBuff() { m_listBuff = new List<byte>(); m_nReadIdx = 0; }
        /// <summary>
        /// Copies arBuff into a new list, so later Puts never touch the caller's array, and reading
        /// begins at its first byte. A null array makes the List constructor throw
        /// ArgumentNullException.
        /// </summary>
        public JEventBuff(byte[] arBuff) { m_listBuff = new List<byte>(arBuff); m_nReadIdx = 0; }

        //---------------------------------------------------------------------------------------
        #region TEMPLATE
        public JEventBuff Get(ref JClass.JAccountInfo obj)
        {
            // The field order here is the wire layout of an account record and must match Put
            // below field for field. Each call picks its overload from the field's declared type,
            // so changing a field's type changes how many bytes it reads. Collection fields such
            // as m_dictUnit, and the nested m_jGuildInfo, are filled in place. They must already
            // exist, and the entries read are merged into whatever they already hold. This method
            // only sets fields of obj and never assigns obj itself.
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strMail).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_nExp).
                   Get(ref obj.m_sAdvCompass).
                   Get(ref obj.m_sBossCompass).
                   Get(ref obj.m_nGold).
                   Get(ref obj.m_nCubic).
                   Get(ref obj.m_sFriendPoint).
                   Get(ref obj.m_dictDequeUnit).
                   Get(ref obj.m_dictUnit).
                   Get(ref obj.m_dictItem).
                   Get(ref obj.m_dictItemEquip).
                   Get(ref obj.m_dictUnitBook).
                   Get(ref obj.m_dictEvlStone).
                   Get(ref obj.m_listCostume).
                   Get(ref obj.m_dicCostumeEquip).
                   Get(ref obj.m_sUnitInvenExtend).
                   Get(ref obj.m_sItemInvenExtend).
                   Get(ref obj.m_byDunProgressLv).
                   Get(ref obj.m_sDunProgressID).
                   Get(ref obj.m_byAttendDay).
                   Get(ref obj.m_bAttendView).
                   Get(ref obj.m_sPVPCompass).
                   Get(ref obj.m_nFastBattleRemainTime).
                   Get(ref obj.m_bFirstBuyCubic).
                   Get(ref obj.m_sDIMCompass).
                   Get(ref obj.m_sSpeakerItemNum).
                   Get(ref obj.m_sAuthCode).
                   Get(ref obj.m_nTutoHistory).
                   Get(ref obj.m_jGuildInfo).
                   Get(ref obj.m_bPushMsg).
                   Get(ref obj.m_nAdvRemainTime).
                   Get(ref obj.m_nBossRemainTime).
                   Get(ref obj.m_nDimRemainTime).
                   Get(ref obj.m_nPVPRemainTime).
                   Get(ref obj.m_nStoryHistory).
                   Get(ref obj.m_byItemLimitCount).
                   Get(ref obj.m_byUnitLimitCount).
                   Get(ref obj.m_sTowerFloor).
                   Get(ref obj.m_nRepresentUnitUID).
                   Get(ref obj.m_byRemainDay).
                   Get(ref obj.m_bDailyCubicReceipt).
                   Get(ref obj.m_bFirstUnitTenBuy);
        }
        /// <summary>
        /// Writes the same fields in the same order that Get reads them. Adding, removing or
        /// reordering a field in only one of the two shifts every later read. If any collection
        /// field holds more than 32767 entries, its count conversion throws OverflowException
        /// partway through, after the earlier fields have already been appended.
        /// </summary>
        public JEventBuff Put(JClass.JAccountInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_strMail).
                   Put(obj.m_strNick).
                   Put(obj.m_nExp).
                   Put(obj.m_sAdvCompass).
                   Put(obj.m_sBossCompass).
                   Put(obj.m_nGold).
                   Put(obj.m_nCubic).
                   Put(obj.m_sFriendPoint).
                   Put(obj.m_dictDequeUnit).
                   Put(obj.m_dictUnit).
                   Put(obj.m_dictItem).
                   Put(obj.m_dictItemEquip).
                   Put(obj.m_dictUnitBook).
                   Put(obj.m_dictEvlStone).
                   Put(obj.m_listCostume).
                   Put(obj.m_dicCostumeEquip).
                   Put(obj.m_sUnitInvenExtend).
                   Put(obj.m_sItemInvenExtend).
                   Put(obj.m_byDunProgressLv).
                   Put(obj.m_sDunProgressID).
                   Put(obj.m_byAttendDay).
                   Put(obj.m_bAttendView).
                   Put(obj.m_sPVPCompass).
                   Put(obj.m_nFastBattleRemainTime).
                   Put(obj.m_bFirstBuyCubic).
                   Put(obj.m_sDIMCompass).
                   Put(obj.m_sSpeakerItemNum).
                   Put(obj.m_sAuthCode).
                   Put(obj.m_nTutoHistory).
                   Put(obj.m_jGuildInfo).
                   Put(obj.m_bPushMsg).
                   Put(obj.m_nAdvRemainTime).
                   Put(obj.m_nBossRemainTime).
                   Put(obj.m_nDimRemainTime).
                   Put(obj.m_nPVPRemainTime).
                   Put(obj.m_nStoryHistory).
                   Put(obj.m_byItemLimitCount).
                   Put(obj.m_byUnitLimitCount).
                   Put(obj.m_sTowerFloor).
                   Put(obj.m_nRepresentUnitUID).
                   Put(obj.m_byRemainDay).
                   Put(obj.m_bDailyCubicReceipt).
                   Put(obj.m_bFirstUnitTenBuy);
        }

        /// <summary>
        /// Reads the four fields in the order Put writes them. The byte count depends on each
        /// field's declared type, not on its name.
        /// </summary>
        public JEventBuff Get(ref JClass.JCheckMainInfo obj)
        {
            return Get(ref obj.m_bNewPost).
                   Get(ref obj.m_bNewFriendRequest).
                   Get(ref obj.m_bNewUnit).
                   Get(ref obj.m_bCompleteMission);
        }
        public JEventBuff Put(JClass.JCheckMainInfo obj)
        {
            return Put(obj.m_bNewPost).
                   Put(obj.m_bNewFriendRequest).
                   Put(obj.m_bNewUnit).
                   Put(obj.m_bCompleteMission);
        }

        /// <summary>
        /// Fills the fields of an existing instance without replacing obj. The collection overloads
        /// below create a new JUnitDequeInfo for each element before calling this for that reason.
        /// </summary>
        public JEventBuff Get(ref JUnitDequeInfo obj)
        {
            return Get(ref obj.m_nUnitUID).
                   Get(ref obj.m_byPartyIdx).
                   Get(ref obj.m_byUnitPosition).
                   Get(ref obj.m_bLeader);
        }
        public JEventBuff Put(JUnitDequeInfo obj)
        {
            return Put(obj.m_nUnitUID).
                   Put(obj.m_byPartyIdx).
                   Put(obj.m_byUnitPosition).
                   Put(obj.m_bLeader);
        }

        /// <summary>
        /// The eight-field layout shared by every List&lt;JUnitInfo&gt; and Dictionary&lt;Int64,
        /// JUnitInfo&gt; element. Any change here changes all of them, and the Put below must
        /// change with it.
        /// </summary>
        public JEventBuff Get(ref JUnitInfo obj)
        {
            return Get(ref obj.m_nUnitUID).
                   Get(ref obj.m_sUnitID).
                   Get(ref obj.m_nUnitExp).
                   Get(ref obj.m_byUpgLv).
                   Get(ref obj.m_byOverLimit).
                   Get(ref obj.m_fUpgFailBonus).
                   Get(ref obj.m_sLeaderSkillID).
                   Get(ref obj.m_bFirstMaxLv);
        }
        /// <summary>
        /// Writes the same eight fields in the same order as Get above. m_fUpgFailBonus is written
        /// by whichever float-like overload matches its declared type.
        /// </summary>
        public JEventBuff Put(JUnitInfo obj)
        {
            return Put(obj.m_nUnitUID).
                   Put(obj.m_sUnitID).
                   Put(obj.m_nUnitExp).
                   Put(obj.m_byUpgLv).
                   Put(obj.m_byOverLimit).
                   Put(obj.m_fUpgFailBonus).
                   Put(obj.m_sLeaderSkillID).
                   Put(obj.m_bFirstMaxLv);
        }

        /// <summary>
        /// These six fields are also the leading part of every JItemInfo record. Changing them here
        /// changes both layouts at once.
        /// </summary>
        public JEventBuff Get(ref JItemMinInfo obj)
        {
            return Get(ref obj.m_sItemID).
                   Get(ref obj.m_byUpgLv).
                   Get(ref obj.m_fValue1).
                   Get(ref obj.m_fValue2).
                   Get(ref obj.m_nEquipUnitUID).
                   Get(ref obj.m_byEquipIdx);
        }
        public JEventBuff Put(JItemMinInfo obj)
        {
            return Put(obj.m_sItemID).
                   Put(obj.m_byUpgLv).
                   Put(obj.m_fValue1).
                   Put(obj.m_fValue2).
                   Put(obj.m_nEquipUnitUID).
                   Put(obj.m_byEquipIdx);
        }
        
        /// <summary>
        /// Reads the base JItemMinInfo part first, through a local of the base type. A ref argument
        /// must match the parameter type exactly, and passing obj directly would pick this same
        /// overload again. The local refers to the same object, so the base fields land in obj. The
        /// three item-only fields follow.
        /// </summary>
        public JEventBuff Get(ref JItemInfo obj)
        {
            // A reference conversion to the base type, not a copy: Get(ref JItemMinInfo) only sets
            // fields, so writing through objMin fills obj.
            JItemMinInfo objMin = obj;
            return Get(ref objMin).
                   Get(ref obj.m_nItemUID).
                   Get(ref obj.m_byOverLimit).
                   Get(ref obj.m_fUpgFailBonus);
        }
        /// <summary>
        /// The as-cast selects the JItemMinInfo overload, so the six base fields are written first.
        /// Without the cast, the call would bind back to this method and recurse without end. The
        /// resulting layout is the base fields followed by m_nItemUID, m_byOverLimit and
        /// m_fUpgFailBonus, matching Get above.
        /// </summary>
        public JEventBuff Put(JItemInfo obj)
        {
            return Put(obj as JItemMinInfo).
                   Put(obj.m_nItemUID).
                   Put(obj.m_byOverLimit).
                   Put(obj.m_fUpgFailBonus);
        }

        /// <summary>
        /// A two-field record; the index is read before the value, matching Put.
        /// </summary>
        public JEventBuff Get(ref JItemEffectResult obj)
        {
            return Get(ref obj.m_byEffectIdx).
                   Get(ref obj.m_fValue);
        }
        public JEventBuff Put(JItemEffectResult obj)
        {
            return Put(obj.m_byEffectIdx).
                   Put(obj.m_fValue);
        }

        /// <summary>
        /// Reads the weapon UID and then the accessory UID. These records are the values of the
        /// Dictionary&lt;Int64, JItemEquipUID&gt; overload below.
        /// </summary>
        public JEventBuff Get(ref JItemEquipUID obj)
        {
            return Get(ref obj.m_nWeaponUID).
                   Get(ref obj.m_nAccessoryUID);
        }
        public JEventBuff Put(JItemEquipUID obj)
        {
            return Put(obj.m_nWeaponUID).
                   Put(obj.m_nAccessoryUID);
        }

        /// <summary>
        /// Same field order as JRecommendUserInfo except for m_nGiftRemainSec after
        /// m_sLastConnectTime. The two layouts therefore cannot be read with each other's overload.
        /// </summary>
        public JEventBuff Get(ref JClass.JFriendInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_nAccountExp).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_sUnitID).
                   Get(ref obj.m_sLastConnectTime).
                   Get(ref obj.m_nGiftRemainSec).
                   Get(ref obj.m_byFriendCount).
                   Get(ref obj.m_strGuildName);
        }
        public JEventBuff Put(JClass.JFriendInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_nAccountExp).
                   Put(obj.m_strNick).
                   Put(obj.m_sUnitID).
                   Put(obj.m_sLastConnectTime).
                   Put(obj.m_nGiftRemainSec).
                   Put(obj.m_byFriendCount).
                   Put(obj.m_strGuildName);
        }

        /// <summary>
        /// A two-field record read as elements of List&lt;JUnitBookInfo&gt;.
        /// </summary>
        public JEventBuff Get(ref JClass.JUnitBookInfo obj)
        {
            return Get(ref obj.m_sUnitID).
                   Get(ref obj.m_bMaxLv);
        }
        public JEventBuff Put(JClass.JUnitBookInfo obj)
        {
            return Put(obj.m_sUnitID).
                   Put(obj.m_bMaxLv);
        }

        /// <summary>
        /// Eight fields in the order Put writes them. This record is also the value type of the
        /// Dictionary&lt;Int64, JBossListInfo&gt; overload.
        /// </summary>
        public JEventBuff Get(ref JClass.JBossListInfo obj)
        {
            return Get(ref obj.m_nBossUID).
                   Get(ref obj.m_sMonsterID).
                   Get(ref obj.m_strCreatorNick).
                   Get(ref obj.m_byBossLv).
                   Get(ref obj.m_fBossDamage).
                   Get(ref obj.m_bAwakening).
                   Get(ref obj.m_byState).
                   Get(ref obj.m_nRemainTime);
        }
        public JEventBuff Put(JClass.JBossListInfo obj)
        {
            return Put(obj.m_nBossUID).
                   Put(obj.m_sMonsterID).
                   Put(obj.m_strCreatorNick).
                   Put(obj.m_byBossLv).
                   Put(obj.m_fBossDamage).
                   Put(obj.m_bAwakening).
                   Put(obj.m_byState).
                   Put(obj.m_nRemainTime);
        }

        /// <summary>
        /// The value record of the Dictionary&lt;byte, JBossDamageInfo&gt; overload: account UID,
        /// nick, then damage.
        /// </summary>
        public JEventBuff Get(ref JClass.JBossDamageInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_fDamage);
        }
        public JEventBuff Put(JClass.JBossDamageInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_strNick).
                   Put(obj.m_fDamage);
        }

        /// <summary>
        /// The chat type travels as a single byte. No enum overload exists for it, so it is read
        /// into a local and cast. The cast accepts any byte value, even one that matches no named
        /// member.
        /// </summary>
        public JEventBuff Get(ref JClass.JChatMsg obj)
        {
            // Local needed because the enum field cannot be passed to the byte overload by ref.
            byte byType = 0;
            Get(ref obj.m_strNick).
                Get(ref obj.m_strMsg).
                Get(ref byType);
            obj.m_eType = (EChatType)byType;
            // Returns this separately because the cast has to happen after the chained reads.
            return this;
        }
        /// <summary>
        /// Convert.ToByte uses the enum's underlying value and throws OverflowException if it lies
        /// outside 0 to 255. The type therefore always ends as one byte after the two strings.
        /// </summary>
        public JEventBuff Put(JClass.JChatMsg obj)
        {
            return Put(obj.m_strNick).
                   Put(obj.m_strMsg).
                   Put(Convert.ToByte(obj.m_eType));
        }

        /// <summary>
        /// The value record of the Dictionary&lt;Int16, JAchieveInfo&gt; overload, read in the same
        /// four-field order that Put writes.
        /// </summary>
        public JEventBuff Get(ref JClass.JAchieveInfo obj)
        {
            return Get(ref obj.m_sAchieveID).
                   Get(ref obj.m_nCurValue).                   
                   Get(ref obj.m_byStep).
                   Get(ref obj.m_byRewardStep);
        }
        public JEventBuff Put(JClass.JAchieveInfo obj)
        {
            return Put(obj.m_sAchieveID).
                   Put(obj.m_nCurValue).
                   Put(obj.m_byStep).
                   Put(obj.m_byRewardStep);
        }

        /// <summary>
        /// Eight fields including two strings, so the record length varies with the text. Elements
        /// of List&lt;JPostList&gt; are read back to back with nothing between them.
        /// </summary>
        public JEventBuff Get(ref JClass.JPostList obj)
        {
            return Get(ref obj.m_nPostUID).
                   Get(ref obj.m_strSenderNick).
                   Get(ref obj.m_byPostType).
                   Get(ref obj.m_strPostType).
                   Get(ref obj.m_byRewardType).
                   Get(ref obj.m_nValue).
                   Get(ref obj.m_bRead).
                   Get(ref obj.m_nRemainTime);
        }
        public JEventBuff Put(JClass.JPostList obj)
        {
            return Put(obj.m_nPostUID).
                   Put(obj.m_strSenderNick).
                   Put(obj.m_byPostType).
                   Put(obj.m_strPostType).
                   Put(obj.m_byRewardType).
                   Put(obj.m_nValue).
                   Put(obj.m_bRead).
                   Put(obj.m_nRemainTime);
        }

        /// <summary>
        /// Five fields, read in the same order that Put writes them. The post type comes last here,
        /// unlike JPostList, where it comes third.
        /// </summary>
        public JEventBuff Get(ref JClass.JPostListReceipt obj)
        {
            return Get(ref obj.m_nPostUID).
                   Get(ref obj.m_byRewardType).
                   Get(ref obj.m_nGetValue).
                   Get(ref obj.m_nCurValue).
                   Get(ref obj.m_byPostType);
        }
        public JEventBuff Put(JClass.JPostListReceipt obj)
        {
            return Put(obj.m_nPostUID).
                   Put(obj.m_byRewardType).
                   Put(obj.m_nGetValue).
                   Put(obj.m_nCurValue).
                   Put(obj.m_byPostType);
        }

        /// <summary>
        /// Each enum pair in this region sends its value as one byte. Get casts the byte back
        /// without checking that it names a defined member. Put uses Convert.ToByte, which throws
        /// OverflowException for values below 0 or above 255.
        /// </summary>
        public JEventBuff Get(ref JClass.EMoneyType obj)
        {
            byte byVal = 0;
            Get(ref byVal);
            obj = (JClass.EMoneyType)byVal;
            return this;
        }
        /// <summary>
        /// One byte per value; for example, a member with value 3 is written as 03.
        /// </summary>
        public JEventBuff Put(JClass.EMoneyType obj)
        {
            return Put(Convert.ToByte(obj));
        }

        /// <summary>
        /// Same one-byte scheme as the EMoneyType pair above.
        /// </summary>
        public JEventBuff Get(ref JClass.ELogActive obj)
        {
            byte byVal = 0;
            Get(ref byVal);
            obj = (JClass.ELogActive)byVal;
            return this;
        }
        public JEventBuff Put(JClass.ELogActive obj)
        {
            return Put(Convert.ToByte(obj));
        }

        /// <summary>
        /// Same one-byte scheme. The Dictionary&lt;EUnitAttr, short&gt; overload writes its keys as
        /// the same single byte, but with a direct cast.
        /// </summary>
        public JEventBuff Get(ref JDict.EUnitAttr obj)
        {
            byte byVal = 0;
            Get(ref byVal);
            obj = (JDict.EUnitAttr)byVal;
            return this;
        }
        public JEventBuff Put(JDict.EUnitAttr obj)
        {
            return Put(Convert.ToByte(obj));
        }

        /// <summary>
        /// If m_eAttr is declared as EUnitAttr, it binds to the one-byte overload above. The two
        /// values after it follow in order.
        /// </summary>
        public JEventBuff Get(ref JClass.JRewardEvlStone obj)
        {
            return Get(ref obj.m_eAttr).
                   Get(ref obj.m_sGetValue).
                   Get(ref obj.m_sCurValue);
        }
        public JEventBuff Put(JClass.JRewardEvlStone obj)
        {
            return Put(obj.m_eAttr).
                   Put(obj.m_sGetValue).
                   Put(obj.m_sCurValue);
        }

        /// <summary>
        /// Resembles JUnitInfo, but with a different order and subset: position and leader come
        /// before the unit ID, and there is no over-limit, fail bonus or max-level flag. A
        /// JUnitInfo reader cannot parse these bytes.
        /// </summary>
        public JEventBuff Get(ref JClass.JPVPUnitInfo obj)
        {
            return Get(ref obj.m_nUnitUID).
                   Get(ref obj.m_byUnitPosition).
                   Get(ref obj.m_bLeader).
                   Get(ref obj.m_sUnitID).
                   Get(ref obj.m_nUnitExp).
                   Get(ref obj.m_byUpgLv).
                   Get(ref obj.m_sLeaderSkillID);
        }
        public JEventBuff Put(JClass.JPVPUnitInfo obj)
        {
            return Put(obj.m_nUnitUID).
                   Put(obj.m_byUnitPosition).
                   Put(obj.m_bLeader).
                   Put(obj.m_sUnitID).
                   Put(obj.m_nUnitExp).
                   Put(obj.m_byUpgLv).
                   Put(obj.m_sLeaderSkillID);
        }

        /// <summary>
        /// Shares only its first three fields with JLogUniversalInfo. The full record inserts
        /// m_byLoginType after the nick and m_strPlatform after the level, so neither overload can
        /// read the other's bytes.
        /// </summary>
        public JEventBuff Get(ref JClass.JLogUniversalMinInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strMail).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_nLevel).
                   Get(ref obj.m_eLogActiveID);
        }
        public JEventBuff Put(JClass.JLogUniversalMinInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_strMail).
                   Put(obj.m_strNick).
                   Put(obj.m_nLevel).
                   Put(obj.m_eLogActiveID);
        }

        /// <summary>
        /// Eight fields in the order Put writes them. m_byLogMoneyID comes last, after the log
        /// activity value.
        /// </summary>
        public JEventBuff Get(ref JClass.JLogUniversalInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strMail).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_byLoginType).
                   Get(ref obj.m_nLevel).
                   Get(ref obj.m_strPlatform).
                   Get(ref obj.m_eLogActiveID).
                   Get(ref obj.m_byLogMoneyID);
        }
        public JEventBuff Put(JClass.JLogUniversalInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_strMail).
                   Put(obj.m_strNick).
                   Put(obj.m_byLoginType).
                   Put(obj.m_nLevel).
                   Put(obj.m_strPlatform).
                   Put(obj.m_eLogActiveID).
                   Put(obj.m_byLogMoneyID);
        }

        /// <summary>
        /// Starts with the account UID, followed by the post fields in the same order JPostList
        /// uses for sender, types and value. There is no read flag, no remaining time and no
        /// post-type string.
        /// </summary>
        public JEventBuff Get(ref JClass.JLogPostInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_nPostUID).
                   Get(ref obj.m_strSenderNick).
                   Get(ref obj.m_byPostType).
                   Get(ref obj.m_byRewardType).
                   Get(ref obj.m_nValue);
        }
        public JEventBuff Put(JClass.JLogPostInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_nPostUID).
                   Put(obj.m_strSenderNick).
                   Put(obj.m_byPostType).
                   Put(obj.m_byRewardType).
                   Put(obj.m_nValue);
        }

        /// <summary>
        /// Six fields. The list overload below creates a fresh instance for each element before
        /// calling this.
        /// </summary>
        public JEventBuff Get(ref JClass.JCollegueInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_sLeaderUnitID).
                   Get(ref obj.m_nUnitExp).
                   Get(ref obj.m_byUnitUpgLv).
                   Get(ref obj.m_sLeaderSkillID);
        }
        public JEventBuff Put(JClass.JCollegueInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_strNick).
                   Put(obj.m_sLeaderUnitID).
                   Put(obj.m_nUnitExp).
                   Put(obj.m_byUnitUpgLv).
                   Put(obj.m_sLeaderSkillID);
        }

        /// <summary>
        /// m_listItemInfo is read by the collection overload that matches its declared type. That
        /// overload adds to the existing collection, so the field must already be non-null.
        /// </summary>
        public JEventBuff Get(ref JClass.JCollegueUnitInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_nUnitUID).
                   Get(ref obj.m_sUnitID).
                   Get(ref obj.m_nUnitExp).
                   Get(ref obj.m_byUnitUpgLv).
                   Get(ref obj.m_sCostumeID).
                   Get(ref obj.m_sLeaderSkillID).
                   Get(ref obj.m_listItemInfo);
        }
        /// <summary>
        /// The item collection is written last, so its count and elements follow the leader skill
        /// ID directly.
        /// </summary>
        public JEventBuff Put(JClass.JCollegueUnitInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_nUnitUID).
                   Put(obj.m_sUnitID).
                   Put(obj.m_nUnitExp).
                   Put(obj.m_byUnitUpgLv).
                   Put(obj.m_sCostumeID).
                   Put(obj.m_sLeaderSkillID).
                   Put(obj.m_listItemInfo);
        }

        /// <summary>
        /// Four fields: UID, grade, name, then master nick.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildListInfo obj)
        {
            return Get(ref obj.m_nGuildUID).
                   Get(ref obj.m_byGuildGrade).
                   Get(ref obj.m_strGuildName).
                   Get(ref obj.m_strGuildMasterNick);
        }
        public JEventBuff Put(JClass.JGuildListInfo obj)
        {
            return Put(obj.m_nGuildUID).
                   Put(obj.m_byGuildGrade).
                   Put(obj.m_strGuildName).
                   Put(obj.m_strGuildMasterNick);
        }

        /// <summary>
        /// Eight fields. The two connect and donate values sit between the nick and the end of the
        /// record, in the order Put writes them.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildUserListInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_sLeaderUnitID).
                   Get(ref obj.m_nAccountExp).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_byUserGrade).
                   Get(ref obj.m_sLastConnectTime).
                   Get(ref obj.m_nWeekDonatePoint).
                   Get(ref obj.m_nTotDonatePoint);
        }
        public JEventBuff Put(JClass.JGuildUserListInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_sLeaderUnitID).
                   Put(obj.m_nAccountExp).
                   Put(obj.m_strNick).
                   Put(obj.m_byUserGrade).
                   Put(obj.m_sLastConnectTime).
                   Put(obj.m_nWeekDonatePoint).
                   Put(obj.m_nTotDonatePoint);
        }

        /// <summary>
        /// The member list sits in the middle of the record. Its count and every member record are
        /// read before m_nDonatePoint. The list must already exist and receives appended members.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildInfo obj)
        {
            return Get(ref obj.m_nGuildUID).
                   Get(ref obj.m_strGuildName).
                   Get(ref obj.m_strGuildIntro).
                   Get(ref obj.m_byGuildGrade).
                   Get(ref obj.m_listGuildUserList).
                   Get(ref obj.m_nDonatePoint);
        }
        public JEventBuff Put(JClass.JGuildInfo obj)
        {
            return Put(obj.m_nGuildUID).
                   Put(obj.m_strGuildName).
                   Put(obj.m_strGuildIntro).
                   Put(obj.m_byGuildGrade).
                   Put(obj.m_listGuildUserList).
                   Put(obj.m_nDonatePoint);
        }

        /// <summary>
        /// Four fields. This record is the element type of List&lt;JGuildRaidRankInfo&gt;.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildRaidRankInfo obj)
        {
            return Get(ref obj.m_nGuildUID).
                   Get(ref obj.m_strGuildName).
                   Get(ref obj.m_nRank).
                   Get(ref obj.m_fPoint);
        }
        public JEventBuff Put(JClass.JGuildRaidRankInfo obj)
        {
            return Put(obj.m_nGuildUID).
                   Put(obj.m_strGuildName).
                   Put(obj.m_nRank).
                   Put(obj.m_fPoint);
        }

        /// <summary>
        /// Same layout as JWorldBossRankInfo, except for the leading m_nGuildUID, so the two cannot
        /// be read interchangeably.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildRaidUserRankInfo obj)
        {
            return Get(ref obj.m_nGuildUID).
                   Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strAccountNick).
                   Get(ref obj.m_nRank).
                   Get(ref obj.m_fPoint).
                   Get(ref obj.m_byPlayCount).
                   Get(ref obj.m_nAccountExp).
                   Get(ref obj.m_sLeaderUnitID);
        }
        public JEventBuff Put(JClass.JGuildRaidUserRankInfo obj)
        {
            return Put(obj.m_nGuildUID).
                   Put(obj.m_nAccountUID).
                   Put(obj.m_strAccountNick).
                   Put(obj.m_nRank).
                   Put(obj.m_fPoint).
                   Put(obj.m_byPlayCount).
                   Put(obj.m_nAccountExp).
                   Put(obj.m_sLeaderUnitID);
        }

        /// <summary>
        /// The two middle fields are read by the overloads that match their declared types. The
        /// one-byte enum overloads just below serve the nested enum types.
        /// </summary>
        public JEventBuff Get(ref JClass.JUserGetNotice obj)
        {
            return Get(ref obj.m_strNick).
                   Get(ref obj.m_eGetType).
                   Get(ref obj.m_eLocType).
                   Get(ref obj.m_nGetID);
        }
        public JEventBuff Put(JClass.JUserGetNotice obj)
        {
            return Put(obj.m_strNick).
                   Put(obj.m_eGetType).
                   Put(obj.m_eLocType).
                   Put(obj.m_nGetID);
        }
        /// <summary>
        /// The nested enum types use the same one-byte scheme as the top-level enum pairs.
        /// </summary>
        public JEventBuff Get(ref JClass.JUserGetNotice.EGetType obj)
        {
            byte byVal = 0;
            Get(ref byVal);
            obj = (JClass.JUserGetNotice.EGetType)byVal;
            return this;
        }
        public JEventBuff Put(JClass.JUserGetNotice.EGetType obj)
        {
            return Put(Convert.ToByte(obj));
        }
        public JEventBuff Get(ref JClass.JUserGetNotice.ELocType obj)
        {
            byte byVal = 0;
            Get(ref byVal);
            obj = (JClass.JUserGetNotice.ELocType)byVal;
            return this;
        }
        public JEventBuff Put(JClass.JUserGetNotice.ELocType obj)
        {
            return Put(Convert.ToByte(obj));
        }

        /// <summary>
        /// Two strings, each with its own length prefix.
        /// </summary>
        public JEventBuff Get(ref JClass.JSpeackerItemNotice obj)
        {
            return Get(ref obj.m_strNick).
                   Get(ref obj.m_strMessage);
        }
        public JEventBuff Put(JClass.JSpeackerItemNotice obj)
        {
            return Put(obj.m_strNick).
                   Put(obj.m_strMessage);
        }

        /// <summary>
        /// m_tDateTime is read by the overload matching its declared type. With DateTime, that is
        /// the 8-byte ToBinary form near the end of this class.
        /// </summary>
        public JEventBuff Get(ref JClass.JChatGuildMsg obj)
        {
            return Get(ref obj.m_strNick).
                Get(ref obj.m_strMsg).
                Get(ref obj.m_tDateTime);
        }
        public JEventBuff Put(JClass.JChatGuildMsg obj)
        {
            return Put(obj.m_strNick).
                   Put(obj.m_strMsg).
                   Put(obj.m_tDateTime);
        }

        /// <summary>
        /// Six fields, read in the same order that Put writes them.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildDynamicInfo obj)
        {
            return Get(ref obj.m_nGuildUID).
                   Get(ref obj.m_strGuildName).
                   Get(ref obj.m_byGuildGrade).
                   Get(ref obj.m_strGuildBuffID).
                   Get(ref obj.m_sGuildBuffRemainTime).
                   Get(ref obj.m_bGuildDonate);
        }
        public JEventBuff Put(JClass.JGuildDynamicInfo obj)
        {
            return Put(obj.m_nGuildUID).
                   Put(obj.m_strGuildName).
                   Put(obj.m_byGuildGrade).
                   Put(obj.m_strGuildBuffID).
                   Put(obj.m_sGuildBuffRemainTime).
                   Put(obj.m_bGuildDonate);
        }

        /// <summary>
        /// A two-field record used as elements of List&lt;JLogRewardInfo&gt;.
        /// </summary>
        public JEventBuff Get(ref JClass.JLogRewardInfo obj)
        {
            return Get(ref obj.m_byRewardType).
                   Get(ref obj.m_nTypeValue);
        }
        public JEventBuff Put(JClass.JLogRewardInfo obj)
        {
            return Put(obj.m_byRewardType).
                   Put(obj.m_nTypeValue);
        }

        /// <summary>
        /// The JFriendInfo layout without m_nGiftRemainSec.
        /// </summary>
        public JEventBuff Get(ref JClass.JRecommendUserInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_nAccountExp).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_sUnitID).
                   Get(ref obj.m_sLastConnectTime).
                   Get(ref obj.m_byFriendCount).
                   Get(ref obj.m_strGuildName);
        }
        public JEventBuff Put(JClass.JRecommendUserInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_nAccountExp).
                   Put(obj.m_strNick).
                   Put(obj.m_sUnitID).
                   Put(obj.m_sLastConnectTime).
                   Put(obj.m_byFriendCount).
                   Put(obj.m_strGuildName);
        }

        /// <summary>
        /// The JGuildRaidUserRankInfo layout without its leading guild UID.
        /// </summary>
        public JEventBuff Get(ref JClass.JWorldBossRankInfo obj)
        {
            return Get(ref obj.m_nAccountUID).
                   Get(ref obj.m_strNick).
                   Get(ref obj.m_nRank).
                   Get(ref obj.m_fPoint).
                   Get(ref obj.m_byPlayCount).
                   Get(ref obj.m_nAccountExp).
                   Get(ref obj.m_sLeaderUnitID);
        }
        public JEventBuff Put(JClass.JWorldBossRankInfo obj)
        {
            return Put(obj.m_nAccountUID).
                   Put(obj.m_strNick).
                   Put(obj.m_nRank).
                   Put(obj.m_fPoint).
                   Put(obj.m_byPlayCount).
                   Put(obj.m_nAccountExp).
                   Put(obj.m_sLeaderUnitID);
        }


        //---------------------------------------------------------------------------------------

        public JEventBuff Get(ref Dictionary<byte, byte> outbuff)
        {
            // The count is an Int16, so at most 32767 entries fit. The -1 starting value is always
            // overwritten by the read, and a zero or negative count adds nothing.
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                byte fKey = 0;
                byte fVal = 0;

                Get(ref fKey);
                Get(ref fVal);

                // Dictionary.Add throws ArgumentException if the key already exists, whether from
                // a repeated key in the data or from an entry outbuff held before the call.
                // Overloads further down assign through the indexer instead and let the last value
                // win.
                outbuff.Add(fKey, fVal);
            }
            return this;
        }
        /// <summary>
        /// Convert.ToInt16 throws OverflowException above 32767 entries, before any byte of this
        /// collection is written. Example on a little-endian machine: {1:2, 3:4} becomes 02 00 01
        /// 02 03 04, six bytes, with the pairs in enumeration order.
        /// </summary>
        public JEventBuff Put(Dictionary<byte, byte> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<byte, byte> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Each entry takes 2 key bytes plus the bool byte, and repeated keys throw, as with Add
        /// above.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int16, bool> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int16 sKey = 0;
                bool bVal = false;

                Get(ref sKey);
                Get(ref bVal);

                outbuff.Add(sKey, bVal);
            }
            return this;
        }
        /// <summary>
        /// Writes the count, then each key and bool back to back. For example, one entry gives 2 +
        /// 2 + 1 = 5 bytes.
        /// </summary>
        public JEventBuff Put(Dictionary<Int16, bool> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<Int16, bool> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Each entry is 8 bytes: a 4-byte key and a 4-byte value. Repeated keys throw through Add.
        /// </summary>
        public JEventBuff Get(ref Dictionary<int, int> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int32 nKey = 0;
                Int32 nVal = 0;

                Get(ref nKey);
                Get(ref nVal);

                outbuff.Add(nKey, nVal);
            }
            return this;
        }
        /// <summary>
        /// The count prefix is still an Int16 even though keys and values are 4 bytes.
        /// </summary>
        public JEventBuff Put(Dictionary<int, int> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<int, int> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Elements are appended to outbuff, so items it already held stay in front of the new
        /// ones.
        /// </summary>
        public JEventBuff Get(ref List<Int64> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (int i = 0; i < sCount; ++i)
            {
                Int64 nkey = 0;
                Get(ref nkey);

                outbuff.Add(nkey);
            }
            return this;
        }
        public JEventBuff Put(List<Int64> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (Int64 item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Four bytes per element after the 2-byte count.
        /// </summary>
        public JEventBuff Get(ref List<Int32> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (int i = 0; i < sCount; ++i)
            {
                int nkey = 0;
                Get(ref nkey);

                outbuff.Add(nkey);
            }
            return this;
        }
        public JEventBuff Put(List<Int32> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (Int32 item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Two bytes per element after the 2-byte count. Three elements, for example, take 2 + 3 ×
        /// 2 = 8 bytes.
        /// </summary>
        public JEventBuff Get(ref List<Int16> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (int i = 0; i < sCount; ++i)
            {
                Int16 nkey = 0;
                Get(ref nkey);

                outbuff.Add(nkey);
            }
            return this;
        }
        public JEventBuff Put(List<Int16> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (Int16 item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Each element carries its own Int16 byte-length prefix, so element lengths vary and must
        /// be read one by one.
        /// </summary>
        public JEventBuff Get(ref List<string> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                string sKey = string.Empty;
                Get(ref sKey);

                outbuff.Add(sKey);
            }
            return this;
        }
        /// <summary>
        /// Every string goes through Put(string), so each one carries its own length prefix after
        /// the list count.
        /// </summary>
        public JEventBuff Put(List<string> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (string item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Key and value are each length-prefixed strings. A repeated key throws through Add.
        /// </summary>
        public JEventBuff Get(ref Dictionary<string, string> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                string sKey = string.Empty;
                string sVal = string.Empty;

                Get(ref sKey);
                Get(ref sVal);

                outbuff.Add(sKey, sVal);
            }
            return this;
        }
        public JEventBuff Put(Dictionary<string, string> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<string, string> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// A string key followed by a 4-byte value for each entry.
        /// </summary>
        public JEventBuff Get(ref Dictionary<string, int> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                string sKey = string.Empty;
                Int32 nVal = 0;

                Get(ref sKey);
                Get(ref nVal);

                outbuff.Add(sKey, nVal);
            }
            return this;
        }
        public JEventBuff Put(Dictionary<string, int> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<string, int> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Unlike every other collection here, the count is a 4-byte Int32, so this list can exceed
        /// 32767 bytes. A reader must use this overload, not one with a 2-byte count, to stay
        /// aligned.
        /// </summary>
        public JEventBuff Get(ref List<byte> outbuff)
        {
            int nCount = -1;
            Get(ref nCount);

            for (int i = 0; i < nCount; ++i)
            {
                byte byVal = 0;
                Get(ref byVal);
                
                outbuff.Add(byVal);
            }
            return this;
        }
        /// <summary>
        /// Example on a little-endian machine: [7, 8, 9] is written as 03 00 00 00 07 08 09, seven
        /// bytes.
        /// </summary>
        public JEventBuff Put(List<byte> inbuff)
        {
            Put(Convert.ToInt32(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// A 4-byte key and a 1-byte value for each entry. A repeated key throws through Add.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int32, byte> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int32 nKey = 0;
                byte nVal = 0;

                Get(ref nKey);
                Get(ref nVal);

                outbuff.Add(nKey, nVal);
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int32, byte> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<int, byte> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// A 4-byte key and a 2-byte value for each entry. A repeated key throws through Add.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int32, short> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int32 nKey = 0;
                Int16 sVal = 0;

                Get(ref nKey);
                Get(ref sVal);

                outbuff.Add(nKey, sVal);
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int32, short> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (KeyValuePair<int, short> item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// A fresh object is created for each element, because the record Get only fills the fields
        /// of an existing instance.
        /// </summary>
        public JEventBuff Get(ref List<JUnitDequeInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JUnitDequeInfo val = new JUnitDequeInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        /// <summary>
        /// Writes the count, then each record in list order. The records are written with nothing
        /// between them.
        /// </summary>
        public JEventBuff Put(List<JUnitDequeInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JUnitDequeInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// A new JUnitInfo for each element, filled by the eight-field record overload.
        /// </summary>
        public JEventBuff Get(ref List<JUnitInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JUnitInfo val = new JUnitInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JUnitInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JUnitInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Each element is read by Get(ref JItemInfo): the base fields first, then the three
        /// item-only fields.
        /// </summary>
        public JEventBuff Get(ref List<JItemInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JItemInfo val = new JItemInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JItemInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JItemInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Each key is followed by its own counted list, so the layout is count, then key, inner
        /// count and inner records, repeated for each entry. A new inner list is made for each key,
        /// and a repeated byte key throws through Add.
        /// </summary>
        public JEventBuff Get(ref Dictionary<byte, List<JUnitDequeInfo>> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                byte key = 0;
                Get(ref key);
                List<JUnitDequeInfo> val = new List<JUnitDequeInfo>();
                Get(ref val);

                outbuff.Add(key, val);
            }
            return this;
        }
        /// <summary>
        /// Put(item.Value) binds to the List&lt;JUnitDequeInfo&gt; overload, which writes the inner
        /// count and records.
        /// </summary>
        public JEventBuff Put(Dictionary<byte, List<JUnitDequeInfo>> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Uses the indexer, so a repeated key replaces the earlier value, and outbuff can end with
        /// fewer entries than the count read. Each key is written separately from the record's own
        /// m_nUnitUID field.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, JUnitInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                JUnitInfo val = new JUnitInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, JUnitInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// An 8-byte key followed by a four-field record. A repeated key overwrites through the
        /// indexer.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, JUnitDequeInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                JUnitDequeInfo val = new JUnitDequeInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, JUnitDequeInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Two levels of counts: the outer Int16 count, then for each byte key an inner Int16 count
        /// with Int64 keys and records. Each key gets a new inner dictionary, and repeated outer
        /// keys overwrite.
        /// </summary>
        public JEventBuff Get(ref Dictionary<byte, Dictionary<Int64, JUnitDequeInfo>> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                byte key = 0;
                Get(ref key);
                Dictionary<Int64, JUnitDequeInfo> val = new Dictionary<Int64, JUnitDequeInfo>();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        /// <summary>
        /// Put(item.Value) binds to the Dictionary&lt;Int64, JUnitDequeInfo&gt; overload, so every
        /// inner dictionary is written with its own count.
        /// </summary>
        public JEventBuff Put(Dictionary<byte, Dictionary<Int64, JUnitDequeInfo>> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// An 8-byte key followed by the full JItemInfo record. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, JItemInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                JItemInfo val = new JItemInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, JItemInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// An 8-byte key followed by the two equipment UIDs. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, JItemEquipUID> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                JItemEquipUID val = new JItemEquipUID();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, JItemEquipUID> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// An 8-byte key followed by the eight-field boss record. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, JBossListInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                JBossListInfo val = new JBossListInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, JBossListInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// A one-byte key, so at most 256 distinct keys can survive even though the count allows
        /// more. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<byte, JBossDamageInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                byte key = 0;
                Get(ref key);
                JBossDamageInfo val = new JBossDamageInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<byte, JBossDamageInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JUnitBookInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JUnitBookInfo val = new JUnitBookInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JUnitBookInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JUnitBookInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JFriendInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JFriendInfo val = new JFriendInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JFriendInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JFriendInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// A 2-byte key followed by the four-field record. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int16, JAchieveInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int16 key = 0;
                Get(ref key);
                JAchieveInfo val = new JAchieveInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int16, JAchieveInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Keys are read as a raw byte and cast to EUnitAttr, the same single byte the EUnitAttr
        /// overload would read. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<EUnitAttr, short> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                byte key = 0;
                Get(ref key);
                short val = 0;
                Get(ref val);

                outbuff[(EUnitAttr)key] = val;
            }
            return this;
        }
        /// <summary>
        /// The count is an Int16; each entry is one key byte and two value bytes.
        /// </summary>
        public JEventBuff Put(Dictionary<EUnitAttr, short> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                // (byte) here is a cast that keeps the low 8 bits, unlike Convert.ToByte in the
                // enum overload, which throws for values out of range. For values 0 to 255, both
                // give the same byte.
                Put((byte)item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Each record is one enum byte followed by the two values.
        /// </summary>
        public JEventBuff Get(ref List<JRewardEvlStone> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JRewardEvlStone val = new JRewardEvlStone();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JRewardEvlStone> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JRewardEvlStone item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read post record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JPostList> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JPostList val = new JPostList();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JPostList> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JPostList item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read receipt record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JPostListReceipt> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JPostListReceipt val = new JPostListReceipt();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JPostListReceipt> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JPostListReceipt item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// A 2-byte key and a 1-byte value for each entry. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int16, byte> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int16 key = 0;
                Get(ref key);
                byte val = 0;
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int16, byte> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// An 8-byte key followed by the seven-field PVP unit record. A repeated key overwrites.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, JPVPUnitInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                JPVPUnitInfo val = new JPVPUnitInfo();
                Get(ref val);

                outbuff[key] = val;
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, JPVPUnitInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Reads only the six base item fields for each element. Bytes written by the
        /// List&lt;JItemInfo&gt; overload would not line up here.
        /// </summary>
        public JEventBuff Get(ref List<JItemMinInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JItemMinInfo val = new JItemMinInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JItemMinInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JItemMinInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Uses Add, so a repeated 8-byte key throws rather than overwriting.
        /// </summary>
        public JEventBuff Get(ref Dictionary<Int64, short> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                Int64 key = 0;
                Get(ref key);
                short val = 0;
                Get(ref val);

                outbuff.Add(key, val);
            }
            return this;
        }
        public JEventBuff Put(Dictionary<Int64, short> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (var item in inbuff)
            {
                Put(item.Key);
                Put(item.Value);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JGuildListInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JGuildListInfo val = new JGuildListInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JGuildListInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JGuildListInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// The same overload is used for the member list inside JGuildInfo.
        /// </summary>
        public JEventBuff Get(ref List<JGuildUserListInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JGuildUserListInfo val = new JGuildUserListInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JGuildUserListInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JGuildUserListInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JCollegueInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JCollegueInfo val = new JCollegueInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JCollegueInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JCollegueInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JUserGetNotice> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JUserGetNotice val = new JUserGetNotice();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JUserGetNotice> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JUserGetNotice item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Each element carries its own nested item collection, so element sizes vary.
        /// </summary>
        public JEventBuff Get(ref List<JCollegueUnitInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JCollegueUnitInfo val = new JCollegueUnitInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JCollegueUnitInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JCollegueUnitInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JGuildRaidRankInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JGuildRaidRankInfo val = new JGuildRaidRankInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JGuildRaidRankInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JGuildRaidRankInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JGuildRaidUserRankInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JGuildRaidUserRankInfo val = new JGuildRaidUserRankInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JGuildRaidUserRankInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JGuildRaidUserRankInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Each element is two length-prefixed strings.
        /// </summary>
        public JEventBuff Get(ref List<JSpeackerItemNotice> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JSpeackerItemNotice val = new JSpeackerItemNotice();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JSpeackerItemNotice> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JSpeackerItemNotice item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JChatGuildMsg> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JChatGuildMsg val = new JChatGuildMsg();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JChatGuildMsg> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JChatGuildMsg item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JLogRewardInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JLogRewardInfo val = new JLogRewardInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JLogRewardInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JLogRewardInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JRecommendUserInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JRecommendUserInfo val = new JRecommendUserInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JRecommendUserInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JRecommendUserInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        /// <summary>
        /// Appends each read record to outbuff.
        /// </summary>
        public JEventBuff Get(ref List<JWorldBossRankInfo> outbuff)
        {
            Int16 sCount = -1;
            Get(ref sCount);

            for (Int16 i = 0; i < sCount; ++i)
            {
                JWorldBossRankInfo val = new JWorldBossRankInfo();
                Get(ref val);
                outbuff.Add(val);
            }
            return this;
        }
        public JEventBuff Put(List<JWorldBossRankInfo> inbuff)
        {
            Put(Convert.ToInt16(inbuff.Count));

            foreach (JWorldBossRankInfo item in inbuff)
            {
                Put(item);
            }
            return this;
        }

        #endregion

        //---------------------------------------------------------------------------------------
        public void ResetReadIdx() { m_nReadIdx = 0; }

        /// <summary>
        /// Copies the next four bytes and decodes them in the machine's byte order. CopyTo throws
        /// ArgumentException when fewer than four bytes remain. Because the cursor moves only after
        /// the copy, a failed read leaves m_nReadIdx where it was. Example: bytes 2A 00 00 00 at
        /// the cursor give 42 on a little-endian machine and move the cursor by 4.
        /// </summary>
        public JEventBuff Get(ref Int32 outbuff)
        {
            byte[] dst = new byte[4];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.BitConverter.ToInt32(dst, 0);

            m_nReadIdx += 4;
            return this;
        }
        /// <summary>
        /// Reads an Int16 count of UTF-8 bytes, not characters, then decodes that many bytes. A
        /// zero count gives an empty string. A negative count makes the array allocation throw
        /// OverflowException after the 2-byte prefix has already been consumed, so the cursor is
        /// left just past the prefix.
        /// </summary>
        public JEventBuff Get(ref string outbuff)
        {
            Int16 nLen = 0;
            Get(ref nLen);

            byte[] dst = new byte[nLen];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = Encoding.UTF8.GetString(dst);

            // Advances by the byte count, not by the length of the decoded string. The two differ
            // for multi-byte characters.
            m_nReadIdx += nLen;
            return this;
        }
        /// <summary>
        /// Any non-zero byte decodes as true; Put(bool) writes 1 or 0.
        /// </summary>
        public JEventBuff Get(ref bool outbuff)
        {
            byte[] dst = new byte[1];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.BitConverter.ToBoolean(dst, 0);

            m_nReadIdx += 1;
            return this;
        }
        /// <summary>
        /// Two bytes, used here for the length and count prefixes as well as for plain Int16
        /// values.
        /// </summary>
        public JEventBuff Get(ref Int16 outbuff)
        {
            byte[] dst = new byte[2];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.BitConverter.ToInt16(dst, 0);

            m_nReadIdx += 2;
            return this;
        }
        /// <summary>
        /// Eight bytes in the machine's byte order.
        /// </summary>
        public JEventBuff Get(ref Int64 outbuff)
        {
            byte[] dst = new byte[8];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.BitConverter.ToInt64(dst, 0);

            m_nReadIdx += 8;
            return this;
        }
        /// <summary>
        /// Reads directly with the list indexer. Past the end, it throws
        /// ArgumentOutOfRangeException, and the cursor stays where it was.
        /// </summary>
        public JEventBuff Get(ref byte outbuff)
        {
            outbuff = m_listBuff[m_nReadIdx];
            m_nReadIdx += 1;
            return this;
        }
        /// <summary>
        /// Eight bytes of IEEE double in the machine's byte order.
        /// </summary>
        public JEventBuff Get(ref double outbuff)
        {
            byte[] dst = new byte[8];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.BitConverter.ToDouble(dst, 0);

            m_nReadIdx += 8;
            return this;
        }
        /// <summary>
        /// Decodes the 64-bit value produced by ToBinary in Put(DateTime). FromBinary restores the
        /// Kind, and a local time is converted to the local time zone of the reading machine.
        /// </summary>
        public JEventBuff Get(ref System.DateTime outbuff)
        {
            byte[] dst = new byte[8];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.DateTime.FromBinary( System.BitConverter.ToInt64(dst, 0) );

            m_nReadIdx += 8;
            return this;
        }
        /// <summary>
        /// Four bytes of IEEE single in the machine's byte order.
        /// </summary>
        public JEventBuff Get(ref float outbuff)
        {
            byte[] dst = new byte[4];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            outbuff = System.BitConverter.ToSingle(dst, 0);

            m_nReadIdx += 4;
            return this;
        }

        /// <summary>
        /// Reads the same four bytes as Get(ref Int32) and assigns the decoded int to outbuff
        /// through the conversion UtilSys.JInt accepts. A value written as Int32 can therefore be
        /// read as JInt, or the reverse, without losing alignment.
        /// </summary>
        public JEventBuff Get(ref UtilSys.JInt outbuff)
        {
            Int32 num = 0;
            byte[] dst = new byte[4];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            num = System.BitConverter.ToInt32(dst, 0);

            outbuff = num;
           
            m_nReadIdx += 4;

            return this;
        }
        /// <summary>
        /// Reads the same four bytes as Get(ref float), then assigns the float to the wrapper type.
        /// </summary>
        public JEventBuff Get(ref UtilSys.JFloat outbuff)
        {
            float num = 0;
            byte[] dst = new byte[4];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            num = System.BitConverter.ToSingle(dst, 0);

            outbuff = num;

            m_nReadIdx += 4;

            return this;
        }
        /// <summary>
        /// Reads the same two bytes as Get(ref Int16), then assigns the value to the wrapper type.
        /// </summary>
        public JEventBuff Get(ref UtilSys.JShort outbuff)
        {
            Int16 num = 0;
            byte[] dst = new byte[2];
            m_listBuff.CopyTo(m_nReadIdx, dst, 0, dst.Length);
            num = System.BitConverter.ToInt16(dst, 0);

            outbuff = num;

            m_nReadIdx += 2;

            return this;
        }
        /// <summary>
        /// Reads the same single byte as Get(ref byte), then assigns it to the wrapper type.
        /// </summary>
        public JEventBuff Get(ref UtilSys.JByte outbuff)
        {
            byte num = 0;
            num = m_listBuff[m_nReadIdx];

            outbuff = num;

            m_nReadIdx += 1;
            return this;
        }


        /// <summary>
        /// Appends the four bytes BitConverter gives in the machine's byte order. Nothing here
        /// swaps bytes, so both ends must share the same byte order.
        /// </summary>
        public JEventBuff Put(int val)
        {
            m_listBuff.AddRange(BitConverter.GetBytes(val));
            return this;
        }
        /// <summary>
        /// Writes the UTF-8 byte count as an Int16 prefix, then the bytes. Example on a
        /// little-endian machine: "abc" becomes 03 00 61 62 63, and "é" gets a prefix of 2 because
        /// it encodes to two bytes. Encoding.UTF8.GetBytes throws ArgumentNullException for null,
        /// so callers pass an empty string instead, which writes just 00 00.
        /// </summary>
        public JEventBuff Put(string val)
        {
            byte[] dst = Encoding.UTF8.GetBytes(val);
            // Strings must stay within 32767 encoded bytes, because this cast keeps only the low
            // 16 bits of a longer length.
            Int16 len = (Int16)dst.Length;

            // len is declared Int16, so this binds to Put(Int16) and gives the 2-byte prefix that
            // Get(ref string) reads back.
            Put(len);

            m_listBuff.AddRange(dst);
            return this;
        }
        /// <summary>
        /// BitConverter gives a single byte for a bool: 1 for true, 0 for false.
        /// </summary>
        public JEventBuff Put(bool val)
        {
            m_listBuff.AddRange(BitConverter.GetBytes(val));
            return this;
        }
        /// <summary>
        /// Two bytes in the machine's byte order. The collection counts and string lengths all go
        /// through here.
        /// </summary>
        public JEventBuff Put(Int16 val)
        {
            m_listBuff.AddRange(BitConverter.GetBytes(val));
            return this;
        }
        /// <summary>
        /// Eight bytes in the machine's byte order. Used for every Int64 key and UID.
        /// </summary>
        public JEventBuff Put(Int64 val)
        {
            m_listBuff.AddRange(BitConverter.GetBytes(val));
            return this;
        }
        /// <summary>
        /// A single byte appended as is, with no conversion.
        /// </summary>
        public JEventBuff Put(byte val)
        {
            m_listBuff.Add(val);
            return this;
        }
        public JEventBuff Put(double val)
        {
            m_listBuff.AddRange(BitConverter.GetBytes(val));
            return this; 
        }
        /// <summary>
        /// ToBinary packs the ticks and the Kind into one Int64, which Get(ref DateTime) turns back
        /// with FromBinary.
        /// </summary>
        public JEventBuff Put(System.DateTime val)
        {
            m_listBuff.AddRange(System.BitConverter.GetBytes(val.ToBinary()));
            return this;
        }
        /// <summary>
        /// Four bytes of IEEE single in the machine's byte order.
        /// </summary>
        public JEventBuff Put(float val)
        {
            m_listBuff.AddRange(BitConverter.GetBytes(val));
            return this;
        }

        /// <summary>
        /// The explicit cast unwraps the value to a plain int, so the bytes are identical to those
        /// from Put(int).
        /// </summary>
        public JEventBuff Put(UtilSys.JInt val)
        {
            int num = (int)val;

            m_listBuff.AddRange(BitConverter.GetBytes(num));

            return this;
        }
        /// <summary>
        /// Unwraps to float, so the bytes match Put(float).
        /// </summary>
        public JEventBuff Put(UtilSys.JFloat val)
        {
            float num = (float)val;

            m_listBuff.AddRange(BitConverter.GetBytes(num));

            return this;
        }
        /// <summary>
        /// Unwraps to Int16, so the bytes match Put(Int16).
        /// </summary>
        public JEventBuff Put(UtilSys.JShort val)
        {
            Int16 num = (Int16)val;

            m_listBuff.AddRange(BitConverter.GetBytes(num));

            return this;
        }
        /// <summary>
        /// Unwraps to byte and appends it, matching Put(byte).
        /// </summary>
        public JEventBuff Put(UtilSys.JByte val)
        {
            byte num = (byte)val;

            m_listBuff.Add(num);

            return this;
        }
    }
}
