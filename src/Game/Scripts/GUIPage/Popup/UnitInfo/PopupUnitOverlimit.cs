/*
 * Runs the overlimit screen: an inventory list filtered for overlimit material, plus two fixed
 * slots with the target on the left and one material on the right. The chosen material is the
 * shared UID Info.m_nMatUnitUID, where -1 means none. RefreshUnitOverlimit draws both slots from
 * Info, drops a material that has left the account, and plays feedback when the choice changes.
 * The page registers in Info.puUnitOver and refreshes on focus and after the effect finishes.
 */
using UnityEngine;
using JDefine;
using ContainerSys;
using EventSys;
using JClass;
public class PopupUnitOverlimit : GUIPage
{

    //-------------------------------//
    // # Awake()
    //-------------------------------//
    public PopupUnitOverlimit()
    {

    }

    FramePartySlot m_uiTargetUnit;
    FramePartySlot m_uiMaterialUnit;

    public  FrameWaitAbilityUp  frmAbtUp;

    

    UnitInvenList m_unitInvenList;

    public UIButtonMessage     btnOver;

    public void Awake()
    {
        m_unitInvenList = GUIMgr.single.Create(GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = transform;
        m_unitInvenList.transform.localScale = new Vector3(1, 1, 1);
        m_unitInvenList.transform.localPosition = new Vector3(330, -35, 0);
        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eOverlimit;
        m_unitInvenList.m_bHideEmpty = true;

        Transform OverlimitList = transform.FindChild("OverlimitList");
        btnOver = OverlimitList.GetChild<UIButtonMessage>("btnOverlimit");

        m_uiTargetUnit = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.parent = OverlimitList;
        m_uiTargetUnit.transform.localScale = Vector3.one;
        m_uiTargetUnit.transform.localPosition = new Vector3(-150, 140, 0);
        m_uiTargetUnit.name = "target";
        // The target's button handler is disabled, while the material slot keeps its handler.
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

        m_uiMaterialUnit = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiMaterialUnit.transform.parent = OverlimitList;
        m_uiMaterialUnit.transform.localScale = Vector3.one;
        m_uiMaterialUnit.transform.localPosition = new Vector3(150, 140, 0);
        m_uiMaterialUnit.name = "material";

        Info.puUnitOver = this;
        frmAbtUp = GetComponent<FrameWaitAbilityUp>();
        // The combine effect is bound once to the two slot transforms, which are not repositioned
        // after Awake.
        frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitOver, m_uiTargetUnit.transform, m_uiMaterialUnit.transform);
    }

    //-------------------------------//
    // # OnXXXX()
    //-------------------------------//
    public override void OnFocus()
    {
        base.OnFocus();
        m_unitInvenList.RefreshUnitInven();
        RefreshUnitOverlimit();
        ChangeState(FramePartySlot.EState.eUnitOverlimit);
    }

    public override void OnClose()
    {
        base.OnClose();

        ResetSelect();
    }

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();

        RefreshUnitOverlimit();
    }

    //-------------------------------//
    // # Helper
    //-------------------------------//
    public void ResetSelect()
    {
        // Closing sets the UID back to -1, so the next opening starts with no material.
        Info.m_nMatUnitUID = -1;
    }

    /// <summary>
    /// Material UID drawn by the previous refresh. Because it starts at -1, a first refresh with no
    /// material plays no sound.
    /// </summary>
    long    uidPrev =   -1;

    public void RefreshUnitOverlimit()
    {
        if (Info._selectedUnit != null)
        {
            m_uiTargetUnit.SetUnit(Info._selectedUnitUID);
        }

        if ( Info.m_nMatUnitUID != -1 )
        {
            // A material UID that is no longer in the account's unit dictionary is cleared before
            // anything is drawn.
            if( Info.jAccountInfo.m_dictUnit.ContainsKey(Info.m_nMatUnitUID) == false )
            {
                ResetSelect();
            }
        }        

        // Feedback runs only when the choice changes. A new material replays the clickenter effect
        // and plays equip, and a cleared one plays dequip. Switching directly between two
        // materials also plays equip.
        if( uidPrev != Info.m_nMatUnitUID )
        {
            if( Info.m_nMatUnitUID != -1 )
            {
                var eff = m_uiMaterialUnit.GetComponent<EffectSys.EffGUICreator>();

                if( eff )
                {
                    eff.eff_name = "clickenter";
                    eff.enabled = false; eff.enabled = true;
                }

                ContainerSys.SoundContainer.single.Play("equip");
            }
            else 
            {
                ContainerSys.SoundContainer.single.Play("dequip");    
            }
           
            uidPrev = Info.m_nMatUnitUID;
        }

        

        // The material slot is set on every call, with -1 when nothing is chosen.
        m_uiMaterialUnit.SetUnit(Info.m_nMatUnitUID);
    }


    public void ChangeState(FramePartySlot.EState eNewState)
    {
        m_unitInvenList.SetState(eNewState);
        m_uiTargetUnit.slotState = eNewState;
        m_uiMaterialUnit.slotState = eNewState;
    }
}
