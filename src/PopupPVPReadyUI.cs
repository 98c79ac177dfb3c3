/*
 * Builds the matchmaking versus screen: the opponent's name, arena point, grade texture and lead
 * unit on one side, and the player's party lineup on the other. OnOpen fills these from Info's
 * arena enemy fields, restarts both slide-in tweens and hides the VS label. AnimComplete hands the
 * enemy unit to PopupPVPReady for 3D rendering, hides the enemy info sprite and plays the VS
 * label's scale tween. Escape asks for confirmation before cancelling the match.
 */
using UnityEngine;

using ContainerSys;


public class PopupPVPReadyUI : GUIPage
{
    private UnitLineup                  m_unitLineup;

    private UILabel                     m_uiGradePoint;
    private UITexture                   m_uiGradeTexture;
    private UILabel                     m_uiEnemyName;

    private UILabel                     m_uiPartyName;
    private UILabel                     m_uiEnemyUnitName;
    private Transform                   m_trShadow;

    private TweenPosition               m_twPartyPlay;
    private TweenPosition               m_twEnemyPlay;

    private TweenScale                  m_twVSLabelScale;
    private UILabel                     m_uiVSLabel;

    private UISprite                    m_uiEnemyInfo;
    private GUIGradeSprite              m_uiEnemyGrade;

    public void Awake()
    {
        Info.puPVPReadyUI = this;

        Transform trEnemyInfo = transform.FindChild("EnemyInfo");
        m_uiEnemyInfo = trEnemyInfo.GetComponent<UISprite>();
        m_twEnemyPlay = trEnemyInfo.GetComponent<TweenPosition>();

        Transform trBGGradeflag = trEnemyInfo.FindChild("BGGradeflag");
        m_uiGradePoint = Any.GetChild<UILabel>(trBGGradeflag, "gradePoint");
        m_uiGradeTexture = Any.GetChild<UITexture>(trBGGradeflag, "gradeTexture");

        Transform trEnemyName = trEnemyInfo.FindChild("EnemyName");
        m_uiEnemyName = Any.GetChild<UILabel>(trEnemyName, "info");

        m_trShadow = trEnemyInfo.FindChild("shadow");
        m_uiEnemyGrade = Any.GetChild<GUIGradeSprite>(trEnemyInfo, "grade");
        m_uiEnemyUnitName = Any.GetChild<UILabel>(trEnemyInfo, "UnitName");
        
        Transform trPartyInfo = transform.FindChild("PartyInfo");
        m_uiPartyName = Any.GetChild<UILabel>(trPartyInfo, "partyName");
        m_twPartyPlay = trPartyInfo.GetComponent<TweenPosition>();

        // The lineup is created at runtime and parented under PartyInfo, so it moves with that
        // panel's slide-in tween.
        m_unitLineup = GUIMgr.single.Create(GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
        m_unitLineup.transform.parent = trPartyInfo.transform;
        m_unitLineup.transform.localScale = new Vector3(1f, 1f, 1f);
        m_unitLineup.transform.localPosition = new Vector3(0f, -55f, 0f);

        m_uiVSLabel = Any.GetChild<UILabel>(transform, "VSLabel");
        m_twVSLabelScale = m_uiVSLabel.GetComponent<TweenScale>();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        m_uiEnemyName.text = "vs " + Info.m_strArenaEnemyNick;
        m_uiGradePoint.text = Info.m_sArenaEnemyPoint.ToString();

        JDict.JDictUnitInfo jDictUnit = JData.GetUnitInfo(Info.m_sArenaEnemyUnitID);
        // An unknown unit ID clears the grade and name and hides the shadow, so the previous
        // opponent's values are not left showing.
        if (jDictUnit != null)
        {
            m_uiEnemyGrade.SetSize(30, 30);
            m_uiEnemyGrade.SetGrade(jDictUnit.m_byGrade);
            m_uiEnemyUnitName.text = jDictUnit.m_strName;
            m_trShadow.gameObject.SetActive(true);
        }
        else
        {
            m_uiEnemyGrade.SetGrade(0);
            m_uiEnemyUnitName.text = string.Empty;
            m_trShadow.gameObject.SetActive(false);
        }

        // The grade texture here is picked from the enemy's point, whereas PopupPVPHistory picks
        // it from the player's grade byte.
        m_uiGradeTexture.mainTexture = UITexContainer.single.GetTex(JData.GetPVPGradeTextureName(Info.m_sArenaEnemyPoint));

        m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);
        RefreshPartyInfo();

        // Resetting before PlayForward makes each slide-in start from the beginning every time the
        // popup opens.
        m_twPartyPlay.ResetToBeginning();
        m_twPartyPlay.PlayForward();

        m_twEnemyPlay.ResetToBeginning();
        m_twEnemyPlay.PlayForward();

        // The VS label stays hidden until AnimComplete shows it and plays its scale tween.
        m_uiVSLabel.gameObject.SetActive(false);
    }

    public override void OnEscapeKey()
    {
        // Escape does not close the screen directly; it opens a yes/no box whose event key is
        // cancel_matching.
        SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0540"), "cancel_matching");
    }

    public void RefreshPartyInfo()
    {
        m_uiPartyName.text = Info.GetCurPartyStr();
        m_unitLineup.SetParty();
    }

    public void AnimComplete()
    {
        if (Info.puPVPReady != null)
        {
            Info.puPVPReady.SetUnitRenderID(Info.m_nArenaEnemyUnitUID, Info.m_sArenaEnemyUnitID);
        }

        // Only the UISprite component is disabled; the child labels, grade and shadow under
        // EnemyInfo remain active.
        m_uiEnemyInfo.enabled = false;

        m_uiVSLabel.gameObject.SetActive(true);
        m_twVSLabelScale.ResetToBeginning();
        m_twVSLabelScale.PlayForward();
    }

}
