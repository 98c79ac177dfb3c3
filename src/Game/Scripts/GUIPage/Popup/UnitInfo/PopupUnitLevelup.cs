/*
 * Runs the level-up screen: an inventory list filtered for level-up material, the target unit slot
 * and up to Info.nMaxLevelupMaterial material slots. The chosen materials live in the shared list
 * Info.m_listMatUnitUID. RefreshUnitLevelup reads that list to show, hide, animate and lay out the
 * slots, then RefreshGainExp computes the exp bars, the resulting level and the gold cost. The
 * refresh reruns on focus and after the effect finishes, and closing clears the list.
 */
using UnityEngine;
using JClass;
using JDefine;
using EffectSys;
using ContainerSys;

public class PopupUnitLevelup : GUIPage
{
    //-------------------------------//
    // # Awake()
    //-------------------------------//
    public PopupUnitLevelup()
    {

    }

    /// <summary>
    /// Width of one slot. It is the spacing between materials when there are at most three, and the
    /// target sits one width left of centre.
    /// </summary>
    private float                   m_fWidth         = 190f;

    public Vector3                  m_posSelect;
    public FrameWaitAbilityUp       frmAbtUp;
    private FramePartySlot          m_uiTargetUnit;
    private FramePartySlot[]        m_materialList;
    private UILabel                 m_uiMaterialCnt;
    private UISprite                m_uiMaterialBg;
    private UnitInvenList           m_unitInvenList;
    private UISprite                m_uiExpCur;
    private UISprite                m_uiExpGain;
    private UILabel                 m_uiExpNowLabel;
    private UILabel                 m_uiExpGainLabel;
    private UILabel                 m_uiResultLabel;
    private UILabel                 m_uiEmpty;
    private UILabel                 m_uiGoldneed;
    public  UIButtonMessage         btnLevelUp;

    /// <summary>
    /// Material count seen by the previous refresh, compared with the list length to choose the
    /// equip or dequip sound.
    /// </summary>
    private int                     cntMaterialNow = 0;

    public void Awake()
    {
        m_unitInvenList = GUIMgr.single.Create(GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = transform;
        m_unitInvenList.transform.localScale = new Vector3(1, 1, 1);
        m_unitInvenList.transform.localPosition = new Vector3(330, -35, 0);
        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eLevelup;
        m_unitInvenList.m_bHideEmpty = true;
        m_unitInvenList.activeSortButton = true;

        Transform LevelupList = transform.FindChild("LevelupList");
        btnLevelUp = LevelupList.GetChild<UIButtonMessage>("btnUpgrade");
        m_uiMaterialCnt = LevelupList.GetChild<UILabel>("materialCnt");
        m_uiMaterialBg = LevelupList.GetChild<UISprite>("materialBg");
        m_uiGoldneed = LevelupList.GetChild<UILabel>("needgold");

        m_uiEmpty = m_uiMaterialBg.transform.GetChild<UILabel>("empty");

        // One slot per allowed material, each created hidden. Depth 2 + 6i gives 2, 8, 14 and so
        // on, so a later slot draws over an earlier one when the spacing makes them overlap.
        m_materialList = new FramePartySlot[Info.nMaxLevelupMaterial];
        for (int i = 0; i < m_materialList.Length; i++)
        {
            m_materialList[i] = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
            m_materialList[i].transform.parent = LevelupList.transform;
            m_materialList[i].transform.localScale = new Vector3(1, 1, 1);
            m_materialList[i].transform.localPosition = new Vector3(0, 0, 0);
            m_materialList[i].name = "material" + i; 
            m_materialList[i].gameObject.SetActive(false); 
            m_materialList[i].SetDepth( 2 + 6 * i);
        }
        m_uiTargetUnit = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.parent = LevelupList.transform;
        m_uiTargetUnit.transform.localScale = new Vector3(1, 1, 1);
        m_uiTargetUnit.transform.localPosition = new Vector3(-m_fWidth, 130, 0);
        m_uiTargetUnit.name = "target";
        // The target slot's button handler is disabled, so only material slots keep it.
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

        
        m_uiExpCur      = LevelupList.GetChild<UISprite>("expCur");
        m_uiExpGain     = m_uiExpCur.transform.GetChild<UISprite>("exp");
        m_uiExpNowLabel = LevelupList.GetChild<UILabel>("ExpNowVal");
        m_uiExpGainLabel= LevelupList.GetChild<UILabel>("ExpGainVal");
        m_uiResultLabel = LevelupList.GetChild<UILabel>("ResultVal");


        Info.puUnitLvUp = this;
        // frmAbtUp has to sit on this same GameObject, because RefreshUnitLevelup calls it without
        // a null check.
        frmAbtUp = GetComponent<FrameWaitAbilityUp>();

    }

    //-------------------------------//
    // # OnXXXX()
    //-------------------------------//
    public override void OnFocus()
    {
        base.OnFocus();
        m_unitInvenList.RefreshUnitInven();
        RefreshUnitLevelup();
        ChangeState(FramePartySlot.EState.eUnitLevelup);
    }


    public override void OnClose()
    {
        base.OnClose();

        // Closing empties the shared material list, so the next opening starts with no materials.
        ResetSelect();
    }

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();

        RefreshUnitLevelup();
    }

