/*
 * Runs the guild raid page. Awake caches the UI children and registers the page in
 * Info.pgGuildRaid, and OnOpen sends the raid list request. The public SetGuildRaidInfo and
 * RefreshGuildUserList overloads take rank lists, sort them and rebuild the scrolling rows and the
 * info panel. m_fRemainTime holds an absolute deadline on the Time.timeSinceLevelLoad clock and
 * m_bGenerate holds the current phase. Update counts the deadline down and flips the phase when it
 * passes. The start button's enabled state and the tab layout both follow m_bGenerate.
 */
using System.Collections.Generic;
using JClass;
using UnityEngine;

public class PageGuildRaid : GUIPage
{
    private UILabel m_uiMyPlayCnt;
    private UILabel m_uiTotalDmg;
    private UILabel m_uiMyDmg;
    private UILabel m_uiRemainTime;
    private UILabel m_uiGuildRaidState;
    private UILabel m_uiEmptyDesc;
    private UILabel[] m_uiRaidDesc;
    private FrameGuildGrade m_frmGuildGrade;
    private UIButtonMessage m_uiStartBtn;
    private UIScrollView m_uiScrollView;
    private UIPanel m_uiPanel;
    private UIToggle[] m_uiToggle;
    List<JGuildRaidRankInfo> m_listRaidRankInfo;
    List<JGuildRaidUserRankInfo> m_listRaidUserRankInfo;
    List<GuildRaidRankItem> m_listItem;
    /// <summary>
    /// -1 marks that no boss has been handed to the popup yet; OpenBossPopup uses it to set the
    /// render ID only once.
    /// </summary>
    short m_sMonsterID = -1;
    byte m_byPlayCnt = 0;
    public enum ERaidListType
    {
        eUser = 0,
        eCurGuildRank,
        ePrevGuildRank,
        eMax,
    }
    /// <summary>
    /// eMax means no tab has been chosen yet; SetGuildRaidInfo and ChangeGuildRaidTab replace it.
    /// </summary>
    private ERaidListType m_eCurRaidTabType = ERaidListType.eMax;
    /// <summary>
    /// Absolute deadline in seconds, compared against Time.timeSinceLevelLoad; while it is not
    /// above zero, Update does nothing.
    /// </summary>
    float m_fRemainTime;
    /// <summary>
    /// Phase flag: when true the start button is enabled and the current-rank tab is shown, and it
    /// picks which duration Update loads next.
    /// </summary>
    bool m_bGenerate;

    void Awake()
    {
        keyEscape = "page_close";

        Info.pgGuildRaid = this;

        m_listRaidRankInfo = new List<JGuildRaidRankInfo>();
        m_listRaidUserRankInfo = new List<JGuildRaidUserRankInfo>();
        m_listItem = new List<GuildRaidRankItem>();

        // The three lists are created before this check, so they exist even when the GuildRaidInfo
        // child is not found.
        Transform child = this.transform.FindChild("GuildRaidInfo");
        if (child == null)
            return;

        // The array is indexed by the enum values, so its length eMax gives one slot for each of
        // the three tabs.
        m_uiToggle = new UIToggle[(int)ERaidListType.eMax];
        m_uiToggle[(int)ERaidListType.eUser] = Any.GetChild<UIToggle>(child, "ModeUserRank");
        m_uiToggle[(int)ERaidListType.eCurGuildRank] = Any.GetChild<UIToggle>(child, "ModeGuildRank");
        m_uiToggle[(int)ERaidListType.ePrevGuildRank] = Any.GetChild<UIToggle>(child, "ModePrevGuildRank");

        Transform obj_child = child.FindChild("DraggablePanel");
        if (obj_child)
        {
            m_uiScrollView = Any.GetChild<UIScrollView>(obj_child, "UIDraggablePanel");
            m_uiScrollView.numMaintainActivate = 7;
            m_uiPanel = Any.GetChild<UIPanel>(obj_child, "UIDraggablePanel");
        }

        obj_child = child.FindChild("InfoPanel");
        if (obj_child)
        {
            m_frmGuildGrade = Any.GetChild<FrameGuildGrade>(obj_child, "FrameGuildGrade");

            m_uiMyPlayCnt = Any.GetChild<UILabel>(obj_child, "MyPlayCnt");
            
            m_uiRaidDesc = new UILabel[3];

            Transform tran = obj_child.FindChild("RaidDesc");
            if (tran)
            {
                m_uiRaidDesc[0] = Any.GetChild<UILabel>(tran, "Desc_1");
                m_uiRaidDesc[1] = Any.GetChild<UILabel>(tran, "Desc_2");
                m_uiRaidDesc[2] = Any.GetChild<UILabel>(tran, "Desc_3");
            }

            tran = obj_child.FindChild("TotalDamage");
            if (tran)
            {
                m_uiTotalDmg = Any.GetChild<UILabel>(tran, "Val");
            }
            tran = obj_child.FindChild("MyDamage");
            if (tran)
            {
                m_uiMyDmg = Any.GetChild<UILabel>(tran, "Val");
            }
            tran = obj_child.FindChild("RemainTime");
            if (tran)
            {
                m_uiRemainTime = Any.GetChild<UILabel>(tran, "Val");
                // The RemainTime node's own label shows the phase string, while its Val child
                // shows the countdown text.
                m_uiGuildRaidState = tran.GetComponent<UILabel>();
            }

            m_uiStartBtn = Any.GetChild<UIButtonMessage>(obj_child, "BtnStartGuildRaid");
        }

        m_uiEmptyDesc = Any.GetChild<UILabel>(child, "EmptyDesc");

        // The PVP state is only claimed when it is still at its default; OnDestroy puts it back to
        // default.
        if (Info.m_ePVPState == PagePVPList.EState.eDefault)
            Info.m_ePVPState = PagePVPList.EState.eGuildRaid;
    }

