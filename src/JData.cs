/*
 * Static facade over the game-data singleton DictSys.DictUnity.single, with helpers that combine
 * that data with account state in Info. It computes unit levels, boss IDs and a 3x3 skill target
 * grid, builds UI description strings from Strings.GetSTR keys and bracketed hex color tags, picks
 * currency sprite and text keys and random tips, and reports Google Play achievements. Every
 * property reads through the singleton on each access, so nothing is cached here and the singleton
 * must be loaded before any member is used. GetSkillDesc relies on GetSkillRange and
 * GetEffectDesc, and GetItemDesc builds effect records that it also passes to GetEffectDesc. The
 * UpdateGoogleAchieve overloads all funnel into the four-argument version.
 */
using UnityEngine;
using System.Collections.Generic;
using JDict;

public class JData
{
	/// <summary>
	/// Each section property resolves the singleton at call time, so a reloaded dictionary is seen
	/// immediately by later calls.
	/// </summary>
	public static JDict.JDictSkill Skill { get { return DictSys.DictUnity.single.InfoSkill; } }
	public static JDict.JDictUnit Unit { get { return DictSys.DictUnity.single.InfoUnit; } }
	public static JDict.JDictMonster Monster { get { return DictSys.DictUnity.single.InfoMonster; } }
	public static JDict.JDictBuffEffect BuffEffect { get { return DictSys.DictUnity.single.InfoBuffEffect; } }
	public static JDict.JDictSettings Settings { get { return DictSys.DictUnity.single.InfoSettings; } }
	/// <summary>
	/// Statics has no property of its own on the singleton and is reached through the settings
	/// section's field.
	/// </summary>
	public static JDict.JDictStaticInfo Statics { get { return DictSys.DictUnity.single.InfoSettings.m_jDictStaticInfo; } }
	public static JDict.JDictShop Shop { get { return DictSys.DictUnity.single.InfoShop; } }
	public static JDict.JDictDungeon Dungeon { get { return DictSys.DictUnity.single.InfoDungeon; } }
	public static JDict.JDictItem Item { get { return DictSys.DictUnity.single.InfoItem; } }
	public static JDict.JDictBoss Boss { get { return DictSys.DictUnity.single.InfoBoss; } }
	public static JDict.JDictReward Reward { get { return DictSys.DictUnity.single.InfoReward; } }
	public static JDict.JDictPVP	 PVP { get { return DictSys.DictUnity.single.InfoPVP; } }
	public static JDict.JDictAchieve Achieve { get { return DictSys.DictUnity.single.InfoAchieve; } }
	public static JDict.JDictTuto Tuto { get { return DictSys.DictUnity.single.InfoTutorial; } }
	public static JDict.JDictGuild Guild { get { return DictSys.DictUnity.single.InfoGuild; } }
	public static JDict.JDictTips Tips { get { return DictSys.DictUnity.single.InfoTip; } }
	public static JDict.JDictGoogleService GoogleService { get { return DictSys.DictUnity.single.InfoGoogleService; } }
	public static JDict.JDictStory Story { get { return DictSys.DictUnity.single.InfoStory; } }
	public static JDict.JDictWorldBoss WorldBoss { get { return DictSys.DictUnity.single.InfoWorldBoss; } }
	//=================================================================

	// 파싱한 정보
	public static Dictionary<string, JDict.JDictSkillInfo> SkillList { get { return JData.Skill.m_dicSkill; } }
	/// <summary>
	/// These return the dictionary objects held by the section instances themselves, so adding or
	/// removing entries through them changes the shared data.
	/// </summary>
	public static Dictionary<short, JDict.JDictUnitInfo> UnitList { get { return JData.Unit.m_dicUnit; } }
	public static Dictionary<byte, JDict.JDictUnitGradeInfo> UnitGradeList { get { return JData.Unit.m_dictUnitGrade; } }
	public static Dictionary<short, JDict.JDictMonsterInfo> MonsterList { get { return JData.Monster.m_dictMonInfo; } }
	public static Dictionary<string, JDict.JDictBuffEffectInfo> BuffList { get { return JData.BuffEffect.m_dicBuffEffect; } }
	public static Dictionary<int, JDict.JDictLevelInfo> SettingsAccountLv { get { return JData.Settings.m_dicRequireLevel; } }
	public static Dictionary<int, JDict.JDictUnitLevelInfo> SettingsUnitLv { get { return JData.Settings.m_dicUnitRequireLevel; } }
	public static Dictionary<string, JDict.JDictShopInfo> ShopList{ get { return JData.Shop.m_dicShopInfo; } }
	public static Dictionary<short, JDict.JDictDungeonInfo> DungeonList { get { return JData.Dungeon.m_dicDungeon; } }
	public static Dictionary<short, JDict.JDictItemInfo> ItemList { get { return JData.Item.m_dicItemInfo; } }
	public static Dictionary<byte, JDict.JDictItemGradeInfo> ItemGrade { get { return JData.Item.m_dicItemGradeInfo; } }
	//=================================================================

