/*
 * Plays an animated tower result screen driven by a small state machine in Update. The caller sets
 * the floor, success and rewards through SetDunName, SetSuccess and SetRewardInfo, then calls
 * StartShow. Update counts the play time up over one second of real time and moves to the reward
 * phase after 1.3 seconds. In that phase, on success, it calls ShowReward every frame; after
 * another 0.5 seconds it enables the confirm button and stops. Until StartShow runs, eShow stays
 * at eShowInit, which no switch case handles, so Update does nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using JClass;

public class PopupTowerResult : GUIPageTiny
{
    #region Variables
    public bool m_bFailed = false;
    #endregion

    #region Private Variables
    private UILabel m_uiPlaytime;
    private UILabel m_uiTowerFloor;
    private UIButtonMessage m_uiBtnClose;
    private EffectSys.EffGUICreator m_effect;

    private UISprite m_uiRewardStone;
    private UILabel m_uiRewardStoneCnt;

    private UILabel m_uiGoldAmount;
    private UILabel m_uiFailed;

    private DynamicProduct m_uiReward;

    private JClass.EMoneyType m_eMoneyType;
    private List<JClass.JUnitInfo> m_listUnitInfo;
    private List<JClass.JItemInfo> m_listItemInfo;
    private List<JClass.JRewardEvlStone> m_listEvlStone;

    private int m_nRewardVal;
    private int m_nRewardCurVal;

    private float timeToShow;
    private float timeToPlaySound;

    /// <summary>
    /// Play time in seconds; 100 is used until SetRewardInfo replaces it.
    /// </summary>
    private int secPlay = 100;

    enum EShow
    {
        eShowInit = 0,
        eShowTime,
        eShowReward,
        eShowMax
    }
    /// <summary>
    /// eShowInit before StartShow, eShowTime while counting, eShowReward while rewards appear, and
    /// eShowMax once finished.
    /// </summary>
    private EShow eShow;
    #endregion

    #region Unity Events
    public void Awake()
    {
        Info.puTowerResult = this;

        Transform tr = transform.FindChild("MainFrame");

        m_uiPlaytime = Any.GetChild<UILabel>(tr, "TimeVal");
        m_uiPlaytime.text = "0\' 00\"";

        m_uiTowerFloor = Any.GetChild<UILabel>(tr, "Floor");

        m_uiBtnClose = Any.GetChild<UIButtonMessage>(tr, "btnConfirm");
        // The confirm button stays disabled until the reward phase ends.
        m_uiBtnClose.ButtonEnable(false);

        m_uiReward = Any.GetChild<DynamicProduct>(transform, "Reward");

        m_uiFailed = Any.GetChild<UILabel>(transform, "Failed");

    }
    #endregion

    public void SetDunName(short sFloor)
    {
        m_uiTowerFloor.text = sFloor.ToString();
    }

    public void SetSuccess(bool bSuccess)
    {
        // m_bFailed decides whether the reward phase shows rewards or the failure label.
        m_bFailed = !bSuccess;
        m_uiReward.gameObject.SetActive(bSuccess);
        m_uiFailed.gameObject.SetActive(false);
        GameObject objGUI = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
        GameObject objChild = GUIMgr.single.Create(objGUI);
        FrameResultTitle frmResTitle = objChild.GetComponent<FrameResultTitle>();

        if (m_bFailed)
        {
            frmResTitle.title = Strings.GetSTR("UI0396");
        }
        else
        {
            frmResTitle.title = Strings.GetSTR("UI0079");
        }

        frmResTitle.final_height = 300;

        // Setting the parent keeps the world position in Unity, so the local position is saved and
        // applied again to keep the spawned offset.
        Vector3 v3Local = objChild.transform.localPosition;
        objChild.transform.parent = this.transform;
        objChild.transform.localPosition = v3Local;
    }

    public void SetRewardInfo(short sFloorID, JClass.EMoneyType eMoneyType, int nRewardVal, int nCurValue, List<JClass.JUnitInfo> listUnitInfo, List<JClass.JItemInfo> listItemInfo, List<JClass.JRewardEvlStone> listEvlStone)
    {

        // Truncated to whole seconds, so a finish time of 125.8 gives 125.
        secPlay = (int)WorldSys.World.single.timeToFinish;
        m_eMoneyType = eMoneyType;
        m_nRewardVal = nRewardVal;
        m_nRewardCurVal = nCurValue;
        m_listUnitInfo = listUnitInfo;
        m_listItemInfo = listItemInfo;
        m_listEvlStone = listEvlStone;
    }

    void _play_count_up_sound()
    {
        // Limits the count-up sound to at most once every 0.05 seconds of real time.
        if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f)
        {
            return;
        }

        timeToPlaySound = Time.realtimeSinceStartup;
        ContainerSys.SoundContainer.single.Play("countup");
    }

    public void StartShow()
    {
        eShow = EShow.eShowTime;
        // Real time is used, so the animation does not depend on Time.timeScale.
        timeToShow = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (EShow.eShowMax <= eShow)
            return;

        float fDeltaSec = Time.realtimeSinceStartup - timeToShow;
        switch (eShow)
        {
            case EShow.eShowTime:
                {
                    // With secPlay at 125, after 0.5 seconds iTime is 62 and the label reads 1'
                    // 02"; from 1 second on, it reads 2' 05".
                    float fRate = Mathf.Min(1.0f, fDeltaSec);
                    int iTime = (int)(secPlay * fRate);
                    int iMin = iTime / 60;
                    int iSec = iTime % 60;
                    string sTime = iMin.ToString() + "\' " + iSec.ToString("00") + "\"";
                    // The sound plays only when the displayed text changes, not on every frame.
                    if (m_uiPlaytime.text != sTime)
                    {
                        m_uiPlaytime.text = sTime;
                        
                        _play_count_up_sound();
                    }

                    // The count is full after 1 second and holds for 0.3 seconds before the
                    // rewards start.
                    if (1.3f < fDeltaSec)
                    {
                        eShow = EShow.eShowReward;
                        timeToShow = Time.realtimeSinceStartup;
                    }
                }
                break;
            case EShow.eShowReward:
                if (m_bFailed)
                {
                    if (false == m_uiFailed.gameObject.activeSelf)
                        m_uiFailed.gameObject.SetActive(true);

                    if (m_uiReward.gameObject.activeSelf)
                        m_uiReward.gameObject.SetActive(false);
                }
                else
                    ShowReward();

                // The reward phase lasts 0.5 seconds, and ShowReward is called once per frame
                // during it.
                if (0.5f < fDeltaSec)
                {
                    eShow = EShow.eShowMax;
                    timeToShow = Time.realtimeSinceStartup;
                    m_uiBtnClose.ButtonEnable(true);
                }
                break;
        }


    }

    bool ShowReward()
    {
        if (null == m_uiReward)
            return false;
        if(m_uiFailed.gameObject.activeSelf)
            m_uiFailed.gameObject.SetActive(false);
        if(!m_uiReward.gameObject.activeSelf)
            m_uiReward.gameObject.SetActive(true);

        // Each call moves at most one reward into the account and the display, taking units first,
        // then items, then money.
        if (0 < m_listUnitInfo.Count)
        {
            // Dictionary.Add throws if this UID is already in the account.
            Info.jAccountInfo.m_dictUnit.Add(m_listUnitInfo[0].m_nUnitUID, m_listUnitInfo[0]);
            m_uiReward.SetUnit(m_listUnitInfo[0].m_nUnitUID);
            m_listUnitInfo.RemoveAt(0);
        }
        else if (0 < m_listItemInfo.Count)
        {
            Info.jAccountInfo.m_dictItem.Add(m_listItemInfo[0].m_nItemUID, m_listItemInfo[0]);
            m_uiReward.SetItem(m_listItemInfo[0].m_nItemUID);
            m_listItemInfo.RemoveAt(0);
        }
        else if (EMoneyType.eGold == m_eMoneyType || EMoneyType.eCubic == m_eMoneyType || EMoneyType.eRedStone == m_eMoneyType || EMoneyType.eBlueStone == m_eMoneyType || EMoneyType.eGreenStone == m_eMoneyType || EMoneyType.eWhiteStone == m_eMoneyType || EMoneyType.eBlackStone == m_eMoneyType)
        {
            int nCur = Info.GetMoney(m_eMoneyType);

            // Once the balance equals the target value, nothing more changes and the call returns
            // true.
            if (nCur == m_nRewardCurVal)  return true;

            // The balance is set to the absolute value the caller supplied, while the display
            // shows the reward amount.
            Info.SetMoney(m_eMoneyType, m_nRewardCurVal);
            m_uiReward.SetMaterial(m_eMoneyType, m_nRewardVal);
        }

        return false;

    }
}
