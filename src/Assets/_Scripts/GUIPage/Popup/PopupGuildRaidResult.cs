/*
 * Plays the guild raid result screen. SetInfo copies play time, join count, total and current boss
 * damage and per-ally damage from World and Info into fields. Update then reveals them one stage
 * at a time in Show order, counting each label up over real time with a throttled tick sound.
 * _change_next_show advances the stage and restarts the shared timeToShow clock. SkipShowing
 * instead writes the final values and stops the animation. Either path ends by enabling the
 * confirm button, which OnEnable disables.
 */
using System.Collections.Generic;
using ContainerSys;
using EventSys;
using JDefine;
using SceneSys;
using UnityEngine;
using WorldSys;
using JClass;

public class PopupGuildRaidResult : GUIPage 
{
  UILabel m_uiPlayTime;

  UILabel m_uiTotalDmg;
  UILabel m_uiCurDmg;
  UILabel m_uiPlayCnt;

  UILabel[] m_uiGuildUserNick;
  UILabel[] m_uiGuildUserDmg;

  UIButtonMessage m_uiBtnMsg;
  BoxCollider m_bxSkip;
  /// <summary>
  /// Play seconds; the 100 default is only seen if Update reaches the Time stage before SetInfo
  /// runs.
  /// </summary>
  int m_secPlay = 100;
  int m_nTotalDmg;
  int m_nCurDmg;
  byte m_byPlayCnt;

  /// <summary>
  /// Index of the ally row currently counting up in the GuildUser stage; OnEnable does not reset
  /// it.
  /// </summary>
  int m_nGuildUserIdx;
  Show m_show;
  /// <summary>
  /// Damage per external unit, filled by SetInfo; its count, not the six label rows, decides how
  /// many rows are revealed.
  /// </summary>
  List<int> m_listGuildUserDmg = new List<int>();

  void Awake()
  {
    // Registers the popup in Info before any lookup, so the reference is set even if the frames
    // below are missing.
    Info.puGuildRaidResult = this;

    Transform trsMainFrm = transform.FindChild("MainFrame");
    // A missing frame returns early and leaves the label fields found after it null.
    if (trsMainFrm == null) return;

    m_bxSkip = trsMainFrm.GetComponent<BoxCollider>();
    m_uiBtnMsg = Any.GetChild<UIButtonMessage>(trsMainFrm, "btnConfirm");

    Transform trsResultFrm = trsMainFrm.FindChild("FrameResult");
    if (trsResultFrm == null) return;

    m_uiPlayTime = Any.GetChild<UILabel>(trsResultFrm, "TimeVal");
    m_uiPlayTime.text = "0' 00\"";

    m_uiTotalDmg = Any.GetChild<UILabel>(trsResultFrm, "TotalDamageVal");
    m_uiTotalDmg.text = "0";
    m_uiCurDmg = Any.GetChild<UILabel>(m_uiTotalDmg.transform, "CurDamage");
    m_uiCurDmg.gameObject.SetActive(false);

    m_uiPlayCnt = Any.GetChild<UILabel>(trsResultFrm, "PlayCountVal");
    m_uiPlayCnt.text = "0 / " + JData.Statics.m_byMaxJoinCount.ToString();

    Transform trsGuildUser = trsResultFrm.FindChild("GuildUser");
    if (trsGuildUser == null) return;

    // Six fixed ally rows named GuildNick_0 to GuildNick_5, each with a GuildUserVal damage child,
    // all hidden until the GuildUser stage or a skip shows them.
    m_uiGuildUserNick = new UILabel[6];
    m_uiGuildUserDmg = new UILabel[6];
    for (int i = 0; i < 6; ++i)
    {
      string strName = "GuildNick_" + i;
      m_uiGuildUserNick[i] = Any.GetChild<UILabel>(trsGuildUser, strName);
      m_uiGuildUserDmg[i] = Any.GetChild<UILabel>(m_uiGuildUserNick[i].transform, "GuildUserVal");
      m_uiGuildUserNick[i].gameObject.SetActive(false);
    }
  }

  public override void Start()
  {
    base.Start();

    GameObject framePrefab = GUIContainer.single.GetGUI("frameresulttitle");
    GameObject defframe = GUIMgr.single.Create(framePrefab);
    var tt = defframe.GetComponent<FrameResultTitle>();
    tt.title = Strings.GetSTR("UI0255");
    tt.final_height = 360f;
    // Setting transform.parent keeps the world position in Unity, so the prefab's local position
    // is saved first and restored after parenting.
    Vector3 loc = defframe.transform.localPosition;
    defframe.transform.parent = transform;
    defframe.transform.localPosition = loc;
  }

