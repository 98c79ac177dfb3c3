using JDict;

namespace JClass
{
	public class JAchieveInfo
	{
		public short m_sAchieveID;
		public int m_nCurValue;
		public byte m_byStep;
		public byte m_byRewardStep;

		public JAchieveInfo()
		{
			m_sAchieveID = -1;
		}
	}

	// Evolution stones of one attribute gained as a reward.
	public class JRewardEvlStone
	{
		public EUnitAttr m_eAttr;
		public short m_sGetValue;
		public short m_sCurValue;		// count held after the reward
	}
}
