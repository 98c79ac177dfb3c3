/*
 * Scene-level MonoBehaviour that binds string event keys to handlers shared by popup-style pages.
 * Awake initialises the app through DispatcherCommon, registers ten handlers with EventKey and
 * resets pages through SceneMgr if one exists. Start hands the inspector-set default page to the
 * page container, Update forwards each frame to DispatcherCommon, and OnDestroy unregisters the
 * same keys. Handlers receive the transform that raised the event and the EventKey, and read their
 * arguments from key.cmds and key.values. Most of them read or update the shared static Info state
 * or send requests through the network client singletons, and the cash purchase path runs as a
 * coroutine that first waits for billing to initialise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EventSys
{
    public class DispatcherPopup : MonoBehaviour
    {

        /// <summary>
        /// Page passed to the page container in Start; if it is left unassigned, Start only logs an
        /// error.
        /// </summary>
        public GUIPage m_defaultPage;
        //--------------------------------
        protected virtual void Awake()
        {
            DispatcherCommon.InitApp();

            // _init is private, so a subclass that declares its own _init does not replace this
            // one: base.Awake always registers these keys, and the subclass registers its extra
            // keys afterwards.
            _init();

            if (SceneSys.SceneMgr.single)
                SceneSys.SceneMgr.single.PageReset();
        }
        //--------------------------------
        // 공통 이벤트 추가
        void _init()
        {
            #region 멥씬에 없는 담았으면 하는 것들 ++++
            EventKey.RegisterRunable("messagebox", new CallEvent(this.EventMessageBox));            // 메시지 박스 띄우는 이벤트
            EventKey.RegisterRunable("change_chat_channel", new CallEvent(this.EventChangeChatChannel));
            EventKey.RegisterRunable("shop_open", new CallEvent(this.EventShopOpen));
            EventKey.RegisterRunable("shop_item_confirm", new CallEvent(this.EventShopItemConfirm));
            EventKey.RegisterRunable("chat_mode_change", new CallEvent(this.EventChatModeChange));
            EventKey.RegisterRunable("click_locked", new CallEvent(this.EventClickLocked));
            EventKey.RegisterRunable("show_next_unit", new CallEvent(this.EventShowNextUnit));
            EventKey.RegisterRunable("check_normal_chat_alarm_hide", new CallEvent(this.EventCheckNormalChatAlarmHide));
            // 공통 이벤트
            EventKey.RegisterRunable("daily_cubic_receive", new CallEvent(this.EventDailyCubicReceive));
            EventKey.RegisterRunable("daily_cubic_buy", new CallEvent(this.EventDailyCubicBuy));
            #endregion -----
        }
        //-------------------------------
        protected virtual void Start()
        {
            if (m_defaultPage != null)
            {
                // PageContainer
                if (SceneSys.JPage.obj)
                    SceneSys.JPage.obj.SetDefaultPage(m_defaultPage);
            }
            else
            {
                Debug.LogError("m_defaultPage not setted!");
            }
        }
        //-------------------------------
        protected virtual void Update()
        {
            DispatcherCommon.Update();
        }
        //-------------------------------
        protected virtual void OnDestroy()
        {
            #region 멥씬에 없는 담았으면 하는 것들 ++++
            // These key strings must match the ones registered in _init exactly, so that each
            // registration made by this object is released.
            EventKey.UnregisterRunable("messagebox");
            EventKey.UnregisterRunable("change_chat_channel");
            EventKey.UnregisterRunable("shop_open");
            EventKey.UnregisterRunable("shop_item_confirm");
            EventKey.UnregisterRunable("chat_mode_change");
            EventKey.UnregisterRunable("click_locked");
            EventKey.UnregisterRunable("show_next_unit");
            EventKey.UnregisterRunable("check_normal_chat_alarm_hide");

            EventKey.UnregisterRunable("daily_cubic_receive");
            EventKey.UnregisterRunable("daily_cubic_buy");
            #endregion -----
        }
        //--------------------------------
        // 메시지박스 열기
        void EventMessageBox(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.MsgBoxConfirm(key.cmds[0]);
        }
        //--------------------------------
        void EventChangeChatChannel(Transform transUnit, EventKey key)
        {
            // A channel of -1 is treated as having no chat channel. The handler posts a system
            // line, refreshes the large chat box if it is open and logs in to the chat server
            // again instead of changing channel.
            if (Info.sCurChatChannel == -1)//1채널도 접속 실패시?
            {
                Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0129")));
                SceneSys.JPage.obj.ClosePopup();
                //----------
                PopupChatLargeBox jPopupBox = SceneSys.JPage.obj.GetPageComponent<PopupChatLargeBox>();
                if (jPopupBox)
                {
                    jPopupBox.RefreshChatChannel();
                    jPopupBox.RefreshChatBox();
                }
                JNetSys.JChatNetClient.Obj.Login_REQ(Info.jAccountInfo.m_nAccountUID);

                return;
            }

            // Stays 0 when the change-channel popup is not open, so the request then asks for
            // channel 0.
            short nRequestChannelNum = 0;

            if (Info.puChangeChatChannel)
            {
                string strValue = Info.puChangeChatChannel.uiInput.value;
                // The input is cleared before validation, so a rejected entry has to be typed
                // again.
                Info.puChangeChatChannel.uiInput.value = string.Empty;

                if(strValue.Length > 0)
                {
                    if (!short.TryParse(strValue, out nRequestChannelNum))
                    {
                        SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0105"));
                        return;
                    }
                }

                // Checks run in this order: unparseable (above), empty, same as the current
                // channel, above sMaxChatChannel. For example, with current channel 1 and max 10,
                // input 3 passes and channel 3 is requested, input 1 gives UI0108, and input 12
                // gives UI0105.
                if (strValue.Length == 0)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0094"));
                    return;
                }
                else if (nRequestChannelNum == Info.sCurChatChannel)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0108"));
                    return;
                }
                else if (nRequestChannelNum > Info.sMaxChatChannel)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0105"));
                    return;
                }

                nRequestChannelNum = short.Parse(strValue);
            }

            SceneSys.JPage.obj.ClosePopup();

            JNetSys.JChatNetClient.Obj.ChangeChannel_REQ(nRequestChannelNum);
        }
        //--------------------------------
        void EventShopOpen(Transform transUnit, EventKey key)
        {
            // The category is stored in shared Info before the Shop scene opens, so it can still
            // be read after the scene change.
            Info.shop_category = (int)key.values[0];
            SceneSys.SceneMgr.single.OpenScene("Shop");
        }
        //--------------------------------
        void EventShopItemConfirm(Transform transUnit, EventKey key)
        {
            if (Info.puShopItemBuy != null)
            {
                Info.puShopItemBuy.ShowNextItem();
            }
        }
        //--------------------------------
        void EventShowNextUnit(Transform transUnit, EventKey key)
        {
            if (Info.puBuyUnit != null)
                Info.puBuyUnit.ShowNextUnit();
        }
        //-------------------------------
        // 체팅 모드 변경
        void EventChatModeChange(Transform transUnit, EventKey key)
        {
            // Any command other than normal or guild leaves eMax, which is passed to ChangeChatTab
            // unless the current tab already equals eMax.
            Info.EChatTabType eChatMode = Info.EChatTabType.eMax;
            switch (key.cmds[0])
            {
                case "normal": eChatMode = Info.EChatTabType.eChatNormal; break;
                case "guild": eChatMode = Info.EChatTabType.eChatGuild; break;
            }
            if (Info.eCurChatTabType == eChatMode) return;
            Info.puChatLargeBox.ChangeChatTab(eChatMode);
        }
        //--------------------------------
        void EventClickLocked(Transform transUnit, EventKey key)
        {
            // The tooltip is parented to the clicked transform and its local position and scale
            // are reset, so it appears on that object. values[0] is the level that is formatted
            // into UI0572.
            GameObject obj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
            if (obj)
            {
                FrameSkillTooltip treeskilltooltipFrame = obj.GetComponent<FrameSkillTooltip>();
                treeskilltooltipFrame.timer = 0.8f;
                treeskilltooltipFrame.pos = new Vector2(0.0f, 0.0f);
                treeskilltooltipFrame.transform.parent = transUnit;
                treeskilltooltipFrame.transform.localPosition = Vector3.zero;
                treeskilltooltipFrame.transform.localScale = Vector3.one;
                int level = (int)key.values[0];
                treeskilltooltipFrame.desc = Strings.GetSTR("UI0572", level.ToString());
            }
        }
        //--------------------------------
        void EventCheckNormalChatAlarmHide(Transform transUnit, EventKey key)
        {
            if (Info.puChatLargeBox != null)
            {
                Info.puChatLargeBox.CheckNormalChatAlarmHide();
            }
        }
        //--------------------------------
        void EventDailyCubicReceive(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.DailyCubicReceipt_REQ();
        }
        //--------------------------------
        void EventDailyCubicBuy(Transform transUnit, EventKey key)
        {
            JDict.JDictShopInfo jShopInfo;
            // The daily package must exist in shop data under ChargeCubic_7; DispatcherShop routes
            // the same product id to its info popup.
            if (!JData.Shop.m_dicShopInfo.TryGetValue("ChargeCubic_7", out jShopInfo))
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0802"));
                return;
            }

            StartCoroutine(StartBilling(jShopInfo, true));
        }
        //--------------------------------
        protected IEnumerator StartBilling(JDict.JDictShopInfo shop, bool bDailyPackage)
        {
            bool success = false;
            if (!JBillingMgr.Obj.IsInit())
            {
                SceneSys.JPage.obj.PopupWait();
                JBillingMgr.Obj.Init();

                int nTimeCount = 0;
                // Polls every 0.1 s. The counter rises after each failed check and the loop ends
                // once it passes 30, so it gives up after 31 checks, about 3.1 s.
                while (true)
                {
                    yield return new WaitForSeconds(0.1f);
                    if (JBillingMgr.Obj.IsInit())
                    {
                        success = true;
                        break;
                    }

                    nTimeCount += 1;
                    if (nTimeCount > 30)   // 최대 기다리는 시간 (3초 * 1/10)
                    {
                        break;
                    }
                }
                // The wait popup is closed on both outcomes, before success is evaluated.
                SceneSys.JPage.obj.CloseWait();
            }
            else
            {
                success = true;
            }

            if (success)
            {
                JBillingMgr.Obj.SetPurchaseID(shop.m_strProductID, bDailyPackage);

                // 구매 시작
                if (bDailyPackage)
                {
                    JNetSys.JNetClient.Obj.DailyCubicPackageBuyStart_REQ(shop.m_strProductID);
                }
                else
                {
                    JNetSys.JNetClient.Obj.CubicChargeStart_REQ(shop.m_strProductID);
                }
            }
            else
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "1"));
            }
        }

    }
}
