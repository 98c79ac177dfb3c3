/*
 * Lays out the player's unit inventory as a grid of party slots inside an NGUI scroll view, filled
 * from the account's unit dictionary after filtering and sorting. RefreshUnitInven creates a slot
 * object the first time an index is reached and reuses it on later refreshes. It then fills the
 * slots in sorted order and records each unit UID's slot index in m_dicIndexKey, which GetSlot and
 * RefreshSlot look up. IsFilter decides which units a given screen hides, and nSortDesc flips the
 * whole sort order. RemoveAllInven empties the slot lists and destroys the scroll view's children,
 * so the next refresh rebuilds them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitInvenList : Frame {
    public enum EFilterType {
        eNone,
        eLevelup,
        eUpgrade,
        eEvolution,
        eOverlimit,
    };

    // 속성.
    /// <summary>
    /// filter type.
    /// </summary>
    public EFilterType eFilter { set { m_eFilter = value; } }
    /// <summary>
    // 표시할 슬롯 크기
    /// </summary>
    public float m_fItemWidth;
    /// <summary>
    // 표시할 슬롯 크기
    /// </summary>
    public float m_fItemHeight;
    /// <summary>
    // 줄 수
    /// </summary>
    public int m_nAlignAmount;
    /// <summary>
    // 빈 슬롯을 숨길 것인가?
    /// </summary>
    [HideInInspector]
    public bool m_bHideEmpty = false;
    /// <summary>
    // 슬롯 갯수 표시
    /// </summary>
    [HideInInspector]
    public bool m_bShowCnt = false;


    // 태그
    private UILabel uiState;

    // 속성
    private int m_nSlotCount;

    /// <summary>
    /// This is the local centre of the top-left grid cell. For a 500-wide panel and 100-wide items,
    /// x is -250 + 50 = -200.
    /// </summary>
    protected Vector3 m_squareOne;

    // 콤포넌트
    private UILabel			            m_uiTitle;
    private UIScrollView	            m_uiUnitInven;

    /// <summary>
    /// Maps a unit UID to its slot index. Entries are added or overwritten by RefreshUnitInven and
    /// are not removed here.
    /// </summary>
    private Dictionary<long, int> m_dicIndexKey;
    private List<FramePartySlot> mListInvenSlot;
    private List<GameObject> m_listUnitInven;
    // 필터링
    private EFilterType m_eFilter;

    // 자동 정렬.
    private UISprite m_uiSortIcon;

    // 튜토리얼 중에 생성되었나?
    private bool bIsTutorialSlot = true;

    // 정렬 오름차순/내림차순
    private int nSortDesc = 1;
    /// <summary>
    /// The true setting is stored as 1 and false as -1. Every comparator result is multiplied by
    /// this value, so -1 reverses the whole order.
    /// </summary>
    public bool sortDesc
    {
        get { return nSortDesc == 1; }
        set
        {
            if (value) nSortDesc = 1;
            else nSortDesc = -1;
        }
    }

    public bool activeSortButton
    {
        set {
            // The sort button and its icon are toggled separately; either one may be missing.
            Transform tr = transform.FindChild("BtnSort");

            if (tr != null) {
                tr.gameObject.SetActive(value);
            }

            if( m_uiSortIcon != null ) {
                m_uiSortIcon.gameObject.SetActive(value);
            }
        }
    }

	public void Awake() {
        m_dicIndexKey       = new Dictionary<long, int>();
        mListInvenSlot      = new List<FramePartySlot>();
        m_listUnitInven     = new List<GameObject>();

        m_uiTitle           = Any.GetChild<UILabel>(transform, "StateLabel");
        Transform DragView  = transform.FindChild("UIDragScrollView");

        if ( DragView != null ) {
            m_uiUnitInven = Any.GetChild<UIScrollView>(DragView, "UIScrollView");
            // numMaintainActivate is set to 12 on the scroll view.
            m_uiUnitInven.numMaintainActivate = 12;
        }

        UIPanel panel = m_uiUnitInven.GetComponent<UIPanel>();
        // The slot grid is positioned from this origin in RefreshUnitInven.
        m_squareOne = new Vector3(-1.0f * panel.width / 2 + m_fItemWidth / 2, panel.height / 2 - m_fItemHeight / 2, 0f);

        // This uses the same child name as m_uiTitle, and RefreshUnitInven overwrites the title
        // text.
        uiState         = Any.GetChild<UILabel>(transform, "StateLabel");

        m_eFilter = EFilterType.eNone;

        // 정렬.
        Transform tr = transform.FindChild("BtnSort");
        if (tr != null ) {
            m_uiSortIcon = Any.GetChild<UISprite>(tr, "icon");
        }
	}

	public override void Start() {
		base.Start();
		ShowState(FramePartySlot.EState.eNormal);
	}

	// 액션
	private void ShowState(FramePartySlot.EState eState) {
        uiState.text            = eState.ToString();
	}

    public void RefreshUnitInven() {
        if (m_uiUnitInven == null)
            return;

        m_nSlotCount = JData.MAX_UNIT_INVEN;

        string invenString = Strings.GetSTR ("UI0040");

        // 슬롯 갯수 표시
        if (m_bShowCnt) {
            string cntColor = "[0088ff]";
            // The count turns red once the unit total reaches the maximum. For example, 30 units
            // with a maximum of 30 shows red "(30/30)".
            if (Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN) {
                cntColor = "[ff0000]";
            }
            invenString = invenString + "\n" + cntColor + " (" + Info.jAccountInfo.m_dictUnit.Count.ToString() + "/" + JData.MAX_UNIT_INVEN.ToString() + ")";
        }
        // 슬롯 갯수 표시

        m_uiTitle.text     = invenString;

        List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>> list = new List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>>();
        var it = Info.jAccountInfo.m_dictUnit.GetEnumerator();
        while (it.MoveNext()) {
            JClass.JUnitInfo jUnitInfo = it.Current.Value;

            JDict.JDictUnitInfo jDictUnitInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(jUnitInfo.m_sUnitID);
            // Units with no dictionary entry are logged and skipped rather than shown.
            if (jDictUnitInfo == null) {
                Debug.LogError("Invalid Unit! DictUnitInfo is not exist! " + jUnitInfo.m_nUnitUID);
                continue;
            }

            // IsFilter returns true for units that should be hidden on the current screen.
            if (m_eFilter != EFilterType.eNone && IsFilter(jUnitInfo)) {
                continue;
            }
            list.Add(new KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>(jUnitInfo, jDictUnitInfo));
        }

        // Ties are broken tier by tier. Only-exp units go after the rest, then only-upgrade units
        // after the rest. Next come the representative unit first, lineup units before others,
        // then higher grade, overlimit, upgrade level, experience and attribute. A result of 0
        // means all tiers are equal.
        list.Sort(delegate(KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> x, KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> y) {
            JClass.JUnitInfo unit1 = x.Key;
            JClass.JUnitInfo unit2 = y.Key;
            JDict.JDictUnitInfo dict1 = x.Value;
            JDict.JDictUnitInfo dict2 = y.Value;

            // 경험치만 가능한 캐릭터는 마지막자리로 내림
            if (!dict1.m_bOnlyExp && dict2.m_bOnlyExp) return -1 * nSortDesc;
            if (dict1.m_bOnlyExp && !dict2.m_bOnlyExp) return 1 * nSortDesc;

            // 진급만 가능한 캐릭터는 마지막자리로 내림
            if (!dict1.m_bOnlyUpg && dict2.m_bOnlyUpg) return -1 * nSortDesc;
            if (dict1.m_bOnlyUpg && !dict2.m_bOnlyUpg) return 1 * nSortDesc;

            long representUnitUID = Info.jAccountInfo.m_nRepresentUnitUID;

            // 대표 캐릭터가 있으면 젤 먼저 보여줌
            if (unit1.m_nUnitUID == representUnitUID && unit2.m_nUnitUID != representUnitUID)	return -1 * nSortDesc;
            if (unit1.m_nUnitUID != representUnitUID && unit2.m_nUnitUID == representUnitUID)	return 1 * nSortDesc;

            // 파티에 편성되있으면 먼저 보여줌
            bool unit1Lineup = Info.IsLineupUnit(unit1.m_nUnitUID);
            bool unit2Lineup = Info.IsLineupUnit(unit2.m_nUnitUID);
            if (unit1Lineup && !unit2Lineup) return -1 * nSortDesc;
            if (!unit1Lineup && unit2Lineup) return 1 * nSortDesc;


            // 등급이 높으면 먼저 10 > 9 > 8
            if (dict1.m_byGrade > dict2.m_byGrade) return -1 * nSortDesc;
            if (dict1.m_byGrade < dict2.m_byGrade) return 1 * nSortDesc;

            // 오버리밋 단계가 높으면 먼저
            if (unit1.m_byOverLimit > unit2.m_byOverLimit) return -1 * nSortDesc;
            if (unit1.m_byOverLimit < unit2.m_byOverLimit) return 1 * nSortDesc;

            // 속성진화 단계가 먼저
            if (unit1.m_byUpgLv > unit2.m_byUpgLv) return -1 * nSortDesc;
            if (unit1.m_byUpgLv < unit2.m_byUpgLv) return 1 * nSortDesc;

            // 경험치가 높으면 먼저
            if (unit1.m_nUnitExp > unit2.m_nUnitExp) return -1 * nSortDesc;
            if (unit1.m_nUnitExp < unit2.m_nUnitExp) return 1 * nSortDesc;

            // 속성별로 정렬
            if (dict1.m_eAttribute > dict2.m_eAttribute) return -1 * nSortDesc;
            if (dict1.m_eAttribute < dict2.m_eAttribute) return 1 * nSortDesc;
            return 0;
        }
        );

        // 정렬.
        if( m_uiSortIcon != null ) {
            // The icon is flipped 180 degrees when the order is reversed.
            if( nSortDesc > 0 ) {
                m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            else {
                m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }
        }
        // 정렬.

        int i = 0;

        IEnumerator listIt = list.GetEnumerator();
        listIt.Reset();
        // With no filter the loop runs one step past the slot count, to place the add-unit slot at
        // index m_nSlotCount. Filtered views stop before it, so they never show that slot.
        while (m_eFilter == EFilterType.eNone ? (i <= m_nSlotCount) : (i < m_nSlotCount)) {
            // The loop also stops at the extend-slot limit, even when it is below the slot count.
            if (i == JData.Statics.m_byUnitMaxExtendSlot)
            {
                break;
            }
            // 마지막에 상점칸.
            bool end = false;
            if (i == m_nSlotCount) {
                end = true;
            }

            // Slot objects are created only for indices not built before, so repeated refreshes
            // reuse them. For i = 7 with 5 per row, RowNum is 1 and ColNum is 2.
            if (m_listUnitInven.Count <= i) {
                GameObject go = null;

                int RowNum = i / m_nAlignAmount;
                int ColNum = i - RowNum * m_nAlignAmount;				

                float x = m_squareOne.x + m_fItemWidth * ColNum;
                float y = m_squareOne.y - m_fItemHeight * RowNum;

                if (end) {
                    go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameAddUnitSlot"));
                } else {
                    go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FramePartySlot"));
                }

                go.name = "{index:" + i + "}";
                go.transform.parent = m_uiUnitInven.transform;
                go.transform.localPosition = new Vector3(x, y, 0);
                go.AddComponent<UIDragScrollView>().scrollView = m_uiUnitInven;

                m_listUnitInven.Add(go);

                // The add-unit slot has no FramePartySlot. Stopping here keeps mListInvenSlot
                // indices equal to grid indices.
                if( end ) {
                    break;
                }

                mListInvenSlot.Add(go.GetComponent<FramePartySlot>());
                mListInvenSlot[i].Init(i, -1);
                mListInvenSlot[i].m_bIsInven = true;
            }

            // 시프트 할 것이 없으면 그만
            if (end) {
                break;
            }

            long nObjectKey = -1;
            // When sorted units run out, the remaining slots receive -1 and show as empty.
            if (listIt.MoveNext()) {
                nObjectKey = ((KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>)listIt.Current).Key.m_nUnitUID;
            }
            mListInvenSlot[i].SetUnit(nObjectKey);
            if (nObjectKey != -1) {
                if (m_dicIndexKey.ContainsKey(nObjectKey) == false) {
                    m_dicIndexKey.Add(nObjectKey, i);
                } else {
                    m_dicIndexKey[nObjectKey] = i;
                }

                // 유닛 인벤토리에서 가장 앞의 칸을 차지한 유닛이 대표/파티 유닛이 자정리라면 튜토리얼에서 사용하는 UI 이름을 사용하도록
                // 계속 슬롯을 생성하다가 이 조건에 만족하는 슬롯을 만나면 튜토리얼에서 사용할 수 있도록 이름을 변경해준다. 최초 1회만.
                if( bIsTutorialSlot && !Info.IsCurLineupUnit(nObjectKey) ) {
                    bIsTutorialSlot = false;
                    mListInvenSlot[i].name = "FramePartySlot";
                    SceneSys.JTuto.obj.addTutoBtn = mListInvenSlot[i].transform;
                }
            }

            i++;
        }
    }

    public FramePartySlot GetSlot(long nUnitUID) {
        int index = -1;
        // Unknown UIDs give null. A UID found in the map returns the slot at its last recorded
        // index.
        if (m_dicIndexKey.TryGetValue(nUnitUID, out index) == false) {
            return null;
        }
        return mListInvenSlot[index];
    }

    public void RefreshSlot(long nUnitUID) {
        int index = -1;
        if (m_dicIndexKey.TryGetValue(nUnitUID, out index) == false) {
            return;
        }
        mListInvenSlot[index].Refresh();
    }

    public void SetState(FramePartySlot.EState eNewState) {
        // This touches only slots that exist, and never the add-unit slot past m_nSlotCount.
        for (int i = 0; i < m_nSlotCount; ++i) {
            if (mListInvenSlot.Count <= i) {
                break;
            }
            mListInvenSlot[i].slotState = eNewState;
        }
    }

    /// <summary>
    /// A return of true means the unit is hidden; false keeps it. A selected unit of -1 means none
    /// is selected.
    /// </summary>
    public bool IsFilter(JClass.JUnitInfo jUnitInfo) {
        long nCurrentUnitUID = -1;
        if (Info._selectedUnit != null) {
            nCurrentUnitUID = Info._selectedUnitUID;
        }

        switch (m_eFilter) {
            case EFilterType.eLevelup:
            case EFilterType.eUpgrade:
                //파티에 있거나 현재 합성중인 캐릭터는 제외
                if (Info.IsLineupUnit(jUnitInfo.m_nUnitUID)) {
                    return true;
                }
                if (nCurrentUnitUID == jUnitInfo.m_nUnitUID) {
                    return true;
                }

                // 경험치만 먹는 플레이어블들은 제외.
                JDict.JDictUnitInfo jDictUnitInfo = JData.Unit.GetUnitInfo (jUnitInfo.m_sUnitID);
                if (jDictUnitInfo != null) {
                    // Upgrade screens hide only-exp units, and level-up screens hide only-upgrade
                    // units.
                    if (m_eFilter == EFilterType.eUpgrade && jDictUnitInfo.m_bOnlyExp == true) {
                        return true;
                    } else if (m_eFilter == EFilterType.eLevelup && jDictUnitInfo.m_bOnlyUpg == true) {
                        return true;
                    }
                }
                break;

            case EFilterType.eEvolution:
                //진화 가능한 캐릭터가 아니면 제외
                if (!Info.CheckEvolution(jUnitInfo.m_nUnitUID)) {
                    return true;
                }

                //이미 재료에 추가된 놈도 친구 제외
                if ((Info.UnitEvolMat1 != -1 && Info.UnitEvolMat1 == jUnitInfo.m_nUnitUID) || (Info.UnitEvolMat2 != -1 && Info.UnitEvolMat2 == jUnitInfo.m_nUnitUID)) {
                    return true;
                }

                //재화가 같은 놈만 가능
                if ((Info.UnitEvolMat1 != -1 && !Info.IsSameGrade(Info.UnitEvolMat1, jUnitInfo.m_nUnitUID)) || (Info.UnitEvolMat2 != -1 && !Info.IsSameGrade(Info.UnitEvolMat2, jUnitInfo.m_nUnitUID))) {
                    return true;
                }

                //속성이 같은 놈만 가능
                if ((Info.UnitEvolMat1 != -1 && !Info.IsSameAttribute(Info.UnitEvolMat1, jUnitInfo.m_nUnitUID)) || (Info.UnitEvolMat2 != -1 && !Info.IsSameAttribute(Info.UnitEvolMat2, jUnitInfo.m_nUnitUID))) {
                    return true;
                }
                break;

            case EFilterType.eOverlimit:
                //합성중인 친구는 제외
                if (nCurrentUnitUID == jUnitInfo.m_nUnitUID) {
                    return true;
                }

                //오버리밋은 같은 놈만 합성 가능
                JClass.JUnitInfo jTargetUnitInfo = new JClass.JUnitInfo();
                // This applies only when the selected unit is found. Any unit with a different
                // unit ID is then hidden, so only copies of the same unit remain.
                if (Info.UnitGetInfo(nCurrentUnitUID, out jTargetUnitInfo) && jTargetUnitInfo.m_sUnitID != jUnitInfo.m_sUnitID) {
                    return true;
                }
                break;
        }

        return false;
    }

    public void RemoveAllInven() {
        if (m_uiUnitInven == null)
            return;

        if (m_listUnitInven.Count > 0) {
            m_listUnitInven.Clear();
        }

        if (mListInvenSlot.Count > 0) {
            mListInvenSlot.Clear();
        }

        // Unity's Destroy takes effect at the end of the frame, so childCount stays the same while
        // this index loop runs.
        for (int idx = 0; idx < m_uiUnitInven.transform.childCount; idx++) {
            Destroy(m_uiUnitInven.transform.GetChild(idx).gameObject);
        }
    }

    public void PlayLineupEffect(int idx, string eff_name)
    {
        // Indices past the created slots are ignored.
        if (idx >= mListInvenSlot.Count) return;

        EffectSys.EffGUICreator eff_gui = mListInvenSlot[idx].GetComponent<EffectSys.EffGUICreator>();
        if (eff_gui)
        {
            eff_gui.eff_name = eff_name;
            // Toggling the component off and on makes Unity run OnDisable and OnEnable again, so
            // the effect fires with the name just set.
            eff_gui.enabled = false;
            eff_gui.enabled = true;
        }
    }

    public void ScrollInit() {
        // Scrolls back to the reset position the scroll view is configured with.
        m_uiUnitInven.SetDragAmount(m_uiUnitInven.relativePositionOnReset.x, m_uiUnitInven.relativePositionOnReset.y, false);
    }
}
