/*
 * Drives the client by tapping named buttons and reading its screen text, then checks the result
 * against the in-process server's account for the fixture's mail. Each test opens a mode page,
 * starts the fight, and checks the play count, compass or other entry counter the start changed.
 * It then runs or finishes the battle up to its result popup and checks that the server's points,
 * gold or floor grew and that the client's Info copy agrees. All tests share one game and account,
 * so values are read just before each step rather than assumed.
 */
using GameServer;
using JNetSys;
using Xunit;

// The arena modes as their buttons run them up to the battle, then the finish the battle sends and its result popup.
[Collection("Game")]
public class ArenaTests
{
    GameFixture game;
    public ArenaTests(GameFixture fixture) { game = fixture; }

    /// <summary>
    /// Looked up again on every access, so each read gives the server's current account.
    /// </summary>
    Account Me { get { return game.server.World.FindByMail(GameFixture.Mail); } }

    [Fact]
    public void WorldBossIsFoughtAndItsDamageRanked()
    {
        Start.Game.Tap("page_open:Home");
        Start.Game.Tap("page_open_world_boss");
        // Read before the start, since earlier tests may already have played; the label shows it
        // as "n / max".
        byte byPlayed = Me.WorldBossPlayCount;
        Assert.Contains("GrpBossInfo/MyPlayCnt/Val: " + byPlayed + " / ", Start.Game.Screen());
        Assert.Contains("GuideDesc/Desc_1: The world boss comes every 7 days and stays 2 hours.", Start.Game.Screen());

        Start.Game.Tap("ready_world_boss");
        Start.Game.Tap("start_world_boss");
        Assert.Contains("== scene: Battle", Start.Game.Screen());
        // Starting the fight, not finishing it, is what raises the count by one.
        Assert.Equal(byPlayed + 1, Me.WorldBossPlayCount);

        // The fight ends on its own and reports the damage dealt.
        float fPoint = Me.WorldBossPoint;
        Assert.True(BattleTests.RunUntil("> PopupWorldBossResult"));
        Assert.True(Me.WorldBossPoint > fPoint);
    }

    [Fact]
    public void GuildRaidIsFoughtAndItsPointsGoToTheGuild()
    {
        // A guild member's next start knows the guild from its login (the raid's button asks for one).
        if (game.server.World.GuildOf(Me) == null)
            game.NewGuild("Raiders", Me);
        AppTests.OpenLogin();
        Start.Game.Tap("open_total_login_panel");
        Start.Game.Tap("page_open:Home");
        Start.Game.Tap("page_open_guild_raid");
        Assert.Contains("== scene: GuildRaid", Start.Game.Screen());

        Start.Game.Tap("ready_guild_raid");
        Start.Game.Tap("start_guild_raid");
        Assert.Contains("== scene: Battle", Start.Game.Screen());

        // Looked up after the start, so this is the guild that exists once the guild set-up above
        // has run.
        Guild g = game.server.World.GuildOf(Me);
        float fGuild = g.RaidPoint;
        Assert.True(BattleTests.RunUntil("> PopupGuildRaidResult"));
        Assert.True(g.RaidPoint > fGuild);
    }

    [Fact]
    public void PVPMatchIsWonForPointsAndGoldAndShownInTheRecord()
    {
        Start.Game.Tap("page_open:PVPList");
        Start.Game.Tap("select_mode::0");
        Assert.Contains("myinfo/pointCur: " + Me.PVPPoint, Start.Game.Screen());

        Start.Game.Tap("pvp_ready_confirm");
        Assert.Contains("PopupPVPReadyUI", Start.Game.Screen());
        short sCompass = Me.Info.m_sPVPCompass;
        Start.Game.Tap("pvp_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());
        Assert.Equal(sCompass - 1, Me.Info.m_sPVPCompass);

        short sPoint = Info.sArenaPoint;
        int nGold = Me.Info.m_nGold;
        // The finish is sent straight to the server with true instead of playing the battle out.
        // The popup's showing is then skipped so the next checks see the final values.
        game.Request(() => JNetClient.Obj.PVPFinish_REQ(true));
        Info.puPVPResult.SkipShowing();
        Assert.True(Me.PVPPoint > sPoint && Me.Info.m_nGold > nGold);
        Assert.Equal(Me.PVPPoint, Info.sArenaPoint);
        Assert.Equal(Me.Info.m_nGold, Info.jAccountInfo.m_nGold);

        Start.Game.Tap("page_open:PVPList");
        Start.Game.Tap("pvp_show_result");
        // The record shows the gain as a difference: 1000 points before and 1020 after show "+20".
        Assert.Contains("Result/point: +" + (Me.PVPPoint - sPoint), Start.Game.Screen());
    }

    [Fact]
    public void TowerFloorIsClimbed()
    {
        Start.Game.Tap("page_open:PVPList");
        Start.Game.Tap("select_mode::2");
        short sFloor = Info.m_sCurTowerFloor;
        Assert.Contains("MenuBottomLeft/FloorNow: " + sFloor, Start.Game.Screen());

        Start.Game.Tap("popup_open:PopupTowerReady");
        short sCompass = Me.Info.m_sAdvCompass;
        Start.Game.Tap("tower_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());
        // Only a decrease is required here, not a drop of exactly one.
        Assert.True(Me.Info.m_sAdvCompass < sCompass);

        // The party a new account starts with wins the first floor, for the floor's reward (xls.TowerDungeon, as its page shows it).
        int nGold = Me.Info.m_nGold;
        // The same reward string is parsed as gold below and shown verbatim on the popup: "500"
        // means nGold + 500 and "Amount: x500".
        string strReward = JData.Dungeon.m_dictTowerDungeonInfo[sFloor].m_strRewardVal;
        Assert.True(BattleTests.RunUntil("PopupTowerResult/frameresulttitle/Sword/Msg: "));
        Assert.True(BattleTests.Won("PopupTowerResult"));
        Assert.Equal(sFloor + 1, Me.Info.m_sTowerFloor);
        // Both the server's floor and the client's current floor must advance together.
        Assert.Equal(sFloor + 1, Info.m_sCurTowerFloor);
        Assert.Equal(nGold + int.Parse(strReward), Me.Info.m_nGold);
        Assert.True(BattleTests.RunUntil("PopupTowerResult/Reward/Material/Amount: x" + strReward));
        Assert.Equal(Me.Info.m_nGold, Info.jAccountInfo.m_nGold);
        Start.Game.Tap("dungeon_back_home");
    }
}
