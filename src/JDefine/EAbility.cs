namespace JDefine
{
	// Item abilities; the values are the buff types they add to (JDictEffective.m_nType)
	public enum EAbility : int
	{
		/// <summary>
		/// CalcItemAbility and GetItemEffectValueCalc compare effect types against these values.
		/// </summary>
		eATTACKPOWER	= 0,
		eCRI			= 5,
		eCRIPOWER		= 6,
		eATTACKSPEED	= 7,
		eRECOVERYHP		= 9,
		eHP				= 10,
		eEVASION		= 11,
		eBLOODSUCKING	= 13,
	}
}
