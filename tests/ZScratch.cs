using Xunit;
[Collection("Game")]
public class ZScratch
{
    public ZScratch(GameFixture f) {}
    [Fact]
    public void Check()
    {
        System.Console.WriteLine("CHECK=" + DictSys.DictUnity.single.CheckDataValid());
    }
}
