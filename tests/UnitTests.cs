using System.Linq;
using UnityEngine;
using Xunit;

// Units and items as their pages and popups run them: info, level-up, growth, selling, representative, draws.
[Collection("Game")]
public class UnitTests : System.IDisposable
{
    GameFixture game;
    public UnitTests(GameFixture fixture) { game = fixture; }

    // The shared game goes back to the home page, where the fixture left it.
    public void Dispose() { Start.Game.Tap("page_open:Home"); }

    /// <summary>
    /// Read anew on each use, so it reflects the server after the last tap.
    /// </summary>
    JClass.JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // The unit list page with no popup over it.
    static void OpenUnitList()
    {
        Start.Game.Tap("page_open:Home");
        Start.Game.Tap("page_open:UnitList");
    }

    // A tap on the unit's slot in the unit inventory of the page or popup on top.
    static void TapUnit(long nUnitUID)
    {
        // The first inventory found under the page on top is used; a page with none throws here.
        UnitInvenList list = SceneSys.JPage.obj.GetCurPage().GetComponentsInChildren<UnitInvenList>()[0];
        list.GetSlot(nUnitUID).GetComponent<UIButtonMessage>().OnClick();
        // The button's OnClick is called directly, so Settle runs before the next step reads the
        // screen.
        Start.Game.Settle();
    }

    // A tap on the item's slot in the item inventory of the page or popup on top.
    static void TapItem(long nItemUID)
    {
        ItemInvenList list = SceneSys.JPage.obj.GetCurPage().GetComponentsInChildren<ItemInvenList>()[0];
        list.GetSlot(nItemUID).GetComponent<UIButtonMessage>().OnClick();
        Start.Game.Settle();
    }

    // A unit drawn in the shop, then the unit list.
    public static long DrawUnit()
    {
        Start.Game.Tap("shop_open::1");
        ShopTests.Buy("CubicBox_Unit1X");
        Start.Game.Tap("show_next_unit");
        OpenUnitList();
        // The largest UID is taken as the drawn unit, so new units must get the largest UIDs.
        return Info.jAccountInfo.m_dictUnit.Keys.Max();
    }

    [Fact]
    public void UnitInfoShowsStatsAndSkillTooltips()
    {
        OpenUnitList();
        // The smallest UID is the account's oldest unit.
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Min();
        JDict.JDictUnitInfo dict = JData.GetUnitInfo(Info.jAccountInfo.m_dictUnit[nUnitUID].m_sUnitID);
        TapUnit(nUnitUID);
        string strScreen = Start.Game.Screen();
        Assert.Contains("> PopupUnitInfo", strScreen);
        Assert.Contains("UnitName: " + dict.m_strName, strScreen);

        Start.Game.Tap("@BtnSkill1");
        // The screen writes newlines as the two characters backslash and n, so the description is
        // escaped to match.
        Assert.Contains("Desc: " + JData.GetSkillDesc(dict.m_strSkillID1).Replace("\n", "\\n"), Start.Game.Screen());

        // A button of the popup locked until level 99, as a prefab holds it.
        GameObject goLocked = new GameObject("Locked");
        goLocked.transform.parent = SceneSys.JPage.obj.GetCurPage().transform;
        goLocked.AddComponent<BoxCollider>();
        goLocked.AddComponent<UIButtonMessage>();
        GUILocker locker = goLocked.AddComponent<GUILocker>();
        locker.unlockLv = 99;
        // The lock is applied before the tap, so click_locked meets a locked button.
        locker.CheckUnlock();
        Start.Game.Tap("click_locked");
        Assert.Contains("Locked/skilltooltip/Desc: [ffffff]" + Strings.GetSTR("UI0572", "99"), Start.Game.Screen());
    }