	public static int MAX_UNIT_INVEN { get { return Info.jAccountInfo.m_byUnitLimitCount; } }
	public static int MAX_ITEM_INVEN { get { return Info.jAccountInfo.m_byItemLimitCount; } }

	/// <summary>
	/// Resolves a level in steps: UID to owned unit, unit to ID and experience, ID to grade, grade
	/// to max level, then experience to level. An unknown UID gives 0.
	/// </summary>
	public static int UnitGetLevel(long nUnitUID)
	{
		JClass.JUnitInfo jUnit;
		if (Info.UnitGetInfo(nUnitUID, out jUnit) == false)
		{
			return 0;
		}

		return UnitGetLevel(jUnit);
	}

	public static int UnitGetLevel(JClass.JUnitInfo jUnit)
	{
		// A null unit gives 0, unlike an unknown unit ID in the next overload, which gives 1.
		if (jUnit == null)
		{
			return 0;
		}

		return UnitGetLevel(jUnit.m_sUnitID, jUnit.m_nUnitExp);
	}

	public static int UnitGetLevel(short sUnitID, int nExp)
	{
		// A unit ID missing from the unit dictionary falls back to level 1 instead of failing.
		var jUnitInfo = Unit.GetUnitInfo(sUnitID);
		if (jUnitInfo == null)
		{
			return 1;
		}

		return UnitGetLevel(jUnitInfo.m_byGrade, nExp);
	}

	public static int UnitGetLevel(byte byGrade, int nExp)
	{
		// The grade's level cap is handed to the settings table, which maps experience to a level
		// under that cap; the cast to byte wraps any cap above 255.
		int nMaxLv = Unit.GetMaxUnitLv(byGrade);
		return Settings.GetUnitLv((byte)nMaxLv, nExp);
	}

	// SKILL
	public static JDict.JDictSkillInfo GetSkillInfo(string id)
	{
		JDict.JDictSkillInfo temp;
		// TryGetValue leaves temp null for an unknown ID, so callers must handle a null result; a
		// null ID makes the dictionary throw.
		Skill.m_dicSkill.TryGetValue(id, out temp);

		return temp;
	}

	// UNIT
	public static JDict.JDictUnitInfo GetUnitInfo(short id)
	{
		JDict.JDictUnitInfo temp;
		Unit.m_dicUnit.TryGetValue(id, out temp);

		return temp;
	}

	/// <summary>
	/// Leader skills are keyed by short ID in their own dictionary on the unit section; a missing
	/// ID gives null.
	/// </summary>
	public static JDict.JDictUnitLeaderSkillInfo GetLeaderSkillInfo(short id)
	{
		JDict.JDictUnitLeaderSkillInfo temp;
		Unit.m_dictUnitLeaderSkill.TryGetValue(id, out temp);

		return temp;
	}

	// EFFECT
	public static JDict.JDictBuffEffectInfo GetEffectInfo(string id)
	{
		JDict.JDictBuffEffectInfo temp;
		BuffEffect.m_dicBuffEffect.TryGetValue(id, out temp);

		return temp;
	}

	// BOSS
	public static short GetBossID(short sSelDunID)
	{
		// The boss source depends on the current dungeon type: normal and tower dungeons look it
		// up by dungeon ID, boss dungeons read the selected boss entry.
		if (Info.m_eCurDunType == EDunType.eDunNormal)
		{
			return Dungeon.GetBossID(sSelDunID);	// 노말던전
		}
		else if (Info.m_eCurDunType == EDunType.eDunBoss)
		{
			if (Info.m_dicBossList != null && Info.m_dicBossList.Count > 0)
			{
				// m_nCurSelectedBossUID must be a key in m_dicBossList, because the indexer throws
				// when it is absent.
				return Info.m_dicBossList[Info.m_nCurSelectedBossUID].m_sMonsterID;	// 보스던전
			}
		}
		else if (Info.m_eCurDunType == EDunType.eDunTower)
		{
			return Dungeon.GetTowerBossID(sSelDunID);	// 타워던전
		}

		// Reached for other dungeon types and for a boss dungeon with an empty or null list; -1
		// marks the failure.
		Debug.LogError("Cannot found bossID " + Info.m_eCurDunType.ToString() + " " + sSelDunID);
		return -1;
	}

	public static string GetEffectValDesc(int nType, float fValue)
	{
		// Rate-type effects are stored as fractions and shown as percentages with up to two
		// decimals: 0.155 gives "15.5%" and 0.1 gives "10%".
		if (Stat.IsBuffRate[nType])
		{
			return (Mathf.Abs(fValue * 100.0f).ToString("0.##") + "%");
		}

		// Flat values are rounded to whole numbers, so -12.6 gives "13". The sign is dropped here
		// because GetEffectDesc supplies it as separate text.
		return Mathf.Abs(fValue).ToString("0");
	}

