/*
 * Draws one unit slot in a party or storage grid and turns a click on it into a command for
 * whatever screen owns the grid. Awake caches the child widgets and the UIButtonMessage, and
 * SetDepth must run after it because it uses those cached widgets without null checks. Init,
 * SetUnit, SetDummy and SetStaticUnit pick what the slot shows, and each of them ends in
 * RefreshSlot, which reruns the per-part refresh helpers. The EState set through slotState decides
 * what OnSelected does. On a click, OnSelected writes a command into uiMessage.cmds and vals, and
 * in the material-picking states it also edits the selection shared through the static Info
 * (material list, single material, evolution pair). Every slot reads that shared Info state when
 * it redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class FramePartySlot : Frame
{
    /// <summary>
    /// Lineup slots are the only ones that can take a swap or leader command, and RefreshIsLineup
    /// never shows the "in lineup" badge on them.
    /// </summary>
    [HideInInspector] public bool m_bIsLineup;                  // 라인업에 속해있는지.
    /// <summary>
    /// Only storage slots get the material shading and disable mark in RefreshShadow, and only they
    /// can be picked as the representative unit. In eChangeParty a storage slot never shows the
    /// down arrow.
    /// </summary>
    public  bool m_bIsInven;                                    // 저장된 유닛인지.

    /// <summary>
    /// Starts as eNormal, the enum's first value. Writing slotState changes it and reruns
    /// RefreshSlot.
    /// </summary>
    private FramePartySlot.EState m_eState;     // 슬롯의 현재 상태.
    /// <summary>
    /// -1 means no dummy. Any other value is the dictionary unit ID given to SetDummy. A dummy
    /// keeps the slot visible with no real UID and hides the attribute, grade and class icons.
    /// SetUnit resets it to -1.
    /// </summary>
    public short m_sUnitDummy = (short)-1;      // 라인업 변경시 수련장 공격/체력 증가치 보여주기 위해서.

    /// <summary>
    /// -1 marks an empty slot. Empty slots hide their children unless the slot is static or holds a
    /// dummy.
    /// </summary>
    private long m_nUnitUID = -1;                                           // 슬롯에 세팅된 유닛UID.
    /// <summary>
    /// Read only while m_bStaticSlot is true. An m_sUnitID of -1 means there is nothing to show.
    /// </summary>
    private JClass.JUnitInfo m_jStaticUnitInfo = new JClass.JUnitInfo();    // 게스트 아이템, 펫

    // 유닛 정보
    private int m_nIndex = -1;              // 파티 슬롯 번호
    /// <summary>
    /// SetStaticUnit sets this, and Init and SetUnit clear it. While it is true, RefreshUnitInfo
    /// reads m_jStaticUnitInfo instead of looking the UID up in Info.
    /// </summary>
    private bool m_bStaticSlot = false;     // 정적인 UnitInfo를 표시하는 슬롯인지

    private UITexture uiClass;              // 유닛 분류
    private UISprite uiAttribute;           // 속성
    private GUIGradeSprite uiGrade;         // 유닛 등급
    private UITexture uiFace;               // 유닛 초상화
    private UILabel uiLevel;                // 유닛의 렙
    private UILabel uiUpgrade;              // + 강화레벨

    // 상태/버튼 UI
    private UISprite uiDownArrow;           // 파티변경시 교체하기 가능표시
    /// <summary>
    /// Both flags are copied from the unit dictionary in SetUnitDict. Such units open the reduced
    /// info popup, hide their class icon and level, and are marked disabled outside the matching
    /// level-up or upgrade state.
    /// </summary>
    [HideInInspector] public bool m_bIsExpOnly = false;       // 파생 형태 유닛...
    [HideInInspector] public bool m_bIsUpgOnly = false;

    private BoxCollider boxCollider;        // 슬롯의 라인업 콜라이더
    private UIWidget uiIsLineup;            // 슬롯의 라인업 표시. 파티, 보관소 슬롯 다 같이 표시하는 것.
    private UISprite uiSelected;            // 슬롯에 선택표시
    private UISprite uiLeader;              // 리더 표시
    private UISprite uiDisable;             // 선택 불가 표시
    private Transform transRepresent;       // 대표 유닛 표시

    /// <summary>
    /// Overlimit count seen at the last redraw. It lets SetUnitUID rebuild the visuals for the same
    /// UID once the unit's overlimit count has changed.
    /// </summary>
    private byte m_byOverLimitCnt = 0;


    //-------------------------------------------------------------------------------------------
    // 슬롯 선택 시 호출되는 이벤트들.

    private UIButtonMessage uiMessage;      // 클릭시 전송할 이벤트

    /// <summary>
    /// All setup happens in Awake, because Unity creates this component.
    /// </summary>
    public FramePartySlot()
    {
    }

    // 슬롯을 선택했을 때 호출된다.
    public void OnSelected()
    {
        // Defaults for every click: "-1" is the ignore command, vals[0] carries the slot index and
        // vals[1] is -1. The early returns below leave these values in place.
        uiMessage.cmds[0] = "-1";
        uiMessage.vals[0] = m_nIndex;
        uiMessage.vals[1] = -1;

        // 선택된 슬롯이 없는데도 라인업 유닛을 클릭했을 때.
        if (m_eState == EState.eNormal && Info._selectedUnit != null)
        {
            // In eNormal, clicking while some unit is already selected is only logged, and the
            // ignore command stays.
            Debug.LogError("already exists selected unit!\n" + GetLogStr());
            return;
        }
        // Rejects a click on a non-lineup slot when no unit is selected, in any state other than
        // the four listed. For example, a storage slot clicked in eUnitLevelup before a base unit
        // is picked. A lineup slot passes this check even without a selection.
        if ( !(m_eState == EState.eNormal || 
               m_eState == EState.eUnitEvolution ||
               m_eState == EState.eBattleHelper ||
               m_eState == EState.eChangeRepresentUnit ) && (!m_bIsLineup && Info._selectedUnit == null) )
        {
            Debug.LogError("No unit selected!\n" + GetLogStr());
            return;
        }
        // eNormal의 경우, 기본 정보창 클릭시 선택된 슬롯이 없을 수 도 있다.
        if (m_eState == EState.eNormal && m_nUnitUID == -1)
            return;

        // 선택된 유닛의 UID
        long nSelectedUnitUID = Info._selectedUnitUID;

        // Each branch sets cmds[0] to the action and, where needed, cmds[1] to the popup name, a
        // message string or a UID.
        switch (m_eState)
        {
            case EState.eNormal:
                // The slot itself becomes Info._selectedUnit and its UID is saved, so the opened
                // popup knows which unit to show. Exp-only and upgrade-only units get the reduced
                // popup.
                uiMessage.cmds[0] = "popup_open";
                if (m_bIsUpgOnly || m_bIsExpOnly)
                {
                    uiMessage.cmds[1] = "PopupUnitInfoUpgOnly";
                }
                else
                {
                    uiMessage.cmds[1] = "PopupUnitInfo";
                }
                Info._selectedUnit = GetComponent<FramePartySlot>();
                Info.nSaveSelectedUnitUID = m_nUnitUID;
                break;

            // Only a lineup slot other than the selected unit leads to "swap". Clicking the
            // selected unit again, or a storage slot, cancels.
            case EState.eChangeParty:
                if (m_bIsLineup && nSelectedUnitUID != m_nUnitUID)
                {
                    if (Info.UnitLineupCnt() < Info.nMaxPartyUnitCnt || m_nUnitUID != -1 || m_bIsLineup)
                    {
                        uiMessage.cmds[0] = "swap";     // 보관소 유닛을 라인업에 추가 or 라인업 유닛 위치 변경
                    }
                    else uiMessage.cmds[0] = "cancel";  // 라인업 다섯 개 채워진 상황에서 빈화면 클릭.
                }
                else uiMessage.cmds[0] = "cancel";      // 자기 자신을 클릭
                break;

            // Choosing another lineup slot records it as the selection before "leader" is sent.
            // Every other click cancels.
            case EState.eChangeLeader:
                if (m_bIsLineup && nSelectedUnitUID != m_nUnitUID)
                {
                    Info._selectedUnit = GetComponent<FramePartySlot>();
                    Info.nSaveSelectedUnitUID = m_nUnitUID;
                    uiMessage.cmds[0] = "leader";
                }
                else
                {
                    uiMessage.cmds[0] = "cancel";
                }
                break;
            case EState.eUnitLevelup:
                // The enable check runs on the selected base unit, not on this slot. If it passes,
                // this slot is toggled in the material list, and on failure SetMaterialUnitList
                // has already put the message text in cmds[1].
                if ((Info.UnitCheckEnable(nSelectedUnitUID, EChkFlag.Levelup) & EChkFlag.Levelup) == 0)
                {
                    uiMessage.cmds[0] = "popup_msgbox";
                    uiMessage.cmds[1] = Strings.GetSTR("UI0061");
                }
                else if (!SetMaterialUnitList())
                {
                    uiMessage.cmds[0] = "popup_msgbox";
                }
                else
                {
                    uiMessage.cmds[0] = "levelup";
                }

                break;
            case EState.eUnitUpgrade:
                // Same pattern as level-up, but upgrade keeps a single material in
                // Info.m_nMatUnitUID instead of a list.
                if ((Info.UnitCheckEnable(nSelectedUnitUID, EChkFlag.Upgrade) & EChkFlag.Upgrade) == 0)
                {
                    uiMessage.cmds[0] = "popup_msgbox";
                    uiMessage.cmds[1] = Strings.GetSTR("UI0062");
                }
                else if (!SetMaterialUnit())
                {
                    uiMessage.cmds[0] = "popup_msgbox";
                }
                else
                {
                    uiMessage.cmds[0] = "upgrade";
                }
                break;
            case EState.eUnitEvolution:
                // No base-unit check here. SetEvolutionMat checks this slot's own unit and fills
                // cmds[1] when it refuses.
                if (!SetEvolutionMat())
                {
                    uiMessage.cmds[0] = "popup_msgbox";
                }
                else
                {
                    uiMessage.cmds[0] = "evolution";
                }
                break;
            case EState.eUnitOverlimit:
                // SetMaterialUnit runs first, and the && stops there if it fails. If it succeeds
                // but CheckOverlimit fails, the material it just stored is cleared, so the refused
                // unit is not left marked.
                if (!(SetMaterialUnit() && CheckOverlimit(nSelectedUnitUID)))
                {
                    uiMessage.cmds[0] = "popup_msgbox";
                    Info.m_nMatUnitUID = -1;
                }
                else
                {
                    uiMessage.cmds[0] = "overlimit";
                }
                break;
            case EState.eBattleHelper:
                // Here vals carry the mouse screen position instead of the slot index, for the
                // receiver to place its display.
                uiMessage.cmds[0] = "show_helper_LSkill";
                uiMessage.vals[0] = Input.mousePosition.x;
                uiMessage.vals[1] = Input.mousePosition.y;
                break;
            case EState.eChangeRepresentUnit:
                // Accepts only a storage slot holding a normal unit that is not already the
                // representative. cmds[1] carries its UID as text.
                if(m_bIsInven && !m_bIsExpOnly && !m_bIsUpgOnly && Info.jAccountInfo.m_nRepresentUnitUID != m_nUnitUID)
                {
                    uiMessage.cmds[0] = "represent";
                    uiMessage.cmds[1] = m_nUnitUID.ToString();
                }
                else
                {
                    uiMessage.cmds[0] = "cancel";
                }

                break;
            default:
                uiMessage.cmds[0] = "-1";       // 무시

                Debug.Log("State not selected. - " + m_eState);
                break;
        }

        // A slot holding a unit redraws now, so its selection, shading and arrow match the Info
        // state changed above.
        if (m_nUnitUID != -1)
        {
            SetVisible(true);
        }
        Debug.Log("Click UnitSlot("+m_nIndex.ToString()+")\nState:" + m_eState.ToString() + "\nUID - " + m_nUnitUID + "\nMSG:" + uiMessage.cmds[0]);
    }
    // 유닛들을 합성하는 소재로 사용하는 함수.
    private bool SetMaterialUnitList()
    {
        // 합성할 유닛이 선택 중이거나 라인업에 있는 유닛일때.
        if (m_nUnitUID == Info._selectedUnitUID || Info.IsLineupUnit(m_nUnitUID))
        {
            // The base unit itself and any lineup unit can't be used as material. cmds[1] gets the
            // matching message and the list stays as it was.
            if (m_nUnitUID == Info._selectedUnitUID)
            {
                uiMessage.cmds[1] = Strings.GetSTR("UI0035");
            }
            else
            {
                uiMessage.cmds[1] = Strings.GetSTR("UI0036");
            }
            return false;
        }

        // Clicking a listed material removes it, so repeated clicks toggle the slot in and out.
        if (Info.m_listMatUnitUID.Contains(m_nUnitUID))
        {
            Info.m_listMatUnitUID.Remove(m_nUnitUID);
        }
        else
        {
            // New materials are added only while the list is below nMaxLevelupMaterial. For
            // example, with a maximum of 5 and 5 already listed, a sixth click is refused and
            // returns false.
            if (Info.m_listMatUnitUID.Count < Info.nMaxLevelupMaterial)
            {
                Info.m_listMatUnitUID.Add(m_nUnitUID);
            }
            else
            {
                uiMessage.cmds[1] = Strings.GetSTR("UI0031");
                return false;
            }
        }

        return true;
    }
    // 유닛을 합성하는 소재로 사용하는 함수.
    private bool SetMaterialUnit()
    {
        // 합성할 유닛이 선택 중이거나 라인업에 있는 유닛일때.
        if (m_nUnitUID == Info._selectedUnitUID || Info.IsLineupUnit(m_nUnitUID))
        {
            if (m_nUnitUID == Info._selectedUnitUID)
            {
                uiMessage.cmds[1] = Strings.GetSTR("UI0035");
            }
            else
            {
                uiMessage.cmds[1] = Strings.GetSTR("UI0036");
            }
            return false;
        }

        // Only one material is kept. Clicking the current one clears it to -1, and any other unit
        // replaces it. Both cases return true, so OnSelected sends "upgrade" even when
        // deselecting.
        if (Info.m_nMatUnitUID == m_nUnitUID)
        {
            Info.m_nMatUnitUID = -1;
        }
        else
        {
            Info.m_nMatUnitUID = m_nUnitUID;
        }
        return true;
    }
    // 진화 재료일 경우 True 반환
    private bool SetEvolutionMat()
    {
        // 라인업
        if (Info.IsLineupUnit(m_nUnitUID))
        {
            // Lineup units are rejected before any other check, so their message wins over the
            // later ones.
            uiMessage.cmds[1] = Strings.GetSTR("UI0036");
            return false;
        }

        // Unlike level-up and upgrade, the enable flag is checked on this slot's unit rather than
        // on the selected one.
        if ((Info.UnitCheckEnable(m_nUnitUID, EChkFlag.Evolution) & EChkFlag.Evolution) == 0)
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0063");
            return false;
        }

        // Unit 정보 갖고옴
        JClass.JUnitInfo jUnitInfo = new JClass.JUnitInfo();
        // The unit record is needed for the upgrade level below, and for the unit ID used to find
        // its grade.
        if (false == Info.UnitGetInfo(m_nUnitUID, out jUnitInfo))
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0065");
            return false;
        }

        // 강화 확인
        if (jUnitInfo.m_byUpgLv < Info.nMininumEvolutionUpg)
        {
            // The unit needs at least Info.nMininumEvolutionUpg upgrade levels.
            uiMessage.cmds[1] = Strings.GetSTR("UI0066");
            return false;
        }
        
        // 만렙 유무 확인
        byte byMaxUnitLv = JData.Unit.GetMaxUnitLv(JData.Unit.GetUnitGrade(jUnitInfo.m_sUnitID));
        // The unit must be at the maximum level for its grade. For example, level 49 against a
        // maximum of 50 is refused.
        byte byCurUnitLv = (byte)JData.UnitGetLevel(m_nUnitUID);
        if (byCurUnitLv < byMaxUnitLv)
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0067");
            return false;
        }

        // Pair logic: the first pick goes into Mat1, and clicking either current pick clears that
        // one. A new unit goes into Mat2 if it matches Mat1 in attribute and grade, replacing
        // anything there, or else into Mat1 if it matches Mat2. Trace: Mat1=A, then B is picked
        // and Mat2=B, then A is clicked and Mat1=-1, then C matching B is picked and Mat1=C.
        if (Info.UnitEvolMat1 == -1 && Info.UnitEvolMat2 == -1)
        {
            Info.UnitEvolMat1 = m_nUnitUID;
        }
        else if (Info.UnitEvolMat1 != -1 && Info.UnitEvolMat1 == m_nUnitUID)
        {
            Info.UnitEvolMat1 = -1;
        }
        else if (Info.UnitEvolMat2 != -1 && Info.UnitEvolMat2 == m_nUnitUID)
        {
            Info.UnitEvolMat2 = -1;
        }
        else if (Info.UnitEvolMat1 != -1 && Info.IsSameAttribute(Info.UnitEvolMat1, m_nUnitUID) && Info.IsSameGrade(Info.UnitEvolMat1, m_nUnitUID))
        {
            Info.UnitEvolMat2 = m_nUnitUID;
        }
        else if (Info.UnitEvolMat2 != -1 && Info.IsSameAttribute(Info.UnitEvolMat2, m_nUnitUID) && Info.IsSameGrade(Info.UnitEvolMat2, m_nUnitUID))
        {
            Info.UnitEvolMat1 = m_nUnitUID;
        }
        else
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0068");
            return false;
        }

        return true;
    }

    private bool CheckOverlimit(long nSelectedUnitUID)
    {
        // The selected base unit, not the clicked material, must allow overlimit.
        if ((Info.UnitCheckEnable(nSelectedUnitUID, EChkFlag.Overlimit) & EChkFlag.Overlimit) == 0)
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0064");
            return false;
        }

        JClass.JUnitInfo jUnitInfo1 = new JClass.JUnitInfo();
        JClass.JUnitInfo jUnitInfo2 = new JClass.JUnitInfo();
        // Both records must load, because their unit IDs are compared next.
        if (!(Info.UnitGetInfo(nSelectedUnitUID, out jUnitInfo1) && Info.UnitGetInfo(m_nUnitUID, out jUnitInfo2)))
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0065");
            return false;
        }
        // The material must be the same unit ID as the base. Any other unit is refused with a
        // message.
        if (jUnitInfo1.m_sUnitID != jUnitInfo2.m_sUnitID)
        {
            uiMessage.cmds[1] = Strings.GetSTR("UI0069");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the state, then each ancestor's name on its own line from parent up to root, so the
    /// error logs show which panel the slot sits in.
    /// </summary>
    private string GetLogStr()
    {
        string ret = m_eState.ToString();
        Transform t = this.transform.parent;
        while (t != null)
        {
            ret += "\n" + t.name;
            t = t.parent;
        }

        return ret;
    }


    //-------------------------------------------------------------------------------------------

    public enum EState
    {
        eNormal,                // 일반 표시, 유닛 정보 표시가 목적
        /// <summary>
        /// RefreshBoxCollider turns the collider off, so the slot can't be clicked.
        /// </summary>
        eColliderOff,
        eChangeParty,           // 파티변경 상태, 파티에 들어갈 유닛을 하나로 한정할 때 사용.

        eUnitLevelup,           // 레벨업. 재료 유닛 선택 상태
        eUnitUpgrade,           // 승급. 재료 유닛 선택 상태
        eUnitEvolution,         // 진화. 재료 유닛 선택 상태 out 진화 UI에서.eUnitInfo랑은 좀 다름.
        eUnitOverlimit,         // 오버리밋. 재료 유닛 선택 상태 out 오버리밋 UI에서.
        /// <summary>
        /// OnSelected has no case for this state, so a click falls to the default and is ignored.
        /// </summary>
        eUnitSell,              // 판매. 재료 유닛 선택 상태 out 판매 UI에서.

        eChangeLeader,          // 리더 변경 상태.
        eBattleHelper,          // 하단의 라인업 조합을 확인.
        eChangeRepresentUnit,   // 대표 유닛 설정. 선택하면 바로 설정되게.
    };


    //-------------------------------------------------------------------------------------------

    public void Awake()
    {
        // 유닛 정보
        uiClass        = Any.GetChild<UITexture>(this.transform, "class");
        // The background sprite is the one colored by the unit's attribute.
        uiAttribute    = Any.GetChild<UISprite>(this.transform, "background");
        uiGrade        = Any.GetChild<GUIGradeSprite>(this.transform, "grade");
        uiFace         = Any.GetChild<UITexture>(this.transform, "face");
        uiLevel        = Any.GetChild<UILabel>(this.transform, "level");
        uiUpgrade      = Any.GetChild<UILabel>(this.transform, "upgrade");

        // 상태/버튼 UI
        uiDownArrow  = Any.GetChild<UISprite>(this.transform, "downArrow");
        boxCollider      = GetComponent<BoxCollider>();
        uiIsLineup       = Any.GetChild<UIWidget>(this.transform, "party");
        uiSelected       = Any.GetChild<UISprite>(this.transform, "selected");
        uiLeader         = Any.GetChild<UISprite>(this.transform, "leader");
        uiDisable        = Any.GetChild<UISprite>(this.transform, "disable");
        // Optional children such as this may be missing. SetDepth and the refresh helpers
        // null-check them before use.
        transRepresent   = this.transform.FindChild("represent");

        // 유닛 누를 시 선택 할지 정함.
        uiMessage = GetComponent<UIButtonMessage>();
        // Two entries: the slot index, and a second value used for the mouse y position in
        // eBattleHelper.
        uiMessage.vals = new float[2];
        uiMessage.vals[0] = -1;
        uiMessage.vals[1] = -1;

        // 특정 UI에 대한 기존 오브젝트 참조.
        Transform objBackground = this.transform.FindChild("background");
        // uiAttribute is set again from the direct child named background, and this is the value
        // that later code uses.
        uiAttribute = objBackground.GetComponent<UISprite>();
    }

    // parentPanel의 Depth를 받아와 계산.
    public void SetDepth(int nParentDepth)
    {
        // Layer order from back to front: background +0, slot +1, face +2, level, upgrade, arrow
        // and grade +3, class, lineup, leader and disable +4, leader and represent labels +5,
        // selection +10. With a parent depth of 10, the face draws at 12 and the selection at 20,
        // above everything else.
        GetComponent<UIWidget>().depth = nParentDepth + 1;
        uiAttribute.depth = nParentDepth + 0;
        uiFace.depth = nParentDepth + 2;
        uiClass.depth = nParentDepth + 4;

        uiLevel.depth = nParentDepth + 3;
        uiUpgrade.depth = nParentDepth + 3;

        if (uiDownArrow) uiDownArrow.depth = nParentDepth + 3;

        // 슬롯 선택 상태 표시. 파티 슬롯과 보관함 슬롯 함께 표시.
        if (uiIsLineup)
        {
            uiIsLineup.depth = nParentDepth + 4;
            UISprite uiParty = Any.GetChild<UISprite>(uiIsLineup.transform, "party");
            uiParty.depth = nParentDepth + 3;
        }

        if (uiGrade) uiGrade.GetComponent<UIWidget>().depth = nParentDepth + 3;

        // 리더 표시
        if (uiLeader)
        {
            uiLeader.depth = nParentDepth + 4;
            UILabel uiLeaderStatic = Any.GetChild<UILabel>(uiLeader.transform, "static");
            uiLeaderStatic.depth = nParentDepth + 5;
        }

        if (uiDisable) uiDisable.depth = nParentDepth + 4;
        if (uiSelected) uiSelected.depth = nParentDepth + 10;

        // 대표 유닛 표시
        if(transRepresent)
        {
            UILabel uiRepresentLabel = transRepresent.GetComponent<UILabel>();
            uiRepresentLabel.depth = nParentDepth + 5;

            UISprite uiRepresentSelected = Any.GetChild<UISprite>(transRepresent, "selected");
            uiRepresentSelected.depth = nParentDepth + 4;
        }
    }


    //-------------------------------------------------------------------------------------------
    // 슬롯 정보 입력

    // 슬롯 초기화
    public void RefreshSlot()
    {
        // 유닛 Dummy가 존재할 수도 있으니 -1도 체크.
        SetVisible(m_nUnitUID != -1 || m_bStaticSlot || m_sUnitDummy != -1);        // 없는 유닛이면 슬롯을 숨김
    }

    /// <summary>
    /// Returns -1 for an empty slot. Dummy and static slots can also return -1.
    /// </summary>
    public long GetUnitUID()
    {
        return this.m_nUnitUID;
    }

    // 슬롯 상태 변경
    private void ChangeState(EState eNewState)
    {
        // Setting the same state again is a no-op, so no redraw happens.
        if (m_eState == eNewState)
            return;

        m_eState = eNewState;
        RefreshSlot();
    }

    /// <summary>
    /// Write-only. It behaves like ChangeState and redraws only on an actual change.
    /// </summary>
    public EState slotState
    {
        set
        {
            if (m_eState != value)
            {
                m_eState = value;
                RefreshSlot();
            }
        }
    }

    // visible on/off
    private void SetVisible(bool bOpen)
    {
        // All children are switched together first. The helpers below then hide or show single
        // parts again, so they must run after this line.
        NGUITools.SetActiveChildren(gameObject, bOpen);         // 자식 객체를 끔.

        // A dummy has no real attribute, grade or class, so these are hidden again after the
        // children were turned on.
        if (m_sUnitDummy != -1)
        {
            uiAttribute.gameObject.SetActive(false);
            uiGrade.gameObject.SetActive(false);
            uiClass.gameObject.SetActive(false);
        }

        // The arrow refreshes before the collider because RefreshBoxCollider reads the arrow's
        // active state in eChangeParty.
        RefreshDownArrow();
        RefreshBoxCollider();
        RefreshIsLineup();
        RefreshSelected();
        RefreshShadow();    // 사망, 재료 UI 그림자 표시

        if (uiLeader != null)
        {
            // The leader mark follows Info for the currently selected party.
            if (Info.IsLeader(m_nUnitUID, Info.m_byteSelectedParty))
                uiLeader.gameObject.SetActive(true);
            else
            {
                if (uiLeader.gameObject.activeSelf) uiLeader.gameObject.SetActive(false);
            }
        }

        // When no unit info could be shown, the level and upgrade labels stay hidden even though
        // the children were just turned on.
        if (RefreshUnitInfo() == false)
        {
            uiLevel.gameObject.SetActive(false);
            uiUpgrade.gameObject.SetActive(false);
        }
    }

    // 슬롯 번호가 속한 파티번호와 슬롯번호 제작
    public void Init(int index, long nUnitUID)
    {
        // Only the first call takes effect, so the index is fixed once set. Later unit changes go
        // through SetUnit.
        if (m_nIndex != -1) return;

        m_bStaticSlot = false;
        m_jStaticUnitInfo.m_sUnitID = -1;

        m_nIndex = index;
        // The index is stored here too, so clicks carry it even before OnSelected rewrites vals.
        uiMessage.vals[0] = index;
        SetUnit(nUnitUID);
    }

    public void SetUnit(long nNewUnitUID)
    {
        // Clearing the static and dummy state lets a reused slot show a real unit again. The face
        // alpha is restored from the dummy's 0.5.
        m_bStaticSlot = false;
        m_jStaticUnitInfo.m_sUnitID = -1;

        m_sUnitDummy = -1;
        if (uiFace) uiFace.alpha = 1;

        // 유닛
        SetUnitUID(nNewUnitUID);                    // 유닛 초상화, 유닛 분류, 속성 설정.
        RefreshSlot();
    }

    public void SetDummy(JDict.JDictUnitInfo jDict)
    {
        // The dummy ID is set before SetUnitDict so that grade and class are hidden there.
        // RefreshSlot then keeps the slot visible even when m_nUnitUID is -1.
        m_sUnitDummy = jDict.m_sUnitID;
        SetUnitDict(jDict);                         // 유닛 초상화, 유닛 분류, 속성 설정.
        RefreshSlot();

        // 가짜 유닛 세팅
        if (uiFace) uiFace.alpha = 0.5f;
        // These settings come after RefreshSlot, so they are the last word on the dummy's look.
        if (uiAttribute) uiAttribute.gameObject.SetActive(false);
        if (uiGrade) uiGrade.gameObject.SetActive(false);
    }

    public void SetStaticUnit(JClass.JUnitInfo jUnitInfo)
    {
        // m_nUnitUID is left as it was. Only the borrowed record drives the labels.
        m_bStaticSlot = true;

        // 차용 데이터
        SetStaticUnitInfo(jUnitInfo);
        RefreshSlot();
    }

    private bool IsCompareUnitInfo(long nNewUnitUID)
    {
        // Returns false, meaning no redraw is needed, only for the same UID whose info fails to
        // load or whose overlimit count is unchanged. A different UID always returns true. For
        // example, UID 100 seen with count 0 and now at 1 returns true, and the visuals are
        // rebuilt.
        if (m_nUnitUID == nNewUnitUID)
        {
            JClass.JUnitInfo jUnitInfo = new JClass.JUnitInfo();
            if (!Info.UnitGetInfo(nNewUnitUID, out jUnitInfo))
                return false;
            if (m_byOverLimitCnt == jUnitInfo.m_byOverLimit)
                return false;
        }
        return true;
    }

    private void SetUnitUID(long nNewUnitUID)
    {
        if (!IsCompareUnitInfo(nNewUnitUID)) return;

        m_nUnitUID = nNewUnitUID;
        // An empty UID is stored without touching the visuals. RefreshSlot then hides the
        // children.
        if (m_nUnitUID == -1)
            return;

        JClass.JUnitInfo jUnitInfo = new JClass.JUnitInfo();
        if (!Info.UnitGetInfo(m_nUnitUID, out jUnitInfo))
        {
            Debug.LogError("Invalid Unit UID! " + m_nUnitUID);
            return;
        }
        // Recorded so that IsCompareUnitInfo can detect a later overlimit change.
        m_byOverLimitCnt = jUnitInfo.m_byOverLimit;

        // If the unit ID has no dictionary entry, the method returns with no error and the old
        // images stay.
        JDict.JDictUnitInfo dictUnitInfo = JData.Unit.GetUnitInfo(jUnitInfo.m_sUnitID);
        if(dictUnitInfo == null)
        {
            return;
        }

        SetUnitDict(dictUnitInfo);
    }

    private void SetStaticUnitInfo(JClass.JUnitInfo jStaticUnitInfo)
    {
        // The passed record itself is kept, so RefreshUnitInfo reads it as it is at redraw time.
        m_jStaticUnitInfo = jStaticUnitInfo;
        if (m_jStaticUnitInfo.m_sUnitID == -1) return;

        JDict.JDictUnitInfo dictUnitInfo = JData.Unit.GetUnitInfo(m_jStaticUnitInfo.m_sUnitID);
        if(dictUnitInfo == null)
        {
            return;
        }

        SetUnitDict(dictUnitInfo);
    }

    //슬롯 UI 갱신
    private void SetUnitDict(JDict.JDictUnitInfo jDictUnitInfo)
    {
        // These flags are set here for both real and dummy units. OnSelected, RefreshDownArrow,
        // RefreshBoxCollider and RefreshShadow read them later.
        m_bIsExpOnly = jDictUnitInfo.m_bOnlyExp;
        m_bIsUpgOnly = jDictUnitInfo.m_bOnlyUpg;

        // Each call builds a new material with this shader and gives the icon texture to both the
        // widget and the material.
        uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDictUnitInfo.m_strIcon);
        uiFace.material.mainTexture = uiFace.mainTexture;

        if (uiGrade != null)
        {
            // Dummies get no grade. For real units, the overlimit mark depends on the unit record
            // looked up through m_nUnitUID.
            if (m_sUnitDummy == -1)
            {
                bool bOverlimit = false;
                JClass.JUnitInfo jUnitInfo = new JClass.JUnitInfo();
                if(Info.UnitGetInfo(m_nUnitUID, out jUnitInfo) && jUnitInfo.m_byOverLimit > 0)
                {
                    bOverlimit = true;
                }
                uiGrade.SetGrade(jDictUnitInfo.m_byGrade, bOverlimit);
                uiGrade.gameObject.SetActive(true);
            }
            else
                uiGrade.gameObject.SetActive(false);
        }

        // The class icon name is "IconClassTiny" followed by the class's initial from
        // Stat.classIntial.
        if (!m_bIsExpOnly && !m_bIsUpgOnly && m_sUnitDummy == -1)
        {
            uiClass.gameObject.SetActive(true);
            string strClassInitial = Stat.classIntial[(int)jDictUnitInfo.m_eClass];
            uiClass.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClassTiny" + strClassInitial);
        }
        else
            uiClass.gameObject.SetActive(false);

        // Only values 0 to 4 index Stat.colInitial. Anything else logs an error and keeps the
        // previous background sprite.
        if ((int)jDictUnitInfo.m_eAttribute < 0 || (int)jDictUnitInfo.m_eAttribute > 4)
            Debug.LogError("Invalid Attribute!");
        else
        {
            string s = string.Empty;
            s += Stat.colInitial[(int)jDictUnitInfo.m_eAttribute];
            uiAttribute.spriteName = "Base" + s.ToUpper();
            uiAttribute.gameObject.SetActive(true);
        }

    }


    private void RefreshBoxCollider()    // 유닛 선택 가능 여부를 판별하기 위해 슬롯의 상태를 설정하는 함수.
    {
        // eColliderOff and eBattleHelper are settled first and skip every other rule.
        if (m_eState == EState.eColliderOff)
        {
            boxCollider.enabled = false;
            return;
        }
        else if (m_eState == EState.eBattleHelper)
        {
            boxCollider.enabled = true;
            return;
        }

        // A filled slot is clickable unless it is a non-lineup slot in eChangeLeader. In
        // eChangeParty it also needs its arrow shown, and in eChangeRepresentUnit it needs to be a
        // storage slot holding a normal unit.
        if (!(m_eState == EState.eChangeLeader && !m_bIsLineup)      // 리더 변경 상태에서 라인업 유닛 클릭시.
            && m_nUnitUID != -1)                                     // 선택된 유닛의 정보가 없을 때.
        {
            bool bIsChoice = true;  // 선택 가능 여부

            if (m_eState == EState.eChangeParty && uiDownArrow != null && !uiDownArrow.gameObject.activeSelf)
            {
                bIsChoice = false;
            }
            else if (m_eState == EState.eChangeRepresentUnit)
            {
                if (!m_bIsInven)
                    bIsChoice = false;
                else if (m_bIsExpOnly || m_bIsUpgOnly)
                    bIsChoice = false;
            }

            boxCollider.enabled = bIsChoice;    // 슬롯을 선택할 수 있는 여부
            return;
        }
        else
        {
            // An empty slot is clickable only in eChangeParty. It must be a lineup slot with its
            // arrow shown while a unit is selected, and the lineup must be below its maximum or
            // already hold the selected unit.
            if (m_eState == EState.eChangeParty        // 파티 변경중
                && m_bIsLineup                         // 파티 슬롯
                && Info._selectedUnit != null        // 선택된 슬롯이 존재하면
                && uiDownArrow.gameObject.activeSelf) // 선택된 슬롯 변경 가능 상태이면.
            {
                if (Info.UnitLineupCnt() < Info.nMaxPartyUnitCnt ||
                    Info.IsCurLineupUnit(Info._selectedUnitUID))
                {
                    boxCollider.enabled = true;
                    return;
                }
            }
        }

        boxCollider.enabled = false;
    }

    // 라인업 표시
    private void RefreshIsLineup()
    {
        if (uiIsLineup != null)
        {
            // The badge shows only on storage slots whose unit is in a lineup: white for the
            // current lineup, gray for another one.
            if (!m_bIsLineup && Info.IsLineupUnit(m_nUnitUID))
            {
                uiIsLineup.gameObject.SetActive(true);
                if (Info.IsCurLineupUnit(m_nUnitUID))
                {
                    uiIsLineup.color = Color.white;
                }
                else
                {
                    if (uiIsLineup.color != Color.gray)
                        uiIsLineup.color = Color.gray;
                }
            }
            else
            {
                if(uiIsLineup.gameObject.activeSelf)
                    uiIsLineup.gameObject.SetActive(false);
            }
        }
    }

    // 선택 표시
    private void RefreshSelected()
    {
        if (uiSelected != null)
        {
            // The highlight shows only on the slot whose unit UID matches the current selection.
            // Empty slots never get it.
            if (Info._selectedUnit != null && m_nUnitUID != -1 &&
                m_nUnitUID == Info._selectedUnitUID)
            {
                uiSelected.gameObject.SetActive(true);
            }
            else
            {
                if (uiSelected.enabled) uiSelected.gameObject.SetActive(false);
            }
        }
    }
    // 유닛 슬롯 변경 UI표시
    private void RefreshDownArrow()
    {
        if (uiDownArrow == null)
            return;


        // Any state not handled below leaves the arrow hidden.
        bool bIsArrow = false;

        if (m_eState == EState.eChangeParty)
        {
            // In eChangeParty, candidates are lineup slots and the selected unit's own slot, but
            // only if it is not a storage slot.
            if (m_bIsLineup || (Info._selectedUnit != null && Info._selectedUnitUID == m_nUnitUID))
            {
                if (!m_bIsInven)
                {
                    if (Info.UnitLineupCnt() < Info.nMaxPartyUnitCnt || m_nUnitUID != -1 || Info.IsCurLineupUnit(Info._selectedUnitUID)) // 지금 라인업 슬롯 n개에 유닛 UID넣는 상태.
                    {
                        // Info.IsPutDeque, called with this slot index and the selected UID, gives
                        // the final answer.
                        bIsArrow = Info.IsPutDeque(m_nIndex, Info._selectedUnitUID);
                    }
                }
            }
        }
        else if (m_eState == EState.eChangeLeader)
        {
            // In leader change, every filled lineup slot that is not a storage slot is marked.
            if (m_bIsLineup && !m_bIsInven && m_nUnitUID != -1)
                bIsArrow = true;
        }
        else if(m_eState == EState.eChangeRepresentUnit)
        {
            // In representative change, every filled storage slot holding a normal unit is marked.
            if(m_bIsInven && m_nUnitUID != -1 && !m_bIsExpOnly && !m_bIsUpgOnly)
                bIsArrow = true;
        }
        uiDownArrow.gameObject.SetActive(bIsArrow);
    }

    // 유닛 슬롯 그림자 UI표시
    private void RefreshShadow()
    {
        // Only filled storage slots can be shaded or disabled. All other slots reset to a white
        // face and no disable mark.
        bool bMat = false;
        bool bDisable = false;
        if (m_bIsInven && m_nUnitUID != -1)
        {
            // A unit picked by any of the three material modes is shaded.
            if (Info.m_listMatUnitUID.Contains(m_nUnitUID) ||   // 리스트에 있거나
                Info.m_nMatUnitUID == m_nUnitUID ||             // int 형인 m_nMatUnitUID가 해당 슬롯 유닛 UID와 같을 경우
                Info.UnitEvolMat1 == m_nUnitUID ||              // 진화에 사용되는 유닛UID 두 개 중 하나
                Info.UnitEvolMat2 == m_nUnitUID)
            {
                bMat = true;
            }

            // Any one condition disables the slot. Examples: a unit whose grade or attribute
            // differs from a chosen evolution unit, an exp-only unit outside eUnitLevelup, and an
            // upgrade-only unit outside eUnitUpgrade. A chosen evolution unit never differs from
            // itself, so it stays enabled.
            if( // 진화에 지정된 유닛이 있으면 등급/속성이 다른 경우를 체크
                (Info.UnitEvolMat1 != -1 && !Info.IsSameGrade(Info.UnitEvolMat1, m_nUnitUID)) ||
                (Info.UnitEvolMat1 != -1 && !Info.IsSameAttribute(Info.UnitEvolMat1, m_nUnitUID)) ||
                (Info.UnitEvolMat2 != -1 && !Info.IsSameGrade(Info.UnitEvolMat2, m_nUnitUID)) ||
                (Info.UnitEvolMat2 != -1 && !Info.IsSameAttribute(Info.UnitEvolMat2, m_nUnitUID)) ||

                (m_eState != EState.eUnitLevelup && m_bIsExpOnly) ||    // || 주의
                (m_eState != EState.eUnitUpgrade && m_bIsUpgOnly)       // || 주의
                
                )
            {
                bDisable = true;
            }
        }

        if (bMat)
        {
            // Materials are darkened to 30% brightness.
            uiFace.color = new Color(0.3f, 0.3f, 0.3f);    // 재료 UI
        }
        else
        {
            uiFace.color = Color.white;
        }

        // 선택 불가 UI
        if (uiDisable)
        {
            if(bDisable)
            {
                uiDisable.gameObject.SetActive(true);
            }
            else
            {
                if(uiDisable.gameObject.activeSelf)
                    uiDisable.gameObject.SetActive(false);
            }
        }
    }

    private bool RefreshUnitInfo()
    {
        // Returning false makes SetVisible hide the level and upgrade labels.
        if (uiLevel == null)
            return false;

        JClass.JUnitInfo jUnitInfo = new JClass.JUnitInfo();
        // A static slot uses the stored record and never looks the unit up in Info.
        if (m_bStaticSlot)      // 차용 슬롯임
        {
            if (m_jStaticUnitInfo.m_sUnitID == -1)
                return false;
            jUnitInfo = m_jStaticUnitInfo;
        }
        else                    // 차용 슬롯이 아님
        {
            // A dummy never shows its class icon.
            if (m_sUnitDummy != -1)
            {  // 유닛 Dummy가 설정되있으면
                if (uiClass != null)
                    uiClass.gameObject.SetActive(false);// 유닛 클래스 표시 숨기기
            }

            if (m_nUnitUID == -1)   // 표시할 유닛이 없으면
                return false;

            if (!Info.UnitGetInfo(m_nUnitUID, out jUnitInfo))    // 유닛 정보를 불러오는데 실패하여
                return false;                                   // 라벨만 숨기고 끝
        }

        // The dictionary entry is read from DictSys.DictUnity.single.InfoUnit here, while
        // SetUnitDict uses JData.Unit.
        JDict.JDictUnitInfo dictUnitInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(jUnitInfo.m_sUnitID);
        if (dictUnitInfo == null)
            return false;

        // The level comes from the grade and the accumulated exp.
        int nUnitLevel = JData.UnitGetLevel(dictUnitInfo.m_byGrade, jUnitInfo.m_nUnitExp);
        // Exp-only and upgrade-only units, and units at level 0 or below, show no level.
        if (!dictUnitInfo.m_bOnlyExp && !dictUnitInfo.m_bOnlyUpg && nUnitLevel > 0)
        {
            uiLevel.text = "Lv " + nUnitLevel.ToString();
            uiLevel.gameObject.SetActive(true);

            Color btmColor = new Color(1.0f, 0.75f, 0.25f);
            Color effColor = new Color(0.47f, 0.31f, 0.0f);
            // A unit with m_bFirstMaxLv set gets the cyan and blue colors instead of the default
            // gold ones.
            if (jUnitInfo.m_bFirstMaxLv == true)
            {
                btmColor = new Color(0.32f, 0.9f, 0.9f);
                effColor = new Color(0.0f, 0.5f, 1.0f);
            }

            uiLevel.gradientBottom = btmColor;
            uiLevel.effectColor = effColor;
        }
        else
            uiLevel.gameObject.SetActive(false);

        // Exp-only, upgrade-only and dummy units hide both the class and the upgrade label. Other
        // units show the class icon again.
        if (dictUnitInfo.m_bOnlyExp || dictUnitInfo.m_bOnlyUpg || m_sUnitDummy != -1)
        {
            uiClass.gameObject.SetActive(false);
            uiUpgrade.gameObject.SetActive(false);
        }
        else
        {
            uiClass.gameObject.SetActive(true);
            // A unit with upgrade level 3 shows "+3". At 0 the label is hidden.
            if (jUnitInfo.m_byUpgLv > 0)
            {
                uiUpgrade.text = "+" + jUnitInfo.m_byUpgLv.ToString();
                uiUpgrade.gameObject.SetActive(true);
            }
            else
                uiUpgrade.gameObject.SetActive(false);
        }

        // 대표 유닛 표시
        if(transRepresent)
        {
            bool bActive = false;
            // The representative mark is compared against m_nUnitUID even in static slots.
            if (m_nUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
                bActive = true;

            // The active state is set only when it differs from the wanted one.
            if (transRepresent.gameObject.activeSelf != bActive)
                transRepresent.gameObject.SetActive(bActive);
        }
        return true;
    }
};
