using System.Linq;
using GameServer;
using JClass;
using JNetSys;
using Xunit;

// The game's client against the stand-in game server, one request of each kind, as the pages send them.
[Collection("Game")]
public class NetworkTests
{
    GameFixture game;
    public NetworkTests(GameFixture fixture) { game = fixture; }

    JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    [Fact]
    public void LoginFillsTheAccountFromTheServer()
    {
        Assert.Equal(Server.m_nAccountUID, JNetClient.Obj.m_nAccountUID);
        Assert.Equal(GameFixture.Nick, Info.jAccountInfo.m_strNick);
        Assert.Equal(Server.m_dictUnit.Keys.OrderBy(k => k), Info.jAccountInfo.m_dictUnit.Keys.OrderBy(k => k));
        Assert.Equal(Server.m_dictItem.Count, Info.jAccountInfo.m_dictItem.Count);
    }

    [Fact]
    public void SellingAUnitAndAnItemPaysGold()
    {
        game.Request(() => JNetClient.Obj.UnitRandomBuy_REQ("CubicBox_Unit1X"));
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Max();
        long nItemUID = Info.jAccountInfo.m_dictItem.Keys.First();
        int nGold = Info.jAccountInfo.m_nGold;
        game.Request(() => JNetClient.Obj.UnitSell_REQ(nUnitUID));
        game.Request(() => JNetClient.Obj.ItemSell_REQ(nItemUID));

        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(nUnitUID));
        Assert.False(Info.jAccountInfo.m_dictItem.ContainsKey(nItemUID));
        Assert.True(Info.jAccountInfo.m_nGold > nGold);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
    }

    [Fact]
    public void FriendRequestReachesTheOtherPlayer()
    {
        Account other = game.server.World.Create("rival@example.com", "pw");
        other.Info.m_strNick = "Rival";
        game.Request(() => JNetClient.Obj.FriendReq_REQ(other.Info.m_nAccountUID));

        Assert.Contains(other.Info.m_nAccountUID, Info.m_listFriendRequestUID);
        Assert.Contains(Server.m_nAccountUID, other.ReqToMe);
    }

    [Fact]
    public void CreatingAGuildMakesThePlayerItsMaster()
    {
        game.Request(() => JNetClient.Obj.GuildCreate_REQ("Knights", "hello"));

        Assert.True(Info.jAccountInfo.m_jGuildInfo.m_nGuildUID > 0);
        Assert.Equal(Server.m_jGuildInfo.m_nGuildUID, Info.jAccountInfo.m_jGuildInfo.m_nGuildUID);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
    }

    [Fact]
    public void ReceivingAPostAddsItsReward()
    {
        game.server.World.FindByMail(GameFixture.Mail).Posts.Add(new JPostList { m_nPostUID = 77, m_byRewardType = (byte)EMoneyType.eGold, m_nValue = 500, m_strSenderNick = "GM" });
        int nGold = Info.jAccountInfo.m_nGold;
        game.Request(() => JNetClient.Obj.PostList_REQ());
        game.Request(() => JNetClient.Obj.PostListReceipt_REQ(77));

        Assert.Equal(nGold + 500, Info.jAccountInfo.m_nGold);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
    }
}
