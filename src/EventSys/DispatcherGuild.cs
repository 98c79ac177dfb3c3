/*
 * Handles guild screen events. Awake caches PageGuild from the default page and registers the
 * guild event keys, and OnDestroy unregisters the same keys. Most handlers parse IDs or text from
 * the event's command strings and send the matching network request. EventConfirmMsgBox shows a
 * yes/no box for join, cancel, withdraw, break up, kick, accept, reject and grade change, and
 * passes the original command array along so the chosen key runs with the same arguments. Donation
 * and buff handlers read selections stored on popups referenced from Info and check gold or guild
 * points locally before requesting. Buying and clearing a buff each go through a second
 * confirmation event.
 */
using System;
using UnityEngine;
using SceneSys;
using ContainerSys;

namespace EventSys
{
    // 길드 Event 실행
    public class DispatcherGuild : DispatcherPopup
    {
        /// <summary>
        /// Set once in _init. The tab changes, time sort and grade list change all act on it.
        /// </summary>
        private PageGuild pageGuild;

        protected override void Awake()
        {
            base.Awake();
            _init();
        }

        // 초기화.
        private void _init()
        {
            pageGuild = m_defaultPage.GetComponent<PageGuild>();
            // Some keys here are reached from message box run keys rather than directly from the
            // UI. Examples are confirm_buy_guild_buff and confirm_clear_guild_buff, which the buff
            // handlers pass to MsgBoxYesorNo.
            EventKey.RegisterRunable("join_guild", new CallEvent(EventJoinGuild));                                      // 길드 가입 신청
            EventKey.RegisterRunable("cancel_guild", new CallEvent(EventCancelGuild));                                  // 길드 가입 신청 취소
            EventKey.RegisterRunable("visit_guild", new CallEvent(EventVisitGuild));                                    // 길드 방문
            EventKey.RegisterRunable("create_guild", new CallEvent(EventCreateGuild));                                  // 길드 창설
            EventKey.RegisterRunable("withdrawal_guild", new CallEvent(EventWithdrawalGuild));                          // 길드탈퇴
            EventKey.RegisterRunable("breakup_guild", new CallEvent(EventBreakUpGuild));                                // 길드 해산
            EventKey.RegisterRunable("select_guild_info_tab", new CallEvent(EventSelectGuildInfoTab));                  // 선택된 길드 정보 탭 변경
            EventKey.RegisterRunable("select_guild_user_list_tab", new CallEvent(EventSelectGuildUserListTab));         // 선택된 길드원 리스트 탭 변경
            // ------------------------------ 길드원 리스트 --------------------------------- //
            EventKey.RegisterRunable("visit_user", new CallEvent(EventVisitUser));                                      // 길드원 방문
            EventKey.RegisterRunable("kick_user", new CallEvent(EventKickUser));                                        // 길드원 추방
            EventKey.RegisterRunable("accept_user", new CallEvent(EventAcceptUser));                                    // 길드 가입 승인
            EventKey.RegisterRunable("reject_user", new CallEvent(EventRejectUser));                                    // 길드 가입 거절
            EventKey.RegisterRunable("change_grade_user", new CallEvent(EventChangeGradeUser));                         // 길드원 등급 변경     
            EventKey.RegisterRunable("sort_time_req_user_list", new CallEvent(EventSortTimeReqUserList));               // 시간별 리퀘스트 정렬
            EventKey.RegisterRunable("change_grade_user_list", new CallEvent(EventChangeGradeUserList));                // 길드원 리스트 등급 변경 
            EventKey.RegisterRunable("send_all_msg_popup", new CallEvent(EventSendAllMsgPopup));                        // 메시지 일괄 전송 팝업 출력
            EventKey.RegisterRunable("change_intro", new CallEvent(EventChangeIntro));                                  // 소개글 변경
            EventKey.RegisterRunable("create_guild_popup", new CallEvent(EventCreateGuildPopup));                       // 길드 창설 팝업 출력
            // ----------------------------- 길드 추천 리스트 ------------------------------- //       
            EventKey.RegisterRunable("refresh_recommend", new CallEvent(EventRefreshRecommend));                        // 추천 길드 목록 갱신
            // ---------------------------- 길드 기부 및 버프 ------------------------------- //
            EventKey.RegisterRunable("confirm_msgbox", new CallEvent(EventConfirmMsgBox));                              // 메시지 박스 확인
            EventKey.RegisterRunable("show_popup_donate_gold", new CallEvent(EventShowPopupDonateGold));                // 기부 팝업 호출
            EventKey.RegisterRunable("select_donate_gold", new CallEvent(EventSelectDonateGold));                       // 기부할 st_ 코드 선택
            EventKey.RegisterRunable("donate_gold", new CallEvent(EventDonateGold));                                    // 기부 하기
            EventKey.RegisterRunable("select_guild_buff", new CallEvent(EventSelectGuildBuff));                         // 구입할 버프 선택 이벤트
            EventKey.RegisterRunable("buy_guild_buff", new CallEvent(EventBuyGuildBuff));                               // 길드 버프 구입
            EventKey.RegisterRunable("confirm_buy_guild_buff", new CallEvent(EventConfirmBuyGuildBuff));                // 길드 버프 구매 확인
            EventKey.RegisterRunable("clear_guild_buff", new CallEvent(EventClearGuildBuff));                           // 길드 버프 해지
            EventKey.RegisterRunable("confirm_clear_guild_buff", new CallEvent(EventConfirmClearGuildBuff));            // 길드 버프 해지 확인
            // ---------------------------- 길드 레이드 시작 -------------------------------- //
            EventKey.RegisterRunable("start_guild_raid", new CallEvent(EventStartGuildRaid));                           // 길드 레이드 시작
        }

