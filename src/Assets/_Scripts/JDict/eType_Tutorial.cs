/*
 * Two tutorial enumerations, each numbered from zero and closed by an eMAX count.
 */
using UnityEngine;

namespace JDict
{
	public enum ETutoType
	{
		eCurtainClick = 0,
		eHelpInfo,
		eGUITalk,
		
		eMAX
	}
	
	public enum ETutoCheck
	{
		eSceneChange = 0,
		ePopupOpen,
		eUseSkill,
		ePVEBattle,
		ePVEClear,
		eTutoComplete,
		eSkillCool,
		ePartyJoin,
		eItemGet,
		eItemEquip,
		eFriendReq,
		eDiffAttrPVE,
		eFriendPVE,
		eBossSummon,
		ePartyIdxChange,
		ePVPEnter,
		eLeaderChange,
		eArriveBossArea,
		/// <summary>
		/// eMAX is 18, the number of check kinds.
		/// </summary>
		eMAX
	}
}
