/*
 * Four NGUI popup pages: a unit-upgrade screen, a modal waiting overlay with fades and a timeout,
 * a random loading tip, and a weekly-result screen that animates play time and reveals rewards.
 * They share static state through Info. PopupUnitUpgrade reads the selected and material unit UIDs
 * from Info and registers itself as Info.puUnitUpg. PopupWaiting locks Info.lockPacketSend while
 * it has focus. PopupWeeklyResult registers as Info.puWeeklyResult, needs SetInfo before its
 * reveals start, and writes each reward into Info.jAccountInfo as it is shown. All timing uses
 * Time.realtimeSinceStartup.
 */
using ContainerSys;
using System.Collections.Generic;
using UnityEngine;
using WorldSys;

/// <summary>
/// Pairs a target unit (Info._selectedUnitUID) with a material unit (Info.m_nMatUnitUID) and shows
/// the success rate, gold cost and a stat preview. Both slot transforms are handed to
/// FrameWaitAbilityUp for the combine sequence.
/// </summary>
public class PopupUnitUpgrade : GUIPage
{
    FramePartySlot m_uiTargetUnit;
    FramePartySlot m_uiMaterialUnit;
    public FrameWaitAbilityUp frmAbtUp;
    UnitInvenList m_unitInvenList;

    UILabel m_uiInfo;
    UILabel m_uiGoldneed;
    UILabel m_uiStaticInfo;
    Transform m_uiIncreaseInfo;
    UILabel m_uiHpVal;
    UILabel m_uiAtkVal;

    public UIButtonMessage btnUpg;

    /// <summary>
    /// Material UID seen at the last refresh; a change from it triggers the equip or dequip sound.
    /// Because it starts at -1, a first refresh with no material plays nothing.
    /// </summary>
    long uidPrev = -1;

    public void Awake()
    {
        // The inventory list is created at run time, reparented under this page, reset to unit
        // scale and offset to the right of the upgrade panel.
        m_unitInvenList = GUIMgr.single.Create(GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = base.transform;
        m_unitInvenList.transform.localScale = new Vector3(1, 1, 1);
        m_unitInvenList.transform.localPosition = new Vector3(330, -35.0f, 0);
        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eUpgrade;
        m_unitInvenList.m_bHideEmpty = true;
        m_unitInvenList.activeSortButton = true;

        // Every label and the upgrade button are looked up under the UpgradeList child, so these
        // child names must match the prefab hierarchy.
        Transform tr = base.transform.FindChild("UpgradeList");
        m_uiInfo = Any.GetChild<UILabel>(tr, "InfoLabel");
        m_uiGoldneed = Any.GetChild<UILabel>(tr, "needgold");
        btnUpg = Any.GetChild<UIButtonMessage>(tr, "btnUpgrade");
        m_uiStaticInfo = Any.GetChild<UILabel>(tr, "InfoStatic");
        m_uiIncreaseInfo = tr.FindChild("InfoIncrease");
        m_uiHpVal = Any.GetChild<UILabel>(m_uiIncreaseInfo, "HPVal");
        m_uiAtkVal = Any.GetChild<UILabel>(m_uiIncreaseInfo, "AtkVal");

        // Target slot sits on the left at x -150. Its UIButtonMessage is disabled so tapping it
        // sends nothing, unlike the material slot.
        m_uiTargetUnit = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.parent = tr.transform;
        m_uiTargetUnit.transform.localScale = new Vector3(1, 1, 1);
        m_uiTargetUnit.transform.localPosition = new Vector3(-150, 140, 0);
        m_uiTargetUnit.name = "target";
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

        m_uiMaterialUnit = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiMaterialUnit.transform.parent = tr.transform;
        m_uiMaterialUnit.transform.localScale = new Vector3(1, 1, 1);
        m_uiMaterialUnit.transform.localPosition = new Vector3(150, 140, 0);
        m_uiMaterialUnit.name = "material";

        Info.puUnitUpg = this;

        // FrameWaitAbilityUp must be on the same GameObject. It receives both slot transforms, so
        // this call must stay after the slots are created.
        frmAbtUp = base.GetComponent<FrameWaitAbilityUp>();
        frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitUpg, m_uiTargetUnit.transform, m_uiMaterialUnit.transform);
    }

