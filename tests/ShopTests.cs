using System.Linq;
using Xunit;

// The shop as its buttons run it: a unit draw is paid, a cash purchase completes only when the store pays (its stand-in never does).
[Collection("Game")]
public class ShopTests
{
    GameFixture game;
    public ShopTests(GameFixture fixture) { game = fixture; }

    /// <summary>
    /// Read fresh on each use, so it always reflects the server's current state.
    /// </summary>
    JClass.JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // The product's button, then the yes of the box that asks to buy it.
    public static void Buy(string strProductID)
    {
        Start.Game.Tap("shop_buy_product:" + strProductID);
        Start.Game.Tap("@PopupMsgBoxBuy/btnYES");
    }

    [Fact]
    public void UnitDrawIsPaidAndCashPurchaseDoesNotComplete()
    {
        Start.Game.Tap("shop_open::1");
        Assert.Contains("== scene: Shop", Start.Game.Screen());

        // Counts are taken before buying; the draw costs 30 cubic and adds exactly one unit.
        int nUnits = Info.jAccountInfo.m_dictUnit.Count;
        int nCubic = Info.jAccountInfo.m_nCubic;
        Buy("CubicBox_Unit1X");
        Assert.Equal(nUnits + 1, Info.jAccountInfo.m_dictUnit.Count);
        Assert.Equal(nCubic - 30, Info.jAccountInfo.m_nCubic);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
        // Dismisses the drawn unit's popup before switching category.
        Start.Game.Tap("show_next_unit");

        Start.Game.Tap("change_category::4");
        Buy("ChargeCubic_1");
        // An unpaid cash purchase changes cubic on neither side.
        Assert.Equal(nCubic - 30, Info.jAccountInfo.m_nCubic);
        Assert.Equal(nCubic - 30, Server.m_nCubic);
        Assert.Contains(Strings.GetSTR("UI0340", "3"), Start.Game.Screen());
    }

    // A drawn item's popup shows its ability values, which lie within its row's MinValue/MaxValue (xls.Item).
    [Fact]
    public void DrawnItemValuesLieWithinTheirRow()
    {
        Start.Game.Tap("shop_open::1");
        // A snapshot of item UIDs from before the draw; Single below fails if the draw added no
        // item or more than one.
        long[] before = Server.m_dictItem.Keys.ToArray();
        Buy("CubicBox_Weapon1X");
        JClass.JItemInfo item = Server.m_dictItem.Values.Single(i => !before.Contains(i.m_nItemUID));
        JDict.JDictItemInfo row = JData.Item.GetItemInfo(item.m_sItemID);
        // Newlines are escaped because the screen dump shows them as "\n".
        Assert.Contains("PopupShopItemBuy/Info/Effect: " + JData.GetItemDesc(item).Replace("\n", "\\n"), Start.Game.Screen());
        Assert.InRange(item.m_fValue1, row.m_jEffect1.m_fMinValue, row.m_jEffect1.m_fMaxValue);
        Assert.InRange(item.m_fValue2, row.m_jEffect2.m_fMinValue, row.m_jEffect2.m_fMaxValue);
        Start.Game.Tap("shop_item_confirm");
    }

    // A cash purchase that the store pays brings the product's cubic: the box says so and the top bar shows it.
    [Fact]
    public void PaidCashPurchaseBringsItsCubic()
    {
        Start.Game.Tap("shop_open::4");
        int nCubic = Server.m_nCubic;
        // Reset in finally, so a failing Buy cannot leave later purchases paid in other tests that
        // share the game.
        JBillingMgr.s_bTestPaid = true;
        try
        {
            Buy("ChargeCubic_1");
        }
        finally
        {
            JBillingMgr.s_bTestPaid = false;
        }
        // ChargeCubic_1 brings 10 cubic.
        Assert.Equal(nCubic + 10, Server.m_nCubic);
        string strScreen = Start.Game.Screen();
        Assert.Contains(Strings.GetSTR("UI0341"), strScreen);
        Assert.Contains("UpperMenu/Cubic/Label: " + Server.m_nCubic, strScreen);
    }
}
