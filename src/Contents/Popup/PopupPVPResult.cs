/*
 * Plays the post-match PVP result sequence. After a one-second pause it counts up the play time,
 * then the arena point change, then the gold earned, each as a timed stage driven from Update by
 * the Show enum. SetInfo must run first, since it fixes the targets each stage counts toward.
 * Stages advance in enum order through _change_next_show, which also restarts the stage timer.
 * Count-up sounds are throttled by _play_count_up_sound. SkipShowing jumps every stage not yet
 * finished to its final value, and both paths end by writing the new point into Info, refreshing
 * gold and enabling the confirm button.
 */
using UnityEngine;


/// <summary>
/// PVP결과 팝업 
/// 내가 졋든 이겻든 결과 보여줌.
/// </summary>
public class PopupPVPResult : GUIPage
{
    /// <summary>
    /// Order matters because _change_next_show adds one to the value, giving None, Time, Point,
    /// Gold, then Max. Update does nothing in Max, and Skip stops Update entirely.
    /// </summary>
    public enum Show
    {
        Skip = -1,
        None = 0,
        Time = 1,
        Point = 2,
        Gold = 3,
        Max = 4,
    }

    /// <summary>
    /// Minimum real-time gap between count-up sounds, so a label that changes every frame plays at
    /// most one sound per 0.05 s.
    /// </summary>
    private const float kTimeToPlaySound = 0.05f;
    private const float kTimeToWaitForShow = 1f;
    private const float kTimeToShowTime = 1.3f;
    /// <summary>
    /// The Point stage compares this against twice the elapsed time, so that stage ends after 0.65
    /// s rather than 1.3 s.
    /// </summary>
    private const float kTimeToShowPoint = 1.3f;
    private const float kTimeToShowGold = 1f;

    private int m_nGainGold = 1369;

    int m_secPlay = 100;

    short m_sGainPoint = 2127;
    /// <summary>
    /// Arena point to store into Info once the point stage finishes or is skipped; SetInfo
    /// overwrites this starting value.
    /// </summary>
    short m_sPointTo = Info.sArenaPoint;

    private UILabel m_uiPlaytime;
    private UILabel m_uiPoint;
    private UILabel m_uiPointChange;
    private UILabel m_uiGold;
    private UIButtonMessage m_uiBtnMessage;

    private BoxCollider m_bxSkip;

    /// <summary>
    /// Total gold after the match, as passed to SetInfo. The gain shown is this minus the account's
    /// gold at SetInfo time, and this total is pushed to GUIMgr when the gold stage ends.
    /// </summary>
    private int m_nCurGold;

    public void Awake()
    {
        Info.puPVPResult = this;

        // 미리찾을거 다 찾아두자
        Transform trMainFrame = transform.FindChild("MainFrame");
        m_bxSkip = trMainFrame.GetComponent<BoxCollider>();
        m_uiBtnMessage = Any.GetChild<UIButtonMessage>(trMainFrame, "btnConfirm");

        Transform trBG = trMainFrame.FindChild("FrameResult");
        m_uiPlaytime = Any.GetChild<UILabel>(trBG, "TimeVal");
        m_uiPlaytime.text = "0' 00\"";

        m_uiPoint = Any.GetChild<UILabel>(trBG, "PointVal");
        m_uiPoint.text = "0";
        m_uiPointChange = Any.GetChild<UILabel>(m_uiPoint.transform, "PointChange");
        m_uiPointChange.gameObject.SetActive(false);

        m_uiGold = Any.GetChild<UILabel>(trBG, "GoldVal");
        m_uiGold.text = "0";
    }

    /// <summary>
    /// Restarts the sequence each time the popup is shown: back to the waiting stage with the timer
    /// at now, the skip collider on, and the confirm button off until the gold stage or a skip
    /// ends.
    /// </summary>
    private void OnEnable()
    {
        m_show = Show.None;
        timeToShow = Time.realtimeSinceStartup;

        if (m_bxSkip)
            m_bxSkip.enabled = true;

        m_uiBtnMessage.ButtonEnable(false);
    }

    /// <summary>
    /// The local position is read before reparenting and written back after, because changing the
    /// parent keeps the world position, which would shift the title's local offset.
    /// </summary>
    public void ShowTitle( string strTitle)
    {
        GameObject goResultTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
        GameObject popup = GUIMgr.single.Create(goResultTitle);
        FrameResultTitle title = popup.GetComponent<FrameResultTitle>();

        title.title = strTitle;
        title.final_height = 300f;

        Vector3 vPosition = popup.transform.localPosition;
        popup.transform.parent = this.transform;
        popup.transform.localPosition = vPosition;
    }


    /// <summary>
    /// 초기데이터 세팅, 하는도중 값 체크위해
    /// 
    /// 보상칼 습득량
    /// 보상골드 습득량
    /// </summary>
    public void SetInfo(int nCurGoldTo, short m_sPointTo, short sGetPoint)
    {
        // Must run before the Point and Gold stages because it reads the account's current gold.
        // For example, 5000 passed in against 4200 held gives a gain of 800.
        m_nCurGold = nCurGoldTo;
        this.m_sPointTo = m_sPointTo;
        m_nGainGold = m_nCurGold - Info.jAccountInfo.m_nGold;
        m_sGainPoint = sGetPoint;

        // A positive point gain picks the first title string; zero or a loss picks the second.
        if (sGetPoint > 0)
        {
            ShowTitle(Strings.GetSTR("UI0079"));
        }
        else
        {
            ShowTitle(Strings.GetSTR("UI0080"));
        }
        

        // The point label starts at the pre-match value, which the Point stage counts up from.
        m_uiPoint.text = Info.sArenaPoint.ToString();

        m_secPlay = (int)WorldSys.World.single.timeToFinish;
    }

