/*
 * Shows the details of the unit selected in Info: its grade, its name with the upgrade level, its
 * leader skill, stats, a 3D model and its two equipped items. It also sets which action buttons
 * can be pressed. Awake looks up the child widgets by name once and builds the two item slots.
 * OnFocus fills them from Info and JData each time the popup gains focus, then SetButtonDisable
 * updates the buttons. OnHide reverses what OnFocus showed, and the escape key clears the shared
 * selection before the page closes.
 */
using System.IO;
using UnityEngine;
using ContainerSys;
using JDefine;
using EventSys;
using JClass;
using SceneSys;

public class PopupUnitInfo : GUIPage
{

    //-------------------------------//
    // # Awake()
    //-------------------------------//
    public PopupUnitInfo() { }

    UnitUIRender unit3D;

    Transform trTitle;
    UILabel uiName;
    GUIGradeSprite uiGrade;

    // UnitControl
    UIButtonMessage btnLvUp;
    UIButtonMessage btnEvolution;
    UIButtonMessage btnUpgrade;
    UIButtonMessage btnOver;
    UIButtonMessage btnDecompose;
    UIButtonMessage btnPartyOut;
    UIButtonMessage btnPartyEnter;
    UIButtonMessage btnPartyAllOut;

    // Leader Skill
    UILabel uiLeaderEffect;
    UILabel uiLeaderCondition;

    // Party
    UILabel uiPartyIn;

    FrameUnitStat       frmStat;
    /// <summary>
    /// Index 0 is the weapon slot and index 1 the accessory slot, matching the order in which
    /// OnFocus fills itemUIDs.
    /// </summary>
    FrameItemSlot[]     m_arItemSlot = new FrameItemSlot[2];

    public void Awake()
    {
        unit3D = transform.FindChild("Panel").GetChild<UnitUIRender>("UnitRender");
        trTitle = transform.FindChild("TitleBar");
        uiName = transform.GetChild<UILabel>("UnitName");
        uiGrade = transform.GetChild<GUIGradeSprite>("UnitGrade");

        var menuControl = transform.FindChild("MenuControl");
        btnLvUp = menuControl.GetChild<UIButtonMessage>("btnLevelup");
        btnEvolution = menuControl.GetChild<UIButtonMessage>("btnEvolution");
        btnUpgrade = menuControl.GetChild<UIButtonMessage>("btnUpgrade");
        btnOver = menuControl.GetChild<UIButtonMessage>("btnOverlimit");
        btnDecompose = menuControl.GetChild<UIButtonMessage>("btnDecompose");

        var menuParty = transform.FindChild("MenuParty");
        btnPartyOut = menuParty.GetChild<UIButtonMessage>("btnPartyOut");
        btnPartyEnter = menuParty.GetChild<UIButtonMessage>("btnPartyIn");
        btnPartyAllOut = menuParty.GetChild<UIButtonMessage>("btnPartyOutAll");
        uiPartyIn = btnPartyEnter.transform.GetChild<UILabel>("Label");

        var leaderSkill = transform.FindChild("Leader");
        uiLeaderEffect = leaderSkill.GetChild<UILabel>("Effect");
        uiLeaderCondition = leaderSkill.GetChild<UILabel>("Condition");

        frmStat = transform.GetChild<FrameUnitStat>("UnitStat");

        // Each slot is created from the FrameItemSlot prefab, parented under the child named Item0
        // or Item1, scaled to 0.85 and centred on that anchor.
        for (int i=0; i<2; i++)
        {
            GameObject goItemSlot = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameItemSlot"));
            goItemSlot.transform.parent = transform.FindChild("Item" + i);
            goItemSlot.transform.localScale = Vector3.one * 0.85f;
            goItemSlot.transform.localPosition = Vector3.zero;
            m_arItemSlot[i] = goItemSlot.GetComponent<FrameItemSlot>();
            m_arItemSlot[i].DisableEquip();
            // Equipping is turned off and the slot starts with -1 for both values; OnFocus later
            // supplies the real item through SetItem.
            m_arItemSlot[i].Init(i, -1, -1);
        }
    }

