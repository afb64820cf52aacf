/*
 * Plays the single-player modes, Arcade (9 Lives), SingleBall (One Ball Hero) and TimeTrial (60
 * Seconds Rush), and the Tournament career. Each mode keeps its own high score under an HS key
 * named after the mode. Endings are forced by setting the ball, shot or score globals directly.
 * CareerTests follows twenty-second levels with a target of five times the level squared, a
 * checkpoint saved every third level, and resuming a checkpoint for XP or starting over.
 */
using UnityEngine;
using Xunit;

public class SinglePlayerTests : GameTest
{
    [Fact]
    public void AModeStartsOnTheSavedCourtAfterTheMissionsAndAShortStart()
    {
        PlayerPrefs.SetString("CurrentEnvironment", "Citypark");
        // Choosing a mode first shows its store page with the mode's name, and backing out returns
        // to the single-player list.
        Do("OnSinglePlayerSelect", "OnLevelSelect Arcade");
        Assert.Equal("9 Lives", gm.storeGameMode.text);
        Do("OnStoreBack");
        Assert.True(Shown(gm.panelSinglePlayer));
        // The court loaded is the saved CurrentEnvironment, and the missions panel lists nine
        // entries before play.
        Do("OnLevelSelect Arcade", "OnStorePlay", "wait 0.2");
        Assert.Equal("Citypark", Application.loadedLevelName);
        Assert.True(Shown(gm.panelInGameAchievements));
        Assert.Equal(9, gm.achievementGrid.transform.childCount);
        // Play starts between 2.9 and 3.1 seconds after the missions close.
        Do("OnInGameAchievementClose", "wait 2.9");
        Assert.False(Global.IS_GAME_PLAYING);
        Do("wait 0.2");
        Assert.True(Global.IS_GAME_PLAYING && Global.IS_ARCADE);
        Assert.True(Shown(gm.panelInGame) && Shown(gm.arcadeParent));
    }

    [Fact]
    public void NineLivesEndsWhenNoBallIsLeftAndKeepsTheHighScore()
    {
        Play("Arcade");
        Assert.Equal("9", gm.ballsRemaining.text);
        // No balls left ends the game at once. The stats text begins with the 9 shots, and 40
        // beats the empty high score.
        Do("set BASKET_POINTS 40", "set TOTAL_SHOTS 9", "set BALLS_REMAINING 0");
        Assert.True(Shown(gm.panelGameOver) || Shown(gm.panelInGameAchievements));
        Assert.False(Global.IS_GAME_PLAYING);
        Assert.Equal(40, Pref("HSArcade"));
        Assert.StartsWith("9\n", gm.gmStats.text);
        Assert.True(Shown(gm.newHighScore));

        Do("OnRestart", "wait 0.2", "OnInGameAchievementClose");
        RunUntil(() => Global.IS_GAME_PLAYING);
        // 30 does not beat the saved 40, so the record and its label stay at 40 and no
        // new-high-score badge appears.
        Do("set BASKET_POINTS 30", "set BALLS_REMAINING 0");
        Assert.Equal(40, Pref("HSArcade"));
        Assert.False(Shown(gm.newHighScore));
        Assert.Equal("40", gm.gmHighScore.text);
    }

    [Fact]
    public void OneBallHeroHasOneBall()
    {
        Play("SingleBall");
        Assert.Equal("1", gm.ballsRemaining.text);
        Do("set BASKET_POINTS 12", "set BALLS_REMAINING 0");
        // Only the played mode's key changes: HSSingleBall takes the 12 and HSArcade stays 0.
        Assert.Equal(12, Pref("HSSingleBall"));
        Assert.Equal(0, Pref("HSArcade"));
        Assert.Equal("One Ball Hero", gm.gmGameModeLabel[0].text);
    }

    [Fact]
    public void SixtySecondsRushCountsDownAndEndsTwoSecondsLater()
    {
        Play("TimeTrial");
        Do("set BASKET_POINTS 25", "wait 30");
        // Half-way through, the count reads 30 give or take one. At 60.1 seconds it reads 0, and
        // the game-over panel waits two more seconds.
        Assert.InRange(int.Parse(gm.timeRemaining.text), 29, 31);
        Do("wait 30.1");
        Assert.Equal("0", gm.timeRemaining.text);
        Assert.False(Shown(gm.panelGameOver));
        Do("wait 2");
        Assert.True(Shown(gm.panelGameOver) || Shown(gm.panelInGameAchievements));
        Assert.Equal(25, Pref("HSTimeTrial"));
    }

    [Fact]
    public void PowerUpsShowOnTheBoardTenSecondsIntoPlayForFourSeconds()
    {
        Play("TimeTrial");
        // The power-up appears between 9.9 and 10.1 seconds into play, is gone 4 seconds later at
        // 14.1, and is back by 24.1.
        Do("wait 9.9");
        Assert.False(Shown(Global.BOARD_POWERUP));
        Do("wait 0.2");
        Assert.True(Shown(Global.BOARD_POWERUP));
        Assert.Contains(Global.BOARD_SPRITE.text, Global.POWERUPS_TIME_TRIAL);
        Do("wait 4");
        Assert.False(Shown(Global.BOARD_POWERUP));
        Do("wait 10");
        Assert.True(Shown(Global.BOARD_POWERUP));
    }

