using System.Linq;
using System.Text.RegularExpressions;
using UnitSys;
using WorldSys;
using Xunit;

// Battles as their buttons start them, run headless to their end by the game's own rules.
[Collection("Game")]
public class BattleTests
{
    GameFixture game;
    public BattleTests(GameFixture fixture) { game = fixture; }

    /// <summary>
    /// The server's account info; Info.jAccountInfo is the client's copy, and the checks compare
    /// the two.
    /// </summary>
    JClass.JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // Runs the frames (tapping through story talks) until the text is on the screen, at most maxFrames.
    public static bool RunUntil(string text, int maxFrames = 20000)
    {
        // frames adds up what Settle reports it ran, so maxFrames counts frames, not loop passes.
        for (int frames = 0; frames < maxFrames; frames += Start.Game.Settle())
        {
            string screen = Start.Game.Screen();
            if (screen.Contains(text))
                return true;
            // Story talks hold the battle until tapped.
            if (screen.Contains("PopupSceneGUITalk/"))
                Start.Game.Tap("story_talk_click");
        }
        // The text never showed within maxFrames frames.
        return false;
    }

    public static bool Won(string result)
    {
        // Only the title message UI0079 counts as a win; any other message is a loss.
        return Start.Game.Screen().Contains(result + "/frameresulttitle/Sword/Msg: " + Strings.GetSTR("UI0079"));
    }

