/*
 * Runs the home screen's UI events: a fixed set of string event names is bound to handler methods
 * in Awake and each of those names is unbound again in OnDestroy. Start plays the lobby music.
 * Each handler reads its arguments from the EventKey it receives, either string commands in cmds
 * or numbers in values. It then sends a network request through JNetClient, updates a page reached
 * through JPage or the shared Info state (puOption, pgHome), or opens another scene. Several
 * handlers return without acting when the page they need is null.
 */
using UnityEngine;
using JNetSys;

namespace EventSys
{
    public class DispatcherHome : DispatcherPopup
    {
        public DispatcherHome() : base() { }
	
		protected override void Awake()
        {
			base.Awake();

            // Registration follows base.Awake, so the handlers are bound before Start runs and
            // before any of them can be raised.
            _init();
		}
		
		protected override void Start()
        {
			base.Start();
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
		}
		
		/// <summary>
		/// Keep each name here paired with an identical UnregisterRunable call in OnDestroy, since
		/// the names are matched only as strings.
		/// </summary>
		void _init()
        {
			EventKey.RegisterRunable("receive_post"      , new CallEvent(EventReceivePost));
			EventKey.RegisterRunable("receive_post_all"  , new CallEvent(EventReceiveAllPost));      
			EventKey.RegisterRunable("select_post_tab"   , new CallEvent(EventSelectPostTab));
			EventKey.RegisterRunable("sort_post"         , new CallEvent(EventSortPost));
			EventKey.RegisterRunable("achieve_open"      , new CallEvent(EventAchieveOpen));
			EventKey.RegisterRunable("achieve_next"      , new CallEvent(EventNextAchieve));
			EventKey.RegisterRunable("change_option_tab" , new CallEvent(EventChangeOptionTab));
			EventKey.RegisterRunable("view_detail_notice", new CallEvent(EventViewDetailNotice));
			EventKey.RegisterRunable("view_banner"       , new CallEvent(EventViewBanner));
			EventKey.RegisterRunable("view_notice_list"  , new CallEvent(EventViewNoticeList));
			EventKey.RegisterRunable("check_option"      , new CallEvent(EventCheckOption));
			
			EventKey.RegisterRunable("write_review"      , new CallEvent(EventWriteReview));
			EventKey.RegisterRunable("write_review_cancel", new CallEvent(EventWriteReviewCancel));
			EventKey.RegisterRunable("fast_battle_remain_time", new CallEvent(EventFaseBattleRemainTime));
			EventKey.RegisterRunable("guild_buff_remain_time", new CallEvent(EventGuildBuffRemainTime));
			
			EventKey.RegisterRunable("show_coupon_web_view", new CallEvent(EventCouponShowWebView));
			EventKey.RegisterRunable("page_open_guild_raid", new CallEvent(EventPageOpenGuildRaid));
			EventKey.RegisterRunable("page_open_world_boss", new CallEvent(EventPageOpenWorldBoss));
			
			// These names form two-step flows: unregister_naver opens a yes/no box that raises
			// confirm_unregister_naver when confirmed.
			EventKey.RegisterRunable("logout_naver", new CallEvent(EventLogOutNaver));
			EventKey.RegisterRunable("unregister_naver", new CallEvent(EventUnRegisterNaver));
			EventKey.RegisterRunable("confirm_logout_naver", new CallEvent(EventConfirmLogOutNaver));
			EventKey.RegisterRunable("confirm_unregister_naver", new CallEvent(EventConfirmUnRegisterNaver));
			
			EventKey.RegisterRunable("show_google_service" , new CallEvent(EventSHowGoogleService));
			EventKey.RegisterRunable("show_google_achieve", new CallEvent(EventShowGoogleAchieve));
			EventKey.RegisterRunable("show_google_leaderboard", new CallEvent(EventShowGoogleLeaderBoard));
		}
		