    public override void OnFocus()
    {
        base.OnFocus();
        // The inventory is refreshed first, then the upgrade panel, and then eUnitUpgrade is
        // pushed to the list and both slots.
        m_unitInvenList.RefreshUnitInven();
        RefreshUnitUpgrade();
        ChangeState(FramePartySlot.EState.eUnitUpgrade);
    }

    public override void OnClose()
    {
        base.OnClose();
        // Only the material choice is cleared, so reopening starts with an empty material slot
        // while the target selection is kept.
        ResetSelect();
    }

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();
        // Redraws only the material slot, from the current Info.m_nMatUnitUID.
        m_uiMaterialUnit.SetUnit(Info.m_nMatUnitUID);
    }

    public void ResetSelect()
    {
        Info.m_nMatUnitUID = -1;
    }

    public void RefreshUnitUpgrade()
    {
        // True only on the refresh where a new non-empty material UID appears. So the HP/attack
        // preview shows on that refresh, and the static info returns on the next one. Example:
        // uidPrev -1, material 42 chosen gives the equip sound, the effect and the preview;
        // refreshing again with 42 shows the static info.
        bool createEff = false;

        // With no selected unit the target slot keeps what it showed before. The material slot is
        // always redrawn, with -1 meaning empty.
        if (Info._selectedUnit != null)
        {
            m_uiTargetUnit.SetUnit(Info._selectedUnitUID);
        }
        m_uiMaterialUnit.SetUnit(Info.m_nMatUnitUID);
        m_uiInfo.text = GetInfoString();

        if (uidPrev != Info.m_nMatUnitUID)
        {
            if (Info.m_nMatUnitUID != -1)
            {
                SoundContainer.single.Play("equip");
                EffectSys.EffGUICreator effCreator = m_uiMaterialUnit.GetComponent<EffectSys.EffGUICreator>();
                if (effCreator)
                {
                    effCreator.eff_name = "clickbuff";
                    // Turning the component off and back on makes Unity run OnDisable and
                    // OnEnable, which restarts the clickbuff effect even if it was already
                    // enabled.
                    effCreator.enabled = false;
                    effCreator.enabled = true;
                }
                createEff = true;
            }
            else
            {
                SoundContainer.single.Play("dequip");
            }

            uidPrev = Info.m_nMatUnitUID;
        }

        JClass.JUnitInfo unit = new JClass.JUnitInfo();
        // UnitGetInfo fills unit through out. If the selected UID is not found, nothing below runs
        // and the gold label keeps its old text.
        if (Info.UnitGetInfo(Info._selectedUnitUID, out unit))
        {
            // Stays 0, shown as 0G, when the unit has no dictionary entry.
            int iUseGold = 0;

            JDict.JDictUnitInfo unitInfo = JData.GetUnitInfo(unit.m_sUnitID);
            if (unitInfo != null)
            {
                iUseGold = JData.Unit.GetUnitUpgradeUseGold(unitInfo.m_byGrade, unit.m_byUpgLv);
                if (createEff)
                {
                    m_uiStaticInfo.gameObject.SetActive(false);
                    m_uiIncreaseInfo.gameObject.SetActive(true);

                    // Level comes from grade and accumulated exp and is held fixed, so the preview
                    // shows only the effect of upgrade level +1 on attack and HP.
                    byte level = (byte)JData.UnitGetLevel(unitInfo.m_byGrade, unit.m_nUnitExp);

                    int AtkNow = JData.Unit.GetUnitAtkPow(unitInfo.m_sUnitID, unit.m_byUpgLv, level);
                    int AtkNext = JData.Unit.GetUnitAtkPow(unitInfo.m_sUnitID, (byte)(unit.m_byUpgLv + 1), level);
                    // NGUI colour tags: the current value in one colour, then the next value after
                    // the arrow in green.
                    m_uiAtkVal.text = "[ffcc77]" + AtkNow.ToString() + " ▶ [00ff00]" + AtkNext.ToString();

                    int HpNow = JData.Unit.GetUnitHP(unitInfo.m_sUnitID, unit.m_byUpgLv, level);
                    int HpNext = JData.Unit.GetUnitHP(unitInfo.m_sUnitID, (byte)(unit.m_byUpgLv + 1), level);
                    m_uiHpVal.text = "[ffcc77]" + HpNow.ToString() + " ▶ [00ff00]" + HpNext.ToString();
                }
                else
                {
                    m_uiStaticInfo.gameObject.SetActive(true);
                    m_uiIncreaseInfo.gameObject.SetActive(false);
                }
            }
            m_uiGoldneed.text = Strings.GetSTR("UI0207") + " " + iUseGold.ToString() + "G";
        }
    }

    /// <summary>
    /// Builds the rate line: the base success rate, then the accumulated fail bonus, both as
    /// percentages. The probability call receives the fail bonus, and its result has the bonus
    /// subtracted and floored at 0 so the two parts are shown apart. Example: result 0.35, bonus
    /// 0.1 gives "25% + 10%". With no material the rate is 0; with no selected unit both parts are
    /// 0.
    /// </summary>
    public string GetInfoString()
    {
        float fSuccessRate = 0.0f;
        float fFailBonus = 0.0f;

        JClass.JUnitInfo unit = new JClass.JUnitInfo();
        if (Info.UnitGetInfo(Info._selectedUnitUID, out unit))
        {
            JClass.JUnitInfo material = new JClass.JUnitInfo();
            if (Info.UnitGetInfo(Info.m_nMatUnitUID, out material))
            {
                JData.Unit.GetUnitUpgradeProb(unit.m_sUnitID, material.m_sUnitID, unit.m_fUpgFailBonus, ref fSuccessRate);
                fSuccessRate = Mathf.Max(fSuccessRate - unit.m_fUpgFailBonus, 0.0f);
            }

            fFailBonus = unit.m_fUpgFailBonus;
        }

        // The "##0.#" format keeps at most one decimal: 0.125 becomes 12.5 and 0.25 becomes 25.
        return "[ffff00]" + Strings.GetSTR("UI0059") + " " +
                        (fSuccessRate * 100.0f).ToString("##0.#") + "%[-] [00ff00]+ " +
                         Strings.GetSTR("UI0060") + " " + (fFailBonus * 100.0f).ToString("##0.#") + "%[-]";
    }

    /// <summary>
    /// Keeps the inventory list and both slots in the same state.
    /// </summary>
    public void ChangeState(FramePartySlot.EState eNewState)
    {
        m_unitInvenList.SetState(eNewState);

        m_uiTargetUnit.slotState = eNewState;
        m_uiMaterialUnit.slotState = eNewState;
    }
}

