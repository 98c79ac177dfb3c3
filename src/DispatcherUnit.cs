/*
 * A popup dispatcher for the unit screens. It routes UI event keys for party lineup, leader,
 * level-up, upgrade, evolution, overlimit, selling, representative unit, reincarnation,
 * decomposition and unit slot extension to private handlers. Awake registers every key and
 * OnDestroy unregisters the same list. Handlers read the shared selection in Info (selected unit
 * and party, material UIDs) rather than event arguments; they check it and show a message box and
 * return on failure. Risky steps open a message box that fires a matching "_confirm" key, and that
 * handler performs the UI lock and sends the network request.
 */
using UnityEngine;
using System.Collections.Generic;
using SceneSys;

namespace EventSys
{
    public class DispatcherUnit : DispatcherPopup
    {
        /// <summary>
        /// Holds the grade chosen in EventUnitSellByGrade so that it is still available when the
        /// yes/no box fires "unit_sell_by_grade_confirm" and UnitSellByGradeConfirm sends it; it
        /// starts at 0.
        /// </summary>
        byte m_bySellGrade = 0;
        /// <summary>
        /// The base class is initialised before the keys are registered, so the handlers are in
        /// place before the first Start runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _init();
        }

        void _init()
        {
            // Every key registered here has a matching UnregisterRunable call in OnDestroy; a key
            // added in one place needs the other, or a handler bound to this destroyed object
            // stays registered. DispatcherVisitHome also registers "change_party_idx" with its own
            // handler.
            EventKey.RegisterRunable("unit_change_party", new CallEvent(EventUnitChangeParty));
            EventKey.RegisterRunable("unit_change_leader", new CallEvent(EventUnitChangeLeader));
            EventKey.RegisterRunable("unit_slot_clicked", new CallEvent(EventUnitSlotClicked));
            EventKey.RegisterRunable("unit_levelup", new CallEvent(EventUnitLevelup));
            EventKey.RegisterRunable("unit_upgrade", new CallEvent(EventUnitUpgrade));
            EventKey.RegisterRunable("unit_evolution", new CallEvent(EventUnitEvolution));
            EventKey.RegisterRunable("unit_overlimit", new CallEvent(EventUnitOverLimit));
            EventKey.RegisterRunable("unit_sell", new CallEvent(EventUnitSell));
            EventKey.RegisterRunable("unit_sell_confirm", new CallEvent(EventUnitSellConfirm));
            
            EventKey.RegisterRunable("change_party_idx", new CallEvent(EventChangePartyIdx));
            EventKey.RegisterRunable("msgbox_first_maxlv", new CallEvent(EventMsgBoxFirstMaxLv));
            EventKey.RegisterRunable("unit_page_close", new CallEvent(this.EventUnitPageClose));
            EventKey.RegisterRunable("popup_add_unit_slot", new CallEvent(this.EventPopupAddUnitSlot));
            EventKey.RegisterRunable("confirm_add_unit_slot", new CallEvent(this.EventConfirmAddUnitSlot));

            EventKey.RegisterRunable("unit_levelup_confirm", new CallEvent(this.EventUnitLevelupConfirm));
            EventKey.RegisterRunable("unit_upgrade_confirm", new CallEvent(this.EventUnitUpgradeConfirm));
            EventKey.RegisterRunable("unit_evolution_confirm", new CallEvent(this.EventUnitEvolutionConfirm));
            EventKey.RegisterRunable("unit_overlimit_confirm", new CallEvent(this.EventUnitOverLimitConfirm));

            EventKey.RegisterRunable("unit_change_sort", new CallEvent(this.EventUnitChangeSort));

            EventKey.RegisterRunable("change_represent_state", new CallEvent(this.EventChangeRepresentState));
            EventKey.RegisterRunable("change_represent_unit_confirm", new CallEvent(this.EventChangeRepresentUnitConfirm));

            EventKey.RegisterRunable("unit_sell_by_grade_open", new CallEvent(this.EventUnitSellByGradeOpen));
            EventKey.RegisterRunable("unit_sell_by_grade", new CallEvent(this.EventUnitSellByGrade));
            EventKey.RegisterRunable("unit_sell_by_grade_confirm", new CallEvent(this.EventUnitSellByGradeConfirm));

            EventKey.RegisterRunable("unit_reincarnation", new CallEvent(this.EventUnitReincarnation));
            EventKey.RegisterRunable("unit_reincarnation_confirm", new CallEvent(this.EventUnitReincarnationConfirm));

            EventKey.RegisterRunable("unit_decompose", new CallEvent(this.EventUnitDecompose));
            EventKey.RegisterRunable("unit_decompose_confirm", new CallEvent(this.EventUnitDecomposeConfirm));
        }

