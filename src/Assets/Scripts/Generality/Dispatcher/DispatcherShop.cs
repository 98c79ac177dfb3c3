/*
 * Adds the shop page's event handlers on top of the common popup ones. Awake and OnDestroy call
 * the base first and then register or release three more keys, and Start plays the shop music
 * after the base has set the default page. Buying runs in two events: shop_buy_product looks up
 * the product id from key.cmds[0] and opens either the daily package info popup or a buy
 * confirmation box. shop_buy_product_final then closes that box, checks the player's currency and
 * inventory room, and sends the matching purchase request or starts the billing coroutine
 * inherited from DispatcherPopup.
 */
using UnityEngine;

namespace EventSys
{
    public class DispatcherShop : DispatcherPopup
    {
        //--------------------------------
        protected override void Awake()
        {
            base.Awake();
            // Calls this class's private _init; the base class's own _init has already run inside
            // base.Awake.
            _init();
        }
        //--------------------------------
        // 상점 페이지 전용 이벤트 추가
        void _init()
        {
            EventKey.RegisterRunable("change_category", new CallEvent(this.EventChangeCategory)); // 카테고리 변경
            // 상품 추가 구매
            EventKey.RegisterRunable("shop_buy_product", new CallEvent(this.EventShopBuyProduct));  // 추가 구매
            EventKey.RegisterRunable("shop_buy_product_final", new CallEvent(this.EventShopBuyProductFinal));  // 최종 구매
        }
        //--------------------------------
        protected override void Start()
        {
            base.Start();

            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Shop);
        }
        //--------------------------------
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventKey.UnregisterRunable("change_category");      // 상점 - 카테고리 변경
            // 상품 추가 구매
            EventKey.UnregisterRunable("shop_buy_product");  // 상품 추가 구매
            EventKey.UnregisterRunable("shop_buy_product_final");
        }
        //--------------------------------
        // 상점 - 카테고리 변경
        void EventChangeCategory(Transform transUnit, EventKey key)
        {
            PageShop page = (PageShop)SceneSys.JPage.obj.GetCurPage();
            // Returns when there is no current page or the category is unchanged, so re-clicking
            // the active tab neither refreshes the list nor resets its scroll.
            if (page == null) return;
            if (Info.shop_category == (int)key.values[0]) return;

            Info.shop_category = (int)key.values[0];
            page.Refresh();
            UIScrollView scroll = page.m_trProductItemList.GetComponent<UIScrollView>();
            // The scroll position is reset after Refresh so the new category's list starts from
            // its initial position.
            scroll.ResetPosition();
        }
        //--------------------------------
        // 상품 개별 구매
        void EventShopBuyProduct(Transform transUnit, EventKey key)
        {
            JDict.JDictShopInfo jInfo;
            // Unknown product ids are ignored without a message.
            if (!DictSys.DictUnity.single.InfoShop.m_dicShopInfo.TryGetValue(key.cmds[0], out jInfo)) return;

            // Compass products call the matching GUIMgr show method before any popup opens.
            if (jInfo.m_eProductType == JClass.EMoneyType.eAdvCompass)
            {
                GUIMgr.single.showKeyAdvOnly();
            }
            else if (jInfo.m_eProductType == JClass.EMoneyType.eDimCompass)
            {
                GUIMgr.single.showKeyDimOnly();
            }
            
            // The daily package gets its own info popup instead of the generic buy box and returns
            // early.
            if (jInfo.m_strProductID == "ChargeCubic_7")
            {
                // 일일 카드 상품
                SceneSys.JPage.obj.OpenPopup("PopupDailyCubicInfo");
                return;
            }

            // The ShopProduct on the opened buy box is initialised with the looked-up product.
            GUIPage page = SceneSys.JPage.obj.OpenPopup("PopupMsgBoxBuy");
            ShopProduct shopProduct = page.GetComponent<ShopProduct>();
            shopProduct.Init(jInfo);
        }
        //--------------------------------
        bool CheckMoney(JDict.JDictShopInfo jInfo)
        {
            // Compares the account balance of the required currency with the price and shows the
            // matching shortage message when the result would be negative. For example, 100 gold
            // against a price of 150 gives -50, so UI0195 is shown and false is returned. Require
            // types other than cubic, gold and friend points always pass.
            bool bResult = true;
            string strDesc = string.Empty;

            switch (jInfo.m_eRequireType)
            {
                case JClass.EMoneyType.eCubic: if (Info.jAccountInfo.m_nCubic - jInfo.m_nRequirePrice < 0) { bResult = false; strDesc = "UI0449"; } break; //큐빅이 모자랍니다
                case JClass.EMoneyType.eGold: if (Info.jAccountInfo.m_nGold - jInfo.m_nRequirePrice < 0) { bResult = false; strDesc = "UI0195"; } break;
                case JClass.EMoneyType.eFriendPoint: if (Info.jAccountInfo.m_sFriendPoint - jInfo.m_nRequirePrice < 0) { bResult = false; strDesc = "UI0611"; } break; //우정 포인트가 부족합니다
            }

            if (!bResult)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR(strDesc));
            }

            return bResult;
        }
        //--------------------------------
        // 상품 구매 완료
        void EventShopBuyProductFinal(Transform transUnit, EventKey key)
        {
            // The buy box is closed first, so it also closes when the lookup or the money check
            // then fails.
            SceneSys.JPage.obj.ClosePopup();

            JDict.JDictShopInfo jInfo;
            if (!DictSys.DictUnity.single.InfoShop.m_dicShopInfo.TryGetValue(key.cmds[0], out jInfo)) return;
            // shop_buying is set to the product's localised name before the money check, so it
            // changes even when the purchase is refused.
            Info.shop_buying = Strings.GetSTR(jInfo.m_strName);
            if (!CheckMoney(jInfo)) return;

            switch (jInfo.m_eShopType)
            {
                case JClass.EShopType.eUnitRandomBox:
                    {
                        if (jInfo.m_strProductID == "CubicBox_Unit10X")  //유닛 10연 상품일때
                        {
                            // The 10-pull needs at least 11 free slots. For example, with a cap of
                            // 100 and 89 units there are 11 free and the request goes out; with 90
                            // units it is refused.
                            if (JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count < 11)
                            {
                                // 보유 수량(MAX)이 가득찼습니다
                                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                            }
                            else
                                JNetSys.JNetClient.Obj.UnitRandomBuyTen_REQ(key.cmds[0]);

                        }
                        else
                        {
                            // Single pulls only need one free slot.
                            if (JData.MAX_UNIT_INVEN <= Info.jAccountInfo.m_dictUnit.Count)
                            {
                                // 보유 수량(MAX)이 가득찼습니다
                                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                            }
                            else
                                JNetSys.JNetClient.Obj.UnitRandomBuy_REQ(key.cmds[0]);
                        }
                    }
                    break;
                case JClass.EShopType.eItemRandomBox:
                    {
                        // Same room rules as for units, checked against the item inventory cap and
                        // reported with UI0025.
                        if (jInfo.m_strProductID == "CubicBox_Weapon10X") // 아이템 10연 상품일때
                        {
                            if (JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count < 11)
                            {
                                // 보유 수량(MAX)이 가득찼습니다
                                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0025")));
                            }
                            else
                                JNetSys.JNetClient.Obj.ItemRandomBuyTen_REQ(key.cmds[0]);
                        }
                        else
                        {
                            if (JData.MAX_ITEM_INVEN <= Info.jAccountInfo.m_dictItem.Count)
                            {
                                // 보유 수량(MAX)이 가득찼습니다
                                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0025")));
                            }
                            else
                                JNetSys.JNetClient.Obj.ItemRandomBuy_REQ(key.cmds[0]);
                        }
                    }
                    break;
                case JClass.EShopType.eAnyRandomBox:
                    // Only products whose id contains Speaker send a request; other products of
                    // this type do nothing.
                    if (jInfo.m_strProductID.Contains("Speaker"))
                    {
                        JNetSys.JNetClient.Obj.SpeakerItemBuy_REQ(jInfo.m_strProductID);
                    }
                    break;

                case JClass.EShopType.eMoneyBuy:
                    // Currency purchases are routed by product type; any type not listed here only
                    // logs an error.
                    if (jInfo.m_eProductType == JClass.EMoneyType.eAdvCompass ||
                        jInfo.m_eProductType == JClass.EMoneyType.eBossCompass ||
                        jInfo.m_eProductType == JClass.EMoneyType.eDimCompass)
                    {
                        JNetSys.JNetClient.Obj.CompassCharge_REQ(key.cmds[0]);
                    }
                    else if (jInfo.m_eProductType == JClass.EMoneyType.eGold)
                    {
                        JNetSys.JNetClient.Obj.GoldCharge_REQ(key.cmds[0]);
                    }
                    else if (jInfo.m_eProductType == JClass.EMoneyType.eSpeakerItem)
                    {
                        JNetSys.JNetClient.Obj.SpeakerItemBuy_REQ(key.cmds[0]);
                    }
                    else
                    {
                        Debug.LogError("Invalid Type " + jInfo.m_eProductType.ToString());
                    }
                    break;

                case JClass.EShopType.eSpeedBattle:
                    JNetSys.JNetClient.Obj.FastBattleCharge_REQ(key.cmds[0]);
                    break;

                case JClass.EShopType.eCashCharge:
                    {
                        // Cash products go through the billing coroutine as a non-daily purchase,
                        // which ends in CubicChargeStart_REQ.
                        StartCoroutine(StartBilling(jInfo, false));
                    }
                    break;


            }
        }

    }
}
