/*
 * Log reward kinds, none at 0, with no closing count entry.
 */
using UnityEngine;

namespace JDict
{
	public enum ELogRewardType
	{
		eLOG_REWARD_TYPE_NONE = 0,
		eLOG_REWARD_TYPE_UNIT,
		eLOG_REWARD_TYPE_ITEM,
		eLOG_REWARD_TYPE_EVL_STONE,
	}
}