	public static string GetEffectDesc(JDictEffective jEffective)
	{
		// Type 9 with a value below -10000 acts as a marker and gets a fixed string instead of a
		// number.
		if (jEffective.m_nType == 9 && (float)jEffective.m_fValue < -10000.0f)
		{
			// 고정돌격
			return Strings.GetSTR("UI0169");
		}

		string strValue = GetEffectValDesc(jEffective.m_nType, (float)jEffective.m_fValue);
		// Zero counts as non-negative and takes the same sign text as positive values.
		string strSign = (float)jEffective.m_fValue >= 0 ? Strings.GetSTR("UI0147") : Strings.GetSTR("UI0148");

		// Stat.BuffDesc maps the effect type to a format key, which is filled with the value text
		// first and the sign text second.
		return Strings.GetSTR(Stat.BuffDesc[jEffective.m_nType], strValue, strSign);
	}

	public static string GetItemDesc(JClass.JItemInfo jItemInfo)
	{
		if (jItemInfo == null)
		{
			return "Unknown Item";
		}

		JDictItemInfo jDictItem = Item.GetItemInfo(jItemInfo.m_sItemID);
		if (jDictItem == null)
		{
			return "Unknown Item ID(" + jItemInfo.m_sItemID + ")";
		}

		// The effect types come from the item definition, while the values are the instance's
		// rolled values scaled by the definition's grade and the instance's upgrade level.
		var jEffec1 = new JDictEffective();
		jEffec1.m_nType = jDictItem.m_jEffect1.m_nType;
		jEffec1.m_fValue = Item.CalcItemAbility(jEffec1.m_nType, jItemInfo.m_fValue1, jDictItem.m_byGrade, jItemInfo.m_byUpgLv);

		var jEffec2 = new JDictEffective();
		jEffec2.m_nType = jDictItem.m_jEffect2.m_nType;
		jEffec2.m_fValue = Item.CalcItemAbility(jEffec2.m_nType, jItemInfo.m_fValue2, jDictItem.m_byGrade, jItemInfo.m_byUpgLv);

		return GetEffectDesc(jEffec1) + "\n" + GetEffectDesc(jEffec2);
	}

	public static string GetSkillDesc(string idSkill)
	{
		// The ID must exist, because the other overload reads info.m_strEvtName without checking
		// for null.
		return GetSkillDesc(GetSkillInfo(idSkill));
	}

