/*
 * Shows the player's achievements in two tabs, daily and normal, as a scrolling list. OnOpen
 * clears the shared completion list and sends a list request. SetAchieveInfo merges the player's
 * progress into every dictionary achievement, splits the entries by type into m_listDaily and
 * m_listNormal, picks a tab and calls SetListType. SetListType resets the scroll, sorts the chosen
 * list and rebuilds its row objects. After that, m_listAchieveInfo refers to the same list object
 * as the shown tab, so RefreshAchieve can replace one entry after a reward claim and redraw the
 * tab.
 */
using System.Collections.Generic;
using SceneSys;
using System;
using UnityEngine;

public class PageAchieve : GUIPage
{
    private UIScrollView m_uiList;
    private UIPanel m_scrollPanel;
    private UIToggle[] m_uiToggle;

    private List<AchieveListInfo> m_listDaily;
    private List<AchieveListInfo> m_listNormal;
    
    public enum EListType
    {
        eDaily = 0,
        eNormal,
        eMax,
    }

    /// <summary>
    /// eMax means no tab has been chosen yet; passing it to SetListType draws nothing, because its
    /// switch has no case for it.
    /// </summary>
    private EListType m_eCurListType = EListType.eMax;

    private List<AchieveListInfo> m_listAchieveInfo;
    static Comparison<AchieveListInfo> dr;
    static Comparison<AchieveListInfo> ds;
    private List<AchieveListItem> m_listAchieveItem;
    /// <summary>
    /// Per-row view model. m_byStep and m_nCurValue are the step and progress shown, while
    /// m_byCurRunStep and m_nCurRunStepValue keep the raw values from the player's data. Step
    /// numbers are used as keys into m_dictStep.
    /// </summary>
    public class AchieveListInfo
    {
        public byte m_byStep;
        public byte m_byRewardStep;
        public int m_nCurValue;
        
        public byte m_byCurRunStep;
        public int m_nCurRunStepValue;

        public JDict.JDictAchieveInfo m_jDictInfo;
        
        /// <summary>
        /// Defaults describe an untouched achievement: step 1, nothing claimed, zero progress.
        /// Entries with no player data keep these values.
        /// </summary>
        public AchieveListInfo()
        {
            m_byStep = 1;
            m_byRewardStep = 0;
            m_nCurValue = 0;
            m_byCurRunStep = 1;
            m_nCurRunStepValue = 0;
            m_jDictInfo = new JDict.JDictAchieveInfo();
        }
    }

    void Awake()
    {
        keyEscape = "page_close";
        Info.pgAchieve = this;

        Transform uiObj = transform.FindChild("AchieveList");
        // If the root is missing, nothing below runs and the lists stay null.
        if ( uiObj == null )
            return;

        Transform uiPanel = uiObj.FindChild("DraggablePanel");
        if ( uiPanel )
        {
            m_uiList = uiPanel.GetChild<UIScrollView>("UIDraggablePanel");
            m_uiList.numMaintainActivate = 5;
            m_scrollPanel = uiPanel.GetChild<UIPanel>("UIDraggablePanel");
        }

        // Toggles are indexed by EListType values, so slot 0 is daily and slot 1 is normal.
        m_uiToggle = new UIToggle[(int)EListType.eMax];
        m_uiToggle[0] = uiObj.GetChild<UIToggle>("ModeDaily");
        m_uiToggle[1] = uiObj.GetChild<UIToggle>("ModeNormal");

        m_listDaily = new List<AchieveListInfo>();
        m_listNormal = new List<AchieveListInfo>();
        m_listAchieveInfo = new List<AchieveListInfo>();
        m_listAchieveItem = new List<AchieveListItem>();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        
        // Emptied on every open, so RefreshAchieve only finds completion entries added after this
        // point.
        if( Info.m_listAchComList.Count > 0 )
            Info.m_listAchComList.Clear();

        if(AndroidGooglePlus.Obj.IsValid() )
            JData.CheckGoogleAchieve();

        // Only the request is sent here; the lists are filled when SetAchieveInfo is called with
        // the result.
        JNetSys.JNetClient.Obj.AchieveList_REQ();
    }

    public override void OnFocus()
    {
        base.OnFocus();
    }

