/*
 * Shows the pre-battle popup for PVE dungeons: the chosen dungeon's name, the current party
 * lineup, a key or play-count indicator and a scrolling list of helper users. OnOpen clears every
 * helper selection held in Info and asks the server for a colleague list typed by dungeon kind.
 * RefreshFriendList turns Info.m_listPVECollegueList into FriendHelperItem slots, reusing slots by
 * index and recording each account UID's slot in dicKeyAccountUID. SelectFriend keeps a single
 * helper, while SelectExternUser keeps an ordered, capped list for guild raid and world boss; both
 * reach their slots through that dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SceneSys;
using ContainerSys;
using JDefine;

public class PopupPVEStart : GUIPage
{
    /// <summary>
    /// Inspector layout values. Items stack downward by m_fItemHeight and are shifted left by
    /// m_fSpacingX.
    /// </summary>
    public float m_fItemWidth;
    public float m_fItemHeight;
    public float m_fSpacingX;
    public int m_nAlignAmount;

    /// <summary>
    /// Local position of the first slot: top of the scroll panel minus half an item. For example, a
    /// panel 400 high with items 80 high gives y = 160.
    /// </summary>
    protected Vector3 m_squareOne;
    private UIScrollView m_uiFriendList;
    
    private UnitLineup m_unitLineup;
    private UILabel m_uiDungeonName;
    private UILabel m_uiPartyName;
    private UILabel m_uiEmpty;

    private UILabel m_uiKeyCnt;
    private UIButtonMessage m_uiBtnMsg;

    private Transform trFriendList;
    private Transform trKeyAdv;
    private Transform trKeyWeekly;
    
    /// <summary>
    /// Maps a colleague's account UID to its index in mListFriendSlot. Both Toggle methods depend
    /// on it to find slots, and it is emptied only by ClearList.
    /// </summary>
    private Dictionary<long, int> dicKeyAccountUID = new Dictionary<long, int>();
    private List<FriendHelperItem> mListFriendSlot = new List<FriendHelperItem>();

    public void Awake()
    {
        Info.puPVEStart = this;

        InitSelectUnit();

        Transform trPartyList = transform.FindChild("PartyList");
        m_uiDungeonName = Any.GetChild<UILabel>(trPartyList, "dungeon");
        m_uiPartyName = Any.GetChild<UILabel>(trPartyList, "partyName");

        m_unitLineup = GUIMgr.single.Create(GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
        m_unitLineup.transform.parent = trPartyList.transform;
        m_unitLineup.transform.localScale = new Vector3(1f, 1f, 1f);
        m_unitLineup.transform.localPosition = new Vector3(0f, -15f, 0f);

        trFriendList = transform.FindChild("FriendList");
        Transform draggablePanel = trFriendList.FindChild("DraggablePanel");
        if (draggablePanel != null)
        {
            draggablePanel = draggablePanel.FindChild("UIDraggablePanel");
            UIPanel uiPanel = draggablePanel.GetComponent<UIPanel>();
            m_squareOne = new Vector3(0f, uiPanel.height / 2f - m_fItemHeight / 2f, 0f);
        }

        if (draggablePanel != null)
        {
            m_uiFriendList = draggablePanel.gameObject.GetComponent<UIScrollView>();
            m_uiFriendList.numMaintainActivate = 5;
        }

        m_uiEmpty = Any.GetChild<UILabel>(trFriendList, "empty");

        if (trFriendList)
        {
            Transform trPVEStart = trFriendList.FindChild("PVEStart");
            if (trPVEStart)
            {
                trKeyAdv = trPVEStart.FindChild("keyAdv");
                trKeyWeekly = trPVEStart.FindChild("keyWeekly");
                m_uiKeyCnt = Any.GetChild<UILabel>(trPVEStart, "keycnt");
            }
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Selections are reset on every open, so nothing chosen on a previous visit carries into
        // the new colleague request.
        InitSelectUnit();

        // At most one key icon shows: the adventure one or the weekly (Dim) one. Every other
        // dungeon type hides both.
        if (trKeyAdv != null && trKeyWeekly != null)
        {
            trKeyAdv.gameObject.SetActive(Info.m_eCurDunType == JDict.EDunType.eDunAdv);
            trKeyWeekly.gameObject.SetActive(Info.m_eCurDunType == JDict.EDunType.eDunDim);
        }

        if (m_uiPartyName != null)
        {
            m_uiPartyName.text = Info.GetCurPartyStr();
        }
        
        // Adventure is the default colleague-list type. Only guild raid and world boss change it,
        // and only they overwrite the key count label with played / max joins, such as 2 / 5.
        JDict.EDunCollType eDunColleType = JDict.EDunCollType.eDunCollAdv;
        if (Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid)
        {
            if (Info.pgGuildRaid != null)
            {
                byte playCnt = Info.pgGuildRaid.GetPlayCnt();
                byte maxCnt = JData.Settings.m_jDictStaticInfo.m_byMaxJoinCount;
                m_uiKeyCnt.text = playCnt + " / " + maxCnt;
            }
            eDunColleType = JDict.EDunCollType.eDunCollGuildRaid;
        }
        else if (Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
        {
            if (Info.pgPVEList != null)
            {
                byte playCnt = Info.pgPVEList.GetWorldBossPlayCnt();
                byte maxCnt = JData.Statics.m_byWorldBossMaxJoinCount;
                m_uiKeyCnt.text = playCnt + " / " + maxCnt;
            }
            eDunColleType = JDict.EDunCollType.eDunCollWorldBoss;
        }

        JNetSys.JNetClient.Obj.ColleagueList_REQ((byte)eDunColleType);
    }

    private void InitSelectUnit()
    {
        // -1 means no helper is selected; SelectFriend and ToggleFriendSlot both test for it.
        Info._selectPVEFriendAccountUID = -1;
        Info.m_jCollegeUnit = null;
        Info.m_listSelExternUserUID.Clear();
        Info.m_listExternCollegeUnit.Clear();
    }

    public override void OnFocus()
    {
        base.OnFocus();
        
        m_unitLineup.SetParty();
        m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);

        // check tuto
        short sCurSelDunID = -1;
        if (Info.m_eCurDunType == JDict.EDunType.eDunAdv)
        {
            sCurSelDunID = Info.m_sCurSelectedDunID;
        }
        else if (Info.m_eCurDunType == JDict.EDunType.eDunDim)
        {
            sCurSelDunID = Info.m_sCurSelectedWeeklyDunID;
        }
        else if (Info.m_eCurDunType == JDict.EDunType.eDunBoss)
        {
            sCurSelDunID = Info.m_sCurSelectedBossDunID;
        }
        else if (Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
        {
            sCurSelDunID = JData.Dungeon.GetDunID(Info.m_eCurDunType);
        }

        JDict.JDictDungeonInfo jDictDungeonInfo = new JDict.JDictDungeonInfo();
        if (JData.Dungeon.GetDungeon(sCurSelDunID, out jDictDungeonInfo))
        {
            string strChapter = string.Empty;
            if (Info.m_eCurDunType == JDict.EDunType.eDunAdv)
            {
                // Only adventure dungeons get a bracketed chapter prefix before the name.
                strChapter = "[" + jDictDungeonInfo.m_strChapter + "] ";
            }
            m_uiDungeonName.text = strChapter + jDictDungeonInfo.m_strName;

            // 일반 던전에서 속성 불일치하면 tuto
            if (jDictDungeonInfo.m_eDunType == JDict.EDunType.eDunAdv)
            {
                if (jDictDungeonInfo.eAttr != JDict.EUnitAttr.eGREEN &&
                    jDictDungeonInfo.eAttr != JDict.EUnitAttr.eNONE)
                {
                    // PVE속성 다를시 튜토리얼
                    SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eDiffAttrPVE);
                }

                // The slot count comes from the last RefreshFriendList, so this check sees no
                // helpers until that has run since the last close.
                if (mListFriendSlot.Count > 0)
                {
                    // PVE도움 유닛캐로셀 튜토리얼
                    SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eFriendPVE);
                }
            }
        }

        if (trFriendList != null)
        {
            // The start button is looked up on each focus, and SetButtonEnable relies on this
            // lookup having found it.
            m_uiBtnMsg = Any.GetChild<UIButtonMessage>(trFriendList, "PVEStart");
            if (m_uiBtnMsg != null)
            {
                string strBtnMsg = string.Empty;
                // Types without a case, such as boss dungeons, leave the event key empty.
                switch (Info.m_eCurDunType)
                {
                    case JDict.EDunType.eDunAdv: strBtnMsg = "pve_start"; break;
                    case JDict.EDunType.eDunDim: strBtnMsg = "weekly_start"; break;
                    case JDict.EDunType.eDunGuildRaid: strBtnMsg = "start_guild_raid"; break;
                    case JDict.EDunType.eDunWorldBoss: strBtnMsg = "start_world_boss"; break;
                }

                m_uiBtnMsg.SetEventKey(strBtnMsg);
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        Info.m_sReserveDunID = -1;
        ClearList();
    }

    public void RefreshFriendList()
    {
        int index = 0;

        // 콜리지유저 기본 유닛 리스트 등록
        foreach (JClass.JCollegueInfo item in Info.m_listPVECollegueList)
        {
            // A new slot is created only when the list outgrows the existing ones. A slot already
            // at this index is reused and just receives the new colleague.
            if (index >= mListFriendSlot.Count)
            {
                float posx = m_squareOne.x;
                // Example: with m_squareOne.y 160 and items 80 high, index 2 sits at y 0.
                float posy = m_squareOne.y - (m_fItemHeight * index);

                GameObject itemHelper = GUIMgr.single.Create(GUIContainer.single.GetGUI("FriendHelperItem"));
                itemHelper.name = "{index:" + index + "}";
                itemHelper.transform.parent = m_uiFriendList.transform;
                itemHelper.transform.localPosition = new Vector3(posx - m_fSpacingX, posy, 0f);
                // Attaching a drag component to each item lets the list scroll when a drag starts
                // on an item.
                itemHelper.AddComponent<UIDragScrollView>().scrollView = m_uiFriendList;

                mListFriendSlot.Add(itemHelper.GetComponent<FriendHelperItem>());
            }

            mListFriendSlot[index].collegue = item;

            // 아차하면 중복체크할 수 있어 dic를파서 index확인함
            int nKeyIndex = -1;
            // On a repeated UID the first index is kept, so a later duplicate still gets a slot
            // but cannot be reached through the dictionary. Entries persist across refreshes until
            // ClearList, so a UID already mapped keeps its earlier index.
            if (dicKeyAccountUID.TryGetValue(item.m_nAccountUID, out nKeyIndex))
            {
                // 키가 중복
                // 무시
            }
            else
            {
                dicKeyAccountUID.Add(item.m_nAccountUID, index);
            }

            index++;
        }

        // Leftover slots from a longer earlier list are destroyed from the end backward, so
        // RemoveAt never shifts an index the loop still has to visit.
        if (index < mListFriendSlot.Count)
        {
            for (int i = mListFriendSlot.Count - 1; i >= index; i--)
            {
                if (mListFriendSlot[i] != null)
                {
                    Destroy(mListFriendSlot[i].gameObject);
                }
                mListFriendSlot.RemoveAt(i);
            }
        }

        // The empty notice is switched only when its current state differs from what the slot
        // count requires.
        if (mListFriendSlot.Count <= 0 && !m_uiEmpty.gameObject.activeSelf)
        {
            m_uiEmpty.gameObject.SetActive(true);
        }
        else if (mListFriendSlot.Count > 0 && m_uiEmpty.gameObject.activeSelf)
        {
            m_uiEmpty.gameObject.SetActive(false);
        }
    }

    private void ClearList()
    {
        if (m_uiFriendList == null)
            return;

        if (mListFriendSlot.Count > 0)
        {
            mListFriendSlot.Clear();
        }

        if (dicKeyAccountUID.Count > 0)
        {
            dicKeyAccountUID.Clear();
        }

        // Destroys every child of the scroll view, not only tracked slots. Destroy takes effect at
        // the end of the frame, so childCount stays stable during the loop.
        for (int i = 0; i < m_uiFriendList.transform.childCount; i++)
        {
            Destroy(m_uiFriendList.transform.GetChild(i).gameObject);
        }
    }

    public void RefreshUnitLineup()
    {
        m_uiPartyName.text = Info.GetCurPartyStr();
        m_unitLineup.SetParty();
    }

    public void SelectFriend(float keyvalue)
    {
        // The key arrives as a float from the UI message and is truncated to an int account UID.
        int nAccUID = (int)keyvalue;
        // Single choice. Clicking the selected helper deselects it; clicking another first turns
        // the old one off. Example: with 7 selected, clicking 9 turns 7 off and 9 on; clicking 7
        // again turns it off and leaves -1.
        if (Info._selectPVEFriendAccountUID != -1)
        {
            ToggleFriendSlot(Info._selectPVEFriendAccountUID, false);
            if (Info._selectPVEFriendAccountUID == nAccUID)
            {
                Info._selectPVEFriendAccountUID = -1;
                return;
            }
        }

        if (Info._selectPVEFriendAccountUID != nAccUID )
        {
            Info._selectPVEFriendAccountUID = nAccUID;
            ToggleFriendSlot(nAccUID, true);
        }
    }
    
    public void SelectExternUser(float keyvalue)
    {
        int nAccUID = (int)keyvalue;
        // The first pick skips the cap check.
        if (Info.m_listSelExternUserUID.Count == 0)
        {
            Info.m_listSelExternUserUID.Add(nAccUID);
            ToggleExternUserSlot(nAccUID, true);
        }
        else
        {
            bool bSelect = true;
            int nFindIndex = -1;
            for (int i = 0; i < Info.m_listSelExternUserUID.Count; i++)
            {
                if (Info.m_listSelExternUserUID[i] == nAccUID)
                {
                    bSelect = false;
                    nFindIndex = i;
                    break;
                }
            }

            if (bSelect)
            {
                // For dungeon types other than guild raid and world boss, maxUser stays 0. That
                // never equals the non-empty count here, so no cap applies.
                byte maxUser = 0;
                string strMsg = string.Empty;
                if (Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid)
                {
                    maxUser = JData.Statics.m_byGuildRaidJoinMaxUser;
                    strMsg = "UI0601";
                }
                else if (Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                {
                    maxUser = JData.Statics.m_byWorldBossJoinMaxUser;
                    strMsg = "UI0735";
                }
                // At the cap the new pick is refused and a message box shows the limit.
                if (maxUser == Info.m_listSelExternUserUID.Count)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR(strMsg, maxUser.ToString()));
                    return;
                }

                Info.m_listSelExternUserUID.Add(nAccUID);
            }
            else
            {
                // 선택해제
                Info.m_listSelExternUserUID.RemoveAt(nFindIndex);
            }

            ToggleExternUserSlot(nAccUID, bSelect);
        }
    }

    public void ToggleFriendSlot(long nFriendUID, bool bSelect)
    {
        if (nFriendUID == -1)
            return;

        int nReFriend = -1;
        if (!dicKeyAccountUID.TryGetValue(nFriendUID, out nReFriend))
        {
            Debug.LogError("Cannot found friend index! " + nFriendUID);
            return;
        }

        mListFriendSlot[nReFriend].select = bSelect;

        // nickHelper takes the toggled slot's nick whether the slot is being selected or
        // deselected.
        Info.nickHelper = mListFriendSlot[nReFriend].nick;
    }
    
    public void ToggleExternUserSlot(long nExternUserUID, bool bSelect)
    {
        if (nExternUserUID == -1)
            return;

        int nReFriend = -1;
        if (!dicKeyAccountUID.TryGetValue(nExternUserUID, out nReFriend))
        {
            Debug.LogError("Cannot found friend index! " + nExternUserUID);
            return;
        }

        // Every still-selected slot is renumbered by its position in the list, so removals close
        // the gap. Example: for the list 5, 8, 3 with 8 removed, 5 gets turn 0 and 3 gets turn 1,
        // while 8 gets -1 below.
        for (int i = 0; i < Info.m_listSelExternUserUID.Count; i++)
        {
            int acc = Info.m_listSelExternUserUID[i];
            int nIndex = -1;

            if (!dicKeyAccountUID.TryGetValue(acc, out nIndex))
                continue;

            mListFriendSlot[nIndex].RefreshSelectTurn(i, true);
        }

        if (!bSelect)
        {
            mListFriendSlot[nReFriend].RefreshSelectTurn(-1, bSelect);
        }

        mListFriendSlot[nReFriend].select = bSelect;

        Info.nickHelper = mListFriendSlot[nReFriend].nick;
    }

    public void SetButtonEnable(bool bEnable)
    {
        m_uiBtnMsg.ButtonEnable(bEnable);
    }
}