    //-------------------------------//
    // # Helper
    //-------------------------------//
    public void ResetSelect()
    {
        Info.m_listMatUnitUID.Clear();
    }

    public void RefreshUnitLevelup()
    {
        if (Info._selectedUnit != null)
        {
            m_uiTargetUnit.SetUnit(Info._selectedUnitUID);
        }

        // X of the first material, half a slot in from the left edge of the background: for a
        // background 600 wide this is -300 + 95 = -205.
        float fMatUIPosX = -1 * m_uiMaterialBg.width / 2 + m_fWidth / 2;

        // Growing the list plays equip, shrinking it plays dequip, and an unchanged count plays
        // nothing.
        if( cntMaterialNow < Info.m_listMatUnitUID.Count )
        {
            ContainerSys.SoundContainer.single.Play("equip");    
        }
        else if( cntMaterialNow > Info.m_listMatUnitUID.Count)
        {
            ContainerSys.SoundContainer.single.Play("dequip");
        }       
        cntMaterialNow = Info.m_listMatUnitUID.Count;

        float fTargetWidth = m_fWidth;

        // Beyond three materials, the spacing shrinks so the distance from first to last slot
        // stays at two widths. With 5 materials the spacing is 190 - 190*2/4 = 95, and 4 * 95 =
        // 380, the same span as three slots at 190.
        if( cntMaterialNow > 3 )
        {
            fTargetWidth = m_fWidth - (m_fWidth * (cntMaterialNow - 3)) / (cntMaterialNow - 1);
        }

        for (int i = 0; i < Info.nMaxLevelupMaterial; i++)
        {
            // Slots past the end of the list get -1, meaning empty.
            long nUnitUID = (i < Info.m_listMatUnitUID.Count) ? Info.m_listMatUnitUID[i] : -1;

            // SetUnit is called only when the slot's UID changes, and a newly filled slot is set
            // back to full alpha.
            if (m_materialList[i].GetUnitUID() != nUnitUID )
            {
                m_materialList[i].SetUnit(nUnitUID);

                if( nUnitUID != -1 )
                {
                    m_materialList[i].GetComponent<UIWidget>().alpha = 1f;
                }
            }

            if (nUnitUID != -1 )
            {
                // A hidden slot that now gets a unit replays the clickenter effect. Switching the
                // component off and on makes Unity run its disable and enable again even if it was
                // already enabled.
                if( m_materialList[i].gameObject.activeSelf == false )
                {
                    var eff = m_materialList[i].GetComponent<EffGUICreator>();
                    
                    if( eff )
                    {
                        eff.eff_name = "clickenter";
                        eff.enabled = false; eff.enabled = true;
                    }
                    
                    m_materialList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_materialList[i].gameObject.activeSelf == true)
                {
                    m_materialList[i].gameObject.SetActive(false);
                }
            }

            // 이미지 정렬
            if (m_materialList[i].gameObject.activeSelf)
            {
                // Visible slots are placed left to right from fMatUIPosX at the computed spacing,
                // level with the background.
                m_materialList[i].transform.localPosition = new Vector3(fMatUIPosX + (fTargetWidth * i), m_uiMaterialBg.transform.localPosition.y, 0);
            }
        }

        // 선택 유닛 개수
        m_uiMaterialCnt.text = Strings.GetSTR("UI0311") + " " + Info.m_listMatUnitUID.Count.ToString() + "/" + Info.nMaxLevelupMaterial.ToString();

        if (Info.m_listMatUnitUID.Count > 0)
        {
            if (m_uiEmpty.gameObject.activeSelf)
            {
                m_uiEmpty.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_uiEmpty.gameObject.activeSelf == false )
            {
                m_uiEmpty.gameObject.SetActive(true);
            }
        }

        RefreshGainExp();

        // 경험치 연출!
        Transform[] matList = new Transform[Info.nMaxLevelupMaterial];
        // Transforms of chosen materials fill the front of the array and the rest stay null. The
        // list must not be longer than nMaxLevelupMaterial, because it indexes both arrays here.
        for (int i = 0; i < Info.m_listMatUnitUID.Count; i++)
        {
            matList[i] = m_materialList[i].transform;
        }
        frmAbtUp.SetupMultiShot(m_uiTargetUnit.transform, matList);
    }

