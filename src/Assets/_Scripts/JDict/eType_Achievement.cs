/*
 * Names the achievement goal types, numbered from zero in declaration order, with a closing entry
 * that counts them.
 */
using UnityEngine;

namespace JDict
{
	public enum EAchiGoalType
	{
		ePVEGetGold = 0,
		ePVEKillBoss,
		eUnitUpgrade,
		eUnitEvolution,
		eItemUpgrade,
		eItemEvolution,
		eBossSummon,
		eAwaBossSummon,
		eBossAtk,
		ePVPFinish,
		eWeekPVEFinish,
		eUnitMaxLv_RED,
		eUnitMaxLv_BLUE,
		eUnitMaxLv_GREEN,
		eUnitMaxLv_WHITE,
		eUnitMaxLv_BLACK,
		eUnitOverLimit_4th,
		eUnitOverLimit_5th,
		eUnitOverLimit_6th,
		eItemOverLimit_4th,
		eItemOverLimit_5th,
		eItemOverLimit_6th,
		eReincarnation_5th,
		eReincarnation_6th,
		eUnitDecompose,
		eItemDecompose,
		eNormalUnitBuy,
		eNormalItemBuy,
		ePremiumUnitBuy,
		ePremiumItemBuy,
		
		/// <summary>
		/// eMaxType is 30, the number of goal types, since counting starts at ePVEGetGold = 0.
		/// </summary>
		eMaxType,
		
	}
}
