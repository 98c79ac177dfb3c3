/*
 * Routes guild raid screen events to their handlers. Awake caches the PageGuildRaid component from
 * the default page and registers nine event keys, and OnDestroy unregisters the same nine, so the
 * handlers run only while this dispatcher exists. Handlers switch the page's ranking tab, turn
 * command strings into network requests, or open popups. The selected party index in Info is
 * shared state: change_party_idx cycles it and refreshes PopupPVEStart, and start_guild_raid reads
 * it to find the party before it checks the play count and sends the start request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SceneSys;
using ContainerSys;

namespace EventSys
{
    // 길드 레이드 Event 실행.
    public class DispatcherGuildRaid : DispatcherPopup
    {
        /// <summary>
        /// Taken once in _init from m_defaultPage. The tab, boss popup and play count handlers all
        /// go through it, so Awake must have run before any event arrives.
        /// </summary>
        private PageGuildRaid       pageGuildRaid;

        protected override void Awake()
        {
            base.Awake();
            // Registration happens once per instance, here. Each key added in _init is removed
            // again in OnDestroy.
            _init();
        }

        // 초기화.
        private void _init()
        {
            pageGuildRaid = m_defaultPage.GetComponent<PageGuildRaid>();
            
            EventKey.RegisterRunable( "select_guild_raid_tab", new CallEvent(EventSelGuildRaidTab) );   // 길드 레이드 탭 선택 이벤트
            EventKey.RegisterRunable( "visit_user", new CallEvent(EventVisitUser) );                    // 유저 방문 이벤트
            EventKey.RegisterRunable( "visit_guild", new CallEvent(EventVisitGuild) );                  // 길드별 순위에서 길드 방문
            EventKey.RegisterRunable( "friend_select", new CallEvent(EventFriendSelect) );              // 보조 유닛 선택
            EventKey.RegisterRunable( "view_boss_info", new CallEvent(EventViewBossInfo) );             // 보스몹 보기
            EventKey.RegisterRunable( "view_reward_info", new CallEvent(EventViewRewardInfo) );         // 보상보기
            EventKey.RegisterRunable( "ready_guild_raid", new CallEvent(EventReadyGuildRaid) );         // 팝업. 길드 레이드 준비
            EventKey.RegisterRunable( "start_guild_raid", new CallEvent(EventStartGuildRaid) );         // 길드 레이드 시작
            EventKey.RegisterRunable( "change_party_idx", new CallEvent(EventChangePartyIdx) );         // 파티(보조유닛)
        }

        protected override void Start()
        {
            base.Start();
            MusicContainer.single.Play( MusicContainer.MusicName.Serious );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // This list must match _init. A key registered there without a line here stays
            // registered after this object is destroyed.
            EventKey.UnregisterRunable( "select_guild_raid_tab" );
            EventKey.UnregisterRunable( "visit_user" );
            EventKey.UnregisterRunable( "visit_guild" );
            EventKey.UnregisterRunable( "friend_select" );
            EventKey.UnregisterRunable( "view_boss_info" );
            EventKey.UnregisterRunable( "view_reward_info" );
            EventKey.UnregisterRunable( "ready_guild_raid" );
            EventKey.UnregisterRunable( "start_guild_raid" );
            EventKey.UnregisterRunable( "change_party_idx" );
        }

        // 길드 레이드 탭 설정 이벤트
        private void EventSelGuildRaidTab(Transform transUnit, EventKey key)
        {
            // An unknown tab name leaves type at eMax. It is then passed to ChangeGuildRaidTab
            // unless the current tab is already eMax.
            PageGuildRaid.ERaidListType type = PageGuildRaid.ERaidListType.eMax;
            switch(key.cmds[0])
            {
            case "user": // 개인별 순위 탭
                type = PageGuildRaid.ERaidListType.eUser;
                break;
            case "cur_guild": // 금주 길드별 순위 탭
                type = PageGuildRaid.ERaidListType.eCurGuildRank;
                break;
            case "prev_guild": // 지난주 길드별 순위 탭
                type = PageGuildRaid.ERaidListType.ePrevGuildRank;
                break;
            }

            // Picking the tab that is already open returns early, so ChangeGuildRaidTab runs only
            // on a real change.
            if( pageGuildRaid.GetCurGuildRaidTab() == type )
            {
                return;
            }

            pageGuildRaid.ChangeGuildRaidTab( type );
        }

        // 유저 방문
        private void EventVisitUser(Transform transUnit, EventKey key)
        {
            // cmds[0] holds the user UID and cmds[1] the nickname. The nickname is stored in Info
            // before the request is sent, and int.Parse throws if cmds[0] is not a number.
            Info.m_strVisitNick = key.cmds[1];
            JNetSys.JNetClient.Obj.Visit_REQ( int.Parse( key.cmds[0] ) );
        }

        // 길드 방문
        private void EventVisitGuild(Transform transUnit, EventKey key)
        {
            // 길드 정보 요청
            JNetSys.JNetClient.Obj.GuildInfo_REQ(int.Parse(key.cmds[0]));
        }

        // 보조 유닛 선택
        private void EventFriendSelect(Transform transUnit, EventKey key)
        {
            // The support unit choice applies only when JPage returns a PopupPVEStart component.
            // Otherwise the event does nothing.
            PopupPVEStart pupGuildRaidStart = SceneSys.JPage.obj.GetPageComponent<PopupPVEStart>();
            if( null != pupGuildRaidStart )
            {
                pupGuildRaidStart.SelectExternUser( key.values[0] );
            }
        }

        // 보스몹 보기
        private void EventViewBossInfo(Transform transUnit, EventKey key)
        {
            // A negative boss ID means no boss is set, so no popup opens. Zero and above are
            // passed to the page.
            Int16 bossStageStID = Info.sExternBossID;
            if( bossStageStID > -1 )
            {
                pageGuildRaid.OpenBossPopup( bossStageStID );
            }
        }

        // 보상 보기
        private void EventViewRewardInfo(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.OpenPopup( "PopupGuildRaidRewardInfo" );
        }

        // 팝업. 길드 레이드 준비
        private void EventReadyGuildRaid(Transform transUnit, EventKey key)
        {
            // When the play count equals the configured maximum join count, a message box is shown
            // instead of the setup popup.
            if( pageGuildRaid.GetPlayCnt() == JData.Settings.m_jDictStaticInfo.m_byMaxJoinCount )
            {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0595") );
                return;
            }
            SceneSys.JPage.obj.OpenPopup( "PopupPVEStart" );
        }

        // 길드 레이드 시작
        private void EventStartGuildRaid(Transform transUnit, EventKey key)
        {
            Dictionary<long, JClass.JUnitDequeInfo> dicOutUnitInfo = new Dictionary<long, JClass.JUnitDequeInfo>();
            // The party chosen through change_party_idx is looked up by its index. A missing entry
            // and an empty entry show different messages, and both stop before the play count
            // check.
            if( false == Info.jAccountInfo.m_dictDequeUnit.TryGetValue( Info.m_byteSelectedParty, out dicOutUnitInfo ) )
            {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0241") );
                return;
            }
            else if( dicOutUnitInfo.Count <= 0 ) // 파티 하나가 설정되지 않음.
            {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0242") );
                return;
            }

            // 길드 레이드 입장 횟수 검사.
            if( pageGuildRaid.GetPlayCnt() == JData.Settings.m_jDictStaticInfo.m_byMaxJoinCount )
            {
                // This is the same equality test as in EventReadyGuildRaid, applied again at start
                // time, so a start event at the limit is also refused before any request.
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0595") );
                return;
            }

            // 길드 레이드 시작 요청.
            JNetSys.JNetClient.Obj.GuildRaidStart_REQ( Info.m_listSelExternUserUID );
        }

        // 파티 탭 인덱스 변경.
        private void EventChangePartyIdx(Transform transUnit, EventKey key)
        {
            // The party index cycles through 0 to byMaxLineupCount - 1. Moving right with a
            // maximum of 3 turns 2 into 3, which wraps to 0.
            if( key.cmds[0] == "right" )
            {
                Info.m_byteSelectedParty += 1;
                if( Info.m_byteSelectedParty >= Info.byMaxLineupCount )
                {
                    Info.m_byteSelectedParty = 0;
                }
            }
            else if( key.cmds[0] == "left" )
            {
                // Moving left from 0 wraps the byte to 255. The check below catches that value and
                // sets the last index, for example 2 when the maximum is 3. Any other result is
                // kept as it is.
                Info.m_byteSelectedParty -= 1;
                if( Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255 )
                {
                    Info.m_byteSelectedParty = (byte)( Info.byMaxLineupCount - 1 );
                }
            }

            // The lineup is refreshed on the current page. If that page is not PopupPVEStart, the
            // index has still changed, but only an error is logged.
            GUIPage pgCur = SceneSys.JPage.obj.GetCurPage();
            if( null != pgCur.GetComponent<PopupPVEStart>() )
            {
                pgCur.GetComponent<PopupPVEStart>().RefreshUnitLineup();
            }
            else
            {
                Debug.LogError( "Invalid page request! " );
            }
        }
    }
}
