namespace JClass
{
	// JBossListInfo.m_byState
	public enum EBossState
	{
		eBOSS_PLAY = 0,
		eBOSS_FINISH,
		eBOSS_TIME_OUT,

		eOpenWait = eBOSS_PLAY,		// just summoned, open for attack
		eAppear = eBOSS_FINISH,		// killed, reward may wait
	}
}
