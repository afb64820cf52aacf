using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// The first game starts through Play and each later one through a restart.
    /// </summary>
    int GameOvers(string mode, int games)
    {
        int before = Count("[ad]");
        Play(mode);
        for (int i = 0; i < games; i++)
        {
            if (i > 0)
            {
                Do("OnRestart", "wait 0.2", "OnInGameAchievementClose");
                if (mode == "Tournament") Do("ContinueTournament");
                RunUntil(() => Global.IS_GAME_PLAYING);
            }
            // Both limits are set to zero, then 2.1 seconds pass before the next game.
            Do("set BALLS_REMAINING 0", "set TIME_REMAINING 0", "wait 2.1");
        }
        return Count("[ad]") - before;
    }

    [Fact]
    public void AnAdShowsThreeSecondsAfterStartAndAtExit()
    {
        Do("wait 2.9");
        Assert.Equal(0, Count("[ad]"));
        Do("wait 0.2");
        Assert.Equal(1, Count("[ad]"));
        Do("OnPlayTutorial No", "back");
        Assert.Equal(2, Count("[ad]"));
    }

    [Fact]
    public void NineLivesAnd60SecondsShowOneEveryGameOverTheOthersEveryThird()
    {
        Do("wait 3.1");
        // Arcade and TimeTrial log one ad per game over, while Tournament and SingleBall log one
        // in three games.
        Assert.Equal(3, GameOvers("Arcade", 3));
        Do("OnGameOverMainMenu");
        Assert.Equal(3, GameOvers("TimeTrial", 3));
        Do("OnGameOverMainMenu");
        Assert.Equal(1, GameOvers("Tournament", 3));
        Do("OnGameOverMainMenu");
        Assert.Equal(1, GameOvers("SingleBall", 3));
    }

    [Fact]
    public void NoGameOverAdOnceMultiplayerIsUnlocked()
    {
        PlayerPrefs.SetInt("MultiplayerUnlocked", 1);
        Do("wait 3.1");
        Assert.Equal(0, GameOvers("Arcade", 2));
    }
}

public class NotAndroidTests : GameTest
{
    /// <summary>
    /// The platform is set before the scene starts, so the game starts up as on an iPhone.
    /// </summary>
    public NotAndroidTests() : base(() => Application.platform = RuntimePlatform.IPhonePlayer) { }

    [Fact]
    public void NoAdsOffAndroid()
    {
        Do("OnPlayTutorial No", "wait 4");
        Play("Arcade");
        Do("set BALLS_REMAINING 0", "OnGameOverMainMenu", "back");
        Assert.Equal(0, Count("[ad]"));
    }
}