    public override void OnOpen()
    {
        base.OnOpen();

        Info.m_eCurDunType = JDict.EDunType.eDunGuildRaid;

        JNetSys.JNetClient.Obj.GuildRaidGetList_REQ();
    }

    void OnDestroy()
    {
        Info.m_ePVPState = PagePVPList.EState.eDefault;
    }

    void Update()
    {
        // 남은시간
        if (m_fRemainTime > 0)
        {
            // Example: 90061.5 s left gives i=90061, m=1501, h=25, then m=1, d=1, h=1, so the text
            // has days and hours but no minutes; 3700 s gives d=0, h=1, m=1, so hours and minutes
            // are shown.
            float fRemainTime = m_fRemainTime - Time.timeSinceLevelLoad;
            if (fRemainTime > 0.0f)
            {
                string strRemainTime = string.Empty;

                int i = (int)fRemainTime;
                int m = i / 60;
                int h = m / 60;
                m = m % 60;
                int d = h / 24;
                h = h % 24;

                if (d > 0)
                    strRemainTime += System.Convert.ToString(d) + Strings.GetSTR("UI0302") + " ";

                strRemainTime += System.Convert.ToString(h) + Strings.GetSTR("UI0303") + " ";

                if (d == 0)
                    strRemainTime += System.Convert.ToString(m) + Strings.GetSTR("UI0257") + " ";

                // Assigning only on change avoids resetting the label text every frame.
                if (m_uiRemainTime.text != strRemainTime)
                    m_uiRemainTime.text = strRemainTime;
            }
            else
            {
                // When the deadline passes the phase flips: leaving the true phase loads
                // m_sGuildRaidNextGeneratetime, otherwise m_sGuildRaidMaintainTime, both in
                // minutes times 60.
                if (m_bGenerate)
                {
                    m_fRemainTime = (JData.Settings.m_jDictStaticInfo.m_sGuildRaidNextGeneratetime * 60);
                    m_bGenerate = false;
                }
                else
                {
                    m_fRemainTime = (JData.Settings.m_jDictStaticInfo.m_sGuildRaidMaintainTime * 60);
                    m_bGenerate = true;
                }


                // Adding the current clock turns the duration back into an absolute deadline that
                // the next frames count down.
                m_fRemainTime += Time.timeSinceLevelLoad;

                EnableGuildRaidBtn();
            }
        }
    }

    /// <summary>
    /// The user list must be rebuilt before RefreshRaidInfo, because RefreshRaidInfo sums its
    /// damage totals from m_listRaidUserRankInfo.
    /// </summary>
    public void SetGuildRaidInfo(List<JGuildRaidUserRankInfo> listInfo, short sMonsterID, byte byPlayCnt, int nRank, int nTotalGuildCnt, short sRemainTime, bool bGenerate)
    {
        m_eCurRaidTabType = ERaidListType.eUser;
        Info.sExternBossID = sMonsterID;
        RefreshGuildUserList(listInfo, ERaidListType.eUser);

        RefreshRaidInfo(sMonsterID, byPlayCnt, nRank, nTotalGuildCnt, sRemainTime, bGenerate);

        OpenBossPopup(sMonsterID);
    }

