/*
 * Checks what the client shows right after the fixture's login, and that table and XML parsing
 * read dot decimals under a comma-decimal culture. The first test compares the home page, the
 * network client and the home ground's unit models with the server account's numbers; the second
 * switches CurrentCulture and restores it afterwards.
 */
using System.Globalization;
using System.Linq;
using System.Xml;
using Xunit;

/// <summary>
/// Shares the game fixture, so the Home scene reflects the fixture's login and any earlier tests in
/// the collection.
/// </summary>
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
        // The network client is logged in as the server's account.
        Assert.Equal(jServer.m_nAccountUID, JNetSys.JNetClient.Obj.m_nAccountUID);
        // Keys are sorted before comparing, so dictionary order does not matter.
        Assert.Equal(jServer.m_dictUnit.Keys.OrderBy(k => k), Info.jAccountInfo.m_dictUnit.Keys.OrderBy(k => k));
        Assert.Equal(jServer.m_dictItem.Count, Info.jAccountInfo.m_dictItem.Count);
        // The party stands on the home ground, each unit in the model its table row names.
        Assert.NotEmpty(jServer.m_dictDequeUnit[Info.m_byteSelectedParty]);
        Assert.Equal(jServer.m_dictDequeUnit[Info.m_byteSelectedParty].Keys.OrderBy(k => k), Info.jAccountInfo.m_dictDequeUnit[Info.m_byteSelectedParty].Keys.OrderBy(k => k));
        foreach (long nUnitUID in Info.jAccountInfo.m_dictDequeUnit[Info.m_byteSelectedParty].Keys)
        {
            JDict.JDictUnitInfo row = JData.Unit.GetUnitInfo(Info.jAccountInfo.m_dictUnit[nUnitUID].m_sUnitID);
            // Each party unit has one builder under the home world, carrying its UID and its table
            // row and named after the row's resource.
            Assert.Contains(WorldHome.single.GetComponentsInChildren<UnitSys.UnitBuilder>(), ub => ub.infoUnit.m_nUnitUID == nUnitUID && ub.infoDicUnit == row && ub.name == row.m_strRes);
        }
    }

    // Tables and XML write decimals with a dot; a phone set to a comma-decimal language reads them alike.
    [Fact]
    public void DotDecimalsReadAlikeOnACommaLocale()
    {
        CultureInfo old = CultureInfo.CurrentCulture;
        // de-DE uses a comma as decimal separator, so a parse that follows the current culture
        // would misread 0.2.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            JDict.JDictBuffEffect buff = new JDict.JDictBuffEffect();
            Assert.True(buff.LoadInfo("Balance/"));
            Assert.Equal(0.2f, (float)buff.m_dicBuffEffect["b_atk_up"].listEffectiveness[0].m_fValue);
            JDict.JDictUnit unit = new JDict.JDictUnit();
            Assert.True(unit.LoadInfo("Balance/"));
            Assert.Equal(0.1f, (float)unit.GetUnitInfo(1001).m_fCriRate);
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<Key time=\"0.3\" key=\"hit_target\" val0=\"0\" val1=\"1.5\"/>");
            EventSys.EventKey key = new EventSys.EventKey(xml.DocumentElement);
            Assert.Equal(0.3f, key.time);
            // values[1] holds val1: 1.5 from the attribute written with a dot.
            Assert.Equal(1.5f, key.values[1]);
        }
        finally { CultureInfo.CurrentCulture = old; }
    }
}
