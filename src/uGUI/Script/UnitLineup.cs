using UnityEngine;
using System.Collections.Generic;

// The nine slots (3x3, children Slot0..Slot8) of the selected party; a slot's index is the unit position.
public class UnitLineup : Frame
{
	FramePartySlot[] m_arrSlotInit;

	// Set up at first use: the slots' own Awake (their button) must have run, and Awake order is not fixed.
	FramePartySlot[] m_arrSlot
	{
		get
		{
			if (m_arrSlotInit == null)
			{
				m_arrSlotInit = new FramePartySlot[9];
				for (int i = 0; i < m_arrSlotInit.Length; ++i)
				{
					m_arrSlotInit[i] = Any.GetChild<FramePartySlot>(transform, "Slot" + i);
					m_arrSlotInit[i].m_bIsLineup = true;
					m_arrSlotInit[i].Init(i, -1);
				}
			}
			return m_arrSlotInit;
		}
	}

	public void SetParty()
	{
		long[] arrUnitUID = new long[m_arrSlot.Length];
		for (int i = 0; i < arrUnitUID.Length; ++i)
			arrUnitUID[i] = -1;

		Dictionary<long, JClass.JUnitDequeInfo> dicDeque;
		if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dicDeque))
		{
			foreach (KeyValuePair<long, JClass.JUnitDequeInfo> kv in dicDeque)
			{
				if (kv.Value.m_byUnitPosition < arrUnitUID.Length)
					arrUnitUID[kv.Value.m_byUnitPosition] = kv.Key;
			}
		}

		for (int i = 0; i < arrUnitUID.Length; ++i)
			SetUnit(i, arrUnitUID[i]);
	}

	public void SetUnit(int nPosition, long nUnitUID)
	{
		m_arrSlot[nPosition].SetUnit(nUnitUID);
	}

	public int GetIndex(long nUnitUID)
	{
		for (int i = 0; i < m_arrSlot.Length; ++i)
		{
			if (m_arrSlot[i].GetUnitUID() == nUnitUID)
				return i;
		}
		return -1;
	}

	public void SetState(FramePartySlot.EState eNewState)
	{
		foreach (FramePartySlot slot in m_arrSlot)
			slot.slotState = eNewState;
	}

	public void PlayLineupEffect(int idx, string eff_name)
	{
		if (idx < 0 || idx >= m_arrSlot.Length) return;

		EffectSys.EffGUICreator eff_gui = m_arrSlot[idx].GetComponent<EffectSys.EffGUICreator>();
		if (eff_gui)
		{
			eff_gui.eff_name = eff_name;
			eff_gui.enabled = false;
			eff_gui.enabled = true;
		}
	}
}
