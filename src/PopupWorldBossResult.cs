/*
 * Animates a world boss result popup. SetInfo stores the play time, play count, total and latest
 * damage, and the helper users' damage; Update then reveals each figure in turn, counting it up
 * from zero with a throttled sound. m_show walks through None, Time, PlayCnt, Damage and
 * ExternUser, timed by timeToShow, which each stage change resets; after the last helper the
 * confirm button is enabled. OnEnable restarts the sequence, and SkipShowing jumps straight to the
 * final values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JDefine;
using JDict;
using ContainerSys;
using WorldSys;
using UnitSys;
using JClass;

public class PopupWorldBossResult : GUIPage
{
    private UILabel m_uiPlayTime;
    private UILabel m_uiTotalDmg;
    private UILabel m_uiCurDmg;
    private UILabel m_uiPlayCnt;
    private UILabel[] m_uiExternUserNick;
    private UILabel[] m_uiExternUserDmg;
    private UIButtonMessage m_uiBtnMsg;
    private BoxCollider m_bxSkip;

    private int m_secPlay = 100;
    private int m_nTotalDmg;
    private int m_nCurDmg;
    private byte m_byPlayCnt;

    /// <summary>
    /// Damage per helper unit, in the order of the world's extern unit list; its index matches the
    /// nick rows.
    /// </summary>
    private List<int> m_listExternUserDmg = new List<int>();
    private int m_nExternUserIdx;

    public enum Show
    {
        Skip = -1,
        None = 0,
        Time,
        PlayCnt,
        Damage,
        ExternUser,
        Max
    }
    Show m_show;
    float timeToShow;
    float timeToPlaySound;

    void Awake()
    {
        // Set before the child lookups, so the reference exists even when a later lookup returns
        // early.
        Info.puWorldBossResult = this;

        Transform tMainFrame = transform.FindChild("MainFrame");
        if (tMainFrame == null)
            return;
        // The MainFrame collider: it is enabled while the animation runs and turned off by
        // SkipShowing.
        m_bxSkip = tMainFrame.GetComponent<BoxCollider>();

        m_uiBtnMsg = tMainFrame.GetChild<UIButtonMessage>("btnConfirm");

        Transform tFrameResult = tMainFrame.FindChild("FrameResult");
        if (tFrameResult == null)
            return;

        m_uiPlayTime = tFrameResult.GetChild<UILabel>("TimeVal");
        m_uiPlayTime.text = "0' 00\"";

        m_uiTotalDmg = tFrameResult.GetChild<UILabel>("TotalDamageVal");
        m_uiTotalDmg.text = "0";
        m_uiCurDmg = m_uiTotalDmg.transform.GetChild<UILabel>("CurDamage");
        m_uiCurDmg.gameObject.SetActive(false);

        m_uiPlayCnt = tFrameResult.GetChild<UILabel>("PlayCountVal");
        m_uiPlayCnt.text = "0 / " + JData.Statics.m_byWorldBossMaxJoinCount.ToString();

        Transform tUserDmg = tFrameResult.FindChild("User");
        if (tUserDmg == null)
            return;

        // Six helper rows named Nick_0 to Nick_5, each with a Val child for damage; all start
        // hidden and appear as their turn comes.
        m_uiExternUserNick = new UILabel[6];
        m_uiExternUserDmg = new UILabel[6];
        for ( int i = 0; i < 6; ++i ) {
            string strNick = "Nick_" + i.ToString();
            m_uiExternUserNick[i] = tUserDmg.GetChild<UILabel>(strNick);
            m_uiExternUserDmg[i] = m_uiExternUserNick[i].transform.GetChild<UILabel>("Val");
            m_uiExternUserNick[i].gameObject.SetActive(false);
        }
    }

    public override void Start()
    {
        base.Start();

        //resulttitle
        GameObject goTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
        GameObject goResultTitle = GUIMgr.single.Create(goTitle);
        FrameResultTitle frameResultTitle = goResultTitle.GetComponent<FrameResultTitle>();
        frameResultTitle.title = Strings.GetSTR("UI0255");
        frameResultTitle.final_height = 360;
        Vector3 pos = goResultTitle.transform.localPosition;
        goResultTitle.transform.parent = this.transform;
        goResultTitle.transform.localPosition = pos;
    }

    void OnEnable()
    {
        m_show = Show.None;
        // Each time the popup is shown, the sequence restarts with the one-second None pause, and
        // the confirm button stays disabled until the end or a skip.
        timeToShow = Time.realtimeSinceStartup;

        if (m_bxSkip)
            m_bxSkip.enabled = true;
        m_uiBtnMsg.ButtonEnable(false);
    }

    public void SetInfo(byte byPlayCnt, int nTotalDmg)
    {
        m_secPlay = (int)WorldSys.World.single.timeToFinish;
        m_byPlayCnt = byPlayCnt;
        m_nTotalDmg = nTotalDmg;
        m_nCurDmg = (int)WorldSys.World.single.fBossDmg;

        // Fills up to six nicks, bounded by the selected helper count. Each is found by matching
        // the helper unit's account UID against the PVE colleague list; an unmatched row keeps its
        // label text.
        for ( int i = 0; i < 6; ++i ) {
            if (i >= Info.m_listSelExternUserUID.Count)
                break;
            foreach (JClass.JCollegueInfo jColleague in Info.m_listPVECollegueList) {
                if (Info.m_listExternCollegeUnit[i].m_nAccountUID == jColleague.m_nAccountUID) {
                    m_uiExternUserNick[i].text = jColleague.m_strNick;
                    break;
                }
            }
        }

        foreach (UnitSys.UnitBattle unit in WorldSys.World.single.listExternUnit) {
            m_listExternUserDmg.Add((int)unit.totalDmg);
        }
    }

    void _change_next_show()
    {
        // Moving past ExternUser reaches Max, which no case handles, so the animation stops there.
        m_show = m_show + 1;
        timeToShow = Time.realtimeSinceStartup;
    }

    void _play_count_up_sound()
    {
        // Throttles the count-up sound to at most once per 0.05 seconds, since stages call it on
        // every frame the text changes.
        float fDiff = Time.realtimeSinceStartup - timeToPlaySound;
        if (fDiff < 0.05f)
            return;
        timeToPlaySound = Time.realtimeSinceStartup;
        SoundContainer.single.Play("countup");
    }

    void Update()
    {
        if (m_show == Show.Skip)
            return;

        float fDiff = Time.realtimeSinceStartup - timeToShow;

        switch (m_show) {
        case Show.None:
            if (fDiff > 1f) {
                _change_next_show();
            }
            break;
        case Show.Time:
            // Counts the time up over one second and holds it until 1.2 seconds. With m_secPlay 95
            // at 0.5 s it shows 47 as 0' 47"; seconds are not zero-padded, so 65 shows as 1' 5".
            float fRateTime = Mathf.Min(1f, fDiff);
            int secPlay = (int)(m_secPlay * fRateTime);
            int nMin = secPlay / 60;
            int nSec = secPlay % 60;
            string strTime = nMin.ToString() + "' " + nSec.ToString() + "\"";
            if (m_uiPlayTime.text != strTime) {
                m_uiPlayTime.text = strTime;
                _play_count_up_sound();
            }

            if (fDiff > 1.2f) {
                _change_next_show();
            }
            break;
        case Show.PlayCnt:
            // Reaches the full count after 0.25 seconds; with 3 plays at 0.1 s the rate is 0.4,
            // and ceil(1.2) shows 2.
            float fRatePlayCnt = Mathf.Min(1f, fDiff * 4);
            string strPlayCnt = Mathf.CeilToInt((float)m_byPlayCnt * fRatePlayCnt).ToString() + " / " + JData.Statics.m_byWorldBossMaxJoinCount.ToString();
            if (m_uiPlayCnt.text != strPlayCnt) {
                m_uiPlayCnt.text = strPlayCnt;
                _play_count_up_sound();
            }

            if (fDiff > 0.45f) {
                _change_next_show();
            }
            break;
        case Show.Damage:
            // The rate is capped at 0.5 and doubled, so the total is full after half a second;
            // 1000 damage at 0.25 s shows 500.
            float fRateTotalDmg = Mathf.Min(0.5f, fDiff);
            string strTotalDmg = Mathf.CeilToInt((float)m_nTotalDmg * fRateTotalDmg * 2).ToString();
            if (m_uiTotalDmg.text != strTotalDmg) {
                m_uiTotalDmg.text = strTotalDmg;
                _play_count_up_sound();
            }

            // From 0.6 s the latest damage appears as +value scaled by elapsed time, so it starts
            // near 60 percent and is full at one second; during the animation it stays hidden when
            // zero.
            if (fDiff > 0.6f && m_nCurDmg > 0) {
                fRateTotalDmg = Mathf.Min(1f, fDiff);
                string strCurDmg = "+" + Mathf.CeilToInt((float)m_nCurDmg * fRateTotalDmg).ToString();
                if (m_uiCurDmg.text != strCurDmg) {
                    m_uiCurDmg.gameObject.SetActive(true);
                    m_uiCurDmg.text = strCurDmg;
                    _play_count_up_sound();
                }
            }

            if (fDiff > 1.2f) {
                _change_next_show();
            }
            break;
        case Show.ExternUser:
            bool bEnd = false;
            float fRateUserDmg = Mathf.Min(0.5f, fDiff);
            if (m_nExternUserIdx < m_listExternUserDmg.Count) {
                m_uiExternUserNick[m_nExternUserIdx].gameObject.SetActive(true);
                string strDmgVal = Mathf.CeilToInt((float)m_listExternUserDmg[m_nExternUserIdx] * fRateUserDmg * 2).ToString();
                if (m_uiExternUserDmg[m_nExternUserIdx].text != strDmgVal) {
                    m_uiExternUserDmg[m_nExternUserIdx].text = strDmgVal;
                    _play_count_up_sound();
                }
            }
            // Mathf.Min yields exactly 0.5 once half a second has passed. That finishes this
            // helper, restarts the timer for the next one, and sets bEnd after the last.
            if (fRateUserDmg == 0.5f) {
                timeToShow = Time.realtimeSinceStartup;
                ++m_nExternUserIdx;
                if (m_nExternUserIdx >= m_listExternUserDmg.Count) {
                    bEnd = true;
                }
            }
            // When bEnd is set, fDiff is already at least 0.5, so the stage ends in the same
            // frame; an empty helper list ends after the first half second.
            if (fDiff > 0.2f && bEnd) {
                _change_next_show();
                m_uiBtnMsg.ButtonEnable(true);
            }
            break;
        }
    }

    public void SkipShowing()
    {
        m_bxSkip.enabled = false;
        // m_show is set to Skip (-1) before the checks below, so every <= test passes and each
        // block whose labels exist runs.
        m_show = Show.Skip;

        if (m_uiPlayTime != null && m_show <= Show.Time) {
            int nMin = m_secPlay / 60;
            int nSec = m_secPlay % 60;
            string strTime = nMin.ToString() + "' " + nSec.ToString() + "\"";
            m_uiPlayTime.text = strTime;
            _play_count_up_sound();
        }

        if (m_uiPlayCnt != null && m_show <= Show.PlayCnt) {
            m_uiPlayCnt.text = m_byPlayCnt.ToString() + " / " + JData.Statics.m_byWorldBossMaxJoinCount.ToString();
            _play_count_up_sound();
        }

        if (m_uiTotalDmg != null && m_uiCurDmg != null && m_show <= Show.Damage) {
            m_uiTotalDmg.text = m_nTotalDmg.ToString();
            m_uiCurDmg.text = "+" + m_nCurDmg.ToString();
            m_uiCurDmg.gameObject.SetActive(true);
            _play_count_up_sound();
        }

        if (m_uiExternUserDmg != null && m_show <= Show.ExternUser) {
            for ( int i = 0; i < m_listExternUserDmg.Count; ++i ) {
                m_uiExternUserDmg[i].text = m_listExternUserDmg[i].ToString();
                m_uiExternUserNick[i].gameObject.SetActive(true);
            }
            _play_count_up_sound();
        }
        
        m_uiBtnMsg.ButtonEnable(true);
    }
}