    /// <summary>
    /// Every dictionary achievement gets an entry, even one with no matching key in dicInfo.
    /// Entries whose type is neither 0 nor 1 go into neither list.
    /// </summary>
    public void SetAchieveInfo(Dictionary<short, JClass.JAchieveInfo> dicInfo)
    {
        if ( dicInfo == null )
            return;

        EListType newlyAddType = EListType.eMax;

        foreach( var daAchieve in JData.Achieve.m_dictAchieve )
        {
            AchieveListInfo info = new AchieveListInfo();
            info.m_jDictInfo = daAchieve.Value;

            JClass.JAchieveInfo jInfo;
            if( dicInfo.TryGetValue(daAchieve.Key, out jInfo ) )
            {
                if(jInfo.m_sAchieveID == 28)
                    Debug.Log("Summon Item");

                bool bOverflow = false;
                // A step past the last defined step is clamped to the step count and flagged. For
                // example, with 3 steps and a step of 5, it becomes 3 and bOverflow is set.
                if( jInfo.m_byStep > daAchieve.Value.m_dictStep.Count )
                {
                    bOverflow = true;
                    jInfo.m_byStep = (byte)daAchieve.Value.m_dictStep.Count;
                }
            
                // The step after the last claimed reward is the one to show, capped at the step
                // count. For example, reward step 1 gives 2, and reward step 3 of 3 stays 3.
                byte nextStep = (byte)( jInfo.m_byRewardStep + 1 );
                if( nextStep > daAchieve.Value.m_dictStep.Count )
                    nextStep = (byte) daAchieve.Value.m_dictStep.Count;
            
                // When the player is past the next unclaimed step, or overflowed, that step is
                // shown at its full goal value so it reads as done. The last such entry decides
                // the tab that opens.
                if( jInfo.m_byStep > nextStep || bOverflow )
                {
                    info.m_byStep = nextStep;
                    info.m_nCurValue = daAchieve.Value.m_dictStep[ nextStep ].m_nGoalValue;
                
                    if( daAchieve.Value.m_byType == (byte)0 )
                        newlyAddType = EListType.eNormal;
                    else if(  daAchieve.Value.m_byType == (byte)1 )
                        newlyAddType = EListType.eDaily;
                }
                else
                {
                    info.m_byStep = jInfo.m_byStep;
                    info.m_nCurValue = jInfo.m_nCurValue;
                }
            
                info.m_byCurRunStep = jInfo.m_byStep;
                info.m_nCurRunStepValue = jInfo.m_nCurValue;
                info.m_byRewardStep = jInfo.m_byRewardStep;
            }

            if( info.m_jDictInfo.m_byType == (byte)0 )
            {
                m_listNormal.Add(info);
            }
               else if( info.m_jDictInfo.m_byType == (byte)1)
            {
                m_listDaily.Add(info);
            }
        }
        
        // With no finished unclaimed step, the daily tab opens.
        EListType curType = EListType.eDaily;
        if( newlyAddType < EListType.eMax )
            curType = newlyAddType;
        
        if( m_uiToggle[0] != null && m_uiToggle[1] != null )
        {
            for( int idx = 0; idx < m_uiToggle.Length; ++idx )
            {
                // Only the toggle whose index equals the chosen type is switched on.
                m_uiToggle[idx].value = idx == (byte)curType;
            }
        }
        
        SetListType( curType );
    }

    public void SetListType( EListType eType )
    {
        m_eCurListType = eType;
        // The scroll is moved back to its reset position before the rows are rebuilt, so a tab
        // switch starts at the top.
        m_uiList.SetDragAmount(m_uiList.relativePositionOnReset.x, m_uiList.relativePositionOnReset.y, false);

        SortList( eType );
        switch( eType )
        {
        case EListType.eDaily:
            RefreshAchieveList(m_listDaily);
            break;
        case EListType.eNormal:
            RefreshAchieveList(m_listNormal);
            break;
        }
    }

    /// <summary>
    /// Both lists sort by progress ratio, highest first. For example, 5/10 (0.5) comes before 2/10
    /// (0.2). The goal is looked up by the displayed step, which must exist in m_dictStep.
    /// </summary>
    private void SortList(EListType eType)
    {
        switch( eType )
        {
        case EListType.eDaily:
            m_listDaily.Sort((AchieveListInfo x, AchieveListInfo y) =>
            {
                float nRatioX = x.m_nCurValue / (float)x.m_jDictInfo.m_dictStep[x.m_byStep].m_nGoalValue;
                float nRatioY = y.m_nCurValue / (float)y.m_jDictInfo.m_dictStep[y.m_byStep].m_nGoalValue;

                if (nRatioX > nRatioY)
                    return -1;

                return nRatioY.CompareTo(nRatioX);
            });
            break;
        case EListType.eNormal:
            m_listNormal.Sort((AchieveListInfo x, AchieveListInfo y) =>
            {
                float nRatioX = x.m_nCurValue / (float)x.m_jDictInfo.m_dictStep[x.m_byStep].m_nGoalValue;
                float nRatioY = y.m_nCurValue / (float)y.m_jDictInfo.m_dictStep[y.m_byStep].m_nGoalValue;

                if (nRatioX > nRatioY)
                    return -1;

                return nRatioY.CompareTo(nRatioX);
            });
            break;
        }
    }