  void OnEnable()
  {
    m_show = Show.None;
    // Restarts the stage clock so the one-second None delay counts from when the popup becomes
    // active.
    timeToShow = Time.realtimeSinceStartup;

    if (m_bxSkip)
      m_bxSkip.enabled = true;

    // Confirm stays disabled until the GuildUser stage ends or SkipShowing runs.
    m_uiBtnMsg.ButtonEnable(false);
  }

  public void SetInfo(byte byPlayCnt, int nTotalDmg)
  {
    // The cast truncates fractional seconds, e.g. 125.9 becomes 125.
    m_secPlay = (int)WorldSys.World.single.timeToFinish;
    m_byPlayCnt = byPlayCnt;
    m_nTotalDmg = nTotalDmg;
    m_nCurDmg = (int)WorldSys.World.single.fBossDmg;
    for (int i = 0; i < 6; ++i)
    {
      // Stops at the selected ally count, so rows past it keep their prefab nickname text.
      if (i >= Info.m_listSelExternUserUID.Count) break;

      // Matches the i-th extern unit's account UID against the PVE colleague list; an unmatched
      // UID leaves that row's nickname unchanged.
      foreach (JClass.JCollegueInfo colleInfo in Info.m_listPVECollegueList)
      {
        if (Info.m_listExternCollegeUnit[i].m_nAccountUID == colleInfo.m_nAccountUID)
        {
          m_uiGuildUserNick[i].text = colleInfo.m_strNick;
          break;
        }
      }
    }

    // Adds one damage value per external unit in World order to whatever the list already holds.
    foreach (UnitSys.UnitBattle ub in World.single.listExternUnit)
    {
      m_listGuildUserDmg.Add((int)ub.totalDmg);
    }
  }

  void _change_next_show()
  {
    // Relies on Show members being consecutive, so +1 moves None to Time, PlayCnt, Damage,
    // GuildUser and finally Max, which Update has no case for and so idles on.
    m_show = (Show)(m_show + 1);
    timeToShow = Time.realtimeSinceStartup;
  }

  float timeToPlaySound = 0f;

