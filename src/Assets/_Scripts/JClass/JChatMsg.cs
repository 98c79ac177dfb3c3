/*
 * Chat messages of the general channel, which carry an EChatType, and of the guild channel, which
 * carry a timestamp; strings start empty.
 */
namespace JClass
{
	public class JChatMsg
	{
		public string m_strNick;
		public string m_strMsg;
		public EChatType m_eType;

		public JChatMsg()
		{
			m_strNick = string.Empty;
			m_strMsg = string.Empty;
		}
	}

	public class JChatGuildMsg
	{
		public string m_strNick;
		public string m_strMsg;
		/// <summary>
		/// Holds DateTime's default value until set.
		/// </summary>
		public System.DateTime m_tDateTime;

		public JChatGuildMsg()
		{
			m_strNick = string.Empty;
			m_strMsg = string.Empty;
		}
	}
}
