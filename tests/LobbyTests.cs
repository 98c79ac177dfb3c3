using System.Linq;
using JClass;
using JNetSys;
using UnityEngine;
using Xunit;

// The lobby pages as a player uses them: home, visits, units, items, shop, costumes, book, achievements.
[Collection("Game")]
public class LobbyTests
{
    GameFixture game;
    public LobbyTests(GameFixture fixture) { game = fixture; }

    JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // A tap on a button of the page (a slot): its own click, as the player's finger does.
    static void Click(Component c)
    {
        c.GetComponent<UIButtonMessage>().OnClick();
        Start.Game.Settle();
    }

    static System.Collections.Generic.IEnumerable<T> Find<T>() where T : Component
    {
        return Player.SceneObjects().ToArray().Where(go => go && go.activeInHierarchy).SelectMany(go => go.GetComponents<T>());
    }

    [Fact]
    public void UnitPagePutsAUnitInThePartyMakesItLeaderAndExtendsSlots()
    {
        game.Request(() => JNetClient.Obj.UnitRandomBuy_REQ("CubicBox_Unit1X"));
        long nUID = Info.jAccountInfo.m_dictUnit.Keys.Max();
        Start.Game.Tap("page_open:UnitList");
        PageUnit page = Info.pgUnitList;
        Assert.Contains("== scene: UnitList", Start.Game.Screen());

        Click(page.m_unitInvenList.GetSlot(nUID));
        Start.Game.Tap("unit_change_party:in");
        Click(page.m_unitLineup.transform.Find("Slot8"));
        Assert.Equal(8, Server.m_dictDequeUnit[Info.m_byteSelectedParty][nUID].m_byUnitPosition);
        Assert.True(Info.IsCurLineupUnit(nUID));

        Start.Game.Tap("unit_change_leader");
        Click(page.m_unitLineup.transform.Find("Slot8"));
        Assert.Equal(nUID, Info.GetLeaderUID(Info.m_byteSelectedParty));
        Assert.True(Server.m_dictDequeUnit[Info.m_byteSelectedParty][nUID].m_bLeader);

        byte byParty = Info.m_byteSelectedParty;
        Start.Game.Tap("change_party_idx:right");
        Assert.NotEqual(byParty, Info.m_byteSelectedParty);
        Assert.Contains(Info.GetCurPartyStr(), Start.Game.Screen());

        int nLimit = Info.jAccountInfo.m_byUnitLimitCount;
        Start.Game.Tap("popup_add_unit_slot");
        Start.Game.Tap("confirm_add_unit_slot");
        Assert.True(Info.jAccountInfo.m_byUnitLimitCount > nLimit);
        Assert.Equal(Server.m_byUnitLimitCount, Info.jAccountInfo.m_byUnitLimitCount);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
    }

    [Fact]
    public void ItemPageEquipsAndUnequipsAnItem()
    {
        Start.Game.Tap("page_open:ItemList");
        Assert.Contains("== scene: ItemList", Start.Game.Screen());
        JItemInfo item = Info.jAccountInfo.m_dictItem.Values.First(i => i.m_nEquipUnitUID == -1 && JData.Item.GetItemInfo((short)i.m_sItemID).m_eType == JDict.EEquipType.eITEM_WEAPON);
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Min();

        Click(Find<ItemInvenList>().First().GetSlot(item.m_nItemUID));
        Start.Game.Tap("item_equip:in");
        Click(Find<FrameItemSlot>().First(s => s.m_bIsEquipSlot && s.GetComponent<UIButtonMessage>().vals[0] == 0 && s.GetComponent<UIButtonMessage>().vals[1] == nUnitUID));
        Assert.Equal(item.m_nItemUID, Info.jAccountInfo.m_dictItemEquip[nUnitUID].m_nWeaponUID);
        Assert.Equal(nUnitUID, Server.m_dictItem[item.m_nItemUID].m_nEquipUnitUID);

        Start.Game.Tap("page_open:ItemList");
        Click(Find<ItemInvenList>().First().GetSlot(item.m_nItemUID));
        Start.Game.Tap("item_equip:out");
        Start.Game.Tap("item_equip_del_confirm");
        Assert.Equal(-1, Info.jAccountInfo.m_dictItem[item.m_nItemUID].m_nEquipUnitUID);
        Assert.Equal(-1, Server.m_dictItem[item.m_nItemUID].m_nEquipUnitUID);
    }

    [Fact]
    public void ShopCategoriesSellTenItemsGoldCompassesAndFastBattle()
    {
        Start.Game.Tap("shop_open::1");
        Start.Game.Tap("change_category::1");
        Assert.Contains(Strings.GetSTR("SP9"), Start.Game.Screen());
        int nItems = Info.jAccountInfo.m_dictItem.Count;
        Start.Game.Tap("shop_buy_product:CubicBox_Weapon10X");
        Assert.Contains("PopupMsgBoxBuy", Start.Game.Screen());
        Start.Game.Tap("shop_buy_product_final");
        Assert.Equal(nItems + 10, Info.jAccountInfo.m_dictItem.Count);
        Assert.Contains("> PopupShopItemBuy", Start.Game.Screen());
        for (int i = 0; i < 10; i++)
            Start.Game.Tap("shop_item_confirm");
        Assert.DoesNotContain("PopupShopItemBuy", Start.Game.Screen());

        Start.Game.Tap("change_category::2");
        Assert.DoesNotContain(Strings.GetSTR("SP9"), Start.Game.Screen());
        int nGold = Info.jAccountInfo.m_nGold;
        Start.Game.Tap("shop_buy_product:Gold_1");
        Start.Game.Tap("shop_buy_product_final");
        Assert.Equal(nGold + 1000, Info.jAccountInfo.m_nGold);

        Start.Game.Tap("change_category::3");
        int nCompass = Info.GetMoney(EMoneyType.eAdvCompass);
        Start.Game.Tap("shop_buy_product:AdvCompass_1");
        Start.Game.Tap("shop_buy_product_final");
        Start.Game.Tap("shop_buy_product:FastBattle_1");
        Start.Game.Tap("shop_buy_product_final");
        Assert.Equal(nCompass + 5, Info.GetMoney(EMoneyType.eAdvCompass));
        Assert.Equal(Server.m_sAdvCompass, Info.GetMoney(EMoneyType.eAdvCompass));
        Assert.True(Info.jAccountInfo.m_nFastBattleRemainTime >= 60);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
    }
}