    /// <summary>
    /// Only records the tab and sends that tab's request; the rows are rebuilt later through a
    /// RefreshGuildUserList overload. eMax sends nothing.
    /// </summary>
    public void ChangeGuildRaidTab(ERaidListType eType)
    {
        m_eCurRaidTabType = eType;

        switch (eType)
        {
            case ERaidListType.eUser:
                JNetSys.JNetClient.Obj.GuildRaidUserRankGetAll_REQ();
                break;
            case ERaidListType.eCurGuildRank:
                JNetSys.JNetClient.Obj.GuildRaidRankGetAll_REQ();
                break;
            case ERaidListType.ePrevGuildRank:
                JNetSys.JNetClient.Obj.GuildRaidLastRankGetAll_REQ();
                break;
        }
    }

    /// <summary>
    /// Drops entries whose m_fPoint is not above zero, then sorts the rest by ascending m_nRank. A
    /// list holding only zero-point entries therefore shows the UI0696 empty text.
    /// </summary>
    public void RefreshGuildUserList(List<JGuildRaidUserRankInfo> listInfo, ERaidListType eType)
    {
        List<JGuildRaidUserRankInfo> listInfo2 = new List<JGuildRaidUserRankInfo>();
        foreach (JGuildRaidUserRankInfo x in listInfo)
        {
            if (x.m_fPoint > 0)
                listInfo2.Add(x);
        }
        m_listRaidUserRankInfo = listInfo2;
        m_listRaidUserRankInfo.Sort(
            delegate(JGuildRaidUserRankInfo x, JGuildRaidUserRankInfo y)
            {
                if (x.m_nRank < y.m_nRank)
                    return -1;
                else if (x.m_nRank > y.m_nRank)
                    return 1;
                else
                    return 0;
            }
        );

        RefreshGuildUserList(eType, 0);

        bool bSetEmpty = false;
        if (listInfo2.Count == 0)
        {
            bSetEmpty = true;
        }

        m_uiEmptyDesc.text = Strings.GetSTR("UI0696");
        m_uiEmptyDesc.gameObject.SetActive(bSetEmpty);
    }

    /// <summary>
    /// Keeps the passed list itself and sorts it in place, so the caller's list is reordered as
    /// well. No entries are filtered here, and the empty text uses UI0697.
    /// </summary>
    public void RefreshGuildUserList(List<JGuildRaidRankInfo> listInfo, ERaidListType eType, int nTotalCnt)
    {
        m_listRaidRankInfo = listInfo;
        m_listRaidRankInfo.Sort(
            delegate(JGuildRaidRankInfo x, JGuildRaidRankInfo y)
            {
                if (x.m_nRank < y.m_nRank)
                    return -1;
                else if (x.m_nRank > y.m_nRank)
                    return 1;
                else
                    return 0;
            }
        );

        RefreshGuildUserList(eType, nTotalCnt);

        bool bSetEmpty = false;
        if (listInfo.Count == 0)
        {
            bSetEmpty = true;
        }

        m_uiEmptyDesc.text = Strings.GetSTR("UI0697");
        m_uiEmptyDesc.gameObject.SetActive(bSetEmpty);
    }

    /// <summary>
    /// Destroys the old rows, then builds one GuildRaidRankItem per entry of the list that matches
    /// eType, and stacks the rows vertically.
    /// </summary>
    private void RefreshGuildUserList(ERaidListType eType, int nTotalCnt)
    {
        ClearList();

        int listcount = 0;

        switch (eType)
        {
            case ERaidListType.eUser:
                listcount = m_listRaidUserRankInfo.Count;
                break;
            case ERaidListType.eCurGuildRank:
            case ERaidListType.ePrevGuildRank:
                listcount = m_listRaidRankInfo.Count;
                break;
        }

        // Resets the scroll position before the new rows are added, so a new list does not open
        // scrolled to an old offset.
        m_uiScrollView.SetDragAmount(m_uiScrollView.relativePositionOnReset.x, m_uiScrollView.relativePositionOnReset.y, false);

        float fItemHeight = 0.0f;
        List<GameObject> listObj = new List<GameObject>();
        for (int i = 0; i < listcount; i++)
        {
            GameObject SlotObj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("GuildRaidRankItem"));
            SlotObj.name = "{index:" + i + "}";
            SlotObj.transform.parent = m_uiScrollView.transform;
            UIDragScrollView dragRegister = SlotObj.AddComponent<UIDragScrollView>();
            dragRegister.scrollView = m_uiScrollView;
            listObj.Add(SlotObj);
            GuildRaidRankItem item = SlotObj.GetComponent<GuildRaidRankItem>();
            if (item)
            {
                switch (eType)
                {
                    case ERaidListType.eUser:
                        item.SetData(m_listRaidUserRankInfo[i], eType);
                        break;
                    case ERaidListType.eCurGuildRank:
                    case ERaidListType.ePrevGuildRank:
                        item.SetData(m_listRaidRankInfo[i], eType, nTotalCnt);
                        break;
                }
            }
            // The item is added even when the component lookup returned null, so m_listItem stays
            // aligned with the row indices.
            m_listItem.Add(item);

            // Row spacing is the first row's background height plus a 6 unit gap. With no rows or
            // no sprite it stays 0, and all rows would share one position.
            if (i == 0)
            {
                Transform tran = SlotObj.transform.FindChild("background");
                if (tran)
                {
                    UISprite sprite = tran.GetComponent<UISprite>();
                    if (sprite)
                        fItemHeight = sprite.localSize.y + 6.0f;
                }
            }
        }

