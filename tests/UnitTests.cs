using System.Linq;
using UnityEngine;
using Xunit;

// Units and items as their pages and popups run them: info, level-up, growth, selling, representative, draws.
[Collection("Game")]
public class UnitTests
{
    GameFixture game;
    public UnitTests(GameFixture fixture) { game = fixture; }

    JClass.JAccountInfo Server { get { return game.server.World.FindByMail(GameFixture.Mail).Info; } }

    // The unit list page with no popup over it.
    static void OpenUnitList()
    {
        Start.Game.Tap("page_open:Home");
        Start.Game.Tap("page_open:UnitList");
    }

    // A tap on the unit's slot of the inventory.
    static void TapUnit(long nUnitUID)
    {
        Info.pgUnitList.m_unitInvenList.GetSlot(nUnitUID).GetComponent<UIButtonMessage>().OnClick();
        Start.Game.Settle();
    }

    [Fact]
    public void UnitInfoShowsStatsAndSkillTooltips()
    {
        OpenUnitList();
        long nUnitUID = Info.jAccountInfo.m_dictUnit.Keys.Min();
        JDict.JDictUnitInfo dict = JData.GetUnitInfo((short)Info.jAccountInfo.m_dictUnit[nUnitUID].m_sUnitID);
        TapUnit(nUnitUID);
        string strScreen = Start.Game.Screen();
        Assert.Contains("> PopupUnitInfo", strScreen);
        Assert.Contains("UnitName: " + dict.m_strName, strScreen);

        Start.Game.Tap("show_skill_tooltip:" + dict.m_strSkillID1 + ":0,0");
        Assert.Contains("Desc: " + JData.GetSkillDesc(dict.m_strSkillID1).Replace("\n", "\\n"), Start.Game.Screen());

        // A button of the popup locked until level 99, as a prefab holds it.
        GameObject goLocked = new GameObject("Locked");
        goLocked.transform.parent = SceneSys.JPage.obj.GetCurPage().transform;
        goLocked.AddComponent<BoxCollider>();
        goLocked.AddComponent<UIButtonMessage>();
        GUILocker locker = goLocked.AddComponent<GUILocker>();
        locker.unlockLv = 99;
        locker.CheckUnlock();
        Start.Game.Tap("click_locked");
        Assert.Contains("Locked/skilltooltip/Desc: [ffffff]" + Strings.GetSTR("UI0572", "99"), Start.Game.Screen());
    }
}
