using System;
using System.Linq;
using Xunit;

[Collection("Game")]
public class BattleTests
{
    GameFixture game;
    public BattleTests(GameFixture fixture) { game = fixture; }

    // Runs the frames until the page is open (a battle runs to its end), at most maxFrames.
    static bool RunUntil(string page, int maxFrames = 30000)
    {
        for (int frames = 0; frames < maxFrames; frames += Start.Game.Settle())
        {
            if (Start.Game.Screen().Contains(page))
                return true;
        }
        return false;
    }

    [Fact]
    public void Explore()
    {
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("popup_open:PopupPVEStart");
        Console.WriteLine("DUN " + Info.m_sCurSelectedDunID + " " + Info.m_eCurSelectedDunDiff);
        Start.Game.Tap("pve_start");
        Console.WriteLine(Start.Game.Screen());
        RunUntil("PopupPVEResult");
        Console.WriteLine(Start.Game.Screen());
    }
}
