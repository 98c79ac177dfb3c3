using UnityEngine;


using JDefine;

/// <summary>
/// 게임 전체를 담당하는 최상위 서브 시스템
/// </summary>

namespace WorldSys
{
	/// <summary>
	/// The skill from the leader unit who currently has strong power. 
	/// Which is connected to me or which has belonged
	/// 리더 스킬의 중첩 범위 신호에 대한 대응 리스트
	/// </summary>
	public enum FromLeaderSkill : int { FromParty = 0, FromFriend, FromEnemy, FromExternUnit_1, FromExternUnit_2, FromExternUnit_3, FromExternUnit_4, FromExternUnit_5, FromExternUnit_6, Max };

	/// <summary>
	/// 전투 진행 모드에 대한 상태값 열거형
	/// </summary>
	public enum StateBattle : int {
		/// <summary>
		/// Values are numbered implicitly from 0 in this order, so inserting a member renumbers
		/// every member after it.
		/// </summary>
		Waitting = 0,
		Moving,
		Battle,
		Targeting,
		TargetSelected,
		WaittingResult,
		Fail,
		Victory,
		Setup
	};
}
