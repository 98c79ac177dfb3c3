/*
 * Manages a stack of popup pages above a default page with ID -1. A prefab name maps to its index
 * in m_pagePrefList, and each page is instantiated on first open and cached in m_dicPageObj.
 * Opening a page pushes the current ID and hides that page; Close pops back to it and replays
 * queued requests. While a waiting or shutdown page is current, or during a tutorial for some
 * calls, requests go into m_queReserve instead of opening. SetDefaultPage must run first so that
 * ID -1 has an object. The same component also shows chat lines in a small fading bar and drains
 * queued system messages from Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventSys;
using WorldSys;
using JClass;

namespace SceneSys
{
    public class GUIPageMgr : MonoBehaviour
    {
        public GameObject[] m_pagePrefList;         // 모든 GUIPage의 prefab

        int m_nCurPageID = -1;                        // defult popup id
        Stack<int> m_stackPageHistory = new Stack<int>();    // 스택으로 popup 관리
        Dictionary<string, int> m_dicPageNameKey = new Dictionary<string, int>();    // name으로 popup인덱스 알기
        Dictionary<int, GameObject> m_dicPageObj = new Dictionary<int, GameObject>();// popup인덱스로 popup오브젝트 가리키기
        List<PopupDesc> m_queReserve = new List<PopupDesc>();        // 예약된 팝업을 일시적으로 보관

        bool bSetDefaultPage = false;

        public bool CheckDefPage()
        {
            return bSetDefaultPage;
        }

        void Awake()
        {
            // Registers this instance as JPage.obj, through which other code such as
            // GUIPageTiny.SelfClose reaches the manager.
            JPage.obj = this;
            for (int i = 0; i < m_pagePrefList.Length; i++)
            {
                if (m_pagePrefList[i] == null)
                    continue;

                // Dictionary.Add throws on a repeated name, so every non-null prefab name must be
                // unique. Null slots are skipped but keep their index.
                m_dicPageNameKey.Add(m_pagePrefList[i].name, i);
            }

            BundleHelper.pageMgrLoad();
        }

        void Start()
        {
            // Update only drains Info.listChatSystem, so it starts disabled when nothing is
            // queued; ShowChatAlarm turns it back on.
            if (Info.listChatSystem.Count == 0)
                enabled = false;
        }

        public void Reset()
        {
            // Drops the history, the reserve queue and the cached page references without hiding
            // or destroying those objects. m_nCurPageID is left as it is, so SetDefaultPage must
            // run again before pages can open.
            Info.lockPacketSend = false;

            m_stackPageHistory.Clear();
            m_queReserve.Clear();

            m_dicPageObj.Clear();

            // Reset tutorial state.
            if (JTuto.obj.onTutorial)
                JTuto.obj.TutoBreak();

            // Reset story state.
            if (JStory.obj.onStory)
                JStory.obj.FinishTalk();

            bSetDefaultPage = false;
        }

        // 現在の画面がチュートリアルボタンを活性化させるか？
        public bool enableTutorial
        {
            get
            {
                // Tutorial buttons are enabled only while the current page is not a top-priority
                // one.
                return (isTopPriorty) ? false : true;
            }
        }

        // うごいてるpopupがあるかどうか
        public bool pageEnable
        {
            get
            {
                return (m_dicPageObj.Count > 0) ? true : false;
            }
        }

        // 現状popup window 中で一番重要な情報かどうか
        public bool isTopPriorty
        {
            get
            {
                // Logs and returns false when the current ID has no cached object, for example
                // before SetDefaultPage or after Reset.
                if (!m_dicPageObj.ContainsKey(m_nCurPageID))
                {
                    Debug.LogError("Cannot found current page!!!!" + m_nCurPageID + " " + m_stackPageHistory.Count);
                    return false;
                }
                // Only the waiting popup and the shutdown message box count as top priority,
                // matched by the page object's name.
                if (GetCurPageName() == "PopupWaiting" || GetCurPageName() == "PopupMsgBoxShutdown")
                    return true;

                return false;
            }
        }
        // ページ名で指定されたprefabのIDを返す
        int GetPageID(string name)
        {
            int m_ret;
            if (!m_dicPageNameKey.TryGetValue(name, out m_ret))
            {
                // -1 is also the default page ID, so callers must treat it as "not found" before
                // using it as an index.
                return -1;
            }
            return m_ret;
        }

        // Cannot popup window at this timing.
        // save popup info and enqueue.
        void PopupReserve(int nIdx, string prefab)
        {
            // Queues a plain page with no message-box arguments.
            PopupReserve(nIdx, prefab, string.Empty, 0f, string.Empty, null, null);
        }

        void PopupReserve(int pageIdx, string prefab, string strDesc, float height, string key, string[] cmds, float[] vals)
        {
            PopupDesc desc = new PopupDesc();
            desc.m_nPopupID  = pageIdx;
            desc.m_prefName  = prefab;
            desc.m_strDesc   = strDesc;
            desc.m_height    = height;
            desc.m_key       = key;
            desc.m_cmds      = cmds;
            desc.m_vals      = vals;
            m_queReserve.Add(desc);

            Debug.LogWarning("Reserve Page " + desc.m_prefName + " " + m_queReserve.Count);
        }
        //---------------------------------------------------------------------
        public void TutoReserve()
        {
            PopupDesc desc = new PopupDesc();
            desc.m_nPopupID = -1;               // ニセID ( -1 = tutorial )
            desc.m_prefName = "Tutorial";
            // Close stops replaying at this entry and removes it only once JTuto.obj.CheckPause()
            // returns true.
            m_queReserve.Add(desc);

            Debug.LogWarning("Reserve Tutorial " + m_queReserve.Count);
        }
        public void ClosePopup()
        {
            Close();
        }

        // has possibility to fail. , return null when failed.
        public GUIPage OpenPopup(string name)
        {
            int pageIdx;
            if (!m_dicPageNameKey.TryGetValue(name, out pageIdx))
            {
                Debug.LogError("Cannot found page " + name);
                return null;
            }

            //if popup message is on top priority
            if (isTopPriorty && name != "PopupMsgBoxShutdown")
            {
                // 予約
                PopupReserve(pageIdx, name);
                // Returns null both when the page is queued and when it is not found. The shutdown
                // box skips the queue so it can open over a waiting popup.
                return null;
            }
            return Open(pageIdx);
        }

        GUIPage Open(int nNewPageID)
        {
            // Opening -1 skips the push and the hide, since the default page is the bottom of the
            // stack.
            if (nNewPageID != -1)
            {
                // An ID that is current or anywhere in the history is refused, so each page
                // appears at most once in the stack.
                if (nNewPageID == m_nCurPageID || m_stackPageHistory.Contains(nNewPageID))
                {
                    Debug.LogError("request duplicated popup open!!! ");
                    return null;
                }

                GameObject oldPage = null;
                // Without a current page object nothing is pushed and no page opens.
                if (!m_dicPageObj.TryGetValue(m_nCurPageID, out oldPage))
                {
                    Debug.LogError("Cannot foudn current page Object!! " + m_nCurPageID);
                    return null;
                }
                m_stackPageHistory.Push(m_nCurPageID);

                oldPage.GetComponent<GUIPage>().OnHide();
            }

            GameObject newPage = null;
            if (!m_dicPageObj.TryGetValue(nNewPageID, out newPage))
            {
                // A page is instantiated from its prefab only on its first open. Close only
                // deactivates it, so later opens reuse the same object until DestroyPopup removes
                // it.
                m_dicPageObj.Add(nNewPageID, GUIMgr.single.Create(m_pagePrefList[nNewPageID]));
            }
            m_nCurPageID = nNewPageID;
            newPage = m_dicPageObj[nNewPageID];

            Frame pageFrame = newPage.GetComponent<Frame>();
            // When GUIMgr uses its top layer, a layer-8 page whose Frame lacks useTopLayer is
            // moved, children included, to layer 10. When GUIMgr does not, a layer-10 page goes
            // back to layer 8.
            if (GUIMgr.single.IsUseTopLayer() && !pageFrame.useTopLayer && newPage.layer == 8)
            {
                Any.SetLayerChild(newPage.transform, 10);
            }
            else if (!GUIMgr.single.IsUseTopLayer() && newPage.layer == 10)
            {
                Any.SetLayerChild(newPage.transform, 8);
            }

            newPage.SetActive(true);
            if (m_nCurPageID != -1)
            {
                // Depth grows by ten per stacked page. With two IDs in the history the root panel
                // gets 20 and the nested panels get 21. The default page keeps its own depths.
                newPage.GetComponent<GUIPage>().SetPanelDepth(m_stackPageHistory.Count * 10);
            }
            // OnOpen runs before OnFocus, so a page can set up its content before its colliders
            // and lockers are restored.
            newPage.GetComponent<GUIPage>().OnOpen();
            newPage.GetComponent<GUIPage>().OnFocus();

            // Pages flagged m_bTutorialPopup do not send the popup-open check to the tutorial.
            if (!newPage.GetComponent<GUIPage>().m_bTutorialPopup)
                JTuto.obj.Check(JDict.ETutoCheck.ePopupOpen, newPage.name);

            return newPage.GetComponent<GUIPage>();
        }

        public void DestroyPopup(string name)
        {
            int killPageID;
            if (!m_dicPageNameKey.TryGetValue(name, out killPageID))
            {
                Debug.LogError("Cannot found page " + name);
                return;
            }

            // Pages still in the history stay alive. The indexer below has no lookup check, so the
            // page must have been opened before.
            if (m_stackPageHistory.Contains(killPageID))
                return;

            GameObject.Destroy(m_dicPageObj[killPageID]);
            m_dicPageObj.Remove(killPageID);
        }

        void Close()
        {
            // The default page is the bottom of the stack and cannot be closed.
            if (m_nCurPageID == -1)
            {
                Debug.LogError("Cannot close defualt page!");
                return;
            }

            // Runs hide, then close, then deactivate; the object stays cached for reuse by a later
            // Open.
            m_dicPageObj[m_nCurPageID].GetComponent<GUIPage>().OnHide();
            m_dicPageObj[m_nCurPageID].GetComponent<GUIPage>().OnClose();
            m_dicPageObj[m_nCurPageID].SetActive(false);

            // Returns to the ID that Open pushed when this page was opened.
            m_nCurPageID = m_stackPageHistory.Pop();

            // 예약되어 대기중인 팝업 OPEN!
            for (int i = 0; m_queReserve.Count > 0 && i < m_queReserve.Count && !isTopPriorty; )
            {
                // Replays queued requests in order while no top-priority page is current. i only
                // advances past entries skipped during a tutorial. Otherwise the handled entry is
                // removed at i, so the next entry moves into its place.
                PopupDesc sDesc = m_queReserve[i];
                if (sDesc.m_prefName == "Tutorial")
                {
                    // A tutorial marker ends the replay with a return, so the OnFocus call at the
                    // end of Close is not reached.
                    if (JTuto.obj.CheckPause())
                    {
                        m_queReserve.RemoveAt(i);
                    }
                    return;
                }
                // During a tutorial, ordinary entries stay queued and are stepped over, so a later
                // tutorial marker can still be reached.
                if (JTuto.obj.onTutorial)
                {
                    ++i;
                    continue;
                }

                if (sDesc.m_prefName == "PopupMsgBoxOK")
                {
                    // Message boxes are rebuilt through their public helpers, so the stored text,
                    // key, commands and values are applied again.
                    MsgBoxYesorNo(sDesc.m_strDesc, sDesc.m_key, sDesc.m_cmds, sDesc.m_vals);
                }
                else if (sDesc.m_prefName == "PopupMsgBoxConfirm" || sDesc.m_prefName == "PopupMsgBoxRepair")
                {
                    MsgBoxConfirm(sDesc.m_strDesc, sDesc.m_height, sDesc.m_key, sDesc.m_cmds, sDesc.m_vals);
                }
                else
                {
                    // Other pages reopen by ID, which pushes the current page again, so several
                    // replayed pages end up stacked over the restored one.
                    Open(sDesc.m_nPopupID);
                }

                Debug.Log("Resume reserved " + sDesc.m_prefName + ". cur " + i + " / remain " + m_queReserve.Count);
                m_queReserve.RemoveAt(i);
            }
            // Focuses whichever page is current after the replay. That is the restored page if
            // nothing reopened; otherwise it is the last page opened in the loop, which Open has
            // already focused once.
            m_dicPageObj[m_nCurPageID].GetComponent<GUIPage>().OnFocus();
        }

        public void SetDefaultPage(GUIPage defaultPage)
        {
			// Installs or replaces the object under ID -1, so a new scene's default page takes
			// over the stack bottom.
			if(!m_dicPageObj.ContainsKey(-1))
            	 m_dicPageObj.Add(-1, defaultPage.gameObject);
			else
				 m_dicPageObj[-1] = defaultPage.gameObject;

            Open(-1);

            bSetDefaultPage = true;

            // write history.
            string sCurScene = SceneMgr.single.currentSceneName;
            // A scene name of "-1" is not reported to the tutorial scene-change check.
            if (sCurScene != "-1")
                JTuto.obj.Check(JDict.ETutoCheck.eSceneChange, sCurScene);
        }

        public GUIPage GetCurPage()
        {
            GameObject CurPage = null;
            // Returns null when the current ID has no cached object.
            if (m_dicPageObj.TryGetValue(m_nCurPageID, out CurPage))
            {
                return CurPage.GetComponent<GUIPage>();
            }
            return null;
        }

        public T GetPageComponent<T>() where T : Component
        {
            GameObject CurPage = null;
            // Looks only at the current page, logging and returning null when the page or the
            // component is missing. The refresh helpers below call it twice: once to test and once
            // to use the result.
            if (!m_dicPageObj.TryGetValue(m_nCurPageID, out CurPage))
            {
                Debug.LogError("invalid pageID requested! " + m_nCurPageID);
                return null;
            }

            T component = CurPage.GetComponent<T>();
            if (component == null)
            {
                Debug.LogError("Not Exists Page Component! " + typeof(T).Name);
                return null;
            }
            return component;
        }
        // equal with GetCurPage().name
        public string GetCurPageName()
        {
            GUIPage CurPage = GetCurPage();
            if (CurPage == null)
            {
                // Returns the string "-1", matching the default page ID, instead of null when no
                // page is current.
                return "-1";
            }
            return CurPage.name;
        }
        //-------------------------------------------------------------------
        public void PageParty_State(FramePartySlot.EState eNewState)
        {
            // Uses the page held in Info.pgUnitList directly, whether or not it is the current
            // page.
            if (Info.pgUnitList != null)
                Info.pgUnitList.ChangeState(eNewState);
        }
        public void PageParty_Refresh()
        {
            if (Info.pgUnitList != null)
                Info.pgUnitList.OnFocus();
        }
        public void PageUnitLevelupRefresh()
        {
            // Refreshes only when this popup is the current page; otherwise GetPageComponent logs
            // an error and nothing is refreshed.
            if (GetPageComponent<PopupUnitLevelup>() != null)
                GetPageComponent<PopupUnitLevelup>().OnFocus();
        }
        public void PageUnitUpgradeRefresh()
        {
            if (GetPageComponent<PopupUnitUpgrade>() != null)
                GetPageComponent<PopupUnitUpgrade>().OnFocus();
        }
        public void PageUnitEvolutionRefresh()
        {
            if (GetPageComponent<PopupUnitEvolution>() != null)
                GetPageComponent<PopupUnitEvolution>().OnFocus();
        }
        public void PageUnitOverlimitRefresh()
        {
            if (GetPageComponent<PopupUnitOverlimit>() != null)
                GetPageComponent<PopupUnitOverlimit>().OnFocus();
        }
        //
        public void PageItem_State(FrameItemSlot.EState eNewState)
        {
            // Uses the page held in Info.pgItemList directly, whether or not it is the current
            // page.
            if (Info.pgItemList != null)
                Info.pgItemList.ChangeState(eNewState);
        }
        public void PageItemUpgradeRefresh()
        {
            if (GetPageComponent<PopupItemUpgrade>() != null)
                GetPageComponent<PopupItemUpgrade>().RefreshItemUpgrade();
        }
        public void PageItemEvolutionRefresh()
        {
            if (GetPageComponent<PopupItemEvolution>() != null)
                GetPageComponent<PopupItemEvolution>().RefreshItemEvolution();
        }

        public void PageItemOverlimitRefresh()
        {
            if (GetPageComponent<PopupItemOverlimit>() != null)
                GetPageComponent<PopupItemOverlimit>().RefreshItemOverlimit();
        }
        //--
        public void PopupLevelup()
        {
            // Unlike OpenPopup, this also queues during a tutorial, so Close replays the level-up
            // popup once the tutorial is no longer running.
            if (isTopPriorty || JTuto.obj.onTutorial)
            {
                int pageIdx = GetPageID("PopupLevelUp");
                if (pageIdx == -1)
                {
                    Debug.LogError("Cannot found pageNameKey " + "PopupLevelUp");
                    return;
                }

                // Enqueue!
                PopupReserve(pageIdx, "PopupLevelUp");
            }
            else
            {
                OpenPopup("PopupLevelUp");
            }
        }
        //---------------------------------------------------------------------
        public void MsgBoxConfirm(string strDesc)
        {
            // The defaults are key "popup_close" and height 0, which leaves the box at its prefab
            // position.
            MsgBoxConfirm(strDesc, "popup_close");
        }
        public void MsgBoxConfirm(string strDesc, string key)
        {
            MsgBoxConfirm(strDesc, 0f, key);
        }
        public void MsgBoxConfirm(string strDesc, float height)
        {
            MsgBoxConfirm(strDesc, height, "popup_close");
        }
        public void MsgBoxConfirm(string strDesc, float height, string key)
        {
            MsgBoxConfirm(strDesc, height, key, null, null);
        }
        public void MsgBoxConfirm(string strDesc, float height, string key, string[] cmds, float[] vals)
        {
            // 중요한 팝업.. 다른 정보보기나 입력같은걸 무시하고 잠시 열린상태를 유지해야한다
            string popupName = "PopupMsgBoxConfirm";
            // A leading '!' selects the repair box and is stripped, so "!Retry" opens
            // PopupMsgBoxRepair showing "Retry". An empty string keeps the plain confirm box.
            if (strDesc.Length > 0 && strDesc[0] == '!')
            {
                popupName = "PopupMsgBoxRepair";
                strDesc = strDesc.Substring(1, strDesc.Length - 1);
            }
            // Queued with all its arguments, and replayed by Close through this same overload.
            if (isTopPriorty || JTuto.obj.onTutorial)
            {
                int pageIdx = GetPageID(popupName);
                if (pageIdx == -1)
                {
                    Debug.LogError("Cannot found pageNameKey " + popupName);
                    return;
                }

                // Enqueue!
                PopupReserve(pageIdx, popupName, strDesc, height, key, cmds, vals);
            }
            else
            {
                // OpenPopup can still return null here, for example for a page that is already
                // open, and that case is logged.
                var page = OpenPopup(popupName);
                if (page == null)
                {
                    Debug.LogError("Cannot open page: " + strDesc + " " + key);
                    return;
                }

                // The repair prefab must carry a PopupMsgBoxConfirm component too, since both
                // names go through this lookup.
                var msgBox = page.GetComponent<PopupMsgBoxConfirm>();
                if (msgBox == null)
                {
                    Debug.LogError("Invalid popup opend! CurrentPageIdx: " + m_nCurPageID);
                    return;
                }

                // A height of 0 keeps the prefab position; any other value replaces only the local
                // y.
                if (height != 0f)
                {
                    Vector3 v3Local = msgBox.transform.localPosition;
                    v3Local.y = height;
                    msgBox.transform.localPosition = v3Local;
                }

                msgBox.setInfo(strDesc, key, cmds, vals);
            }
        }
        //---------------------------------------------------------------------
        public void MsgBoxYesorNoShop(string strDesc, int nCategory)
        {
            // Appends a localized line and passes the category as the single float value for the
            // "shop_open" key.
            strDesc += "\n" + Strings.GetSTR("UI0643");
            MsgBoxYesorNo(strDesc, "shop_open", null, new float[] { nCategory });
        }
        public void MsgBoxYesorNo(string strDesc)
        {
            MsgBoxYesorNo(strDesc, null);
        }
        public void MsgBoxYesorNo(string strDesc, string key)
        {
            // While a top-priority page is current, the four-argument overload queues the box
            // instead of opening it.
            if (isTopPriorty)
            {
                MsgBoxYesorNo(strDesc, key, null, null);
                return;
            }
            GUIPage m_getPage = OpenPopup("PopupMsgBoxOK");
            if (m_getPage != null && m_getPage.GetComponent<PopupMsgBoxOK>() != null)
                m_getPage.GetComponent<PopupMsgBoxOK>().setInfo(strDesc, key);
        }
        public void MsgBoxYesorNo(string strDesc, string keyYes, string keyNo)
        {
            // This overload does no queueing of its own. If OpenPopup defers the page, it returns
            // null and setInfo is not called.
            GUIPage m_getPage = OpenPopup("PopupMsgBoxOK");
            if (m_getPage != null && m_getPage.GetComponent<PopupMsgBoxOK>() != null)
                m_getPage.GetComponent<PopupMsgBoxOK>().setInfo(strDesc, keyYes, keyNo);
        }
        public void MsgBoxYesorNo(string strDesc, string key, string[] cmds, float[] vals = null)
        {
            if (isTopPriorty)
            {
                // Queued with height 0; Close replays it through this same overload.
                PopupReserve(GetPageID("PopupMsgBoxOK"), "PopupMsgBoxOK", strDesc, 0f, key, cmds, vals);
                return;
            }
            GUIPage m_getPage = OpenPopup("PopupMsgBoxOK");
            if (m_getPage != null && m_getPage.GetComponent<PopupMsgBoxOK>() != null)
                m_getPage.GetComponent<PopupMsgBoxOK>().setInfo(strDesc, key, cmds, vals);
        }
        //---------------------------------------------------------------------
        public PopupWaiting PopupWait()
        {
            return PopupWait(0f);
        }
        public PopupWaiting PopupWait(float timeLengthToWait)
        {
            return PopupWait(timeLengthToWait, false, false);
        }
        public PopupWaiting PopupWait(float timeLengthToWait, bool waitLogin, bool useGarbage)
        {
            PopupWaiting popup;

            GUIPage currentPage = GetCurPage();
            // With useGarbage, a waiting popup that is already current is reused, since Open would
            // refuse a second one as a duplicate.
            if (useGarbage && currentPage != null && currentPage.GetType() == typeof(PopupWaiting))
            {
                popup = (PopupWaiting)currentPage;
            }
            else
            {
                popup = (PopupWaiting)OpenPopup("PopupWaiting");
            }

            if (popup == null)
                return popup;

            // timeToWait is an absolute realtimeSinceStartup deadline, so 5 seconds requested at
            // time 100 stores 105. A value of 0 or less stores 0.
            if (timeLengthToWait > 0f)
                popup.timeToWait = Time.realtimeSinceStartup + timeLengthToWait;
            else
                popup.timeToWait = 0f;

            popup.waitLogin = waitLogin;

            return popup;
        }
        public void CloseWait()
        {
            GUIPage m_getPage = GetCurPage();
            // Closes only when the current page has a PopupWaiting component, so a popup opened
            // over the waiting box is not closed by mistake.
            if (m_getPage == null || m_getPage.GetComponent<PopupWaiting>() == null)
                return;

            ClosePopup();
        }

        //-------------------------------------------------------------------
        // Util page method
        public void CloseGUITalk()
        {
            PopupSceneGUITalk m_getPage = GetCurPage().GetComponent<PopupSceneGUITalk>();
            // Closes only when the current page is the talk popup; a different popup on top stays
            // open.
            if (m_getPage == null)
                return;

            ClosePopup();
        }
        public void CloseCurtain()
        {
            PopupClickCurtain m_getPage = GetCurPage().GetComponent<PopupClickCurtain>();
            // Closes only when the current page is the click curtain.
            if (m_getPage == null)
                return;

            ClosePopup();
        }

        public void CloseChatBox()
        {
            // The name is checked again after the first close. If the channel popup sat directly
            // over the large chat box, both close.
            if (GetCurPageName() == "PopupChangeChatChannel")
            {
                PopupChangeChatChannel m_getPage = GetCurPage().GetComponent<PopupChangeChatChannel>();
                if (m_getPage != null)
                    ClosePopup();
            }

            if (GetCurPageName() == "PopupChatLargeBox")
            {
                PopupChatLargeBox m_getPage = GetCurPage().GetComponent<PopupChatLargeBox>();
                if (m_getPage != null)
                    ClosePopup();
            }
        }
        //-------------------------------------------------------------------
        #region SHUTDOWN
        public void PopupShutdown(string strDesc)
        {
            // Runs as a coroutine that polls once per frame, so the box opens only after
            // Strings.bInit becomes true.
            StartCoroutine(_PopupShutdown(strDesc));
        }
        private IEnumerator _PopupShutdown(string strDesc)
        {
            while (!Strings.bInit)
                yield return null;

            // The shutdown name skips the reserve queue in OpenPopup, so this opens even over a
            // waiting popup.
            PopupMsgBoxShutdown pageShutdown = (PopupMsgBoxShutdown)OpenPopup("PopupMsgBoxShutdown");
            if (pageShutdown == null)
                yield break;

            pageShutdown.setInfo(strDesc);
        }
        #endregion
        //----------------------------------------------------------------
        #region CHAT

        // find in scene chatSmall.
        void _collect_chat_obj()
        {
            // The lookup is cached after the first success. If no tagged object exists, the fields
            // stay null and a later call tries again.
            if (lbChatSmall != null)
                return;

            GameObject goChat = GameObject.FindGameObjectWithTag("ChatBox_Small");
            if (goChat == null)
                return;

            lbChatSmall = Any.GetChild<UILabel>(goChat.transform, "ChatBox_Small");
            // The label must carry a TweenAlpha and have a child sprite named Frame.
            taChatSmall = lbChatSmall.GetComponent<TweenAlpha>();
            spChatSmall = Any.GetChild<UISprite>(lbChatSmall.transform, "Frame");
        }

        UILabel lbChatSmall;        // 인게임 상단의 슬림 채팅
        UISprite spChatSmall;
        TweenAlpha taChatSmall;

        public bool bShowChatBox = false;       // 채팅창이 켜져있을때 작은 박스를 끌것인지

        void Update()
        {
            // Does nothing until ShowChatAlarm has found the chat bar.
            if (lbChatSmall == null)
                return;

            // While the large chat box is shown, queued system messages are discarded.
            if (bShowChatBox)
            {
                // clear if chatting box is rendering.
                Info.listChatSystem.Clear();
            }

            // slim-chat update.
            if (Info.listChatSystem.Count > 0 && !lbChatSmall.gameObject.activeSelf)
            {
                // Shows at most one queued system message per frame, and only after the previous
                // bar has hidden itself through HideChatAlarm.
                ShowChatAlarm(Info.ChatFrom.System, Info.listChatSystem[0]);
                Info.listChatSystem.RemoveAt(0);
            }

            // Disables itself once the queue is empty; ShowChatAlarm enables it again.
            if (Info.listChatSystem.Count == 0)
                enabled = false;
        }

        //공통~
        public void AddChatMsg(JClass.JChatMsg jChatInfo)
        {
            // Messages are dropped entirely while the scene is in the eCharge state.
            if (SceneMgr.single.GetState() == SceneMgr.ESceneStatus.eCharge)
                return;

            string strChat = jChatInfo.m_strMsg;
            string strNick = ((jChatInfo.m_eType == EChatType.eOperNotice) ? Strings.GetSTR("UI0106") : jChatInfo.m_strNick);

            Info.ChatFrom eChatFrom = Info.ChatFrom.System;
            switch (jChatInfo.m_eType)
            {
                case EChatType.eNormal:
                    // The player's own messages are stored as Echo with no nickname prefix.
                    if (jChatInfo.m_strNick == Info.jAccountInfo.m_strNick)
                    {
                        eChatFrom = Info.ChatFrom.Echo;
                        strNick = string.Empty;
                    }
                    else
                    {
                        eChatFrom = Info.ChatFrom.Others;
                    }
                    break;

                case EChatType.eShowReward:
                    eChatFrom = Info.ChatFrom.OthersReward;
                    strNick = string.Empty;
                    break;

                case EChatType.eOperNotice:
                    break;
            }

            // A "-" nickname counts as none. Any other nickname gets " : " appended, so "abc" and
            // "hi" become "abc : hi".
            if (strNick == "-")
                strNick = string.Empty;

            strNick += (strNick.Length > 0 ? " : " : string.Empty);

            // Drops the oldest entries first, so after the add the list holds at most
            // sMaxChatContent lines.
            while (Info.listChatContent.Count >= Info.sMaxChatContent)
                Info.listChatContent.RemoveAt(0);

            
            Info.listChatContent.Add(new Info.ChatContent(eChatFrom, strNick + strChat));

            if (bShowChatBox)
            {
                // Refreshes the large box only when it is the current page; otherwise
                // GetPageComponent logs an error and the line is only stored.
                PopupChatLargeBox pgChat = GetPageComponent<PopupChatLargeBox>();
                if ((bool)pgChat)
                    pgChat.RefreshChatBox();
            }
            else
            {
                // 채팅창 안띄우고 있을땐 슬림으로..
                ShowChatAlarm(eChatFrom, strNick + strChat);
            }
        }
        /// <summary>
        /// Stores guild lines with their timestamp. When bConnect is true the slim bar is not
        /// shown, but the message is still stored.
        /// </summary>
        public void AddGuildChatMsg(JClass.JChatGuildMsg jChatInfo, bool bConnect)
        {
            if (SceneMgr.single.GetState() == SceneMgr.ESceneStatus.eCharge)
                return;

            string strChat = jChatInfo.m_strMsg;

            Info.ChatFrom eChatFrom = Info.ChatFrom.System;
            string strNick = jChatInfo.m_strNick;
            if (jChatInfo.m_strNick == Info.jAccountInfo.m_strNick)
            {
                eChatFrom = Info.ChatFrom.Echo;
                strNick = string.Empty;
            }
            else
            {
                eChatFrom = Info.ChatFrom.OthersGuild;
            }

            if (strNick == "-")
                strNick = string.Empty;

            strNick += (strNick.Length > 0 ? " : " : string.Empty);

            while (Info.listGuildChatContent.Count >= Info.sMaxChatContent)
                Info.listGuildChatContent.RemoveAt(0);

            Info.listGuildChatContent.Add(new Info.ChatContent(eChatFrom, strNick + strChat, jChatInfo.m_tDateTime));

            if (bShowChatBox)
            {
                PopupChatLargeBox pgChat = GetPageComponent<PopupChatLargeBox>();
                if ((bool)pgChat)
                    pgChat.RefreshChatBox();
            }
            else
            {
                // 채팅창 안띄우고 있을땐 슬림으로..
                if (!bConnect)
                    ShowChatAlarm(eChatFrom, strNick + strChat);
            }
        }

        //기타 함수
        public void HideChatAlarm()
        {
            if(lbChatSmall)
                lbChatSmall.gameObject.SetActive(false);
        }

        public void ShowChatAlarm(Info.ChatFrom from, string text)
        {
            // Messages from other players are skipped when the option at bUNLOOK_SECRETSTR is on.
            if (Any.options[(int)Any.OPTION.bUNLOOK_SECRETSTR].on && from == Info.ChatFrom.Others) return;
			
            _collect_chat_obj();

            // 채팅 슬림바는 시스템 메시지를 출력할 수 있도록 변경
            if (lbChatSmall == null || lbChatSmall.gameObject.activeSelf || bShowChatBox)
            {
                // When the bar is missing, busy, or hidden behind the large box, only system
                // messages are kept, up to 8, and Update is enabled to show them later. Other
                // messages are dropped.
                if (from == Info.ChatFrom.System)
                {
                    if (Info.listChatSystem.Count < 8)
                        Info.listChatSystem.Add(text);

                    enabled = true;
                }
                return;
            }

            //일단 1줄에 다들어가게 기본 크기로..
            lbChatSmall.text = text;
            // The label is resized to fit the whole text on one line, and that width drives the
            // split below.
            lbChatSmall.AssumeNaturalSize();
            float len = lbChatSmall.width;       //텍스트 나누기용.

            //500픽셀 마다를 1줄로 해서 나눔~
            float remainWidth = len;
            int line = 1;
            // Counts one line per 500 pixels of width, so a width of 1200 gives 3 lines (1200,
            // 700, 200).
            while (remainWidth > 500)
            {
                line++;
                remainWidth -= 500;
            }
            if (line > 1)            //여러줄이면 텍스트를 나눠준다
            {
                // Splits by character count, not pixels, starting each line at text.Length*i/line.
                // For example, 30 characters over 3 lines start at 0, 10 and 20.
                int[] lbStrings = new int[line];
                for (int i = 0; i < line; i++)      //분할비율 계산~
                    lbStrings[i] = text.Length * i / line;   //비율대로 긁어서 나눠주기

                string str = string.Empty;
                for (int i = 0; i < line; i++)
                {
                    // The last line runs to the end of the text, so integer rounding loses no
                    // characters.
                    int e = (i == line - 1) ? text.Length : lbStrings[i + 1];
                    if (i > 0) str += "\n";
                    str += text.Substring(lbStrings[i], e - lbStrings[i]);
                }
                lbChatSmall.text = str;
                lbChatSmall.AssumeNaturalSize();
            }

            // The frame colour is indexed by the numeric ChatFrom value, so Info.colChat needs an
            // entry for each sender kind.
            spChatSmall.color = Info.colChat[(int)from];
            // The x offset is the negative label width minus 16, so wider text starts further
            // left; y is fixed at -75.
            lbChatSmall.transform.localPosition = new Vector3(-lbChatSmall.width - 16, -75, 0);
            taChatSmall.ResetToBeginning();
            taChatSmall.PlayForward();
            taChatSmall.enabled = true;
            // Earlier handlers are cleared first, so HideChatAlarm is added only once per fade.
            taChatSmall.onFinished.Clear();
            taChatSmall.onFinished.Add(new EventDelegate(this, "HideChatAlarm"));
            lbChatSmall.gameObject.SetActive(true);
        }

        #endregion

        /// <summary>
        /// One deferred open request. ID -1 with the name "Tutorial" marks a tutorial stop point,
        /// and message-box entries keep their arguments for replay.
        /// </summary>
        class PopupDesc
        {
            public int m_nPopupID = -1;
            public string m_prefName = string.Empty;
            public string m_strDesc = string.Empty;
            public string m_key = string.Empty;
            public float m_height = 0.0f;
            public string[] m_cmds = null;
            public float[] m_vals = null;
        };
    }
}
