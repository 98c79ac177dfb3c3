/*
 * Turns button events from the PvE list screen into game actions for story dungeons, weekly
 * dungeons, boss battles and the world boss. Awake looks up the page component, then registers one
 * handler per event name; OnDestroy unregisters the same names. Most handlers follow one pattern:
 * read arguments from key.cmds or key.values, update shared selection state on Info, and check the
 * lineup, inventory space and currencies. Each check that fails shows a message box and stops. If
 * all pass, the handler sends a request through JNetClient or opens a popup. Boss handlers share
 * Info.m_nReserveBossUID: EventBossReady sets it before EventBossStart reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using ContainerSys;

namespace EventSys
{
	public class DispatcherPVEList : DispatcherPopup {

		/// <summary>
		/// Cached from the default page in _init. Handlers that use it do nothing when it is null,
		/// except the two world boss entry handlers.
		/// </summary>
		private PagePVEList						pagePve = null;

		public DispatcherPVEList()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			_init();
		}

		/// <summary>
		/// Must run after base.Awake() so that m_defaultPage is already available. Any name added
		/// here also needs a matching UnregisterRunable call in OnDestroy.
		/// </summary>
		void _init()
		{
			pagePve = m_defaultPage.GetComponent<PagePVEList>();

			EventKey.RegisterRunable("pve_start", EventPveStart);
			EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
			EventKey.RegisterRunable("change_diff", EventChangeDiff);
			EventKey.RegisterRunable("select_pve", EventSelectPVE);

			EventKey.RegisterRunable("boss_ready", EventBossReady);
			EventKey.RegisterRunable("boss_start", EventBossStart);

			EventKey.RegisterRunable("boss_summon", EventBossSummon);
			EventKey.RegisterRunable("boss_list_refresh", EventBossListRefresh);
			EventKey.RegisterRunable("boss_list_refresh_confirm", EventBossListRefreshConfirm);
			EventKey.RegisterRunable("boss_reward", EventBossGetReward);
			EventKey.RegisterRunable("boss_record_list", EventBossRecordList);

			EventKey.RegisterRunable("weekly_start", EventWeeklyStart);
			EventKey.RegisterRunable("change_diff_weekly", EventChangeDiffWeekly);

			EventKey.RegisterRunable("select_tab_worldboss", EventSelectTabWorldBoss);
			EventKey.RegisterRunable("ready_world_boss", EventReadyGuildRaid);
			EventKey.RegisterRunable("start_world_boss", EventStartWorldBoss);
			EventKey.RegisterRunable("show_tooltip_world_boss", EventShowTooltipWorldBoss);

			EventKey.RegisterRunable("visit_user", EventVisitUser);
			EventKey.RegisterRunable("friend_select", EventFriendSelect);
		}

		protected override void Start()
		{
			base.Start();

			MusicContainer.single.Play(MusicContainer.MusicName.Serious);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("pve_start");
			EventKey.UnregisterRunable("change_party_idx");
			EventKey.UnregisterRunable("change_diff");
			EventKey.UnregisterRunable("select_pve");

			EventKey.UnregisterRunable("boss_ready");
			EventKey.UnregisterRunable("boss_start");

			EventKey.UnregisterRunable("boss_summon");
			EventKey.UnregisterRunable("boss_list_refresh");
			EventKey.UnregisterRunable("boss_list_refresh_confirm");
			EventKey.UnregisterRunable("boss_reward");
			EventKey.UnregisterRunable("boss_record_list");

			EventKey.UnregisterRunable("weekly_start");
			EventKey.UnregisterRunable("change_diff_weekly");

			EventKey.UnregisterRunable("select_tab_worldboss");  // 월드보스 탭
			EventKey.UnregisterRunable("ready_world_boss");  // 월드보스  참여 버튼
			EventKey.UnregisterRunable("start_world_boss");  // 월드보스 시작
			EventKey.UnregisterRunable("show_tooltip_world_boss");

			EventKey.UnregisterRunable("visit_user");
			EventKey.UnregisterRunable("friend_select");
		}
    
        /// <summary>
        /// Moves the selected lineup index in a cycle. Going right with byMaxLineupCount 5 turns
        /// index 4 into 5, which resets to 0. Going left from 0 gives 255, which is mapped to 4.
        /// The lineup view is then refreshed on whichever popup is current.
        /// </summary>
        void EventChangePartyIdx(Transform transUnit, EventKey key)
		{
			if (key.cmds[0] == "right") {
				Info.m_byteSelectedParty++;
				
				if (Info.m_byteSelectedParty >= Info.byMaxLineupCount) {
					Info.m_byteSelectedParty = 0;	
				}
			} else if (key.cmds[0] == "left") {
				Info.m_byteSelectedParty--;
				
				if (Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255) {
					Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);	
				}
			}
			
			GUIPage curPage = SceneSys.JPage.obj.GetCurPage();
			if (curPage.GetComponent<PopupPVEStart>() != null)
				curPage.GetComponent<PopupPVEStart>().RefreshUnitLineup();
			else if (curPage.GetComponent<PopupBossReady>() != null)
				curPage.GetComponent<PopupBossReady>().RefreshUnitLineup();
			else
				Debug.LogError("Invalid page request! ");
		}
    
        /// <summary>
        /// An unknown command leaves the difficulty at easy. Choosing the difficulty that is
        /// already selected returns before the dungeon list is rebuilt.
        /// </summary>
        void EventChangeDiff(Transform transUnit, EventKey key)
		{
			JDict.EDunLv	nSelectDiff = JDict.EDunLv.eDUN_EASY;
			
			switch (key.cmds[0])
			{
				case "easy": 		nSelectDiff = JDict.EDunLv.eDUN_EASY;	break;
				case "normal": 		nSelectDiff = JDict.EDunLv.eDUN_NORMAL; break;
				case "hard": 		nSelectDiff = JDict.EDunLv.eDUN_DIFFICULT; break;
				case "veryhard":    nSelectDiff = JDict.EDunLv.eDUN_VERYDIFFICULT; break;
			}

			if (nSelectDiff == Info.m_eCurSelectedDunDiff)
				return;

			Info.m_eCurSelectedDunDiff = nSelectDiff;

			// 스토리 던전은 최대 챕터까지만 개방 됨. 챕터 4는 EX 던젼 개념임. 

			JDict.EDunChapter	eMaxChap = JDict.EDunChapter.eDUN_CHAP3;

			// A difficulty whose numeric value is below the account's progress level counts as
			// passed. Its focus goes to the last dungeon of chapter 3, or to 0 if that chapter has
			// no data. Otherwise the focus goes to the account's current progress dungeon.
			if((byte)Info.m_eCurSelectedDunDiff < Info.jAccountInfo.m_byDunProgressLv)
			{
				JDict.JDictDunChapterInfo	dunChap = new JDict.JDictDunChapterInfo();
				
				if(JData.Dungeon.m_dictDunChapterInfo.TryGetValue(eMaxChap, out dunChap))
				{
                    Info.m_sCurSelectedDunID = dunChap.m_listDunID[dunChap.m_listDunID.Count - 1];
				}
				else
				{
					Info.m_sCurSelectedDunID = 0;
				}
			}
			else
			{
				Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;
			}

			PagePVEList		pagePVE = SceneSys.JPage.obj.GetPageComponent<PagePVEList>();

			if (pagePVE != null)
			{
				// The list is cleared and rebuilt before focusing, so the focus lands on entries
				// built for the new difficulty.
				pagePVE.ClearDungeonList();
				pagePVE.RefreshDungeonList();
				pagePVE.FocusToCurDun();
			}
			else
			{
				Debug.LogError("Invalid page request!");
			}
		}
    
		/// <summary>
		/// The checks run in order: a lineup exists for the selected party, it holds at least one
		/// unit, the unit and item inventories are below their limits, and there is enough
		/// adventure compass for the chosen dungeon and difficulty. Only the first check that fails
		/// shows its message.
		/// </summary>
		void EventPveStart(Transform transUnit, EventKey key)
		{
			// unit dec이 선택 되어 있는지 확인

			Dictionary<long, JClass.JUnitDequeInfo>	mapUnitinfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out mapUnitinfo) == false)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}

			if (mapUnitinfo.Count <= 0) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}

			if (Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
				return;
			}
			
			if (Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0013")));
				return;
			}

			short		sUseCompass = JData.Dungeon.GetUseCompass(Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff);

			if (Info.jAccountInfo.m_sAdvCompass < sUseCompass) {
                SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0380"), 3);
				return;
			}

			// Sends the dungeon, the difficulty as a byte and the chosen friend's account UID.
			JNetSys.JNetClient.Obj.PVEStart_REQ(Info.m_sCurSelectedDunID, (byte)Info.m_eCurSelectedDunDiff, Info._selectPVEFriendAccountUID);
		}
    
        /// <summary>
        /// Unknown commands fall back to the story list. Choosing the list type that is already
        /// shown does nothing.
        /// </summary>
        void EventSelectPVE(Transform transUnit, EventKey key)
		{
			if (pagePve != null)
			{
				PagePVEList.EListType	nListType = PagePVEList.EListType.eStroy;
				
				switch (key.cmds[0])
				{
					case "adventure":	nListType = PagePVEList.EListType.eStroy;	break;
					case "weekly":      nListType = PagePVEList.EListType.eWeekly;	break;
					case "boss":		nListType = PagePVEList.EListType.eBoss;	break;
					case "worldboss":	nListType = PagePVEList.EListType.eWorldBoss; break;
				}

				if (pagePve.GetCurListType() == nListType)
					return;

				pagePve.SetListType(nListType);
			}
		}
		
		/// <summary>
		/// long.Parse throws on text that is not numeric. The UID is stored before the popup opens,
		/// and EventBossStart later reads it from there.
		/// </summary>
		void EventBossReady(Transform transUnit, EventKey key)
		{
			Info.m_nReserveBossUID = long.Parse(key.cmds[0]);
			
			SceneSys.JPage.obj.OpenPopup("PopupBossReady");
		}
		
		void EventBossStart(Transform transUnit, EventKey key)
		{
			Dictionary<long, JClass.JUnitDequeInfo>	mapUnitinfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out mapUnitinfo) == false)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			
			if (mapUnitinfo.Count <= 0) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}
			
			// Only checks that at least one boss compass remains, not an amount worked out per
			// boss.
			if (Info.jAccountInfo.m_sBossCompass <= 0) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0225"));
				return;
			}
			
			// -1 means that no boss has been reserved through EventBossReady.
			if (Info.m_nReserveBossUID == -1) {
				Debug.LogError("m_nReserveBossUID is -1");
				return;
			}
			
			JNetSys.JNetClient.Obj.BossStart_REQ(Info.m_nReserveBossUID);
		}
		
		/// <summary>
		/// A summon timer above zero means a summon is still pending, so only a message is shown.
		/// The summon info panel is turned on in both cases.
		/// </summary>
		void EventBossSummon(Transform transUnit, EventKey key)
		{
			if (pagePve != null)
			{
				if (pagePve.GetCurSummonBossTime() > 0.0f) {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0192"));
				} else {
					JNetSys.JNetClient.Obj.BossSummon_REQ();
				}
				
				pagePve.ActiveSummonInfo(true);
			}
		}
		
		/// <summary>
		/// Asks for confirmation with the gold cost filled into the text. Answering yes raises
		/// "boss_list_refresh_confirm", which EventBossListRefreshConfirm handles.
		/// </summary>
		void EventBossListRefresh(Transform transUnit, EventKey key)
		{
            string strMsg = Strings.GetSTR("UI0256", JData.Settings.GetBossRenewGold().ToString());
			
            SceneSys.JPage.obj.MsgBoxYesorNo(strMsg, "boss_list_refresh_confirm");
		}

		/// <summary>
		/// Checks the gold again at confirm time. If it falls short, the open message box is
		/// destroyed before the shop prompt is shown.
		/// </summary>
		void EventBossListRefreshConfirm(Transform transUnit, EventKey key)
		{
			if (Info.jAccountInfo.m_nGold < JData.Settings.GetBossRenewGold()) {
				SceneSys.JPage.obj.DestroyPopup("PopupMsgBoxOK");
                SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold);
				return;
			}

			JNetSys.JNetClient.Obj.BossListRenew_REQ();
		}
		
		/// <summary>
		/// Claiming is blocked when either inventory is at its limit. cmds[0] holds the boss UID as
		/// text.
		/// </summary>
		void EventBossGetReward (Transform transUnit, EventKey key)
		{
			if (Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN || 
				Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN) 
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0196"));
				return;
			}

			JNetSys.JNetClient.Obj.BossGetReward_REQ(long.Parse(key.cmds[0]));
		}

		/// <summary>
		/// The UID is only passed on when the popup has a PopupBossRecord component.
		/// </summary>
		void EventBossRecordList (Transform transUnit, EventKey key)
		{
            GUIPage popup = SceneSys.JPage.obj.OpenPopup("PopupBossRecord");
            PopupBossRecord kPopup = popup.GetComponent<PopupBossRecord>();
            if (kPopup)
            {
                kPopup.SetBossUID(long.Parse(key.cmds[0]));
            }
		}
    
        /// <summary>
        /// cmds[0] is the numeric user id and cmds[1] is the nickname. The nickname is stored
        /// before the request is sent.
        /// </summary>
        void EventVisitUser(Transform transUnit, EventKey key)
        {
          Info.m_strVisitNick       = key.cmds[1];

			JNetSys.JNetClient.Obj.Visit_REQ(int.Parse(key.cmds[0]));
        }

        void EventFriendSelect(Transform transUnit, EventKey key)
        {
			PopupPVEStart 		kPagePopup = SceneSys.JPage.obj.GetPageComponent<PopupPVEStart>();

			if (kPagePopup != null)
			{
				if (Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
					 kPagePopup.SelectExternUser(key.values[0]);    // 월드보스에서는 여러명 선택 가능 함.
				else
					 kPagePopup.SelectFriend(key.values[0]);
			}
        }

		/// <summary>
		/// Needs at least 3 free slots in each inventory. With a limit of 100 and 98 units held,
		/// 100 - 98 = 2, so the start is blocked.
		/// </summary>
		void EventWeeklyStart(Transform transUnit, EventKey key)
		{
			// unit dec이 선택 되어 있는지 확인
			
			Dictionary<long, JClass.JUnitDequeInfo>	mapUnitinfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out mapUnitinfo) == false)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			
			if (mapUnitinfo.Count <= 0) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}
			
			if (JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count < 3) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
				return;
			}
			
			if (JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count < 3) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0025")));
				return;
			}
			
			// Uses the weekly dungeon ID, but the difficulty field is the same one that story
			// dungeons use.
			short		sUseCompass = JData.Dungeon.GetUseCompass(Info.m_sCurSelectedWeeklyDunID, Info.m_eCurSelectedDunDiff);
			
			if (Info.jAccountInfo.m_sDIMCompass < sUseCompass) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0057") + " " + Strings.GetSTR("UI0380"));
				return;
			}

            JNetSys.JNetClient.Obj.DIMStart_REQ(Info.m_sCurSelectedWeeklyDunID, (byte)Info.m_eCurSelectedDunDiff, Info._selectPVEFriendAccountUID);
		}


		/// <summary>
		/// Unlike EventChangeDiff, this has no early return for an unchanged difficulty and leaves
		/// the selected dungeon alone. It only relabels the difficulty name on the page.
		/// </summary>
		void EventChangeDiffWeekly(Transform transUnit, EventKey key)
		{
			JDict.EDunLv	nSelectDiff = JDict.EDunLv.eDUN_EASY;
			
			switch (key.cmds[0])
			{
				case "easy": 		nSelectDiff = JDict.EDunLv.eDUN_EASY;	break;
				case "normal": 		nSelectDiff = JDict.EDunLv.eDUN_NORMAL; break;
				case "hard": 		nSelectDiff = JDict.EDunLv.eDUN_DIFFICULT; break;
				case "veryhard":    nSelectDiff = JDict.EDunLv.eDUN_VERYDIFFICULT; break;
			}


			Info.m_eCurSelectedDunDiff = nSelectDiff;

			var			pagePVEList = SceneSys.JPage.obj.GetPageComponent<PagePVEList>();
			if (pagePVEList != null)
			{
				pagePVEList.ChangeDiffName();
			}
		}

		/// <summary>
		/// An unknown command keeps eMax. That value is still passed to ChangeWorldBossTab unless
		/// it matches the current tab.
		/// </summary>
		void EventSelectTabWorldBoss(Transform transUnit, EventKey key)
		{
			if (pagePve != null)
			{
				GroupWorldBoss.ETabType	nTabType = GroupWorldBoss.ETabType.eMax;

				switch (key.cmds[0])
				{
					case "info":   nTabType = GroupWorldBoss.ETabType.eInfo;  break;
					case "rank":   nTabType = GroupWorldBoss.ETabType.eRank;  break;
					case "reward": nTabType = GroupWorldBoss.ETabType.eReward;break;
				}
				
				if (pagePve.GetWorldBossCurTabType() == nTabType)
					return;
				
				pagePve.ChangeWorldBossTab(nTabType);
			}
		}

		/// <summary>
		/// Registered as "ready_world_boss". It stops once the play count equals the maximum join
		/// count, and otherwise opens the start popup.
		/// </summary>
		void EventReadyGuildRaid(Transform transUnit, EventKey key)
		{
			if(pagePve.GetWorldBossPlayCnt() == JData.Statics.m_byWorldBossMaxJoinCount)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0595"));
				return;
			}

			SceneSys.JPage.obj.OpenPopup("PopupPVEStart");	  // 월드보스 정보.		
		}


		void EventStartWorldBoss(Transform transUnit, EventKey key)
		{
			// unit dec이 선택 되어 있는지 확인
			
			Dictionary<long, JClass.JUnitDequeInfo>	mapUnitinfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out mapUnitinfo) == false)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			
			if (mapUnitinfo.Count <= 0) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}

			if (pagePve.GetWorldBossPlayCnt() == JData.Statics.m_byWorldBossMaxJoinCount)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0595"));
				return;
			}

			// Sends the list of selected outside users rather than a single friend UID.
			JNetSys.JNetClient.Obj.WorldBossStart_REQ(Info.m_listSelExternUserUID);  
		}

		/// <summary>
		/// Passes the pressed transform so the page can place the tooltip against it.
		/// </summary>
		void EventShowTooltipWorldBoss(Transform transUnit, EventKey key)
		{
			if (pagePve != null)
			{
				pagePve.ShowTooltipWorldBoss(transUnit);
			}
		}
	}  
}