        float fPosX = -15.0f;
        // Example: clip y=0, w=400 and row height 60 give a start of (400-60-16)*0.5 = 162, so
        // rows sit at y = 162, 102, 42 and so on, all at x = -15.
        float fStartPosY = m_uiPanel.baseClipRegion.y + ((m_uiPanel.baseClipRegion.w - fItemHeight - 16.0f) * 0.5f);
        for (int i = 0; i < listObj.Count; i++)
        {
            Transform cachedTransform = listObj[i].transform;
            Vector3 tempPos = Vector3.zero;
            tempPos.x += fPosX;
            tempPos.y -= ((-fStartPosY) + (i * fItemHeight));
            cachedTransform.localPosition = tempPos;
        }
    }

    private void RefreshRaidInfo(short sMonsterID, byte byPlayCnt, int nRank, int nTotalGuildCnt, short sRemainTime, bool bGenerate)
    {
        byte byGrade = 0;
        // Ranks within the reward ranks use the rank directly. Other ranks become a percentile:
        // rank 37 of 200 guilds gives 18.5, ceiled to 19 and capped at 100, and is looked up with
        // the flag set to true.
        if (nRank <= JData.Guild.GetMaxRewardNumRank())
        {
            byGrade = JData.Guild.GetGuildGradeByRank((byte)nRank, false);
        }
        else
        {
            byte byRank = (byte)Mathf.Min(100, Mathf.CeilToInt((float)nRank / (float)nTotalGuildCnt * 100f));
            byGrade = JData.Guild.GetGuildGradeByRank(byRank, true);
        }

        // A grade of 0 leaves the grade frame showing whatever it held before.
        if (byGrade > 0)
            m_frmGuildGrade.SetData(byGrade);

        // 보스 플레이 카운트
        m_byPlayCnt = byPlayCnt;
        byte byMaxCnt = JData.Settings.m_jDictStaticInfo.m_byMaxJoinCount;
        m_uiMyPlayCnt.text = byPlayCnt.ToString() + " / " + byMaxCnt.ToString();

        // Days come from the next-generate minutes and hours from the maintain minutes: 4320 and
        // 120 give 3 days and 2 hours. szDay and szHour are then reused for the other two
        // descriptions.
        int nMinute = JData.Statics.m_sGuildRaidNextGeneratetime;
        int nHour = nMinute / 60;
        int nDay = nHour / 24;
        nMinute = JData.Statics.m_sGuildRaidMaintainTime;
        nHour = nMinute / 60;
        string szDay = nDay.ToString();
        string szHour = nHour.ToString();
        m_uiRaidDesc[0].text = Strings.GetSTR("UI0579", szDay, szHour);

        szHour = JData.Statics.m_sGuildRaidBossAtkUpTimeSection.ToString();
        // The rate is shown as a percentage number, so 0.15 becomes "15".
        szDay = (JData.Statics.m_fGuildRaidBossAtkUpRate * 100f).ToString();
        m_uiRaidDesc[1].text = Strings.GetSTR("UI0580", szHour, szDay);

        szDay = JData.Statics.m_byGuildRaidJoinMaxUser.ToString();
        szHour = Info.timeToChangeExternHelperSec.ToString();
        m_uiRaidDesc[2].text = Strings.GetSTR("UI0581", szDay, szHour);

        int nMyDamage = 0;
        int nTotalDamage = 0;

        // Your own damage is found by nickname match. Each entry is truncated to int before it is
        // added, so 10.7 plus 10.7 totals 20.
        for (int i = 0; i < m_listRaidUserRankInfo.Count; i++ )
        {
            if (m_listRaidUserRankInfo[i].m_strAccountNick == Info.jAccountInfo.m_strNick)
            {
                nMyDamage = (int)m_listRaidUserRankInfo[i].m_fPoint;
            }
            nTotalDamage += (int)m_listRaidUserRankInfo[i].m_fPoint;
        }

        // 총 데미지
        m_uiTotalDmg.text = nTotalDamage.ToString();

        // 나의 데미지
        m_uiMyDmg.text = nMyDamage.ToString();

        // The remaining time arrives in minutes and is stored as an absolute deadline for Update.
        m_fRemainTime = (sRemainTime * 60) + Time.timeSinceLevelLoad;

        // UI0618 is shown during the generate phase and UI0619 otherwise.
        string szState = "UI0619";
        
        if (bGenerate)
        {
            szState = "UI0618";
        }
        m_uiGuildRaidState.text = Strings.GetSTR(szState);
        m_bGenerate = bGenerate;

        EnableGuildRaidBtn();
        ActiveGuildRaidTabBtn();
    }

    /// <summary>
    /// Object.Destroy takes effect after the current frame, so the children stay in place while the
    /// loop indexes them by childCount.
    /// </summary>
    private void ClearList()
    {
        if (m_listItem.Count > 0)
            m_listItem.Clear();

        for (int i = 0; i < m_uiScrollView.transform.childCount; i++)
        {
            Object.Destroy(m_uiScrollView.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Disabling the message, color and scale components stops clicks and hover effects, and the
    /// sprite and label are dimmed to half gray while the flag is false.
    /// </summary>
    private void EnableGuildRaidBtn()
    {
        bool flag = false;
        if (m_bGenerate)
            flag = true;

        m_uiStartBtn.enabled = flag;
        UIButtonColor buttonClolor = m_uiStartBtn.transform.GetComponent<UIButtonColor>();
        buttonClolor.enabled = flag;
        UIButtonScale buttonScale = m_uiStartBtn.transform.GetComponent<UIButtonScale>();
        buttonScale.enabled = flag;
        float color_setting = 1.0f;
        if(!flag)
            color_setting = 0.5f;
        Color color = new Color(color_setting, color_setting, color_setting);
        UISprite sprite = m_uiStartBtn.transform.GetComponent<UISprite>();
        sprite.color = color;
        UILabel label = Any.GetChild<UILabel>(m_uiStartBtn.transform, "Label");
        label.color = color;
    }

    /// <summary>
    /// Outside the generate phase the current-rank tab is hidden and the previous-rank tab is moved
    /// to x=-390; in the generate phase it is moved to x=-150.
    /// </summary>
    private void ActiveGuildRaidTabBtn()
    {
        bool flag = false;
        float x_pos = -390.0f;
        if (m_bGenerate)
        {
            flag = true;
            x_pos = -150.0f;
        }
        Vector3 tabBtnPos = new Vector3(m_uiToggle[(int)ERaidListType.ePrevGuildRank].transform.localPosition.x, 
                                        m_uiToggle[(int)ERaidListType.ePrevGuildRank].transform.localPosition.y, 
                                        m_uiToggle[(int)ERaidListType.ePrevGuildRank].transform.localPosition.z);
        tabBtnPos.x = x_pos;
        m_uiToggle[(int)ERaidListType.eCurGuildRank].gameObject.SetActive(flag);
        m_uiToggle[(int)ERaidListType.ePrevGuildRank].transform.localPosition = tabBtnPos;
    }

    /// <summary>
    /// The popup is opened on every call, but the monster ID is recorded only the first time. If
    /// Info.puGuildRaidBoss is null then, later calls do not retry setting the render ID.
    /// </summary>
    public void OpenBossPopup(short sMonID)
    {
        SceneSys.JPage.obj.OpenPopup("PopupGuildRaidBoss");

        if (m_sMonsterID == -1)
        {
			m_sMonsterID = sMonID;

			if(Info.puGuildRaidBoss != null)
				Info.puGuildRaidBoss.SetMonRenderID(sMonID);
        }
    }

    public bool IsRaidGenerate()
    {
        return m_bGenerate;
    }


    /// <summary>
    /// Returns the count last stored by RefreshRaidInfo, or 0 before the first refresh.
    /// </summary>
    public byte GetPlayCnt()
    {
        return m_byPlayCnt;
    }

    /// <summary>
    /// Returns eMax until a tab has been set.
    /// </summary>
    public ERaidListType GetCurGuildRaidTab()
    {
        return m_eCurRaidTabType;
    }
}