        /// <summary>
        /// After base start-up, switches the background music to the lobby track while this
        /// dispatcher's scene is active.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
        }

        /// <summary>
        /// Removes exactly the keys registered in _init, after the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventKey.UnregisterRunable("unit_change_party");
            EventKey.UnregisterRunable("unit_change_leader");
            EventKey.UnregisterRunable("unit_slot_clicked");
            EventKey.UnregisterRunable("unit_levelup");
            EventKey.UnregisterRunable("unit_upgrade");
            EventKey.UnregisterRunable("unit_evolution");
            EventKey.UnregisterRunable("unit_overlimit");
            EventKey.UnregisterRunable("unit_sell");
            EventKey.UnregisterRunable("unit_sell_confirm");

            EventKey.UnregisterRunable("change_party_idx");
            EventKey.UnregisterRunable("msgbox_first_maxlv");
            EventKey.UnregisterRunable("unit_page_close");
            EventKey.UnregisterRunable("popup_add_unit_slot");
            EventKey.UnregisterRunable("confirm_add_unit_slot");

            EventKey.UnregisterRunable("unit_levelup_confirm");
            EventKey.UnregisterRunable("unit_upgrade_confirm");
            EventKey.UnregisterRunable("unit_evolution_confirm");
            EventKey.UnregisterRunable("unit_overlimit_confirm");

            EventKey.UnregisterRunable("unit_change_sort");

            EventKey.UnregisterRunable("change_represent_state");
            EventKey.UnregisterRunable("change_represent_unit_confirm");
            EventKey.UnregisterRunable("unit_sell_by_grade_open");
            EventKey.UnregisterRunable("unit_sell_by_grade");
            EventKey.UnregisterRunable("unit_sell_by_grade_confirm");
            
            EventKey.UnregisterRunable("unit_reincarnation");
            EventKey.UnregisterRunable("unit_reincarnation_confirm");

            EventKey.UnregisterRunable("unit_decompose");
            EventKey.UnregisterRunable("unit_decompose_confirm");
        }

        /// <summary>
        /// cmds[0] selects the action. "in" only closes the popup and puts the party page into
        /// change-party mode. "out" removes the selected unit from the currently selected party.
        /// "outall" removes it from every party. Any other value does nothing.
        /// </summary>
        void EventUnitChangeParty(Transform transUnit, EventKey key)
        {//Change Party Slot
            switch (key.cmds[0])
            {
                case "in":
                    JPage.obj.ClosePopup();
                    JPage.obj.PageParty_State(FramePartySlot.EState.eChangeParty);
                    break;
                case "out":
                    // A party's leader cannot be removed here; the warning box is shown and the
                    // popup stays open, so no state change and no request happen.
                    if(Info.IsLeader(Info._selectedUnitUID, Info.m_byteSelectedParty))//If is Leader, MsgBox Popup.
                    {
                        JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0121") + Strings.GetSTR("UI0122"));
                        return;
                    }
                    JPage.obj.ClosePopup();
                    JPage.obj.PageParty_State(FramePartySlot.EState.eChangeParty);
                    JNetSys.JNetClient.Obj.UnitDequeDelete_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty);
                    break;
                case "outall":
                    // Stricter than "out": a unit that leads any party, not only the selected one,
                    // is refused because it would be removed everywhere.
                    if (Info.IsLeaderAnyParty(Info._selectedUnitUID))//If is Leader, MsgBox Popup.
                    {
                        JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0121") + Strings.GetSTR("UI0122"));
                        return;
                    }
                    JPage.obj.ClosePopup();
                    JPage.obj.PageParty_State(FramePartySlot.EState.eChangeParty);
                    JNetSys.JNetClient.Obj.UnitAllDequeDelete_REQ(Info._selectedUnitUID);
                    break;
            }
        }

        /// <summary>
        /// Only switches the page into leader-change mode; the actual leader update is sent later
        /// when a slot fires "unit_slot_clicked" with cmds[0] "leader".
        /// </summary>
        void EventUnitChangeLeader(Transform transUnit, EventKey key)
        {//Change Leader -> Open Party Slot
            JPage.obj.PageParty_State(FramePartySlot.EState.eChangeLeader);//Leader change Start
        }

        /// <summary>
        /// The guard only rejects a null or empty cmds array; cases that read cmds[1]
        /// ("popup_open", "represent", "popup_msgbox") or values[0] ("swap") assume those entries
        /// exist.
        /// </summary>
        void EventUnitSlotClicked(Transform transUnit, EventKey key)
        {//Change Party Slot
            if (key.cmds == null || key.cmds.Length <= 0)
            {
                Debug.LogError("'unit_slot_clicked' must have 2 arguments");
                return;
            }

            switch (key.cmds[0])
            {
                case "popup_open":
                    if (Info._selectedUnit == null)
                    {
                        // With no selected unit, the two unit-info popups are not opened; the name
                        // is compared case-insensitively via ToLower. Any other popup name still
                        // opens.
                        if (key.cmds[1].ToLower() == "popupunitinfo" || key.cmds[1].ToLower() == "popupunitinfoupgonly")
                            return;
                    }
                    JPage.obj.OpenPopup(key.cmds[1]);
                    break;
                case "swap":
                    // Unit Team Line Up Change Part Swap
                    JNetSys.JNetClient.Obj.UnitDequeInsert_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty, (byte)key.values[0]);
                    break;
                case "leader":
                    if (Info._selectedUnit != null)
                    {
                        JNetSys.JNetClient.Obj.UnitDequeLeaderUpdate_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty);
                    }
                    else
                    {
                        Debug.LogError("SelectedPartySlot is null!");
                    }
                    break;
                case "cancel":
                    JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
                    break;
                // The "levelup", "upgrade", "evolution" and "overlimit" cases only refresh the
                // matching page; the actual requests come from the separate unit_* keys below.
                case "levelup":
                    JPage.obj.PageUnitLevelupRefresh();
                    break;
                case "upgrade":
                    JPage.obj.PageUnitUpgradeRefresh();//Call From UI. ClickEvent
                    break;
                case "evolution":
                    JPage.obj.PageUnitEvolutionRefresh();
                    break;
                case "overlimit":
                    JPage.obj.PageUnitOverlimitRefresh();
                    break;
                case "represent":
                    // The popup is opened before its reference is read; the null check skips
                    // SetInfo if Info.puChangeRepresent is not set. cmds[1] must be a numeric UID,
                    // since long.Parse throws a FormatException otherwise.
                    JPage.obj.OpenPopup("PopupChangeRepresent");
                    if(Info.puChangeRepresent != null)
                    {
                        Info.puChangeRepresent.SetInfo(long.Parse(key.cmds[1]));
                    }
                    break;
                case "popup_msgbox":
                    JPage.obj.MsgBoxConfirm(key.cmds[1]);
                    break;
            }
        }

        /// <summary>
        /// At least one material and a selected unit are required. The gold cost comes from the
        /// selected unit's current level and the number of materials, so adding a material can
        /// raise the price.
        /// </summary>
        void EventUnitLevelup(Transform transUnit, EventKey key)
        {
            if (Info.m_listMatUnitUID.Count <= 0 || Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0155"));
                return;
            }

            //골드 부족하면 Gold 구매 팝업
            int gold = JData.Settings.GetUnitGainExpUseGold(JData.UnitGetLevel(Info._selectedUnitUID), Info.m_listMatUnitUID.Count);
            if (Info.jAccountInfo.m_nGold < gold)
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold); // 2 = 골드 구매
                return;
            }

            bool bEquipped = false;
            bool bRepresent = false;
            // The loop stops at the representative unit because that blocks the action outright.
            // An equipped material only sets a flag, so the scan continues past it in case a later
            // material is the representative.
            foreach (long nMatUnitUID in Info.m_listMatUnitUID)
            {
                if(nMatUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
                {
                    bRepresent = true;
                    break;
                }

                if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(nMatUnitUID))
                {
                    bEquipped = true;
                }
            }

            // The representative check comes before the equipped check, so a representative
            // material gets the refusal message, not the continue-anyway prompt.
            if (bRepresent)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));
                return;
            }

            if (bEquipped)
            {
                // The current cmds and values are passed through to the confirm box so
                // "unit_levelup_confirm" receives them; that handler works from Info state and
                // does not recheck anything.
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0f, "unit_levelup_confirm", key.cmds, key.values);
                return;
            }

            // Sets the global button lock and disables the level-up button before the request, so
            // the action cannot be sent twice while the animation plays; neither is cleared in
            // this file.
            Info.lockAllBtn = true;
            Info.puUnitLvUp.btnLevelUp.ButtonEnable(false);
            Info.puUnitLvUp.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitGainExp_REQ(Info._selectedUnitUID, Info.m_listMatUnitUID);
        }

        /// <summary>
        /// Repeats the tail of EventUnitLevelup after closing the confirm box. A change to the
        /// lock, animation or request there must be made here too.
        /// </summary>
        void EventUnitLevelupConfirm(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();
            Info.lockAllBtn = true;
            Info.puUnitLvUp.btnLevelUp.ButtonEnable(false);
            Info.puUnitLvUp.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitGainExp_REQ(Info._selectedUnitUID, Info.m_listMatUnitUID);
        }

        /// <summary>
        /// An m_nMatUnitUID of -1 means no material is chosen. The same message UI0153 is used for
        /// that case and for a selected unit whose info or dictionary entry cannot be found.
        /// </summary>
        void EventUnitUpgrade(Transform transUnit, EventKey key)
        {
            if(Info.m_nMatUnitUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));
                return;
            }

            if (Info.m_nMatUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));
                return;
            }

            JClass.JUnitInfo _baseUnitInfo = new JClass.JUnitInfo();
            if(!Info.UnitGetInfo(Info._selectedUnitUID, out _baseUnitInfo))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));//업글 불가능하다고 팝업
                return;
            }

            JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo(_baseUnitInfo.m_sUnitID);
            if (dictInfo == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));//업글 불가능하다고 팝업
                return;
            }

            //골드 부족하면 Gold 구매 팝업
            int gold = JData.Unit.GetUnitUpgradeUseGold(dictInfo.m_byGrade, _baseUnitInfo.m_byUpgLv);
            if (Info.jAccountInfo.m_nGold < gold)
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold); // 2 = 골드 구매
                return;
            }

            if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.m_nMatUnitUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0f, "unit_upgrade_confirm", key.cmds, key.values);
                return;
            }

            // Only the single material's equipped state is checked above; if it passes, the button
            // is locked, the animation starts and the upgrade request is sent immediately.
            Info.lockAllBtn = true;
            Info.puUnitUpg.btnUpg.ButtonEnable(false);
            Info.puUnitUpg.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitUpgrade_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
        }

        /// <summary>
        /// Same steps as the direct path of EventUnitUpgrade, run after the player accepts the
        /// equipped-material warning.
        /// </summary>
        void EventUnitUpgradeConfirm(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();
            Info.lockAllBtn = true;
            Info.puUnitUpg.btnUpg.ButtonEnable(false);
            Info.puUnitUpg.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitUpgrade_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
        }

        /// <summary>
        /// Both evolution materials must be different units, each must pass CheckEvolution, and
        /// they must share an attribute; any failure shows one common refusal message.
        /// </summary>
        void EventUnitEvolution(Transform transUnit, EventKey key)
        {
            if(Info.UnitEvolMat1 == Info.UnitEvolMat2 ||
                !Info.CheckEvolution(Info.UnitEvolMat1) ||
                !Info.CheckEvolution(Info.UnitEvolMat2) ||
                !Info.IsSameAttribute(Info.UnitEvolMat1, Info.UnitEvolMat2))
		    {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0154"));//합성 불가능하다고 팝업
                return;
            }

            if (Info.UnitEvolMat1 == Info.jAccountInfo.m_nRepresentUnitUID ||
                Info.UnitEvolMat2 == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));
                return;
            }

            // Lookup failures for the first material only log an error and return without a
            // message box.
            JClass.JUnitInfo _baseUnitInfo = new JClass.JUnitInfo();
            if (!Info.UnitGetInfo(Info.UnitEvolMat1, out _baseUnitInfo))
            {
                Debug.LogError("Cannot Found Unit! " + Info.UnitEvolMat1);
                return;
            }

            JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo(_baseUnitInfo.m_sUnitID);
            if (dictInfo == null)
            {
                Debug.LogError("Cannot Found Unit! " + _baseUnitInfo.m_sUnitID);
                return;
            }

            // Both materials share an attribute, so the first material's attribute and grade set
            // the stone requirement. For example, if the grade needs 5 stones and the player holds
            // 4 of that attribute, the action is refused.
            if(Info.GetStoneCnt(dictInfo.m_eAttribute) < JData.Unit.GetUseStoneCountByUnitGrade(dictInfo.m_byGrade))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0220"));//지금 합성에 필요한 스톤이 부족합니다.
                return;
            }

            // If either material is equipped, the player is asked to continue, and
            // "unit_evolution_confirm" then sends the same request.
            if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.UnitEvolMat1) || Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.UnitEvolMat2))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0f, "unit_evolution_confirm", key.cmds, key.values); // 장착중인 유닛이므로 정말로 사용하시겠습니까?
                return;
            }

            Info.lockAllBtn = true;
            Info.puUnitEvol.btnEvol.ButtonEnable(false);
            Info.puUnitEvol.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitEvolution_REQ(Info.UnitEvolMat1, Info.UnitEvolMat2);
        }

        void EventUnitEvolutionConfirm(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();
            Info.lockAllBtn = true;
            Info.puUnitEvol.btnEvol.ButtonEnable(false);
            Info.puUnitEvol.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitEvolution_REQ(Info.UnitEvolMat1, Info.UnitEvolMat2);
        }

        /// <summary>
        /// Checks the material the same way as the upgrade path but has no gold check. Unlike
        /// level-up, upgrade and evolution, it does not set Info.lockAllBtn; only the overlimit
        /// button is disabled.
        /// </summary>
        void EventUnitOverLimit(Transform transUnit, EventKey key)
        {
            if(Info.m_nMatUnitUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0154"));
                return;
            }

            if (Info.m_nMatUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));
                return;
            }

            if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.m_nMatUnitUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0f, "unit_overlimit_confirm", key.cmds, key.values); // 장착중인 유닛이므로 정말로 사용하시겠습니까?
                return;
            }
            Info.puUnitOver.btnOver.ButtonEnable(false);
            Info.puUnitOver.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitOverLimit_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
        }

        /// <summary>
        /// Same steps as the direct path of EventUnitOverLimit, run after the equipped-material
        /// warning is accepted.
        /// </summary>
        void EventUnitOverLimitConfirm(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();
            Info.puUnitOver.btnOver.ButtonEnable(false);
            Info.puUnitOver.frmAbtUp.Play();
            JNetSys.JNetClient.Obj.UnitOverLimit_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
        }

        /// <summary>
        /// Units in any lineup and the representative unit cannot be sold. If the unit's info or
        /// dictionary entry cannot be found, the prompt is skipped and the sale is sent directly.
        /// </summary>
        void EventUnitSell(Transform transUnit, EventKey key)
        {
            if (Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0176"));// 선택한 유닛이 없습니다. 다시 시도 바랍니다.
                return;
            }

            long nSelectedUnitUID = Info._selectedUnitUID;
            if (Info.IsLineupUnit(nSelectedUnitUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0171"));//파티에 배치된 유닛은 삭제할 수 없습니다.
                return;
            }

            if (nSelectedUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0752"));
                return;
            }

            JClass.JUnitInfo _baseUnitInfo = new JClass.JUnitInfo();
            if (Info.UnitGetInfo(nSelectedUnitUID, out _baseUnitInfo))
            {
                JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo(_baseUnitInfo.m_sUnitID);
                if (dictInfo != null)
                {
                    // A prompt is shown for grade above 3 or when the QuickSell option is off.
                    // With QuickSell on, grades up to 3 sell without asking.
                    if (dictInfo.m_byGrade > 3 || !Any.options[(int)Any.OptName.QuickSell].on)
                    {
                        // Grade above 3 adds an extra warning line. The sell gold is formatted
                        // with "#,###,##0", so 1234567 becomes "1,234,567" and 0 stays "0".
                        string strMsg = (dictInfo.m_byGrade > 3 ? string.Concat(Strings.GetSTR("UI0173"), "\n") : string.Empty)
                                        + Strings.GetSTR("UI0175")
                                        + "\n( " + Strings.GetSTR("UI0642") + " " + JData.Unit.GetUnitSellGold(dictInfo.m_sUnitID).ToString("#,###,##0") + " " + Strings.GetSTR("UI0076") + " )";

                        JPage.obj.MsgBoxYesorNo(strMsg, "unit_sell_confirm");
                        return;
                    }
                }
            }
            UnitSellConfirm();
        }

        void EventUnitSellConfirm(Transform transUnit, EventKey key)
        {
            UnitSellConfirm();
        }

        /// <summary>
        /// Shared by the direct and confirmed sale paths. ClosePopup runs on both, even when no box
        /// was opened, before the page enters sell state and the request goes out for the currently
        /// selected unit.
        /// </summary>
        void UnitSellConfirm()
        {
            JPage.obj.ClosePopup();
            JPage.obj.PageParty_State(FramePartySlot.EState.eUnitSell);
            JNetSys.JNetClient.Obj.UnitSell_REQ(Info._selectedUnitUID);
        }

        /// <summary>
        /// Marks the shared sell-by-grade popup as selling units; skipped if the popup reference is
        /// not set after opening.
        /// </summary>
        void EventUnitSellByGradeOpen(Transform transUnit, EventKey key)
        {
            JPage.obj.OpenPopup("PopupSellByGrade");
            if(Info.puSellByGrade != null)
            {
                Info.puSellByGrade.sellType = PopupSellByGrade.ESellType.eUnit;
            }
        }

        /// <summary>
        /// The grade is taken from values[0] and stored before branching, so the confirm path later
        /// sends the same grade. The prompt rule matches single-unit selling: grade above 3 or
        /// QuickSell off.
        /// </summary>
        void EventUnitSellByGrade(Transform transUnit, EventKey key)
        {
            // 유닛 판매
            m_bySellGrade = (byte)key.values[0];
            if (m_bySellGrade > 3 || !Any.options[(int)Any.OptName.QuickSell].on)
            {
                string strTarget = Strings.GetSTR("UI0792");
                string Texts = string.Empty;
                // Grade 1 names only target 1; grades 2 to 6 name a range, for example 3 gives
                // strTarget + "1 ~ " + strTarget + "3". Any other value, including 0 or 7, uses
                // the generic text UI0778.
                switch(m_bySellGrade)
                {
                    case 1:
                        Texts = Strings.GetSTR("UI0782", string.Concat(strTarget, "1"));
                        break;
                    case 2:
                        Texts = Strings.GetSTR("UI0782", string.Concat(strTarget, "1 ~ ", strTarget, "2"));
                        break;
                    case 3:
                        Texts = Strings.GetSTR("UI0782", string.Concat(strTarget, "1 ~ ", strTarget, "3"));
                        break;
                    case 4:
                        Texts = Strings.GetSTR("UI0782", string.Concat(strTarget, "1 ~ ", strTarget, "4"));
                        break;
                    case 5:
                        Texts = Strings.GetSTR("UI0782", string.Concat(strTarget, "1 ~ ", strTarget, "5"));
                        break;
                    case 6:
                        Texts = Strings.GetSTR("UI0782", string.Concat(strTarget, "1 ~ ", strTarget, "6"));
                        break;
                    default:
                        Texts = Strings.GetSTR("UI0778");
                        break;
                }

                JPage.obj.MsgBoxYesorNo(Texts, "unit_sell_by_grade_confirm");
                return;
            }
            else
            {
                UnitSellByGradeConfirm();
            }
        }

        void EventUnitSellByGradeConfirm(Transform transUnit, EventKey key)
        {
            UnitSellByGradeConfirm();
        }

        /// <summary>
        /// Closes the box, puts the page into sell state and sends the stored m_bySellGrade.
        /// </summary>
        void UnitSellByGradeConfirm()
        {
            JPage.obj.ClosePopup();
            JPage.obj.PageParty_State(FramePartySlot.EState.eUnitSell);
            JNetSys.JNetClient.Obj.UnitSellByGrade_REQ(m_bySellGrade);
        }

        /// <summary>
        /// Moves the selected party index with wrap-around. With byMaxLineupCount 3, "right" goes 2
        /// to 3, which is reset to 0. Any cmds[0] other than "right" or "left" changes nothing but
        /// still refreshes the page.
        /// </summary>
        void EventChangePartyIdx(Transform transUnit, EventKey key)
        {
            if(key.cmds[0] == "right")
            {
                Info.m_byteSelectedParty++;
                if(Info.m_byteSelectedParty >= Info.byMaxLineupCount)
                {
                    Info.m_byteSelectedParty = 0;
                }
                JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
            }
            else if(key.cmds[0] == "left")
            {
                // The index is a byte, so decrementing 0 wraps to 255. That value is detected and
                // replaced with the last party, for example 0 becomes 255 and then 2 when
                // byMaxLineupCount is 3.
                Info.m_byteSelectedParty--;
                if (Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255)
                {
                    Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);
                }
                JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
            }

            JPage.obj.PageParty_Refresh();//번호가 바뀌니 (힘, 민, 지력이) 바껴버림. Refresh 해줌.
            // Reports the party index change to the tutorial checker after the page is refreshed.
            JTuto.obj.Check(JDict.ETutoCheck.ePartyIdxChange, string.Empty);
        }

        /// <summary>
        /// cmds[0] is a unit UID and cmds[1] is the new cubic total, and both must parse as
        /// numbers. The gain is computed against the balance held before SetMoney, so holding 100
        /// with cmds[1] "150" shows 50.
        /// </summary>
        void EventMsgBoxFirstMaxLv(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();
            long nUnitUID = long.Parse(key.cmds[0]);
            int cubic = int.Parse(key.cmds[1]);
            int plusCubic = cubic - Info.jAccountInfo.m_nCubic;
            Info.SetMoney(JClass.EMoneyType.eCubic, cubic);

            // The cubic balance is set even when the unit or its dictionary entry is not found;
            // only the reward popup is skipped.
            JClass.JUnitInfo tUnitInfo;
            if (Info.jAccountInfo.m_dictUnit.TryGetValue(nUnitUID, out tUnitInfo))
            {
                JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo(tUnitInfo.m_sUnitID);
                if (dictInfo != null)
                {
                    // The popup returned for "PopupMaxLevel" is cast directly to PopupMaxLevel
                    // before its text is set.
                    PopupMaxLevel popup = (PopupMaxLevel)JPage.obj.OpenPopup("PopupMaxLevel");
                    popup.SetTexCubic(dictInfo.m_strName, dictInfo.m_strIcon, plusCubic);
                }
            }
        }

        /// <summary>
        /// Closing the unit page is refused when the selected party has no entry in m_dictDequeUnit
        /// or the entry is empty.
        /// </summary>
        void EventUnitPageClose(Transform transUnit, EventKey key)
        {
            Dictionary<long, JClass.JUnitDequeInfo> dictDeque;
            if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDeque) || dictDeque.Count <= 0)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0607"));//파티에 아무도 배치되지 않아 전투를 대비할 수 없습니다.
            }
            else
            {
                // A fresh EventKey with key "page_close" is run with the same transform, so
                // whatever handler is registered for that key does the actual close.
                EventKey eventKey = new EventKey();
                eventKey.key = "page_close";
                eventKey.Run(transUnit);
            }
        }

        void EventPopupAddUnitSlot(Transform transUnit, EventKey key)
        {
            // The message is filled with the cubic cost and the maximum extendable slot count;
            // answering yes fires "confirm_add_unit_slot".
            string unitSlotAddMsg = Strings.GetSTR("UI0680", JData.Statics.m_nUnitLimitExtendCubic.ToString(), JData.Statics.m_byUnitMaxExtendSlot.ToString());
            JPage.obj.MsgBoxYesorNo(unitSlotAddMsg, "confirm_add_unit_slot");
        }

        void EventConfirmAddUnitSlot(UnityEngine.Transform transUnit, EventKey key)
        {
            // The cubic balance is checked against the extension cost before the request is sent,
            // so a short balance never reaches the server.
            if (Info.jAccountInfo.m_nCubic < JData.Statics.m_nUnitLimitExtendCubic)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0449"));
                return;
            }

            JNetSys.JNetClient.Obj.UnitSlotExtend_REQ();
        }

        void EventUnitChangeSort(UnityEngine.Transform transUnit, EventKey key)
        {
            // The sort button must be a direct child of the object holding UnitInvenList;
            // otherwise a warning is logged and nothing changes.
            UnitInvenList list = transUnit.parent.GetComponent<UnitInvenList>();
            if(list == null)
            {
                Debug.LogWarning("Invalid position UnitInvenList sort Button");
                return;
            }
            // Each press flips the sort direction and rebuilds the inventory view.
            list.sortDesc = !list.sortDesc;
            list.RefreshUnitInven();
        }

        /// <summary>
        /// Works as a toggle: from eNormal the page enters representative-change mode, and from any
        /// other state it returns to eNormal.
        /// </summary>
        void EventChangeRepresentState(UnityEngine.Transform transUnit, EventKey key)
        {
            if(Info.pgUnitList.GetState() != FramePartySlot.EState.eChangeRepresentUnit &&
                Info.pgUnitList.GetState() == FramePartySlot.EState.eNormal)
            {
                JPage.obj.PageParty_State(FramePartySlot.EState.eChangeRepresentUnit);
            }
            else
            {
                JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
            }
        }

        void EventChangeRepresentUnitConfirm(UnityEngine.Transform transUnit, EventKey key)
        {
            // cmds[0] is parsed as the new representative unit UID and sent with no local checks.
            JNetSys.JNetClient.Obj.RepresentUnitUpdate_REQ(long.Parse(key.cmds[0]));
        }

        /// <summary>
        /// Reincarnation is refused for no selection, lineup units and the representative unit,
        /// each with its own message. Failed info or dictionary lookups return silently.
        /// </summary>
        void EventUnitReincarnation(UnityEngine.Transform transUnit, EventKey key)
        {
            if (Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0176"));// 선택한 유닛이 없습니다. 다시 시도 바랍니다.
                return;
            }

            long nSelectedUnitUID = Info._selectedUnitUID;
            if (Info.IsLineupUnit(nSelectedUnitUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0810"));
                return;
            }

            if (nSelectedUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0811"));
                return;
            }

            JClass.JUnitInfo _baseUnitInfo;
            if (!Info.jAccountInfo.m_dictUnit.TryGetValue(nSelectedUnitUID, out _baseUnitInfo))
                return;

            JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo(_baseUnitInfo.m_sUnitID);
            if (dictInfo == null)
                return;

            bool bIsLimitReincarnation = false;

            byte limitUnitGrade = Info.byLimitReincarnationUnitGrade;
            byte limitUpgLv = Info.byLimitReincarnationUnitUpgLv;

            // Both limits must be met. For example, with limits of grade 5 and upgrade level 3, a
            // grade 5 unit at upgrade level 2 is refused, and the message shows both limits.
            if (dictInfo.m_byGrade < limitUnitGrade)
                bIsLimitReincarnation = true;

            if (_baseUnitInfo.m_byUpgLv < limitUpgLv)
                bIsLimitReincarnation = true;

            if (bIsLimitReincarnation)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0812", limitUnitGrade.ToString(), limitUpgLv.ToString()));
                return;
            }

            // The class name is looked up through Stat.codeClassName indexed by the unit's class
            // enum, then shown with the unit name in the yes/no prompt.
            string className = Strings.GetSTR(Stat.codeClassName[(int)dictInfo.m_eClass]);
            JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0813", className, dictInfo.m_strName), "unit_reincarnation_confirm");
        }

        void EventUnitReincarnationConfirm(UnityEngine.Transform transUnit, EventKey key)
        {
            
            // Sends the request for the currently selected unit; nothing is rechecked after the
            // prompt.
            JNetSys.JNetClient.Obj.UnitReincarnation_REQ(Info._selectedUnitUID);
        }

        /// <summary>
        /// Uses the same selection, lineup and representative checks as reincarnation, plus a
        /// minimum grade and free inventory room. Passing them only opens PopupDecompose; the
        /// request is sent later by "unit_decompose_confirm".
        /// </summary>
        void EventUnitDecompose(UnityEngine.Transform transUnit, EventKey key)
        {
            if (Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0176"));// 선택한 유닛이 없습니다. 다시 시도 바랍니다.
                return;
            }

            long nSelectedUnitUID = Info._selectedUnitUID;
            if (Info.IsLineupUnit(nSelectedUnitUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0823"));
                return;
            }

            if (nSelectedUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0824"));
                return;
            }

            JClass.JUnitInfo _baseUnitInfo;
            if (!Info.jAccountInfo.m_dictUnit.TryGetValue(nSelectedUnitUID, out _baseUnitInfo))
                return;

            JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo(_baseUnitInfo.m_sUnitID);
            if (dictInfo == null)
                return;

            byte limitDecomposeGrade = Info.byLimitDecomposeGrade;
            if (dictInfo.m_byGrade < limitDecomposeGrade)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0825", limitDecomposeGrade.ToString()));
                return;
            }

            // At least 3 free unit slots are required. With MAX_UNIT_INVEN 100, holding 98 units
            // leaves 2 and is refused, while 97 leaves 3 and passes.
            if (JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count < 3)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_UNIT_NOT_ENOUGH"));
                return;
            }


            JPage.obj.OpenPopup("PopupDecompose");
        }

        /// <summary>
        /// Does nothing unless the decompose popup reference is set. Otherwise it disables the
        /// popup's button, plays the decompose animation mode and sends the request for the
        /// selected unit.
        /// </summary>
        void EventUnitDecomposeConfirm(Transform transUnit, EventKey key)
        {
            if (Info.puDecompose == null)
                return;

            Info.puDecompose.m_uiBtnMsg.ButtonEnable(false);
            Info.puDecompose.frmAbtUp.Play(FrameWaitAbilityUp.Mode.Decompose);
            JNetSys.JNetClient.Obj.UnitDecompose_REQ(Info._selectedUnitUID);
        }
    }
}
