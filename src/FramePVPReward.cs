/*
 * Shows a PVP grade's icon and name, plus the money reward for that grade, using the same grade
 * table. Init caches the child widgets once. SetGrade runs Init if needed and returns without
 * changes when the grade has no entry.
 */
using UnityEngine;

public class FramePVPReward : Frame {

    private bool bInit = false;

    private UITexture               m_uiGradeIcon;
    private UILabel                 m_uiGradeName;
    private UILabel                 m_uiRewardCount;
    private DynamicProduct          m_uiRewardIcon;


    public void Awake()
    {
        this.Init();
    }

    public void Init()
    {
        if (this.bInit == true)
            return ;

        this.m_uiGradeIcon = Any.GetChild<UITexture>(this.transform, "gradeIcon");
        this.m_uiGradeName = Any.GetChild<UILabel>(this.transform, "gradeName");
        this.m_uiRewardCount = Any.GetChild<UILabel>(this.transform, "rewardCount");
        this.m_uiRewardIcon = Any.GetChild<DynamicProduct>(this.transform, "rewardIcon");

        this.bInit = true;
    }

    public void SetGrade(byte byGrade)
    {
        if (this.bInit == false)
            this.Init();

        JDict.JDictPVPGradeInfo  jDict = JData.PVP.GetPVPGradeInfo(byGrade);
        if (jDict == null)
            return;

        this.m_uiGradeIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(JData.GetPVPGradeTextureName(byGrade));
        this.m_uiGradeName.text = jDict.m_strGradeName;
        // The stored money-type byte is cast to JClass.EMoneyType to pick the reward icon.
        this.m_uiRewardIcon.SetMaterial((JClass.EMoneyType)jDict.m_byMoneyType ,0);
        // For example, a money value of 500 is shown as "x 500".
        this.m_uiRewardCount.text = "x " + jDict.m_nMoneyValue.ToString();
    }

}
