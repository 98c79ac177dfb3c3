/*
 * Tower dungeon page that shows one list item per tower floor in a vertical scroll view, plus an
 * animated panel with the current and cleared floors. Awake caches the widgets, fills the floor
 * labels from Info.m_sCurTowerFloor and sets the PVP state to tower until OnDestroy restores the
 * default. OnFocus builds or refreshes the list. Update fades the floor panel in and, driven by
 * focusToCurFloor, scrolls once to the current floor a frame after LateUpdate arms it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageTower : GUIPage
{
	private UIScrollBar m_scrollBar;
	private UIScrollView m_scrollView;
	private UIDragScrollView m_dragScrollView;
	private UISprite	spOutline;
	private UILabel		lbFloorNow;
	private UILabel		lbFloorClear;
	private UILabel		lbDescNow;
	private UILabel		lbDescClear;
	private int			floorCnt;
	private float		timeToShowInfo;
	public	float		curFloor
	{
		get
		{
			if (m_scrollBar == null)
				return 0.0f;

			// Maps the scrollbar value onto 0 to 20: a value of 1 gives 0 and a value of 0.5 gives
			// 10.
			return 20.0f - (m_scrollBar.value * 20.0f);
		}
	}

	private int			focusToCurFloor;

	public float moveRate = 0.1f;
	private float m_fItemHeight = 220.0f;

	private List<TowerListItem>	mListTower = new List<TowerListItem>();
	#region MonoBehaviour
	private void Awake()
	{
		base.keyEscape = "page_close";
		Info.pgTower = this;
		Info.m_ePVPState = PagePVPList.EState.eTower;

		Transform grpTower = transform.FindChild("GrpTower");
		m_dragScrollView = Any.GetChild<UIDragScrollView>(grpTower, "UIDragScrollView");

		m_scrollView = Any.GetChild<UIScrollView>(m_dragScrollView.transform, "UIScrollView");
		m_scrollBar = Any.GetChild<UIScrollBar>(m_dragScrollView.transform, "VScroll");
		m_scrollView.numMaintainActivate = 7;

		mListTower.Clear();

		// Stage 1 of a one-shot scroll: LateUpdate moves it to 2, then the next Update places the
		// scrollbar and sets 0.
		focusToCurFloor = 1;

		// 타워 현재 층 정보 표시 관련 연출
		Transform grpMenuBottom = transform.FindChild("MenuBottomLeft");
		spOutline = Any.GetChild<UISprite>(grpMenuBottom, "Outline");
		lbFloorNow = Any.GetChild<UILabel>(grpMenuBottom, "FloorNow");
		lbFloorClear = Any.GetChild<UILabel>(grpMenuBottom, "FloorClear");
		lbDescNow = Any.GetChild<UILabel>(grpMenuBottom, "DescNow");
		lbDescClear = Any.GetChild<UILabel>(grpMenuBottom, "DescClear");

		// Above floor 100, a fixed string replaces the floor number and the description is hidden.
		if (Info.m_sCurTowerFloor > 100)
		{
			lbFloorNow.text = Strings.GetSTR("UI0753");
			lbDescNow.gameObject.SetActive(false);
		}
		else
		{
			lbFloorNow.text = Info.m_sCurTowerFloor.ToString();
			lbDescNow.gameObject.SetActive(true);
		}
		lbDescClear.text = Strings.GetSTR(Info.m_sCurTowerFloor == 1 ? "UI0743" : "UI0742");
		// Cleared-floor text: floor 1 shows nothing, floor 2 shows "1", and floor 5 shows "1~4".
		if (Info.m_sCurTowerFloor == 1)
			lbFloorClear.text = string.Empty;
		else if (Info.m_sCurTowerFloor == 2)
			lbFloorClear.text = "1";
		else
			lbFloorClear.text = "1~" + (Info.m_sCurTowerFloor - 1).ToString();
	}

	public override void OnOpen()
	{
		base.OnOpen();
		Info.m_eCurDunType = JDict.EDunType.eDunTower;
	}
	public override void OnFocus()
	{
		base.OnFocus();

		RefreshTowerList();
	}

	void OnDestroy()
	{
		Info.m_ePVPState = PagePVPList.EState.eDefault;
	}

	void AddBottom(Transform parent, float fPosY)
	{
		GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("TowerListBlock"));
		clone.name = "Dummy";
		clone.transform.parent = parent;
		clone.transform.localPosition = new Vector3(0, fPosY);
	}

	public void RefreshTowerList()
	{
		// -- 표시 갯수보다 적으면, 생성
		floorCnt = JData.Dungeon.m_dictTowerDungeonInfo.Count;
		System.Collections.IDictionaryEnumerator iter = (System.Collections.IDictionaryEnumerator)JData.Dungeon.m_dictTowerDungeonInfo.GetEnumerator();
		int nIndex = 0;
		iter.Reset();
		while (iter.MoveNext())
		{
			short sStageID = (short)iter.Key;
			JDict.JDictTowerDungeonInfo jTower = (JDict.JDictTowerDungeonInfo)iter.Value;

			// Items are created only when missing, and SetData rebinds every item on each refresh.
			// An item sits at 220 times its index, so the list stacks upward. Names count down, so
			// index 0 is named {index:99}. A dummy block is added 150 below the item at index 0
			// and 150 above the item at index 99.
			if (nIndex >= mListTower.Count)
			{
				float posY = m_fItemHeight * nIndex;

				GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("TowerListItem"));
				clone.name = "{index:" + (99 - nIndex) + "}";
				clone.transform.parent = m_scrollView.transform;
				clone.transform.localPosition = new Vector3(0, posY, 0);
				clone.AddComponent<UIDragScrollView>().scrollView = m_scrollView;

				mListTower.Add(clone.GetComponent<TowerListItem>());
				if (nIndex == 0)
					AddBottom(clone.transform, -150);
				else if (nIndex == 99)
					AddBottom(clone.transform, +150);
			}

			mListTower[nIndex].SetData(jTower);
			nIndex++;
		}
	}

	public void Update()
	{
		// The first Update records a start time. show is the elapsed time minus 1, capped at 1, so
		// the panel stays hidden for one second and fades in over the next. At 1.5 s show is 0.5
		// and the descriptions get 0.25. Setting -1 ends the fade.
		if(timeToShowInfo == 0.0f)
		{
			timeToShowInfo = Time.unscaledTime;
		}
		else if(timeToShowInfo > 0.0f)
		{
			float		showTime = Time.unscaledTime - timeToShowInfo - 1.0f;
			float		show = Mathf.Min(1.0f, showTime * 1.0f);
			spOutline.fillAmount = show;
			lbFloorNow.alpha = show;
			lbFloorClear.alpha = show;
			lbDescNow.alpha = show * 0.5f;
			lbDescClear.alpha = show * 0.5f;
			
			if (show >= 1.0f)
			{
				timeToShowInfo = -1.0f;
			}
		}

		if (focusToCurFloor == 2)
		{
			float maxOffset = (m_fItemHeight * floorCnt);
			float position = 90.0f / (300.0f + maxOffset);
			// Example: with 100 floors and current floor 12, the value is 1 - 10/100 = 0.9.
			m_scrollBar.value = 1.0f - (float)(Info.m_sCurTowerFloor - 2) / (float)floorCnt;

			focusToCurFloor = 0;
		}
	}

	public void LateUpdate()
	{
		if(focusToCurFloor == 1)
		{
			focusToCurFloor = 2;
		}
	}
	#endregion
}
