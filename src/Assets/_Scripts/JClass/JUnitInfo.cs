/*
 * Plain data holders for units: an owned unit, its place in a party, a book entry, and helper and
 * PVP units that each turn into a JUnitInfo through GetUnitInfo. The constructors set IDs and UIDs
 * to -1, which marks them as not set. Numeric fields that are not assigned keep their zero
 * default.
 */
using System.Collections.Generic;

namespace JClass
{
	public class JUnitInfo
	{
		public long m_nUnitUID;
		public short m_sUnitID;
		public int m_nUnitExp;
		public byte m_byUpgLv;
		public byte m_byOverLimit;
		public float m_fUpgFailBonus;
		public short m_sLeaderSkillID;
		public bool m_bFirstMaxLv;

		public JUnitInfo()
		{
			m_nUnitUID = -1;
			m_sUnitID = -1;
			m_sLeaderSkillID = -1;
		}
	}

	public class JUnitDequeInfo
	{
		public long m_nUnitUID;
		public byte m_byPartyIdx;
		public byte m_byUnitPosition;
		public bool m_bLeader;

		public JUnitDequeInfo()
		{
			m_nUnitUID = -1;
		}
	}

	public class JUnitBookInfo
	{
		public short m_sUnitID;
		public bool m_bMaxLv;

		public JUnitBookInfo()
		{
			m_sUnitID = -1;
		}
	}

	// A friend's or guild member's unit that joins the battle as a helper.
	public class JCollegueUnitInfo
	{
		public int m_nAccountUID;
		public long m_nUnitUID;
		public short m_sUnitID;
		public int m_nUnitExp;
		public byte m_byUnitUpgLv;
		public short m_sCostumeID;
		public short m_sLeaderSkillID;
		public List<JItemMinInfo> m_listItemInfo;

		public JCollegueUnitInfo()
		{
			m_nAccountUID = -1;
			m_nUnitUID = -1;
			m_sUnitID = -1;
			m_sCostumeID = -1;
			m_sLeaderSkillID = -1;
			m_listItemInfo = new List<JItemMinInfo>();
		}

		/// <summary>
		/// Builds a new JUnitInfo from this helper unit. Account, costume and items are not carried
		/// over, and JUnitInfo's overlimit, fail bonus and first-max-level fields stay at zero.
		/// </summary>
		public void GetUnitInfo(out JUnitInfo jUnitInfo)
		{
			jUnitInfo = new JUnitInfo();
			jUnitInfo.m_nUnitUID = m_nUnitUID;
			jUnitInfo.m_sUnitID = m_sUnitID;
			jUnitInfo.m_nUnitExp = m_nUnitExp;
			jUnitInfo.m_byUpgLv = m_byUnitUpgLv;
			jUnitInfo.m_sLeaderSkillID = m_sLeaderSkillID;
		}
	}

	// A unit of the opponent's party in PVP.
	public class JPVPUnitInfo
	{
		public long m_nUnitUID;
		public byte m_byUnitPosition;
		public bool m_bLeader;
		public short m_sUnitID;
		public int m_nUnitExp;
		public byte m_byUpgLv;
		public short m_sLeaderSkillID;

		public JPVPUnitInfo()
		{
			m_nUnitUID = -1;
			m_sUnitID = -1;
			m_sLeaderSkillID = -1;
		}

		/// <summary>
		/// Same conversion for a PVP unit. Position and leader flag are dropped because JUnitInfo
		/// holds neither.
		/// </summary>
		public void GetUnitInfo(out JUnitInfo jUnitInfo)
		{
			jUnitInfo = new JUnitInfo();
			jUnitInfo.m_nUnitUID = m_nUnitUID;
			jUnitInfo.m_sUnitID = m_sUnitID;
			jUnitInfo.m_nUnitExp = m_nUnitExp;
			jUnitInfo.m_byUpgLv = m_byUpgLv;
			jUnitInfo.m_sLeaderSkillID = m_sLeaderSkillID;
		}
	}
}
