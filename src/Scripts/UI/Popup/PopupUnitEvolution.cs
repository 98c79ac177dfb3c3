/*
 * Runs the unit evolution screen. A target slot and a material slot mirror Info.UnitEvolMat1 and
 * Info.UnitEvolMat2, where -1 means empty, next to an inventory list filtered for evolution. Awake
 * builds the list and the two slots and sets up the combine animation on them. OnFocus closes the
 * popup when a result exists but no unit is selected; otherwise it may fill the target from the
 * selected unit, then refreshes the list, the slots, the stone info and the slot state. OnClose
 * clears both UIDs, so the next opening starts empty.
 */
using UnityEngine;
using System.Linq;
using JClass;
using JDict;

public class PopupUnitEvolution : GUIPage
{
    #region Variables
    #endregion

    #region Private Variables
    private FramePartySlot m_uiTargetUnit;
    private FramePartySlot m_uiMaterialUnit;
    public FrameWaitAbilityUp frmAbtUp;
    private UnitInvenList m_unitInvenList;
    private UISprite m_uiStoneType;
    private UILabel m_uiStoneInfo;
    private UILabel m_uiEmpty;
    public UIButtonMessage btnEvol;
    #endregion


    /// <summary>
    /// The last Mat2 value that was seen; starting at -1 means an empty material slot on the first
    /// refresh plays no sound.
    /// </summary>
    private long uidPrev = -1;

    #region Unity Events
    public void Awake()
    {
        m_unitInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = transform;
        m_unitInvenList.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        m_unitInvenList.transform.localPosition = new Vector3(330f, -35f, 0);
        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eEvolution;
        m_unitInvenList.m_bHideEmpty = true;

        Transform tr = transform.FindChild("EvolutionList");

        btnEvol = Any.GetChild<UIButtonMessage>(tr, "btnEvolution");

        m_uiTargetUnit = NGUITools.AddChild(tr.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.localPosition = new Vector3(-150f, 140, 0);
        // Only the target slot's button is disabled; the material slot stays clickable.
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

        m_uiMaterialUnit = NGUITools.AddChild(tr.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiMaterialUnit.transform.localPosition = new Vector3(150f, 140, 0);

        m_uiStoneType = Any.GetChild<UISprite>(tr, "stoneType");
        m_uiStoneInfo = Any.GetChild<UILabel>(tr, "stoneInfo");
        m_uiEmpty = Any.GetChild<UILabel>(tr, "empty");

        Info.puUnitEvol = this;
        frmAbtUp = GetComponent<FrameWaitAbilityUp>();
        frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitEvol, m_uiTargetUnit.transform, m_uiMaterialUnit.transform);

        RefreshUnitEvolution();
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // A result with no selected unit means there is nothing left to show, so the popup closes
        // through the popup_close event.
        if (null == Info._selectedUnit && -1 != Info.UnitEvolResult)
        {
            EventSys.EventKey eventKey = new EventSys.EventKey();
            eventKey.key = "popup_close";
            eventKey.Run(null);
            return;
        }

        // The target is filled from the selection only when both slots are empty, so existing
        // choices are kept.
        if (Info.UnitEvolMat1 == -1 && Info.UnitEvolMat2 == -1 && null != Info._selectedUnit)
        {
            Info.UnitEvolMat1 = Info._selectedUnitUID;
        }

        m_unitInvenList.RefreshUnitInven();
        RefreshUnitEvolution();
        RefreshInfoLabel();
        // Puts the list and both slots into the evolution state, which sets how their taps behave.
        ChangeState(FramePartySlot.EState.eUnitEvolution);
    }

    public override void OnClose()
    {
        base.OnClose();
        Info.UnitEvolMat1 = -1;
        Info.UnitEvolMat2 = -1;
    }

    #endregion

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();
        RefreshUnitEvolution();
    }

    public void RefreshUnitEvolution()
    {
        if (null != m_uiTargetUnit)
            m_uiTargetUnit.SetUnit(Info.UnitEvolMat1);

        if (null != m_uiMaterialUnit)
            m_uiMaterialUnit.SetUnit(Info.UnitEvolMat2);
    }

    public void ChangeState(FramePartySlot.EState eNewState)
    {
        m_unitInvenList.SetState(eNewState);
        m_uiTargetUnit.slotState = eNewState;
        m_uiMaterialUnit.slotState = eNewState;
    }

    public void RefreshInfoLabel()
    {
        long unitUid = -1;

        // The stone requirement follows the target unit, or the material unit when no target is
        // set.
        if (Info.UnitEvolMat1 != -1)
            unitUid = Info.UnitEvolMat1;
        else if (Info.UnitEvolMat2 != -1)
            unitUid = Info.UnitEvolMat2;

        // Feedback plays only when Mat2 changes: equip sound and effect when a unit is placed,
        // dequip sound when it is cleared.
        if (uidPrev != Info.UnitEvolMat2)
        {
            if (Info.UnitEvolMat2 != -1)
            {
                ContainerSys.SoundContainer.single.Play("equip");
                EffectSys.EffGUICreator effCreator = m_uiMaterialUnit.GetComponent<EffectSys.EffGUICreator>();
                if (null != effCreator)
                {
                    effCreator.eff_name = "clickenter";
                    // Toggling enabled makes Unity call OnDisable and OnEnable again, now with the
                    // new effect name.
                    effCreator.enabled = false;
                    effCreator.enabled = true;
                }
            }
            else
            {
                ContainerSys.SoundContainer.single.Play("dequip");
            }

            uidPrev = Info.UnitEvolMat2;
        }

        if (unitUid == -1)
        {
            m_uiEmpty.gameObject.SetActive(true);
            m_uiStoneType.gameObject.SetActive(false);
            m_uiStoneInfo.gameObject.SetActive(false);
            return;
        }
        else
        {
            m_uiEmpty.gameObject.SetActive(false);
            m_uiStoneType.gameObject.SetActive(true);
            m_uiStoneInfo.gameObject.SetActive(true);
        }


        JClass.JUnitInfo jInfo = new JClass.JUnitInfo();
        // A UID that cannot be resolved is logged, and the stone widgets stay visible with their
        // old contents.
        if (!Info.UnitGetInfo(unitUid, out jInfo))
        {
            Debug.LogError("Cannot Found Unit! " + unitUid);
            return;
        }

        JDictUnitInfo jDict = JData.GetUnitInfo(jInfo.m_sUnitID);

        if (null == jDict)
        {
            Debug.LogError("Cannot Found Unit! " + unitUid);
            return;
        }

        JAttrStone jAttrStone = new JAttrStone(jDict.m_eAttribute);

        m_uiStoneType.spriteName = jAttrStone.spriteName;
        int cnt = Info.GetStoneCnt(jDict.m_eAttribute);

        // The stone cost depends on the unit's grade; a value of 0 or less shows the
        // no-stones-needed text instead.
        int useCnt = JData.Unit.GetUseStoneCountByUnitGrade(jDict.m_byGrade);
        if (useCnt > 0)
        {
            // With 3 owned and 5 needed it shows red 3 / 5 and the owned count 3; with 8 owned it
            // shows green 5 / 5 and the owned count 8.
            m_uiStoneInfo.text = jAttrStone.text + " " 
                + (cnt < useCnt ? "[ff0000]" : "[00ff00]") 
                + Mathf.Min (cnt, useCnt).ToString() + " / " + useCnt.ToString()
                + "   (" + Strings.GetSTR("UI0231") + " " + cnt.ToString() + ")";
        }
        else
        {
            m_uiStoneInfo.text = "[00ff00]" + Strings.GetSTR("UI0719");
        }
    }

}