		#region OVERRIDE
		/// <summary>
		/// Removes exactly the set of names that _init registers.
		/// </summary>
		protected override void OnDestroy()
        {
			base.OnDestroy();

            EventKey.UnregisterRunable("receive_post");
            EventKey.UnregisterRunable("receive_post_all");
			EventKey.UnregisterRunable("select_post_tab");
			EventKey.UnregisterRunable("sort_post");
			
			EventKey.UnregisterRunable("achieve_open");
			EventKey.UnregisterRunable("achieve_next");
			
			EventKey.UnregisterRunable("change_option_tab");
			EventKey.UnregisterRunable("view_detail_notice");
			EventKey.UnregisterRunable("view_banner");
			EventKey.UnregisterRunable("view_notice_list");
			EventKey.UnregisterRunable("check_option");
			
			EventKey.UnregisterRunable("write_review");
			EventKey.UnregisterRunable("write_review_cancel");
			EventKey.UnregisterRunable("fast_battle_remain_time");
			EventKey.UnregisterRunable("guild_buff_remain_time");
			
			EventKey.UnregisterRunable("show_coupon_web_view");
			EventKey.UnregisterRunable("page_open_guild_raid");
			EventKey.UnregisterRunable("page_open_world_boss");
			
			EventKey.UnregisterRunable("logout_naver");
			EventKey.UnregisterRunable("unregister_naver");
			EventKey.UnregisterRunable("confirm_logout_naver");
			EventKey.UnregisterRunable("confirm_unregister_naver");
			
			EventKey.UnregisterRunable("show_google_service");
			EventKey.UnregisterRunable("show_google_achieve");
			EventKey.UnregisterRunable("show_google_leaderboard");
		}
        #endregion

		#region OPTION
		void EventCheckOption(Transform transUnit, EventKey key)
		{
			// The first numeric value is cast to int and passed on without a range check here.
			Info.puOption.CheckOption( (int)key.values[0] );
		}
		#endregion
		
        #region POST
        /// <summary>
        /// cmds[0] is the post id and cmds[1] picks the request: "item" or "coupon". Any other kind
        /// does nothing, and long.Parse throws if the id is not numeric.
        /// </summary>
        void EventReceivePost(Transform transUnit, EventKey key)
        {
            if (key.cmds[1] == "item")
            {
                JNetClient.Obj.PostListReceipt_REQ(long.Parse(key.cmds[0]));
            }
            else if (key.cmds[1] == "coupon")
            {
                JNetClient.Obj.PostCouponPay_REQ(long.Parse(key.cmds[0]));
            }
        }

        void EventReceiveAllPost(Transform transUnit, EventKey key)
        {
            JNetClient.Obj.PostListReceiptAll_REQ();
        }

        /// <summary>
        /// An unknown tab name leaves eMax, which is still applied unless eMax is already the
        /// current type.
        /// </summary>
        void EventSelectPostTab(Transform transUnit, EventKey key)
        {
            PopupPostList pgList = SceneSys.JPage.obj.GetPageComponent<PopupPostList>();

            if (pgList != null)
            {
                PopupPostList.EListType eListType = PopupPostList.EListType.eMax;
                switch (key.cmds[0])
                {
                    case "item":
                        eListType = PopupPostList.EListType.eItem;
                        break;
                    case "coupon":
                        eListType = PopupPostList.EListType.eCoupon;
                        break;
                }

                // Returns when that tab is already showing, so SetListType only runs on a real
                // change.
                if(pgList.GetCurListType() == eListType)
                {
                    return;
                }

                pgList.SetListType(eListType);
            }
        }

        /// <summary>
        /// "reward" is applied once, and pressing it again does nothing. "time" toggles: from eTime
        /// it becomes eReverseTime, and from eReverseTime (or any other type) it becomes eTime. An
        /// unknown name sorts with eMax.
        /// </summary>
        void EventSortPost(Transform transUnit, EventKey key)
        {
            PopupPostList pgList = SceneSys.JPage.obj.GetPageComponent<PopupPostList>();

            if (pgList != null)
            {
                PopupPostList.ESortType eSortType = PopupPostList.ESortType.eMax;
                switch (key.cmds[0])
                {
                    case "reward":
                        if (pgList.GetCurSortType() == PopupPostList.ESortType.eReward)
                        {
                            return;
                        }

                        eSortType = PopupPostList.ESortType.eReward;
                        break;
                    case "time":
                        eSortType = PopupPostList.ESortType.eTime;
                        if (pgList.GetCurSortType() == PopupPostList.ESortType.eTime)
                        {
                            eSortType = PopupPostList.ESortType.eReverseTime;
                        }
                        break;
                }

                pgList.SortList(eSortType);
            }
        }
        #endregion

		#region ACHIVE
		void EventAchieveOpen(Transform transUnit, EventKey key)
		{
			SceneSys.SceneMgr.single.OpenScene("Achieve");
		}
		
		void EventNextAchieve(Transform transUnit, EventKey key)
		{
            GUIPage guiPage =SceneSys.JPage.obj.GetCurPage();

			// This is an exact runtime type comparison, so a subclass of PopupAchieveResult would
			// not pass.
			if(guiPage.GetType() != typeof(PopupAchieveResult) )
			{
				return;
			}

			((PopupAchieveResult)guiPage).ShowNext();
		}
		#endregion
		
