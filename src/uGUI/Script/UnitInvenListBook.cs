/*
 * Rebuilds the book grid from the unit table in a coroutine. It clears the old slots, waits a
 * frame, filters by attribute, sorts, and lays the slots out row by row from the panel's top-left.
 * Each slot's button carries its unit ID, which the select_book_unit handler passes to SelectUnit
 * to fill the book page. The handler is registered in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The unit book: every unit of the tables (one attribute or all) as slots; a tap (select_book_unit) shows the unit in PageBook.
public class UnitInvenListBook : Frame
{
	public float m_fItemWidth = 120f;
	public float m_fItemHeight = 120f;
	public int m_nAlignAmount = 5;

	public short sCurUnitID = -1;

	UIScrollView m_uiList;

	void Awake()
	{
		m_uiList = Any.GetChild<UIScrollView>(transform, "UIScrollView");
		EventSys.EventKey.RegisterRunable("select_book_unit", EventSelectBookUnit);
	}

	void OnDestroy()
	{
		EventSys.EventKey.UnregisterRunable("select_book_unit");
	}

	public override void Start()
	{
		base.Start();
		StartCoroutine(RefreshUnitInven(JDict.EUnitAttr.eALL));
	}

	public IEnumerator RefreshUnitInven(JDict.EUnitAttr eAttr)
	{
		Any.DestroyChilds(m_uiList.transform);
		yield return null;

		List<JDict.JDictUnitInfo> list = new List<JDict.JDictUnitInfo>();
		foreach (KeyValuePair<short, JDict.JDictUnitInfo> kv in JData.UnitList)
		{
			if (eAttr == JDict.EUnitAttr.eALL || kv.Value.m_eAttribute == eAttr)
				list.Add(kv.Value);
		}
		// Higher grade comes first, then lower unit ID. Grades 5, 5, 4 with IDs 30, 12, 7 come out
		// as 12, 30, 7.
		list.Sort(delegate(JDict.JDictUnitInfo x, JDict.JDictUnitInfo y)
		{
			if (x.m_byGrade != y.m_byGrade) return y.m_byGrade - x.m_byGrade;
			return x.m_sUnitID - y.m_sUnitID;
		});

		UIPanel panel = m_uiList.GetComponent<UIPanel>();
		// Center of the first slot: half a slot in from the panel's left and top edges.
		Vector3 squareOne = new Vector3(-1.0f * panel.width / 2 + m_fItemWidth / 2, panel.height / 2 - m_fItemHeight / 2, 0f);

		for (int i = 0; i < list.Count; ++i)
		{
			// With 5 slots per row, index 7 lands in row 1, column 2.
			int nRow = i / m_nAlignAmount;
			int nCol = i - nRow * m_nAlignAmount;

			GameObject go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameUnitResSlot"));
			go.name = "{index:" + i + "}";
			go.transform.parent = m_uiList.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(squareOne.x + m_fItemWidth * nCol, squareOne.y - m_fItemHeight * nRow, 0f);
			go.AddComponent<UIDragScrollView>().scrollView = m_uiList;

			go.GetComponent<FrameUnitResSlot>().SetDictUnitID(list[i].m_sUnitID);
			go.GetComponent<UIButtonMessage>().SetEventKey("select_book_unit", null, new float[] { list[i].m_sUnitID });
		}

		m_uiList.ResetPosition();

		// Keeps the current unit when it is still listed and otherwise shows the first sorted
		// unit. sCurUnitID starts at -1, so the first fill selects list[0].
		if (list.Count > 0 && !list.Exists(x => x.m_sUnitID == sCurUnitID))
			SelectUnit(list[0].m_sUnitID);
	}

	void EventSelectBookUnit(Transform transUnit, EventSys.EventKey key)
	{
		SelectUnit((short)key.values[0]);
	}

	void SelectUnit(short sUnitID)
	{
		JDict.JDictUnitInfo jDict = JData.GetUnitInfo(sUnitID);
		if (jDict == null)
			return;

		sCurUnitID = sUnitID;

		PageBook page = Info.pgBook;
		page.unit3D.viewMon = false;
		page.unit3D.unitUID = -1L;
		page.unit3D.infoUnit = jDict;
		page.unit3D.Refresh();
		page.frmUnitInfo.Refresh(jDict, 1);
	}
}