        protected override void Start()
        {
            base.Start();
            MusicContainer.single.Play( MusicContainer.MusicName.Serious );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Every key registered in _init has a matching line here. Adding a key there without
            // one here leaves it registered after destruction.
            EventKey.UnregisterRunable("join_guild");
            EventKey.UnregisterRunable("cancel_guild");
            EventKey.UnregisterRunable("visit_guild");
            EventKey.UnregisterRunable("create_guild");
            EventKey.UnregisterRunable("withdrawal_guild");
            EventKey.UnregisterRunable("breakup_guild");
            EventKey.UnregisterRunable("select_guild_info_tab");
            EventKey.UnregisterRunable("select_guild_user_list_tab");
            EventKey.UnregisterRunable("visit_user");
            EventKey.UnregisterRunable("kick_user");
            EventKey.UnregisterRunable("accept_user");
            EventKey.UnregisterRunable("reject_user");
            EventKey.UnregisterRunable("change_grade_user");
            EventKey.UnregisterRunable("sort_time_req_user_list");
            EventKey.UnregisterRunable("change_grade_user_list");
            EventKey.UnregisterRunable("send_all_msg_popup");
            EventKey.UnregisterRunable("change_intro");
            EventKey.UnregisterRunable("create_guild_popup");
            EventKey.UnregisterRunable("refresh_recommend");
            EventKey.UnregisterRunable("confirm_msgbox");
            EventKey.UnregisterRunable("show_popup_donate_gold");
            EventKey.UnregisterRunable("select_donate_gold");
            EventKey.UnregisterRunable("donate_gold");
            EventKey.UnregisterRunable("select_guild_buff");
            EventKey.UnregisterRunable("buy_guild_buff");
            EventKey.UnregisterRunable("confirm_buy_guild_buff");
            EventKey.UnregisterRunable("clear_guild_buff");
            EventKey.UnregisterRunable("confirm_clear_guild_buff");
            EventKey.UnregisterRunable("start_guild_raid");
        }

        // 길드 가입 신청
        private void EventJoinGuild(Transform transUnit, EventKey key)
        {
            // cmds[0] carries the guild UID as text. Int32.Parse throws on a non-numeric or
            // out-of-range value, so nothing is sent in that case.
            Int32 guildUID = Int32.Parse(key.cmds[0]);

            JNetSys.JNetClient.Obj.GuildJoinReq_REQ(guildUID);
        }

