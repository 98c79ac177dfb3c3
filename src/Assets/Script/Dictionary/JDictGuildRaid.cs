/*
 * Two plain data holders: a raid monster entry with a number, monster ID and attribute that
 * default to 0, -1 and eMAX, and a rank paired with a reward rate.
 */
namespace JDict {
	
	using System;
	using UtilSys;
	
	public class JDictGuildRaidMonInfo {

		public Byte		m_byNum;

		public Int16	m_sMonID;

		public EUnitAttr m_eAttr;

		public JDictGuildRaidMonInfo() {
			m_byNum		= 0;

			m_sMonID	= -1;

			m_eAttr		= EUnitAttr.eMAX;
		}
	}
}
	
namespace JDict {
	
	using System;
	using UtilSys;
	
	public class JDictGuildRaidRewardUserInfo {

		public Int32 	m_nRank;

		public float 	m_fRewardRate;

		public JDictGuildRaidRewardUserInfo() {
			m_nRank 		= 0;

			m_fRewardRate	= 0f;
		}
	}
}
