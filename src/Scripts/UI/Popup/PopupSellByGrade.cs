/*
 * Runs a popup where the player picks a grade from 1 to 6 and triggers a sell-by-grade event for
 * units or items. Awake caches the labels and buttons, sets up six grade sprites inside a hidden
 * dropdown panel, and selects grade 1. The grade-select button toggles between opening the
 * dropdown and cancelling it by rewriting its onClickCall method name. Every grade choice goes
 * through RefreshSelectCurGrade, which stores the grade, writes it into the sell button's first
 * argument, and updates the shown sprite and the info text. The sellType setter reads labels
 * cached in Awake, so it can only be assigned after Awake has run.
 */
using UnityEngine;

public class PopupSellByGrade : GUIPageTiny
{
    #region Variables
    public enum ESellType:int { eUnit, eItem };
    /// <summary>
    /// Only 1 to 6 count as a real grade; any other value hides the current-grade sprite and shows
    /// the fallback info text.
    /// </summary>
    private byte m_byCurSelectGrade = 1;
    private UILabel m_uiTitle;
    private UILabel m_uiInfo;
    private UILabel m_uiInfoSellGrade;
    private Transform m_trGradePanel;
    private UIButtonMessage m_btnGradeSelect;
    private GUIGradeSprite m_uiCurGrade;
    private UIButtonMessage m_btnSellByGrade;

    private ESellType m_eSellType;
    #endregion

    #region Unity Events
    void Awake()
    {
        Info.puSellByGrade = this;

        Transform trTitle = transform.FindChild("Title");
        m_uiTitle = Any.GetChild<UILabel>(trTitle, "static");

        m_uiInfo = Any.GetChild<UILabel>(transform, "info");
        m_uiInfoSellGrade = Any.GetChild<UILabel>(transform, "infoSellGrade");

        m_btnSellByGrade = Any.GetChild<UIButtonMessage>(transform, "btnSellByGrade");

        m_btnGradeSelect = Any.GetChild<UIButtonMessage>(transform, "btnGradeSelect");
        m_uiCurGrade = Any.GetChild<GUIGradeSprite>(m_btnGradeSelect.transform, "grade_cur");


        m_trGradePanel = transform.FindChild("panelGrade");
        // The panel is switched on while its six sprites are sized and graded, then hidden again
        // until ShowGradePanel opens it.
        m_trGradePanel.gameObject.SetActive(true);
        GUIGradeSprite uiGrade1 = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade1");
        GUIGradeSprite uiGrade2 = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade2");
        GUIGradeSprite uiGrade3 = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade3");
        GUIGradeSprite uiGrade4 = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade4");
        GUIGradeSprite uiGrade5 = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade5");
        GUIGradeSprite uiGrade6 = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade6");
       
        uiGrade1.SetSize(50, 50);
        uiGrade1.SetGrade(1);
        uiGrade2.SetSize(50, 50);
        uiGrade2.SetGrade(2);
        uiGrade3.SetSize(50, 50);
        uiGrade3.SetGrade(3);
        uiGrade4.SetSize(50, 50);
        uiGrade4.SetGrade(4);
        uiGrade5.SetSize(50, 50);
        uiGrade5.SetGrade(5);
        uiGrade6.SetSize(50, 50);
        uiGrade6.SetGrade(6);
        m_trGradePanel.gameObject.SetActive(false);

        // Selecting grade 1 also points the select button at ShowGradePanel and fills the info
        // label; at this point m_eSellType still holds its default, eUnit.
        RefreshSelectCurGrade(1);

    }
    #endregion


    public void ShowGradePanel()
    {
        UIPanel uiPanel1 = m_trGradePanel.GetComponent<UIPanel>();
        // One depth above this popup's own panel, so the dropdown draws over it.
        uiPanel1.depth = GetComponent<UIPanel>().depth + 1;

        // The panel moves up 80 units per grade: grade 3 gives y = -320 + 240 = -80, and grade 6
        // gives y = 160.
        if (0 < m_byCurSelectGrade && 6 >= m_byCurSelectGrade)
            m_trGradePanel.localPosition = new Vector3(145, -320 + 80 * m_byCurSelectGrade, 0);

        // The grade already chosen is hidden, so only the other five are offered.
        for(int i=1 ; i <= 6 ; ++i)
        {
            Transform tr = m_trGradePanel.FindChild("grade"+i.ToString());
            if (i == m_byCurSelectGrade)
                tr.gameObject.SetActive(false);
            else
                tr.gameObject.SetActive(true);
        }
        m_trGradePanel.gameObject.SetActive(true);

        // While the dropdown is open, the same button calls SelectCancel, which closes it and
        // keeps the current grade.
        m_btnGradeSelect.onClickCall.methodName = "SelectCancel";
        
    }

