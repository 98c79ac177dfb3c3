/*
 * Unit management page that combines a party lineup with the unit inventory; both are created from
 * GUI prefabs in Awake and parented under this page. Server acknowledgements for placing and
 * removing units update the party tables in Info.jAccountInfo.m_dictDequeUnit. Each one then
 * reruns OnFocus to redraw the lineup, inventory, party name and leader skill. m_eState is the
 * selection mode that ChangeState passes to both child lists, and returning to normal mode clears
 * the material and evolution choices kept in Info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageUnit : GUIPage
{
	public	UnitLineup			m_unitLineup;
	public	UnitInvenList		m_unitInvenList;

	private UILabel m_uiCurPartyName;

	public void Awake()
	{
		Info.pgUnitList = this;

		//-- 기타 변수 초기화
		Info._selectedUnit = null;

		// Clears the selection, material and evolution fields in Info, so the page never starts
		// with choices left from an earlier visit.
		Info.nSaveSelectedUnitUID = -99L;

		//-COMP Autoset 관련 List<long> 값 clear를 해준다.
		Info.m_listMatUnitUID.Clear();
		Info.m_nMatUnitUID = -1L;

		//-COMP Evolution 관련 재료유닛 long 값 초기화
		Info.UnitEvolMat1 = -1L;
		Info.UnitEvolMat2 = -1L;
		Info.UnitEvolResult = -1L;

		//---------------------------------
		// 유닛 인벤리스트 초기화
		//---------------------------------
		GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitInvenList"));
		m_unitInvenList = clone.GetComponent<UnitInvenList>();
		m_unitInvenList.transform.parent = transform;
		m_unitInvenList.transform.localScale = new Vector3(1, 1, 1);
		m_unitInvenList.transform.localPosition = new Vector3(330, -30, 0);
		m_unitInvenList.m_bShowCnt = true;
		Transform close = m_unitInvenList.transform.FindChild("Close");
		Destroy(close.gameObject);		

		//---------------------------------
		// 덱 라인파티 초기화
		//---------------------------------
		Transform partyList = transform.FindChild("PartyList");
		clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup"));
		m_unitLineup = clone.GetComponent<UnitLineup>();
		m_unitLineup.transform.parent = partyList.transform;
		m_unitLineup.transform.localScale = Vector3.one;
		m_unitLineup.transform.localPosition = Vector3.zero;

		Transform trLeader = partyList.FindChild("leader");
		m_uiLeaderCondition = Any.GetChild<UILabel>(trLeader, "condition");
		m_uiLeaderEffect = Any.GetChild<UILabel>(trLeader, "effect");

		// 파티명 초기화
		Transform trTitle = partyList.FindChild("title");
		m_uiCurPartyName = Any.GetChild<UILabel>(trTitle, "curParty");
	}

	public override void OnFocus()
	{
		base.OnFocus();

		m_unitLineup.SetParty();
		m_unitInvenList.RefreshUnitInven();

		m_uiCurPartyName.text = Info.GetCurPartyStr();

		RefreshLeaderSkillInfo();

		// 진화 결과 유닛을 선택
		if (Info.UnitEvolResult != -1L)
		{
			ChangeStateNormal();
			// 유닛을 선택.
			FramePartySlot regPartySlot = m_unitInvenList.GetSlot(Info.UnitEvolResult);
			if (regPartySlot != null)
				regPartySlot.GetComponent<UIButtonMessage>().OnClick();
			else
				Debug.LogWarning("cannot found partslot " + Info.UnitEvolResult);
			Info.UnitEvolResult = -1L;
		}
	}

	public override void OnClose()
	{
		base.OnClose();

		ChangeStateNormal();
	}

	/// <summary>
	/// Applies a lineup move the server has acknowledged. If the target UID is already in the
	/// party, the two entries swap positions. Otherwise the source entry is removed and the target
	/// is added at bytePosTo, taking over the source's leader flag.
	/// </summary>
	public void OnUnitDequeACK(byte bytePartyIdx, byte bytePosFrom, long nUnitUIDFrom, byte bytePosTo, long nUnitUIDTo)
	{
		Debug.Log("From (" + bytePosFrom + "," + nUnitUIDFrom + ") "
				+ "To (" + bytePosTo + "," + nUnitUIDTo + ")");

		// =============================================================
		// 사운드 재생
		ContainerSys.SoundContainer.single.Play("equip");
		// =============================================================

		bool bLeader = false;
		Dictionary<long, JClass.JUnitDequeInfo> dicDeque = new Dictionary<long, JClass.JUnitDequeInfo>();
		// A party with no table gets an empty one, and the first unit added to it is flagged as
		// leader.
		if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(bytePartyIdx, out dicDeque))
		{
			bLeader = true;
			Info.jAccountInfo.m_dictDequeUnit.Add(bytePartyIdx, new Dictionary<long, JClass.JUnitDequeInfo>());
			dicDeque = Info.jAccountInfo.m_dictDequeUnit[bytePartyIdx];
		}

		JClass.JUnitDequeInfo jDequeTo = new JClass.JUnitDequeInfo();
		if (dicDeque.TryGetValue(nUnitUIDTo, out jDequeTo))
		{
			// 이미 존재하면, Swap 및 AddUnit 제거
			bLeader = jDequeTo.m_bLeader;
			jDequeTo.m_byUnitPosition = bytePosTo;
			m_unitLineup.PlayLineupEffect(bytePosTo, "clickenter");

			JClass.JUnitDequeInfo jUnitDequeFrom = new JClass.JUnitDequeInfo();
			if (dicDeque.TryGetValue(nUnitUIDFrom, out jUnitDequeFrom))
			{
				jUnitDequeFrom.m_byUnitPosition = bytePosFrom;
				m_unitLineup.PlayLineupEffect(bytePosFrom, "clickenter");
			}

		}
		else
		{
			// 새로 추가
			JClass.JUnitDequeInfo jUnitDequeFrom = new JClass.JUnitDequeInfo();
			if (dicDeque.TryGetValue(nUnitUIDFrom, out jUnitDequeFrom))
			{
				bLeader = jUnitDequeFrom.m_bLeader;
				dicDeque.Remove(nUnitUIDFrom);
			}

			JClass.JUnitInfo jUnitTo = new JClass.JUnitInfo();
			if (Info.UnitGetInfo(nUnitUIDTo, out jUnitTo))
			{
				JClass.JUnitDequeInfo jUnitDequeInfo = new JClass.JUnitDequeInfo();
				jUnitDequeInfo.m_nUnitUID = nUnitUIDTo;
				jUnitDequeInfo.m_byPartyIdx = bytePartyIdx;
				jUnitDequeInfo.m_byUnitPosition = bytePosTo;
				jUnitDequeInfo.m_bLeader = bLeader;
				if (!Info.jAccountInfo.m_dictDequeUnit.ContainsKey(bytePartyIdx))
					Info.jAccountInfo.m_dictDequeUnit.Add(bytePartyIdx, new Dictionary<long, JClass.JUnitDequeInfo>());
				dicDeque.Add(nUnitUIDTo, jUnitDequeInfo);
				m_unitLineup.PlayLineupEffect(bytePosTo, "clickenter");
			}
		}

		//수정. 현재 가지고있는 덱으로 설정
		Info._selectedUnit = null;
		Info.nSaveSelectedUnitUID = -99L;
		OnFocus();
		ChangeState(FramePartySlot.EState.eNormal);

		// Scans positions in this fixed order and stops at the first one occupied in the selected
		// party. If that unit's class is not ePhy, a confirmation message is shown. Example: if
		// positions 2 and 5 are empty and 8 is occupied, only the unit at 8 is checked.
		byte[] arrPartyPos = new byte[] { 2, 5, 8, 1, 4, 7, 0, 3, 6 };
		for (int index = 0; index < arrPartyPos.Length; ++index)
		{
			bool bFound = false;
			Dictionary<long, JClass.JUnitDequeInfo> dicDe;
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dicDe))
			{
				foreach (KeyValuePair<long, JClass.JUnitDequeInfo> kv in dicDe)
				{
					JClass.JUnitDequeInfo jDeque = kv.Value;
					if (jDeque.m_byUnitPosition != arrPartyPos[index])
						continue;

					JClass.JUnitInfo jUnitTo2 = new JClass.JUnitInfo();
					if (Info.jAccountInfo.m_dictUnit.TryGetValue(jDeque.m_nUnitUID, out jUnitTo2))
					{
						JDict.JDictUnitInfo jDictUnit = JData.GetUnitInfo(jUnitTo2.m_sUnitID);
						if (jDictUnit != null && jDictUnit.m_eClass != JDict.EUnitClass.ePhy)
							SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0714"));
					}
					bFound = true;
					break;
				}
			}
			if (bFound)
				break;
		}
	}

	public void OnLeavePartyACK(byte byPartyIdx, long nUnitUID, bool bIsAll)
	{
		// =============================================================
		// 사운드 재생
		ContainerSys.SoundContainer.single.Play("dequip");
		// =============================================================

		// 리스트 삭제
		if (bIsAll)
		{
			for (IDictionaryEnumerator it = Info.jAccountInfo.m_dictDequeUnit.GetEnumerator(); it.MoveNext(); )
			{
				Dictionary<long, JClass.JUnitDequeInfo> diQueParty = (Dictionary<long, JClass.JUnitDequeInfo>)it.Value;
				diQueParty.Remove(nUnitUID);
			}
		}
		else
		{
			Dictionary<long, JClass.JUnitDequeInfo> dicUnits = new Dictionary<long, JClass.JUnitDequeInfo>();
			if(Info.jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dicUnits))
			{
				dicUnits.Remove(nUnitUID);
			}
		}

		// 뷰 제거		
		int nPosition = m_unitLineup.GetIndex(nUnitUID);
		if (nPosition != -1)
			m_unitLineup.SetUnit(nPosition, -1);

		OnFocus();

		ChangeState(FramePartySlot.EState.eNormal);
	}

	#region Leader
	//--------------------------------------------------------------
	// Leader Control
	//	
	//--------------------------------------------------------------
	private UILabel m_uiLeaderCondition;
	private UILabel m_uiLeaderEffect;
	#endregion

	#region RECRUIT_UI_CHANGE
	private FramePartySlot.EState m_eState;
	public void ChangeStateNormal()
	{
		ChangeState(FramePartySlot.EState.eNormal);
	}
	public void ChangeState(FramePartySlot.EState eNewState)
	{
		// A call with the current state returns early, so the child lists and Info change only on
		// a real state change.
		if (m_eState == eNewState)
			return;
		m_eState = eNewState;

		// -- LineupPartyList 상태 변경
		m_unitLineup.SetState(eNewState);

		// -- 인벤 상태 변경
		m_unitInvenList.SetState(eNewState);

		// -- 강화, 진화 모드 -> 일반 모드로 돌아온 경우, 재료유닛 선택을 풀어주어야 한다.
		if (m_eState == FramePartySlot.EState.eNormal
			&& Info._selectedUnit != null)
		{
			// The UID is captured before the selection is cleared, so its inventory slot can still
			// be refreshed afterwards.
			long nSelectedUnitUID = Info._selectedUnitUID;

			Info.nSaveSelectedUnitUID = -1;
			Info._selectedUnit = null;
			// 재료 선택 초기화
			Info.m_listMatUnitUID.Clear();
			Info.m_nMatUnitUID = -1;

			// 진화재료1, 2번 초기화
			Info.UnitEvolMat1 = -1;
			Info.UnitEvolMat2 = -1;
			
			m_unitInvenList.RefreshSlot(nSelectedUnitUID);
		}
	}
	#endregion

	#region LEADER_SKILL
	public void RefreshLeaderSkillInfo()
	{
		long nLeaderUID = Info.GetLeaderUID(Info.m_byteSelectedParty);
		JClass.JUnitInfo jUnit = new JClass.JUnitInfo();
		// With no leader, or a leader UID that is not found, the effect label is emptied and the
		// condition label shows a red message. A leader whose skill ID is -1, or has no dictionary
		// entry, leaves both labels blank.
		if (nLeaderUID == -1 || !Info.UnitGetInfo(nLeaderUID, out jUnit))
		{
			m_uiLeaderEffect.text = string.Empty;
			m_uiLeaderCondition.text = "[ff0000]" + Strings.GetSTR("UI0264");
			return;
		}
		m_uiLeaderEffect.text = string.Empty;
		m_uiLeaderCondition.text = string.Empty;
		if (jUnit.m_sLeaderSkillID == -1)
			return;

		JDict.JDictUnitLeaderSkillInfo jUnitLeaderSkillInfo = JData.GetLeaderSkillInfo(jUnit.m_sLeaderSkillID);
		if (jUnitLeaderSkillInfo == null)
			return;

		// The condition byte offsets the string key, so condition 2 gives "UI0267". The effect
		// label shows the condition text, and the condition label shows the effect description in
		// blue.
		m_uiLeaderEffect.text = "[ff0000](" + Strings.GetSTR("UI0" + (265 + jUnitLeaderSkillInfo.m_byteLeaderCondition)) + ")";
		m_uiLeaderCondition.text = "[0088ff]" + JData.GetEffectDesc(jUnitLeaderSkillInfo.m_jEffective);
	}
	#endregion

	public void RemoveAllInven()
	{
		m_unitInvenList.RemoveAllInven();
	}
	public void RefreshUnitInven()
	{
		m_unitInvenList.RefreshUnitInven();
	}
	public FramePartySlot.EState GetState()
	{
		return m_eState;
	}
}