    [Fact]
    public void AdventureRunsFromTheListToItsResultAndReward()
    {
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:adventure");
        Start.Game.Tap("popup_open:PopupPVEStart");
        int nGold = Server.m_nGold, nExp = Server.m_nExp;
        short sCompass = Server.m_sAdvCompass;
        short sDunID = Info.m_sCurSelectedDunID;
        Start.Game.Tap("pve_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());
        Assert.Equal(sCompass - 1, Server.m_sAdvCompass);

        Assert.True(RunUntil("/frameresulttitle/Sword/Msg: "));
        // A loss opens PopupPVEFailed; without it the fight counts as won.
        bool bWon = !Start.Game.Screen().Contains("PopupPVEFailed");
        Assert.Equal(Server.m_sAdvCompass, Info.jAccountInfo.m_sAdvCompass);
        // A win pays the gold and exp of the dungeon's row at its difficulty (xls.Dungeon).
        JDict.JDictDunLvInfo row = JData.Dungeon.GetDunLvInfo(sDunID, Info.m_eCurSelectedDunDiff);
        // E.g. 1000 gold before and a row paying 300 gives 1300 after a win, and 1000 after a
        // loss.
        Assert.Equal(bWon ? nGold + row.m_nGold : nGold, Server.m_nGold);
        Assert.Equal(bWon ? nExp + row.m_nExp : nExp, Server.m_nExp);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
        // The result counts up the gold the server gave (a guild member's bonus apart, in AddGoldVal).
        UnityEngine.Player.Run(180);
        // Adds every GoldVal and AddGoldVal label, e.g. "GoldVal: 300" and "AddGoldVal: +30" make
        // 330, which must equal the server's gain.
        Assert.Equal(Server.m_nGold - nGold, Regex.Matches(Start.Game.Screen(), "/(Add)?GoldVal: \\+?(-?\\d+)").Sum(m => int.Parse(m.Groups[2].Value)));
        // A win moves the client's progress past the dungeon just played.
        Assert.True(!bWon || Info.jAccountInfo.m_sDunProgressID > sDunID);

        Start.Game.Tap("dungeon_back_home");
        Assert.Contains("== scene: Home", Start.Game.Screen());
    }

    [Fact]
    public void SkillButtonUsesAChargedSkill()
    {
        StartAdventure();
        // The first unit's first skill charges during the battle; its button shows the charge.
        Assert.True(RunUntil("BtnSkill1/LabelChargeLv: 1"));
        UnitBattle unit = World.single.listFriendly.First(u => u.uid == 0);
        // Unit 0's skill 1, the same pair the button below is picked by.
        StateSkill ss = unit.stateSkill[1];
        Assert.False(ss.reserved || ss.started);

        // A tap on the skill's button, before the battle moves on.
        UIButtonMessage button = UnityEngine.Player.SceneObjects().Select(go => go.GetComponent<UIButtonMessageAdv>()).First(b => b && b.key == "use_skill" && string.Join(",", b.cmds) == "0,1");
        button.gameObject.SendMessage("OnClick");
        Assert.True(ss.reserved || ss.started);
        // It shows its name and its animation's make_eff makes its own effect on the unit.
        string strEff = ss.evt.listKey.First(k => k.key == "make_eff").cmds[0];
        bool bTitle = false, bEff = false;
        // The title and the effect can show on different frames, so each is remembered once seen,
        // for at most 300 steps.
        for (int i = 0; i < 300 && !(bTitle && bEff); i++)
        {
            UnityEngine.Player.Step();
            string screen = Start.Game.Screen();
            bTitle |= screen.Contains("BattleTitle/Title: " + ss.info.m_strSkillName);
            bEff |= screen.Contains("== effect " + strEff + " at World/Unit/" + unit.name + "/");
        }
        Assert.True(bTitle && bEff);
        Assert.True(RunUntil("txDamageLabel: "));

        Start.Game.Tap("dungeon_back_home");
        Assert.Contains("== scene: Home", Start.Game.Screen());
    }

    [Fact]
    public void SummonedBossIsFoughtRankedAndRewarded()
    {
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:boss");
        Start.Game.Tap("boss_summon");
        // The new boss is taken to have the highest UID in the list.
        long nBossUID = Info.m_dicBossList.Keys.Max();
        // The next summon waits Boss_Summon_Time (60 minutes): the page counts it down.
        Assert.Contains("SummonInfo/SummonTime: 0:59", Start.Game.Screen());
        // A second summon before Boss_Summon_Time (xls.StaticInfo) is refused.
        Start.Game.Tap("boss_summon");
        Assert.Contains("PopupMsgBoxConfirm/label: " + Strings.GetSTR("UI0192"), Start.Game.Screen());
        Start.Game.Tap("popup_close");
        // A refused summon adds no boss, so the highest UID is unchanged.
        Assert.Equal(nBossUID, Info.m_dicBossList.Keys.Max());
        GameServer.Boss boss = game.server.World.Bosses[nBossUID];
        short sCompass = Server.m_sBossCompass;
        Start.Game.Tap("boss_ready:" + nBossUID);
        Start.Game.Tap("boss_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());

        // The fight reports the damage as it goes and at its end; the result shows the ranking.
        Assert.True(RunUntil("PopupBossResult/frameresulttitle/Sword/Msg: "));
        Assert.Equal(sCompass - 1, Server.m_sBossCompass);
        Assert.True(boss.Info.m_fBossDamage > 0);
        Assert.Contains("rankuser_1/nick: " + GameFixture.Nick, Start.Game.Screen());
        // One fight ends this boss.
        Assert.Equal((byte)JClass.EBossState.eBOSS_FINISH, boss.Info.m_byState);
        Assert.Contains("Msg: " + Strings.GetSTR("UI0079"), Start.Game.Screen());

        Start.Game.Tap("dungeon_back_home");
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:boss");
        Start.Game.Tap("boss_record_list:" + nBossUID);
        Assert.Contains("PopupBossRecord", Start.Game.Screen());
        Start.Game.Tap("popup_close");
        // The killed boss's reward: the server's drops reach the account.
        int nStones = Server.m_dictEvlStone.Values.Sum(v => v);
        Start.Game.Tap("boss_reward:" + nBossUID);
        // Claiming the reward removes the boss from the server's rewards and from the client's
        // list.
        Assert.DoesNotContain(nBossUID, game.server.World.FindByMail(GameFixture.Mail).BossRewards);
        Assert.False(Info.m_dicBossList.ContainsKey(nBossUID));
        Assert.True(Server.m_dictEvlStone.Values.Sum(v => v) > nStones);
        Assert.Equal(Server.m_dictEvlStone.Values.Sum(v => v), Info.jAccountInfo.m_dictEvlStone.Values.Sum(v => v));
    }

    // The party grown to its grades' top level (as battles and level-ups grow it), seen at the next login, wins the
    // day's dimension dungeon; its result popup shows the drop one by one and the account keeps it.
    [Fact]
    public void WeeklyDungeonStartsAndFinishes()
    {
        // Sets every unit in a deck to the max exp of its grade's top level. This changes the
        // server's data only, so the login below is what brings it to the client.
        foreach (JClass.JUnitInfo u in Server.m_dictDequeUnit.Values.SelectMany(d => d.Keys).Select(nUID => Server.m_dictUnit[nUID]))
            u.m_nUnitExp = JData.Settings.GetUnitMaxExp(JData.Unit.GetMaxUnitLv(JData.GetUnitInfo(u.m_sUnitID).m_byGrade));
        AppTests.OpenLogin();
        Start.Game.Tap("open_total_login_panel");
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:weekly");
        // The day's dimension dungeon's start button picks it and opens the party/helper picker.
        Start.Game.Tap("popup_open:PopupPVEStart");
        short sCompass = Server.m_sDIMCompass;
        int nStones = Server.m_dictEvlStone.Values.Sum(v => v);
        var units = Server.m_dictUnit.Keys.ToList();
        var items = Server.m_dictItem.Keys.ToList();
        Start.Game.Tap("weekly_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());
        Assert.Equal(JData.Dungeon.m_dictDimDungeinInfo[1].m_listOpenDunID[0], Info.m_sCurSelectedWeeklyDunID);
        Assert.Equal(sCompass - 1, Server.m_sDIMCompass);

        // A win gives a unit or an item, then evolution stones (the last slot).
        Assert.True(RunUntil("PopupWeeklyResult/frameresulttitle/Sword/Msg: "));
        Assert.True(Won("PopupWeeklyResult"));
        Assert.True(RunUntil("PopupWeeklyResult/MainFrame/FrameReward/Slot1/FrameEvlSlot/name: "));
        // The win adds exactly 2 stones in total.
        Assert.Equal(nStones + 2, Server.m_dictEvlStone.Values.Sum(v => v));
        Assert.Equal(Server.m_dictEvlStone.Values.Sum(v => v), Info.jAccountInfo.m_dictEvlStone.Values.Sum(v => v));
        Assert.NotEmpty(Server.m_dictUnit.Keys.Except(units).Concat(Server.m_dictItem.Keys.Except(items)));
        // Every unit new on the server must also be in the client's copy.
        Assert.Subset(Info.jAccountInfo.m_dictUnit.Keys.ToHashSet(), Server.m_dictUnit.Keys.Except(units).ToHashSet());
        Assert.Subset(Info.jAccountInfo.m_dictItem.Keys.ToHashSet(), Server.m_dictItem.Keys.Except(items).ToHashSet());
        Start.Game.Tap("dungeon_back_home");
        Assert.Contains("== scene: Home", Start.Game.Screen());
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:weekly");
        // The client's compass count is only compared after the list page is opened again.
        Assert.Equal(Server.m_sDIMCompass, Info.jAccountInfo.m_sDIMCompass);
    }

    // The first adventure of the list, started with the party as it is.
    public static void StartAdventure()
    {
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:adventure");
        Start.Game.Tap("popup_open:PopupPVEStart");
        Start.Game.Tap("pve_start");
    }

    // An adventure from the list, won, to its result.
    static void WinAdventure()
    {
        StartAdventure();
        Assert.True(RunUntil("PopupPVEResult/frameresulttitle/Sword/Msg: "));
        Assert.True(Won("PopupPVEResult"));
    }

    [Fact]
    public void AdventureResultShowsItsDropOnceAndNoLateNoResultBox()
    {
        var units = Server.m_dictUnit.Keys.ToList();
        var items = Server.m_dictItem.Keys.ToList();
        WinAdventure();
        // A tap on the popup skips its count-up: the drop shows at once, with its effect.
        UnityEngine.Player.Run(10);     // MainFrame scales in (0.3 s), then takes a tap (EnableClick)
        Start.Game.Tap("@PopupPVEResult/MainFrame");
        // After the tap, the exp label shows the row's full exp at once.
        Assert.Contains("PopupPVEResult/MainFrame/FrameResult/ExpVal: +" + JData.Dungeon.GetDunLvInfo(Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff).m_nExp, Start.Game.Screen());
        Assert.Matches("== effect reward at .*PopupPVEResult/MainFrame/FrameReward/Slot0/", Start.Game.Screen());
        // The popup shows the drop and keeps it in the account.
        Assert.True(RunUntil("PopupPVEResult/MainFrame/FrameReward/Slot0/"));
        Assert.Subset(Info.jAccountInfo.m_dictUnit.Keys.ToHashSet(), Server.m_dictUnit.Keys.Except(units).ToHashSet());
        Assert.Subset(Info.jAccountInfo.m_dictItem.Keys.ToHashSet(), Server.m_dictItem.Keys.Except(items).ToHashSet());

        // The world has its result page: no "no result" box after 30 s.
        UnityEngine.Player.Run(35 * 30);
        Assert.DoesNotContain(Strings.GetSTR("UI0338"), Start.Game.Screen());
        Start.Game.Tap("dungeon_back_home");
    }

    // The server raises the account's level and says so; the dungeon list opens PopupLevelUp on it (PagePVEList.Start).
    // The level's rewards arrive: its adventure compasses on the top bar, its xls.RewardLvUp row in the mailbox.
    // Level 4 is one where the home page then asks for a review (PopupLevelUp, PageHome); writing it pays cubic.
    [Fact]
    public void AdventureWinPastTheExpNeedLevelsTheAccountUp()
    {
        int nLv = 3;
        // Exp one short of level 3's max, so any win that pays at least 1 exp crosses into level
        // 4.
        Server.m_nExp = JData.Settings.GetAccountMaxExp(nLv) - 1;     // a win short of level 4
        Start.Game.Tap("page_open:PVEList");     // the list's tutorial first: the popup waits while one runs
        // At most 5 taps. Talk pages take tutorial_click; anything else is closed as a popup.
        for (int i = 0; i < 5 && SceneSys.JTuto.obj.onTutorial; i++)
            Start.Game.Tap(SceneSys.JPage.obj.GetCurPageName() == "PopupSceneGUITalk" ? "tutorial_click" : "popup_close");
        short sCompass = Server.m_sAdvCompass;
        WinAdventure();
        Assert.True(RunUntil("PopupPVEResult/MainFrame/FrameResult/Lv: Lv." + (nLv + 1)));
        Start.Game.Tap("page_open:PVEList");
        // The check needs PopupLevelUp on the screen's second line, not just anywhere on the
        // screen.
        Assert.Contains("PopupLevelUp", Start.Game.Screen().Split('\n')[1]);
        // One compass spent on the start, plus the level-up's compass reward, e.g. 10 before and a
        // reward of 5 gives 14.
        Assert.Equal(sCompass - 1 + JData.Settings.m_jDictStaticInfo.m_sLvUp_Adv_Compass_RecValue, Server.m_sAdvCompass);
        Assert.Contains("UpperMenu/KeyAdv/Label:  " + Server.m_sAdvCompass + " / ", Start.Game.Screen());
        Start.Game.Tap("popup_close");
        Start.Game.Tap("popup_open:PopupPostList");
        // The reward row is keyed by the new level, as a byte.
        JDict.JDictRewardBaseInfo reward = JData.Reward.dictRewardLvUpInfo[(byte)(nLv + 1)];
        Assert.Contains("/PostDesc: " + Strings.GetSTR("UI0346", JData.Reward.dictRewardTypeInfo[JDict.EPostType.eLevelUp], Info.puPostList.MakePostNameVal((byte)reward.m_eMoneyType, reward.m_nValue)), Start.Game.Screen());
        Start.Game.Tap("popup_close");

        Start.Game.Tap("page_open:Home");
        Assert.Contains(Strings.GetSTR("UI0645"), Start.Game.Screen());
        int nCubic = Server.m_nCubic;
        Start.Game.Tap("write_review");
        UnityEngine.Player.Run(60);     // the reward is asked 1.5 s after the store's page opens (PageHome.CheckReview)
        Start.Game.Settle();
        Assert.True(Server.m_nCubic > nCubic);
        Assert.Equal(Server.m_nCubic, Info.jAccountInfo.m_nCubic);
    }

    [Fact]
    public void BuffSkillRaisesItsTargetsValuesInPVP()
    {
        Start.Game.Tap("page_open:PVPList");
        Start.Game.Tap("select_mode::0");
        Start.Game.Tap("pvp_ready_confirm");
        Start.Game.Tap("pvp_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());

        // The values at the fight's start (leader skills, guild buff), then a buff skill's buff_target raises some.
        for (int i = 0; i < 3000 && World.single.state != StateBattle.Battle; i++)
            UnityEngine.Player.Step();
        // A unit's buff total is the sum of its buffVal entries.
        System.Func<UnitBattle, float> sum = u => u.buffVal.Sum(v => (float)v);
        var before = World.single.listFriendly.Concat(World.single.listOpponent).ToDictionary(u => u, sum);
        bool bRaised = false;
        for (int i = 0; i < 6000 && !bRaised; i++)
        {
            UnityEngine.Player.Step();
            // Units whose object is gone are skipped, because p.Key is false for them.
            bRaised = before.Any(p => p.Key && sum(p.Key) > p.Value);
        }
        Assert.True(bRaised);
        Start.Game.Tap("dungeon_back_home");
    }
}