/// <summary>
/// Modal waiting overlay. It blocks packet sending while focused, fades its panel in or out on
/// request, and closes itself and reports a timeout once a deadline passes.
/// </summary>
public class PopupWaiting : GUIPage
{
    [HideInInspector]
    public float timeToWait;
    [HideInInspector]
    public bool waitLogin = false;

    /// <summary>
    /// Set in Start so OnEnable skips its alpha reset on the first enable, which Unity runs before
    /// Start.
    /// </summary>
    bool ready;
    bool fadeout;
    /// <summary>
    /// Fade start times in realtime seconds; 0 means that fade is not running.
    /// </summary>
    float timeToFadein;
    float timeToFadeout;

    UIPanel pnPopup;
    UISprite spDark;

    void Awake()
    {
        keyEscape = "nothing";

        pnPopup = base.GetComponent<UIPanel>();
        spDark = Any.GetChild<UISprite>(base.transform, "Dark");
    }

    public override void Start()
    {
        // Does not call base.Start; it only marks the page ready.
        ready = true;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // Packet sending stays locked from focus until OnClose releases it.
        Info.lockPacketSend = true;
    }

    public override void OnClose()
    {
        base.OnClose();

        Info.lockPacketSend = false;
    }

    void OnEnable()
    {
        if (!ready)
            return;

        // On each later enable, shows the panel fully over a 0.75 dark backdrop and stops any
        // fade-in.
        pnPopup.alpha = 1.0f;
        spDark.alpha = 0.75f;
        timeToFadein = 0;
    }

