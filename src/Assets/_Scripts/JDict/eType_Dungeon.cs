/*
 * Holds the dungeon enumerations: categories, chapters, colour attributes, difficulties and
 * boss-play states. All but the attribute enum close with a max entry equal to their count.
 */
using UnityEngine;

namespace JDict
{
	public enum EDunCollType
	{
		eDunCollAdv=0,
		eDunCollGuildRaid,
		eDunCollWorldBoss,
		eMAX,
		
	}
	public enum EDunChapter
	{
		eDUN_CHAP1 = 0,
		eDUN_CHAP2,
		eDUN_CHAP3,
		eMAX // 최대값-----------------------------
	}
	public enum EDungeonAttr
	{
		eRED=0,
		eBLUE,
		eGREEN,
		eWHITE,
		eBLACK,
		eNONE
	}
	public enum EDunType
	{
		eDunAdv=0,
		eDunBoss,
		eDunDim,
		eDunGuildRaid,
		eDunWorldBoss,
		eDunTower,
		eMAX,

		/// <summary>
		/// Both aliases equal eDunAdv (0), so they leave eMAX at 6.
		/// </summary>
		eDunNormal = eDunAdv,
		eNORMAL = eDunAdv,
	}
	public enum EDunLv
	{
		// 던전 난이도
		eINIT = -1,
		/// <summary>
		/// eINIT is -1, so eDUN_EASY is 0 and eMAX is 5.
		/// </summary>
		eDUN_EASY,
		eDUN_NORMAL,
		eDUN_DIFFICULT,
		eDUN_VERYDIFFICULT,
		eDUN_MASTER,
		eMAX // 최대값-------------------------------
	}
	public enum EBossPlay
	{
		eBP_PLAY = 0,
		eBP_FINISH,
		eBP_TIME_OUT,
		eBP_MAX
	}
}