	public static string GetSkillDesc(JDictSkillInfo info)
	{
		string strDesc = string.Empty;

		// Targeting data lives on the animation event named by the skill, not on the skill record;
		// without the event no description is built.
		ContainerSys.AniEvent evt = ContainerSys.EventContainer.single.GetAniEvents(info.m_strEvtName);
		if (evt == null)
		{
			return "Unknown Skill";
		}

		// Every section ends with "\n", and the final newline is stripped before returning.
		strDesc += "[ffffff]" + "\"" + info.m_strSkillName + "\"" + "\n";
		strDesc += "[aaaaaa]" + Strings.GetSTR("UI0246", "[ffff00]" + info.m_fCoolTime.ToString() + "[-]") + "\n";

		strDesc += "[aaaaaa]" + Strings.GetSTR("UI0157") + " ";
		// The target line takes one color when the event doesn't aim at opponents or uses FeedBack
		// targeting, and a second color otherwise.
		if ( evt.opponent == false || evt.auto_target == Stat.AutoTargeting.FeedBack )
		{
			strDesc += "[ccff99]";
		}
		else
		{
			strDesc += "[ffcc99]";
		}
		// Precedence is FeedBack, then manual targeting, then the auto_target mode. A Center event
		// covering 9 or more target cells reuses the key used for All, and modes not listed add no
		// text.
		if (evt.auto_target == Stat.AutoTargeting.FeedBack)
		{
			strDesc += Strings.GetSTR("UI0160");
		}
		else if (evt.manualTargeting)
		{
			strDesc += Strings.GetSTR("UI0163");
		}
		else if (evt.auto_target == Stat.AutoTargeting.All)
		{
			if (evt.target_filter == Stat.TargetFilter.SameAttr)
			{
				strDesc += Strings.GetSTR("UI0167");
			}
			else
			{
				strDesc += Strings.GetSTR("UI0161");
			}
		}
		else if (evt.auto_target == Stat.AutoTargeting.HighAtker)
		{
			strDesc += Strings.GetSTR("UI0166");
		}
		else if (evt.auto_target == Stat.AutoTargeting.LowHP)
		{
			strDesc += Strings.GetSTR("UI0165");
		}
		else if (evt.auto_target == Stat.AutoTargeting.Nearest)
		{
			strDesc += Strings.GetSTR("UI0162");
		}
		else if (evt.auto_target == Stat.AutoTargeting.Center)
		{
			if (evt.listTarget.Count >= 9)
			{
				strDesc += Strings.GetSTR("UI0161");
			}
			else
			{
				strDesc += Strings.GetSTR("UI0164");
			}
		}
		// FeedBack targeting skips the side suffix that every other mode appends.
		if (evt.auto_target != Stat.AutoTargeting.FeedBack)
		{
			strDesc += " " + Strings.GetSTR(evt.opponent ? "UI0158" : "UI0159");
		}
		strDesc += "\n";

		// Power is shown as a truncated percentage: 1.25 gives 125 and 0.999 gives 99.
		if (info.m_fAtkPower > 0)
		{
			int[] arrayValide;
			// GetSkillRange reports whether more than one grid cell is hit; only then is the area
			// prefix added, and perUnit picks between its two keys.
			bool isMultiple = GetSkillRange(info, out arrayValide);
			if (isMultiple)
			{
				if (evt.auto_target != Stat.AutoTargeting.Center && evt.auto_target != Stat.AutoTargeting.All) strDesc += Strings.GetSTR("UI0717") ;
				if (evt.perUnit)
				{
					strDesc += "[ffff00]" + Strings.GetSTR("UI0179") + " ";
				}
				else
				{
					strDesc += "[ffff00]" + Strings.GetSTR("UI0178") + " ";
				}
			}
			strDesc += "[aaaaaa]" + Strings.GetSTR("UI0152", "[ffff00]" + ((int)(info.m_fAtkPower * 100)).ToString() + "[-]") + "\n";
		}
		// firstEffect makes the effect color tag appear once, before whichever buff block comes
		// first.
		bool firstEffect = true;
		if (evt.idBuffTarget.Length > 0)
		{
			string idBuff = evt.idBuffTarget;
			// "use_dict" means the event defers to the buff ID stored on the skill record.
			if (idBuff == "use_dict")
			{
				idBuff = info.m_strBuffID;
			}
			JDict.JDictBuffEffectInfo buffinfo = GetEffectInfo(idBuff);
			if (buffinfo != null && buffinfo.listEffectiveness.Count > 0)
			{
				// Shown duration is the base length plus every type-14 effect value: 5 plus 2.5
				// gives 7.5, displayed as 7 after the int cast.
				float fTime = buffinfo.m_fTimeLength;
				foreach (var item in buffinfo.listEffectiveness)
				{
					if (item.m_nType == 14)
					{
						fTime += (float)item.m_fValue;
					}
				}
				if (firstEffect)
				{
					strDesc += "[99ccff]";
					firstEffect = false;
				}
				strDesc += Strings.GetSTR("UI0149", ((int)fTime).ToString()) + " " + Strings.GetSTR("UI0151") + "\n";
				foreach (var jItem in buffinfo.listEffectiveness)
				{
					strDesc += " -" + GetEffectDesc(jItem) + "\n";
				}
			}
		}
		if (evt.idBuffMe.Length > 0)
		{
			// The self-buff block reads its ID straight from the event, with no "use_dict"
			// substitution.
			JDict.JDictBuffEffectInfo buffinfo2 = GetEffectInfo(evt.idBuffMe);
			if (buffinfo2 != null && buffinfo2.listEffectiveness.Count > 0)
			{
				if (firstEffect)
				{
					strDesc += "[99ccff]";
					firstEffect = false;
				}
				// The same type-9 marker checked in GetEffectDesc suppresses the duration text for
				// this block.
				if (buffinfo2.listEffectiveness.Count > 0 && buffinfo2.listEffectiveness[0].m_nType == 9 && (float)buffinfo2.listEffectiveness[0].m_fValue < -10000.0f)
				{
					// 고정돌격
				}
				else
				{
					strDesc += Strings.GetSTR("UI0149", ((int)(float)buffinfo2.m_fTimeLength).ToString() ) + " ";
				}
				// More than one target cell selects a different key than a single target does.
				strDesc += Strings.GetSTR(evt.listTarget.Count > 1 ? "UI0151" : "UI0150") + "\n";
				foreach (var jItem in buffinfo2.listEffectiveness)
				{
					strDesc += " -" + GetEffectDesc(jItem) + "\n";
				}
			}
		}
		// The target section always appends "\n", so the string is never empty here and removing
		// the last character is in range.
		strDesc = strDesc.Remove(strDesc.Length - 1);
		return strDesc;
	}

	/// <summary>
	/// The current chapter comes from Info.m_sCurSelectedDunID. Moving steps through chapters 1 to
	/// 3 and wraps: left from chapter 1 gives chapter 3, right from chapter 3 gives chapter 1.
	/// </summary>
	public static bool GetNextChapter(short sDunID, bool bMoveLeft, out JDictDunChapterInfo nextChapter)
	{
		nextChapter = null;
		JDictDunChapterInfo curChapter = new JDictDunChapterInfo();
		if (Dungeon.GetChapterInfo(Info.m_sCurSelectedDunID, out curChapter) == false)
		{
			return false;
		}

		EDunChapter nextChapterType = EDunChapter.eDUN_CHAP1;
		if (bMoveLeft)	// <--
		{
			if (curChapter.m_jDictChapterBase.m_eChapter == EDunChapter.eDUN_CHAP1)
			{
				nextChapterType = EDunChapter.eDUN_CHAP3;
			}
			else
			{
				// The ±1 steps assume the chapter enum values between CHAP1 and CHAP3 are
				// consecutive.
				nextChapterType = curChapter.m_jDictChapterBase.m_eChapter - 1;
			}
		}
		else
		{
			if (curChapter.m_jDictChapterBase.m_eChapter == EDunChapter.eDUN_CHAP3)
			{
				nextChapterType = EDunChapter.eDUN_CHAP1;
			}
			else
			{
				nextChapterType = curChapter.m_jDictChapterBase.m_eChapter + 1;
			}
		}

		// Returns false and leaves nextChapter null or default when the target chapter has no
		// entry.
		return Dungeon.m_dictDunChapterInfo.TryGetValue(nextChapterType, out nextChapter);
	}