  void _play_count_up_sound()
  {
    // Limits the tick to one per 0.05 s of real time, so several label changes in one frame or
    // fast counting make a single sound.
    if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f) return;
    timeToPlaySound = Time.realtimeSinceStartup;
    ContainerSys.SoundContainer.single.Play("countup");
  }

  float timeToShow;
  void Update()
  {
    // Skip freezes the animation once SkipShowing has written the final values.
    if (m_show == Show.Skip) return;

    // Real time is used, so the count-up keeps its pace when Time.timeScale changes.
    float passed = Time.realtimeSinceStartup - timeToShow;
    switch (m_show)
    {
      case Show.None:
        if (passed > 1.0f) _change_next_show();
        break;
      case Show.Time:
        {
          // Counts from 0 to m_secPlay over one second, e.g. m_secPlay 125 at passed 0.5 gives 62
          // s, shown as 1' 02"; the final value holds until 1.2 s.
          float p = Mathf.Min(1.0f, passed);
          int sec = (int)(m_secPlay * p);
          int m = sec / 60;
          int s = sec % 60;
          string str = m.ToString() + "' " + s.ToString("00") + "\"";

          if (m_uiPlayTime.text != str)
          {
            m_uiPlayTime.text = str;
            _play_count_up_sound();
          }

          if (passed > 1.2f) _change_next_show();
        }
        break;
      case Show.PlayCnt:
        {
          // Times four makes the count reach full at 0.25 s; CeilToInt shows at least 1 once p is
          // above zero, e.g. count 3 at passed 0.1 gives p 0.4, 1.2, shown as 2.
          float p = Mathf.Min(1.0f, passed * 4f);
          string str = Mathf.CeilToInt(m_byPlayCnt * p).ToString() + " / " + JData.Statics.m_byMaxJoinCount.ToString();

          if (m_uiPlayCnt.text != str)
          {
            m_uiPlayCnt.text = str;
            _play_count_up_sound();
          }

          if (passed > 0.45f) _change_next_show();
        }
        break;
      case Show.Damage:
        {
          // p is capped at 0.5 and then doubled, so the total reaches full at 0.5 s, e.g. 1000 at
          // passed 0.2 shows 400.
          float p = Mathf.Min(0.5f, passed);
          string str = Mathf.CeilToInt(m_nTotalDmg * p * 2).ToString();

          if (m_uiTotalDmg.text != str)
          {
            m_uiTotalDmg.text = str;
            _play_count_up_sound();
          }

          // The current-run bonus appears only after 0.6 s and only if positive; using min(1,
          // passed) it starts near 60% and reaches full at 1 s.
          if (passed > 0.6f && m_nCurDmg > 0)
          {
            p = Mathf.Min(1.0f, passed);
            string strCurDmg = "+" + Mathf.CeilToInt(m_nCurDmg * p).ToString();
            if (m_uiCurDmg.text != strCurDmg)
            {
              m_uiCurDmg.gameObject.SetActive(true);
              m_uiCurDmg.text = strCurDmg;
              _play_count_up_sound();
            }
          }

          if (passed > 1.2f) _change_next_show();
        }
        break;
      case Show.GuildUser:
        {
          bool bIsEnd = false;
          // Each row counts up over 0.5 s; Mathf.Min returns exactly 0.5f once passed reaches it,
          // which the equality test below detects.
          float p = Mathf.Min(0.5f, passed);

          // With an empty list no row is shown, but the 0.5 s step below still runs once and ends
          // the stage.
          if (m_nGuildUserIdx < m_listGuildUserDmg.Count)
          {
            m_uiGuildUserNick[m_nGuildUserIdx].gameObject.SetActive(true);

            string str = Mathf.CeilToInt(m_listGuildUserDmg[m_nGuildUserIdx] * p * 2).ToString();

            if (m_uiGuildUserDmg[m_nGuildUserIdx].text != str)
            {
              m_uiGuildUserDmg[m_nGuildUserIdx].text = str;
              _play_count_up_sound();
            }
          }

          // Restarting the clock makes the next row count from zero.
          if (p == 0.5f)
          {
            timeToShow = Time.realtimeSinceStartup;
            m_nGuildUserIdx++;

            if (m_nGuildUserIdx >= m_listGuildUserDmg.Count)
            {
              bIsEnd = true;
            }
          }

          // passed was read before the clock reset and is at least 0.5 here, so the stage ends on
          // the same frame the last row finishes.
          if (passed > 0.2f && bIsEnd)
          {
            _change_next_show();
            m_uiBtnMsg.ButtonEnable(true);
          }
        }
        break;
    }
  }

  public void SkipShowing()
  {
    // Disabling the collider stops further taps from calling this again.
    m_bxSkip.enabled = false;
    // Setting Skip first stops Update; because Skip is -1, each later <= test passes, so every
    // label whose reference exists gets its final value.
    m_show = Show.Skip;

    if (m_uiPlayTime != null && m_show <= Show.Time)
    {
      int m = m_secPlay / 60;
      int s = m_secPlay % 60;
      string str = m.ToString() + "' " + s.ToString("00") + "\"";

      m_uiPlayTime.text = str;
      // Only the first sound call in this method plays; the rest fall inside the 0.05 s limit.
      _play_count_up_sound();
    }

    if (m_uiPlayCnt != null && m_show <= Show.PlayCnt)
    {      
      m_uiPlayCnt.text = m_byPlayCnt.ToString() + " / " + JData.Statics.m_byMaxJoinCount.ToString();
      _play_count_up_sound();
    }

    if (m_uiTotalDmg != null && m_uiCurDmg != null && m_show <= Show.Damage)
    {
      m_uiTotalDmg.text = m_nTotalDmg.ToString();
      m_uiCurDmg.text = "+" + m_nCurDmg.ToString();
      m_uiCurDmg.gameObject.SetActive(true);
      _play_count_up_sound();
    }

    if (m_uiGuildUserDmg != null && m_show <= Show.GuildUser)
    {
      // Shows every row in m_listGuildUserDmg, including rows the animation had not yet reached.
      for (int i = 0; i < m_listGuildUserDmg.Count; ++i)
      {
        m_uiGuildUserDmg[i].text = m_listGuildUserDmg[i].ToString();
        m_uiGuildUserNick[i].gameObject.SetActive(true);
      }
      _play_count_up_sound();
    }

    m_uiBtnMsg.ButtonEnable(true);      
  }

  public enum Show
  {
    /// <summary>
    /// -1 sorts below every stage.
    /// </summary>
    Skip = -1,
    None = 0,
    Time,
    PlayCnt,
    Damage,
    GuildUser,
    Max,
  }
}
