/*
 * Shows the boss list in a scroll view together with two countdowns, one to the list refresh and
 * one to the next summon. Callers give the times as seconds from now. They are stored as deadlines
 * on Time.timeSinceLevelLoad and counted down in Update. RefreshBossList sorts the info list,
 * destroys the old rows and builds one BossListItem per entry, keeping m_listBossItem
 * index-aligned with m_listBossInfo. The reward-button methods depend on that alignment to reach a
 * boss's row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JNetSys;
using JClass;
using JDefine;
using UtilSys;

public class GroupBossList : MonoBehaviour
{
    bool m_bAddBoss;

    /// <summary>
    /// Deadline on Time.timeSinceLevelLoad. A value of 0 means no countdown is running, and Update
    /// resets it to 0 once the deadline passes.
    /// </summary>
    float m_fRefreshTime;
    float m_fRefreshRemainTime;

    float m_fSummonTime;
    /// <summary>
    /// Updated only while the summon countdown ticks. GetCurSummonBossTime therefore returns 0
    /// after expiry and the last computed value before it.
    /// </summary>
    float m_fSummonRemainTime;

    UIScrollView m_uiBossList;
    UIPanel m_scrollPanel_Boss;

    UILabel m_uiRefreshTime;
    UILabel m_uiSummonTime;

    List<JBossListInfo> m_listBossInfo;
    List<BossListItem> m_listBossItem;

    List<long> m_listReward;

    Transform m_transSummonInfo;

    void Awake()
    {
        {
            Transform transform = this.transform.FindChild("DraggablePanel");
            m_uiBossList = Any.GetChild<UIScrollView>(transform, "UIDraggablePanel");
            m_scrollPanel_Boss = Any.GetChild<UIPanel>(transform, "UIDraggablePanel");
            m_uiBossList.numMaintainActivate = 4;
        }
		{
			Transform transform = this.transform.FindChild("RefreshInfo");
            m_uiRefreshTime = Any.GetChild<UILabel>(transform, "RefreshTime");
			m_transSummonInfo = this.transform.FindChild("SummonInfo");
			m_uiSummonTime = Any.GetChild<UILabel>(m_transSummonInfo, "SummonTime");
        }

        m_listBossInfo = new List<JBossListInfo>();
        m_listBossItem = new List<BossListItem>();
        m_listReward = new List<long>();
    }

    /// <summary>
    /// Recomputes both remaining times each frame. An expired countdown shows "00:00" and then
    /// stops. Label text is assigned only when the string changes.
    /// </summary>
    void Update()
    {
        if (m_uiRefreshTime != null && m_fRefreshTime > 0.0f)
        {
            string strTime = "00:00";

            m_fRefreshRemainTime = m_fRefreshTime - Time.timeSinceLevelLoad;
            if (m_fRefreshRemainTime > 0.0f)
            {
                strTime = UpdateTime((Int32)m_fRefreshRemainTime, true);
            }
            else
            {
                m_fRefreshTime = 0.0f;
                m_fRefreshRemainTime = 0.0f;
            }

            if (m_uiRefreshTime.text != strTime)
                m_uiRefreshTime.text = strTime;
        }

		if (m_uiSummonTime != null && m_fSummonTime > 0.0f)
		{
			string strTime = "00:00";
			
            m_fSummonRemainTime = m_fSummonTime - Time.timeSinceLevelLoad;
            if (m_fSummonRemainTime > 0.0f)
            {
                strTime = UpdateTime((Int32)m_fSummonRemainTime, false);
            }
            else
            {
                m_fSummonTime = 0.0f;
                m_fSummonRemainTime = 0.0f;
            }
			
			if (m_uiSummonTime.text != strTime)
				m_uiSummonTime.text = strTime;
		}
    }

    /// <summary>
    /// Splits whole seconds into hours, minutes and seconds. 3725 becomes 1 h 2 min 5 s, which
    /// gives "02:05" with bShowSec (hours are dropped in that form) and "1:02" without it.
    /// </summary>
    string UpdateTime(Int32 nTime, bool bShowSec)
    {
	    string strTime = string.Empty;
		
		int nSecond = nTime;
		
		int nMinute = nSecond / 60;
		int nRemainSecond = nSecond % 60;
		
		int nHour = nMinute/60;		
		nMinute = nMinute % 60;
		
		int nLeftTenMinute	= nMinute / 10;
		int nLeftMinute		= nMinute % 10;
		int nRightTenSecond	= nRemainSecond / 10;
		int nRightSecond	= nRemainSecond % 10;

        if (bShowSec == true)
        {
            strTime += nLeftTenMinute.ToString();
            strTime += nLeftMinute.ToString();
            strTime += ":";
            strTime += nRightTenSecond.ToString();
            strTime += nRightSecond.ToString();
        }
        else
        {
            strTime = nHour.ToString() + ":";
            strTime += nLeftTenMinute.ToString();
            strTime += nLeftMinute.ToString();
        }

        return strTime;
    }

    public void AddBossList(JBossListInfo jInfo, List<long> listBossRewardUID)
    {
        m_bAddBoss = true;

        m_listBossInfo.Add(jInfo);

        RefreshBossList(m_listBossInfo);

        RefreshBossListActiveRewardBtn(listBossRewardUID);
    }

    public void RefreshBossList(List<JBossListInfo> listInfo)
    {
        if (listInfo == null)
            return;

        if (listInfo.Count == 0)
            return;

        if (m_uiBossList == null || m_scrollPanel_Boss == null)
            return;

        // Sorts in place: lower m_byState first, then the larger m_nRemainTime first within a
        // state. The caller's list object is reordered and then kept as m_listBossInfo.
        listInfo.Sort((x, y) =>
                      {
	                      if (x.m_byState < y.m_byState)
		                      return -1;
	                      if (x.m_byState > y.m_byState)
		                      return 1;

	                      if (x.m_nRemainTime > y.m_nRemainTime)
		                      return -1;
	                      if (x.m_nRemainTime < y.m_nRemainTime)
		                      return 1;
						  
	                      return 0;
                      });

        if (m_bAddBoss == true)
        {
            // After an add, a second pass moves bosses created by the current nick that are still
            // eOpenWait ahead of the rest. The flag is then cleared so later refreshes skip this
            // pass.
            listInfo.Sort((x, y) =>
                          {
	                          bool bOwnX = x.m_strCreatorNick == Info.jAccountInfo.m_strNick && x.m_byState == (Byte)EBossState.eOpenWait;
	                          bool bOwnY = y.m_strCreatorNick == Info.jAccountInfo.m_strNick && y.m_byState == (Byte)EBossState.eOpenWait;
	                          if (bOwnX != bOwnY)
		                          return bOwnX ? -1 : 1;
							  
	                          return 0;
                          });
            m_bAddBoss = false;

        } //if (m_bAddBoss == true)

		ClearBossList();
        m_listBossInfo = listInfo;

        float heightItem = 0.0f;

        List<GameObject> listBossListItems = new List<GameObject>();

        for (int i = 0; i < listInfo.Count; i++)
        {
            // Each row is created through GUIMgr and then reparented into the scroll view. A
            // UIDragScrollView is added so that dragging a row scrolls the list.
            GameObject objItem = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("BossListItem"));
            objItem.name = "{index:" + i + "}";
            objItem.transform.parent = m_uiBossList.transform;

            UIDragScrollView dragScrollView = objItem.AddComponent<UIDragScrollView>();
            dragScrollView.scrollView = m_uiBossList;

            listBossListItems.Add(objItem);

            BossListItem bossListItem = objItem.GetComponent<BossListItem>();
            if (bossListItem != null)
            {
                // Every row gets the same m_listReward list object. A later SetRewardList that
                // passes a new list does not reach rows that already exist.
                bossListItem.SetRewardList(m_listReward);
                bossListItem.SetData(listInfo[i]);
            }
			// Added even when the row has no BossListItem, so index i still matches listInfo[i].
			m_listBossItem.Add(bossListItem);
			
            // Row height is the first row's sprite height plus 6 units of spacing. With no sprite
            // it stays 0, and all rows stack at one position.
            if (i == 0)
            {
                UISprite sprBossListItem = objItem.GetComponent<UISprite>();
                if (sprBossListItem)
                    heightItem = sprBossListItem.localSize.y + 6.0f;
            }
        }

        float offsetX = -20.0f;
        // With clip y 0, clip height 400 and a 94-unit sprite, heightItem is 100 and offsetY is
        // 150, so rows land at y 150, 50 and -50.
        float offsetY = m_scrollPanel_Boss.baseClipRegion.y
                        + (m_scrollPanel_Boss.baseClipRegion.w - heightItem) * 0.5f;
        for (int i = 0; i < listBossListItems.Count; i++)
        {
            Transform transItem = listBossListItems[i].transform;

            Vector3 pos = Vector3.zero;
            pos.x += offsetX;
            pos.y -= (-offsetY + i * heightItem);
            transItem.localPosition = pos;
        }
    }

    /// <summary>
    /// Turns the reward button off for eAppear bosses whose UID is not in listBossRewardUID. Bosses
    /// found in the list are left unchanged.
    /// </summary>
    void RefreshBossListActiveRewardBtn(List<long> listBossRewardUID)
    {
	    for (int i = 0; i < m_listBossInfo.Count; i++)
        {
            if (m_listBossInfo[i].m_byState == (Byte)EBossState.eAppear)
            {
                bool isActive = false;
                for (int j = 0; j < listBossRewardUID.Count; j++)
                {
                    if (m_listBossInfo[i].m_nBossUID == listBossRewardUID[j])
                    {
                        isActive = true;
                    }
                }

                // 퀘스트 완료가 아니라면...
                if (!isActive)
                {
	                m_listBossItem[i].ActiveRewardBtn(isActive);
                }

            }//if (m_listBossInfo[i].m_byState == (Byte)EBossState.eAppear)
        }//for (int i = 0; i < m_listBossInfo.Count; i++)
    }

    /// <summary>
    /// Marks the first row whose boss UID matches as finished: its finish button is shown and its
    /// reward button hidden.
    /// </summary>
    public void ActiveRewardBtn(bool bActive, long nBossUID)
    {
        for (int i = 0; i < m_listBossInfo.Count; i++)
        {
            if (m_listBossInfo[i].m_nBossUID == nBossUID)
            {
                m_listBossItem[i].ActiveFinishBtn(true);
                m_listBossItem[i].ActiveRewardBtn(false);
		        break;
            }
        }
    }

    public void ActiveSummonInfo(bool bActive)
    {
        if (m_transSummonInfo != null)
        {
            // Calls SetActive only when the state would actually change.
            if (m_transSummonInfo.gameObject.activeSelf == (!bActive))
				m_transSummonInfo.gameObject.SetActive(bActive);
        }
    }

    public void ClearBossList()
    {
        if (m_uiBossList == null)
            return;

        if (m_listBossItem.Count > 0)
        {
            m_listBossItem.Clear();
        }

        // Destroy takes effect at the end of the frame, so childCount stays constant during this
        // loop and index-based iteration reaches every old row.
        for (int i = 0; i < m_uiBossList.transform.childCount; i++)
        {
            GameObject.Destroy(m_uiBossList.transform.GetChild(i).gameObject);
        }
    }

    public void SetRewardList(List<long> listReward)
    {
        m_listReward = listReward;
    }

    public void SetSummonTime(float fSummonTime)
    {
        // Turns seconds from now into a deadline on the level clock, which Update compares
        // against.
        m_fSummonTime = fSummonTime + Time.timeSinceLevelLoad;
    }

    public void SetRefreshBossListTime(float fRefreshTime, float fSummonTime)
    {
        m_fRefreshTime = fRefreshTime + Time.timeSinceLevelLoad;
        m_fSummonTime = fSummonTime + Time.timeSinceLevelLoad;

        // A zero summon time hides the summon info. The deadline then equals the current time, so
        // Update clears it to 0 on its next pass.
        if (fSummonTime == 0)
        {
            ActiveSummonInfo(false);
        }
    }

    public float GetCurSummonBossTime()
    {
        return m_fSummonRemainTime;
    }
}
