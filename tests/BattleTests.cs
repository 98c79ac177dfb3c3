using System.Linq;
using UnitSys;
using WorldSys;
using Xunit;

// Battles as their buttons start them, run headless to their end by the game's own rules.
[Collection("Game")]
public class BattleTests
{
    GameFixture game;
    public BattleTests(GameFixture fixture) { game = fixture; }

    JClass.JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // Runs the frames (tapping through story talks) until the text is on the screen, at most maxFrames.
    static bool RunUntil(string text, int maxFrames = 20000)
    {
        for (int frames = 0; frames < maxFrames; frames += Start.Game.Settle())
        {
            string screen = Start.Game.Screen();
            if (screen.Contains(text))
                return true;
            if (screen.Contains("PopupSceneGUITalk/"))
                Start.Game.Tap("story_talk_click");
        }
        return false;
    }

    static bool Won(string result)
    {
        return Start.Game.Screen().Contains(result + "/frameresulttitle/Sword/Msg: " + Strings.GetSTR("UI0079"));
    }

    [Fact]
    public void AdventureRunsFromTheListToItsResultAndReward()
    {
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("popup_open:PopupPVEStart");
        int nGold = Server.m_nGold;
        short sCompass = Server.m_sAdvCompass;
        short sDunID = Info.m_sCurSelectedDunID;
        Start.Game.Tap("pve_start");
        Assert.Contains("== scene: Battle", Start.Game.Screen());

        Assert.True(RunUntil("/frameresulttitle/Sword/Msg: "));
        bool bWon = !Start.Game.Screen().Contains("PopupPVEFailed");
        Assert.Equal(sCompass - 1, Server.m_sAdvCompass);
        Assert.Equal(Server.m_sAdvCompass, Info.jAccountInfo.m_sAdvCompass);
        Assert.Equal(bWon ? nGold + 500 : nGold, Server.m_nGold);
        Assert.Equal(Server.m_nGold, Info.jAccountInfo.m_nGold);
        Assert.True(!bWon || Info.jAccountInfo.m_sDunProgressID > sDunID);

        Start.Game.Tap("dungeon_back_home");
        Assert.Contains("== scene: Home", Start.Game.Screen());
    }

    [Fact]
    public void SkillButtonUsesAChargedSkill()
    {
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("popup_open:PopupPVEStart");
        Start.Game.Tap("pve_start");
        // The first unit's first skill charges during the battle; its button shows the charge.
        Assert.True(RunUntil("BtnSkill1/LabelChargeLv: 1"));
        UnitBattle unit = World.single.listFriendly.First(u => u.uid == 0);
        StateSkill ss = unit.stateSkill[1];
        Assert.False(ss.reserved || ss.started);

        Start.Game.Tap("use_skill:0,1");
        Assert.True(ss.reserved || ss.started || ss.charged == 0);
        Assert.True(RunUntil("txDamageLabel: "));

        Start.Game.Tap("dungeon_back_home");
        Assert.Contains("== scene: Home", Start.Game.Screen());
    }
}