    private void RefreshGainExp()
    {
        // select unit uid
        JUnitInfo unitInfo = new JUnitInfo();

        // The target is read from the target slot's UID; if it is not found, the bars and labels
        // keep their previous values.
        if (!Info.UnitGetInfo(m_uiTargetUnit.GetUnitUID(), out unitInfo)) return;

        // material unit uid
        System.Collections.Generic.List<short> MatUnitIDs = new System.Collections.Generic.List<short>();

        foreach (long MatUnitUID in Info.m_listMatUnitUID)
        {
            JUnitInfo materialInfo = new JUnitInfo();

            // Materials that can no longer be found are skipped, so they add no exp and do not
            // count toward the gold cost.
            if (!Info.UnitGetInfo(MatUnitUID, out materialInfo)) continue;

            MatUnitIDs.Add(materialInfo.m_sUnitID);
        }

        var target = JData.GetUnitInfo(unitInfo.m_sUnitID);
        if (target == null) return;

        int GainExp = JData.Unit.GetUnitGainExp(target.m_sUnitID, MatUnitIDs);

        int nPrevLv     = JData.UnitGetLevel(unitInfo.m_nUnitUID);
        // The code treats the table as cumulative exp: entry L-1 is where level L starts (0 for
        // level 1), and entry L is where it ends. With entry 4 at 1000, entry 5 at 1500 and 1200
        // exp at level 5, the bar spans 500 and the current part is 200.
        int nReqExpCur  = (nPrevLv > 1) ? JData.Settings.m_dicUnitRequireLevel[nPrevLv - 1].m_nRequireExp : 0;
        int nReqExpNext = JData.Settings.m_dicUnitRequireLevel[nPrevLv].m_nRequireExp - nReqExpCur;
        int nExpCur     = unitInfo.m_nUnitExp - nReqExpCur;

        // 게이지
        m_uiExpCur.fillAmount = (float)nExpCur / (float)nReqExpNext;
        // The gain bar covers current plus gained exp, capped at full. In the example, 400 gained
        // gives 600/500, which is drawn as 1.
        m_uiExpGain.fillAmount = Mathf.Min((nExpCur + GainExp) / (float)nReqExpNext, 1);
        
        // 숫자
        int nToalExp = unitInfo.m_nUnitExp + GainExp;
        // The result level comes from the total exp, and its exp and span are derived the same way
        // as above.
        int nLvResult = JData.UnitGetLevel(unitInfo.m_sUnitID, nToalExp);
        int nReqExpResultCur = (nLvResult > 1) ? JData.Settings.m_dicUnitRequireLevel[nLvResult - 1].m_nRequireExp : 0;
        int nExpResult = nToalExp - nReqExpResultCur;
        int nReqExpResultNext = JData.Settings.m_dicUnitRequireLevel[nLvResult].m_nRequireExp - nReqExpResultCur;

        int nLvMax = JData.Unit.GetMaxUnitLv(target.m_byGrade);

        m_uiExpNowLabel.text = nExpCur.ToString() + " / " + (nReqExpNext > 0 ? nReqExpNext.ToString() : "MAX");
        m_uiExpGainLabel.text = GainExp.ToString();
        // The text turns red when the exp within the result level exceeds that level's span, and
        // MAX replaces any span of zero or less.
        m_uiResultLabel.text = (nExpResult > nReqExpResultNext ? "[ff0000]" : "[898FFF]") + Strings.GetSTR("UI0269") +
            " " + nLvResult.ToString() + " / " + nLvMax.ToString() + "\n" + Strings.GetSTR("UI0272") +
            " " + nExpResult.ToString() + " / " + (nReqExpResultNext > 0 ? nReqExpResultNext.ToString() : "MAX");

        // The gold cost depends on the level before levelling and on how many materials were
        // found, not on how much exp they give.
        int nGoldNeed = JData.Settings.GetUnitGainExpUseGold(nPrevLv, MatUnitIDs.Count);
        m_uiGoldneed.text = Strings.GetSTR("UI0207") + " " + nGoldNeed + "G";
    }

    public void ChangeState(FramePartySlot.EState eNewState)
    {
        // The same state is pushed to the inventory, the target and every material slot, hidden
        // slots included.
        m_unitInvenList.SetState(eNewState);
        m_uiTargetUnit.slotState = eNewState;

        for (int i = 0; i < m_materialList.Length; i++)
        {
            m_materialList[i].slotState = eNewState;
        }
    }
}