		#region OPTION
		void EventChangeOptionTab(Transform transUnit, EventKey key)
		{
			if(Info.puOption == null)
			{
				return;
			}
			
			// Same mapping pattern as the post tabs: an unmatched name stays eMax.
			Info.EOptionTabType eOptionTabType = Info.EOptionTabType.eMax;
			switch(key.cmds[0])
			{
			case "option":
				eOptionTabType = Info.EOptionTabType.eOption;
				break;
			case "notice":
				eOptionTabType = Info.EOptionTabType.eNotice;
				break;
			case "comm":
				eOptionTabType = Info.EOptionTabType.eComm;
				break;
			}
			
			// Compares against the tab type stored in Info, not one read from the popup.
			if(Info.eCurOptionTabType == eOptionTabType)
			{
				return;
			}
			
			Info.puOption.ChangeTab(eOptionTabType);
		}
		
		void EventViewDetailNotice(Transform transUnit, EventKey key)
		{
			if(Info.puOption == null)
				return;
			
			// Notice details open only while the popup is in list view; cmds[0] is the notice
			// index.
			if(Info.puOption.showlist == false)
				return;
			
			int index = int.Parse(key.cmds[0]);
			
			Info.Notice n;
			// An index that ReadNotice rejects is ignored silently.
			if(false == Info.ReadNotice(index, out n) )
			{
				return;
			}
			
			Info.puOption.ViewDetail(n.title, n.contents);
		}
		
		void EventViewBanner(Transform transUnit, EventKey key)
		{
			if(Info.puOption == null)
				return;
			
			if(Info.puOption.showlist == false)
				return;
			
			int index = int.Parse(key.cmds[0]);
			
			Info.Banner b;
			if(false == Info.ReadBanner(index, out b) )
			{
				return;
			}
			
			if( b.link.ToLower().IndexOf("http://") > -1 || b.link.ToLower().IndexOf("https://") > -1) 
			{
				Application.OpenURL(b.link);
				return;
			}
			
			// A link without a scheme is shown as the detail title inside the popup instead.
			Info.puOption.ViewDetail(b.link, b.contents);
		}
		
		void EventViewNoticeList(Transform transUnit, EventKey key)
		{
			if(Info.puOption == null)
				return;
			
			Info.puOption.ViewList();
		}
		#endregion	

		#region review
		/// <summary>
		/// Stores the time since the level loaded and sets Check_review to 2 before opening the
		/// store review page. The URL opens even when pgHome is null.
		/// </summary>
		void EventWriteReview(Transform transUnit, EventKey key)
		{
			if(Info.pgHome != null)
			{
				Info.pgHome.timeToReview = Time.timeSinceLevelLoad;
				Info.pgHome.Check_review = 2;
			}
			
			Application.OpenURL( BundleHelper.GetReviewPath() ) ;
		}
		
		/// <summary>
		/// Resets the page flag to 0 and saves 2 under "check_review" in PlayerPrefs, so the choice
		/// persists beyond this session.
		/// </summary>
		void EventWriteReviewCancel(Transform transUnit, EventKey key)
		{
			if(Info.pgHome != null)
			{
				Info.pgHome.Check_review = 0;
			}
			
			PlayerPrefs.SetInt("check_review",2);	
		}

		/// <summary>
		/// Creates a tooltip attached to the parent of the tapped unit, at zero local position and
		/// unit scale. It uses a 0.8 timer and a (0, -20) offset, and its text is the remaining
		/// fast-battle time from pgHome.
		/// </summary>
		void EventFaseBattleRemainTime(Transform transUnit, EventKey key)
		{
			if(Info.pgHome != null)
			{
				GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
				if (goTooltip)
				{
					FrameSkillTooltip tooltipCtrl = goTooltip.GetComponent<FrameSkillTooltip>();
					tooltipCtrl.timer = 0.8f;
					tooltipCtrl.pos = new Vector2(0f, -20f);
					tooltipCtrl.transform.parent = transUnit.parent;
					tooltipCtrl.transform.localPosition = Vector3.zero;
				    tooltipCtrl.transform.localScale = Vector3.one;
					tooltipCtrl.desc = Info.pgHome.GetRemainFastBattle();
				}
			}
		}

