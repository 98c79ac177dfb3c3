using System.Linq;
using Xunit;

[Collection("Game")]
public class StartTests
{
    GameFixture game;
    public StartTests(GameFixture fixture) { game = fixture; }

    [Fact]
    public void NewAccountReachesTheHomePageWithTheServersNumbers()
    {
        JClass.JAccountInfo jServer = game.server.World.FindByMail(GameFixture.Mail).Info;
        string strScreen = Start.Game.Screen();
        Assert.Contains("== scene: Home", strScreen);
        Assert.Contains("PageHome", strScreen);
        Assert.Contains("AccountInfo/Nickname: " + GameFixture.Nick, strScreen);
        Assert.Contains("UpperMenu/Gold/Label: " + jServer.m_nGold, strScreen);
        Assert.Contains("UpperMenu/Cubic/Label: " + jServer.m_nCubic, strScreen);
        Assert.Equal(jServer.m_nAccountUID, JNetSys.JNetClient.Obj.m_nAccountUID);
        Assert.Equal(jServer.m_dictUnit.Keys.OrderBy(k => k), Info.jAccountInfo.m_dictUnit.Keys.OrderBy(k => k));
        Assert.Equal(jServer.m_dictItem.Count, Info.jAccountInfo.m_dictItem.Count);
        // The party stands on the home ground, each unit in the model its table row names.
        Assert.NotEmpty(jServer.m_dictDequeUnit[Info.m_byteSelectedParty]);
        Assert.Equal(jServer.m_dictDequeUnit[Info.m_byteSelectedParty].Keys.OrderBy(k => k), Info.jAccountInfo.m_dictDequeUnit[Info.m_byteSelectedParty].Keys.OrderBy(k => k));
        foreach (long nUnitUID in Info.jAccountInfo.m_dictDequeUnit[Info.m_byteSelectedParty].Keys)
        {
            JDict.JDictUnitInfo row = JData.Unit.GetUnitInfo((short)Info.jAccountInfo.m_dictUnit[nUnitUID].m_sUnitID);
            Assert.Contains(WorldHome.single.GetComponentsInChildren<UnitSys.UnitBuilder>(), ub => ub.infoUnit.m_nUnitUID == nUnitUID && ub.infoDicUnit == row && ub.name == row.m_strRes);
        }
    }
}
