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
        Assert.NotNull(JData.Unit.GetUnitInfo(1001));
    }
}
