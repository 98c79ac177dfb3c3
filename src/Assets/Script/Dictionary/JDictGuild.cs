/*
 * Plain data holder for one guild grade: a name and icon, a rank range with a percent flag, a
 * reward count and a gold rate, all starting at zero, false or empty.
 */
namespace JDict {
	using System;
	using UtilSys;
	
	public class JDictGuildInfo {

		public Byte		m_byGradeType;

		public String	m_strGradeName;
		
		public Byte		m_byMinRank;

		public Byte		m_byMaxRank;
		
		public Boolean	m_bPercent;
		
		public Int32	m_nRewardCubic;

		public float	m_fAdvGoldRate;

		public String	m_strIconName;
		
		public JDictGuildInfo() {
			m_byGradeType	= 0;

			m_strGradeName	= String.Empty;

			m_byMinRank		= 0;

			m_byMaxRank		= 0;

			m_bPercent		= false;

			m_nRewardCubic	= 0;

			m_fAdvGoldRate	= 0f;

			m_strIconName	= String.Empty;
		}
	}
}