        // 길드 가입 신청 취소
        private void EventCancelGuild(Transform transUnit, EventKey key)
        {
            Int32 guildUID = Int32.Parse(key.cmds[0]);

            JNetSys.JNetClient.Obj.GuildJoinReqCancel_REQ(guildUID);
        }

        // 길드 방문
        private void EventVisitGuild(Transform transUnit, EventKey key)
        {
            Int32 guildUID = Int32.Parse(key.cmds[0]);
            JNetSys.JNetClient.Obj.GuildInfo_REQ(guildUID);

            // The flag is reset on every visit and set only when cmds[1] parses to 0. Any other
            // number leaves it false. The request has already been sent by this point, within the
            // same call.
            Info.bClickVisitGuildByJoinReqList = false;
            // 손님 길드 정보 팝업 오픈
            // 성채(가입 상태 아님), 길드 목록(기본 탭, 가입 상태 아님) 상태에서 방문할 경우
            if( 0 == Byte.Parse(key.cmds[1]) )
            {
                Info.bClickVisitGuildByJoinReqList = true;
            }
        }

        // 길드 창설
        // 추가 : 팝업에서 이름 / 소개글 변수 읽어서 넘겨주기
        private void EventCreateGuild(Transform transUnit, EventKey key)
        {
            // Gold is checked before the popup is read. With too little gold, a yes/no box tied to
            // the gold shop type is shown and no request is sent.
            if( Info.jAccountInfo.m_nGold < JData.Settings.GetCreateGuildGold() )
            {
                SceneSys.JPage.obj.MsgBoxYesorNoShop( Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold );
                return;
            }

            // The handler returns without showing anything of its own in three cases: no
            // PopupCreateGuild is found, the popup refuses its name, or it refuses its intro.
            PopupCreateGuild popup = SceneSys.JPage.obj.GetPageComponent<PopupCreateGuild>();
            if( null == popup )
            {
                return;
            }
            string guildName;
            if( false == popup.GetGuildName( out guildName ) )
            {
                return;
            }
            string guildIntro;
            if( false == popup.GetGuildIntro( out guildIntro ) )
            {
                return;
            }

            JNetSys.JNetClient.Obj.GuildCreate_REQ( guildName, guildIntro );
        }

        // 길드 탈퇴
        private void EventWithdrawalGuild(Transform transUnit, EventKey key)
        {
            // cmds[0] is parsed as a 64-bit user UID and passed straight to the withdrawal
            // request. Break up below uses the same layout.
            Int64 userUID = Int64.Parse(key.cmds[0]);
            JNetSys.JNetClient.Obj.GuildWithdrawal_REQ(userUID);
        }

        // 길드 해산
        private void EventBreakUpGuild(Transform transUnit, EventKey key)
        {
            Int64 userUID = Int64.Parse(key.cmds[0]);
            JNetSys.JNetClient.Obj.GuildBreakup_REQ(userUID);
        }

        // 선택된 길드 정보 탭 변경
        private void EventSelectGuildInfoTab(Transform transUnit, EventKey key)
        {
            // An unknown tab name leaves eMax. Choosing the tab that is already open returns
            // before ChangeGuildInfoTabType.
            PageGuild.EInfoTabType tab = PageGuild.EInfoTabType.eMax;
            switch(key.cmds[0])
            {
            case "info":
                tab = PageGuild.EInfoTabType.eGuildInfo;
                break;
            case "list":
                tab = PageGuild.EInfoTabType.eGuildList;
                break;
            }

            if( pageGuild.GetCurGuildInfoTabType() == tab )
            {
                return;
            }

            pageGuild.ChangeGuildInfoTabType(tab);
        }

        // 선택된 길드원 탭 변경
        private void EventSelectGuildUserListTab(Transform transUnit, EventKey key)
        {
            // Same pattern for the member list. "user" and "requser" map to their tabs, anything
            // else gives eMax, and an unchanged tab returns early.
            PageGuild.EUserListTabType tab = PageGuild.EUserListTabType.eMax;
            switch(key.cmds[0])
            {
            case "user":    // 길드원
                tab = PageGuild.EUserListTabType.eUser;
                break;
            case "requser": // 가입 신청자
                tab = PageGuild.EUserListTabType.eReqUser;
                break;
            }

            if( pageGuild.GetCurGuildUserListTabType() == tab )
            {
                return;
            }

            pageGuild.ChangeGuildUserListTabType(tab);
        }

