/*
 * Shows a short info card for a unit whose data marks it as upgrade-only or exp-only. The card
 * holds a lineup slot with click handling off, the grade, the name with any upgrade level, and a
 * fixed description for that kind. Awake builds the slot once, and OnFocus reads the selected unit
 * from Info and JData each time the popup gains focus.
 */
using UnityEngine;
using JClass;

public class PopupUnitInfoUpgOnly : GUIPage
{
    //-------------------------------//
    // # Awake()
    //-------------------------------//

    GUIGradeSprite          m_uiGrade;                  // reference
    UILabel                 m_uiUnitName;               // reference

    UILabel                 m_uiStaticInfo;                   // reference 
    UILabel                 m_uiEquiped;

    FramePartySlot          frmUpgUnitSlot;
	
	public PopupUnitInfoUpgOnly()
	{

    }

    public void Awake()
    {
        Transform trTitle = transform.FindChild("Title");
        m_uiUnitName = trTitle.GetChild<UILabel>("Name");
        m_uiGrade = trTitle.GetChild<GUIGradeSprite>("grade");

        m_uiStaticInfo = transform.GetChild<UILabel>("StaticInfo");

        Transform trSlot = transform.FindChild("Slot");

        GameObject goUnitSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot"));
        goUnitSlot.transform.parent = trSlot;
        goUnitSlot.transform.localScale = Vector3.one;
        goUnitSlot.transform.localPosition = Vector3.zero;
        // The slot is built from the FrameLineupSlot prefab and put in the eColliderOff state.
        frmUpgUnitSlot = goUnitSlot.GetComponent<FramePartySlot>();

        frmUpgUnitSlot.slotState = FramePartySlot.EState.eColliderOff;
    }


    //-------------------------------//
    // # OnXXXX()
    //-------------------------------//
    public override void OnFocus()
    {
        base.OnFocus();

        // With no selected unit, the popup closes itself through the popup_close event.
        if (Info._selectedUnit == null )
        {
            Debug.LogWarning("Not exist selected Unit!!!");
            new EventSys.EventKey { key = "popup_close" }.Run(null);
            return;
        }

        JUnitInfo unitInfo = new JUnitInfo();

        if (Info.UnitGetInfo(Info._selectedUnitUID, out unitInfo))
        {
            var unitData = JData.Unit.GetUnitInfo(unitInfo.m_sUnitID);

            if (unitData != null)
            {
                frmUpgUnitSlot.SetUnit(Info._selectedUnitUID);

                m_uiGrade.SetGrade(unitData.m_byGrade);

                string strUpgLv = string.Empty;

                // Level 0 adds no prefix, and level 2 gives "+2 " ahead of the name, whereas the
                // main info popup appends the level after the name.
                if (unitInfo.m_byUpgLv > 0)
                {
                    strUpgLv = "+" + unitInfo.m_byUpgLv + " ";
                }

                m_uiUnitName.text = strUpgLv + unitData.m_strName;

                // Upgrade-only is checked first, so a unit flagged both ways gets UI0551. A unit
                // flagged neither way keeps the old text, and an error is logged.
                if (unitData.m_bOnlyUpg)
                {
                    m_uiStaticInfo.text = Strings.GetSTR("UI0551");
                }

                else if (unitData.m_bOnlyExp)
                {
                    m_uiStaticInfo.text = Strings.GetSTR("UI0552");
                }

                else
                {
                    Debug.LogError("Invalid Popup open! it is not upgonly unit!");
                }

            }


        }
        else
        {
            Debug.LogError("Cannot found UnitInfo");
        }
    }

    public override void OnEscapeKey()
    {
        InitSelectUnit();

        base.OnEscapeKey();
    }

    //-------------------------------//
    // # Helper
    //-------------------------------//
    public void InitSelectUnit()
    {
        // This reset only clears the selected unit; the saved UID that PopupUnitInfo resets is
        // left as it is.
        Info._selectedUnit = null;
    }

}
