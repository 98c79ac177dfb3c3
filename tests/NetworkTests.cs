using System.Linq;
using JClass;
using JNetSys;
using Xunit;

// The game's client against the stand-in game server, one request of each kind, as the pages send them.
[Collection("Game")]
public class NetworkTests
{
    GameFixture game;
    public NetworkTests(GameFixture fixture) { game = fixture; }

    /// <summary>
    /// The server's record of the fixture account, against which the client's copy is compared.
    /// </summary>
    JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    [Fact]
    public void SellingAUnitAndAnItemPaysGold()
    {
        // Buying a unit box first makes sure a unit exists to sell; the highest unit UID is taken
        // as the new unit.
        game.Request(() => JNetClient.Obj.UnitRandomBuy_REQ("CubicBox_Unit1X"));
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Max();
        long nItemUID = Info.jAccountInfo.m_dictItem.Keys.First();
        int nGold = Info.jAccountInfo.m_nGold;
        game.Request(() => JNetClient.Obj.UnitSell_REQ(nUnitUID));
        game.Request(() => JNetClient.Obj.ItemSell_REQ(nItemUID));

        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(nUnitUID));
        Assert.False(Info.jAccountInfo.m_dictItem.ContainsKey(nItemUID));
        Assert.True(Info.jAccountInfo.m_nGold > nGold);
        // Gold must rise, and the client's total must equal the server's.
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
    }
}
