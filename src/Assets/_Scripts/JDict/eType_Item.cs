/*
 * Two equipment slots; eWeapon and eITEM_MAX alias existing values.
 */
using UnityEngine;

namespace JDict
{
	public enum EEquipType
	{
		eITEM_WEAPON=0,
		eITEM_ACCESSORY,
		eMAX,

		eWeapon = eITEM_WEAPON,
		eITEM_MAX = eMAX,
	}
}