    //-------------------------------//
    // # OnXXXX()
    //-------------------------------//
    public override void OnFocus()
    {
        base.OnFocus();

        // Without a selected unit the popup closes itself through the popup_close event and skips
        // the rest of the refresh, including the button update.
        if (Info._selectedUnit == null)
        {
            Debug.LogWarning("Not exist selected Unit!!!");
            new EventKey { key = "popup_close" }.Run(null);
            return;
        }

        JUnitInfo unitInfo;

        // If this lookup fails, nothing inside is refreshed: the widgets keep their earlier text,
        // and the title and grade stay as OnHide left them.
        if (Info.UnitGetInfo(Info._selectedUnitUID, out unitInfo))
        {
            var unitData = JData.Unit.GetUnitInfo(unitInfo.m_sUnitID);

            if (unitData != null)
            {
                uiGrade.SetSize(60, 60);
                uiGrade.SetGrade(unitData.m_byGrade);

                // A unit at upgrade level 3 is shown as the name followed by " +3"; at level 0 no
                // suffix is added.
                uiName.text = unitData.m_strName + (unitInfo.m_byUpgLv > 0 ? " +" + unitInfo.m_byUpgLv : string.Empty);

                var leaderData = JData.GetLeaderSkillInfo(unitInfo.m_sLeaderSkillID);

                if( leaderData != null )
                {
                    // The first label gets the condition string, whose key is built by adding the
                    // condition value to 265, so condition 2 reads UI0267. The second label gets
                    // the effect description. Without leader skill data, both keep their previous
                    // text.
                    uiLeaderEffect.text     = "[ff0000](" + Strings.GetSTR("UI0" + (265 + (int)leaderData.m_byteLeaderCondition)) + ")";
                    uiLeaderCondition.text  = "[0088ff]" + JData.GetEffectDesc(leaderData.m_jEffective);
                }

                frmStat.Refresh(unitInfo);

                if (unit3D != null)
                {
                    unit3D.unitUID = unitInfo.m_nUnitUID;
                    unit3D.infoUnit = unitData;
                    unit3D.Refresh();
                }
                
                Info.m_eItemSlotState = FrameItemSlot.EState.eItemUnitInfo;
                // Both entries default to -1 when the unit has no equipment record; a record puts
                // the weapon UID in slot 0 and the accessory UID in slot 1.
                long [] itemUIDs = new long[]{-1, -1};
                JItemEquipUID jItemEquipUID;

                if( Info.jAccountInfo.m_dictItemEquip.TryGetValue(Info._selectedUnitUID, out jItemEquipUID) )
                {
                    itemUIDs[0] = jItemEquipUID.m_nWeaponUID;
                    itemUIDs[1] = jItemEquipUID.m_nAccessoryUID;
                }
                
                for (int i = 0; i < 2; i++)
                {
                    m_arItemSlot[i].SetItem(itemUIDs[i]);
                }

            }
            else
            {
                Debug.LogError("Cannot found 3D Render");
            }

            // These run whenever the unit info lookup succeeds, even when the data row is missing,
            // and turn back on what OnHide turned off.
            trTitle.gameObject.SetActive(true);
            uiGrade.gameObject.SetActive(true);
        }


        // Runs whether or not the lookup succeeded.
        SetButtonDisable();

    }

    public override void OnHide()
    {
        base.OnHide();

        if (unit3D != null)
        {
            unit3D.RemoveUnit();
        }

        trTitle.gameObject.SetActive(false);
        uiGrade.gameObject.SetActive(false);
    }

    public override void OnEscapeKey()
    {
        // The selection is cleared before the base handler runs, so whatever reacts to the close
        // sees no selected unit.
        InitSelectUnit();

        base.OnEscapeKey();
    }


    //-------------------------------//
    // # Helper Function
    //-------------------------------//
    public void InitSelectUnit()
    {
        Info._selectedUnit = null;
        Info.nSaveSelectedUnitUID = -99;
    }

    public void SetButtonDisable()
    {
        // The party-enter button starts enabled and is turned off only for units whose data is
        // flagged as exp-only or upgrade-only; a failed lookup leaves it enabled.
        bool isEnable = true;

        JUnitInfo unitInfo = new JUnitInfo();

        if (Info.UnitGetInfo(Info._selectedUnitUID, out unitInfo))
        {
            var unitData = JData.Unit.GetUnitInfo(unitInfo.m_sUnitID);

            if (unitData != null)
            {
                if( unitData.m_bOnlyExp || unitData.m_bOnlyUpg )
                {
                    isEnable = false;
                }
            }
        }

        btnPartyEnter.ButtonEnable(isEnable);

        // A unit outside every lineup gets the join label, and both removal buttons are disabled.
        if (!Info.IsLineupUnit(Info._selectedUnitUID))
        {
            uiPartyIn.text = Strings.GetSTR("UI0017");

            btnPartyOut.ButtonEnable(false);
            btnPartyAllOut.ButtonEnable(false);
        }
        else
        {
            // A unit in the current lineup gets the other label and can be removed singly. A unit
            // in some other lineup keeps the join label and cannot be removed singly. Remove-all
            // is enabled in both cases.
            if (Info.IsCurLineupUnit(Info._selectedUnitUID))
            {
                uiPartyIn.text = Strings.GetSTR("UI0014");
                btnPartyOut.ButtonEnable(true);
            }
            else
            {
                uiPartyIn.text = Strings.GetSTR("UI0017");
                btnPartyOut.ButtonEnable(false);
            }
            
            btnPartyAllOut.ButtonEnable(true);
        }

        // One call checks all four actions and returns a bit mask, and each button is enabled when
        // its bit is set. For example, a mask holding only the Levelup and Upgrade bits enables
        // just those two buttons.
        int chk = Info.UnitCheckEnable(Info._selectedUnitUID, EChkFlag.Upgrade | EChkFlag.Levelup | EChkFlag.Evolution | EChkFlag.Overlimit);

        bool isLevelUpEnalbe = (chk & EChkFlag.Levelup)     != 0;

        btnLvUp.ButtonEnable(isLevelUpEnalbe);
        btnUpgrade.ButtonEnable((chk & EChkFlag.Upgrade)    != 0);
        btnEvolution.ButtonEnable((chk & EChkFlag.Evolution)!= 0);
        btnOver.ButtonEnable((chk & EChkFlag.Overlimit)     != 0);

    }

    public void BtnEvolution()
    {
        // For a unit in a lineup, a message box is shown and the evolution popup is not opened.
        if (Info.IsLineupUnit(Info._selectedUnitUID))
        {
            JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0218"));
            return;
        }

        EventKey eventKey = new EventKey();
        eventKey.key = "popup_open";
        eventKey.cmds = new string[]
        {
            "PopupUnitEvolution"
        };

        eventKey.Run(btnEvolution.transform);
    }

}
