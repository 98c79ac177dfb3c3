/*
 * Exercises friends, guild, mailbox and chat by tapping the client while seeding and reading the
 * server's World directly. Server-side state such as requests, memberships and posts is set on
 * Account and Guild objects, and then a tap such as refresh_recommend makes the client show it.
 * All tests share one game, so guild tests first break up any guild the account still holds. Chat
 * tests connect a second client over a raw socket, log it in with a server account's UID and auth
 * code, and put it on the tested client's channel.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using GameServer;
using JClass;
using JEvtSys;
using Xunit;

// Friends, guild, mailbox and chat through their pages' buttons.
[Collection("Game")]
public class SocialTests
{
    GameFixture game;
    public SocialTests(GameFixture fixture) { game = fixture; }

    /// <summary>
    /// Looked up on each use, so it always reflects the server's current account.
    /// </summary>
    Account Me { get { return game.server.World.FindByMail(GameFixture.Mail); } }

    /// <summary>
    /// A server account with a readable nick, for friends, guild members and chat partners.
    /// </summary>
    Account NewAccount(string strNick)
    {
        Account acc = game.server.World.Create(strNick + "@example.com", "pw");
        acc.Info.m_strNick = strNick;
        return acc;
    }

    static void Tap(string tap) { Start.Game.Tap(tap); }
    static string Screen() { return Start.Game.Screen(); }

    [Fact]
    public void FriendsPage()
    {
        Account asker = NewAccount("Asker");
        Account candy = NewAccount("Candy");
        // Both halves of a pending friend request are set by hand: the asker's outgoing list and
        // this account's incoming one.
        asker.ReqByMe.Add(Me.Info.m_nAccountUID);
        Me.ReqToMe.Add(asker.Info.m_nAccountUID);
        string strAsker = asker.Info.m_nAccountUID.ToString();

        Tap("page_open:FriendList");
        Tap("select_friend_tab:game_invite");
        Assert.Contains("FriendSlot_GameInvite_Accept/Lv/Nick: Asker", Screen());
        Tap("request_accept_friend:" + strAsker);
        Assert.Contains(asker.Info.m_nAccountUID, Me.Friends);

        Tap("select_friend_tab:recommend");
        // The trailing newline submits the input, which runs the search.
        Tap("Info/ChatInput/Input=Cand\n");
        Assert.Contains("FriendSlot_Recommend/Lv/Nick: Candy", Screen());
        Tap("request_friend:" + candy.Info.m_nAccountUID);
        // The request lands on the server for Candy and in the client's own sent list.
        Assert.Contains(Me.Info.m_nAccountUID, candy.ReqToMe);
        Assert.Contains(candy.Info.m_nAccountUID, Info.m_listFriendRequestUID);
        Tap("popup_close");

        Tap("select_friend_tab:game");
        Assert.Contains("FriendSlot_Game/Lv/Nick: Asker", Screen());
        short sPoint = asker.Info.m_sFriendPoint;
        Tap("send_point_all");
        // Asker, now a friend, gains 10 points from one send-to-all.
        Assert.Equal(sPoint + 10, asker.Info.m_sFriendPoint);
        Assert.Equal(Me.Info.m_sFriendPoint, Info.jAccountInfo.m_sFriendPoint);

        Tap("popup_open:PopupRecommendUser");
        Tap("UserID/Input=Candy");
        Tap("input_recommender");
        Assert.Equal("Candy", Me.Recommender);
        Tap("popup_close");
        // Setting Asker's recommender to this account's nick lists Asker under the recommender
        // tab.
        asker.Recommender = GameFixture.Nick;
        Tap("select_friend_tab:recommender");
        Assert.Contains("FriendSlot_Recommender/Lv/Nick: Asker", Screen());

        Tap("delete_friend:" + strAsker);
        Assert.DoesNotContain(asker.Info.m_nAccountUID, Me.Friends);
        // The visit key takes the friend's UID and nick, separated by a comma.
        Tap("visit_friend:" + candy.Info.m_nAccountUID + ",Candy");
        Assert.Contains("== scene: VisitHome", Screen());
    }

    [Fact]
    public void GuildPage()
    {
        Tap("page_open:Guild");
        // -1 means no guild; the shared account may still be in one from an earlier test.
        if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1)
            Tap("breakup_guild:0");
        Guild rivals = game.NewGuild("Rivals", NewAccount("Boss"));
        string strRivals = rivals.UID.ToString();

        Tap("FindBox/ChatInput/Input=Riv");
        // The input has no newline, so the search is run by calling OnSearch; Settle lets its
        // results reach the page.
        Info.pgGuild.OnSearch();
        Start.Game.Settle();
        Assert.Contains("ListRecommend/DraggablePanel/UIDraggablePanel/{index:0}/Title: Rivals", Screen());
        Tap("visit_guild:" + strRivals + ",1");
        Assert.Contains("PopupGuildInfo/InfoPanel/TitlePanel/MasterNick: Boss", Screen());
        Tap("popup_close");
        Tap("join_guild:" + strRivals);
        Assert.Contains(Me.Info.m_nAccountUID, rivals.JoinReqs);
        Tap("cancel_guild:" + strRivals);
        Assert.DoesNotContain(Me.Info.m_nAccountUID, rivals.JoinReqs);

        // Joined straight on the server with grade 2, the grade an accepted join request gets
        // below.
        game.server.World.SetGuild(Me, rivals, 2);
        // Refreshing makes the page show the guild the server now holds.
        Tap("refresh_recommend");
        Assert.Contains("TitlePanel/GuildName: Rivals", Screen());
        Tap("withdrawal_guild:0");
        Assert.DoesNotContain(Me.Info.m_nAccountUID, rivals.Members.Keys);

        int nGold = Info.jAccountInfo.m_nGold;
        Tap("create_guild_popup");
        Tap("NameInput/Input=Knights2");
        Tap("IntroInput/Input=Hi all");
        Tap("create_guild");
        Guild mine = game.server.World.GuildOf(Me);
        Assert.Equal("Knights2", mine.Name);
        Assert.Equal(mine.UID, Info.jAccountInfo.m_jGuildInfo.m_nGuildUID);
        // Creating a guild costs gold, and the client's gold matches the server's afterwards.
        Assert.True(Info.jAccountInfo.m_nGold < nGold);
        Assert.Equal(Me.Info.m_nGold, Info.jAccountInfo.m_nGold);

        Account joiner = NewAccount("Joiner"), nope = NewAccount("Nope");
        // Each join request needs both sides: the guild's list and the account's own request list.
        foreach (Account a in new Account[] { joiner, nope })
        {
            mine.JoinReqs.Add(a.Info.m_nAccountUID);
            a.GuildReqs.Add(mine.UID);
        }
        string strJoiner = joiner.Info.m_nAccountUID.ToString();
        Tap("refresh_recommend");
        Tap("select_guild_user_list_tab:requser");
        Assert.Contains("Nick: Joiner", Screen());
        Tap("accept_user:" + strJoiner);
        Tap("reject_user:" + nope.Info.m_nAccountUID);
        // Accepting gives Joiner grade 2; rejecting Nope empties the request list.
        Assert.Equal(2, mine.Members[joiner.Info.m_nAccountUID]);
        Assert.Empty(mine.JoinReqs);
        // Key fields: member UID, key name, nick, new grade.
        Tap("change_grade_user:" + strJoiner + ",change_grade_user,Joiner,1");
        Assert.Equal(1, mine.Members[joiner.Info.m_nAccountUID]);

        Tap("change_intro:Strong together");
        Assert.Equal("Strong together", mine.Intro);
        int nPosts = joiner.Posts.Count;
        Tap("send_all_msg_popup");
        Tap("ChatInput/Input=Meet at noon\n");
        // A message to all members reaches Joiner's mailbox as one post.
        Assert.Equal(nPosts + 1, joiner.Posts.Count);

        Tap("kick_user:" + strJoiner);
        Assert.Null(game.server.World.GuildOf(joiner));
        Tap("breakup_guild:0");
        Assert.Equal(-1, Info.jAccountInfo.m_jGuildInfo.m_nGuildUID);
        // Breaking up clears the client's guild UID and removes the guild from the server.
        Assert.False(game.server.World.Guilds.ContainsKey(mine.UID));
    }

    [Fact]
    public void GuildDonationBuysABuff()
    {
        Tap("page_open:Guild");
        // The guild is created only when missing, so an existing guild and its points carry over.
        if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID == -1)
        {
            Tap("create_guild_popup");
            Tap("NameInput/Input=Donors");
            Tap("create_guild");
        }
        Guild mine = game.server.World.GuildOf(Me);
        int nGold = Info.jAccountInfo.m_nGold, nPoint = mine.DonatePoint;
        // A donation made on the join request tab leaves the requests listed there.
        Account asker = NewAccount("Asker");
        mine.JoinReqs.Add(asker.Info.m_nAccountUID);
        asker.GuildReqs.Add(mine.UID);
        Tap("refresh_recommend");
        Tap("select_guild_user_list_tab:requser");

        Tap("show_popup_donate_gold");
        // Option 2 costs 10000 gold and adds 120 points, as the asserts below check.
        Tap("select_donate_gold::2");
        Tap("donate_gold");
        Assert.Contains("Nick: Asker", Screen());
        Tap("select_guild_user_list_tab:user");
        // Switching tabs away and back still lists the requests.
        Tap("select_guild_user_list_tab:requser");
        Assert.Contains("Nick: Asker", Screen());
        Assert.Equal(nGold - 10000, Info.jAccountInfo.m_nGold);
        Assert.Equal(nPoint + 120, mine.DonatePoint);
        // N0 adds group separators for the current culture, as the page's label is checked
        // against.
        Assert.Contains("TitlePoint/Point: " + mine.DonatePoint.ToString("N0") + " pt", Screen());

        Tap("popup_open:PopupBuyGuildBuff");
        Tap("select_guild_buff::1,100");
        Tap("buy_guild_buff");
        Tap("confirm_buy_guild_buff");
        Assert.Equal("gb_adv_up_0", mine.BuffID);
        Assert.Equal("gb_adv_up_0", Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID);
        // The buff costs 100 points: nPoint + 120 - 100 = nPoint + 20.
        Assert.Equal(nPoint + 20, mine.DonatePoint);
        Assert.Contains("Benefit_1: - " + Strings.GetSTR("UI0771"), Screen());

        Tap("clear_guild_buff");
        Tap("confirm_clear_guild_buff");
        // Clearing leaves an empty buff ID on both server and client.
        Assert.Equal("", mine.BuffID);
        Assert.Equal("", Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID);
    }

    /// <summary>
    /// Adds a post from Alice to the server mailbox; nHours is its remaining time.
    /// </summary>
    JPostList Post(long nUID, EMoneyType eType, int nValue, int nHours)
    {
        JPostList p = new JPostList { m_nPostUID = nUID, m_strSenderNick = "Alice", m_byRewardType = (byte)eType, m_nValue = nValue, m_nRemainTime = nHours };
        Me.Posts.Add(p);
        return p;
    }

    [Fact]
    public void MailboxReceivesPostsAndCoupons()
    {
        Post(901, EMoneyType.eGold, 300, 1);
        Post(902, EMoneyType.eCubic, 5, 100);
        Post(903, EMoneyType.eUnitCoupon, 1, 50);
        Tap("page_open:Home");
        Tap("popup_open:PopupPostList");
        // Sorting by time puts the 1-hour gold post at index 0, ahead of those with 50 and 100
        // hours.
        Tap("sort_post:time");
        Assert.Contains("{index:0}/PostDesc: " + Strings.GetSTR("UI0471", "Alice", Info.puPostList.MakePostNameVal((byte)EMoneyType.eGold, 300)), Screen());

        int nGold = Info.jAccountInfo.m_nGold;
        Tap("receive_post:901,item");
        Assert.Equal(nGold + 300, Info.jAccountInfo.m_nGold);
        Assert.Equal(Me.Info.m_nGold, Info.jAccountInfo.m_nGold);

        int nUnits = Info.jAccountInfo.m_dictUnit.Count;
        Tap("select_post_tab:coupon");
        Tap("receive_post:903,coupon");
        Assert.Equal(nUnits + 1, Info.jAccountInfo.m_dictUnit.Count);
        // Dismisses the popup that shows the unit the coupon brought.
        Tap("show_next_unit");

        int nCubic = Info.jAccountInfo.m_nCubic;
        Tap("select_post_tab:item");
        Tap("receive_post_all");
        // At least, since other cubic posts in the shared mailbox are received too.
        Assert.True(Info.jAccountInfo.m_nCubic >= nCubic + 5);
        Assert.Equal(Me.Info.m_nCubic, Info.jAccountInfo.m_nCubic);
        Assert.DoesNotContain(Me.Posts, p => p.m_nPostUID == 902);
    }

    // A second chat client written plainly: the chat server's packets over a socket.
    class RawChat : IDisposable
    {
        /// <summary>
        /// The 5 s receive timeout makes a read throw if an expected packet never comes, instead of
        /// hanging the test.
        /// </summary>
        TcpClient client = new TcpClient("127.0.0.1", 9994) { ReceiveTimeout = 5000 };

        public void Send(EEventID eID, JEventBuff fields)
        {
            // Packet body: the event ID as a short, then the field bytes.
            Packet.Write(client.GetStream(), new JEventBuff().Put((short)eID).Put(fields.m_listBuff).m_listBuff.ToArray());
        }

        // The fields of the next answer of that event.
        public JEventBuff Next(EEventID eID)
        {
            // Other events are read and discarded until one with the wanted ID arrives.
            while (true)
            {
                short sID = 0, sRet = 0;
                List<byte> listFields = new List<byte>();
                // Each packet is decrypted and holds an event ID, a return code and the field
                // bytes; the return code is not checked.
                new JEventBuff(Packet.Decrypt(Packet.Read(client.GetStream()))).Get(ref sID).Get(ref sRet).Get(ref listFields);
                if ((EEventID)sID == eID)
                    return new JEventBuff(listFields.ToArray());
            }
        }

        public void Dispose() { client.Close(); }
    }

    /// <summary>
    /// Login must be acknowledged before the channel change. The channel is taken from the tested
    /// client, so that client must already be logged in to chat.
    /// </summary>
    RawChat PalOnChat(Account pal)
    {
        RawChat raw = new RawChat();
        raw.Send(EEventID.eCHS_Login_REQ, new JEventBuff().Put(pal.Info.m_nAccountUID).Put(pal.Info.m_sAuthCode));
        raw.Next(EEventID.eCHS_Login_ACK);
        raw.Send(EEventID.eCHS_ChangeChannel_REQ, new JEventBuff().Put(Info.sCurChatChannel));
        raw.Next(EEventID.eCHS_ChangeChannel_ACK);
        return raw;
    }

    void OpenChatBox()
    {
        Tap("page_open:Home");
        Tap("popup_open:PopupChatLargeBox");
        // -1 means the client has not logged in to chat yet.
        if (Info.sCurChatChannel == -1)
            Tap("ChatInput/Input=hello\n");    // the first message logs in to chat
    }

    [Fact]
    public void ChatRelaysBetweenTwoClients()
    {
        Guild g = game.server.World.GuildOf(Me) ?? game.NewGuild("Talkers", Me);
        Account pal = NewAccount("Pal");
        // Pal joins the same guild, so guild chat passes between the two clients.
        game.server.World.SetGuild(pal, g, 2);
        OpenChatBox();
        Assert.True(Info.sCurChatChannel > 0);

        using (RawChat raw = PalOnChat(pal))
        {
            raw.Send(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("hi tester"));
            raw.Send(EEventID.eCHS_Guild_Chat_REQ, new JEventBuff().Put("guild hi"));
            Tap("chat_mode_change:normal");
            Tap("ChatInput/Input=hi pal\n");
            // Received lines are formatted as nick, space, colon, space, text.
            Assert.Contains(Info.listChatContent, c => c.text == "Pal : hi tester");
            Assert.Contains(Info.listGuildChatContent, c => c.text == "Pal : guild hi");
            JChatMsg msg = new JChatMsg();
            // Pal may receive other chat notices first, so notices are read until the tested
            // client's own message appears.
            while (msg.m_strMsg != "hi pal")
                raw.Next(EEventID.eCHS_Chat_NOT).Get(ref msg);
            Assert.Equal(GameFixture.Nick, msg.m_strNick);

            Tap("chat_mode_change:guild");
            Tap("ChatInput/Input=guild reply\n");
            JChatGuildMsg gmsg = new JChatGuildMsg();
            raw.Next(EEventID.eCHS_Guild_Chat_NOT).Get(ref gmsg);
            Assert.Equal("guild reply", gmsg.m_strMsg);

            // A notice injected on the server side; Settle lets the client process it before the
            // check.
            game.server.Chat.Notice(new JUserGetNotice { m_strNick = "Pal", m_eGetType = JUserGetNotice.EGetType.eUnit, m_eLocType = JUserGetNotice.ELocType.eRandomBuy, m_nGetID = 1005 });
            Start.Game.Settle();
            Assert.Contains(Info.listChatContent, c => c.text.StartsWith(Strings.GetSTR("UI0456", "Pal", Strings.GetSTR("UI0459"))));
        }
    }

    [Fact]
    public void ChatBoxChannelsSpeakerAndTicker()
    {
        // Buys a speaker first, so at least one is in hand when it is used below.
        Tap("shop_open::3");
        Tap("shop_buy_product:Speaker_1");
        Tap("@PopupMsgBoxBuy/btnYES");
        OpenChatBox();
        Tap("chat_mode_change:normal");
        Tap("popup_open:PopupChangeChatChannel");
        // The channel number is typed without a newline; the change button applies it.
        Tap("ChatInput/Input=7");
        Tap("change_chat_channel");
        Assert.Equal(7, Info.sCurChatChannel);
        Tap("ChatInput/Input=Hello channel\n");
        string strScreen = Screen();
        Assert.Contains("PopupChatLargeBox/ModeNormal/Label: 7 " + Strings.GetSTR("UI0454"), strScreen);
        Assert.Contains("/UIDraggablePanel/chat index:1: Hello channel", strScreen);

        short sSpeakers = Info.jAccountInfo.m_sSpeakerItemNum;
        Tap("@BtnSpeaker");
        Tap("ChatInput/Input=Big news\n");
        // One speaker is used, on both client and server.
        Assert.Equal(sSpeakers - 1, Info.jAccountInfo.m_sSpeakerItemNum);
        Assert.Equal(sSpeakers - 1, Me.Info.m_sSpeakerItemNum);
        // A speaker message is labelled with the UI0106 string instead of the nick.
        Assert.Contains(Info.listChatContent, c => c.text == Strings.GetSTR("UI0106") + " : Big news");

        // With the large box closed, the small chat box shows incoming lines.
        Tap("popup_close");
        using (RawChat raw = PalOnChat(NewAccount("Whisper")))
        {
            raw.Send(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("psst"));
            Start.Game.Settle();
            Assert.Contains("ChatBox_Small: Whisper : psst", Screen());
        }
    }

    // The chat box's alarm-hide toggle keeps others' messages off the top chat bar while it is on.
    [Fact]
    public void ChatAlarmHideKeepsOthersOffTheTicker()
    {
        OpenChatBox();
        Tap("@OptHideNormalAlarm");
        Tap("popup_close");
        using (RawChat raw = PalOnChat(NewAccount("Hush")))
        {
            raw.Send(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("quiet"));
            Start.Game.Settle();
            // Hidden messages still reach the chat content list; only the small box stays empty.
            Assert.Contains(Info.listChatContent, c => c.text == "Hush : quiet");
            Assert.DoesNotContain("ChatBox_Small:", Screen());

            Tap("popup_open:PopupChatLargeBox");
            // Toggled back off so the shared game has the ticker for later tests.
            Tap("@OptHideNormalAlarm");
            Tap("popup_close");
            raw.Send(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("loud"));
            Start.Game.Settle();
            Assert.Contains("ChatBox_Small: Hush : loud", Screen());
        }
    }

    // The master's intro button opens the intro, Enter sends it; a 31-letter intro is refused and the old one kept.
    [Fact]
    public void GuildMasterChangesTheIntro()
    {
        Tap("page_open:Guild");
        if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1)
            Tap("breakup_guild:0");
        // A guild created fresh makes this account its master, the only role the intro button is
        // tested for.
        Tap("create_guild_popup");
        Tap("NameInput/Input=Scribes");
        Tap("create_guild");
        Tap("@BtnChangeIntro");
        Tap("IntroducePanel/Input=We meet at dawn\n");
        Assert.Equal("We meet at dawn", game.server.World.GuildOf(Me).Intro);

        Tap("@BtnChangeIntro");
        // 31 letters are refused: the server intro stays, the input shows the old text, and a
        // message box explains.
        Tap("IntroducePanel/Input=" + new string('a', 31) + "\n");
        Assert.Equal("We meet at dawn", game.server.World.GuildOf(Me).Intro);
        string strScreen = Screen();
        Assert.Contains("IntroducePanel/Input: We meet at dawn", strScreen);
        Assert.Contains("PopupMsgBoxConfirm/label: " + Strings.GetSTR("UI0541"), strScreen);
        Tap("popup_close");
    }

    [Fact]
    public void GuildFindBoxSearchesOnEnter()
    {
        Tap("page_open:Guild");
        if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1)
            Tap("breakup_guild:0");
        game.NewGuild("Seekers", NewAccount("Seeker"));
        // The newline alone starts the search, unlike GuildPage, which calls OnSearch directly.
        Tap("FindBox/ChatInput/Input=Seek\n");
        Assert.Contains("ListRecommend/DraggablePanel/UIDraggablePanel/{index:0}/Title: Seekers", Screen());
        // The Empty marker is hidden while results are listed and shown when there are none.
        Assert.False(Info.pgGuild.transform.Find("ListRecommend/DraggablePanel/Empty").gameObject.activeInHierarchy);
        Tap("FindBox/ChatInput/Input=Nobody\n");
        Assert.DoesNotContain("ListRecommend/DraggablePanel/UIDraggablePanel/{index:0}", Screen());
        Assert.True(Info.pgGuild.transform.Find("ListRecommend/DraggablePanel/Empty").gameObject.activeInHierarchy);
    }

    [Fact]
    public void LeavingTheGuildLeavesThePageWithoutIt()
    {
        Tap("page_open:Guild");
        if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1)
            Tap("breakup_guild:0");
        // Stayer stays as master, so the guild outlives this account's withdrawal.
        game.server.World.SetGuild(Me, game.NewGuild("Leavers", NewAccount("Stayer")), 2);
        Tap("refresh_recommend");
        Assert.Contains("TitlePanel/GuildName: Leavers", Screen());
        Tap("withdrawal_guild:0");
        Assert.DoesNotContain("GuildName: Leavers", Screen());
        // After leaving, the page switches to its guildless view with the request list.
        Assert.Contains("ListRequest/InfoBox/Title: ", Screen());
    }
}