    public void SelectCancel()
    {
        RefreshSelectCurGrade(m_byCurSelectGrade);
    }

    public void SelectCurGrade1()
    {
        RefreshSelectCurGrade(1);
    }

    public void SelectCurGrade2()
    {
        RefreshSelectCurGrade(2);
    }

    public void SelectCurGrade3()
    {
        RefreshSelectCurGrade(3);
    }

    public void SelectCurGrade4()
    {
        RefreshSelectCurGrade(4);
    }

    public void SelectCurGrade5()
    {
        RefreshSelectCurGrade(5);
    }

    public void SelectCurGrade6()
    {
        RefreshSelectCurGrade(6);
    }

    /// <summary>
    /// Every selection, cancel and the initial setup pass through here, so the button argument,
    /// sprite, panel visibility and info text always stay in step.
    /// </summary>
    void RefreshSelectCurGrade(byte bySelectGrade)
    {
        m_byCurSelectGrade = bySelectGrade;


        // The sellType setter creates this array with one entry, so before that setter runs the
        // grade is only kept in the field.
        if (null != m_btnSellByGrade.vals && m_btnSellByGrade.vals.Length > 0)
        {
            m_btnSellByGrade.vals[0] = m_byCurSelectGrade;
        }

        if (0 < m_byCurSelectGrade && 6 >= m_byCurSelectGrade)
        {
            m_uiCurGrade.SetSize(50, 50);
            m_uiCurGrade.SetGrade(m_byCurSelectGrade);
            m_uiCurGrade.gameObject.SetActive(true);
        }
        else
        {
            m_uiCurGrade.gameObject.SetActive(false);
        }

        m_trGradePanel.gameObject.SetActive(false);
        // Restores the toggle so the next click opens the dropdown again.
        m_btnGradeSelect.onClickCall.methodName = "ShowGradePanel";

        RefreshSellGradeInfo();
    }



    public ESellType sellType
    {
        set
        {
            m_eSellType = value;
            
            // The unit or item word is inserted into the shared title format string.
            var strType = (m_eSellType == ESellType.eUnit ? Strings.GetSTR("UI0015") : Strings.GetSTR("UI0013"));
            m_uiTitle.text = Strings.GetSTR("UI0775", strType);
            m_uiInfo.text = (m_eSellType == ESellType.eUnit) ? Strings.GetSTR("UI0776") : Strings.GetSTR("UI0786");

            RefreshSellGradeInfo();

            string strKey = (m_eSellType == ESellType.eUnit) ? "unit_sell_by_grade" : "item_sell_by_grade";
            // A new argument array holding 1 replaces the old one; later grade choices overwrite
            // its first entry.
            m_btnSellByGrade.SetEventKey(strKey, null, new float[] { (float)1 });
        }

    }

    void RefreshSellGradeInfo()
    {
        string strKeyInfo = string.Empty;
        if (m_eSellType == ESellType.eUnit)
        {
            strKeyInfo = "UI0782";
        }
        else
        {
            strKeyInfo = "UI0781";
        }

        string strGrade = Strings.GetSTR("UI0792");

        // For grade 4 the argument is the grade word followed by 1, then " ~ ", then the grade
        // word followed by 4, inserted into the unit or item format string.
        switch(m_byCurSelectGrade)
        {
            case 1:
                m_uiInfoSellGrade.text = Strings.GetSTR( strKeyInfo , strGrade + "1");
                break;

            case 2:
                m_uiInfoSellGrade.text = Strings.GetSTR(strKeyInfo, strGrade + "1" + " ~ " + strGrade + "2");
                break;

            case 3:
                m_uiInfoSellGrade.text = Strings.GetSTR(strKeyInfo , strGrade + "1" + " ~ "  + strGrade + "3");
                break;

            case 4:
                m_uiInfoSellGrade.text = Strings.GetSTR(strKeyInfo,  strGrade + "1" + " ~ " + strGrade + "4");
                break;

            case 5:
                m_uiInfoSellGrade.text = Strings.GetSTR(strKeyInfo , strGrade + "1" + " ~ " + strGrade + "5");
                break;

            case 6:
                m_uiInfoSellGrade.text = Strings.GetSTR( strKeyInfo, strGrade + "1" + " ~ " + strGrade + "6");
                break;
            default:
                // Reached for any grade outside 1 to 6.
                m_uiInfoSellGrade.text = Strings.GetSTR("UI0778");
                break;
        }
    }
}
