/*
 * Log records: a reward with its type and value, and a short and a full user record. The full
 * record adds login type, platform and money ID. UIDs start at -1 and strings start empty.
 */
namespace JClass
{
	public class JLogRewardInfo
	{
		public byte m_byRewardType;		// JDict.ELogRewardType
		public int m_nTypeValue;
	}

	public class JLogUniversalMinInfo
	{
		public int m_nAccountUID;
		public string m_strMail;
		public string m_strNick;
		public int m_nLevel;
		public ELogActive m_eLogActiveID;

		public JLogUniversalMinInfo()
		{
			m_nAccountUID = -1;
			m_strMail = string.Empty;
			m_strNick = string.Empty;
		}
	}

	public class JLogUniversalInfo
	{
		public int m_nAccountUID;
		public string m_strMail;
		public string m_strNick;
		public byte m_byLoginType;
		public int m_nLevel;
		public string m_strPlatform;
		public ELogActive m_eLogActiveID;
		public byte m_byLogMoneyID;

		public JLogUniversalInfo()
		{
			m_nAccountUID = -1;
			m_strMail = string.Empty;
			m_strNick = string.Empty;
			m_strPlatform = string.Empty;
		}
	}
}