    [Fact]
    public void PauseFreezesTimeContinueRestartAndMainMenu()
    {
        Play("TimeTrial");
        Do("OnPause");
        Assert.True(Shown(gm.panelPause));
        Assert.Equal("60 Seconds Rush", gm.gameModeLabel[0].text);
        string left = gm.timeRemaining.text;
        // While paused, the timer text does not move over five seconds, and after continuing it
        // changes within two.
        Do("wait 5");
        Assert.Equal(left, gm.timeRemaining.text);
        Do("OnContinue", "wait 2");
        Assert.NotEqual(left, gm.timeRemaining.text);
        Do("OnRestart", "wait 0.2", "OnInGameAchievementClose");
        RunUntil(() => Global.IS_GAME_PLAYING);
        Assert.Equal(60, Global.TIME_REMAINING);
        Do("OnGameOverMainMenu", "wait 0.1");
        Assert.Equal("Room", Application.loadedLevelName);
        Assert.True(Shown(gm.panelHome));
        // Going to the main menu loads Room and removes the Player object.
        Assert.Null(GameObject.Find("Player"));
    }
}

public class CareerTests : GameTest
{
    [Fact]
    public void LevelsLast20SecondsWithTarget5nSquaredAndACheckpointEachThird()
    {
        Play("Tournament");
        Assert.Equal("Target : 5", gm.tournamentTarget.text);
        int[] targets = { 5, 20, 45 };
        // Level n lasts 20 seconds and needs 5n², so 5, 20 and 45. At 18.5 seconds the level is
        // still playing, and at 20 it is completed with its star lit.
        for (int level = 1; level <= 3; level++)
        {
            if (level > 1) Do("ContinueTournament");
            Do("set BASKET_POINTS " + targets[level - 1], "wait 18.5");
            Assert.True(Global.IS_GAME_PLAYING);
            Do("wait 1.5");
            Assert.Equal("Level " + level + " Completed!", gm.tournamentTitle.text);
            Assert.Equal("star", gm.starsParent[level - 1].GetComponent<UISprite>().spriteName);
        }
        // Level 4's target is 5×16 = 80, and checkpoint 1 is saved with the 45 points reached.
        Assert.Equal("Target : 80", gm.tournamentTarget.text);
        Assert.True(Shown(gm.newCheckPoint));
        Assert.Equal(1, Pref("TournamentCheckpoint"));
        Assert.Equal(45, Pref("TournamentCheckpointScore"));

        // Level 4 runs out with 45 points against 80, so the career ends and 45 becomes the high
        // score.
        Do("ContinueTournament", "wait 21", "wait 2");
        Assert.True(Shown(gm.panelGameOver) || Shown(gm.panelInGameAchievements));
        Assert.Equal(45, Pref("HSTournament"));
    }

    [Fact]
    public void ACheckpointResumesFor500XpOrStartsANewCareer()
    {
        PlayerPrefs.SetInt("TournamentCheckpoint", 1);
        PlayerPrefs.SetInt("TournamentCheckpointScore", 50);
        Xp(400);
        // Checkpoint 1 resumes at level 4, and checkpoint 2 in the next test resumes at level 7.
        Do("OnSinglePlayerSelect", "OnLevelSelect Tournament", "OnStorePlay", "wait 0.2", "OnInGameAchievementClose");
        Assert.True(Shown(gm.tournamentCheckpointParent));
        Assert.Equal("Level : 4", gm.tournamentLevel.text);
        // Resuming costs 500 XP. 400 is refused with a message that closes after about a second,
        // while 600 leaves 100, restores the saved 50 points and starts play.
        Do("ResumeCheckpoint", "TounamentPopUpInput Yes");
        Assert.Equal("Oops! You don't have enough XP to continue from this checkpoint.", gm.tournamentPopUpLabel.text);
        Do("wait 1.1");
        Assert.False(Shown(gm.tournamentPopUp));
        Xp(600);
        Do("ResumeCheckpoint", "TounamentPopUpInput Yes");
        Assert.Equal(100, Pref("BasketBallTotalXP"));
        Assert.Equal(50, Global.BASKET_POINTS);
        Assert.True(Global.IS_GAME_PLAYING);
    }

    [Fact]
    public void ResetAndNoStartANewCareer()
    {
        PlayerPrefs.SetInt("TournamentCheckpoint", 2);
        Do("OnSinglePlayerSelect", "OnLevelSelect Tournament", "OnStorePlay", "wait 0.2", "OnInGameAchievementClose");
        Assert.Equal("Level : 7", gm.tournamentLevel.text);
        // Declining to resume starts a new career without touching the saved checkpoint. Only
        // ResetTournament confirmed with Yes clears it to 0 and shows level 1.
        Do("ResumeCheckpoint", "TounamentPopUpInput No");
        Assert.Equal("New Career", gm.tournamentTitle.text);
        Assert.Equal(2, Pref("TournamentCheckpoint"));
        Do("ResetTournament", "TounamentPopUpInput Yes");
        Assert.Equal(0, Pref("TournamentCheckpoint"));
        Assert.Equal("Level : 1", gm.tournamentLevel.text);
    }
}
