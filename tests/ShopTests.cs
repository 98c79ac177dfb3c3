using System.Linq;
using Xunit;

// The shop as its buttons run it: a unit draw is paid, a cash purchase never completes (the store stand-in is unpaid).
[Collection("Game")]
public class ShopTests
{
    GameFixture game;
    public ShopTests(GameFixture fixture) { game = fixture; }

    JClass.JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    [Fact]
    public void UnitDrawIsPaidAndCashPurchaseDoesNotComplete()
    {
        Start.Game.Tap("shop_open::1");
        Assert.Contains("== scene: Shop", Start.Game.Screen());

        int nUnits = Info.jAccountInfo.m_dictUnit.Count;
        int nCubic = Info.jAccountInfo.m_nCubic;
        Start.Game.Tap("shop_buy_product_final:CubicBox_Unit1X");
        Assert.Equal(nUnits + 1, Info.jAccountInfo.m_dictUnit.Count);
        Assert.Equal(nCubic - 30, Info.jAccountInfo.m_nCubic);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);

        Start.Game.Tap("shop_buy_product_final:ChargeCubic_1");
        Assert.Equal(nCubic - 30, Info.jAccountInfo.m_nCubic);
        Assert.Equal(nCubic - 30, Server.m_nCubic);
        Assert.Contains(Strings.GetSTR("UI0340", "3"), Start.Game.Screen());
    }
}
