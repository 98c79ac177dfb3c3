/*
 * Handles the item-inventory UI events (equip, unequip, upgrade, evolution, overlimit, sell, sell
 * by grade, slot extension, sort and decompose). Each handler checks local state in Info and the
 * JData tables, then either shows a yes/no box or sends a request through JNetClient. A yes/no box
 * names a confirm key that leads back to another handler here, and it can carry the cmds and
 * values that handler needs. Handlers are bound to their keys in Awake and unbound in OnDestroy.
 * The only state held between events is the grade chosen for selling by grade.
 */
using ContainerSys;
using JClass;
using JDefine;
using JDict;
using JNetSys;
using SceneSys;
using UnityEngine;

namespace EventSys
{
    /// <summary>
    /// Dispatcher for item screens, built on DispatcherPopup; its handlers all take the sending
    /// Transform and the EventKey whose cmds strings and values floats carry the arguments.
    /// </summary>
    public class DispatcherItem : DispatcherPopup
    {
        /// <summary>
        /// Grade picked in the sell-by-grade popup, stored because the yes answer arrives as a
        /// separate event without it; ItemSellByGradeConfirm reads it, and it keeps the last chosen
        /// grade until the next selection.
        /// </summary>
        private byte m_bySellGrade;

        public DispatcherItem()
            : base()
        {

        }

        /// <summary>
        /// The base Awake runs first, then the handlers are registered, so they are bound from this
        /// component's Awake onward.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _init();
        }

        /// <summary>
        /// Binds each event key string to its handler; the confirm keys here are the same strings
        /// passed to MsgBoxYesorNo further down, so renaming one means changing both places.
        /// </summary>
        void _init()
        {
            // 공용
            EventKey.RegisterRunable("item_equip", EventItemEquip);
            EventKey.RegisterRunable("item_slot_clicked", EventItemSlotClicked);
            EventKey.RegisterRunable("item_equip_confirm", EventItemEquipConfirm);
            EventKey.RegisterRunable("item_equip_del_confirm", EventItemDelEquipConfirm);

            EventKey.RegisterRunable("item_upgrade", EventItemUpgrade);
            EventKey.RegisterRunable("item_evolution", EventItemEvolution);
            EventKey.RegisterRunable("item_overlimit", EventItemOverLimit);

            EventKey.RegisterRunable("item_sell", EventItemSell);
            EventKey.RegisterRunable("item_sell_confirm", EventItemSellConfirm);

            EventKey.RegisterRunable("popup_add_item_slot", EventPopupAddItemSlot);
            EventKey.RegisterRunable("confirm_add_item_slot", EventConfirmAddItemSlot);

            EventKey.RegisterRunable("item_change_sort", EventItemChangeSort);

            EventKey.RegisterRunable("item_sell_by_grade_open", EventItemSellByGradeOpen);
            EventKey.RegisterRunable("item_sell_by_grade", EventItemSellByGrade);
            EventKey.RegisterRunable("item_sell_by_grade_confirm", EventItemSellByGradeConfirm);
            EventKey.RegisterRunable("item_sell_by_grade_confirm", EventItemSellByGradeConfirm);


            EventKey.RegisterRunable("item_decompose", EventItemDecompose);
            EventKey.RegisterRunable("item_decompose_confirm", EventItemDecomposeConfirm);

            EventKey.RegisterRunable("decompose_complete", EventDecomposeComplete);
        }

