/*
 * Server data of the boss list entries and of each user's damage to a boss; the constructors set
 * IDs to -1 and strings to empty until filled.
 */
namespace JClass
{
	public class JBossListInfo
	{
		public long m_nBossUID;
		public short m_sMonsterID;
		public string m_strCreatorNick;
		public byte m_byBossLv;
		public float m_fBossDamage;
		public bool m_bAwakening;
		public byte m_byState;			// EBossState
		public int m_nRemainTime;

		public JBossListInfo()
		{
			m_nBossUID = -1;
			m_sMonsterID = -1;
			m_strCreatorNick = string.Empty;
		}
	}

	public class JBossDamageInfo
	{
		public int m_nAccountUID;
		public string m_strNick;
		public float m_fDamage;

		public JBossDamageInfo()
		{
			m_nAccountUID = -1;
			m_strNick = string.Empty;
		}
	}
}
