/*
 * Guild member grades from master at 0; eMax counts the four grades.
 */
using UnityEngine;

namespace JDict
{
	public enum eGuildUserGrade
	{
		eGuildMaster = 0,
		eGuildElder,
		eGuildNormal,
		eGuildReq,
		eMax
	}
}