    public void StartFadeIn()
    {
        // The panel starts invisible over a fully dark sprite, and Update raises the panel alpha
        // from the recorded start time.
        pnPopup.alpha = 0.0f;
        spDark.alpha = 1.0f;

        timeToFadein = Time.realtimeSinceStartup;
    }

    public void StartFadeout()
    {
        // Only sets a flag. Update stamps the start time on the next frame, so the fade-out is
        // measured from there.
        fadeout = true;
        pnPopup.alpha = 1.0f;
    }

    public bool IsEndFadeIn()
    {
        // True once Update has driven the fade-in to full alpha, or whenever the alpha is already
        // 1.
        return pnPopup.alpha >= 1.0f;
    }

    void Update()
    {
        // Fade-in, fade-out and timeout are checked in that order each frame. Fade-out is applied
        // after fade-in, so its alpha wins if both are running.
        if (timeToFadein > 0)
        {
            float timeDelta = Time.realtimeSinceStartup - timeToFadein;
            // Rate of 4 per second: full alpha 0.25 s after StartFadeIn. The start time stays set,
            // so the alpha then stays clamped at 1.
            float value = timeDelta * 4;

            pnPopup.alpha = Mathf.Clamp(value, 0f, 1.0f);
        }

        if (fadeout)
        {
            fadeout = false;
            timeToFadeout = Time.realtimeSinceStartup;
        }

        if (timeToFadeout > 0)
        {
            float timeDelta = Time.realtimeSinceStartup - timeToFadeout;
            // Rate of 0.75 per second: from 1 to 0 in about 1.33 s. At 0 the wait is closed and
            // the timeout check is skipped this frame.
            float value = timeDelta * 0.75f;

            pnPopup.alpha = Mathf.Clamp(1.0f - value, 0f, 1.0f);
            if (pnPopup.alpha == 0)
            {
                SceneSys.JPage.obj.CloseWait();
                return;
            }
        }

        if (timeToWait == 0)
            return;

        if (Time.realtimeSinceStartup > timeToWait)
        {
            // Cleared before closing so the timeout fires only once.
            timeToWait = 0;
            SceneSys.JPage.obj.CloseWait();

            if (waitLogin)
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0397"), "retry_total_login_panel", "app_quit");
            else
            {
                // A running tutorial is broken off only when an account is loaded (UID not -1).
                if (Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID != -1)
                {
                    if (SceneSys.JTuto.obj.onTutorial)
                        SceneSys.JTuto.obj.TutoBreak();
                }

                // If an ability-up wait frame is active the error goes to it; otherwise a message
                // box shows it.
                if (Info.frmWaitAbtUp != null)
                    Info.frmWaitAbtUp.error = Strings.GetSTR("UI0338");
                else
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0338"));
            }
        }
    }
}

/// <summary>
/// On start, shows one random tip: an optional sample GUI prefab and an optional text. Each part is
/// hidden when its ID is empty or "-1".
/// </summary>
public class PopupWaitingTips : MonoBehaviour
{
    UIPanel m_uiTipPrefab;
    UILabel m_uiTipText;
    UITexture m_uiFace;

