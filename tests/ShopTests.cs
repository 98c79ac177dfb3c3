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

    // A drawn item's ability values lie within its row's MinValue/MaxValue (xls.Item).
    [Fact]
    public void DrawnItemValuesLieWithinTheirRow()
    {
        Start.Game.Tap("shop_open::1");
        long[] before = Info.jAccountInfo.m_dictItem.Keys.ToArray();
        Start.Game.Tap("shop_buy_product_final:CubicBox_Weapon1X");
        JClass.JItemInfo item = Info.jAccountInfo.m_dictItem.Values.Single(i => !before.Contains(i.m_nItemUID));
        JDict.JDictItemInfo row = JData.Item.GetItemInfo(item.m_sItemID);
        Assert.InRange(item.m_fValue1, row.m_jEffect1.m_fMinValue, row.m_jEffect1.m_fMaxValue);
        Assert.InRange(item.m_fValue2, row.m_jEffect2.m_fMinValue, row.m_jEffect2.m_fMaxValue);
        Start.Game.Tap("popup_close");
    }

    // The store's finish of a cubic purchase pays only the product pending under its auth number.
    [Fact]
    public void CubicPurchaseFinishPaysOnlyThePendingProduct()
    {
        Start.Game.Tap("shop_open::1");
        Start.Game.Tap("shop_buy_product_final:ChargeCubic_1");
        GameServer.Account acc = game.server.World.FindByMail(GameFixture.Mail);
        int nCubic = acc.Info.m_nCubic;
        game.Request(() => JNetSys.JNetClient.Obj.CubicChargeFinish_REQ("ChargeCubic_7", acc.PendingAuthNum));
        Assert.Equal(nCubic, acc.Info.m_nCubic);
        game.Request(() => JNetSys.JNetClient.Obj.CubicChargeFinish_REQ("ChargeCubic_1", acc.PendingAuthNum));
        Assert.Equal(nCubic + 10, acc.Info.m_nCubic);
        Assert.Equal(acc.Info.m_nCubic, Info.jAccountInfo.m_nCubic);
    }
}