    [Fact]
    public void LevelUpConsumesMaterialsAndTheFirstMaximumLevelPaysCubic()
    {
        long nMat = DrawUnit();
        long nTarget = Info.jAccountInfo.m_dictUnit.Values.First(u => u.m_sUnitID == 1001).m_nUnitUID;
        Server.m_dictUnit[nTarget].m_nUnitExp = 4000;   // earned in battles: one material short of grade 1's level 10
        int nCubic = Server.m_nCubic;
        int nGold = Server.m_nGold;

        TapUnit(nTarget);
        Start.Game.Tap("popup_open:PopupUnitLevelup");
        TapUnit(nMat);
        // Exactly the tapped unit is chosen as material.
        Assert.Equal(new long[] { nMat }, Info.m_listMatUnitUID);
        Start.Game.Tap("unit_levelup");

        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(nMat));
        Assert.Equal(Server.m_dictUnit[nTarget].m_nUnitExp, Info.jAccountInfo.m_dictUnit[nTarget].m_nUnitExp);
        Assert.Equal(10, JData.UnitGetLevel(nTarget));
        // The charge is the one the settings give for level 9 at grade 1, the level the target
        // held before the level-up.
        Assert.Equal(nGold - JData.Settings.GetUnitGainExpUseGold(9, 1), Info.jAccountInfo.m_nGold);
        Start.Game.Tap("msgbox_first_maxlv");
        Assert.Contains("> PopupMaxLevel", Start.Game.Screen());
        // The first maximum level pays 5 cubic, shown in the popup and added on the server.
        Assert.Contains("FadeIn/Count: x 5", Start.Game.Screen());
        Assert.Equal(nCubic + 5, Server.m_nCubic);
        Assert.Contains("UpperMenu/Cubic/Label: " + Server.m_nCubic, Start.Game.Screen());
    }

    [Fact]
    public void UpgradeConsumesTheMaterialAndAnUpgradedUnitIsReborn()
    {
        long nMat = DrawUnit();
        long nTarget = Info.jAccountInfo.m_dictUnit.Values.First(u => u.m_sUnitID == 1002).m_nUnitUID;
        // Read before the upgrade, which may fail; the message checked below depends on whether
        // the level rose.
        byte byUpg = Info.jAccountInfo.m_dictUnit[nTarget].m_byUpgLv;
        int nGold = Info.jAccountInfo.m_nGold;
        TapUnit(nTarget);
        Start.Game.Tap("popup_open:PopupUnitUpgrade");
        TapUnit(nMat);
        Assert.Contains("InfoLabel: [ffff00]" + Strings.GetSTR("UI0059") + " 100%", Start.Game.Screen());
        Start.Game.Tap("unit_upgrade");

        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(nMat));
        Assert.Equal(Server.m_dictUnit[nTarget].m_byUpgLv, Info.jAccountInfo.m_dictUnit[nTarget].m_byUpgLv);
        // The gold is charged whether the upgrade succeeds or fails.
        Assert.Equal(nGold - JData.Unit.GetUnitUpgradeUseGold(1, byUpg), Info.jAccountInfo.m_nGold);
        Assert.Contains(Strings.GetSTR(Info.jAccountInfo.m_dictUnit[nTarget].m_byUpgLv > byUpg ? "UI0313" : "UI0314"), Start.Game.Screen());

        // A grade 5 unit upgraded 5 times is reborn as a new unit of its class. The account holds one upgraded 4 times
        // (its next upgrade sure to succeed), the next login brings it, and an upgrade from the popup makes 5.
        JClass.JUnitInfo jOld = game.server.World.AddUnit(game.server.World.FindByMail(GameFixture.Mail), 1006);
        jOld.m_byUpgLv = 4;
        jOld.m_fUpgFailBonus = 1f;
        AppTests.OpenLogin();
        Start.Game.Tap("open_total_login_panel");
        nMat = DrawUnit();
        TapUnit(jOld.m_nUnitUID);
        Start.Game.Tap("popup_open:PopupUnitUpgrade");
        TapUnit(nMat);
        Start.Game.Tap("unit_upgrade");
        Assert.Equal(5, Info.jAccountInfo.m_dictUnit[jOld.m_nUnitUID].m_byUpgLv);
        OpenUnitList();
        TapUnit(jOld.m_nUnitUID);
        Start.Game.Tap("unit_reincarnation");
        Start.Game.Tap("unit_reincarnation_confirm");
        // The reborn unit gets the largest UID.
        long nNew = Info.jAccountInfo.m_dictUnit.Keys.Max();
        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(jOld.m_nUnitUID));
        Assert.Equal(1006, Info.jAccountInfo.m_dictUnit[nNew].m_sUnitID);
        // A reborn unit starts again at upgrade level 0.
        Assert.Equal(0, Server.m_dictUnit[nNew].m_byUpgLv);
        Assert.Contains("> PopupBuyUnit", Start.Game.Screen());
    }

    [Fact]
    public void DecomposingAUnitAndSellingUnitsByGrade()
    {
        long nUnit = DrawUnit();
        string strName = JData.GetUnitInfo(Info.jAccountInfo.m_dictUnit[nUnit].m_sUnitID).m_strName;
        TapUnit(nUnit);
        Start.Game.Tap("unit_decompose");
        Start.Game.Tap("unit_decompose_confirm");
        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(nUnit));
        Assert.Equal(Server.m_dictUnit.Keys.OrderBy(k => k), Info.jAccountInfo.m_dictUnit.Keys.OrderBy(k => k));
        Assert.Contains("PopupDecompose/DescComplete: " + Strings.GetSTR("UI0819", strName), Start.Game.Screen());

        OpenUnitList();
        int nGold = Info.jAccountInfo.m_nGold;
        Start.Game.Tap("unit_sell_by_grade_open");
        Start.Game.Tap("@btnGradeSelect");
        Start.Game.Tap("@panelGrade/grade3");
        Start.Game.Tap("unit_sell_by_grade");
        Start.Game.Tap("unit_sell_by_grade_confirm");
        // Units of grade 3 or below are gone, except those in a lineup and the representative,
        // which a sale by grade keeps.
        Assert.DoesNotContain(Info.jAccountInfo.m_dictUnit.Values, u => JData.Unit.GetUnitGrade(u.m_sUnitID) <= 3
            && !Info.IsLineupUnit(u.m_nUnitUID) && u.m_nUnitUID != Info.jAccountInfo.m_nRepresentUnitUID);
        Assert.Equal(Server.m_dictUnit.Keys.OrderBy(k => k), Info.jAccountInfo.m_dictUnit.Keys.OrderBy(k => k));
        // The gold must rise, so the account needs at least one such unit to sell.
        Assert.True(Info.jAccountInfo.m_nGold > nGold);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
    }

    // After a sale (an item, units by grade, each confirmed with the box's Yes) the page is back to normal:
    // a tap on a slot shows its info.
    [Fact]
    public void ASlotTappedAfterASaleShowsItsInfo()
    {
        Start.Game.Tap("shop_open::1");
        ShopTests.Buy("CubicBox_Weapon1X");
        Start.Game.Tap("shop_item_confirm");
        long nItem = Info.jAccountInfo.m_dictItem.Keys.Max();
        Start.Game.Tap("page_open:ItemList");
        TouchItem(nItem);
        Start.Game.Tap("item_sell");
        Start.Game.Tap("@btnYES");
        Assert.False(Info.jAccountInfo.m_dictItem.ContainsKey(nItem));
        TouchItem(Info.jAccountInfo.m_dictItem.Keys.Min());
        Assert.Contains("> PopupItemInfo", Start.Game.Screen());

        long nUnit = DrawUnit();
        Start.Game.Tap("unit_sell_by_grade_open");
        Start.Game.Tap("@btnGradeSelect");
        // The drawn unit is expected to be among the units sold at grade 6.
        Start.Game.Tap("@panelGrade/grade6");
        Start.Game.Tap("unit_sell_by_grade");
        Start.Game.Tap("@btnYES");
        Assert.False(Info.jAccountInfo.m_dictUnit.ContainsKey(nUnit));
        TapUnit(Info.jAccountInfo.m_dictUnit.Keys.Min());
        Assert.Contains("> PopupUnitInfo", Start.Game.Screen());
    }

    [Fact]
    public void ChoosingTheRepresentativeUnit()
    {
        OpenUnitList();
        long nUnit = Info.jAccountInfo.m_dictUnit.Values.First(u => u.m_sUnitID == 1003).m_nUnitUID;
        Start.Game.Tap("change_represent_state");
        TapUnit(nUnit);
        Assert.Contains("> PopupChangeRepresent", Start.Game.Screen());
        Start.Game.Tap("change_represent_unit_confirm");
        Assert.Equal(nUnit, Info.jAccountInfo.m_nRepresentUnitUID);
        Assert.Equal(nUnit, Server.m_nRepresentUnitUID);
        Assert.DoesNotContain("PopupChangeRepresent", Start.Game.Screen());
    }

    [Fact]
    public void DrawnUnitsAndItemsAreShownOneByOne()
    {
        Start.Game.Tap("shop_open::1");
        int nUnits = Info.jAccountInfo.m_dictUnit.Count;
        ShopTests.Buy("CubicBox_Unit10X");
        Assert.Equal(nUnits + 10, Info.jAccountInfo.m_dictUnit.Count);
        for (int i = 0; i < 10; ++i)
        {
            Assert.Contains("> PopupBuyUnit", Start.Game.Screen());
            // The first of the ten is already on screen, so the queue holds 9 and counts down with
            // each tap.
            Assert.Equal(9 - i, Info.m_qUnitShowMsgBox.Count);
            Start.Game.Tap("show_next_unit");
        }
        Assert.DoesNotContain("PopupBuyUnit", Start.Game.Screen());

        ShopTests.Buy("CubicBox_Weapon1X");
        // The newest item, by the largest UID.
        JClass.JItemInfo jItem = Info.jAccountInfo.m_dictItem.Values.OrderBy(i => i.m_nItemUID).Last();
        Assert.Contains("Title/Name: " + JData.Item.GetItemInfo(jItem.m_sItemID).m_strName, Start.Game.Screen());
        Start.Game.Tap("shop_item_confirm");
        Assert.DoesNotContain("PopupShopItemBuy", Start.Game.Screen());
    }

    [Fact]
    public void ItemInfoAndItemUpgrade()
    {
        Start.Game.Tap("page_open:Home");
        Start.Game.Tap("page_open:ItemList");
        // Only unequipped items, the two smallest UIDs: the first is the target and the second its
        // material, so the account needs two.
        long[] uids = Info.jAccountInfo.m_dictItem.Values.Where(i => i.m_nEquipUnitUID == -1).Select(i => i.m_nItemUID).OrderBy(u => u).Take(2).ToArray();
        JClass.JItemInfo jItem = Info.jAccountInfo.m_dictItem[uids[0]];
        int nGold = Info.jAccountInfo.m_nGold;
        TapItem(uids[0]);
        Assert.Contains("PopupItemInfo/Title/Name: " + JData.Item.GetItemInfo(jItem.m_sItemID).m_strName, Start.Game.Screen());

        Start.Game.Tap("popup_open:PopupItemUpgrade");
        TapItem(uids[1]);
        Start.Game.Tap("item_upgrade");
        Assert.False(Info.jAccountInfo.m_dictItem.ContainsKey(uids[1]));
        Assert.Equal(Server.m_dictItem[uids[0]].m_byUpgLv, jItem.m_byUpgLv);
        // The charge is computed at upgrade level 0, so the target is taken to start at +0.
        Assert.Equal(nGold - JData.Item.GetItemUpgradeUseGold(JData.Item.GetItemInfo(jItem.m_sItemID).m_byGrade, 0), Info.jAccountInfo.m_nGold);
        Assert.Contains(Strings.GetSTR(jItem.m_byUpgLv > 0 ? "UI0317" : "UI0318"), Start.Game.Screen());
    }

    // A material item chosen by a tap on its slot over-limits an item; two chosen +5 items evolve.
    [Fact]
    public void ChosenMaterialItemsOverLimitAndEvolve()
    {
        // The account holds two items of a kind, two more upgraded to +5 and the stones of their evolution; the next login brings them.
        GameServer.Account me = game.server.World.FindByMail(GameFixture.Mail);
        // Two of 3001 for the over-limit and two of 3002 for the evolution.
        long[] uids = new short[] { 3001, 3001, 3002, 3002 }.Select(id => game.server.World.AddItem(me, id).m_nItemUID).ToArray();
        Server.m_dictItem[uids[2]].m_byUpgLv = Server.m_dictItem[uids[3]].m_byUpgLv = 5;
        // Exactly the stones that grade 2 uses, so the evolution leaves zero.
        Server.m_dictEvlStone[Info.m_eEvolStoneAttr] = (short)JData.Item.GetUseStoneCountByItemGrade(2);
        AppTests.OpenLogin();
        Start.Game.Tap("open_total_login_panel");
        UseWithMaterial(uids[0], "PopupItemOverlimit", uids[1], "item_overlimit");
        Assert.Equal(1, Server.m_dictItem[uids[0]].m_byOverLimit);
        Assert.False(Info.jAccountInfo.m_dictItem.ContainsKey(uids[1]));

        Start.Game.Tap("page_open:Home");
        UseWithMaterial(uids[2], "PopupItemEvolution", uids[3], "item_evolution");
        Assert.False(Server.m_dictItem.ContainsKey(uids[2]) || Server.m_dictItem.ContainsKey(uids[3]));
        Assert.False(Info.jAccountInfo.m_dictItem.ContainsKey(uids[3]));
        Assert.Equal(0, Info.jAccountInfo.m_dictEvlStone[Info.m_eEvolStoneAttr]);
        // The won item's popup closes onto the item page: the popups of the used items close themselves.
        Start.Game.Tap("shop_item_confirm");
        Assert.Equal("PageItem", SceneSys.JPage.obj.GetCurPageName());
    }

    // From the item list: the item's popup, its material chosen by a finger, then the popup's key.
    static void UseWithMaterial(long nItemUID, string strPopup, long nMaterialUID, string strKey)
    {
        Start.Game.Tap("page_open:ItemList");
        TapItem(nItemUID);
        Start.Game.Tap("popup_open:" + strPopup);
        TouchItem(nMaterialUID);
        Start.Game.Tap(strKey);
    }

    // A finger on the item's slot in the item inventory of the page or popup on top, named by its path end.
    static void TouchItem(long nItemUID)
    {
        ItemInvenList list = SceneSys.JPage.obj.GetCurPage().GetComponentsInChildren<ItemInvenList>()[0];
        // The tap goes by the slot's path, as a touch would, and not through its button component
        // as in TapItem.
        Start.Game.Tap("@UIScrollView/" + list.GetSlot(nItemUID).name);
    }
}