    /// <summary>
    /// Destroys the current rows, then builds one row per entry from the "AchieveListItem" GUI. It
    /// sums the completed steps for the Google achievement and stacks the rows top-down in the clip
    /// region.
    /// </summary>
    private void RefreshAchieveList( List<AchieveListInfo> listInfo )
    {
        ClearList();

        if ( listInfo == null )
            return;

        // From here on, RefreshAchieve edits this same list object.
        m_listAchieveInfo = listInfo;

        int nTotal = 0;
        float fHeigt = 0.0f;
        List<GameObject> listItem = new List<GameObject>();

        for ( int idx = 0; idx < listInfo.Count; ++idx )
        {
            GameObject objItem = GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI("AchieveListItem") );
            objItem.name = "{index:" + idx + "}";
            objItem.transform.parent = m_uiList.transform;
            // Lets a drag that starts on a row scroll the whole list.
            UIDragScrollView uiDragScrollView = objItem.AddComponent<UIDragScrollView>();
            uiDragScrollView.scrollView = m_uiList;
            listItem.Add( objItem );

            AchieveListItem listItemScript = objItem.GetComponent<AchieveListItem>();
            if ( listItemScript != null )
            {
                listItemScript.SetData( listInfo[idx] );
            }

            m_listAchieveItem.Add(listItemScript);

            // A step of n means n-1 steps are finished. For example, rows at steps 1, 3 and 2 give
            // 0+2+1 = 3.
            nTotal += ( listInfo[idx].m_byStep - 1 );
            
            if (nTotal < 0)
                nTotal = 0;

            if( idx == 0 )
            {
                UIWidget uiWidget = objItem.GetComponent<UIWidget>();
                if ( uiWidget )
                {
                    // Only the first row's widget sets the row pitch (its height plus 6). If it
                    // has no UIWidget, the pitch stays 0 and all rows share one position.
                    fHeigt = uiWidget.localSize.y + 6.0f;
                }
            }
        }

        JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eGOAL_ACHIEVE_COUNT, nTotal);

        float nX = 0.0f;
        // baseClipRegion is a centre plus a size, so this places the first row's centre half a row
        // below the clip top. For example, y 0, height 400 and pitch 100 give 150. Row idx then
        // sits at 150 - idx*100.
        float nY = m_scrollPanel.baseClipRegion.y + ( m_scrollPanel.baseClipRegion.w - fHeigt ) * 0.5f;
        for ( int idx = 0; idx < listItem.Count; ++idx )
        {
            Transform trItem = listItem[idx].transform;
            Vector3 vecAfter = Vector3.zero;
            vecAfter.x += nX;
            vecAfter.y -= -nY + idx * fHeigt;
            trItem.localPosition = vecAfter;
        }
    }

    /// <summary>
    /// Clears the row-script list and destroys every child of the scroll view. Nothing happens if
    /// the scroll view was never found.
    /// </summary>
    private void ClearList()
    {
        if ( m_uiList == null )
            return;

        if ( m_listAchieveItem.Count > 0 )
            m_listAchieveItem.Clear();

        for( int idx = 0; idx < m_uiList.transform.childCount; ++idx )
        {
            GameObject.Destroy( m_uiList.transform.GetChild(idx).gameObject );
        }
    }

    /// <summary>
    /// Updates the entry for sAchieveID after a reward claim and redraws the current tab. Past the
    /// last step, it only records the reward step. Otherwise it replaces the entry with one for
    /// step byRewardStep+1.
    /// </summary>
    public void RefreshAchieve( short sAchieveID, byte byRewardStep )
    {
        for( int idx = 0; idx < m_listAchieveInfo.Count; ++idx )
        {
            if( m_listAchieveInfo[idx].m_jDictInfo.m_sAchieveID == sAchieveID )
            {
                if( m_listAchieveInfo[idx].m_jDictInfo.m_dictStep.Count <= byRewardStep )
                {
                    m_listAchieveInfo[idx].m_byRewardStep = byRewardStep;
                }
                else
                {
                    AchieveListInfo newInfo = new AchieveListInfo();
                    newInfo.m_byStep = (byte)(byRewardStep + 1);
                    newInfo.m_jDictInfo = JData.Achieve.m_dictAchieve[sAchieveID];

                    byte comStep = 0;
                    // Completion pairs (id, step) for this achievement are consumed here. The step
                    // is kept and the pair is removed from the shared list.
                    for( int i = 0; i < Info.m_listAchComList.Count; i++ )
                    {
                        if(Info.m_listAchComList == null)
                            continue;
                        if(Info.m_listAchComList.Count == 0)
                            continue;
                        if(Info.m_listAchComList[i].Key == sAchieveID)
                        {
                            comStep = Info.m_listAchComList[i].Value;
                            Info.m_listAchComList.RemoveAt(i);
                        }
                    }
                    // If that next step is already complete, it is shown full and its goal is
                    // subtracted from the running value. For example, a run value of 30 and a goal
                    // of 20 give a shown value of 20 and a run value of 10. Otherwise the running
                    // value is shown as is.
                    if(comStep >= newInfo.m_byStep)
                    {
                        newInfo.m_nCurRunStepValue = m_listAchieveInfo[idx].m_nCurRunStepValue - m_listAchieveInfo[idx].m_jDictInfo.m_dictStep[newInfo.m_byStep].m_nGoalValue;
                        newInfo.m_nCurValue = m_listAchieveInfo[idx].m_jDictInfo.m_dictStep[newInfo.m_byStep].m_nGoalValue;
                    }
                    else
                        newInfo.m_nCurValue = m_listAchieveInfo[idx].m_nCurRunStepValue;
                    m_listAchieveInfo[idx] = newInfo;
                    
                }

                break;
            }
        }

        SetListType(m_eCurListType);
    }

    public EListType GetCurListType()
    {
        return m_eCurListType;
    }
}
