/*
 * Two plain data holders for guild shop entries: one pairs an ID with gold spent and points
 * gained, the other pairs an ID with a buff ID and point cost.
 */
namespace JDict {
	
	using System;
	using UtilSys;
	
	public class JDictDonateBuyInfo {

		public Byte		m_byDonateBuyID;

		public Int32	m_nUseDonateGold;

		public Int32	m_nGetDonatePoint;

		public JDictDonateBuyInfo() {
			m_byDonateBuyID		= 0;

			m_nUseDonateGold	= 0;

			m_nGetDonatePoint	= 0;
		}
	}
}
	
namespace JDict {
	
	using System;
	using UtilSys;
	
	public class JDictGuildBuffBuyInfo {

		public Byte		m_byGuildBuffBuyID;

		public String	m_strBuffID;

		public Int32	m_nUsePoint;

		public JDictGuildBuffBuyInfo() {
			m_byGuildBuffBuyID		= 0;

			m_strBuffID				= String.Empty;

			m_nUsePoint				= 0;
		}
	}
}
