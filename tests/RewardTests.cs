/*
 * Drives the mailbox through the client's taps against the shared game server. Each test adds
 * posts straight into the server account, receives them by tapping, then checks the
 * multiple-reward popup, the page that follows, and the client's money against the server's.
 */
using GameServer;
using JClass;
using SceneSys;
using Xunit;

// The result popups that show several rewards.
[Collection("Game")]
public class RewardTests
{
    /// <summary>
    /// Collection Game shares one fixture, so the account and its mailbox carry over between tests.
    /// </summary>
    GameFixture game;
    public RewardTests(GameFixture fixture) { game = fixture; }

    // Receiving all posts of the mailbox shows their rewards one by one.
    [Fact]
    public void ReceivingAllPostsShowsTheRewardsOneByOne()
    {
        Start.Game.Tap("page_open:Home");
        Account acc = game.server.World.FindByMail(GameFixture.Mail);
        // Post UIDs are kept apart from those the other test classes add to the same mailbox.
        acc.Posts.Add(new JPostList { m_nPostUID = 881, m_byRewardType = (byte)EMoneyType.eGold, m_nValue = 300, m_strSenderNick = "GM" });
        acc.Posts.Add(new JPostList { m_nPostUID = 882, m_byRewardType = (byte)EMoneyType.eCubic, m_nValue = 20, m_strSenderNick = "GM" });
        int nGold = Info.jAccountInfo.m_nGold;
        Start.Game.Tap("popup_open:PopupPostList");
        Start.Game.Tap("receive_post_all");

        Assert.Equal("PopupMultipleReward", JPage.obj.GetCurPageName());
        // One reward per tap; the cap of 20 turns a popup that never closes into a failed assert
        // below instead of an endless loop.
        for (int i = 0; i < 20 && JPage.obj.GetCurPageName() == "PopupMultipleReward"; i++)
            Start.Game.Tap("show_next_reward");
        Assert.Equal("PopupPostList", JPage.obj.GetCurPageName());
        // At least, not equal: the shared mailbox may hold other gold posts that the same
        // receive-all takes.
        Assert.True(Info.jAccountInfo.m_nGold >= nGold + 300);
        Assert.Equal(acc.Info.m_nGold, Info.jAccountInfo.m_nGold);
        Assert.Equal(acc.Info.m_nCubic, Info.jAccountInfo.m_nCubic);
        Start.Game.Tap("popup_close");
    }

    // A guild message is filed under coupons as the client files it: receiving all leaves it there until it is received.
    [Fact]
    public void GuildMessageStaysUnderCouponsUntilReceived()
    {
        Start.Game.Tap("page_open:Home");
        Account acc = game.server.World.FindByMail(GameFixture.Mail);
        // A guild message carries its text in m_strPostType and no value.
        acc.Posts.Add(new JPostList { m_nPostUID = 891, m_byRewardType = (byte)EMoneyType.eGuildMessage, m_strPostType = "Meet at nine", m_strSenderNick = "Guildy", m_nRemainTime = 24 });
        acc.Posts.Add(new JPostList { m_nPostUID = 892, m_byRewardType = (byte)EMoneyType.eGold, m_nValue = 300, m_strSenderNick = "GM" });
        Start.Game.Tap("popup_open:PopupPostList");
        Start.Game.Tap("receive_post_all");
        for (int i = 0; i < 20 && JPage.obj.GetCurPageName() == "PopupMultipleReward"; i++)
            Start.Game.Tap("show_next_reward");
        // Receive-all leaves it on the server.
        Assert.Contains(acc.Posts, p => p.m_nPostUID == 891);
        Start.Game.Tap("select_post_tab:coupon");
        Assert.Contains("PostDesc: Meet at nine", Start.Game.Screen());

        // Received on its own, it leaves both the server mailbox and the screen.
        Start.Game.Tap("receive_post:891,item");
        Assert.DoesNotContain(acc.Posts, p => p.m_nPostUID == 891);
        Assert.DoesNotContain("PostDesc: Meet at nine", Start.Game.Screen());
        Start.Game.Tap("popup_close");
    }
}
