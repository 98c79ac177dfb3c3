/*
 * Holds the client's global session state as static members: the loaded account snapshot, the
 * current selections for dungeons, bosses, parties, items and costumes, cached page and popup
 * references, and the server, notice and chat buffers. Query helpers read the account's unit,
 * item, equip and deque dictionaries to decide whether a unit or item can be levelled, upgraded,
 * evolved or overlimited, who leads a party, and whether a unit fits the 3x3 lineup grid.
 * Remaining-time properties turn server-sent seconds into deadlines on the realtime clock. At
 * startup InitScreen sets up the display, then InitCore and InitNotice parse tagged text by
 * passing one source string by reference to Load_Keyword. Most helpers dereference jAccountInfo
 * without a check, so it must be assigned before they run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Info
{
	/// <summary>
	/// Account snapshot that nearly every helper below reads directly. Assign it before any unit,
	/// item, money or party query, or those calls throw NullReferenceException.
	/// </summary>
	public static JClass.JAccountInfo 	jAccountInfo;
	public static byte					byArenaGrade;
	public static short					sArenaPoint;

	public static string				g_strTempMail = "";
	public static string				g_strTempPass = "";
	public static int					curTutoGroup = 99;

	#region MatItem
	public static bool	saved_BattleBoost = false;
	/// <summary>
	/// True only while the remaining fast-battle time is positive. Reading it throws if
	/// jAccountInfo is still null.
	/// </summary>
	public static bool	bBoostEnable{
		get{ return jAccountInfo.m_nFastBattleRemainTime > 0; }
	}
	/// <summary>
	/// Reads through m_jGuildInfo, so both the account and its guild info must be non-null when
	/// this is read.
	/// </summary>
	public static bool	bGuildBuffEnable{
		get{ return jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime > 0; }
	}
	/// <summary>
	/// Returns -1 instead of throwing when no account is loaded. Otherwise it converts the
	/// account's accumulated exp into a level through the settings table.
	/// </summary>
	public static short accountLv
	{
		get{ return (jAccountInfo == null) ? (short)-1 : (short)JData.Settings.GetAccountLv(jAccountInfo.m_nExp); } 
	}
	
	// 강화/진화
	public static List<long> 			m_listMatItemUID = new List<long>();
	public static List<long>			m_listRefreshQueue = new List<long>();
	public static bool					bLvUpState = false;
	public static JDict.EUnitAttr		m_eEvolStoneAttr = JDict.EUnitAttr.eRED;

	public static FrameItemSlot			_selectedItem = null;

	public static long					matItemUID = -1L;
	/// <summary>
	/// Evolution material and result slots use -1 for an empty slot. ItemGetEvolStoneCount tests
	/// both material slots against that value.
	/// </summary>
	public static long					ItemEvolMat1 = -1L;
	public static long					ItemEvolMat2 = -1L;
	public static long					ItemEvolResult = -1L;
	/// <summary>
	/// FIFO queues, so pending item and unit message boxes come out in the order they were
	/// enqueued.
	/// </summary>
	public static Queue<JClass.JItemInfo>	m_qItemShowMsgBox = new Queue<JClass.JItemInfo>();
	public static Queue<JClass.JUnitInfo>	m_qUnitShowMsgBox = new Queue<JClass.JUnitInfo>();
	#endregion

	#region Item Get/Set
	/// <summary>
	/// Returns false when the UID is not in the account's unit dictionary, and the out value is
	/// then the type's default. The other unit helpers treat that false as "cannot", so an unknown
	/// UID never passes a check.
	/// </summary>
	public static bool UnitGetInfo(long nUnitUID, out JClass.JUnitInfo jUnitInfo)
	{	//! 유닛 번호로 모험단이 보유한 유닛의 상세 정보를 얻습니다
		// jUnitInfo : 출력되는 유닛의 정보
		return jAccountInfo.m_dictUnit.TryGetValue(nUnitUID, out jUnitInfo);
	}

	public static bool ItemGetInfo(long nItemUID, out JClass.JItemInfo jItemInfo)
	{	//! 아이템 번호로 모험단이 보유한 아이템의 상세 정보를 얻습니다
		// jItemInfo : 출력되는 아이템의 정보
		return jAccountInfo.m_dictItem.TryGetValue(nItemUID, out jItemInfo);
	}

	/// <summary>
	/// Returns -1 when the unit has no equip record, or when eEquipType is neither weapon nor
	/// accessory. Otherwise it returns the stored slot UID, which can itself be -1 for an empty
	/// slot; UnitRemove tests for that case.
	/// </summary>
	public static long ItemGetEquip(long nUnitUID, JDict.EEquipType eEquipType)
	{
		JClass.JItemEquipUID jItemEquipUID = new JClass.JItemEquipUID();
		if (!jAccountInfo.m_dictItemEquip.TryGetValue(nUnitUID, out jItemEquipUID))
		{ return -1L; }

		switch (eEquipType)
		{
		case JDict.EEquipType.eITEM_WEAPON: return jItemEquipUID.m_nWeaponUID;
		case JDict.EEquipType.eITEM_ACCESSORY: return jItemEquipUID.m_nAccessoryUID;
		}
		return -1;
	}

	/// <summary>
	/// Linear scan of the opponent's item list. The first entry whose equipped unit and slot index
	/// both match is returned. The slot index is compared with the enum's integer value, so the two
	/// numberings must agree. Returns null when nothing matches.
	/// </summary>
	public static JClass.JItemMinInfo ItemGetPVPEnemyEquip(long nUnitUID, JDict.EEquipType eEquipType)
	{
		foreach(JClass.JItemMinInfo itemMinInfo in m_listPVPEnemyItemInfo) {
			if(itemMinInfo.m_nEquipUnitUID != nUnitUID) {
				continue;
			}
			if(itemMinInfo.m_byEquipIdx != (int)eEquipType) {
				continue;
			}
			return itemMinInfo;
		}
		return null;
	}

	/// <summary>
	/// Counts the units in the party chosen by m_byteSelectedParty, and returns 0 when that party
	/// has no entry.
	/// </summary>
	public static int UnitLineupCnt()
	{
		Dictionary<long, JClass.JUnitDequeInfo> dicCurParty = new Dictionary<long, JClass.JUnitDequeInfo>();
		if(jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dicCurParty)) {
			return dicCurParty.Count;
		}
		return 0;
	}

	/// <summary>
	/// Returns the subset of the requested flags that currently apply, as a bitmask. It is 0 when
	/// the unit or its dictionary entry is missing. Example: ask for Levelup|Evolution on a unit at
	/// its grade's max level, with upgrade level 5 and grade 3. Levelup stays clear because the
	/// level is not below the max. Evolution is set because 5 &gt;= nMininumEvolutionUpg (5), the
	/// level has reached the max, and 3 &lt; nMaxGrade (6).
	/// </summary>
	public static int UnitCheckEnable(long nUnitUID, int eCheckFlag)
	{	//! 요청받은 유닛 UID 확인
		// nUnitUID : 체크할 유닛 UID
		// eCheckFlag : 검사형태 (강화,진화,돌파 등)
		int eRes = 0;
		//유닛정보
		JClass.JUnitInfo infoUnit = new JClass.JUnitInfo();
		if (!UnitGetInfo(nUnitUID, out infoUnit)) { return eRes; }
		// 유닛 정보 기반 사전정보
		JDict.JDictUnitInfo infoDUnit = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(infoUnit.m_sUnitID);
		if (infoDUnit == null) { return eRes; }
		// The grade decides the level cap, and the unit's level is derived from its exp with that
		// cap passed in. Both the Levelup and Evolution tests below compare against it.
		byte byMaxLv = DictSys.DictUnity.single.InfoUnit.GetMaxUnitLv(infoDUnit.m_byGrade);
		int nUnitLv = DictSys.DictUnity.single.InfoSettings.GetUnitLv(byMaxLv, infoUnit.m_nUnitExp);
		//강화 가능 여부
		if ((eCheckFlag & EChkFlag.Levelup) != 0 && nUnitLv < byMaxLv) {
			eRes |= EChkFlag.Levelup;
		}
		//각성 가능 여부
		if ((eCheckFlag & EChkFlag.Upgrade) != 0 &&
			DictSys.DictUnity.single.InfoUnit.GetCheckUpgrade(infoUnit.m_byUpgLv, infoUnit.m_byOverLimit)) {
			eRes |= EChkFlag.Upgrade;
		}
		//진화 가능 여부
		if ((eCheckFlag & EChkFlag.Evolution) != 0 &&
			infoUnit.m_byUpgLv >= nMininumEvolutionUpg && nUnitLv >= byMaxLv && infoDUnit.m_byGrade < nMaxGrade) {
			eRes |=EChkFlag.Evolution;
		}
		//돌파 가능 여부
		if ((eCheckFlag & EChkFlag.Overlimit) != 0) {
			JDict.JDictUnitGradeInfo infoGrade = new JDict.JDictUnitGradeInfo();
			if(DictSys.DictUnity.single.InfoUnit.m_dictUnitGrade.TryGetValue(infoDUnit.m_byGrade, out infoGrade))
			{
				if(infoUnit.m_byOverLimit < infoGrade.m_byOverLimitCount) {
					eRes |= EChkFlag.Overlimit; 
				}
			}
		}

		return eRes;
	}
	//+Evolution, 최종 바꿈이와 유닛 간 체크가 필요
	public static bool CheckEvolution(long nUnitUID)
	{
		if((UnitCheckEnable(nUnitUID, EChkFlag.Evolution) & EChkFlag.Evolution) == 0) { return false; }
		JClass.JUnitInfo infoUnit = new JClass.JUnitInfo();
		if(!UnitGetInfo(nUnitUID, out infoUnit)) { return false; }
		if(infoUnit.m_byUpgLv < nMininumEvolutionUpg) { return false; }
		byte byUnitMaxLv = JData.Unit.GetMaxUnitLv(JData.Unit.GetUnitGrade(infoUnit.m_sUnitID));
		byte byUnitLv = (byte)JData.UnitGetLevel(nUnitUID);
		if(byUnitLv < byUnitMaxLv) { return false; }
		return true;
	}

	/// <summary>
	/// Mirrors UnitCheckEnable for items, but it has no Levelup branch, so a Levelup bit in
	/// eCheckFlag never comes back. Evolution here needs only the upgrade threshold and a grade
	/// below nMaxGrade; no level is checked. The upgrade test calls the unit table's
	/// GetCheckUpgrade with the item's upgrade and overlimit values.
	/// </summary>
	public static int ItemCheckEnable(long nItemUID, int eCheckFlag)
	{	//! 요청받은 아이템 UID 확인
		// nItemUID : 체크할 아이템 UID
		// eCheckFlag : 검사형태 (강화,진화,돌파 등)
		int eRes = 0;
		//아이템정보
		JClass.JItemInfo infoItem = new JClass.JItemInfo();
		if(!ItemGetInfo(nItemUID, out infoItem)) { return eRes; }
		// 아이템 정보 기반 사전정보
		JDict.JDictItemInfo infoDItem = JData.Item.GetItemInfo(infoItem.m_sItemID);
		if(infoDItem == null) { return eRes; }
		//강화 가능 여부
		if((eCheckFlag & EChkFlag.Upgrade) != 0 &&
			JData.Unit.GetCheckUpgrade(infoItem.m_byUpgLv, infoItem.m_byOverLimit)) {
			eRes |= EChkFlag.Upgrade;
		}
		//진화 가능 여부
		if((eCheckFlag & EChkFlag.Evolution) != 0 &&
			infoItem.m_byUpgLv >= nMininumEvolutionUpg && infoDItem.m_byGrade < nMaxGrade) {
			eRes |= EChkFlag.Evolution;
		}
		//돌파 가능 여부
		if((eCheckFlag & EChkFlag.Overlimit) != 0) {
			JDict.JDictItemGradeInfo infoGrade = new JDict.JDictItemGradeInfo();
			if(JData.Item.m_dicItemGradeInfo.TryGetValue(infoDItem.m_byGrade, out infoGrade)) {
				if(infoItem.m_byOverLimit < infoGrade.m_byOverLimitCount) { eRes |= EChkFlag.Overlimit; }
			}
		}
		return eRes;
	}
	//-Evolution, 최종 바꿈이와 유닛 간 체크가 필요
	public static bool ItemCheckEvolution(long nItemUID)
	{
		JClass.JItemInfo jItemInfo = new JClass.JItemInfo();
		if(!ItemGetInfo(nItemUID, out jItemInfo)) { return false; }
		if(jItemInfo.m_byUpgLv < nMininumEvolutionUpg) { return false; }
		return true;
	}

	/// <summary>
	/// Returns false if either UID is not owned. Because || short-circuits, the second lookup is
	/// skipped when the first one fails.
	/// </summary>
	public static bool IsSameAttribute(long nUnitUID1, long nUnitUID2)
	{	//! 요청받은 유닛 UID가 서로 같은 속성인지 확인
		// nUnitUID1 : 확인 대상 유닛의 UID 1
		// nUnitUID2 : 확인 대상 유닛의 UID 2
		JClass.JUnitInfo jUnitInfo1 = new JClass.JUnitInfo();
		JClass.JUnitInfo jUnitInfo2 = new JClass.JUnitInfo();
		if (!UnitGetInfo(nUnitUID1, out jUnitInfo1) || !UnitGetInfo(nUnitUID2, out jUnitInfo2)) { return false; }
		return DictSys.DictUnity.single.InfoUnit.IsSameAttribute(jUnitInfo1.m_sUnitID, jUnitInfo2.m_sUnitID);
	}

	public static bool IsSameGrade(long nUnitUID1, long nUnitUID2)
	{	//! 요청받은 유닛 UID가 서로 같은 등급인지 확인
		// nUnitUID1 : 확인 대상 유닛의 UID 1
		// nUnitUID2 : 확인 대상 유닛의 UID 2
		JClass.JUnitInfo jUnitInfo1 = new JClass.JUnitInfo();
		JClass.JUnitInfo jUnitInfo2 = new JClass.JUnitInfo();
		if(!UnitGetInfo(nUnitUID1, out jUnitInfo1) || !UnitGetInfo(nUnitUID2, out jUnitInfo2)) { return false; }
		return DictSys.DictUnity.single.InfoUnit.IsSameGrade(jUnitInfo1.m_sUnitID, jUnitInfo2.m_sUnitID);
	}

	/// <summary>
	/// Compares grades through the item table. It returns false when either item is not in the
	/// account.
	/// </summary>
	public static bool ItemIsSameGrade(long nItemUID1, long nItemUID2)
	{
		JClass.JItemInfo jItemInfo1 = new JClass.JItemInfo();
		JClass.JItemInfo jItemInfo2 = new JClass.JItemInfo();
		if(!ItemGetInfo(nItemUID1, out jItemInfo1) || !ItemGetInfo(nItemUID2, out jItemInfo2)) { return false; }
		return JData.Item.IsSameGrade(jItemInfo1.m_sItemID, jItemInfo2.m_sItemID);
	}

	/// <summary>
	/// Compares the dictionary m_eType of two owned items. It returns false if either item or
	/// either dictionary entry is missing.
	/// </summary>
	public static bool ItemIsSameEquipType(long nItemUID1, long nItemUID2)
	{
		JClass.JItemInfo jItemInfo1 = new JClass.JItemInfo();
		JClass.JItemInfo jItemInfo2 = new JClass.JItemInfo();
		if (!ItemGetInfo(nItemUID1, out jItemInfo1) || !ItemGetInfo(nItemUID2, out jItemInfo2)) { return false; }

		JDict.JDictItemInfo jItemDict1 = JData.Item.GetItemInfo(jItemInfo1.m_sItemID);
		JDict.JDictItemInfo jItemDict2 = JData.Item.GetItemInfo(jItemInfo2.m_sItemID);
		if (jItemDict1 == null || jItemDict2 == null)
		{ return false; }
		return (jItemDict1.m_eType == jItemDict2.m_eType);
	}

	/// <summary>
	/// Same test as the two-item overload, but against a fixed equip type.
	/// </summary>
	public static bool ItemIsSameEquipType(long nItemUID, JDict.EEquipType eType)
	{
		JClass.JItemInfo jItemInfo = new JClass.JItemInfo();
		if (!ItemGetInfo(nItemUID, out jItemInfo)) { return false; }

		JDict.JDictItemInfo jItemDict = JData.Item.GetItemInfo(jItemInfo.m_sItemID);
		if (jItemDict == null) { return false; }
		return (jItemDict.m_eType == eType);
	}

	/// <summary>
	/// Upsert: it overwrites the stored count for the attribute rather than adding to it.
	/// </summary>
	public static void SetStone(JDict.EUnitAttr eAttr, short sVal)
	{
		if(jAccountInfo.m_dictEvlStone.ContainsKey(eAttr)) {
			jAccountInfo.m_dictEvlStone[eAttr] = sVal;
		}
		else {
			jAccountInfo.m_dictEvlStone.Add(eAttr, sVal);
		}
	}

	/// <summary>
	/// An absent attribute yields 0, because TryGetValue sets the out value to the default. Both
	/// return paths hand back the same sOut.
	/// </summary>
	public static short GetStoneCnt(JDict.EUnitAttr eAttr)
	{
		short sOut = 0;
		if(!jAccountInfo.m_dictEvlStone.TryGetValue(eAttr, out sOut)) {
			return sOut;
		}
		return sOut;
	}

	/// <summary>
	/// Gold, cubic, compasses and friend points are read from account fields, with the short fields
	/// widened to int. The five stone types go through GetStoneCnt. Fame point and any unlisted
	/// type return 0.
	/// </summary>
	public static int GetMoney(JClass.EMoneyType eMoneyType)
	{
		switch(eMoneyType) {
		case JClass.EMoneyType.eGold:
			return jAccountInfo.m_nGold;
		case JClass.EMoneyType.eCubic:
			return jAccountInfo.m_nCubic;
		case JClass.EMoneyType.eAdvCompass:
			return (int)jAccountInfo.m_sAdvCompass;
		case JClass.EMoneyType.eBossCompass:
			return (int)jAccountInfo.m_sBossCompass;
		case JClass.EMoneyType.eDimCompass:
			return (int)jAccountInfo.m_sDIMCompass;
		case JClass.EMoneyType.eFriendPoint:
			return jAccountInfo.m_sFriendPoint;
		case JClass.EMoneyType.eFamePoint:
			return 0;
		case JClass.EMoneyType.eRedStone:
			return (int)GetStoneCnt(JDict.EUnitAttr.eRED);
		case JClass.EMoneyType.eBlueStone:
			return (int)GetStoneCnt(JDict.EUnitAttr.eBLUE);
		case JClass.EMoneyType.eGreenStone:
			return (int)GetStoneCnt(JDict.EUnitAttr.eGREEN);
		case JClass.EMoneyType.eWhiteStone:
			return (int)GetStoneCnt(JDict.EUnitAttr.eWHITE);
		case JClass.EMoneyType.eBlackStone:
			return (int)GetStoneCnt(JDict.EUnitAttr.eBLACK);
		}
		return 0;
	}

	/// <summary>
	/// Gold, cubic, compasses and friend points are passed to the GUIMgr refresh calls with the new
	/// value. Stones are written straight into the account's stone dictionary. Every case except
	/// gold and cubic casts to short, so values outside the short range wrap; for example, 40000
	/// becomes -25536.
	/// </summary>
	public static void SetMoney(JClass.EMoneyType eMoneyType, int nValue)
	{
		switch(eMoneyType) {
		case JClass.EMoneyType.eGold:
			GUIMgr.single.RefreshGold(nValue); break;
		case JClass.EMoneyType.eCubic:
			GUIMgr.single.RefreshCubic(nValue); break;
		case JClass.EMoneyType.eAdvCompass:
			GUIMgr.single.RefreshKeyAdv((short)nValue); break;
		case JClass.EMoneyType.eBossCompass:
			GUIMgr.single.RefreshKeyBoss((short)nValue); break;
		case JClass.EMoneyType.eDimCompass:
			GUIMgr.single.RefreshKeyDim((short)nValue); break;
		case JClass.EMoneyType.eFriendPoint:
			GUIMgr.single.RefreshFriendPoint((short)nValue); break;
		case JClass.EMoneyType.eFamePoint:
			break;
		case JClass.EMoneyType.eRedStone:
			SetStone(JDict.EUnitAttr.eRED, (short)nValue); break; 
		case JClass.EMoneyType.eBlueStone:
			SetStone(JDict.EUnitAttr.eBLUE, (short)nValue); break; 
		case JClass.EMoneyType.eGreenStone:
			SetStone(JDict.EUnitAttr.eGREEN, (short)nValue); break; 
		case JClass.EMoneyType.eWhiteStone:
			SetStone(JDict.EUnitAttr.eWHITE, (short)nValue); break; 
		case JClass.EMoneyType.eBlackStone:
			SetStone(JDict.EUnitAttr.eBLACK, (short)nValue); break; 
		}
	}

	/// <summary>
	/// The stone cost comes from the grade of one material item. Mat1 is preferred when it is set;
	/// otherwise Mat2 is used. Example: Mat1 = -1 and Mat2 = 42, so item 42's grade decides the
	/// count. The result is 0 when both slots are empty or a lookup fails.
	/// </summary>
	public static int ItemGetEvolStoneCount()
	{
		if(ItemEvolMat1 == -1L && ItemEvolMat2 == -1L) { return 0; }
		long nItemUID = -1L;
		if(ItemEvolMat1 != -1L) { nItemUID = ItemEvolMat1; }
		else { nItemUID = ItemEvolMat2; }
		JClass.JItemInfo jItemInfo = new JClass.JItemInfo();
		if(!ItemGetInfo(nItemUID, out jItemInfo)) { return 0; }
		JDict.JDictItemInfo jItemDict = JData.Item.GetItemInfo(jItemInfo.m_sItemID);
		if(jItemDict == null) { return 0; }
		return JData.Item.GetUseStoneCountByItemGrade(jItemDict.m_byGrade);
	}

	/// <summary>
	/// Tries byte indices from 0 to Count-1 only. A leader is found only in parties whose keys fall
	/// inside that range.
	/// </summary>
	public static bool	IsLeaderAnyParty(long nUnitUID)
	{
		for(byte i = 0; i < jAccountInfo.m_dictDequeUnit.Count; ++i) {
			if(IsLeader(nUnitUID, i)) { return true; }
		}
		return false;
	}
	
	/// <summary>
	/// Returns false when the party or the unit is not found. Otherwise it returns the unit's
	/// stored leader flag.
	/// </summary>
	public static bool 	IsLeader(long nUnitUID, byte byPartyIdx)
	{	//! 유닛이 대표유닛인지 확인
		Dictionary<long, JClass.JUnitDequeInfo>	dicUnit = new Dictionary<long, JClass.JUnitDequeInfo>();
		if(!jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dicUnit)) { return false; }
		JClass.JUnitDequeInfo jUnitDeq = new JClass.JUnitDequeInfo();
		if(!dicUnit.TryGetValue(nUnitUID, out jUnitDeq)) { return false; }
		return jUnitDeq.m_bLeader;
	}

	/// <summary>
	/// The tutorial check runs before the -1 guard, so it fires even for an invalid request. The
	/// loop sets the target's flag and remembers any other flagged entry. The previous leader's
	/// flag is cleared only after the target was actually switched. If the target is not in the
	/// party, nothing changes. Writing through kvp.Value works because JUnitDequeInfo is a
	/// reference type.
	/// </summary>
	public static void	SetLeader(byte byPartyIdx, long nUnitUID)
	{	//! 대표유닛 지정
		// byPartyIdx : 대상 덱의 인덱스
		// nUnitUID : 대상 유닛의 UID
		SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eLeaderChange);
		if(nUnitUID == -1L) { return; }	//잘못된 요청

		bool bChanged = false;

		JClass.JUnitDequeInfo	jLeaderUnit = new JClass.JUnitDequeInfo();
		Dictionary<long, JClass.JUnitDequeInfo> dicCurParty = new Dictionary<long, JClass.JUnitDequeInfo>();
		if(jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dicCurParty)) {
			foreach(System.Collections.Generic.KeyValuePair<long, JClass.JUnitDequeInfo> kvp in dicCurParty) {
				if(kvp.Key == nUnitUID) {
					// Leaving here keeps the party unchanged, because no flag has been modified
					// yet.
					if(kvp.Value.m_bLeader) { return; }	//자기가 이미 리더
					kvp.Value.m_bLeader = true;
					bChanged = true;
				} else if(kvp.Value.m_bLeader) {
					// Covers a flagged entry whose stored unit UID equals the target even though
					// its key differs. The party is then treated as already led by that unit.
					if(kvp.Value.m_nUnitUID == nUnitUID) { return; }	//자기가 이미 리더
					jLeaderUnit = kvp.Value;
				}
			}
		}
		// When the party had no earlier leader, jLeaderUnit is still the freshly allocated object,
		// so clearing its flag touches nothing in the party.
		if(bChanged) { jLeaderUnit.m_bLeader = false; }
	}

	/// <summary>
	/// Returns the key of the first flagged entry in dictionary enumeration order. It returns -1
	/// when the party is missing or has no leader.
	/// </summary>
	public static long	GetLeaderUID(byte byPartyIdx)
	{
		Dictionary<long, JClass.JUnitDequeInfo> dicUnit = new Dictionary<long, JClass.JUnitDequeInfo>();
		if(jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dicUnit)) {
			foreach(System.Collections.Generic.KeyValuePair<long, JClass.JUnitDequeInfo> kvp in dicUnit) {
				if(kvp.Value.m_bLeader) {
					return kvp.Key;
				}
			}
		}
		return -1L;
	}
	
	/// <summary>
	/// The dungeon must exist and its appearance difficulty must not exceed the requested one,
	/// using the enum order. Only then is the account's saved progress (level and dungeon ID)
	/// compared. Both failure cases log the same error.
	/// </summary>
	public static bool CheckDungeonProgess(short sCurDunID, JDict.EDunLv eDunDiff)
	{	//! 던전 진행 트리 확인
		JDict.JDictDungeonInfo jDunDict = new JDict.JDictDungeonInfo();
		if(JData.Dungeon.GetDungeon(sCurDunID, out jDunDict) && jDunDict.m_eAppearDunDiff <= eDunDiff) {
			return JData.Dungeon.CheckDuneonProgress(eDunDiff, sCurDunID, (JDict.EDunLv)jAccountInfo.m_byDunProgressLv, jAccountInfo.m_sDunProgressID);
		}
		Debug.LogError("Cannot found dungeoninfo " + sCurDunID);
		return false;
	}

	/// <summary>
	/// Party 0 uses its own string key. Any other party appends a space and its number, so party 2
	/// gives the UI0030 text followed by " 2".
	/// </summary>
	public static string GetCurPartyStr()
	{
		if(m_byteSelectedParty == 0) { return Strings.GetSTR("UI0039"); }
		return Strings.GetSTR("UI0030") + " " + m_byteSelectedParty;
	}

	/// <summary>
	/// Removes the unit, then clears m_nEquipUnitUID on its weapon and accessory so IsEquipItem
	/// reports them as unequipped. Finally it drops the unit's equip record. Slots holding -1 are
	/// skipped.
	/// </summary>
	public static void UnitRemove(long nDelUnitUID)
	{
		jAccountInfo.m_dictUnit.Remove(nDelUnitUID);
		JClass.JItemEquipUID jItemEquipUID = new JClass.JItemEquipUID();
		if(jAccountInfo.m_dictItemEquip.TryGetValue(nDelUnitUID, out jItemEquipUID)) {
			JClass.JItemInfo jItemInfo = new JClass.JItemInfo();
			if(jItemEquipUID.m_nWeaponUID != -1L && jAccountInfo.m_dictItem.TryGetValue(jItemEquipUID.m_nWeaponUID, out jItemInfo)) {
				jItemInfo.m_nEquipUnitUID = -1L;
			}
			if(jItemEquipUID.m_nAccessoryUID != -1L && jAccountInfo.m_dictItem.TryGetValue(jItemEquipUID.m_nAccessoryUID, out jItemInfo)) {
				jItemInfo.m_nEquipUnitUID = -1L;
			}
			jAccountInfo.m_dictItemEquip.Remove(nDelUnitUID);
		}
	}

	/// <summary>
	/// Looks in three places in priority order: preview, then other players' costumes, then the
	/// account's own equipped costume. The first dictionary that has the UID wins, even if its
	/// value is -1. Example: a preview entry of -1 returns the default resource while ignoring an
	/// equipped costume. Both paths return lowercase names.
	/// </summary>
	public static string GetResName(long nUnitUID, string strOriginRes)
	{
		strOriginRes = strOriginRes.ToLower();

		short sCosID = -1;
		// 1. find resource id in preview list
		if(m_dicCostumePreview.TryGetValue(nUnitUID, out sCosID) == false
		// 2. find resource id in other equip list
		&& m_dicCostumeOther.TryGetValue(nUnitUID, out sCosID) == false
		// 3. find resource id in account equip list
		&& jAccountInfo.m_dicCostumeEquip.TryGetValue(nUnitUID, out sCosID) == false)
		{
			return strOriginRes;
		}
		if(sCosID == -1)
		{
			return strOriginRes;
		}
		JDict.JDictCostumeInfo dicCosInfo = JData.Unit.GetCostumeInfo(sCosID);
		if(dicCosInfo == null)
		{
			Debug.LogError("Cannot found costume resource " + sCosID);
			return strOriginRes;
		}
		// overwrite upper to lower
		return dicCosInfo.m_strResourceID.ToLower();
	}

	/// <summary>
	/// The grid is 3x3 and index = y*3 + x. A unit covers fillWidth cells leftward and fillVertical
	/// cells downward from its index. Example: index 5 gives x2,y1, and a 2x2 unit spans x1-2,
	/// y1-2, which fits. At index 3 (x0), a width of 2 reaches x -1 and is rejected. A negative
	/// index means an empty slot and always passes.
	/// </summary>
	public static bool IsPutDeque(int idxPut, long uidPut)
	{	// point of check is lt(1, 0) + deltaX, bt(0, 1) + deltaY;
		if(idxPut < 0) return true;	// case empty

		int putSlotWidth = 1, putSlotVertical = 1;

		// find fill size from putting object
		JClass.JUnitInfo put = null;
		if(!UnitGetInfo(uidPut, out put)) return false;

		JDict.JDictUnitInfo putDict = JData.GetUnitInfo(put.m_sUnitID);
		if(putDict == null) return false;
		putSlotWidth = putDict.fillWidth;
		putSlotVertical = putDict.fillVertical;

		// find checking index
		Dictionary<long, JClass.JUnitDequeInfo> dicCurDeck = null;
		// If the selected party has no entry, dicCurDeck stays null and no overlap checks run.
		jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dicCurDeck);

		// find bounce of new unit
		int lt_x = idxPut % 3;
		int lt_y = idxPut / 3;
		int bt_x = lt_x - (putSlotWidth-1);
		int bt_y = lt_y + (putSlotVertical-1);
		// Rejects any footprint that leaves the 3x3 grid.
		if(bt_x < 0 || lt_x > 2 || lt_y < 0 || bt_y > 2) return false;

		int countBigger = 0;
		if(dicCurDeck != null)
			foreach(KeyValuePair<long, JClass.JUnitDequeInfo> kv in dicCurDeck)
			{
				// Skips the unit being placed, so moving it within the same party does not collide
				// with its own old cell.
				if(kv.Key == uidPut) continue;

				JClass.JUnitInfo check = null;
				if(!UnitGetInfo(kv.Key, out check)) continue;

				JDict.JDictUnitInfo checkDict = JData.GetUnitInfo(check.m_sUnitID);
				if(checkDict == null) continue;
				int check_x = kv.Value.m_byUnitPosition % 3;
				int check_y = kv.Value.m_byUnitPosition / 3;
				int inner_bt_x = check_x - (checkDict.fillWidth-1);
				int inner_bt_y = check_y + (checkDict.fillVertical-1);

				// check overlap
				if(inner_bt_x <= lt_x && bt_x <= check_x && check_y <= bt_y && lt_y <= inner_bt_y)
				{
					// Overlapping any multi-cell unit fails at once. Overlapping one single-cell
					// unit still passes, but a second such overlap fails.
					if(checkDict.fillWidth > 1 || checkDict.fillVertical > 1) return false;
					++countBigger;
				}
				if(countBigger >= 2) return false;
			}
		return true;
	}
	#endregion

	#region item effect state

	public static FrameItemSlot.EState	m_eItemSlotState
	{
		set { eItemSlotState = value; }
		get { return eItemSlotState; }
	}
	/// <summary>
	/// Whichever branch runs, the result ends up equal to nSaveSelectedItemUID. -99 is the value
	/// when nothing was saved.
	/// </summary>
	public static long	_selectedItemUID
	{
		get	{
			long uid = (Info._selectedItem != null) ? Info._selectedItem.itemUID : -99L;
			if(nSaveSelectedItemUID != uid) { uid = nSaveSelectedItemUID; }
			return uid;
		}
	}

	private static FrameItemSlot.EState	eItemSlotState = FrameItemSlot.EState.eNormal;
	public static long nSaveSelectedItemUID = -99L;

	/// <summary>
	/// Returns -1 both for an unknown item and for an item not equipped on any unit.
	/// </summary>
	public static long GetItemEquipUnitUID(long nItemUID)
	{
		JClass.JItemInfo	jItemInfo = new JClass.JItemInfo();
		if(!ItemGetInfo(nItemUID, out jItemInfo)) { return -1L; }
		return jItemInfo.m_nEquipUnitUID;
	}

	public static bool IsEquipItem(long nItemUID)
	{
		return !(GetItemEquipUnitUID(nItemUID) == -1L);
	}

	#endregion

	#region Adv,Boss,PVP,Dim remain time{

	// 모험 남은 시간
	private static float		fAdvRemainSec;
	/// <summary>
	/// The setter stores an absolute deadline on realtimeSinceStartup, which is not affected by
	/// timeScale. The getter returns the seconds left, clamped at 0 and truncated. Example: set 120
	/// at t=10.5 gives a deadline of 130.5; reading at t=100.2 gives 30. The setter also logs each
	/// value it receives.
	/// </summary>
	public static int			m_nAdvRemainSec
	{
		get
		{ 	return (int)Mathf.Max(0.0f, fAdvRemainSec-Time.realtimeSinceStartup); 
		}
		set{ 
			Debug.LogWarning("Set Adv RemainSec "+value);
			fAdvRemainSec = Time.realtimeSinceStartup+(float)value; 
		}
	}
	// 보스 남은 시간
	private static float		fBossRemainSec;
	/// <summary>
	/// Uses the same deadline scheme as the adventure timer, without logging.
	/// </summary>
	public static int			m_nBossRemainSec
	{
		get
		{ 	return (int)Mathf.Max(0.0f, fBossRemainSec-Time.realtimeSinceStartup); 
		}
		set{ fBossRemainSec = Time.realtimeSinceStartup+(float)value; }
	}

	// PVP 남은 시간
	private static float		fPVPRemainSec;
	/// <summary>
	/// Uses the same deadline scheme; a read after expiry returns 0.
	/// </summary>
	public static int			m_nPVPRemainSec
	{
		get
		{ 	return (int)Mathf.Max(0.0f, fPVPRemainSec-Time.realtimeSinceStartup); 
		}
		set{ fPVPRemainSec = Time.realtimeSinceStartup+(float)value; }
	}

	// DIM 남은 시간
	private static float		fDimRemainSec;
	/// <summary>
	/// Uses the same deadline scheme as the other remaining-time properties.
	/// </summary>
	public static int			m_nDimRemainSec
	{
		get
		{ 	return (int)Mathf.Max(0.0f, fDimRemainSec-Time.realtimeSinceStartup); 
		}
		set{ fDimRemainSec = Time.realtimeSinceStartup+(float)value; }
	}
	#endregion

	#region Dungeon{
	public static bool is_pvp = false;

	public static short 	m_sReserveDunID = -1;
	public static JDict.EDunLv	m_eReserveDunDiff = JDict.EDunLv.eMAX;

	public static short 	sCurSelectedDunID = -1;
	public static short		m_sCurSelectedDunID
	{
		set {
			sCurSelectedDunID = value;
		}
		get {
			return sCurSelectedDunID;
		}
	}
	private static JDict.EDunLv m_eDunDiffAdven = JDict.EDunLv.eMAX;
	private static JDict.EDunLv m_eDunDiffBoss = JDict.EDunLv.eMAX;
	private static JDict.EDunLv m_eDunDiffWeekly = JDict.EDunLv.eMAX;
	/// <summary>
	/// Keeps a separate difficulty per dungeon type, selected by m_eCurDunType. Any type other than
	/// adventure, boss or dim shares the adventure slot for both get and set. Set m_eCurDunType
	/// before reading or writing this.
	/// </summary>
	public static JDict.EDunLv	m_eCurSelectedDunDiff
	{
		get {
			switch(m_eCurDunType)
			{
			case JDict.EDunType.eDunAdv: return m_eDunDiffAdven;
			case JDict.EDunType.eDunBoss: return m_eDunDiffBoss;
			case JDict.EDunType.eDunDim: return m_eDunDiffWeekly;
			}
			return m_eDunDiffAdven;
		}
		set {
			switch(m_eCurDunType) {
			case JDict.EDunType.eDunAdv: m_eDunDiffAdven = value; break; 
			case JDict.EDunType.eDunBoss: m_eDunDiffBoss = value; break; 
			case JDict.EDunType.eDunDim: m_eDunDiffWeekly = value; break; 
			default: m_eDunDiffAdven = value; break;
			}
		}
	}
	/// <summary>
	/// Reads and writes the account's tower floor directly, so the account must be loaded.
	/// </summary>
	public static short		m_sCurTowerFloor
	{
		get {
			return Info.jAccountInfo.m_sTowerFloor;
		}
		set {
			Info.jAccountInfo.m_sTowerFloor = value;
		}
	}
	/// <summary>
	/// Thirty seconds for guild raid and world boss dungeons, zero for every other type.
	/// </summary>
	public static float		timeToChangeExternHelperSec
	{
		get {
			float fSec = 0.0f;
			if(m_eCurDunType == JDict.EDunType.eDunGuildRaid) { fSec = 30.0f; }
			else if(m_eCurDunType == JDict.EDunType.eDunWorldBoss) { fSec = 30.0f; }
			return fSec;
		}
	}
	#endregion

	#region Boss{
	public static Dictionary<long, JClass.JBossListInfo>	m_dicBossList = new Dictionary<long, JClass.JBossListInfo>();
	public static Dictionary<long, float>					m_dicBossRemainTime = new Dictionary<long, float>();
	public static long	m_nCurSelectedBossUID = -1L;
	public static short m_sCurSelectedBossDunID = -1;
	public static float m_fCurSelectedBossChangeHp = 0.0f;
	public static float m_fCurSelectedBossMyTotalDmg = 0.0f;
	public static JDict.EDunType m_eCurDunType = JDict.EDunType.eMAX;

	public static long	m_uidBossFocus = -1L;
	public static long  m_nReserveBossUID = -1L;

	/// <summary>
	/// Returns null when the boss UID is not in the current list.
	/// </summary>
	public static JClass.JBossListInfo GetBossInList(long uidBoss)
	{
		JClass.JBossListInfo result = null;
		m_dicBossList.TryGetValue(uidBoss, out result);
		return result;
	}
	/// <summary>
	/// Returns 0 for a boss with no stored time.
	/// </summary>
	public static float GetBossRemainTime(long uidBoss)
	{
		float result = 0.0f;
		if(m_dicBossRemainTime.TryGetValue(uidBoss, out result) == false)
			return 0.0f;
		return result;
	}
	#endregion

	#region Weekly{
	public static short m_sCurSelectedWeeklyDunID = -1;
	#endregion

	#region Lineup{
	public static byte		m_byteSelectedParty = 0;
	
	public static FramePartySlot	_selectedUnit = null;
	/// <summary>
	/// Searches every party of the account.
	/// </summary>
	public static bool IsLineupUnit(long nUnitUID)
	{
		foreach(KeyValuePair<byte, Dictionary<long, JClass.JUnitDequeInfo>> kv in jAccountInfo.m_dictDequeUnit) {
			if(kv.Value.ContainsKey(nUnitUID)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Searches only the party chosen by m_byteSelectedParty, and returns false when that party has
	/// no entry.
	/// </summary>
	public static bool IsCurLineupUnit(long nUnitUID)
	{
		Dictionary<long, JClass.JUnitDequeInfo> mCurDeque = null;
		bool isCur = jAccountInfo.m_dictDequeUnit.TryGetValue(m_byteSelectedParty, out mCurDeque);
		if(isCur) {
			return mCurDeque.ContainsKey(nUnitUID);
		}
		return false;
	}
	/// <summary>
	/// As with the item selection, the result always equals nSaveSelectedUnitUID.
	/// </summary>
	public static long	_selectedUnitUID
	{
		get	{
			long uid = (_selectedUnit != null) ? _selectedUnit.GetUnitUID() : -99L;
			if(nSaveSelectedUnitUID != uid) { uid = nSaveSelectedUnitUID; }
			return uid;
		}
	}
	#endregion

	#region Evolution{
	public static List<long>	m_listMatUnitUID = new List<long>();
	public static long			m_nMatUnitUID = -1L;

	public static long UnitEvolMat1 	= -1L;
	public static long UnitEvolMat2 	= -1L;
	public static long UnitEvolResult 	= -1L;
	public static bool m_bReincarnationUnit = false;	// 유닛 진화할때
	#endregion

	#region World Unit{
	public static string	m_strVisitNick = string.Empty;
	public static byte		m_byVisitLevel = 1;
	public static List<JClass.JUnitInfo>		m_listVisitUnitInfo = new List<JClass.JUnitInfo>();
	public static List<JClass.JUnitDequeInfo>	m_listVisitUnitDequeInfo = new List<JClass.JUnitDequeInfo>();

	/// <summary>
	/// Resolves the prefab name through GetResName, so costumes apply. A null infoUnit uses UID -1
	/// for that lookup. The clone is parented and aligned to the parent's world pose, then given a
	/// UnitBuilder set to its standing motion. infoDictUnit must be non-null.
	/// </summary>
	public static void AddWorldUnit(Transform transParent, JClass.JUnitInfo infoUnit, JDict.JDictUnitInfo infoDictUnit, GameObject prefabShadow)
	{
		long nUnitUID = (infoUnit != null) ? infoUnit.m_nUnitUID : -1L;
		string strRes = infoDictUnit.m_strRes;
		GameObject goRes = ContainerSys.UnitContainer.single.GetUnitRes(GetResName(nUnitUID, strRes));
		if(goRes == null) {
			Debug.LogError("Requested wrong unit '" + strRes + "', Res " + GetResName(nUnitUID, strRes));
			return;
		}
		GameObject goUnit = (GameObject)Object.Instantiate(goRes);
		// The object is named after the base resource even when a costume prefab was loaded.
		goUnit.name = strRes;
		goUnit.transform.parent = transParent;
		goUnit.transform.position = goUnit.transform.parent.position;
		goUnit.transform.rotation = goUnit.transform.parent.rotation;
		UnitSys.UnitBuilder unitBuilder = goUnit.AddComponent<UnitSys.UnitBuilder>();
		unitBuilder.useStandMotion = true;
		unitBuilder.infoUnit = infoUnit;
		unitBuilder.infoDicUnit = infoDictUnit;
		// The prefab shadow is attached only when high-quality shadows are off and a shadow prefab
		// was supplied.
		if(!Any.IsHighShadow() && prefabShadow != null) {
			GameObject goShadow = (GameObject)Object.Instantiate(prefabShadow);
			goShadow.name = "LinkShadow";
			goShadow.transform.parent = goUnit.transform;
		}
	}
	#endregion

	#region PVP

	// PVP
	public static PagePVPList.EState 			m_ePVPState = PagePVPList.EState.eDefault;
	public static string						m_strArenaEnemyNick = string.Empty;
	public static short							m_sArenaEnemyUnitID = 0;
	public static long							m_nArenaEnemyUnitUID = -1L;
	public static short							m_sArenaEnemyPoint = 0;
	public static Dictionary<long, JClass.JPVPUnitInfo>	m_dicPVPEnemyUnitList = new Dictionary<long, JClass.JPVPUnitInfo>();
	public static List<JClass.JItemMinInfo>				m_listPVPEnemyItemInfo = new List<JClass.JItemMinInfo>();

	#endregion

	#region Popup
	public static PopupUnitUpgrade				puUnitUpg = null;
	public static PopupUnitLevelup				puUnitLvUp = null;
	public static PopupUnitEvolution			puUnitEvol = null;
	public static PopupUnitOverlimit			puUnitOver = null;
	public static PopupItemUpgrade				puItemUpg = null;
	public static PopupItemEvolution			puItemEvol = null;
	public static PopupItemOverlimit			puItemOver = null;
	public static PopupPVPReady 				puPVPReady = null;
	public static PopupPVPReadyUI 				puPVPReadyUI = null;
	public static PopupPVPHistory				puPVPHistory = null;
	public static PopupPVPResult 				puPVPResult = null;
	public static PopupShopItemBuy				puShopItemBuy = null;
	public static PopupPVEStart					puPVEStart = null;
	public static PopupPVEResult 				puPVEResult = null;
	public static PopupBossResult				puBossResult = null;
	public static PopupSceneGUITalk				puGUITalk = null;
	public static PopupHelpInformation 			puHelpInfo = null;
	public static PopupPostList					puPostList = null;
	public static PopupChatLargeBox				puChatLargeBox = null;
	public static PopupGuildRaidBoss			puGuildRaidBoss = null;
	public static PopupBuyUnit					puBuyUnit = null;
	public static PopupGuildRaidResult			puGuildRaidResult = null;
	public static PopupOption					puOption = null;
	public static PopupBossReady				puBossReady = null;
	public static PopupWeeklyResult				puWeeklyResult = null;
	public static PopupRecommendUser			puRecommendUser = null;
	public static PopupChangeChatChannel		puChangeChatChannel = null;
	public static PopupTowerReady				puTowerReady = null;
	public static PopupTowerResult				puTowerResult = null;
	public static PopupWorldBossResult			puWorldBossResult = null;
	public static PopupChangeRepresent			puChangeRepresent = null;
	public static PopupDonateGold				puDonateGold = null;
	public static PopupBuyGuildBuff				puBuyGuildBuff = null;
	public static PopupSellByGrade				puSellByGrade = null;
	public static PopupDailyCubicInfo			puDailyCubicInfo = null;
	public static PopupDecompose				puDecompose = null;
	#endregion

	#region Page
	public static PagePVPList					pgPVPList = null;
	public static PageIntro						pgIntro = null;
	public static PageShopCostume				pgCostume = null;
	public static PagePVEList					pgPVEList = null;
	public static PageBattle					pgBattle = null;
	public static PageFriendList				pgFriendList = null;
	public static PageAchieve					pgAchieve = null;
	public static PageGuildRaid					pgGuildRaid = null;
	public static PageUnit						pgUnitList = null;
	public static PageItem						pgItemList = null;
	public static PageHome						pgHome = null;
	public static PageBook						pgBook = null;
	public static PageGuild						pgGuild = null;
	public static PageTower						pgTower = null;
	public static PageShop						pgShop = null;
	#endregion

	#region Frame
	public static FrameWaitAbilityUp			frmWaitAbtUp = null;
	#endregion

	#region Button
	public static bool							lockAllBtn = false;
	public static bool							lockPacketSend = false;
	#endregion

	#region Shop
	public static int							shop_category = 0;
	public static string						shop_buying = "-1";
	public static long _selectedCosUnitUID	= -1L;
	public static short _selectedCosUnitID	= -1;
	public static short _selectedCostumeID	= -1;
	public static string _selectedCosInitial = "-1";
	public static Dictionary<long, short>	m_dicCostumeOther = new Dictionary<long, short>();
	public static Dictionary<long, short>	m_dicCostumePreview = new Dictionary<long, short>();

	/// <summary>
	/// Upserts the preview for _selectedCosUnitUID, so set that UID first. GetResName checks
	/// previews before any equipped costume, so the preview shows at once.
	/// </summary>
	public static void PreviewCostume(short sCostume)
	{
		_selectedCostumeID = sCostume;
		if(!m_dicCostumePreview.ContainsKey(_selectedCosUnitUID)) {
			m_dicCostumePreview.Add(_selectedCosUnitUID, _selectedCostumeID);
		}
		else {
			m_dicCostumePreview[_selectedCosUnitUID] = _selectedCostumeID;
		}
	}
	#endregion

	#region PVE Panel
	public static int							_selectPVEFriendAccountUID = -1;	// 들 혹은 가려는 대륙사무원 번호
	public static List<JClass.JCollegueInfo>	m_listPVECollegueList = new List<JClass.JCollegueInfo>();
	public static JClass.JCollegueUnitInfo		m_jCollegeUnit = new JClass.JCollegueUnitInfo();
	#endregion PVE Panel
		
	#region WORLD BOSS COLLEGE LIST
	public static string 						nickHelper 			= string.Empty;
	public static List<long> 					m_listFriendUID 	= new List<long>();
	public static List<long> 					m_listFriendRequestUID 	= new List<long>();
	#endregion

	#region Post
	public static bool newPost = false;
	public static bool newCoupon = false;
	#endregion

	#region Friend
	public static bool newReqFriend = false;
	#endregion

	#region Achievement
	public static bool	newDailyAchieve = false;
	public static bool	newNormalAchieve = false;
	#endregion

	#region Curtain
	public static string	strCurtainObj = string.Empty;
	public static Transform	trCurtainObj = null;
	#endregion

	#region Skill
	public static bool	bFirstSkillCooldown = true;
	#endregion

	#region Guild
	public static bool	bIsGuildJoinReqList = false; // 가입승인 목록 버튼클릭시, 상세페이지 요청시 목록갱신안함
	public static bool	bClickVisitGuildByJoinReqList = false; //가입승인 목록에서 길드상세페이지로 이동했을시 true
	public static bool bJoinGuild = false; // true : 길드가입판단 안함
	#endregion
	
	#region GuildEvnet
	public static bool		bEnableGuildRaid = false;
	public static string	strGuildEventMsg = string.Empty;
	public static bool		bEnableWorldBoss = false;
	public static short		sExternBossID = -1;
	#endregion

	public static List<int>	m_listSelExternUserUID = new List<int>();// 도우미로 선택중인 대륙사무원 목록
	public static List<JClass.JCollegueUnitInfo>	m_listExternCollegeUnit = new List<JClass.JCollegueUnitInfo>();// 도우미로 선택된 대륙사무원 목록
	// 설정 창 줄단위 정렬 //
	public enum EOptionTabType{eOption, eNotice, eComm, eMax}
	public static EOptionTabType eCurOptionTabType = EOptionTabType.eOption;
	public static bool	bFirstOpenOption = false;

	/// <summary>
	/// Saved unit selection that _selectedUnitUID returns. -99 means nothing saved.
	/// </summary>
	public static long	nSaveSelectedUnitUID = -99L;

	#region BUILD VERSION
	public static int KAKAO_APPLICATION_VERSION = 100;
	/// <summary>
	/// Compared with the server's AppVer in InitCore and formatted by GetVersionString.
	/// </summary>
	public static int APPLICATION_VERSION = 110;
	#endregion

	public static bool			_IsPubService = true; // 서비스중인 전역변수
	public static int	frmWidgetName = -1;
	public static float	timeScaleWorld	= 1.0f;
	public static bool autoSkill		= false;

	#region SERVER{
	public static bool _bIsServerdown	= false;
	public static int _nSelServer		= 0;
	public static int _nVolPack			= 0;
	public static List<ServerInfo> _listServers = new List<ServerInfo>();
	public static string _strLinkweb	= string.Empty;
	public static bool _bRepairServer	= false;	// 긴급점검 상태
	public static bool _bShowNotice		= false;	// 공지사항 확인 유무
	public static string _strPathPack	= string.Empty;	// 패치링크
	public static string _strPathReview = string.Empty;	// 리뷰링크
	public static string _ChatIp		= string.Empty;	// chat ip
	/// <summary>
	/// Default chat port. It is used when the ChatServer entry carries no port.
	/// </summary>
	public static int _ChatPort			= 9994;			// chat port
	#endregion

	#region Notice
	private static List<Notice>	_listNotice = new List<Notice>();
	public static List<Banner>	_listBanner = new List<Banner>();
	#endregion

	#region Debug Mode
	public static bool god_mode = false;
	public static bool god_mode_enemy = false;
	public static bool fase_cool = false;
	public static bool hold_fire = false;
	public static bool enemy_control = false;
	public static bool do_not_check_complete = false;
	#endregion

	/// <summary>
	/// Guard that makes InitScreen run only once per process.
	/// </summary>
	private static bool	initScreen = false;

	#region LIMIT{
	// 최대 파티유닛 수 (하드코딩 체크요망, GMValue로도 체크 요망)
	public static int nMaxPartyUnitCnt = 5;
	// 최대 유닛 등급
	public static int nMaxGrade = 6;
	// 강화 재료 최대 수
	public static int nMaxLevelupMaterial = 5;

	/// <summary>
	/// Minimum upgrade level for unit and item evolution. nMaxGrade above caps evolution in the
	/// same checks.
	/// </summary>
	public static int nMininumEvolutionUpg = 5;
	// 최대 파티 수
	public static byte byMaxLineupCount = 5;
	// 최대 우편 수
	public static int nMaxPostCnt = 100;
	public static byte byLimitReincarnationUnitUpgLv = 5;		// 재탄생에 필요한 필요 강화레벨
	public static byte byLimitReincarnationUnitGrade = 5;		// 재탄생에 필요한 등급
	public static byte byLimitDecomposeGrade = 2;				// 분해에 필요한 등급
	#endregion

	#region CHAT
	public static short		sCurChatChannel	= -1;					// current chat channel
	public static short		sMaxChatChannel	= 0;					// max chat channel
	public static short		sMaxChatContent	= 100;
	public static EChatTabType	eCurChatTabType = EChatTabType.eMax;	// current normal chat tab type
	public enum EChatTabType { eChatNormal, eChatGuild, eMax, ChatTabMax = eMax }

	public static List<ChatContent> listChatContent = new List<ChatContent>();
	public static List<ChatContent> listGuildChatContent = new List<ChatContent>();
	public static List<string>		listChatSystem = new List<string>();			// system message list
	/// <summary>
	/// Indexed by (int)ChatFrom, so the entries must follow the Echo..System enum order.
	/// ChatFrom.None (-1) has no entry and cannot be used as an index.
	/// </summary>
	public static Color[] colChat = new Color[(int)Info.ChatFrom.Max] {
		new Color(0.6f, 1.0f, 0.9f, 1.0f),		// echo, light green
		new Color(1.0f, 0.72f, 0.35f, 1.0f),	// others, light orange
		new Color(0.5f, 1.0f, 0.4f, 1.0f),		// others guild, light yellow
		new Color(0.85f, 0.5f, 1.0f, 1.0f),		// others reward, light green
		new Color(0.33f, 0.58f, 1.0f, 1.0f),	// system, light blue
	};
	/// <summary>
	/// Max acts as the count of real sources and sizes colChat.
	/// </summary>
	public enum ChatFrom { None = -1, Echo, Others, OthersGuild, OthersReward, System, Max }
	#endregion

	/// <summary>
	/// The frame rate is 40 with the low-battery option and 60 otherwise. vSync is turned off
	/// because Unity ignores targetFrameRate while vSyncCount is above 0. Only the landscape
	/// orientations may auto-rotate. Screens wider than 1280 are scaled down keeping the aspect
	/// ratio, with integer math; for example, 2560x1440 becomes 1280x720 (1280*1440/2560). The
	/// original size is recorded first.
	/// </summary>
	public static void InitScreen()
	{
		if(initScreen) { return; }
		initScreen = true;

		Application.targetFrameRate = Any.options[(int)Any.OptName.LowBattery].on ? 40 : 60;
		QualitySettings.vSyncCount = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;

		GUIMgr.origin_widthScreen = Screen.width;
		GUIMgr.origin_heightScreen = Screen.height;
		if(Screen.width > 1280)
		{
			int nWidth = 1280;
			int nHeight = 1280 * Screen.height / Screen.width;
			Screen.SetResolution(nWidth, nHeight, true, 60);
			GUIMgr.widthScreen = nWidth;
			GUIMgr.heightScreen = nHeight;
		}
	}

	/// <summary>
	/// Case-sensitive substring test on the graphics device name and vendor. A match on any listed
	/// marker reports a virtual device.
	/// </summary>
	public static bool CheckVirtualDevice()
	{
		string str = SystemInfo.graphicsDeviceName.ToString();
		string str2 = SystemInfo.graphicsDeviceVendor.ToString();

		if (str.Contains("Emulator") == true) { return true; }
		if (str.Contains("Emulated") == true) { return true; }
		if (str.Contains("BlueStack") == true) { return true; }
		if (str2.Contains("BlueStack") == true) { return true; }

		return false;
	}

	/// <summary>
	/// Reads AppVer, an update link only when the version differs, PackVolume, PackPath, ServerOff,
	/// NumServer, the server entries, ChatServer and an optional Review link, in that order. It
	/// returns false for malformed input, for maintenance (sets _bRepairServer and strDescription),
	/// and for a pending update (sets _strLinkweb). Numeric fields use int.Parse, which throws on
	/// non-numeric text.
	/// </summary>
	public static bool InitCore(string str, out string strDescription)
	{
		strDescription = BundleHelperStr.GetSTR("UI0406");

		string strSource = str;
		string strTarget;
		string pVer = "AppVer";

		// check unity version
		if(false == UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, pVer+"<", ">", false)) { return false; }
		int nVer = int.Parse(strTarget);

		// Check Application version
		string linklater = string.Empty;
		pVer = BundleHelper.GetStoreFullName();
		// The store-specific link is required only when the server's version differs from
		// APPLICATION_VERSION. If it is missing in that case, the parse fails.
		if(nVer != APPLICATION_VERSION)
		{
			if(false == UtilSys.JUtil.Load_Keyword(ref strSource, out linklater, "Link_"+pVer+"<", ">", false)) { return false; }
		}
		pVer = "PackVolume";
		if(false == UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, pVer+"<", ">", false)) { return false; }
		_nVolPack = int.Parse(strTarget);
		if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "PackPath<", ">", true) == false) return false;
		_strPathPack = strTarget;

		#region offsever block by devide_id
		// Any non-empty ServerOff text means maintenance. The device ID from the Android activity
		// is compared exactly against each listed entry, and a match clears the text so that
		// device continues.
		if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "ServerOff<", ">", true) == false) return false;
		string[] offServer = new string[16] {
			"000000000000001",
			"000000000000002",
			"000000000000003",
			"000000000000004",
			"000000000000005",
			"000000000000006",
			"000000000000007",
			"000000000000008",
			"000000000000009",
			"000000000000010",
			"000000000000011",
			"000000000000012",
			"000000000000013",
			"000000000000014",
			"000000000000015",
			"000000000000016",
		};
		string strDeviceID = GetDeviceID();
		for(int off = 0; off < offServer.Length; ++off)
		{
			if(strDeviceID == offServer[off])
			{
				if(0 < strTarget.Length) strTarget = string.Empty;
				break;
			}
		}
		if(0 < strTarget.Length)
		{
			_bRepairServer = true;
			strDescription = strTarget;
			return false;
		}
		#endregion

		// Weak server_count
		if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "NumServer<", ">", true) == false) return false;
		// A link longer than 8 characters sends the client to update. Shorter or empty text,
		// always the case when the versions matched, is treated as no link.
		if(8 < linklater.Length)
		{
			_strLinkweb = linklater;
			return false;
		}

		int nCnt = int.Parse(strTarget);

		Debug.Log("Found "+ nCnt.ToString() +" of Server ");
		
		// Weak server_ip
		_listServers.Clear();
		// backStr stays empty, so every iteration asks for the same Server tag, and the chat
		// lookup below uses the plain ChatServer tag.
		string backStr = "";
		for (int i=0; i<nCnt; ++i) 
		{
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "Server"+backStr+"<", ">", true) == false) return false;
			string[] strListBase = strTarget.Split(':');

			// With several servers each entry needs name:host:port, and extra fields are ignored.
			// With a single server, a bare host is accepted as "Unknown" on port 9995 and ends the
			// loop; otherwise exactly three fields are required.
			if(nCnt > 1)
			{
				if(strListBase.Length < 3) return false;
			}
			else
			{	// NOTIFY : Old version compatibility
				if(strListBase.Length == 1)
				{
					_listServers.Add(new ServerInfo("Unknown", strListBase[0], 9995));
					break;
				}
				if(strListBase.Length != 3) return false;
			}

			int port = int.Parse(strListBase[2]);
			_listServers.Add(new ServerInfo(strListBase[0], strListBase[1], port));
			Debug.Log(strListBase[0] + " / " + strListBase[1] + " / "+ port.ToString() + " Server Added ");
		}
		#region CHAT{
		// Get Chat Server ip
		if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "ChatServer"+backStr+"<", ">", true) == false) return false;
		// A lone host keeps the default chat port, host:port overrides it, and any other shape
		// fails the parse.
		string[] chatServerStr = strTarget.Split(':');
		if (chatServerStr.Length == 1)
			_ChatIp = chatServerStr[0];
		else if(chatServerStr.Length == 2)
		{
			_ChatIp = chatServerStr[0];
			_ChatPort = int.Parse(chatServerStr[1]);
		}
		else
			return false;
		#endregion

		#region REVIEW
		pVer = "Review_"+BundleHelper.GetStoreFullName()+"<";
		// The review link is optional; its return value is ignored and parsing still succeeds.
		UtilSys.JUtil.Load_Keyword(ref strSource, out _strPathReview, pVer, ">", false);
		#endregion

		return true;
	}
	/// <summary>
	/// Both lists are cleared first. Each entry's Filter is a comma list, lowercased and compared
	/// with the store's full name, and entries for other stores are skipped. A missing count or
	/// Filter tag stops parsing and keeps what was collected. int.Parse throws on a non-numeric
	/// count.
	/// </summary>
	public static void InitNotice(string str)
	{
		string strSource = str;
		string strTarget;
		_listNotice.Clear();
		_listBanner.Clear();

		if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "NumNotice<", ">", true) == false) return;
		int nCnt = int.Parse(strTarget);
		for (int i=0; i<nCnt; ++i) 
		{
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "Filter<", ">", true) == false) return;
			bool bMyFilter = false;
			string[] s = strTarget.Split(',');
			for(int a_s = 0; a_s < s.Length; ++a_s){
				string t = s[a_s].ToLower();
				if(t == BundleHelper.GetStoreFullName()) bMyFilter = true;
			}
			if(bMyFilter == false) continue;

			Notice ntcTo = new Notice();
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out ntcTo.category, "Category<", ">", true) == false) continue;
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out ntcTo.date, "Date<", ">", true) == false) continue;
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out ntcTo.title, "Title<", ">", true) == false) continue;
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out ntcTo.contents, "Contents<", ">", true) == false) continue;
			_listNotice.Add(ntcTo);
		}

		if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "NumBanner<", ">", true) == false) return;
		nCnt = int.Parse(strTarget);

		for (int i=0; i<nCnt; ++i) 
		{
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out strTarget, "Filter<", ">", true) == false) return;
			bool bMyFilter = false;
			string[] s = strTarget.Split(',');
			for(int a_s = 0; a_s < s.Length; ++a_s){
				string t = s[a_s].ToLower();
				if(t == BundleHelper.GetStoreFullName()) bMyFilter = true;
			}
			if(bMyFilter == false) continue;

			Banner bnrTo = new Banner();
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out bnrTo.addrImg, "Img<", ">", true) == false) continue;
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out bnrTo.link, "Link<", ">", true) == false) continue;
			// contents is reset before the lookup, so it holds an empty string rather than null
			// unless the lookup assigns it.
			bnrTo.contents = string.Empty;
			if (UtilSys.JUtil.Load_Keyword(ref strSource, out bnrTo.contents, "Contents<", ">", true) == false) continue;
			bnrTo.img = null;
			_listBanner.Add(bnrTo);
		}
	}

	/// <summary>
	/// Out of range gives false and a default Notice whose strings are null.
	/// </summary>
	public static bool ReadNotice(int idx, out Notice ntc)
	{
		ntc = new Notice();
		if(idx < 0 || idx > _listNotice.Count-1) return false;
		ntc = _listNotice[idx];
		return true;
	}

	public static bool ReadBanner(int idx, out Banner bnr)
	{
		bnr = new Banner();

		if(idx < 0 || idx > _listBanner.Count-1) return false;
		bnr = _listBanner[idx];
		return true;
	}

	/// <summary>
	/// Sums the character codes of every notice title and banner link, wrapping on overflow in the
	/// default unchecked context. Example: a single title "AB" with no banners gives 65+66=131.
	/// Reordering entries or characters does not change the sum.
	/// </summary>
	public static int GetNoticeHash()
	{
		int nHash = 0;
		for(int i=0; i< _listNotice.Count; ++i)
		{
			Notice ntc = _listNotice[i];
			for(int c=0; c<ntc.title.Length; ++c)
			{
			 nHash += ntc.title[c];
			}
		}
		for(int i=0; i< _listBanner.Count; ++i)
		{
			Banner bnr = _listBanner[i];
			for(int c=0; c<bnr.link.Length; ++c)
			{
			 nHash += bnr.link[c];
			}
		}
		return nHash;
	}

	/// <summary>
	/// Hundreds, tens and units become "major.minor+digit": 110 gives "1.10" (110/100=1,
	/// 110%100/10=1, 110%10=0), and 123 gives "1.23".
	/// </summary>
	public static string GetVersionString()
	{
		return (APPLICATION_VERSION/100).ToString() + "." +
			((APPLICATION_VERSION%100)/10).ToString() +
			(APPLICATION_VERSION%10).ToString();
	}

	/// <summary>
	/// Calls a method named InstallAPK on the current Unity activity through JNI. It works only on
	/// Android with an activity that defines that method.
	/// </summary>
	public static void InstallAPK(string strDir, string strFileName)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("InstallAPK", strDir, strFileName);
	}

	/// <summary>
	/// The "-" initial value is replaced by whatever the activity's GetDeviceID returns. InitCore
	/// compares that result with its ServerOff list.
	/// </summary>
	public static string GetDeviceID()
	{
		string deviceID = "-";
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		deviceID = jo.Call<string>("GetDeviceID");
		return deviceID;
	}

	/// <summary>
	/// Same JNI pattern; the result is the activity's GetCountryCode return value.
	/// </summary>
	public static string GetCountryCode()
	{
		string countryCode = "-";
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		countryCode = jo.Call<string>("GetCountryCode");
		return countryCode;
	}

	/// <summary>
	/// Same JNI pattern; the result is the activity's GetMyPushID return value.
	/// </summary>
	public static string GetMyPushID()
	{
		string pushNoti = "-";
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		pushNoti = jo.Call<string>("GetMyPushID");
		return pushNoti;
	}

	/// <summary>
	/// InitNotice fills addrImg, link and contents and leaves img null.
	/// </summary>
	public struct Banner
	{
		public string		addrImg;
		public Texture		img;
		public string		link;
		public string		contents;
	}
	public struct Notice
	{
		public string		category;
		public string		date;
		public string		title;
		public string		contents;
	}
	public struct UnableMSG
	{
		public string		key;
		public string		desc;
	}
	/// <summary>
	/// InitCore builds one of these per parsed server entry.
	/// </summary>
	public struct ServerInfo
	{
		public string name;
		public string ip;
		public int port;
		public ServerInfo(string nameTo, string ipTo, int portTo) { name = nameTo; ip=ipTo; port=portTo; }
	};
	public class ChatContent
	{
		public ChatFrom from;
		public string text;
		public System.DateTime date_time;
		/// <summary>
		/// Stamps the message with the local time when it is built. The other constructor takes the
		/// time from the caller.
		/// </summary>
		public ChatContent(ChatFrom fromTo, string textTo) { from = fromTo; text = textTo; date_time = System.DateTime.Now; }
		public ChatContent(ChatFrom fromTo, string textTo, System.DateTime date_timeTo) { from = fromTo; text = textTo; date_time = date_timeTo; }
		public bool init_final = false;		// true when has been tried counting final layout
		public string final = null;			// final layout after counting
	}

	/// <summary>
	/// Stored as a list of pairs rather than a dictionary, so the same id can appear more than
	/// once.
	/// </summary>
	public static List<System.Collections.Generic.KeyValuePair<short/*AchieveCommittee.id*/, byte/*InstantRerun*/>> m_listAchComList = new List<System.Collections.Generic.KeyValuePair<short, byte>>();
}
