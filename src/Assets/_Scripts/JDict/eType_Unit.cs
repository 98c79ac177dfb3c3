using UnityEngine;

namespace JDict
{
	public enum EUnitAttr
	{
		eRED = 0,
		eBLUE,
		eGREEN,
		eWHITE,
		eBLACK,
		eNONE,
		eMAX
	}

	public enum EUnitClass
	{
		eGN = 0,
		eFT,
		eHN,
		eMG,
		ePR,
		eMON,
		eBOSS,
	}
}
