/*
 * Shows the dungeons open on one day of the week, lets the player step between days with left and
 * right buttons, and offers a difficulty picker. SetCurDay sets the progress day and the view day
 * first. SetCurList then supplies the progress day's dungeon IDs and builds the list. Days are
 * held as positions 2 to 8, with day value 1 stored as 8 so it comes after 7.
 * ChangeWeelkyDungeonList moves within that range and maps each position back to a day key for the
 * dungeon dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupWeeklyList : MonoBehaviour
{
    //주간제한 리스트

    UIScrollView m_uiWeeklyList;
    UIPanel m_scrollPanel_Weekly;
    UILabel m_uiWeeklyName;

    UILabel m_uiDiff;
    UIPanel m_uiDiffPanel;
    UISprite[] m_uiDiffList;
    UILabel[] m_lbDiffList;
    Transform m_transMoveLeft;
    Transform m_transMoveRight;


    private short m_sCurViewDay;            //현재 보고 있는 요일
    private short m_sProgressDay;           //현재 진행중인 스테이지의 요일

    List<WeeklyListItem> m_listItem;
    List<short> m_listCurViewWeekly;        //현재 보고 있는 무한던전 ID 리스트
    List<short> m_listProgressWeekly;       //현재 진행하고 있는 무한던전 ID 리스트

    #region member method
    void Awake()
    {
        Transform trWeekly = transform.FindChild("DraggablePanel");
        if (trWeekly)
        {
            m_uiWeeklyList = Any.GetChild<UIScrollView>(trWeekly, "UIDraggablePanel");
            if (m_uiWeeklyList != null)
                m_uiWeeklyList.numMaintainActivate = 5;

            m_scrollPanel_Weekly = Any.GetChild<UIPanel>(trWeekly, "UIDraggablePanel");
        }

        Transform trHorizonSelectMenu = transform.FindChild("HorizonSelectMenu");
        if (trHorizonSelectMenu)
        {
            m_uiWeeklyName = Any.GetChild<UILabel>(trHorizonSelectMenu, "Header");

            m_transMoveLeft = trHorizonSelectMenu.FindChild("moveLeft");
            m_transMoveRight = trHorizonSelectMenu.FindChild("moveRight");
        }


        m_uiDiff = Any.GetChild<UILabel>(transform.FindChild("BtnDiff"), "Label");

        m_uiDiffPanel = Any.GetChild<UIPanel>(transform, "difflist");
        m_uiDiffPanel.gameObject.SetActive(false);

        m_uiDiffList = new UISprite[(int)JDict.EDunLv.eMAX];
        m_lbDiffList = new UILabel[(int)JDict.EDunLv.eMAX];


        m_uiDiffList[0] = Any.GetChild<UISprite>(m_uiDiffPanel.transform, "easy");
        m_uiDiffList[1] = Any.GetChild<UISprite>(m_uiDiffPanel.transform, "normal");
        m_uiDiffList[2] = Any.GetChild<UISprite>(m_uiDiffPanel.transform, "hard");
        m_uiDiffList[3] = Any.GetChild<UISprite>(m_uiDiffPanel.transform, "veryhard");
        // Labels are looked up for each slot below eDUN_MASTER, the same bound that DiffButtonShow
        // loops over.
        for (int i = 0; i < (int)JDict.EDunLv.eDUN_MASTER; ++i)
        {
            m_lbDiffList[i] = Any.GetChild<UILabel>(m_uiDiffList[i].transform, "label");
        }

        m_listItem = new List<WeeklyListItem>();
        m_listCurViewWeekly = new List<short>();
        m_listProgressWeekly = new List<short>();

        //무한던전 난이도 
        if (Info.m_eCurSelectedDunDiff == JDict.EDunLv.eMAX)
        {
            // eMAX means no difficulty has been chosen yet, so the account's progress level is
            // used, clamped to eDUN_VERYDIFFICULT when it is eMAX or higher.
            Info.m_eCurSelectedDunDiff = (JDict.EDunLv)Info.jAccountInfo.m_byDunProgressLv;

            //최대 난이도는 매그넘
            if (Info.m_eCurSelectedDunDiff >= JDict.EDunLv.eMAX)
                Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_VERYDIFFICULT;
        }
        ChangeDiffName();
    }

    void RefreshWeeklyList()
    {
        if (m_uiWeeklyList == null || m_scrollPanel_Weekly == null)
            return;

        // 리스트 새로 셋팅하면서 drag 보정값 초기화
        ClearWeeklyList();
        // The difficulty picker is closed on every rebuild.
        DiffButtonHide();
        // Resetting the drag amount and the momentum makes the new list start at the reset scroll
        // position instead of keeping the old offset or motion.
        m_uiWeeklyList.SetDragAmount(m_uiWeeklyList.relativePositionOnReset.x,
                            m_uiWeeklyList.relativePositionOnReset.y,
                            false);
        m_uiWeeklyList.currentMomentum = Vector3.zero;

        // 1. 인스턴싱 및 자식 설정
        float fItemSize = 0.0f;

        List<GameObject> listTemp = new List<GameObject>();
        for (int i = 0; i < m_listCurViewWeekly.Count; ++i)
        {
            GameObject item = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("WeeklyListItem"));
            item.name = "{index:" + i + "}";
            item.transform.parent = m_uiWeeklyList.transform;

            // 드래그도 되도록...
            UIDragScrollView uidsv = item.AddComponent<UIDragScrollView>();
            uidsv.scrollView = m_uiWeeklyList;

            listTemp.Add(item);

            WeeklyListItem script = item.GetComponent<WeeklyListItem>();
            JDict.JDictDungeonInfo jDungeon;
            if (script != null)
            {
                if (JData.Dungeon.m_dicDungeon.TryGetValue(m_listCurViewWeekly[i], out jDungeon))
                {
                    // The second argument tells the row whether the viewed day is the progress
                    // day.
                    script.SetData(jDungeon, m_sCurViewDay == m_sProgressDay);
                    if (i == 0)
                        SceneSys.JTuto.obj.addTutoBtn = script.btnStart;
                }
            }
            // Added even when null, so the indices follow m_listCurViewWeekly.
            m_listItem.Add(script);

            if (i == 0)
            {
                UISprite spr = item.GetComponent<UISprite>();
                if (spr)
                {
                    fItemSize = spr.localSize.y + 6;
                }
            }
        }

        // 2. 위치 조정
        float posX = -20; // leftPadding
        // Uses the same layout as the friend lists: the first row is centred at the top of the
        // clip region, and each following row sits fItemSize lower, shifted 20 units left.
        float posY = m_scrollPanel_Weekly.baseClipRegion.y + (m_scrollPanel_Weekly.baseClipRegion.w - fItemSize) * 0.5f;
        for (int i = 0; i < listTemp.Count; ++i)
        {
            Transform item = listTemp[i].transform;
            Vector3 pos = Vector3.zero;
            pos.x += posX;
            pos.y -= -posY + i * fItemSize;
            item.localPosition = pos;
        }
    }

    public void ClearWeeklyList()
    {
        if (m_uiWeeklyList == null)
            return;

        if (m_listItem.Count > 0)
        {
            m_listItem.Clear();
        }

        // Destroy is deferred to the end of the frame, so every child is still counted while the
        // loop runs.
        for (int i = 0; i < m_uiWeeklyList.transform.childCount; ++i)
        {
            Destroy(m_uiWeeklyList.transform.GetChild(i).gameObject);
        }
    }
    #endregion


    public void MoveLeftWeelky()
    {
        ChangeWeelkyDungeonList(true);//true == left, false == right
    }

    public void MoveRightWeelky()
    {
        ChangeWeelkyDungeonList(false);
    }


    /// <summary>
    /// Moves the view day by one and rebuilds the list for the new day, unless the move would leave
    /// the range 2 to 8. Stepping onto 2 or 8 hides the button for that direction. Stepping past
    /// either end clamps the day and returns with nothing on screen changed. For example, view 7
    /// moving right becomes 8, hides the right button, shows the left one and looks up day key 1.
    /// </summary>
    void ChangeWeelkyDungeonList(bool bLeft)
    {
        bool bCheckOut = false;
		bool bCheckDay = false;
        bool bActiveUI = true;

        if (bLeft)
        {
            --m_sCurViewDay;

            if (m_sCurViewDay == 2)
            {
                bActiveUI = false;
            }
            else if (m_sCurViewDay < 2)
            {
                bCheckOut = true;
                m_sCurViewDay = 2;
            }
			
			if( m_sCurViewDay == m_sProgressDay )
				bCheckDay = true;
		}
        else
        {
            ++m_sCurViewDay;

            if (m_sCurViewDay == 8)
            {
                bActiveUI = false;
            }
            else if (m_sCurViewDay > 8)
            {
                bCheckOut = true;
                m_sCurViewDay = 8;
            }

            if (m_sCurViewDay == m_sProgressDay)
                bCheckDay = true;
        }

        if (bCheckOut == true)
            return;

        ActiveMoveButton(bLeft, bActiveUI);

		short sDay = -1;
		// Maps view positions 2 to 8 to dictionary day keys; position 8 maps back to key 1.
		short[] arrDay = new short[7] { 2, 3, 4, 5, 6, 7, 1 };
		sDay = arrDay[ m_sCurViewDay - 2 ];
		
		JDict.JDictWeeklyDungeonInfo jDimDungeon;
		JData.Dungeon.m_dictDimDungeinInfo.TryGetValue(sDay, out jDimDungeon);

        // On the progress day, the view shows the list passed to SetCurList rather than the
        // dictionary's open IDs.
        if( bCheckDay == true )
            m_listCurViewWeekly = m_listProgressWeekly;
		else
		{
			// If the day has no dictionary entry, the list and the title keep the previous day's
			// values.
			if( jDimDungeon != null )
				m_listCurViewWeekly = jDimDungeon.m_listOpenDunID;
		}

        if (m_uiWeeklyName != null)
        {
			if( jDimDungeon != null )
				m_uiWeeklyName.text = jDimDungeon.m_strTitle;
        }

        RefreshWeeklyList();
    }

    /// <summary>
    /// Toggles the picker, so a second call closes it. Difficulties up to the account's progress
    /// level are shown in full colour and can be clicked. Higher ones are darkened, with
    /// half-transparent labels and disabled colliders. With progress level 1, slots 0 and 1 stay
    /// active.
    /// </summary>
    public void DiffButtonShow()
    {
        if (m_uiDiffPanel.gameObject.activeSelf)
        {
            DiffButtonHide();
            return;
        }

        m_uiDiffPanel.gameObject.SetActive(true);

        for (int i = 0; i < (int)JDict.EDunLv.eDUN_MASTER; ++i)
        {
            if (i <= Info.jAccountInfo.m_byDunProgressLv)
            {
                if (!m_uiDiffList[i].GetComponent<BoxCollider>().enabled)
                    m_uiDiffList[i].GetComponent<BoxCollider>().enabled = true;
                m_uiDiffList[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                m_lbDiffList[i].alpha = 1.0f;
            }
            else
            {
                if (m_uiDiffList[i].GetComponent<BoxCollider>().enabled)
                    m_uiDiffList[i].GetComponent<BoxCollider>().enabled = false;
                m_uiDiffList[i].color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                m_lbDiffList[i].alpha = 0.5f;
            }
        }
    }

    public void DiffButtonHide()
    {
        m_uiDiffPanel.gameObject.SetActive(false);
    }

    public void ChangeDiffName()
    {
        m_uiDiff.text = JData.GetDiffStr(Info.m_eCurSelectedDunDiff);
    }

    /// <summary>
    /// The button in the direction of the move gets bActive, and the opposite button is always
    /// shown, since the view has just moved away from that edge.
    /// </summary>
    private void ActiveMoveButton(bool bLeft, bool bActive)
    {
        if (bLeft)
        {
            if (m_transMoveLeft.gameObject.activeSelf != bActive)
                m_transMoveLeft.gameObject.SetActive(bActive);
            if (!m_transMoveRight.gameObject.activeSelf)
                m_transMoveRight.gameObject.SetActive(true);
        }
        else
        {
            if (m_transMoveRight.gameObject.activeSelf != bActive)
                m_transMoveRight.gameObject.SetActive(bActive);
            if (!m_transMoveLeft.gameObject.activeSelf)
                m_transMoveLeft.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the button at the edge where the day sits is touched; the other button keeps its
    /// current state.
    /// </summary>
    public void SetCurDay(short sDay)
    {
        m_sProgressDay = sDay;
        m_sCurViewDay = sDay;

        // Day value 1 becomes position 8, so it is the last day and there is no move to the right.
        if (sDay == 1) //INFINIT_DUNGEON_INFO_ID 8
        {
            m_sProgressDay = 8;
            m_sCurViewDay = 8;
            ActiveMoveButton(false, false);
        }
        else if (sDay == 2) //INFINIT_DUNGEON_INFO_ID 9, 최소값(월) >= sDay
        {
            ActiveMoveButton(true, false);
        }
    }

    /// <summary>
    /// Stores the list as both the progress list and the current view list. Sets the title from the
    /// dictionary entry for sDay, which is the raw day value rather than the view position, then
    /// builds the rows.
    /// </summary>
    public void SetCurList(List<short> listInfo, short sDay)
    {
        m_listProgressWeekly = listInfo;
        m_listCurViewWeekly = listInfo;

        JDict.JDictWeeklyDungeonInfo jDimDungeon;
        if( JData.Dungeon.m_dictDimDungeinInfo.TryGetValue(sDay, out jDimDungeon))
		{
            if( m_uiWeeklyName != null )
                m_uiWeeklyName.text = jDimDungeon.m_strTitle;
        }

        RefreshWeeklyList();
    }
}