        // 길드원 방문
        private void EventVisitUser(Transform transUnit, EventKey key)
        {
            // cmds[0] is the UID and cmds[1] the nickname. The nickname is saved in Info before
            // the visit request.
            Info.m_strVisitNick = key.cmds[1];
            JNetSys.JNetClient.Obj.Visit_REQ( Int32.Parse( key.cmds[0] ) );
        }

        // 길드원 추방
        private void EventKickUser(Transform transUnit, EventKey key)
        {
            // cmds[0] is the target UID. This is the same position EventConfirmMsgBox keeps when
            // it passes the array on to kick_user.
            Int32 userUID = Int32.Parse(key.cmds[0]);
            JNetSys.JNetClient.Obj.OnGuildUserKick_REQ(userUID);
        }

        // 길드원 승인
        private void EventAcceptUser(Transform transUnit, EventKey key)
        {
            Int32 userUID = Int32.Parse(key.cmds[0]);
            JNetSys.JNetClient.Obj.OnGuildReqAccept_REQ(userUID);
        }

        // 길드원 거절
        private void EventRejectUser(Transform transUnit, EventKey key)
        {
            Int32 userUID = Int32.Parse(key.cmds[0]);
            JNetSys.JNetClient.Obj.GuildReqReject_REQ(userUID);
        }

        // 길드원 등급 변경
        private void EventChangeGradeUser(Transform transUnit, EventKey key)
        {
            Int32 userUID = Int32.Parse(key.cmds[0]);
            // cmds[3] holds the new grade. In the array passed on by EventConfirmMsgBox, cmds[1]
            // is the action name and cmds[2] the display name, so only positions 0 and 3 are read
            // here.
            Byte grade = Byte.Parse(key.cmds[3]);
            JNetSys.JNetClient.Obj.GuildUserGradeChange_REQ(userUID, grade);
        }

        // 시간별 정렬 실행
        private void EventSortTimeReqUserList(Transform transUnit, EventKey key)
        {
            // Sorting by connect time happens entirely on the page, with no request.
            pageGuild.SortConnectTime();
        }

        // 길드원 등급 리스트 실행
        private void EventChangeGradeUserList(Transform transUnit, EventKey key)
        {
            // This only asks the page to change its grade list view. No request is sent from here.
            pageGuild.ChangeGradeUserList();
        }

        // 길드 메시지 팝업 출력
        private void EventSendAllMsgPopup(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.OpenPopup("PopupGuildSendMsg");
        }

        // 소개글 변경
        private void EventChangeIntro(Transform transUnit, EventKey key)
        {
            // The intro text from cmds[0] is sent as it is. No length or empty check happens here.
            JNetSys.JNetClient.Obj.GuildIntroChange_REQ(key.cmds[0]);
        }

        // 길드 창설 팝업 출력
        private void EventCreateGuildPopup(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.OpenPopup("PopupCreateGuild");
        }

        // 길드 추천 목록 갱신
        private void EventRefreshRecommend(Transform transUnit, EventKey key)
        {
            // Refreshing the recommendations just requests the guild list again.
            JNetSys.JNetClient.Obj.GuildList_REQ();
        }

