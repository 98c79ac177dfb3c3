/*
 * Lists achievement indices in order, numbered from zero.
 */
namespace JDict
{
	//	Google Achievement index
	public enum EGoogleAchieve
	{
		eADV_DUN_EASY_CLEAR = 0,
		eADV_DUN_NORMAL_CLEAR,
		eADV_DUN_HARD_CLEAR,
		eADV_DUN_VERYHARD_CLEAR,
		eHOLD_GOLD,
		eHOLD_UNIT,
		eHOLD_ITEM,
		ePARTY_CREATE,
		eFIND_UNIT,
		eFRIEND_COUNT,
		eGUILD_CREATE,
		eGUILD_USER_COUNT,
		eGOAL_ACHIEVE_COUNT,
		/// <summary>
		/// eMAX is 13, the count of achievements above it.
		/// </summary>
		eMAX
	};
}
