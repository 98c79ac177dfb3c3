/*
 * Shows one reward row: Awake caches the two labels, and SetReward fills them with the level text
 * from string UI0672 and the count as "x N".
 */
using UnityEngine;

public class FrameRecommendReward : Frame
{
    private UILabel m_uiRewardLv;
    private UILabel m_uiRewardCnt;
    public FrameRecommendReward() { }

    void Awake()
    {
        m_uiRewardLv = Any.GetChild<UILabel>(this.transform, "RewardLv");
        m_uiRewardCnt = Any.GetChild<UILabel>(this.transform, "RewardCnt");
    }

    public void SetReward(byte byLv, int nCount)
    {
        m_uiRewardLv.text = Strings.GetSTR("UI0672", byLv.ToString());
        m_uiRewardCnt.text = "x " + nCount.ToString();
    }
}