		void EventGuildBuffRemainTime(Transform transUnit, EventKey key)
		{
			if (Info.pgHome != null)
			{
				GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
				if (goTooltip)
				{
					FrameSkillTooltip tooltipCtrl = goTooltip.GetComponent<FrameSkillTooltip>();
					tooltipCtrl.timer = 0.8f;
					// Same as the fast-battle tooltip, except the offset is (0, -90) and the text
					// is the guild buff time.
					tooltipCtrl.pos = new Vector2(0f, -90f);
					tooltipCtrl.transform.parent = transUnit.parent;
					tooltipCtrl.transform.localPosition = Vector3.zero;
					tooltipCtrl.transform.localScale = Vector3.one;
					tooltipCtrl.desc = Info.pgHome.GetRemainGuildBuff();
				}
			}
		}
		#endregion

		#region Coupon
		void EventCouponShowWebView(Transform transUnit, EventKey key)
		{
			if(Info.pgHome == null)
			{
				return;
			}

			bool bIsClosePopup = false;
			// Only the exact string "true" closes the current popup; the flag then tells
			// ShowWebViewCoupon that the popup was closed.
			if (key.cmds[0] == "true")
			{
				bIsClosePopup = true;
				SceneSys.JPage.obj.ClosePopup();
			}
			Info.pgHome.ShowWebViewCoupon(bIsClosePopup);
		}
		#endregion
		
		#region BOSS
		void EventPageOpenGuildRaid(Transform transUnit, EventKey key)
		{
			// Players outside a guild get a message box and no scene change.
			if (Info.bJoinGuild == false)
			{
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("eFRET_GUILD_RAID_JOIN_NOT") );
				return;
			}
			
			SceneSys.SceneMgr.single.OpenScene("GuildRaid");
		}
		
		void EventPageOpenWorldBoss(Transform transUnit, EventKey key)
		{
			// The dungeon type is stored in shared Info state before the PVEList scene opens.
			Info.m_eCurDunType = JDict.EDunType.eDunWorldBoss;
			SceneSys.SceneMgr.single.OpenScene("PVEList");
		}
		#endregion
		
		#region NAVERLOGIN
		/// <summary>
		/// Returns false when the last login type is not 4, without querying AndroidNaver.
		/// Otherwise the result is that instance's IsValid.
		/// </summary>
		bool IsNaverLogin()
		{
			if(WeldatoLoginSystem.Obj.m_nLastLoginType != 4)
			{
				return false;	
			}
			return AndroidNaver.GetInstance().IsValid();
		}
		
		void EventLogOutNaver (Transform transUnit, EventKey key )
		{
			if(IsNaverLogin())
			{
				AndroidNaver.GetInstance().Logout();	
			}
		}
		
		/// <summary>
		/// Only asks for confirmation here; the confirmed event re-checks the login state before
		/// sending the request.
		/// </summary>
		void EventUnRegisterNaver (Transform transUnit, EventKey key )
		{
			if(IsNaverLogin())
			{
				SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0711"), "confirm_unregister_naver");
			}
		}
		
		void EventConfirmLogOutNaver (Transform transUnit, EventKey key )
		{
			// Restarts the app without checking the login state.
			WeldatoLoginSystem.Obj.AppRestart();	
		}
		
		void EventConfirmUnRegisterNaver (Transform transUnit, EventKey key )
		{
			if(IsNaverLogin())
			{
				JNetClient.Obj.AccountUnregister_REQ();
			}
		}
		#endregion
		
		#region GOOGLE
		void EventSHowGoogleService(Transform transUnit, EventKey key)
		{
			// All three Google handlers show the same message box and stop when the Google service
			// reports invalid.
			if(false == AndroidGooglePlus.Obj.IsValid())
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0658"));
				return;
			}
			
			if(Info.pgHome != null)
			{
				Info.pgHome.ShowGoogleService();
			}
		}
		
		void EventShowGoogleAchieve(Transform transUnit, EventKey key)
		{
			if(false == AndroidGooglePlus.Obj.IsValid())
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0658"));
				return;
			}

			AndroidGooglePlus.Obj.DisplayAchievement();
		}
		
		void EventShowGoogleLeaderBoard(Transform transUnit, EventKey key)
		{
			if(false == AndroidGooglePlus.Obj.IsValid())
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0658"));
				return;
			}

			// The leaderboard id comes from JData.GoogleService.
			AndroidGooglePlus.Obj.DisplayLeaderboard(JData.GoogleService.m_strLeaderBoardID);
		}
		#endregion
	}
	

} // end of namespace EventSys
