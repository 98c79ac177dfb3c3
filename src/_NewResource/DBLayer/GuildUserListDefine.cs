namespace JDataDefine
{
	// Grades of JGuildUserListInfo.m_byUserGrade.
	public static class GuildUserListDefine
	{
		public enum EGrade
		{
			eMASTER = 2,	// guild master
		}
	}
}
