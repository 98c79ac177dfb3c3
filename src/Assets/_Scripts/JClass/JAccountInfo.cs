/*
 * Client-side holders for the account record and for the main-screen notice flags. The constructor
 * gives every collection an empty instance and the ID fields -1, so a fresh object has empty
 * dictionaries rather than nulls.
 */
using System.Collections.Generic;
using JDict;

namespace JClass
{
	/// <summary>
	/// Fields not set in the constructor start at 0, false or null.
	/// </summary>
	public class JAccountInfo
	{
		public int m_nAccountUID;
		public string m_strMail;
		public string m_strNick;
		public int m_nExp;
		public short m_sAdvCompass;
		public short m_sBossCompass;
		public int m_nGold;
		public int m_nCubic;
		public short m_sFriendPoint;
		public Dictionary<byte, Dictionary<long, JUnitDequeInfo>> m_dictDequeUnit;	// party index -> unit UID -> deque
		public Dictionary<long, JUnitInfo> m_dictUnit;
		public Dictionary<long, JItemInfo> m_dictItem;
		public Dictionary<long, JItemEquipUID> m_dictItemEquip;		// unit UID -> equipped items
		public Dictionary<short, bool> m_dictUnitBook;				// unit ID -> max level reached
		public Dictionary<EUnitAttr, short> m_dictEvlStone;
		public List<short> m_listCostume;
		public Dictionary<long, short> m_dicCostumeEquip;			// unit UID -> costume ID
		public short m_sUnitInvenExtend;
		public short m_sItemInvenExtend;
		public byte m_byDunProgressLv;
		public short m_sDunProgressID;
		public byte m_byAttendDay;
		public bool m_bAttendView;
		public short m_sPVPCompass;
		public int m_nFastBattleRemainTime;
		public bool m_bFirstBuyCubic;
		public short m_sDIMCompass;
		public short m_sSpeakerItemNum;
		public short m_sAuthCode;
		public int m_nTutoHistory;
		public JGuildDynamicInfo m_jGuildInfo;
		public bool m_bPushMsg;
		public int m_nAdvRemainTime;
		public int m_nBossRemainTime;
		public int m_nDimRemainTime;
		public int m_nPVPRemainTime;
		public int m_nStoryHistory;
		public byte m_byItemLimitCount;
		public byte m_byUnitLimitCount;
		public short m_sTowerFloor;
		public long m_nRepresentUnitUID;
		public byte m_byRemainDay;
		public bool m_bDailyCubicReceipt;
		public bool m_bFirstUnitTenBuy;

		public JAccountInfo()
		{
			// -1 marks that no account is set. WorldBossRankItem compares rank entries with this
			// UID to disable the visit button on the player's own row.
			m_nAccountUID = -1;
			m_strMail = string.Empty;
			m_strNick = string.Empty;
			m_dictDequeUnit = new Dictionary<byte, Dictionary<long, JUnitDequeInfo>>();
			m_dictUnit = new Dictionary<long, JUnitInfo>();
			m_dictItem = new Dictionary<long, JItemInfo>();
			m_dictItemEquip = new Dictionary<long, JItemEquipUID>();
			m_dictUnitBook = new Dictionary<short, bool>();
			m_dictEvlStone = new Dictionary<EUnitAttr, short>();
			m_listCostume = new List<short>();
			m_dicCostumeEquip = new Dictionary<long, short>();
			// -1 means no dungeon progress; the representative unit UID below uses -1 the same
			// way.
			m_sDunProgressID = -1;
			m_jGuildInfo = new JGuildDynamicInfo();
			m_nRepresentUnitUID = -1;
		}
	}

	/// <summary>
	/// Flags for new post, new friend requests, new units and completed missions, all false until
	/// set.
	/// </summary>
	public class JCheckMainInfo
	{
		public bool m_bNewPost;
		public bool m_bNewFriendRequest;
		public bool m_bNewUnit;
		public bool m_bCompleteMission;
	}
}