	/// <summary>
	/// Instance method, so callers need a JData object even though the dungeon data is static.
	/// </summary>
	public JDict.JDictDungeonInfo GetDungeonInfo(short id)
	{
		JDictDungeonInfo temp;
		Dungeon.m_dicDungeon.TryGetValue(id, out temp);

		return temp;
	}

	/// <summary>
	/// Returns null when either the dungeon or its difficulty entry is missing.
	/// </summary>
	public JDict.JDictDunLvInfo GetDunLvInfo(short idDungeon, EDunLv lv)
	{
		var dungeon = GetDungeonInfo(idDungeon);
		if (dungeon == null)
		{
			return null;
		}

		JDict.JDictDunLvInfo info;
		dungeon.m_dictDunLvInfo.TryGetValue(lv, out info);

		return info;
	}

	public static string GetDiffStr(EDunLv eDiff)
	{
		switch (eDiff)
		{
			case EDunLv.eDUN_EASY:			return Strings.GetSTR("UI0125");
			case EDunLv.eDUN_NORMAL:		return Strings.GetSTR("UI0126");
			case EDunLv.eDUN_DIFFICULT:		return Strings.GetSTR("UI0127");
			case EDunLv.eDUN_VERYDIFFICULT:	return Strings.GetSTR("UI0128");
			// Any difficulty outside the four listed shows a dash.
			default:						return "-";
		}
	}

	/// <summary>
	/// Marks cells of a 3x3 grid flattened as col*3+row and returns true when more than one cell is
	/// marked. A missing event, any target filter, or a non-Center event with fewer than two
	/// targets returns false with an empty grid.
	/// </summary>
	public static bool GetSkillRange(JDict.JDictSkillInfo info, out int[] valide)
	{
		valide = new int[9];
		for (int i = 0; i < 9; i++) { valide[i] = 0; }

		ContainerSys.AniEvent evt = ContainerSys.EventContainer.single.GetAniEvents(info.m_strEvtName);
		if (evt == null)
		{
			return false;
		}
		if ( evt.target_filter != Stat.TargetFilter.None )
		{
			return false;
		}
		bool hasCenter = false;
		if ( evt.auto_target != Stat.AutoTargeting.Center )
		{
			if ( evt.listTarget.Count < 2 )
			{
				return false;
			}
			// hasCenter is only set for non-Center events that passed the two-target check; it
			// later gives the origin offset an extra mark.
			hasCenter = true;
		}
		// All marks every cell without reading the target offsets.
		if (evt.auto_target == Stat.AutoTargeting.All)
		{
			for (int i = 0; i < 9; i++) { valide[i] = 1; }
			return true;
		}
		// Only a Center event can reach this with a single target, because other modes have
		// already returned.
		if (evt.listTarget.Count == 1)
		{
			return false;
		}
		int moveCol = 0;
		int moveRow = 1;
		// Rows always shift by one, mapping offsets -1..1 to 0..2. Except for Nearest, columns
		// shift so the smallest column lands at 0. With an opponent and offsets 0, 1, 2, the
		// mirrored columns are 0, -1, -2, moveCol rises from 1 to 2, and the columns map to 2, 1,
		// 0.
		if (evt.auto_target != Stat.AutoTargeting.Nearest)
		{
			moveCol = 1;
			foreach (var array in evt.listTarget)
			{
				int scol = (evt.opponent ? -array[0] : array[0]);
				int ncol = scol + moveCol;
				if (ncol < 0)
				{
					moveCol = moveCol - ncol;
				}
			}
		}
		// Skill IDs under 1000 drop targets scaled above 1.0. Other skills use the 999 threshold,
		// and targets with no scale entry read as 0 and are kept.
		float FOCHowAttackAll = 999.0f;
		if (info.m_iSkillID < 1000)
		{
			FOCHowAttackAll = 1.0f;
		}
		int i_index = -1;
		foreach (var array in evt.listTarget)
		{
			i_index++;
			if (evt.listTargetNotUsed.Contains(i_index))
			{
				continue;
			}

			float targetScale = 0.0f;
			evt.dicTargetByScale.TryGetValue(i_index, out targetScale);
			if (FOCHowAttackAll < targetScale)
			{
				continue;
			}

			int col = (evt.opponent ? -array[0] : array[0]);
			int row = array[1];
			col += moveCol;
			row += moveRow;
			// Offsets that still fall outside the grid after shifting are ignored rather than
			// clamped.
			if (col < 0 || col > 2)
			{
				continue;
			}
			if (row < 0 || row > 2)
			{
				continue;
			}
			valide[col * 3 + row] = 1;
			// The origin cell can hold 2, but the count below treats every value of 1 or more the
			// same.
			if ( hasCenter && (array[0] == 0 && array[1] == 0) )
			{
				valide[col * 3 + row] += 1;
			}
		}
		int count = 0;
		foreach (var item in valide)
		{
			if (item < 1)
			{
				continue;
			}
			++count;
		}
		return count > 1;
	}

