/*
 * Attendance calendar with ten day slots. Awake caches each slot's widget and gift, and enabling
 * the popup plays a fade-in sound. Start reads the account's attendance count, fills each slot's
 * reward from dictRewardAttendInfo, marks the days already attended, and moves an effect onto the
 * current day in a grid five columns wide.
 */
using UnityEngine;

public class PopupCalendar : GUIPage
{
    private UILabel title;
    /// <summary>
    /// Fixed at 10 to match the loops in Awake and Start.
    /// </summary>
    private UIWidget[] day = new UIWidget[10];
    private DynamicProduct[] gift = new DynamicProduct[10];
    private Transform trEffect;

    public void Awake()
    {
        // 타이틀
        {
            Transform t = base.transform.FindChild("Title");
            title = Any.GetChild<UILabel>(t, "Name");
        }
        {
            for (int i = 0; i < 10; i++)
            {
                Transform root = base.transform.FindChild("Days");
                // Slot objects are named Day00 through Day09.
                day[i] = Any.GetChild<UIWidget>(root, "Day0" + i);
                gift[i] = Any.GetChild<DynamicProduct>(day[i].transform, "Gift");
            }
            trEffect = base.transform.FindChild("Effect");
        }
    }
    void OnEnable()
    {
        ContainerSys.SoundContainer.single.Play("lightfadein", 2);
    }

    public override void Start()
    {
        // 출석 회차와 타이틀
        int day = Info.jAccountInfo.m_byAttendDay;
        title.text = Strings.GetSTR("UI0620", day.ToString());

        // 보상 정보
        {
            for (int i = 0; i < 10; i++)
            {
                JDict.JDictRewardBaseInfo reward = null; ;
                // Reward keys start at 1, so slot 0 holds day 1. A missing key leaves that slot's
                // gift untouched.
                if (!JData.Reward.dictRewardAttendInfo.TryGetValue((byte)(i + 1), out reward))
                {
                    //ERROR : Unknown reward
                    continue;
                }

                int value = reward.m_nValue;
                gift[i].SetMaterial(reward.m_eMoneyType, value);
                gift[i].gameObject.SetActive(true);
                // Slots below the attendance count are drawn at full alpha in yellow, and slot
                // day-1 also gets a dimmed Count label. For example, with day 3, slots 0 to 2 are
                // lit, slot 2's count is dimmed, and the rest get alpha 0.5.
                if (i < day)
                {
                    this.day[i].alpha = 1.0f;
                    this.day[i].color = new Color(1f, 1f, 0f, 1.0f);
                    if (i == day - 1)
                    {
                        UILabel count = Any.GetChild<UILabel>(this.day[i].transform, "Count");
                        count.color = new Color(0.5f, 0.5f, 0f, 0.5f);
                    }
                }
                else this.day[i].alpha = 0.5f;
            }
        }

        // 오늘 날짜 위치에 이펙트 표시
        {
            // Grid is 5 wide with 160 units between columns and 165 between rows. For example, day
            // 7 gives col 1 and row 1, so the effect sits at (-160, -60).
            int col = (day - 1) % 5;
            int row = (day - 1) / 5;
            trEffect.localPosition = new Vector3(-320 + 160 * col, 105 - 165 * row);
            trEffect.gameObject.SetActive(true);
        }
    }
}
