using GameServer;
using JClass;
using SceneSys;
using Xunit;

// The result popups that show several rewards.
[Collection("Game")]
public class RewardTests
{
    GameFixture game;
    public RewardTests(GameFixture fixture) { game = fixture; }

    // Jobs 29/30: receiving all posts of the mailbox shows their rewards one by one.
    [Fact]
    public void ReceivingAllPostsShowsTheRewardsOneByOne()
    {
        Start.Game.Tap("page_open:Home");
        Account acc = game.server.World.FindByMail(GameFixture.Mail);
        acc.Posts.Add(new JPostList { m_nPostUID = 881, m_byRewardType = (byte)EMoneyType.eGold, m_nValue = 300, m_strSenderNick = "GM" });
        acc.Posts.Add(new JPostList { m_nPostUID = 882, m_byRewardType = (byte)EMoneyType.eCubic, m_nValue = 20, m_strSenderNick = "GM" });
        int nGold = Info.jAccountInfo.m_nGold;
        Start.Game.Tap("popup_open:PopupPostList");
        Start.Game.Tap("receive_post_all");

        Assert.Equal("PopupMultipleReward", JPage.obj.GetCurPageName());
        for (int i = 0; i < 20 && JPage.obj.GetCurPageName() == "PopupMultipleReward"; i++)
            Start.Game.Tap("show_next_reward");
        Assert.Equal("PopupPostList", JPage.obj.GetCurPageName());
        Assert.True(Info.jAccountInfo.m_nGold >= nGold + 300);
        Assert.Equal(acc.Info.m_nGold, Info.jAccountInfo.m_nGold);
        Assert.Equal(acc.Info.m_nCubic, Info.jAccountInfo.m_nCubic);
        Start.Game.Tap("popup_close");
    }
}
