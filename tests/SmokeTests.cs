using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void GameSceneStartsAMatch()
    {
        Open("Game");
        string screen = Run("wait 6", "show");
        Assert.Contains("PoolButton0:", screen);
        Assert.Contains("ScoreBar:", screen);
    }
}
