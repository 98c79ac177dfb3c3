/*
 * Entries of the friend list and of the recommended-user list. Both hold the same profile fields,
 * and only a friend has a gift timer. IDs start at -1 and strings start empty.
 */
namespace JClass
{
	public class JFriendInfo
	{
		public int m_nAccountUID;
		public int m_nAccountExp;
		public string m_strNick;
		public short m_sUnitID;				// representative unit
		public short m_sLastConnectTime;
		public int m_nGiftRemainSec;
		public byte m_byFriendCount;
		public string m_strGuildName;

		public JFriendInfo()
		{
			m_nAccountUID = -1;
			m_strNick = string.Empty;
			m_sUnitID = -1;
			m_strGuildName = string.Empty;
		}
	}

	public class JRecommendUserInfo
	{
		public int m_nAccountUID;
		public int m_nAccountExp;
		public string m_strNick;
		public short m_sUnitID;
		public short m_sLastConnectTime;
		public byte m_byFriendCount;
		public string m_strGuildName;

		public JRecommendUserInfo()
		{
			m_nAccountUID = -1;
			m_strNick = string.Empty;
			m_sUnitID = -1;
			m_strGuildName = string.Empty;
		}
	}
}
