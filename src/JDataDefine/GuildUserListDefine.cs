namespace JDataDefine
{
	// Grades of JGuildUserListInfo.m_byUserGrade.
	public static class GuildUserListDefine
	{
		/// <summary>
		/// Only the master grade is named; other byte values stay unnamed.
		/// </summary>
		public enum EGrade
		{
			eMASTER = 0,	// guild master (PageGuild: 0 master, 1 elder, 2 member)
		}
	}
}
