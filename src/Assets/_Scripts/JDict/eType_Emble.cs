/*
 * Monster pattern kinds; eNone is -1, so real kinds start at zero.
 */
using UnityEngine;

namespace JDict
{
	public enum EMonPattType
	{
		eNone = -1,
		//  유닛
		eNormal = 0,
		eTanker,
		eSpecial,
		eMAX
	}
}