        /// <summary>
        /// After the base Start, switches the background music to the lobby track.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            //Audio
            MusicContainer.single.Play( MusicContainer.MusicName.Lobby );
        }

        /// <summary>
        /// Unregisters the keys bound in _init; any key added there should also be listed here so
        /// it is released when this component is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // 공용
            EventKey.UnregisterRunable("item_slot_clicked");
            EventKey.UnregisterRunable("item_equip");
            EventKey.UnregisterRunable("item_upgrade");
            EventKey.UnregisterRunable("item_evolution");
            EventKey.UnregisterRunable("item_overlimit");
            EventKey.UnregisterRunable("item_sell");
            EventKey.UnregisterRunable("item_sell_confirm");
            EventKey.UnregisterRunable("popup_add_item_slot");
            EventKey.UnregisterRunable("confirm_add_item_slot");
            EventKey.UnregisterRunable("item_equip_confirm");
            EventKey.UnregisterRunable("item_equip_del_confirm");
            EventKey.UnregisterRunable("item_change_sort");
            EventKey.UnregisterRunable("item_sell_by_grade_open");
            EventKey.UnregisterRunable("item_sell_by_grade");
            EventKey.UnregisterRunable("item_sell_by_grade_confirm");
            EventKey.UnregisterRunable("item_decompose");
            EventKey.UnregisterRunable("item_decompose_confirm");
            EventKey.UnregisterRunable("decompose_complete");
        }

        /// <summary>
        /// cmds[0] picks the action; "popup_open" and "popup_msgbox" read cmds[1], and "equip"
        /// reads cmds[1] as a long plus values[0] and values[1]. An item must be selected for every
        /// action, including "cancel", or the select prompt is shown instead.
        /// </summary>
        void EventItemSlotClicked(Transform transUnit, EventKey key)
        {
            if (key.cmds == null || key.cmds.Length <= 0)
            {
                Debug.LogError("'item_slot_clicked' must have 2 arguments");
                return;
            }

            if (Info._selectedItem == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0177")); // 캐릭터를 선택해 주세요
                return;
            }

            switch (key.cmds[0])
            {
                case "popup_open":
                    JPage.obj.OpenPopup(key.cmds[1]);
                    break;

                case "equip":
                    // The equip action needs the clicked slot's FrameItemSlot to learn whether the
                    // slot already holds an item.
                    var itemSlot = transUnit.GetComponent<FrameItemSlot>();
                    if(itemSlot == null)
                    {
                        Debug.LogError("Cannot get FrameItemSlot Component!");
                        return;
                    }

                    // A slot UID other than -1 means it is occupied, so the player is asked to
                    // confirm and shown the replaced item's grade sell gold as the cost.
                    if(itemSlot.itemUID != -1){
                        JItemInfo itemInfo;
                        if (!Info.ItemGetInfo(itemSlot.itemUID, out itemInfo))
                        {
                            Debug.LogError("Cannot get Info.ItemInfo " + itemSlot.itemUID);
                            return;
                        }

                        JDictItemGradeInfo itemGradeInfo;
                        if (!JData.ItemGrade.TryGetValue(JData.Item.GetItemGrade(itemInfo.m_sItemID), out itemGradeInfo))
                        {
                            Debug.LogError("Cannot get DictItemGradeInfo " + itemInfo.m_sItemID);
                            return;
                        }

                        // The original two values are forwarded with the cost appended, e.g.
                        // values {2, 0} with a grade sell gold of 500 become {2, 0, 500};
                        // EventItemEquipConfirm then checks gold against 500 and sends slot byte
                        // 2.
                        float[] values = new float[3]{key.values[0], key.values[1], itemGradeInfo.m_nSellGold};
                        JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0683", itemGradeInfo.m_nSellGold.ToString()), "item_equip_confirm", key.cmds, values); // 정말 장착 하시겠습니까?
                    }else{
                        // An empty slot needs neither cost nor confirmation, so the equip request
                        // goes out at once.
                        JNetClient.Obj.ItemEquipInsert_REQ(long.Parse(key.cmds[1]), Info._selectedItemUID, (byte)key.values[0]);
                    }
                    break;
                case "cancel":
                    JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
                    break;

                case "upgrade":
                    JPage.obj.PageItemUpgradeRefresh();
                    break;

                case "evolution":
                    JPage.obj.PageItemEvolutionRefresh();
                    break;

                case "overlimit":
                    JPage.obj.PageItemOverlimitRefresh();
                    break;
                case "popup_msgbox":
                    JPage.obj.MsgBoxConfirm(key.cmds[1]);
                    break;
            }
        }

        /// <summary>
        /// Runs on the yes answer to the box built in EventItemSlotClicked and depends on its
        /// layout: cmds[1] parsed as long, values[0] as the byte and values[2] as the gold cost,
        /// truncated to int for the comparison.
        /// </summary>
        void EventItemEquipConfirm(Transform transUnit, EventKey key)
        {
            if (Info._selectedItem == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0177")); // 캐릭터를 선택해 주세요
                return;
            }

            // 골드 비교
            if (Info.GetMoney(EMoneyType.eGold) < (int)key.values[2])
            {
                // On a gold shortage the shop offer is shown and the item page goes back to its
                // normal state, so the pending equip selection is dropped.
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold); // 골드가 부족합니다. 상점으로 이동하시겠습니까?
                JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
                return;
            }

            JNetClient.Obj.ItemEquipInsert_REQ(long.Parse(key.cmds[1]), Info._selectedItemUID, (byte)key.values[0]);
        }
        
        /// <summary>
        /// Yes answer for unequipping; values[0] is the grade sell gold placed there by
        /// EventItemEquip "out". Gold is checked before the selection here, the reverse of the
        /// insert path.
        /// </summary>
        void EventItemDelEquipConfirm(Transform transUnit, EventKey key)
        {
            if (Info.GetMoney(EMoneyType.eGold) < (int)key.values[0])
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold); // 골드가 부족합니다. 상점으로 이동하시겠습니까?
                JPage.obj.PageItem_State(FrameItemSlot.EState.eNormal);
                return;
            }

            if (Info._selectedItem == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0177")); // 캐릭터를 선택해 주세요
                return;
            }

            // The popup is closed and the page switched to the equip state before the delete
            // request is sent.
            JPage.obj.ClosePopup();
            JPage.obj.GetPageComponent<PageItem>().ChangeState(FrameItemSlot.EState.eItemEquip);

            JNetClient.Obj.ItemEquipDelete_REQ(Info._selectedItemUID);
        }

        /// <summary>
        /// matItemUID of -1 means no material is chosen. The gold cost comes from the item's table
        /// grade and current upgrade level and is compared with jAccountInfo.m_nGold.
        /// </summary>
        void EventItemUpgrade(Transform transUnit, EventKey key)
        {
            if (Info.matItemUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0180")); // 재료를 선택해 주세요
                return;
            }

            JItemInfo itemInfo = new JItemInfo();
            if (!Info.ItemGetInfo(Info._selectedItemUID, out itemInfo))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153")); // 강화할 아이템을 선택해주세요
                return;
            }

            JDictItemInfo baseInfo = JData.Item.GetItemInfo(itemInfo.m_sItemID);

            if (baseInfo == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153")); // 강화할 아이템을 선택해주세요
                return;
            }
            
            // 강화할때 들어가는 골드
            int iUseGold = JData.Item.GetItemUpgradeUseGold(baseInfo.m_byGrade, itemInfo.m_byUpgLv);

            if (Info.jAccountInfo.m_nGold < iUseGold)
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold); // 골드가 부족합니다. 상점으로 이동하시겠습니까?
                return;
            }

            // Before sending, all buttons are locked, the upgrade button is disabled and the wait
            // animation starts; nothing here undoes this.
            Info.lockAllBtn = true;

            Info.puItemUpg.btnUpg.ButtonEnable(false);
            Info.puItemUpg.frmAbtUp.Play();

            JNetClient.Obj.ItemUpgrade_REQ(Info._selectedItemUID, Info.matItemUID);
        }

        /// <summary>
        /// The two evolution materials must have different UIDs and each must pass
        /// ItemCheckEvolution, otherwise the pick-two prompt is shown.
        /// </summary>
        void EventItemEvolution(Transform transUnit, EventKey key)
        {
            // 둘다 선택 되어있지 않거나 
            // 선택된 아이템이 진화불가능한 아이템이면 메세지 출력
            if (Info.ItemEvolMat1 == Info.ItemEvolMat2 ||
                !Info.ItemCheckEvolution(Info.ItemEvolMat1) ||
                !Info.ItemCheckEvolution(Info.ItemEvolMat2))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0154")); // 진화할 아이템 두개를 선택해주세요
                return;
            }

            // The stone cost depends only on the first material's grade; if its info or table
            // entry is missing the cost stays 0 and the stone check below passes.
            int nStoneCnt = 0;

            JItemInfo kSelectedItem = new JItemInfo();
            if (Info.ItemGetInfo(Info.ItemEvolMat1, out kSelectedItem))
            {
                JDictItemInfo kInfo = JData.Item.GetItemInfo(kSelectedItem.m_sItemID);
                if (kInfo != null)
                {
                    nStoneCnt = JData.Item.GetUseStoneCountByItemGrade(kInfo.m_byGrade);
                }
            }

            // Compared against the stones of the currently chosen evolution attribute, e.g. a
            // grade needing 3 stones with 2 owned shows the shortage message and stops.
            if (Info.GetStoneCnt(Info.m_eEvolStoneAttr) < nStoneCnt)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0220")); // 진화석 부족
                return;
            }
            // The attribute is wrapped in JAttrStone only to turn it into the money-type byte the
            // request expects.
            JAttrStone kStone = new JAttrStone(Info.m_eEvolStoneAttr);
            Info.lockAllBtn = true;

            Info.puItemEvol.btnEvol.ButtonEnable(false);
            Info.puItemEvol.frmAbtUp.Play();

            JNetClient.Obj.ItemEvolution_REQ(Info.ItemEvolMat1, Info.ItemEvolMat2, (byte)kStone.moneyType);
        }

        /// <summary>
        /// Overlimit checks only that a material is chosen, with no gold check, then locks the
        /// buttons and plays the animation as upgrade does.
        /// </summary>
        void EventItemOverLimit(Transform transUnit, EventKey key)
        {
            if (Info.matItemUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0180")); // 재료를 선택해 주세요
                return;
            }

            Info.lockAllBtn = true;

            Info.puItemOver.btnOver.ButtonEnable(false);
            Info.puItemOver.frmAbtUp.Play();

            JNetClient.Obj.ItemOverLimit_REQ(Info._selectedItemUID, Info.matItemUID);
        }

        /// <summary>
        /// cmds[0] is read without a length check. "in" closes the popup and puts the item page
        /// into equip state so a slot can be picked; "out" asks to confirm removal.
        /// </summary>
        void EventItemEquip(Transform transUnit, EventKey key)
        {
            switch (key.cmds[0])
            {
                case "in":
                    JPage.obj.ClosePopup();
                    JPage.obj.PageItem_State(FrameItemSlot.EState.eItemEquip);
                    break;
                case "out":
                    if (Info._selectedItem == null && Info._selectedItemUID != -1)
                    {
                        Debug.LogError("Cannot get FrameItemSlot Component!");
                        return;
                    }

                    // The removal cost is the selected item's grade sell gold, the same lookup the
                    // slot-click path uses.
                    JItemInfo itemInfo;
                    if (!Info.ItemGetInfo(Info._selectedItemUID, out itemInfo))
                    {
                        Debug.LogError("Cannot get Info.ItemInfo " + Info._selectedItemUID);
                        return;
                    }

                    JDictItemGradeInfo itemGradeInfo;
                    if (!JData.ItemGrade.TryGetValue(JData.Item.GetItemGrade(itemInfo.m_sItemID), out itemGradeInfo))
                    {
                        Debug.LogError("Cannot get DictItemGradeInfo " + itemInfo.m_sItemID);
                        return;
                    }

                    // Only the cost is forwarded, as values[0], which EventItemDelEquipConfirm
                    // reads.
                    float[] values = new float[1] { itemGradeInfo.m_nSellGold };
                    JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0683", itemGradeInfo.m_nSellGold.ToString()), "item_equip_del_confirm", key.cmds, values); // 정말 장착 하시겠습니까?

                    break;
            }
        }

        /// <summary>
        /// Equipped items are refused. A confirmation is shown when the item's grade is above 3 or
        /// the QuickSell option is off; otherwise the sale goes straight through.
        /// </summary>
        void EventItemSell(Transform transItem, EventKey key)
        {
            if (Info._selectedItem == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0177")); // 캐릭터를 선택해 주세요
                return;
            }

            long iuid = Info._selectedItemUID;
            if (Info.IsEquipItem(iuid))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0172")); // 장착중인 아이템은 판매하실 수 없습니다.
                return;
            }

            JItemInfo itemInfo = new JItemInfo();
            if (Info.ItemGetInfo(iuid, out itemInfo))
            {
                // 판매 아이템이 A등급 이상(4,5,6)일 경우 경고 구현
                JDictItemInfo kItemInfo = JData.Item.GetItemInfo(itemInfo.m_sItemID);

                if (kItemInfo != null)
                {
                    if (kItemInfo.m_byGrade > 3 || !Any.options[(int)Any.OptName.QuickSell].on)
                    {
                        // The extra warning line is added only for grades above 3. Sell gold is
                        // formatted with "#,###,##0", e.g. 12500 gives "12,500" and 0 gives "0".
                        string msg = (kItemInfo.m_byGrade > 3 ? Strings.GetSTR("UI0174") + "\n" : string.Empty) + Strings.GetSTR("UI0175") + "\n( " + Strings.GetSTR("UI0642") + " " +  JData.Item.GetItemSellGold(kItemInfo.m_sItemID).ToString( "#,###,##0" ) + " " + Strings.GetSTR("UI0076") + " )";

                        JPage.obj.MsgBoxYesorNo(msg, "item_sell_confirm"); // 아이템을 판매하시겠습니까?
                        return;
                    }
                }
            }

            // Also reached when the item info or its table entry can't be found, in which case no
            // confirmation is shown.
            ItemSellConfirm();
        }

        void EventItemSellConfirm(Transform transItem, EventKey key)
        {
            ItemSellConfirm();
        }

        /// <summary>
        /// Shared by the direct path and the yes answer; it reads Info._selectedItemUID when it
        /// runs, not when the sell event first fired.
        /// </summary>
        void ItemSellConfirm()
        {
            JPage.obj.ClosePopup();
            JPage.obj.PageItem_State(FrameItemSlot.EState.eItemSell);

            JNetClient.Obj.ItemSell_REQ(Info._selectedItemUID);
        }

        /// <summary>
        /// Opens the popup, then, if Info.puSellByGrade is set, marks it as selling items.
        /// </summary>
        void EventItemSellByGradeOpen(Transform transUnit, EventKey key)
        {
            JPage.obj.OpenPopup("PopupSellByGrade");

            if ( Info.puSellByGrade != null )
            {
                Info.puSellByGrade.sellType = PopupSellByGrade.ESellType.eItem;
            }
        }

        /// <summary>
        /// The grade comes from values[0] cast to byte. Grades 1 to 3 with QuickSell on sell
        /// without asking; otherwise a confirmation names the grade range.
        /// </summary>
        void EventItemSellByGrade(Transform transUnit, EventKey key)
        {
            m_bySellGrade = (byte)key.values[0];

            if (m_bySellGrade > 3 || !Any.options[(int)Any.OptName.QuickSell].on)
            {
                string strGrade = Strings.GetSTR("UI0792");
                string strMsg = string.Empty;

                switch (m_bySellGrade)
                {
                    // Grade N is shown as the range from grade 1 to N, e.g. 3 gives the label plus
                    // "1 ~ " and the label plus "3". Any value outside 1 to 6 uses UI0778 instead.
                    case 1: strMsg = Strings.GetSTR("UI0781", strGrade + "1"); break;
                    case 2: strMsg = Strings.GetSTR("UI0781", strGrade + "1 ~ " + strGrade + "2"); break;
                    case 3: strMsg = Strings.GetSTR("UI0781", strGrade + "1 ~ " + strGrade + "3"); break;
                    case 4: strMsg = Strings.GetSTR("UI0781", strGrade + "1 ~ " + strGrade + "4"); break;
                    case 5: strMsg = Strings.GetSTR("UI0781", strGrade + "1 ~ " + strGrade + "5"); break;
                    case 6: strMsg = Strings.GetSTR("UI0781", strGrade + "1 ~ " + strGrade + "6"); break;
                    default: strMsg = Strings.GetSTR("UI0778"); break;
                }
                JPage.obj.MsgBoxYesorNo(strMsg, "item_sell_by_grade_confirm");
                return;
            }

            ItemSellByGradeConfirm();
        }

        void EventItemSellByGradeConfirm(Transform transUnit, EventKey key)
        {
            ItemSellByGradeConfirm();
        }

        /// <summary>
        /// Uses the stored m_bySellGrade, because the yes event carries no grade.
        /// </summary>
        void ItemSellByGradeConfirm()
        {
            JPage.obj.ClosePopup();
            JPage.obj.PageItem_State(FrameItemSlot.EState.eItemSell);
            JNetClient.Obj.ItemSellByGrade_REQ(m_bySellGrade);
        }

        /// <summary>
        /// The message shows the cubic cost and maximum extend-slot count from JData.Statics; the
        /// yes answer fires confirm_add_item_slot.
        /// </summary>
        void EventPopupAddItemSlot(Transform transUnit, EventKey key)
        {
            string strMsg = Strings.GetSTR("UI0680", JData.Statics.m_nItemLimitExtendCubic.ToString(), JData.Statics.m_byItemMaxExtendSlot.ToString());
            JPage.obj.MsgBoxYesorNo(strMsg, "confirm_add_item_slot");
        }

        /// <summary>
        /// Cubic is checked when the player answers yes, not when the box opens; the request itself
        /// takes no arguments.
        /// </summary>
        void EventConfirmAddItemSlot(Transform transUnit, EventKey key)
        {
            if (Info.jAccountInfo.m_nCubic < JData.Statics.m_nItemLimitExtendCubic)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0449")); // 장비 수령에 필요한 큐빅이 부족해서 
                return;
            }

            JNetClient.Obj.ItemSlotExtend_REQ();
        }

        /// <summary>
        /// The sort button must be a direct child of the ItemInvenList object. Each click flips
        /// sortDesc and then redraws the whole list.
        /// </summary>
        void EventItemChangeSort(Transform transUnit, EventKey key)
        {
            ItemInvenList list = transUnit.parent.GetComponent<ItemInvenList>();
            if (list == null)
            {
                Debug.LogWarning("Invalid position UnitInvenList sort Button");
                return;
            }

            list.sortDesc = !list.sortDesc;

            list.RefreshAll();
        }

        /// <summary>
        /// Checks run in order: selection, not equipped, present in the account's item dictionary,
        /// has a table entry, not upgrade-only, grade at least Info.byLimitDecomposeGrade, and free
        /// space. The dictionary and table misses return without any message.
        /// </summary>
        void EventItemDecompose(Transform transUnit, EventKey key)
        {
            if (Info._selectedItem == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0177")); // 캐릭터를 선택해 주세요
                return;
            }

            long iuid = Info._selectedItemUID;
            if (Info.IsEquipItem(iuid))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0826")); // 장착중인 아이템은 분해할 수 없습니다.
                return;
            }

            JItemInfo itemInfo;
            if (!Info.jAccountInfo.m_dictItem.TryGetValue(iuid, out itemInfo))
            {
                return;
            }

            JDictItemInfo iteminfo = JData.Item.GetItemInfo(itemInfo.m_sItemID);
            if (iteminfo == null)
            {
                return;
            }

            if (iteminfo.m_bOnlyUpg)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_ONLY_ITEM_UPG"));
                return;
            }

            if (iteminfo.m_byGrade < Info.byLimitDecomposeGrade)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0827", Info.byLimitDecomposeGrade.ToString()));
                return;
            }

            // At least 3 free inventory places are required, e.g. with a limit of 200 and 198
            // items held only 2 are free and decomposing is refused.
            if (JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count < 3)//최대수량 모든 아이템 -  인벤 총수량
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_ITEM_NOT_ENOUGH"));
                return;
            }

            // Passing every check only opens the popup; the request is sent from
            // EventItemDecomposeConfirm.
            JPage.obj.OpenPopup("PopupDecompose");
        }

        /// <summary>
        /// Does nothing unless the decompose popup is set. Disables its button, plays the wait
        /// animation in Decompose mode, then sends the request for the selected item.
        /// </summary>
        void EventItemDecomposeConfirm(Transform transUnit, EventKey key)
        {
            if (Info.puDecompose == null)
            {
                return;
            }

            Info.puDecompose.m_uiBtnMsg.ButtonEnable(false);
            Info.puDecompose.frmAbtUp.Play(FrameWaitAbilityUp.Mode.Decompose);
            JNetClient.Obj.ItemDecompose_REQ(Info._selectedItemUID);
        }

        /// <summary>
        /// Closes the top popup; if the page then current is PopupItemInfo and has that component,
        /// it is closed too, so both popups leave after a decompose.
        /// </summary>
        void EventDecomposeComplete(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();

            if (JPage.obj.GetCurPageName() == "PopupItemInfo")
            {
                PopupItemInfo popup = JPage.obj.GetCurPage().GetComponent<PopupItemInfo>();

                if (popup == null)
                {
                    return;
                }

                JPage.obj.ClosePopup();
            }
        }
    }
}