    void Awake()
    {
        m_uiTipPrefab = Any.GetChild<UIPanel>(base.transform, "TipsPrefab");
        m_uiTipText = Any.GetChild<UILabel>(base.transform, "TipsText");
        m_uiFace = Any.GetChild<UITexture>(base.transform, "TipsGuide");
    }

    public void Start()
    {
        m_uiFace.mainTexture = UITexContainer.single.GetTex("tutorialguide");

        JDict.JDictTipInfo tipInfo = JData.GetRandomTip();
        // With no tip, both parts keep the active state the prefab gave them; only the face
        // texture is set.
        if (tipInfo == null)
            return;

        if (!string.IsNullOrEmpty(tipInfo.m_strPrefabID) && tipInfo.m_strPrefabID != "-1")
        {
            m_uiTipPrefab.gameObject.SetActive(true);

            // The tip GUI is created from its prefab ID and placed at the origin of the TipsPrefab
            // panel with unit scale. If creation returns nothing, the panel stays active but
            // empty.
            GameObject tipSampleGUI = GUIMgr.single.Create(GUIContainer.single.GetTip(tipInfo.m_strPrefabID));
            if (tipSampleGUI)
            {
                tipSampleGUI.transform.parent = m_uiTipPrefab.transform;
                tipSampleGUI.transform.localPosition = Vector3.zero;
                tipSampleGUI.transform.localScale = Vector3.one;
            }
        }
        else
        {
            m_uiTipPrefab.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(tipInfo.m_strTipText) && tipInfo.m_strTipText != "-1")
        {
            m_uiTipText.gameObject.SetActive(true);
            // m_strTipText is a string key, resolved through Strings.GetSTR.
            m_uiTipText.text = Strings.GetSTR(tipInfo.m_strTipText);
        }
        else
        {
            m_uiTipText.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Result screen driven by Update. It waits one second, counts the play time up, then reveals up to
/// three reward slots half a second apart; SkipShowing jumps straight to the end.
/// </summary>
public class PopupWeeklyResult : GUIPage
{
    /// <summary>
    /// ChangeNextShow advances the stage by one: None, Time, Item, then Max. Update handles only
    /// None, Time and Item, so Max and Skip leave it idle.
    /// </summary>
    public enum Show
    {
        Skip = -1,
        None = 0,
        Time,
        Item,
        Max,
    };

    Show show;
    int nSecPlay;
    /// <summary>
    /// Realtime at which the current stage, or the next reward reveal, is timed from.
    /// </summary>
    float timeToShow;
    /// <summary>
    /// Time of the last count-up sound, used to throttle it.
    /// </summary>
    float timeToPlaySound;
    /// <summary>
    /// Index of the next of the three reward slots to fill; reveals stop once it reaches 3.
    /// </summary>
    int idxToRewardFreeSlot;
    List<JClass.JUnitInfo> m_listUnitInfo;
    List<JClass.JItemInfo> m_listItemInfo;
    List<JClass.JRewardEvlStone> m_listEvlStone;

    UILabel m_uiPlayTime;
    UIButtonMessage m_uiBtn;
    Transform m_transMarkX;
    Transform m_transMarkBack;
    Transform[] m_transReward = new Transform[3];
    BoxCollider m_bxSkip;

    void Awake()
    {
        // Registered before the MainFrame lookup, so this runs even when that child is missing.
        Info.puWeeklyResult = this;

        Transform tr = base.transform.FindChild("MainFrame");
        if (tr == null)
            return;
        m_bxSkip = tr.GetComponent<BoxCollider>();
        m_uiBtn = Any.GetChild<UIButtonMessage>(tr, "btnConfirm");

        Transform trFrameResult = tr.FindChild("FrameResult");
        Transform trFrameReward = tr.FindChild("FrameReward");
        m_transMarkX = trFrameReward.FindChild("Mark_X");
        m_transMarkBack = trFrameReward.FindChild("Mark_Back");

        m_uiPlayTime = Any.GetChild<UILabel>(trFrameResult, "TimeVal");
        // Initial text uses the same format as the count-up.
        m_uiPlayTime.text = "0' 00\"";

        for (int i = 0; i < 3; ++i)
        {
            m_transReward[i] = trFrameReward.FindChild("Slot" + i);
        }
    }

    public override void Start()
    {
        base.Start();
    }

    void OnEnable()
    {
        // Each enable restarts the sequence at None with the skip collider on and the confirm
        // button off until PlayComplete.
        show = Show.None;
        timeToShow = Time.realtimeSinceStartup;

        if (m_bxSkip)
            m_bxSkip.enabled = true;

        m_uiBtn.ButtonEnable(false);
    }

    void PlayComplete()
    {
        m_uiBtn.ButtonEnable(true);
    }

    /// <summary>
    /// The lists are stored by reference and consumed with RemoveAt as rewards are shown, so the
    /// caller's lists shrink. Play time is truncated to whole seconds.
    /// </summary>
    public void SetInfo(List<JClass.JUnitInfo> listUnitInfo, List<JClass.JItemInfo> listItemInfo, List<JClass.JRewardEvlStone> listEvlStore)
    {
        m_listUnitInfo = listUnitInfo;
        m_listItemInfo = listItemInfo;
        m_listEvlStone = listEvlStore;
        nSecPlay = (int)World.single.timeToFinish;
    }

    /// <summary>
    /// On failure, shows the X and back marks and re-reads the play time. In both cases a title
    /// frame is created with the success or failure string and a final height of 280.
    /// </summary>
    public void ChangeResultInfo(bool bSuccess)
    {
        if (!bSuccess)
        {
            if (m_transMarkX != null && !m_transMarkX.gameObject.activeSelf)
                m_transMarkX.gameObject.SetActive(true);
            if (m_transMarkBack != null && !m_transMarkBack.gameObject.activeSelf)
                m_transMarkBack.gameObject.SetActive(true);

            nSecPlay = (int)World.single.timeToFinish;
        }

        GameObject _guiPrefab = GUIContainer.single.GetGUI("frameresulttitle");
        if (_guiPrefab == null)
            return;
        GameObject _gui = GUIMgr.single.Create(_guiPrefab);
        if (_gui == null)
            return;
        FrameResultTitle uiResult = _gui.GetComponent<FrameResultTitle>();
        if (uiResult)
        {
            if (bSuccess)
                uiResult.title = Strings.GetSTR("UI0079");
            else
                uiResult.title = Strings.GetSTR("UI0396");
            uiResult.final_height = 280.0f;
        }

        // Assigning transform.parent keeps the world position, so the prefab's local position is
        // saved first and restored after reparenting.
        Vector3 localPos = _gui.transform.localPosition;
        _gui.transform.parent = base.transform;
        _gui.transform.localPosition = localPos;
    }

    void ChangeNextShow()
    {
        show = (Show)((int)show + 1);
        timeToShow = Time.realtimeSinceStartup;
    }

    void PlayCountUpSound()
    {
        // Plays at most once every 0.05 s, so quick label changes do not stack the sound.
        if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f)
            return;

        timeToPlaySound = Time.realtimeSinceStartup;

        SoundContainer.single.Play("countup");
    }

    void Update()
    {
        // Measured from the start of the current stage.
        float timeDelta = Time.realtimeSinceStartup - timeToShow;
        switch (show)
        {
            case Show.None:
                {
                    if (timeDelta > 1.0f)
                        ChangeNextShow();
                }
                break;
            case Show.Time:
                {
                    // Counts up over 1 second. Example: nSecPlay 125 at timeDelta 0.5 gives 62 s,
                    // shown as 1' 02"; from 1 s on it shows 2' 05". The stage then holds for
                    // another 0.5 s before moving on.
                    float timeRate = Mathf.Min(1.0f, timeDelta);
                    int nSec = (int)(nSecPlay * timeRate);

                    int iMin = nSec / 60;
                    int iSec = nSec % 60;
                    string strPlayTime = iMin.ToString() + "' " + (iSec).ToString("00") + "\"";

                    // Only a changed label plays the sound.
                    if (m_uiPlayTime.text != strPlayTime)
                    {
                        m_uiPlayTime.text = strPlayTime;

                        PlayCountUpSound();
                    }

                    if (timeDelta > 1.5f)
                        ChangeNextShow();
                }
                break;
            case Show.Item:
                {
                    // Adding 0.5 to timeToShow, rather than resetting it, spaces reveals 0.5 s
                    // apart. When nothing is left the stage moves to Max. PlayComplete enables the
                    // confirm button on each attempt, including the first.
                    if (timeDelta > 0.5f)
                    {
                        bool bNext = ShowNextReward();
                        if (bNext)
                        {
                            SoundContainer.single.Play("equip");
                            timeToShow += 0.5f;
                        }
                        else
                        {
                            ChangeNextShow();
                        }

                        PlayComplete();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Reveals one reward per call into the next free slot: all units first, then items, then
    /// EvlStone entries. Each shown reward is also written into the account data. Returns false
    /// when the slots are used up, the slot anchor is missing, nothing is left, a UID already
    /// exists or a prefab can't be created. In the last two cases the head entry stays in its list.
    /// </summary>
    bool ShowNextReward()
    {
        if (idxToRewardFreeSlot >= m_transReward.Length)
            return false;

        if (m_transReward[idxToRewardFreeSlot] == null)
            return false;

        // Draw depth by slot index: slot 0 gets 6, slot 1 gets 9 and slot 2 gets 2.
        int[] priority = new int[] { 6, 9, 2 };

        if (m_listUnitInfo != null && m_listUnitInfo.Count > 0)
        {
            JClass.JUnitInfo unit = m_listUnitInfo[0];

            if (Info.jAccountInfo != null && unit != null)
            {
                // A unit UID already in the account is logged, and the reveal stops without
                // showing or removing that unit.
                if (!Info.jAccountInfo.m_dictUnit.ContainsKey(unit.m_nUnitUID))
                {
                    Info.jAccountInfo.m_dictUnit.Add(unit.m_nUnitUID, unit);
                }
                else
                {
                    Debug.LogError("Exist Weekly Reward Unit UID: " + unit.m_nUnitUID);
                    return false;
                }

                short unitID = unit.m_sUnitID;
                // Adds the unit ID to the unit book with false, only when it is not already there.
                if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitID))
                    Info.jAccountInfo.m_dictUnitBook.Add(unitID, false);
            }

            GameObject _guiPrefab = GUIContainer.single.GetGUI("FrameLineupSlot");
            if (_guiPrefab == null)
                return false;
            GameObject _gui = GUIMgr.single.Create(_guiPrefab);
            if (_gui == null)
                return false;
            FramePartySlot uiReward = _gui.GetComponent<FramePartySlot>();
            if (uiReward)
            {
                uiReward.SetDepth(priority[idxToRewardFreeSlot]);
                uiReward.Init(-1, unit.m_nUnitUID);
                uiReward.slotState = FramePartySlot.EState.eColliderOff;
            }
            _gui.transform.parent = m_transReward[idxToRewardFreeSlot];
            _gui.transform.localPosition = Vector3.zero;

            EffectSys.EffGUICreator effCreator = _gui.GetComponent<EffectSys.EffGUICreator>();
            if (effCreator)
            {
                effCreator.eff_name = "reward";
                effCreator.enabled = true;
            }

            m_listUnitInfo.RemoveAt(0);
            ++idxToRewardFreeSlot;

            return true;
        }

        if (m_listItemInfo != null && m_listItemInfo.Count > 0)
        {
            JClass.JItemInfo item = m_listItemInfo[0];

            if (Info.jAccountInfo != null && item != null)
            {
                if (!Info.jAccountInfo.m_dictItem.ContainsKey(item.m_nItemUID))
                {
                    Info.jAccountInfo.m_dictItem.Add(item.m_nItemUID, item);
                }
                else
                {
                    Debug.LogError("Exist Weekly Reward Item UID: " + item.m_nItemUID);
                    return false;
                }
            }

            GameObject _guiPrefab = GUIContainer.single.GetGUI("FrameItemSlot");
            if (_guiPrefab == null)
                return false;
            GameObject _gui = GUIMgr.single.Create(_guiPrefab);
            if (_gui == null)
                return false;
            FrameItemSlot uiReward = _gui.GetComponent<FrameItemSlot>();
            if (uiReward)
            {
                uiReward.SetDepth(priority[idxToRewardFreeSlot]);
                uiReward.Init(-1, -1, item.m_nItemUID);
                uiReward.m_bColliderOff = true;
            }
            _gui.transform.parent = m_transReward[idxToRewardFreeSlot];
            _gui.transform.localPosition = Vector3.zero;

            EffectSys.EffGUICreator effCreator = _gui.GetComponent<EffectSys.EffGUICreator>();
            if (effCreator)
            {
                effCreator.eff_name = "reward";
                effCreator.enabled = true;
            }

            m_listItemInfo.RemoveAt(0);
            ++idxToRewardFreeSlot;

            return true;
        }

        if (m_listEvlStone != null && m_listEvlStone.Count > 0)
        {
            JClass.JRewardEvlStone jEvlStone = m_listEvlStone[0];

            if (jEvlStone != null)
            {
                // The stone's current value is written to Info before its slot is shown.
                Info.SetStone(jEvlStone.m_eAttr, jEvlStone.m_sCurValue);
            }

            GameObject _guiPrefab = GUIContainer.single.GetGUI("FrameEvlSlot");
            if (_guiPrefab == null)
                return false;
            GameObject _gui = GUIMgr.single.Create(_guiPrefab);
            if (_gui == null)
                return false;
            FrameEvlSlot uiEvl = _gui.GetComponent<FrameEvlSlot>();
            if (uiEvl)
            {
                uiEvl.SetDepth(priority[idxToRewardFreeSlot]);
                uiEvl.SetEvlStone(jEvlStone);
            }
            _gui.transform.parent = m_transReward[idxToRewardFreeSlot];
            _gui.transform.localPosition = Vector3.zero;

            EffectSys.EffGUICreator effCreator = _gui.GetComponent<EffectSys.EffGUICreator>();
            if (effCreator)
            {
                effCreator.eff_name = "reward";
                effCreator.enabled = true;
            }

            m_listEvlStone.RemoveAt(0);
            ++idxToRewardFreeSlot;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets show to Skip so Update stops, writes the full play time, then reveals every remaining
    /// reward at once. It plays the equip sound once and enables the confirm button.
    /// </summary>
    public void SkipShowing()
    {
        m_bxSkip.enabled = false;
        show = Show.Skip;

        if (m_uiPlayTime != null)
        {
            // Skip is -1, so right after the assignment above this test always passes.
            if (show <= Show.Time)
            {
                int iMin = nSecPlay / 60;
                int iSec = nSecPlay % 60;
                string strPlayTime = iMin.ToString() + "' " + (iSec).ToString("00") + "\"";
                m_uiPlayTime.text = strPlayTime;
            }
        }

        bool create = false;
        // Ends at the first false return, so at most the remaining free slots are filled.
        while (ShowNextReward())
        {
            create = true;
        }
        if (create && show <= Show.Item)
        {
            SoundContainer.single.Play("equip");
            timeToShow += 0.3f;
        }

        PlayComplete();
    }
}
