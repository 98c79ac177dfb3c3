/*
 * Shows the player's last arena record. A grade panel shows first; ShowResult swaps it for win and
 * loss counts and the point change. OnFocus always resets to the grade panel, and SetData fills
 * both panels' labels and the grade texture taken from Info.byArenaGrade.
 */
using UnityEngine;

using SceneSys;
using ContainerSys;

public class PopupPVPHistory : GUIPage
{
    private Transform m_trShowResult;
    private Transform m_trResult;

    private UITexture m_uiGrade;
    private UILabel m_uiWinCount;
    private UILabel m_uiLoseCount;
    private UILabel m_uiPoint;

    public void Awake()
    {
        Info.puPVPHistory = this;
        m_trShowResult = transform.FindChild("ShowResult");
        m_trResult = transform.FindChild("Result");

        m_uiGrade = Any.GetChild<UITexture>(m_trShowResult, "Grade");
        m_uiWinCount = Any.GetChild<UILabel>(m_trResult, "winCount");
        m_uiLoseCount = Any.GetChild<UILabel>(m_trResult, "loseCount");
        m_uiPoint = Any.GetChild<UILabel>(m_trResult, "point");
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // The result panel stays hidden until ShowResult is called.
        m_trResult.gameObject.SetActive(false);
        m_trShowResult.gameObject.SetActive(true);
    }

    public void SetData(short sCurPoint, short sLastWinCount, short sLastLoseCount, short sLastChangePoint)
    {
        m_uiWinCount.text = sLastWinCount.ToString();
        m_uiLoseCount.text = sLastLoseCount.ToString();
        // Zero and gains get a plus sign: 0 shows "+0", while -12 shows "-12".
        m_uiPoint.text = (sLastChangePoint >= 0 ? "+" : string.Empty) + sLastChangePoint.ToString();

        m_uiGrade.mainTexture = UITexContainer.single.GetTex(JData.GetPVPGradeTextureName(Info.byArenaGrade));
    }

    public void ShowResult()
    {
        m_trShowResult.gameObject.SetActive(false);
        m_trResult.gameObject.SetActive(true);
    }
}
