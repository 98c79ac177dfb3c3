/*
 * Mailbox data: a list entry with its sender and reward, the result of receiving one post, and a
 * compact post whose value is held in UtilSys.JInt. Post UIDs start at -1.
 */
using JDict;

namespace JClass
{
	public class JPostList
	{
		public long m_nPostUID;
		public string m_strSenderNick;
		public byte m_byPostType;		// JDict.EPostType
		public string m_strPostType;
		public byte m_byRewardType;		// EMoneyType
		public int m_nValue;
		public bool m_bRead;
		public int m_nRemainTime;

		public JPostList()
		{
			m_nPostUID = -1;
			m_strSenderNick = string.Empty;
			m_strPostType = string.Empty;
		}
	}

	public class JPostListReceipt
	{
		public long m_nPostUID;
		public byte m_byRewardType;
		public int m_nGetValue;
		public int m_nCurValue;
		public byte m_byPostType;

		public JPostListReceipt()
		{
			m_nPostUID = -1;
		}
	}

	public class JPostListMinInfo
	{
		public EPostType m_ePostType;
		public string m_strPostType;
		public EMoneyType m_eMoneyType;
		public UtilSys.JInt m_nValue;
	}
}