        // 메시지 박스 확인
        private void EventConfirmMsgBox(Transform transUnit, EventKey key)
        {
            // strMsg is a string table key and runKey is the event that runs on Yes. For the eight
            // known actions, runKey equals cmds[1]. An unknown action leaves both empty and still
            // shows a box.
            string strMsg = string.Empty;
            string runKey = string.Empty;
            switch(key.cmds[1])
            {
            case "join_guild":      // 길드 가입 [가입 길드]
                strMsg = "UI0475";
                runKey = "join_guild";
                break;
            case "cancel_guild":    // 길드 가입 취소 [취소 길드]
                strMsg = "UI0474";
                runKey = "cancel_guild";
                break;
            case "withdrawal_guild":// 길드 탈퇴 [탈퇴 길드]
                strMsg = "UI0537";
                runKey = "withdrawal_guild";
                break;
            case "breakup_guild":   // 길드 해산 [해산 길드]
                strMsg = "UI0504";
                runKey = "breakup_guild";
                break;
            case "kick_user":       // 길드원 추방 [닉네임]
                strMsg = "UI0526";
                runKey = "kick_user";
                break;
            case "accept_user":     // 길드원 승인 [닉네임]
                strMsg = "UI0527";
                runKey = "accept_user";
                break;
            case "reject_user":     // 길드원 거절 [닉네임]
                strMsg = "UI0528";
                runKey = "reject_user";
                break;
            case "change_grade_user":
                strMsg = "UI0529";
                runKey = "change_grade_user";
                break;
            }

            // 길드원 등급 변경
            if( key.cmds[1] == "change_grade_user" )
            {
                // Grades 1 and 2 get a label. Any other value leaves strGrade empty, and it is
                // still passed into the format.
                Byte grade = Byte.Parse(key.cmds[3]);
                string strGrade = string.Empty;
                if( grade == 1 ) // 길드원
                {
                    strGrade = Strings.GetSTR("UI0506");
                }
                else if( grade == 2 ) // 길드장
                {
                    strGrade = Strings.GetSTR("UI0525");
                }

			    // The whole cmds array goes with the box. On Yes, the target handler reads cmds[0]
			    // for the UID and, for a grade change, cmds[3] for the grade.
			    SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR(strMsg, key.cmds[2], strGrade), runKey, key.cmds);  // key.cmds -> 나머지 매개변수 이벤트로 넘겨줌.
            }
            else
            {
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR(strMsg, key.cmds[2]), runKey, key.cmds);  // key.cmds -> 나머지 매개변수 이벤트로 넘겨줌.
            }
            

        }

        // 길드컨텐츠 기부 팝업 호출
        private void EventShowPopupDonateGold(Transform transUnit, EventKey key)
        {
            // The popup is opened first and filled only if both Info.puDonateGold and Info.pgGuild
            // are set. GetMyDonatePoint writes the donation sum and gold into the two locals
            // through ref.
            SceneSys.JPage.obj.OpenPopup( "PopupDonateGold" );

            if( null != Info.puDonateGold && null != Info.pgGuild )
            {
                int donateSum = 0;
                int gold = 0;
                Info.pgGuild.GetMyDonatePoint( ref donateSum, ref gold );
                Info.puDonateGold.SetInfo( donateSum, gold );
            }
        }

        // 기부할 Gold 코드 선택
        private void EventSelectDonateGold(Transform transUnit, EventKey key)
        {
            if( null != Info.puDonateGold )
            {
                // The chosen code is stored on the popup as a byte. EventDonateGold reads it later
                // and treats 0 as nothing selected.
                Info.puDonateGold.SelectGold = (Byte)key.values[0];
            }
        }

        // 기부하기
        private void EventDonateGold(Transform transUnit, EventKey key)
        {
            if( null != Info.puDonateGold )
            {
                Byte StCode = Info.puDonateGold.SelectGold;

                // 0 means no code was chosen, so a message is shown and no request goes out.
                if( 0 == StCode )
                {
                    SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0760") );
                    return;
                }

                JDict.JDictDonateBuyInfo jInfo;
                int useGold = 0;
                // Gold is checked only when the code has an entry in m_dictDonateBuyInfo. With a
                // cost of 1000 and 900 gold, the request is refused. A code with no entry skips
                // the check and is still sent.
                if( true == JData.Guild.m_dictDonateBuyInfo.TryGetValue( StCode, out jInfo ) )
                {
                    useGold = jInfo.m_nUseDonateGold;
                    if( useGold > Info.jAccountInfo.m_nGold )
                    {
                        SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0195") );
                        return;
                    }
                }
                
                JNetSys.JNetClient.Obj.GuildDonatePointBuy_REQ( StCode );
            }
        }

        // 구입할 버프 선택
        private void EventSelectGuildBuff(Transform transUnit, EventKey key)
        {
            if( null != Info.puBuyGuildBuff )
            {
                Info.puBuyGuildBuff.SelectBuff = (Byte)key.values[0];
                Info.puBuyGuildBuff.RefreshNeedPoint( key.values[1] );
            }
        }

        // 길드 버프 구매
        private void EventBuyGuildBuff(Transform transUnit, EventKey key)
        {
            // Without the guild page there is no guild point total to compare against, so the
            // purchase stops without a message.
            if( null == Info.pgGuild )
            {
                return;
            }

            // 이미 버프가 적용되었는지 검사하기.
            if( 0 < Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length )
            {
                // A non-empty buff ID on the guild info means a buff is already active. A new one
                // can't be bought until it is cleared.
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0790") );
                return;
            }

            Byte buffKey = Info.puBuyGuildBuff.SelectBuff;
            // A SelectBuff of 0 means no buff was picked through select_guild_buff.
            if( 0 == buffKey )
            {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0785") );
                return;
            }

            string buffID = string.Empty;
            int needPoint = 0;
            // The buff ID and point cost are looked up by key. An unknown key stops without a
            // message.
            if( false == JData.Guild.GetGuildBuffBuyInfo( buffKey, ref buffID, ref needPoint ) )
            {
                return;
            }

            // The cost must not exceed the current guild points. Having exactly the cost is
            // enough.
            if( needPoint > Info.pgGuild.GetCurGuildPoint() )
            {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0783") );
                return;
            }

            float value = 0f;
            JDict.JDictBuffEffectInfo effectInfo = JData.GetEffectInfo( buffID );
            if( null != effectInfo )
            {
                // Only the first effectiveness entry is shown, scaled by 100 for display, so a
                // stored 0.5 appears as 50.
                value = effectInfo.listEffectiveness[0].m_fValue * 100f;
            }
            string buffName = Strings.GetSTR( JData.Guild.GetGuildBuffName( buffID ) );
            string effectiveness = Strings.GetSTR( "UI0769", value.ToString() );
            string needMsg = Strings.GetSTR( "UI0784", buffName, effectiveness );

            // Nothing is bought yet. Yes runs confirm_buy_guild_buff, which sends whatever
            // SelectBuff holds at that moment.
            SceneSys.JPage.obj.MsgBoxYesorNo( needMsg, "confirm_buy_guild_buff" );
        }

        // 길드 버프 구매 확인
        private void EventConfirmBuyGuildBuff(Transform transUnit, EventKey key)
        {
            if( null != Info.puBuyGuildBuff )
            {
                JNetSys.JNetClient.Obj.GuildBuffBuy_REQ( Info.puBuyGuildBuff.SelectBuff );
            }
        }

        // 길드 버프 해지
        private void EventClearGuildBuff(Transform transUnit, EventKey key)
        {
            // 이미 적용된 길드 버프가 없으면....
            if( 0 == Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length )
            {
                // An empty buff ID means no buff is active, so there is nothing to clear.
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0791") );
                return;
            }

            // The confirmation text is built the same way as for buying, but from the active
            // buff's ID instead of the selection.
            string buffID = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;
            float value = 0f;
            JDict.JDictBuffEffectInfo effectInfo = JData.GetEffectInfo( buffID );
            if( null != effectInfo )
            {
                value = effectInfo.listEffectiveness[0].m_fValue * 100f;
            }
            string buffName = Strings.GetSTR( JData.Guild.GetGuildBuffName( buffID ) );
            string effectiveness = Strings.GetSTR( "UI0769", value.ToString() );
            string clearMsg = Strings.GetSTR( "UI0787", buffName, effectiveness );

            // Yes runs confirm_clear_guild_buff, which sends the clear request with no arguments.
            SceneSys.JPage.obj.MsgBoxYesorNo( clearMsg, "confirm_clear_guild_buff" );
        }

        // 길드 버프 해지 확인
        private void EventConfirmClearGuildBuff(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildBuffClear_REQ();
        }

        // 길드 레이드 시작
        private void EventStartGuildRaid(Transform transUnit, EventKey key)
        {
            // This only opens the GuildRaid scene by name. No checks or requests happen here.
            SceneMgr.single.OpenScene("GuildRaid");
        }
    }
}
