using UnityEngine;

using JDefine;

/// <summary>
/// 유닛을 다루는 서브 시스템 최소 단위라고 생각하시면 됩니다.
/// </summary>
namespace UnitSys
{
	/// <summary>
	/// 총 11개 총 셋트
	/// </summary>
	public enum AniCat : int {
		Unknown		= -1,
		Nor			= 0,
		Pain		= 1,
		AtkNor		= 2,
		AtkSpc1		= 3,
		AtkSpc2		= 4,
		Run			= 5,
		Stop		= 6,
		Victory		= 7,
		/// <summary>
		/// Unnumbered members follow Victory: Idle 8, Sick 9, Show 10, so Max is 11.
		/// </summary>
		Idle,		//idle mode
		Sick,		//people be injured
		Show,		//show off
		Max,

		/// <summary>
		/// Aliases share values, so formatting 2 may give AtkNor or Attack_0.
		/// </summary>
		None		= Unknown,
		Attack_0	= AtkNor,	// normal attack, then skills 1 and 2
		Attack_1	= AtkSpc1,
		Attack_2	= AtkSpc2,
	};



	public enum Emotion : int { 
		Nor			= 0,
		Wink,	//change_eye
		Pain,		//open the mouth
		Max };
}