	public static JDict.JDictMonsterInfo GetMonster(short id)
	{
		JDictMonsterInfo temp;
		Monster.m_dictMonInfo.TryGetValue(id, out temp);

		return temp;
	}

	/// <summary>
	/// Index 0 of the lookup pair is the sprite name, and index 1 is a string-table key.
	/// </summary>
	public static string GetMoneyTypeSpriteName(JClass.EMoneyType eType)
	{
		return GetMoneyTypeInfo(eType, 0);
	}

	public static string GetMoneyTypeText(JClass.EMoneyType eType)
	{
		return Strings.GetSTR(GetMoneyTypeInfo(eType, 1));
	}

	public static string GetPVPGradeTextureName(short sPoint)
	{
		return GetPVPGradeTextureName(JData.PVP.GetPVPGrade(sPoint));
	}

	public static string GetPVPGradeTextureName(byte byGrade)
	{
		// A byte can't be negative, so only grade 0 reaches this branch and shares the grade-1
		// icon.
		if (byGrade <= 0)
		{
			return "Icon_PVPGrade1";
		}

		return "Icon_PVPGrade" + byGrade.ToString();
	}

	private static string GetMoneyTypeInfo(JClass.EMoneyType eType, int nIdx)
	{
		// Types not listed leave both slots null, so the sprite name or string key comes back
		// null; nIdx must be 0 or 1.
		string[] name = new string[2];
		switch (eType)
		{
			case JClass.EMoneyType.eGold:
				name[0] = "goldcoin";
				name[1] = "UI0355";	// 금화
			break;
			case JClass.EMoneyType.eCubic:
				name[0] = "juwel";
				name[1] = "UI0356";	// 공주석
			break;
			case JClass.EMoneyType.eAdvCompass:
				name[0] = "goldkey";
				name[1] = "UI0357";	// 모험열쇠
			break;
			case JClass.EMoneyType.eBossCompass:
				name[0] = "goldkey";
				name[1] = "UI0358";	// 토벌열쇠
			break;
			case JClass.EMoneyType.eDimCompass:
				name[0] = "goldkey";
				name[1] = "UI0359";	// 차원열쇠
			break;
			case JClass.EMoneyType.eUnitCoupon:
			// All numbered unit-coupon variants share the base coupon's sprite and text, and the
			// item-coupon variants below follow the same pattern.
			case JClass.EMoneyType.eUnitCounpon_1:
			case JClass.EMoneyType.eUnitCounpon_2:
			case JClass.EMoneyType.eUnitCounpon_3:
			case JClass.EMoneyType.eUnitCounpon_4:
			case JClass.EMoneyType.eUnitCounpon_5:
			case JClass.EMoneyType.eUnitCounpon_6:
			case JClass.EMoneyType.eUnitCounpon_1_3:
			case JClass.EMoneyType.eUnitCounpon_2_4:
			case JClass.EMoneyType.eUnitCounpon_2_5:
			case JClass.EMoneyType.eUnitCounpon_4_6:
				name[0] = "BtnIconParty";
				name[1] = "UI0360";		// 무혼권
			break;
			case JClass.EMoneyType.eItemCoupon:
			case JClass.EMoneyType.eItemCounpon_1:
			case JClass.EMoneyType.eItemCounpon_2:
			case JClass.EMoneyType.eItemCounpon_3:
			case JClass.EMoneyType.eItemCounpon_4:
			case JClass.EMoneyType.eItemCounpon_5:
			case JClass.EMoneyType.eItemCounpon_6:
			case JClass.EMoneyType.eItemCounpon_1_3:
			case JClass.EMoneyType.eItemCounpon_2_4:
			case JClass.EMoneyType.eItemCounpon_2_5:
			case JClass.EMoneyType.eItemCounpon_4_6:
				name[0] = "BtnIconItem";
				name[1] = "UI0361";		// 묘비석
			break;
			case JClass.EMoneyType.eFriendPoint:	// 우정 포인트
				name[0] = "FriendPoint";
				name[1] = "UI0362";
			break;
			case JClass.EMoneyType.eFamePoint:	// 명성 포인트
				name[0] = "FriendPoint";
				name[1] = "UI0365";
			break;
			case JClass.EMoneyType.eRedStone:
				name[0] = "ELM_RED";
				name[1] = "UI0100";	// 적정령
			break;
			case JClass.EMoneyType.eBlueStone:
				name[0] = "ELM_BLUE";
				name[1] = "UI0101";	// 청정령
			break;
			case JClass.EMoneyType.eGreenStone:
				name[0] = "ELM_GRN";
				name[1] = "UI0102";	// 녹정령
			break;
			case JClass.EMoneyType.eWhiteStone:
				name[0] = "ELM_WHT";
				name[1] = "UI0103";	// 백정령
			break;
			case JClass.EMoneyType.eBlackStone:
				name[0] = "ELM_BLK";
				name[1] = "UI0104";	// 흑정령
			break;
			case JClass.EMoneyType.eRandomBox:
				name[0] = "plus";
				name[1] = "UI0363";	// 뽑기권
			break;
			case JClass.EMoneyType.eCash:
				name[0] = "cash";
				name[1] = "UI0364";	// 캐시
			break;
		}

		return name[nIdx];
	}

