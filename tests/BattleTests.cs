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
            string screen = Start.Game.Screen();
            if (screen.Contains(page))
                return true;
            if (screen.Contains("PopupSceneGUITalk/"))
                Start.Game.Tap("story_talk_click");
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
        var w = WorldSys.World.single;
        var f = typeof(WorldSys.World);
        System.Func<string, System.Collections.Generic.List<WorldSys.Action>> L = n => (System.Collections.Generic.List<WorldSys.Action>)f.GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(w);
        Console.WriteLine("RESULT " + RunUntil("PopupPVEResult") + " T " + UnityEngine.Time.timeSinceLevelLoad);
        for (int k = 0; k < 0; k++)
        {
            UnityEngine.Player.Step();
            if (Start.Game.Screen().Contains("PopupSceneGUITalk/")) Start.Game.Tap("story_talk_click");
            if (k % 6 != 0 || UnityEngine.Time.timeSinceLevelLoad < 8) continue;
            Console.WriteLine("T " + UnityEngine.Time.timeSinceLevelLoad + " " + w.state + " ts " + UnityEngine.Time.timeScale + " stop " + f.GetField("stopAction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(w) + " split " + w.timeToSplit
              + " nor " + string.Join(",", L("listActionNor").Select(x => x.unit.name + ":" + x.cat)) + " spc " + string.Join(",", L("listActionSpc").Select(x => x.unit.name + ":" + x.cat)) + " now " + string.Join(",", L("listActionNow").Select(x => x.unit.name + ":" + x.cat)));
            foreach (var u in w.GetComponentsInChildren<UnitSys.UnitBattle>(false)) Console.WriteLine("  " + u.name + " " + u.state + " ani " + u.catAni + " play " + u.animation.isPlaying + " evt " + (u.nowEvent != null) + " hp " + (float)u.hp + " sk " + string.Join(",", u.stateSkill.Select(x => x.charged + (x.reserved ? "r" : "") + (x.started ? "s" : ""))));
        }
        Console.WriteLine(Start.Game.Screen());
    }
}
