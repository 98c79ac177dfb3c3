/*
 * Builds a scrollable grid of item slots from the account's item dictionary. RefreshAll first
 * drops items the active filter mode rejects, then sorts the rest with a multi-key comparator.
 * Slot objects are created lazily and reused across refreshes. m_dicIndexKey maps an item UID to
 * its slot index so GetSlot and RefreshSlot can reach one slot without a full rebuild. Awake must
 * run before RefreshAll, because it creates the collections and computes the grid origin.
 * RemoveAllInven destroys the slot objects so the next RefreshAll rebuilds them from scratch.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInvenList : Frame
{
    /// <summary>
    /// Chooses which IsFilter rules apply; eNone shows every item and also allows the trailing
    /// add-slot button.
    /// </summary>
    public enum EFilterType : int
    {
        eNone = 0,
        eUpgrade,
        eEvolution,
        eOverlimit
    }

    //slots
    public float m_fItemWidth;
    public float m_fItemHeight;
    public int   m_nAlignAmount;
    /// <summary>
    /// Local position of the top-left slot's center inside the scroll panel; every slot position is
    /// an offset from it.
    /// </summary>
    protected Vector3 m_squareOne;
    [HideInInspector]
    public bool m_bHideEmpty = false;
    [HideInInspector]
    public bool m_bShowCnt = false;

    int m_nSlotCount;
    UILabel m_uiTitle;

    UIScrollView m_uiItemInven;
    Dictionary<long, int> m_dicIndexKey;
    List<FrameItemSlot> mListItemSlot;
    List<GameObject> m_listItemInven;

    EFilterType m_eFilter;

    UISprite m_uiSortIcon = null;

    /// <summary>
    /// Set before calling RefreshAll; it changes both the IsFilter rules and the loop bound that
    /// decides whether the add-slot button appears.
    /// </summary>
    public EFilterType eFilter { set { m_eFilter = value; } }

    bool bIsTutorialSlot = true;
    /// <summary>
    /// Every non-zero comparator result is multiplied by this, so -1 reverses the whole order
    /// rather than a single key.
    /// </summary>
    int nSortDesc = 1; // 1 or -1

    public bool sortDesc
    {
        get { return nSortDesc == 1; }
        set {
            if (value == true)  nSortDesc = 1;
            else                nSortDesc = -1;
        }
    }

    public bool activeSortButton
    {
        set {
            Transform tfSortButton = transform.FindChild("BtnSort");
            if (tfSortButton != null) tfSortButton.gameObject.SetActive(value);
            if (m_uiSortIcon != null) m_uiSortIcon.gameObject.SetActive(value);
        }
    }

    public void Awake()
    {
        m_dicIndexKey = new Dictionary<long, int>();
        mListItemSlot = new List<FrameItemSlot>();
        m_listItemInven = new List<GameObject>();     

        Transform tDragView = transform.FindChild("UIDragScrollView");
        if (tDragView != null) {
            m_uiItemInven = Any.GetChild<UIScrollView>(tDragView, "UIScrollView");
            m_uiItemInven.numMaintainActivate = 16;
        }

        UIPanel jPanel = m_uiItemInven.GetComponent<UIPanel>();

        // Puts the scroll panel two depth steps above this frame's widget so the slots draw over
        // it.
        jPanel.depth = GetComponent<UIWidget>().depth + 2;

        m_uiTitle = Any.GetChild<UILabel>(transform, "LabelTitle");

        // Centers the first slot in the panel's top-left cell, e.g. a 400x300 panel with 100x100
        // items gives (-150, 100, 0).
        m_squareOne = new Vector3(-1.0f * jPanel.width / 2.0f + m_fItemWidth / 2.0f,
                                   jPanel.height / 2.0f      - m_fItemHeight / 2.0f, 0);

        Transform trSortButton = transform.FindChild("BtnSort");
        if (trSortButton != null) {
            m_uiSortIcon = Any.GetChild<UISprite>(trSortButton, "icon");
        }
    }

    public void RefreshAll()
    {
        if (m_uiItemInven == null)
            return;

        // Slot capacity; the title count and the loop bound below both use it.
        m_nSlotCount = JData.MAX_ITEM_INVEN;

        string strTitle = Strings.GetSTR("UI0038");
        if (m_bShowCnt == true) {
            // NGUI color tags: blue normally, red once the item count reaches the capacity.
            string strColor = "[0088ff]";
            if (Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN)
                strColor = "[ff0000]";
            strTitle += "\n" + strColor + " (" + Info.jAccountInfo.m_dictItem.Count.ToString () +
                "/" + JData.MAX_ITEM_INVEN.ToString () + ")";
        }

        m_uiTitle.text = strTitle; 

        List<KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>> listItemInfo
            = new List<KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>>();
        var itemEnum = Info.jAccountInfo.m_dictItem.GetEnumerator();
        while (itemEnum.MoveNext()) {
            JClass.JItemInfo jItemInfo = itemEnum.Current.Value;
            JDict.JDictItemInfo jDictItemInfo = JData.Item.GetItemInfo(jItemInfo.m_sItemID);
            // Items with no dictionary entry are logged and skipped, so they get no slot.
            if (jDictItemInfo == null) {
                Debug.LogError("Invalid Item! DictItemInfo is not exist! " + jItemInfo.m_sItemID);
                continue;
            }

            if (m_eFilter != EFilterType.eNone && IsFilter(jItemInfo))
                continue;

            KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo> pair
                = new KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>(jItemInfo, jDictItemInfo);
            listItemInfo.Add(pair);
        }

        // Priority: items without m_bOnlyUpg first, then equipped, then higher grade, overlimit
        // and upgrade level, then lower element type. Ties return 0, and List.Sort is not stable,
        // so tied items may swap between refreshes.
        listItemInfo.Sort(delegate(KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo> x,
                                   KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo> y)
        {
            //get variable from key value pair
            JClass.JItemInfo  jItemInfo_X       = x.Key;
            JDict.JDictItemInfo jDictItemInfo_X = x.Value;
            JClass.JItemInfo  jItemInfo_Y       = y.Key;
            JDict.JDictItemInfo jDictItemInfo_Y = y.Value;

            //sort by onlyupg
            if (!jDictItemInfo_X.m_bOnlyUpg && jDictItemInfo_Y.m_bOnlyUpg)
                return (-1) * nSortDesc;
            else if (jDictItemInfo_X.m_bOnlyUpg && !jDictItemInfo_Y.m_bOnlyUpg)
                return (1) * nSortDesc;

            //sort by equipped
            bool xEquip = Info.IsEquipItem(jItemInfo_X.m_nItemUID);
            bool yEquip = Info.IsEquipItem(jItemInfo_Y.m_nItemUID);
            if (xEquip != yEquip)
                return (xEquip == true ? -1 : 1) * nSortDesc;

            //sort by grade
            //1 -> 2 -> 3 -> 4 -> 5 -> 6
            if (jDictItemInfo_X.m_byGrade > jDictItemInfo_Y.m_byGrade)
                return (-1) * nSortDesc;
            else if (jDictItemInfo_X.m_byGrade < jDictItemInfo_Y.m_byGrade)
                return (1) * nSortDesc;
           
            //sort by overlimit
            if (jItemInfo_X.m_byOverLimit > jItemInfo_Y.m_byOverLimit)
                return (-1) * nSortDesc;
            else if (jItemInfo_X.m_byOverLimit < jItemInfo_Y.m_byOverLimit)
                return (1) * nSortDesc;

            //sort by upgrade
            if (jItemInfo_X.m_byUpgLv > jItemInfo_Y.m_byUpgLv)
                return (-1) * nSortDesc;
            else if (jItemInfo_X.m_byUpgLv < jItemInfo_Y.m_byUpgLv)
                return (1) * nSortDesc;

            //sort by element type
            if (jDictItemInfo_X.m_eType > jDictItemInfo_Y.m_eType)
                return (1) * nSortDesc;
            else if (jDictItemInfo_X.m_eType < jDictItemInfo_Y.m_eType)
                return (-1) * nSortDesc;
            
            return 0;
        });

        // The icon points one way for descending order and is turned 180 degrees for ascending.
        if (m_uiSortIcon != null) {
            if (nSortDesc > 0) {
                m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            else {
                m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }
        }

        int nIdx = 0;
        var itemInfoEnum = listItemInfo.GetEnumerator();

        // Without a filter the index runs one past capacity so index m_nSlotCount can become the
        // add-slot button; with a filter it stops at capacity. For example, capacity 100 and
        // extend limit 120 gives item slots 0..99 and the add slot at 100. If the limit equals
        // 100, the break below fires first and no add slot is made.
        while ((m_eFilter == EFilterType.eNone) ? nIdx <= m_nSlotCount : nIdx < m_nSlotCount) {
            if (nIdx == (int)JData.Statics.m_byUnitMaxExtendSlot)
                break;

            bool bAddItemSlot = false;
            if (nIdx == m_nSlotCount && nIdx < (int)JData.Statics.m_byUnitMaxExtendSlot) {
                bAddItemSlot = true;
            }

            // Slots are only created when the list is shorter than the index; on later refreshes
            // existing slots are reused and only their contents change.
            if (m_listItemInven.Count <= nIdx) {
                GameObject goSlot = null;
                // Row is the index divided by m_nAlignAmount and column is the remainder, e.g. 5
                // per row and index 7 gives row 1, column 2, so x = origin.x + 2 * width and y =
                // origin.y - height.
                int nModSlot = nIdx / m_nAlignAmount;
                int nIdxMod = nIdx - nModSlot * m_nAlignAmount;
                float fPosX = m_squareOne.x + m_fItemWidth * nIdxMod;
                float fPosY = m_squareOne.y - m_fItemHeight * nModSlot;

                if (bAddItemSlot) {
                    goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameAddItemSlot"));
                }
                else {
                    goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));
                }

                goSlot.name = "{index:" + nIdx + "}";
                goSlot.transform.parent = m_uiItemInven.transform;
                goSlot.transform.localScale = new Vector3(1, 1, 1);
                goSlot.transform.localPosition = new Vector3(fPosX, fPosY, 0);
                goSlot.AddComponent<UIDragScrollView>().scrollView = m_uiItemInven;

                m_listItemInven.Add(goSlot);

                // The add-slot object is never added to mListItemSlot, so that list holds only
                // item slots and its indices match m_listItemInven for them.
                if (bAddItemSlot)
                    break;

                // Set Actions
                FrameItemSlot slot = goSlot.GetComponent<FrameItemSlot>();
                slot.m_bIsInven = true;
                mListItemSlot.Add(slot);
                // Fresh slots start empty (-1 UIDs) until SetItem fills them below.
                mListItemSlot[nIdx].Init(nIdx, -1L, -1L);
            }

            if (bAddItemSlot)
                break;

            // Once the sorted list runs out, the remaining slots get -1 and show as empty.
            long nItemUID = -1L;
            if (itemInfoEnum.MoveNext() == true) {
                nItemUID = itemInfoEnum.Current.Key.m_nItemUID;
            }
            mListItemSlot[nIdx].SetItem(nItemUID);


            // Records where each item landed so GetSlot and RefreshSlot can find it by UID.
            if (nItemUID != -1L) {
                if (m_dicIndexKey.ContainsKey(nItemUID) == false)
                    m_dicIndexKey.Add(nItemUID, nIdx);
                else
                    m_dicIndexKey[nItemUID] = nIdx;

                // The first unequipped item shown is renamed and handed to the tutorial as its
                // button; the flag is never reset, so this happens only once per instance.
                if (bIsTutorialSlot == true && Info.IsEquipItem(nItemUID) == false) {
                    bIsTutorialSlot = false;
                    mListItemSlot[nIdx].name = "FrameItemSlot";
                    SceneSys.JTuto.obj.addTutoBtn = mListItemSlot[nIdx].transform;
                }
            }

            ++nIdx;
        }
    } //RefreshAll()

    /// <summary>
    /// Returns null when the UID was not placed by a RefreshAll call.
    /// </summary>
    public FrameItemSlot GetSlot(long nItemUID)
    {
        int nIdx = -1;
        bool bExistSlot = m_dicIndexKey.TryGetValue(nItemUID, out nIdx);
        if (bExistSlot == false) {
            Debug.Log("Not Found Refresh Slot " + nItemUID);
            return null;
        }

        return mListItemSlot[nIdx];
    }

    public void RefreshSlot(long nItemUID)
    {
        int nIdx = -1;
        bool bExistSlot = m_dicIndexKey.TryGetValue(nItemUID, out nIdx);

        if (bExistSlot == false) {
            Debug.Log("Not Found Refresh Slot " + nItemUID);
            return;
        }

        mListItemSlot[nIdx].RefreshSlot();
    }

    /// <summary>
    /// True means the item is excluded from the list. The selected UID stays -1 when nothing is
    /// selected.
    /// </summary>
    public bool IsFilter(JClass.JItemInfo jItemInfo)
    {
        long nSelItemUID = -1;
        if (Info._selectedItem != null)
            nSelItemUID = Info._selectedItemUID;

        switch (m_eFilter) {
        case EFilterType.eUpgrade:
            {
                //장착중인 아이템
                if (Info.IsEquipItem(jItemInfo.m_nItemUID) == true)
                    return true;
                //선택된 아이템
                if (nSelItemUID == jItemInfo.m_nItemUID)
                    return true;
            } break;
        // Excludes items that fail the evolution check or are already picked as material 1 or 2.
        // While a material is set (not -1), it also excludes items whose equip type or grade
        // differs from it.
        case EFilterType.eEvolution:
            {
                //진화에 있을 수 없는것들은 리스트에서 제외
                //진화지정 재료 1,2와 같음
                //재료1,2와 종류가 다름
                //재료1, 2와 등급이 다름
                if (Info.ItemCheckEvolution(jItemInfo.m_nItemUID) == false)
                    return true;
                if ((Info.ItemEvolMat1 != -1 && Info.ItemEvolMat1 == jItemInfo.m_nItemUID)
                    || (Info.ItemEvolMat2 != -1 && Info.ItemEvolMat2 == jItemInfo.m_nItemUID))
                    return true;
                if ((Info.ItemEvolMat1 != -1 && Info.ItemIsSameEquipType(Info.ItemEvolMat1, jItemInfo.m_nItemUID) == false)
                    || (Info.ItemEvolMat2 != -1 && Info.ItemIsSameEquipType(Info.ItemEvolMat2, jItemInfo.m_nItemUID) == false))
                    return true;
                if ((Info.ItemEvolMat1 != -1 && Info.ItemIsSameGrade(Info.ItemEvolMat1, jItemInfo.m_nItemUID) == false)
                    || (Info.ItemEvolMat2 != -1 && Info.ItemIsSameGrade(Info.ItemEvolMat2, jItemInfo.m_nItemUID) == false))
                    return true;
            } break;
        // Keeps only items with the same item ID as the selected one, minus the selected item
        // itself; if the selected item cannot be looked up, no ID filtering happens.
        case EFilterType.eOverlimit:
            {
                //같은 종류의 아이템만
                //선택된 아이템
                if (nSelItemUID == jItemInfo.m_nItemUID)
                    return true;
                JClass.JItemInfo jSelItemInfo = new JClass.JItemInfo();
                if (Info.ItemGetInfo(nSelItemUID, out jSelItemInfo)) {
                    if (jSelItemInfo.m_sItemID != jItemInfo.m_sItemID)
                        return true;
                }
            } break;
        }
        return false;
    }

    public void RemoveAllInven()
    {
        if (m_uiItemInven == null)
            return;

        //리스트 상의 아이템들을 NGUI 에서 삭제
        if (m_listItemInven.Count > 0)
            m_listItemInven.Clear();

        // With both lists empty, the next RefreshAll sees Count <= nIdx from index 0 and recreates
        // every slot, including the add slot.
        if (mListItemSlot.Count > 0)
            mListItemSlot.Clear();

        //재 생성때문에 다 지워주는 스크롤뷰의 comp_Pool을 무시한다
        for (int i = 0; i < m_uiItemInven.transform.childCount; i++)
            Destroy(m_uiItemInven.transform.GetChild(i).gameObject);
    } // RemoveAllInven()
} // class ItemInvenList
