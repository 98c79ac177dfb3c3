namespace WorldSys
{
	// Buff effect types (JDictEffective.m_nType) with a meaning of their own in the world
	public enum WorldSkillEffect : short
	{
		/// <summary>
		/// Same value as Stat.Type.Stun. A buff of this type uses its value to lengthen the buff,
		/// so both must stay 14.
		/// </summary>
		Duration = 14,
	}
}