	/// <summary>
	/// True for both base coupons and every numbered or ranged variant of each family; every other
	/// money type gives false.
	/// </summary>
	public static bool CheckMoneyTypeCoupon(JClass.EMoneyType eType)
	{
		bool isResult = false;
		switch (eType)
		{
			case JClass.EMoneyType.eUnitCoupon:
			case JClass.EMoneyType.eItemCoupon:
			case JClass.EMoneyType.eUnitCounpon_1:
			case JClass.EMoneyType.eUnitCounpon_2:
			case JClass.EMoneyType.eUnitCounpon_3:
			case JClass.EMoneyType.eUnitCounpon_4:
			case JClass.EMoneyType.eUnitCounpon_5:
			case JClass.EMoneyType.eUnitCounpon_6:
			case JClass.EMoneyType.eUnitCounpon_1_3:
			case JClass.EMoneyType.eUnitCounpon_2_4:
			case JClass.EMoneyType.eUnitCounpon_2_5:
			case JClass.EMoneyType.eUnitCounpon_4_6:
			case JClass.EMoneyType.eItemCounpon_1:
			case JClass.EMoneyType.eItemCounpon_2:
			case JClass.EMoneyType.eItemCounpon_3:
			case JClass.EMoneyType.eItemCounpon_4:
			case JClass.EMoneyType.eItemCounpon_5:
			case JClass.EMoneyType.eItemCounpon_6:
			case JClass.EMoneyType.eItemCounpon_1_3:
			case JClass.EMoneyType.eItemCounpon_2_4:
			case JClass.EMoneyType.eItemCounpon_2_5:
			case JClass.EMoneyType.eItemCounpon_4_6:
				isResult = true;
				break;
		}

		return isResult;
	}

	// 랜덤 팁
	public static JDict.JDictTipInfo GetRandomTip()
	{
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to the
		// group count minus 1. It is checked against m_groupID because the index is drawn from the
		// dictionary size but used on the array.
		int nRandCnt = UnityEngine.Random.Range(0, JData.Tips.m_dicTipGroup.Count);
		if (nRandCnt >= JData.Tips.m_groupID.Length)
		{
			Debug.LogError("random index overrange!");
			return null;
		}

		List<short> listTemp;		
		if (JData.Tips.m_dicTipGroup.TryGetValue(JData.Tips.m_groupID[nRandCnt], out listTemp) == false)
		{
			Debug.LogError("Cannot found tip group! " + JData.Tips.m_groupID[nRandCnt]);
			return null;
		}

		// A tip is then chosen uniformly within the group, so each group is equally likely however
		// many tips it holds.
		short wTipID = listTemp[UnityEngine.Random.Range(0, listTemp.Count)];
		JDictTipInfo jDictTipInfo = new JDictTipInfo();
		if (JData.Tips.m_dicTipList.TryGetValue(wTipID, out jDictTipInfo) == false)
		{
			Debug.LogError("Cannot found TipInfo! " + wTipID);
			return null;
		}

		return jDictTipInfo;
	}

	public static void CheckGoogleAchieve()
	{
		// Runs every configured achievement with nCurVal -1 and no unlock flag. Cases driven by
		// account state are evaluated, the cases that read nCurVal compare -1 against their goals,
		// and guild creation is never unlocked this way.
		foreach (var item in JData.GoogleService.m_dictGSInfo)
		{
			UpdateGoogleAchieve(item.Key, -1, false, item.Value);
		}
	}
	
	public static void UpdateGoogleAchieve(EGoogleAchieve eType)
	{
		UpdateGoogleAchieve(eType, -1, false, null);
	}
	public static void UpdateGoogleAchieve(EGoogleAchieve eType, int nCurVal)
	{
		UpdateGoogleAchieve(eType, nCurVal, false, null);
	}
	public static void UpdateGoogleAchieve(EGoogleAchieve eType, bool bUnlock)
	{
		UpdateGoogleAchieve(eType, -1, bUnlock, null);
	}

