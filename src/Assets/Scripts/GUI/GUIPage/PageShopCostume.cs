/*
 * Costume shop page with two views: a grid of appearance initials (List) and a Preview made of an
 * owned-unit strip and a costume strip. Awake caches both views' scroll views and layout origins,
 * then shows the grid. Start fills the grid and resets the costume selection kept in Info.
 * ShowPreview switches views and rebuilds both strips from Info._selectedCosInitial. Slot objects
 * persist between refreshes: missing ones are created, existing ones are reconfigured, and the
 * strips destroy any surplus. The one-argument overloads only refresh matching slots in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageShopCostume : GUIPage {

	#region MEMBER

	private UIScrollView m_uiCostumeList;
	private float m_fItemWidth = 176.0f;
	private float m_fItemHeight = 216.0f;
	/// <summary>
	/// Grid column count: slot n goes to row n / 4 and column n % 4.
	/// </summary>
	private int m_nAlignAmount = 4;
	/// <summary>
	/// Centre of the top-left grid cell, found by moving half a panel left and up from the panel
	/// centre, then half an item back in.
	/// </summary>
	protected Vector3 m_squareOne = new Vector3();
	private List<FrameCosUnitSlot> mListCosUnitSlot = new List<FrameCosUnitSlot>();
	#endregion
	private void Awake_List(Transform trList)
	{
		Transform trCostumeList = trList.FindChild("CostumeList");
		m_uiCostumeList = Any.GetChild<UIScrollView>(trCostumeList, "ScrollView");
		UIPanel panel = m_uiCostumeList.GetComponent<UIPanel>();
		panel.depth = trList.GetComponent<UIPanel>().depth + 2;		//CO-0: Frame의 depth가 3이니까 2보다 커야 함.
		m_squareOne = new Vector3(-1.0f * panel.width / 2.0f + m_fItemWidth / 2.0f, panel.height / 2.0f - m_fItemHeight / 2.0f, 0.0f);
	}
	public void ListInit()
	{
		//-- 리스트의 Scroll View영역내에 왼쪽 상단부터 정사각형으로 빈 영역을 생성
		if (m_uiCostumeList == null)
			return;

		int nSlotIndex = 0;
		foreach (KeyValuePair<string, List<short>> kv in JData.Unit.m_dicInitialCostume)
		{
			// 코스튬 슬롯 생성
			if (mListCosUnitSlot.Count <= nSlotIndex)
			{
				int nLine = nSlotIndex / m_nAlignAmount;
				int nCol = nSlotIndex - (nLine * m_nAlignAmount);
				float x = m_squareOne.x + (m_fItemWidth * nCol);
				float y = m_squareOne.y - (m_fItemHeight * nLine);

				GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameCosUnitSlot"));
				clone.name = "{index:" + nSlotIndex + "}";
				clone.transform.parent = m_uiCostumeList.transform;
				clone.transform.localScale = new Vector3(1, 1, 1);
				clone.transform.localPosition = new Vector3(x, y, 0);
				clone.AddComponent<UIDragScrollView>().scrollView = m_uiCostumeList;

				FrameCosUnitSlot slot = clone.GetComponent<FrameCosUnitSlot>();
				slot.m_bSelectMode = true;
				mListCosUnitSlot.Add(slot);
			}

			// 유닛 외형 슬롯 설정
			string strKey = kv.Key.ToLower();
			List<short> listID = new List<short>();
			// An initial that no unit uses is logged and skipped without advancing nSlotIndex, so
			// the next key configures the same slot.
			if (!JData.Unit.m_dicInitialUnit.TryGetValue(strKey, out listID)
				|| listID.Count <= 0)
			{
				Debug.LogError("no unit can use this CostumeID! " + kv.Key);
				continue;
			}			
			mListCosUnitSlot[nSlotIndex].resInitial = strKey;
			++nSlotIndex;
		}
	}

	//--------------------------------------------------------------
	// PreviewList
	//--------------------------------------------------------------
	#region MEMBER
	private UIScrollView m_uiUnitScrView;
	private UIScrollView m_uiCostumeScrView;
	private UILabel m_uiEmpty;
	private float m_fUnitWidth = 176.0f;
	protected float m_posUnitX = 0.0f;
	private float m_fCostumeWidth = 196.0f;
	protected float m_posCostumeX = 0.0f;
	private List<FrameCosUnitSlot> mListPreviewSlot = new List<FrameCosUnitSlot>();
	private List<FrameCostumeSlot> mListCostumeSlot = new List<FrameCostumeSlot>();
	#endregion
	private void Awake_Preview(Transform trPreview)
	{
		//-- 왼쪽 리스트 PosX를 초기화 
		Transform trUnitList = trPreview.FindChild("UnitList");
		m_uiEmpty = Any.GetChild<UILabel>(trUnitList, "empty");
		m_uiUnitScrView = Any.GetChild<UIScrollView>(trUnitList, "ScrollView");
		UIPanel uiUnitPanel = m_uiUnitScrView.GetComponent<UIPanel>();
		uiUnitPanel.depth = 2;
		// X of the first unit slot: half a panel left of centre, then half a slot width back in.
		m_posUnitX = -1.0f * uiUnitPanel.width / 2.0f + m_fUnitWidth / 2.0f;

		//-- 오른쪽 리스트 PosX를 초기화
		Transform trCostumeList = trPreview.FindChild("PreviewList");
		m_uiCostumeScrView = Any.GetChild<UIScrollView>(trCostumeList, "ScrollView");
		UIPanel uiCostumePanel = m_uiCostumeScrView.GetComponent<UIPanel>();
		uiCostumePanel.depth = 2;
		m_posCostumeX = -1.0f * uiCostumePanel.width / 2.0f + m_fCostumeWidth / 2.0f;
	}
	public void UnitListRefresh()
	{
		// -- 왼쪽 리스트 리프레시
		if (m_uiUnitScrView == null)
			return;

		// -- 소유한 유닛 중 선택된 Initial과 같은 유닛을 표출한다.
		List<long> listOwnUnitUID = new List<long>();
		// Collects the UIDs of owned units whose dictionary entry has the selected initial; units
		// with no dictionary entry are skipped.
		foreach(KeyValuePair<long, JClass.JUnitInfo> kv in Info.jAccountInfo.m_dictUnit)
		{
			JDict.JDictUnitInfo jDictUnitInfo = JData.Unit.GetUnitInfo(kv.Value.m_sUnitID);
			if (jDictUnitInfo == null)
				continue;
			if (jDictUnitInfo.m_strResInitial != Info._selectedCosInitial)
				continue;
			listOwnUnitUID.Add(kv.Key);
		}

		// -- 표시 갯수보다 적으면, 생성
		int nPreviewIndex = 0;
		foreach (long nUnitUID in listOwnUnitUID)
		{
			// 프리뷰 슬롯 생성
			if (mListPreviewSlot.Count <= nPreviewIndex)
			{
				// Unit slots are laid out left to right, 176 apart from m_posUnitX, all at y 0.
				float x = m_posUnitX + (m_fItemWidth * nPreviewIndex);

				GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameCosUnitSlot"));
				clone.name = "{index:" + nPreviewIndex + "}";
				clone.transform.parent = m_uiUnitScrView.transform;
				clone.transform.localScale = new Vector3(1, 1, 1);
				clone.transform.localPosition = new Vector3(x, 0, 0);
				clone.AddComponent<UIDragScrollView>().scrollView = m_uiUnitScrView;

				FrameCosUnitSlot slot = clone.GetComponent<FrameCosUnitSlot>();
				mListPreviewSlot.Add(slot);
			}

			// 유닛 외형 슬롯 설정
			if (nUnitUID != -1)
				mListPreviewSlot[nPreviewIndex].unitUID = nUnitUID;
			else
				mListPreviewSlot[nPreviewIndex].resInitial = Info._selectedCosInitial;
			++nPreviewIndex;
		}
		// 남은 슬롯 제거
		while (nPreviewIndex < mListPreviewSlot.Count)
		{
			if (mListPreviewSlot[nPreviewIndex].gameObject != null)
				Destroy(mListPreviewSlot[nPreviewIndex].gameObject);
			mListPreviewSlot.RemoveAt(nPreviewIndex);
		}

		// The scroll position returns to its reset point, so a refreshed strip starts at its first
		// slot.
		m_uiUnitScrView.SetDragAmount(m_uiUnitScrView.relativePositionOnReset.x,
			m_uiUnitScrView.relativePositionOnReset.y, false);

		if (mListPreviewSlot.Count > 0)
		{
			// Replays the first slot's UI message, so the first listed unit is selected as though
			// it had been clicked.
			new EventSys.EventKey()
			{
				key = mListPreviewSlot[0].uiMessage.key,
				cmds = mListPreviewSlot[0].uiMessage.cmds,
				values = mListPreviewSlot[0].uiMessage.vals
			}.Run(null);
		}

		// The empty label shows only when the player owns no unit with the selected initial.
		if (listOwnUnitUID.Count == 0)
		{
			m_uiEmpty.gameObject.SetActive(true);
		}
		else if (m_uiEmpty.gameObject.activeSelf)
		{
			m_uiEmpty.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Refreshes only the slots bound to this unit UID and leaves the strip's layout as it is.
	/// </summary>
	public void UnitListRefresh(long nUnitUID)
	{
		for (int i = 0; i < mListPreviewSlot.Count; ++i)
			if (mListPreviewSlot[i].unitUID == nUnitUID)
				mListPreviewSlot[i].RefreshSlot();
	}
	public void CostumeListRefresh()
	{
		// -- 오른쪽 리스트 리프레시

		if (m_uiCostumeScrView == null)
			return;

		// -- Initial에 등록된 CostumeID리스트를 구함
		List<short> listCostumeID = new List<short>();
		// An unknown initial is logged and the method returns before any slot changes, so the
		// strip keeps its previous content.
		if (!JData.Unit.m_dicInitialCostume.TryGetValue(Info._selectedCosInitial, out listCostumeID))
		{
			Debug.LogError("Invalid Costume ResourceInitial! " + Info._selectedCosInitial);
			return;
		}

		List<string> listCostumeStr = new List<string>();
		// "default" always takes the first slot, followed by one shop key for each costume ID that
		// resolves; IDs that do not resolve are logged and dropped. Example: IDs 3 and 7 both
		// resolving give three slots at m_posCostumeX, +196 and +392.
		listCostumeStr.Add("default");
		foreach (short sCostumeID in listCostumeID)
		{
			string strCostumeKey = string.Empty;
			if(!JData.Shop.m_dicCostumeKey.TryGetValue(sCostumeID, out strCostumeKey))
			{
				Debug.LogError("Invalid CostumeID! " + sCostumeID);
				continue;
			}
			listCostumeStr.Add(strCostumeKey);
		}

		// -- 표시 갯수보다 적으면, 생성
		int nCostumeIndex = 0;
		foreach (string strCostumeKey in listCostumeStr)
		{
			// 코스튬 슬롯 생성
			if (mListCostumeSlot.Count <= nCostumeIndex)
			{
				float x = m_posCostumeX + (m_fCostumeWidth * nCostumeIndex);

				GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameCostumeSlot"));
				clone.name = "{index:" + nCostumeIndex + "}";
				clone.transform.parent = m_uiCostumeScrView.transform;
				clone.transform.localScale = new Vector3(1, 1, 1);
				clone.transform.localPosition = new Vector3(x, 0, 0);
				clone.AddComponent<UIDragScrollView>().scrollView = m_uiCostumeScrView;

				FrameCostumeSlot slot = clone.GetComponent<FrameCostumeSlot>();
				mListCostumeSlot.Add(slot);
			}

			// 코스튬 슬롯 설정
			if(strCostumeKey == "default")
				mListCostumeSlot[nCostumeIndex].SetDefault();
			else
				mListCostumeSlot[nCostumeIndex].SetProduct(strCostumeKey);
			++nCostumeIndex;
		}
		// 남은 슬롯 제거
		while (nCostumeIndex < mListCostumeSlot.Count)
		{
			if (mListCostumeSlot[nCostumeIndex].gameObject != null)
				Destroy(mListCostumeSlot[nCostumeIndex].gameObject);
			mListCostumeSlot.RemoveAt(nCostumeIndex);
		}

		m_uiCostumeScrView.SetDragAmount(m_uiCostumeScrView.relativePositionOnReset.x,
			m_uiCostumeScrView.relativePositionOnReset.y, false);
	}
	/// <summary>
	/// Finds slots by costume ID and refreshes only their equip state.
	/// </summary>
	public void CostumeListRefresh(short sCostumeID)
	{
		for (int i = 0; i < mListCostumeSlot.Count; ++i)
			if (mListCostumeSlot[i].GetCostumeID() == sCostumeID)
				mListCostumeSlot[i].RefreshEquip();
	}

	#region MONOBEHAVIOUR
	public void Awake()
	{
		base.keyEscape = "page_close";
		Info.pgCostume = this;

		m_trList = transform.FindChild("List");
		Awake_List(m_trList);
		m_trPreview = transform.FindChild("Preview");
		Awake_Preview(m_trPreview);

		// The page opens on the grid view, and Start then fills it.
		ShowList();
	}

	public override void Start()
	{
		base.Start();

		ListInit();

		// 변수 초기화
		Info._selectedCosInitial = "-";
		Info._selectedCostumeID = -1;

		Info._selectedCosUnitID = -1;
		Info._selectedCosUnitUID = -1;
		Info.m_dicCostumePreview.Clear();
	}
	#endregion

	#region FUNCTION
	private Transform m_trPreview;
	private Transform m_trList;
	public void ShowPreview()
	{
		// Dragging in the costume world is enabled only while the preview is showing; ShowList
		// turns it off again.
		WorldCostume.single.m_bDragEnable = true;
		m_trList.gameObject.SetActive(false);
		m_trPreview.gameObject.SetActive(true);

		// Both strips are rebuilt on every entry, so they follow the current
		// Info._selectedCosInitial.
		UnitListRefresh();
		CostumeListRefresh();
	}
	public void ShowList()
	{
		WorldCostume.single.m_bDragEnable = false;
		m_trList.gameObject.SetActive(true);
		m_trPreview.gameObject.SetActive(false);
	}
	#endregion
}
