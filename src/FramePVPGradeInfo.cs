/*
 * Shows one PVP grade's icon, name, minimum points and the points gained on a win and lost on a
 * loss, all read from the grade table by grade number. Awake caches the child widgets through
 * Init. SetGrade runs Init itself if it is called before Awake, then fills the widgets. A grade
 * with no table entry leaves every widget unchanged.
 */
using UnityEngine;

public class FramePVPGradeInfo : Frame {

    private bool bInit = false;

    private UITexture               m_uiGradeIcon;
    private UILabel                 m_uiGradeName;
    private UILabel                 m_uiGradeMinPoint;
    private UILabel                 m_uiGradeWinPoint;
    private UILabel                 m_uiGradeLosePoint;
    private UILabel                 m_uiGradeWinShadow;
    private UILabel                 m_uiGradeLoseShadow;


    public void Awake()
    {
        this.Init();
    }

    public void Init()
    {
        // This guard lets both Awake and SetGrade call Init without looking up the children twice.
        if (this.bInit == true)
            return;

        this.m_uiGradeIcon = Any.GetChild<UITexture>(this.transform, "gradeIcon");
        this.m_uiGradeName = Any.GetChild<UILabel>(this.transform, "gradeName");
        this.m_uiGradeMinPoint = Any.GetChild<UILabel>(this.transform, "gradeMinPoint");

        // The win and lose labels are "static" children under "IconWin" and "IconLose". Each has a
        // "Shadow" label child that repeats its text.
        Transform trsComponent = this.transform.FindChild("IconWin");
        this.m_uiGradeWinPoint = Any.GetChild<UILabel>(trsComponent, "static");
        this.m_uiGradeWinShadow = Any.GetChild<UILabel>(this.m_uiGradeWinPoint.transform, "Shadow");
        trsComponent = this.transform.FindChild("IconLose");
        this.m_uiGradeLosePoint = Any.GetChild<UILabel>(trsComponent, "static");
        this.m_uiGradeLoseShadow = Any.GetChild<UILabel>(this.m_uiGradeLosePoint.transform, "Shadow");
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
        this.m_uiGradeMinPoint.text = jDict.m_sMinPoint.ToString();
        // Only the win value gets a "+" prefix. For example, a win value of 15 shows "+15" under
        // the header text, while the lose value is shown with no prefix.
        this.m_uiGradeWinPoint.text = Strings.GetSTR("UI0373") + "\n+" + jDict.m_sWinPoint.ToString();
        // The shadow copies the label's text, so the main label must be set first.
        this.m_uiGradeWinShadow.text = this.m_uiGradeWinPoint.text;
        this.m_uiGradeLosePoint.text = Strings.GetSTR("UI0374") + "\n" + jDict.m_sLosePoint.ToString();
        this.m_uiGradeLoseShadow.text = this.m_uiGradeLosePoint.text;
    }

}