	/// <summary>
	/// Returns silently when the Google service isn't valid or the type has no configuration; a
	/// config passed in skips the dictionary lookup.
	/// </summary>
	public static void UpdateGoogleAchieve(EGoogleAchieve eType, int nCurVal, bool bUseUnlock, JDictGoogleAchieveInfo jAchieveInfo)
	{
		if (AndroidGooglePlus.Obj.IsValid() == false)
		{
			return;
		}
		if (jAchieveInfo == null)
		{
			if (JData.GoogleService.m_dictGSInfo.TryGetValue(eType, out jAchieveInfo) == false)
			{
				return;
			}
		}

		var jAccountInfo = Info.jAccountInfo;
		var nGoalVal_1 = jAchieveInfo.m_nGoalVal_1;
		var nGoalVal_2 = jAchieveInfo.m_nGoalVal_2;

		int nCurObtainLv = 0;
		bool isUnlock = false;
		bool isNormal = false;
		// A goal value of -1 marks a goal as unused. Incremental progress is reported only when
		// both goals are set, while unlocks don't depend on this flag.
		if (nGoalVal_1 != -1 && nGoalVal_2 != -1)
		{
			isNormal = true;
		}

		switch (eType)
		{
			// The dungeon clear cases unlock once the account's progress level passes 0, 1, 2 and
			// 3 respectively.
			case EGoogleAchieve.eADV_DUN_EASY_CLEAR:
				if (jAccountInfo.m_byDunProgressLv > 0)
				{
					isUnlock = true;
				}
				break;
			case EGoogleAchieve.eADV_DUN_NORMAL_CLEAR:
				if (jAccountInfo.m_byDunProgressLv > 1)
				{
					isUnlock = true;
				}
				break;
			case EGoogleAchieve.eADV_DUN_HARD_CLEAR:
				if (jAccountInfo.m_byDunProgressLv > 2)
				{
					isUnlock = true;
				}
				break;
			case EGoogleAchieve.eADV_DUN_VERYHARD_CLEAR:
				if (jAccountInfo.m_byDunProgressLv > 3)
				{
					isUnlock = true;
				}
				break;
			case EGoogleAchieve.eHOLD_GOLD:
				{
					// Gold both unlocks and levels. With goals 10 and 50, holding 30 gives level 1
					// and holding 60 gives level 2.
					if (jAccountInfo.m_nGold >= nGoalVal_1)
					{
						nCurObtainLv = 1;

						if (jAccountInfo.m_nGold >= nGoalVal_2)
						{
							nCurObtainLv = 2;
						}

						isUnlock = true;
					}
				}
				break;
			case EGoogleAchieve.eHOLD_UNIT:
				{
					if (jAccountInfo.m_dictUnit.Count >= nGoalVal_1)
					{
						nCurObtainLv = 1;

						if (jAccountInfo.m_dictUnit.Count >= nGoalVal_2)
						{
							nCurObtainLv = 2;
						}
					}
				}
				break;
			case EGoogleAchieve.eHOLD_ITEM:
				{
					if (jAccountInfo.m_dictItem.Count >= nGoalVal_1)
					{
						nCurObtainLv = 1;

						if (jAccountInfo.m_dictItem.Count >= nGoalVal_2)
						{
							nCurObtainLv = 2;
						}
					}
				}
				break;
			case EGoogleAchieve.ePARTY_CREATE:
				{
					int nCnt = 0;
					// Counts only saved parties holding exactly five units.
					foreach (var item in jAccountInfo.m_dictDequeUnit)
					{
						if (item.Value.Count == 5)
						{
							++nCnt;
						}
					}

					if (nCnt >= nGoalVal_1)
					{
						nCurObtainLv = 1;

						if (nCnt >= nGoalVal_2)
						{
							nCurObtainLv = 2;
						}
					}
				}
				break;
			case EGoogleAchieve.eFIND_UNIT:
				{
					if (jAccountInfo.m_dictUnitBook.Count >= nGoalVal_1)
					{
						nCurObtainLv = 1;

						if (jAccountInfo.m_dictUnitBook.Count >= nGoalVal_2)
						{
							nCurObtainLv = 2;
						}
					}
				}
				break;
			case EGoogleAchieve.eFRIEND_COUNT:
			case EGoogleAchieve.eGUILD_USER_COUNT:
			case EGoogleAchieve.eGOAL_ACHIEVE_COUNT:
				{
					// These three cases rely on the caller's count, since nothing on the account
					// is read for them.
					if (nCurVal >= nGoalVal_1)
					{
						nCurObtainLv = 1;

						if (nCurVal >= nGoalVal_2)
						{
							nCurObtainLv = 2;
						}
					}
				}
				break;
			case EGoogleAchieve.eGUILD_CREATE:
				// Guild creation unlocks only when the caller passes true.
				isUnlock = bUseUnlock;
				break;
		}

		if (isUnlock)
		{
			AndroidGooglePlus.Obj.UnlockAchievement(jAchieveInfo.m_strID);
		}

		if (nCurObtainLv > 0 && isNormal)
		{
			// The obtained level, 1 or 2, is passed as the increment amount, so each call adds
			// that amount again.
			AndroidGooglePlus.Obj.IncrementAchievement(jAchieveInfo.m_strID, nCurObtainLv);
		}
	}
}
