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
		eMAX,

		/// <summary>
		/// Both equal 5, the colour count, while eMAX (6) also counts eNONE.
		/// </summary>
		eALL = eNONE,		// number of colour attributes
		eMaxValue = eNONE,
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

		ePhy = eGN,		// front line class
	}
}