    private void _change_next_show()
    {
        m_show = (Show)((int)m_show + 1);
        timeToShow = Time.realtimeSinceStartup;
    }

    private float timeToPlaySound;
    private void _play_count_up_sound() 
    {
        if (Time.realtimeSinceStartup < timeToPlaySound + kTimeToPlaySound) 
            return;
        timeToPlaySound = Time.realtimeSinceStartup;
        ContainerSys.SoundContainer.single.Play("countup");
    }

    private Show m_show = Show.None;
    private float timeToShow;

    void Update()
    {
        if (m_show == Show.Skip) 
            return;

        // Real time since the current stage began. realtimeSinceStartup ignores Time.timeScale, so
        // the sequence still runs when the time scale is zero.
        float gap = Time.realtimeSinceStartup - timeToShow;

        switch (m_show)
        {
        case Show.None:
            if (gap > kTimeToWaitForShow) 
                _change_next_show();
            break;

        case Show.Time:
            float timePer = Mathf.Min(1f, gap);

            // Example: with m_secPlay 100 and gap 0.5, currSec is 50 and the label reads 0' 50";
            // from gap 1 on it stays at 1' 40".
            int currSec = (int)(m_secPlay * timePer);

            int min = currSec / 60;
            int sec = currSec % 60;

            string textToShow = min.ToString() + "' " + sec.ToString("00") + "\"";

            // The text is compared first so the sound plays only when the shown value actually
            // changes.
            if (m_uiPlaytime.text != textToShow)
            {
                m_uiPlaytime.text = textToShow;
                _play_count_up_sound();
            }

            if (gap > kTimeToShowTime)
                _change_next_show();
            break;

        case Show.Point:
            // Doubling the gap makes the point count reach its target in 0.5 s.
            float pointPer = Mathf.Min(1f, gap * 2.0f);
            // Example: point 1000, gain -15 and pointPer 0.5 give 992.5, which CeilToInt shows as
            // 993.
            string cltToPointText = Mathf.CeilToInt(Info.sArenaPoint + m_sGainPoint * pointPer).ToString();

            if (m_uiPoint.text != cltToPointText)
            {
                m_uiPoint.text = cltToPointText;
                _play_count_up_sound();
            }

            // Once the count is done, the change label is shown once, light blue for a gain and
            // red-orange for a loss. A zero gain never shows it.
            if (gap * 2.0f > 1.0f)
            {
                if (m_sGainPoint != 0 && m_uiPointChange.gameObject.activeSelf == false)
                {
                    m_uiPointChange.gameObject.SetActive(true);
                    m_uiPointChange.text = (m_sGainPoint > 0 ? "+" : string.Empty) + m_sGainPoint.ToString();
                    m_uiPointChange.color = m_sGainPoint > 0 ? new Color(0.30f, 0.85f, 1f, 1f) : new Color(1f, 0.20f, 0f, 1f);
                }
            }

            if (gap * 2.0f > kTimeToShowPoint)
            {
                _change_next_show();
                // Info.sArenaPoint is written only after the stage ends, because the count above
                // reads it as the starting value every frame.
                Info.sArenaPoint = m_sPointTo;
            }
            break;

        case Show.Gold:
            float goldPer = Mathf.Min(1f, gap);
            // Gold counts up from 0 to the gain; for example, a gain of 800 at gap 0.5 shows 400.
            string textToGive = ((int)(m_nGainGold * goldPer)).ToString();

            if (m_uiGold.text != textToGive)
            {
                m_uiGold.text = textToGive;
                _play_count_up_sound();
            }

            if (gap > kTimeToShowGold)
            {
                // Moves to Max, after which Update changes nothing.
                _change_next_show();

                if (GUIMgr.single)
                    GUIMgr.single.RefreshGold(m_nCurGold);

                m_uiBtnMessage.ButtonEnable(true);
            }
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Each block below runs only for stages not yet finished, judged by the stage at the time of
    /// the call. Stages already done have shown their final values.
    /// </summary>
    public void SkipShowing()
    {
        m_bxSkip.enabled = false;
        Show prevShow = m_show;
        m_show = Show.Skip;

        // 표시 중지.
        if (m_uiPlaytime != null && prevShow <= Show.Time)
        {
            int min = m_secPlay / 60;
            int sec = m_secPlay % 60;
            string text = min.ToString() + "' " + sec.ToString("00") + "\"";
            m_uiPlaytime.text = text;
            _play_count_up_sound();
        }

        if (m_uiPoint != null && prevShow <= Show.Point)
        {
            // The label is built from Info.sArenaPoint before that value is overwritten below, so
            // the order of these two steps matters.
            m_uiPoint.text = (Info.sArenaPoint + m_sGainPoint).ToString();

            m_uiPointChange.gameObject.SetActive(true);
            m_uiPointChange.text = (m_sGainPoint > 0 ? "+" : string.Empty) + m_sGainPoint.ToString();

            _play_count_up_sound();

            Info.sArenaPoint = m_sPointTo;
        }

        if (m_uiGold != null && prevShow <= Show.Gold)
        {
            m_uiGold.text = m_nGainGold.ToString();
            _play_count_up_sound();
            if (GUIMgr.single)
                GUIMgr.single.RefreshGold(m_nCurGold);
        }


        m_uiBtnMessage.ButtonEnable(true);
    }
}
