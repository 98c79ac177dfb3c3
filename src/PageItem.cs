/*
 * Pairs an embedded inventory list with a scrollable grid of the account's units, each showing its
 * equipped weapon and accessory. Awake resets the shared item state in Info, attaches the
 * inventory list as a child and finds the grid's scroll view. RefreshEquipUnit then sorts the
 * units and fills the grid, reusing existing entries and creating new ones when it runs out. It
 * also records each unit UID's grid index so PlayEquipEffect can reach that entry. ChangeState
 * pushes a slot state to every grid entry and to Info, and drops any selected item when it returns
 * to normal.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class PageItem : GUIPage {
	public float m_fItemWidth;
	public float m_fItemHeight;
	public int   m_nAlignAmount;

	/// <summary>
	/// Centre of the top-left grid cell, taken from the panel height; e.g. height 400 and
	/// m_fItemHeight 100 give y = 200 - 50 = 150.
	/// </summary>
	protected Vector3 m_squareOne;

	private UIScrollView m_uiEquipUnitList;
	private ItemInvenList m_uiItemInvenList;
	private List<UnitEquipListItem> mListUnitItemEquipList;
	/// <summary>
	/// Unit UID to index in mListUnitItemEquipList, rewritten on every refresh so it follows the
	/// current sort order.
	/// </summary>
	private Dictionary<long, int> m_dicUnitUIDKey;
	private FrameItemSlot.EState m_eState = FrameItemSlot.EState.eNormal;

	#region MonoBehaviour Functions
	public void Awake() {
		Info.pgItemList = this;
		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
		Info.m_listMatItemUID.Clear();
		Info.m_listRefreshQueue.Clear();
		Info.m_eEvolStoneAttr = JDict.EUnitAttr.eRED;
		Info._selectedItem = null;
		Info.matItemUID = -1;
		Info.ItemEvolMat1 = -1;
		Info.ItemEvolMat2 = -1;
		Info.ItemEvolResult = -1;

		m_uiItemInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ItemInvenList")).GetComponent<ItemInvenList>();
		m_uiItemInvenList.transform.parent = transform;
		m_uiItemInvenList.transform.localScale = new Vector3(1, 1, 1);
		m_uiItemInvenList.transform.localPosition = new Vector3(340, -35, 0);
		m_uiItemInvenList.m_bShowCnt = true;

		Transform frameBack = m_uiItemInvenList.transform.FindChild("Close");
		GameObject.Destroy(frameBack.gameObject);

		{
			// Walks ItemEquipList/DraggablePanel/UIDraggablePanel; if any level is missing, kt
			// becomes null and the scroll view stays unset.
			Transform kt = transform.FindChild("ItemEquipList");
			if (kt != null) kt = kt.FindChild("DraggablePanel");
			if (kt != null) kt = kt.FindChild("UIDraggablePanel");
			if (kt != null) {
				m_uiEquipUnitList = kt.gameObject.GetComponent<UIScrollView>();
				m_uiEquipUnitList.numMaintainActivate = 4;
			}
		}
		UIPanel listPanel = m_uiEquipUnitList.GetComponent<UIPanel>();
		m_squareOne = new Vector3(-5f, (((float)listPanel.height) / 2) - (m_fItemHeight / 2), 0);
		mListUnitItemEquipList = new List<UnitEquipListItem>();
		m_dicUnitUIDKey = new Dictionary<long, int>();
	}
	#endregion

	#region IGUIPage Functions
	public override void OnOpen() {
		base.OnOpen();
		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
	}
	public override void OnFocus() {
		base.OnFocus();
		m_uiItemInvenList.RefreshAll();
		RefreshEquipUnit();

		// After an evolution result, the page goes back to normal state and clicks the result's
		// slot so it becomes selected. Clearing ItemEvolResult makes this happen once per result.
		if (Info.ItemEvolResult != -1) {
			ChangeStateNormal();
			UnityEngine.Debug.Log(Info.m_eItemSlotState.ToString());
			FrameItemSlot putSlot = m_uiItemInvenList.GetSlot(Info.ItemEvolResult);
			if (putSlot != null) {
				putSlot.GetComponent<UIButtonMessage>().OnClick();
			}
			else {
				Debug.LogWarning("cannot found partslot " + Info.ItemEvolResult);
			}
			Info.ItemEvolResult = -1;
			Info.m_qItemShowMsgBox.Clear();
			return;
		}
	}
	public override void OnClose() {
		base.OnClose();
		ChangeStateNormal();
	}
	#endregion

	#region Function
	public void RefreshEquipUnit() {
		if (m_uiEquipUnitList == null) return;

		{
			// Units with no dictionary entry are logged and skipped, as are those flagged
			// m_bOnlyExp or m_bOnlyUpg.
			List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>> listSorted = new List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>>();
			foreach (JClass.JUnitInfo jUnit in Info.jAccountInfo.m_dictUnit.Values) {
				JDict.JDictUnitInfo dUnit = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(jUnit.m_sUnitID);
				if (dUnit == null) { Debug.LogError("Invalid Unit! DictUnitInfo is not exist! " + jUnit.m_nUnitUID); continue; }
				if (dUnit.m_bOnlyExp || dUnit.m_bOnlyUpg) { continue; }
				listSorted.Add(new KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>(jUnit, dUnit));
			}
			// Lineup units come first, then the rest in descending order by grade, over-limit,
			// upgrade level, experience and attribute.
			listSorted.Sort((KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> x, KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> y) => {
				JClass.JUnitInfo xJunit = x.Key;
				JClass.JUnitInfo yJunit = y.Key;
				JDict.JDictUnitInfo xDunit = x.Value;
				JDict.JDictUnitInfo yDunit = y.Value;

				bool bXin = Info.IsLineupUnit(xJunit.m_nUnitUID);
				bool bYin = Info.IsLineupUnit(yJunit.m_nUnitUID);
				if (bXin && !bYin) return -1;
				if (!bXin && bYin) return 1;

				if (xDunit.m_byGrade > yDunit.m_byGrade) { return -1; }
				if (xDunit.m_byGrade < yDunit.m_byGrade) { return 1; }
				if (xJunit.m_byOverLimit > yJunit.m_byOverLimit) { return -1; }
				if (xJunit.m_byOverLimit < yJunit.m_byOverLimit) { return 1; }
				if (xJunit.m_byUpgLv > yJunit.m_byUpgLv) { return -1; }
				if (xJunit.m_byUpgLv < yJunit.m_byUpgLv) { return 1; }
				if (xJunit.m_nUnitExp > yJunit.m_nUnitExp) { return -1; }
				if (xJunit.m_nUnitExp < yJunit.m_nUnitExp) { return 1; }
				if (xDunit.m_eAttribute > yDunit.m_eAttribute) { return -1; }
				if (xDunit.m_eAttribute < yDunit.m_eAttribute) { return 1; }
				return 0;
			});

			int i = 0;
			foreach (KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> pair in listSorted) {
				// Entries are placed row-major; e.g. with m_nAlignAmount 4, i = 6 gives row 1 and
				// column 2, so x = origin.x + 2 * width and y = origin.y - height.
				if (i >= mListUnitItemEquipList.Count) {
					int _row = i / m_nAlignAmount;
					int _col = i - (_row * m_nAlignAmount);
					float _x = m_squareOne.x + (m_fItemWidth * _col);
					float _y = m_squareOne.y - (m_fItemHeight * _row);

					GameObject newObj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameUnitEquipListItem"));
					newObj.name = "{index:" + i + "}";
					newObj.transform.parent = m_uiEquipUnitList.transform;
					newObj.transform.localPosition = new Vector3(_x, _y, 0);
					newObj.AddComponent<UIDragScrollView>().scrollView = m_uiEquipUnitList;

					mListUnitItemEquipList.Add(newObj.GetComponent<UnitEquipListItem>());
				}

				long junit_uid = pair.Key.m_nUnitUID;
				if (m_dicUnitUIDKey.ContainsKey(junit_uid)) m_dicUnitUIDKey[junit_uid] = i;
				else m_dicUnitUIDKey.Add(junit_uid, i);

				// -1 stands for an empty slot when the unit has no entry in m_dictItemEquip.
				long nWeaponUID = -1;
				long nAccessUID = -1;
				JClass.JItemEquipUID jItemEquipUID = new JClass.JItemEquipUID();
				if (Info.jAccountInfo.m_dictItemEquip.TryGetValue(junit_uid, out jItemEquipUID)) { nWeaponUID = jItemEquipUID.m_nWeaponUID; nAccessUID = jItemEquipUID.m_nAccessoryUID; }

				mListUnitItemEquipList[i].SetUnit(junit_uid);
				mListUnitItemEquipList[i].SetWeapon(nWeaponUID);
				mListUnitItemEquipList[i].SetAccessory(nAccessUID);
				mListUnitItemEquipList[i].SetScrollView(m_uiEquipUnitList);
				i++;
			}
		}
	}
	public void ChangeStateNormal() {
		ChangeState(FrameItemSlot.EState.eNormal);
	}
	public void ChangeState(FrameItemSlot.EState eNewState) {
		// The check is against Info's state rather than m_eState, so a state set elsewhere through
		// Info also counts as unchanged.
		if (Info.m_eItemSlotState == eNewState) return;
		m_eState = eNewState;
		foreach (UnitEquipListItem item in mListUnitItemEquipList) {
			item.SetState(eNewState);
		}
		Info.m_eItemSlotState = eNewState;

		// Returning to normal with an item selected captures that item's UID, clears the selection
		// and redraws only its inventory slot.
		if (m_eState == FrameItemSlot.EState.eNormal && Info._selectedItem != null) {
			long _selected_uid = Info._selectedItemUID;
			Info._selectedItem = null;

			m_uiItemInvenList.RefreshSlot(_selected_uid);
		}
		RefreshEquipUnit();
	}

	public void PlayEquipEffect(long nUnitUID, long nItemUID, string eff_name) {
		// UIDs that are not in the grid are ignored, so there is nothing to play the effect on.
		if (!m_dicUnitUIDKey.ContainsKey(nUnitUID)) { return; }
		int nListIdx = m_dicUnitUIDKey[nUnitUID];
		mListUnitItemEquipList[nListIdx].PlayEquipEffect(nItemUID, eff_name);
	}

	public void RemoveAllInven() {
		m_uiItemInvenList.RemoveAllInven();
	}

	public void RefreshAll() {
		m_uiItemInvenList.RefreshAll();
	}
	#endregion
}
