using GameServer;
using Xunit;

// Friends, guild, mailbox and chat through their pages' buttons.
[Collection("Game")]
public class SocialTests
{
    GameFixture game;
    public SocialTests(GameFixture fixture) { game = fixture; }

    Account Me { get { return game.server.World.FindByMail(GameFixture.Mail); } }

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
        asker.ReqByMe.Add(Me.Info.m_nAccountUID);
        Me.ReqToMe.Add(asker.Info.m_nAccountUID);
        string strAsker = asker.Info.m_nAccountUID.ToString();

        Tap("page_open:FriendList");
        Tap("select_friend_tab:game_invite");
        Assert.Contains("FriendSlot_GameInvite_Accept/Lv/Nick: Asker", Screen());
        Tap("request_accept_friend:" + strAsker);
        Assert.Contains(asker.Info.m_nAccountUID, Me.Friends);

        Tap("select_friend_tab:recommend");
        Tap("Info/ChatInput/Input=Cand\n");
        Assert.Contains("FriendSlot_Recommend/Lv/Nick: Candy", Screen());
        Tap("request_friend:" + candy.Info.m_nAccountUID);
        Assert.Contains(Me.Info.m_nAccountUID, candy.ReqToMe);
        Tap("popup_close");

        Tap("select_friend_tab:game");
        Assert.Contains("FriendSlot_Game/Lv/Nick: Asker", Screen());
        short sPoint = asker.Info.m_sFriendPoint;
        Tap("send_point_all");
        Assert.Equal(sPoint + 10, asker.Info.m_sFriendPoint);
        Assert.Equal(Me.Info.m_sFriendPoint, Info.jAccountInfo.m_sFriendPoint);

        Tap("popup_open:PopupRecommendUser");
        Tap("UserID/Input=Candy");
        Tap("input_recommender");
        Assert.Equal("Candy", Me.Recommender);
        asker.Recommender = GameFixture.Nick;
        Tap("select_friend_tab:recommender");
        Assert.Contains("FriendSlot_Recommender/Lv/Nick: Asker", Screen());

        Tap("delete_friend:" + strAsker);
        Assert.DoesNotContain(asker.Info.m_nAccountUID, Me.Friends);
        Tap("visit_friend:" + candy.Info.m_nAccountUID + ",Candy");
        Assert.Contains("== scene: VisitHome", Screen());
    }
}
