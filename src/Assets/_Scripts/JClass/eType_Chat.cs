namespace JClass
{
	// JChatMsg.m_eType, sent as a byte
	public enum EChatType
	{
		eNormal = 0,
		eOperNotice,		// operator notice
		eShowReward,		// someone got a rare unit or item
	}
}
