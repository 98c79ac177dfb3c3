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

    /// <summary>
    /// The server's live record of the account. Writes here change what the server answers with, as
    /// some tests below do.
    /// </summary>
    JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // A tap on a button of the page (a slot): its own click, as the player's finger does.
    static void Click(Component c)
    {
        // Goes through the button's own handler, so the values stored on the slot reach the page.
        c.GetComponent<UIButtonMessage>().OnClick();
        Start.Game.Settle();
    }

    static System.Collections.Generic.IEnumerable<T> Find<T>() where T : Component
    {
        // ToArray takes a snapshot, and the bool test drops objects Unity has already destroyed.
        return Player.SceneObjects().ToArray().Where(go => go && go.activeInHierarchy).SelectMany(go => go.GetComponents<T>());
    }

    [Fact]
    public void UnitPagePutsAUnitInThePartyMakesItLeaderAndExtendsSlots()
    {
        // DrawUnit leaves the game on the unit list, as the next assertion checks.
        long nUID = UnitTests.DrawUnit();
        PageUnit page = Info.pgUnitList;
        Assert.Contains("== scene: UnitList", Start.Game.Screen());

        Click(page.m_unitInvenList.GetSlot(nUID));
        // The mode is chosen first; the tapped lineup slot then takes the selected unit, here at
        // position 8.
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
        Start.Game.Tap("change_party_idx:left");
        Assert.Equal(byParty, Info.m_byteSelectedParty);

        // Read before the taps: the cost is checked as an exact difference, so nothing else may
        // spend cubic in between.
        int nLimit = Info.jAccountInfo.m_byUnitLimitCount, nCubic = Server.m_nCubic;
        Start.Game.Tap("popup_add_unit_slot");
        Start.Game.Tap("confirm_add_unit_slot");
        Assert.True(Info.jAccountInfo.m_byUnitLimitCount > nLimit);
        Assert.Equal(Server.m_byUnitLimitCount, Info.jAccountInfo.m_byUnitLimitCount);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
        // For example, 500 cubic with an extend cost of 50 leaves 450 on the server.
        Assert.Equal(nCubic - JData.Statics.m_nUnitLimitExtendCubic, Server.m_nCubic);
    }

    [Fact]
    public void ItemPageEquipsAndUnequipsAnItem()
    {
        // An m_nEquipUnitUID of -1 marks an item that no unit wears.
        System.Func<JItemInfo, bool> freeWeapon = i => i.m_nEquipUnitUID == -1 && JData.Item.GetItemInfo(i.m_sItemID).m_eType == JDict.EEquipType.eITEM_WEAPON;
        Start.Game.Tap("shop_open::1");
        for (int n = 0; n < 30 && !Info.jAccountInfo.m_dictItem.Values.Any(freeWeapon); n++)     // other tests sell and use up items
        {
            ShopTests.Buy("CubicBox_Weapon1X");
            Start.Game.Tap("shop_item_confirm");
        }
        Start.Game.Tap("page_open:ItemList");
        Assert.Contains("== scene: ItemList", Start.Game.Screen());
        JItemInfo item = Info.jAccountInfo.m_dictItem.Values.First(freeWeapon);
        // Keys.Min throws on an empty dictionary, so the account needs at least one unit.
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Min();

        Click(Find<ItemInvenList>().First().GetSlot(item.m_nItemUID));
        Start.Game.Tap("item_equip:in");
        // vals[1] picks the unit. vals[0] == 0 is the slot the weapon lands in, as the next
        // assertion checks.
        Click(Find<FrameItemSlot>().First(s => s.m_bIsEquipSlot && s.GetComponent<UIButtonMessage>().vals[0] == 0 && s.GetComponent<UIButtonMessage>().vals[1] == nUnitUID));
        Assert.Equal(item.m_nItemUID, Info.jAccountInfo.m_dictItemEquip[nUnitUID].m_nWeaponUID);
        Assert.Equal(nUnitUID, Server.m_dictItem[item.m_nItemUID].m_nEquipUnitUID);

        Click(Find<ItemInvenList>().First().GetSlot(item.m_nItemUID));
        Start.Game.Tap("item_equip:out");
        Start.Game.Tap("item_equip_del_confirm");
        // The unequip must show on both the client and the server.
        Assert.Equal(-1, Info.jAccountInfo.m_dictItem[item.m_nItemUID].m_nEquipUnitUID);
        Assert.Equal(-1, Server.m_dictItem[item.m_nItemUID].m_nEquipUnitUID);
    }

    // Replacing an equipped item and taking one off cost its grade's SellGold, the gold the box names; short of it, the server refuses.
    [Fact]
    public void ReplacingAndUnequippingAnItemCostTheGoldTheBoxNames()
    {
        System.Func<JItemInfo, bool> freeWeapon = i => i.m_nEquipUnitUID == -1 && JData.Item.GetItemInfo(i.m_sItemID).m_eType == JDict.EEquipType.eITEM_WEAPON;
        Start.Game.Tap("shop_open::1");
        // Two free weapons are needed: one to equip and one to replace it with.
        for (int n = 0; n < 30 && Info.jAccountInfo.m_dictItem.Values.Count(freeWeapon) < 2; n++)
        {
            ShopTests.Buy("CubicBox_Weapon1X");
            Start.Game.Tap("shop_item_confirm");
        }
        Start.Game.Tap("page_open:ItemList");
        JItemInfo[] items = Info.jAccountInfo.m_dictItem.Values.Where(freeWeapon).Take(2).ToArray();
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Min();
        // The text of the confirm box: UI0683 with the grade's SellGold filled in.
        System.Func<JItemInfo, string> box = i => Strings.GetSTR("UI0683", JData.ItemGrade[JData.Item.GetItemGrade(i.m_sItemID)].m_nSellGold.ToString());
        int nGold = 0;
        foreach (JItemInfo item in items)
        {
            // Re-read before each equip, so after the loop nGold holds the gold from before the
            // second, replacing equip.
            nGold = Server.m_nGold;
            Click(Find<ItemInvenList>().First().GetSlot(item.m_nItemUID));
            Start.Game.Tap("item_equip:in");
            Click(Find<FrameItemSlot>().First(s => s.m_bIsEquipSlot && s.GetComponent<UIButtonMessage>().vals[0] == 0 && s.GetComponent<UIButtonMessage>().vals[1] == nUnitUID));
            // Only the second equip replaces an item, and its box names the price of the item
            // already worn, items[0].
            if (item == items[1])
                Assert.Contains(box(items[0]), Start.Game.Screen());
            // An equip onto an empty slot may bring up no box, so the confirm is tapped only when
            // one is up.
            if (SceneSys.JPage.obj.GetCurPageName() == "PopupMsgBoxOK")
                Start.Game.Tap("item_equip_confirm");
        }
        // For example, 5000 gold and a SellGold of 300 for items[0]'s grade leave 4700.
        Assert.Equal(nGold - JData.ItemGrade[JData.Item.GetItemGrade(items[0].m_sItemID)].m_nSellGold, Server.m_nGold);
        Assert.Contains("UpperMenu/Gold/Label: " + Server.m_nGold, Start.Game.Screen());

        Click(Find<ItemInvenList>().First().GetSlot(items[1].m_nItemUID));
        Start.Game.Tap("item_equip:out");
        Assert.Contains(box(items[1]), Start.Game.Screen());
        Server.m_nGold = 0;     // spent on another device
        Start.Game.Tap("item_equip_del_confirm");
        // Restored right after the tap, so later tests find the gold the client shows.
        Server.m_nGold = Info.jAccountInfo.m_nGold;
        Assert.Contains(Strings.GetSTR("eFRET_GOLD_NOT_ENOUGH"), Start.Game.Screen());
        // The refused unequip leaves the item on the unit.
        Assert.Equal(nUnitUID, Server.m_dictItem[items[1].m_nItemUID].m_nEquipUnitUID);
    }

    [Fact]
    public void ShopCategoriesSellTenItemsGoldCompassesAndFastBattle()
    {
        Start.Game.Tap("shop_open::1");
        Start.Game.Tap("change_category::1");
        Assert.Contains(Strings.GetSTR("SP9"), Start.Game.Screen());
        // The count must grow by exactly ten, so nothing else may add items between the two reads.
        int nItems = Info.jAccountInfo.m_dictItem.Count;
        Start.Game.Tap("shop_buy_product:CubicBox_Weapon10X");
        Assert.Contains("PopupMsgBoxBuy", Start.Game.Screen());
        Start.Game.Tap("shop_buy_product_final");
        Assert.Equal(nItems + 10, Info.jAccountInfo.m_dictItem.Count);
        Assert.Contains("> PopupShopItemBuy", Start.Game.Screen());
        for (int i = 0; i < 20 && Start.Game.Screen().Contains("> PopupShopItemBuy"); i++)     // the ten, and any that another test left
            Start.Game.Tap("shop_item_confirm");
        Assert.DoesNotContain("PopupShopItemBuy", Start.Game.Screen());

        Start.Game.Tap("change_category::2");
        Assert.DoesNotContain(Strings.GetSTR("SP9"), Start.Game.Screen());
        int nGold = Info.jAccountInfo.m_nGold;
        Start.Game.Tap("shop_buy_product:Gold_1");
        Start.Game.Tap("shop_buy_product_final");
        // Gold_1 adds 1000 gold.
        Assert.Equal(nGold + 1000, Info.jAccountInfo.m_nGold);

        Start.Game.Tap("change_category::3");
        int nCompass = Info.GetMoney(EMoneyType.eAdvCompass);
        Start.Game.Tap("shop_buy_product:AdvCompass_1");
        Start.Game.Tap("shop_buy_product_final");
        Start.Game.Tap("shop_buy_product:FastBattle_1");
        Start.Game.Tap("shop_buy_product_final");
        // The two purchases together add five compasses.
        Assert.Equal(nCompass + 5, Info.GetMoney(EMoneyType.eAdvCompass));
        Assert.Equal(Server.m_sAdvCompass, Info.GetMoney(EMoneyType.eAdvCompass));
        Assert.True(Info.jAccountInfo.m_nFastBattleRemainTime >= 60);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
    }

    [Fact]
    public void AchievementReachedShowsOnHomeAndItsRewardIsClaimed()
    {
        GameServer.Account acc = game.server.World.FindByMail(GameFixture.Mail);
        lock (game.server.World.Lock)
        {
            acc.Achieves.Remove(4);     // other tests' draws count toward it too
            // Changes to the world's records are made under its lock. Ten premium draws reach
            // achievement 4 afresh, so the home shows its result popup.
            game.server.World.Progress(acc, JDict.EAchiGoalType.ePremiumUnitBuy, 10);
        }
        Start.Game.Tap("page_open:Home");
        Assert.Contains("> PopupAchieveResult", Start.Game.Screen());
        Assert.Contains(Strings.GetSTR("AN4"), Start.Game.Screen());
        Start.Game.Tap("achieve_next");
        Assert.DoesNotContain("PopupAchieveResult", Start.Game.Screen());

        Start.Game.Tap("achieve_open");
        Start.Game.Tap("select_achieve_tab:daily");
        Start.Game.Tap("select_achieve_tab:normal");
        Assert.Contains(Strings.GetSTR("AN4"), Start.Game.Screen());
        byte byRewarded = acc.Achieves[4].m_byRewardStep;
        Start.Game.Tap("get_achieve_reward:4");
        // A claim advances m_byRewardStep by exactly one.
        Assert.Equal(byRewarded + 1, acc.Achieves[4].m_byRewardStep);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
    }

    [Fact]
    public void CostumeShopBuysACostumeAndPutsItOnAUnit()
    {
        Start.Game.Tap("page_open:ShopCostume");
        Start.Game.Tap("costume_unit_clicked");
        Start.Game.Tap("costume_unit_clicked");
        long nUnitUID = Info._selectedCosUnitUID;
        Assert.Contains(Strings.GetSTR("SP8"), Start.Game.Screen());

        Start.Game.Tap("costume_buy:Costume_1");
        Start.Game.Tap("shop_buy_product_final");
        // Costume_1 puts costume id 1 into the list on both the client and the server.
        Assert.Contains((short)1, Info.jAccountInfo.m_listCostume);
        Assert.Contains((short)1, Server.m_listCostume);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
        Start.Game.Tap("popup_close");

        Start.Game.Tap("costume_change::1");
        Assert.Equal(1, Info.jAccountInfo.m_dicCostumeEquip[nUnitUID]);
        Assert.Equal(1, Server.m_dicCostumeEquip[nUnitUID]);
    }

    [Fact]
    public void BookListsUnitsByAttributeAndShowsTheOneTapped()
    {
        Start.Game.Tap("page_open:Book");
        Start.Game.Tap("sort_unit_list::1");
        UnitInvenListBook list = Info.pgBook.unitInvenListBook;
        // ::1 shows blue units and ::0 red ones, judged by the unit the book has current.
        Assert.Equal(JDict.EUnitAttr.eBLUE, JData.GetUnitInfo(list.sCurUnitID).m_eAttribute);

        Start.Game.Tap("sort_unit_list::0");
        Assert.Equal(JDict.EUnitAttr.eRED, JData.GetUnitInfo(list.sCurUnitID).m_eAttribute);
        // Any other red unit, so the tap must change the current one. First throws if the table
        // holds only one red unit.
        short sOther = JData.UnitList.Keys.First(id => JData.GetUnitInfo(id).m_eAttribute == JDict.EUnitAttr.eRED && id != list.sCurUnitID);
        Start.Game.Tap("select_book_unit::" + sOther);
        Assert.Equal(sOther, list.sCurUnitID);
        Assert.Contains("UnitStat/Attr: " + Strings.GetSTR(Stat.codeAttr[(int)JDict.EUnitAttr.eRED]), Start.Game.Screen());
        Start.Game.Tap("next_story");
        Assert.Contains("== scene: Book", Start.Game.Screen());
    }

    [Fact]
    public void VisitingAFriendShowsTheirPartiesOneByOne()
    {
        GameServer.Account other;
        lock (game.server.World.Lock)
        {
            // A second account whose party 1 holds its first unit, as leader at position 4.
            other = game.server.World.Create("visited@example.com", "pw");
            other.Info.m_strNick = "Visited";
            long nUID = other.Info.m_dictUnit.Keys.First();
            other.Info.m_dictDequeUnit[1] = new System.Collections.Generic.Dictionary<long, JUnitDequeInfo> { { nUID, new JUnitDequeInfo { m_nUnitUID = nUID, m_byPartyIdx = 1, m_byUnitPosition = 4, m_bLeader = true } } };
        }
        Start.Game.Tap("page_open:FriendList");
        Start.Game.Tap("visit_friend:" + other.Info.m_nAccountUID + ",Visited");
        string strScreen = Start.Game.Screen();
        Assert.Contains("== scene: VisitHome", strScreen);
        Assert.Contains("UserNick: Visited", strScreen);
        // The visit opens on party 0, named UI0039. Party 1 shows UI0030 followed by its number.
        Assert.Contains("curParty: " + Strings.GetSTR("UI0039"), strScreen);
        WorldVisitHome world = Find<WorldVisitHome>().First();
        // One unit model is built per unit of party 0.
        Assert.Equal(other.Info.m_dictDequeUnit[0].Count, world.GetComponentsInChildren<UnitSys.UnitBuilder>().Length);

        Start.Game.Tap("change_party_idx:right");
        Assert.Contains("curParty: " + Strings.GetSTR("UI0030") + " 1", Start.Game.Screen());
        // Party 1 was given exactly one unit above.
        Assert.Single(world.GetComponentsInChildren<UnitSys.UnitBuilder>());
    }

    [Fact]
    public void HomeShowsNewMarksTimersAndOpensBossAndCouponViews()
    {
        GameServer.Account acc = game.server.World.FindByMail(GameFixture.Mail);
        GameServer.Account rival;
        lock (game.server.World.Lock)
        {
            // The unread post and the friend request are what light the two New marks.
            acc.Posts.Add(new JPostList { m_nPostUID = 88, m_byRewardType = (byte)EMoneyType.eGold, m_nValue = 1, m_strSenderNick = "GM" });
            rival = game.server.World.Create("asker@example.com", "pw");
            acc.ReqToMe.Add(rival.Info.m_nAccountUID);
        }
        Start.Game.Tap("shop_open::3");
        // A fast battle bought here makes the home show its timer group.
        ShopTests.Buy("FastBattle_1");
        Start.Game.Tap("page_open:Home");
        Transform page = Info.pgHome.transform;
        Assert.True(page.Find("MenuTopRight/BtnPost/New").gameObject.activeSelf);
        Assert.True(page.Find("MenuBottomLeft/BtnFriend/New").gameObject.activeSelf);
        Assert.Contains("AccountInfo/Nickname: " + GameFixture.Nick, Start.Game.Screen());
        Assert.True(page.Find("MenuTopRight/SpeedBattleGroup").gameObject.activeSelf);
        Start.Game.Tap("fast_battle_remain_time");
        Assert.Contains(Strings.GetSTR("UI0649"), Find<FrameSkillTooltip>().Last().desc);

        Start.Game.Tap("popup_open:PopupPostList");
        Start.Game.Tap("show_coupon_web_view:true");
        // The coupon URL carries the account UID as its last parameter, c.
        Assert.EndsWith("c=" + Info.jAccountInfo.m_nAccountUID, page.GetComponent<UniWebView>().url);

        Start.Game.Tap("page_open_world_boss");
        Assert.Contains("== scene: PVEList", Start.Game.Screen());
        Assert.Equal(JDict.EDunType.eDunWorldBoss, Info.m_eCurDunType);
    }

    [Fact]
    public void HomeShowsThePartyAndTheNearestUnitsClass()
    {
        Start.Game.Tap("page_open:Home");
        WorldHome world = WorldHome.single;
        UnitSys.UnitBuilder[] units = world.GetComponentsInChildren<UnitSys.UnitBuilder>();
        Assert.Equal(Info.jAccountInfo.m_dictDequeUnit[Info.m_byteSelectedParty].Count, units.Length);
        // The class label fills in only after some frames, and 600 steps bound the wait.
        for (int i = 0; i < 600 && !Find<UILabel>().Any(l => l.name == "LabelClass0" && l.text.Length > 0); i++)
            Player.Step();
        // The label may hold a shortened name, so the check below is a prefix of a party unit's
        // class name.
        string strClass = Start.Game.Screen().Split('\n').First(l => l.Contains("Introduce/LabelClass0: ")).Split(": ")[1];
        Assert.Contains(units, u => Strings.GetSTR(Stat.codeClassName[(int)u.infoDicUnit.m_eClass]).StartsWith(strClass));
    }

    // Each slot extension after the first sends its request too, and the list then holds the new count of slots.
    [Fact]
    public void SlotExtensionsGrowTheListsEachTime()
    {
        Start.Game.Tap("page_open:UnitList");
        foreach (string tap in new[] { "popup_add_unit_slot", "confirm_add_unit_slot", "popup_add_unit_slot", "confirm_add_unit_slot" })
            Start.Game.Tap(tap);
        Assert.Equal(Server.m_byUnitLimitCount, Info.jAccountInfo.m_byUnitLimitCount);
        // The list shows one FramePartySlot per allowed unit.
        Assert.Equal(Info.jAccountInfo.m_byUnitLimitCount, Info.pgUnitList.m_unitInvenList.GetComponentsInChildren<FramePartySlot>().Length);
        Start.Game.Tap("page_open:ItemList");
        foreach (string tap in new[] { "popup_add_item_slot", "confirm_add_item_slot", "popup_add_item_slot", "confirm_add_item_slot" })
            Start.Game.Tap(tap);
        Assert.Equal(Server.m_byItemLimitCount, Info.jAccountInfo.m_byItemLimitCount);
        Assert.Equal(Info.jAccountInfo.m_byItemLimitCount, Find<ItemInvenList>().First().GetComponentsInChildren<FrameItemSlot>().Length);
    }

    // Slots grow up to the table's limit, all that the list shows: one more is refused with the game's message.
    [Fact]
    public void SlotExtensionStopsAtTheTablesLimit()
    {
        Start.Game.Tap("page_open:UnitList");
        byte byLimit = Server.m_byUnitLimitCount;
        int nCubic = Server.m_nCubic;
        Server.m_byUnitLimitCount = JData.Statics.m_byUnitMaxExtendSlot;     // extended to the limit on another device
        Start.Game.Tap("popup_add_unit_slot");
        Start.Game.Tap("confirm_add_unit_slot");
        // Restored before the assertions, so the raised limit does not outlive the tap even when
        // an assert fails.
        Server.m_byUnitLimitCount = byLimit;
        Assert.Contains("PopupMsgBoxConfirm/label: " + Strings.GetSTR("eFRET_MAX_UNIT_SLOT_EXTEND"), Start.Game.Screen());
        // A refused extension costs no cubic.
        Assert.Equal(nCubic, Server.m_nCubic);
    }

    // The intro leaves with its key: entering it again registers create_nick anew.
    [Fact]
    public void IntroEnteredAgainHasNoDuplicateKey()
    {
        Start.Game.Tap("page_open:Intro");
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        // Output is captured only around the second entry. The finally restores the console even
        // when the tap throws.
        System.Console.SetOut(log);
        try
        {
            Start.Game.Tap("page_open:Intro");
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("Open scene Intro", log.ToString());
        Assert.DoesNotContain("Duplicated key used! create_nick", log.ToString());
        // Back on Home for the tests that follow.
        Start.Game.Tap("page_open:Home");
    }

    // A saved login that the server refuses is forgotten: after the error the login panel asks.
    [Fact]
    public void RefusedSavedLoginAsksAgain()
    {
        // The saved login in the form the game stores it, with mail and password encrypted by
        // JUtil.EncryptString.
        PlayerPrefs.SetString("LastLoginType", ((int)ELoginType.WELDATO).ToString());
        PlayerPrefs.SetString("LastLoginMail", UtilSys.JUtil.EncryptString(GameFixture.Mail));
        PlayerPrefs.SetString("LastLoginPass", UtilSys.JUtil.EncryptString("wrong1"));
        AppTests.OpenLogin();     // the next start's title, its data loaded
        Start.Game.Tap("open_total_login_panel");
        Assert.Contains(Strings.GetSTR("eFRET_ACCOUNT_INVALID_PASS"), Start.Game.Screen());
        Start.Game.Tap("@PopupMsgBoxConfirm/btnClose");     // the message box's OK
        Assert.DoesNotContain("PopupMsgBoxConfirm", Start.Game.Screen());
        // The refused login clears the saved mail.
        Assert.False(PlayerPrefs.HasKey("LastLoginMail"));
        Assert.True(GUIMgr.single.GetPanelChild("LoginPanel").gameObject.activeSelf);
        // The fields are addressed under LoginPanel here.
        foreach (string tap in new[] { "LoginPanel/UserID/Input=" + GameFixture.Mail, "LoginPanel/Password/Input=abc123", "login" })
            Start.Game.Tap(tap);
        Assert.Contains("== scene: Home", Start.Game.Screen());
    }
}
