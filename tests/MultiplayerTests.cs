/*
 * Plays networked matches from connecting to the result screen and checks the result text, XP
 * total and remaining plays that each ending leaves. StartMatch walks from the home panel through
 * connecting, choosing a room and waiting until a match is playing, and EndMatch then waits for
 * the game-over panel. From the 500 XP a fresh start holds, the asserted totals trace a 100 stake:
 * a win ends at 700, while a loss, a dropped connection or leaving ends at 400. The other player
 * leaving ends at 600, and a tie stays at 500.
 */
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
    // Home → lobby → a room (Garage: stake 100) → the other player → missions → start.
    void StartMatch(string room = "Garage")
    {
        Do("OnPlayTutorial No", "OnConnect");
        Assert.Equal("Connecting...", gm.showActivityLabel.text);
        Do("wait 1");
        Assert.True(Shown(nm.roomSelectionGameObject));
        Do("OnRoomSelect " + room);
        Assert.Equal("Joining Room...", gm.showActivityLabel.text);
        Do("wait 1");
        Assert.True(Shown(nm.waitPanelGameObject));
        RunUntil(() => Global.IS_GAME_PLAYING);
    }

    /// <summary>
    /// Every ending, whether by time or by someone leaving, is seen only through the game-over
    /// panel appearing.
    /// </summary>
    void EndMatch()
    {
        RunUntil(() => Shown(gm.panelGameOver), 70);
    }

    [Fact]
    public void AMatchRunsSixtySecondsAgainstTheOtherPlayerThenBackToTheLobby()
    {
        StartMatch();
        Assert.Equal("Garage", Application.loadedLevelName);
        Assert.True(Global.IS_NETWORK && Shown(gm.networkParent));
        // The other player's score and looks are fed in as network calls would deliver them, then
        // read back from the score label and the two Global texture fields.
        Do("ReportOtherScore 3", "SetOtherBallTexture Basketball Texture C", "SetOtherPlayerTexture Red");
        Assert.Equal("3", gm.networkPlayerScore.text);
        Assert.Equal("Red", Global.OTHER_PLAYER_TEXTURE.name);
        Assert.Equal("Basketball Texture C", Global.OTHER_BALL_TEXTURE.name);
        Do("wait 12.1");
        Assert.Contains(Global.BOARD_SPRITE.text, Global.POWERUPS_ARCADE);
        // 10 points against the other player's 3 makes this a win, and 12.1 plus 38 puts play at
        // 50.1 seconds, inside the minute, so there is no game-over panel yet.
        Do("set BASKETS 1", "set BASKET_POINTS 10", "wait 38");
        Assert.False(Shown(gm.panelGameOver));
        EndMatch();
        Assert.Equal("You have WON!", gm.gmResult.text);
        Assert.Equal("+ 200 XP", gm.gmXP.text);
        // 700 is the starting 500 plus the 200 shown, and one of the ten plays is used up.
        Assert.Equal(700, Pref("BasketBallTotalXP"));
        Assert.Equal(9, Pref("MultiplayerPlaysRemaining"));
        Do("OnGameOverMainMenu", "wait 2.1");
        Assert.Equal("Room", Application.loadedLevelName);
        Assert.Equal("Connecting...", gm.showActivityLabel.text);
        Do("wait 1");
        Assert.True(Shown(nm.roomSelectionGameObject));
    }

    /// <summary>
    /// A loss spends a play and ends 100 under 500, while a tie keeps both the XP and all ten
    /// plays.
    /// </summary>
    [Theory]
    [InlineData(3, 10, "You have lost the Game", 400, 9)]
    [InlineData(5, 5, "This Match is a Tie", 500, 10)]
    public void LostAndTie(int mine, int other, string result, int xp, int plays)
    {
        StartMatch();
        Do("set BASKET_POINTS " + mine, "ReportOtherScore " + other);
        EndMatch();
        Assert.Equal(result, gm.gmResult.text);
        Assert.Equal(xp, Pref("BasketBallTotalXP"));
        Assert.Equal(plays, Pref("MultiplayerPlaysRemaining"));
    }

    [Fact]
    public void TheOtherPlayerLeavingWinsTheStake()
    {
        StartMatch();
        Do("wait 5", "net leave");
        EndMatch();
        Assert.Equal("Opponent Player Disconnected!", gm.gmResult.text);
        // 600 is the starting 500 plus the 100 stake, and no restart button is offered once the
        // other player has gone.
        Assert.Equal(600, Pref("BasketBallTotalXP"));
        Assert.False(Shown(gm.gmRestartButton));
    }

    [Fact]
    public void LosingTheConnectionLosesTheStakeAndGoesHomeOffline()
    {
        StartMatch();
        Do("net drop");
        EndMatch();
        Assert.Equal("Network Disconnected!", gm.gmResult.text);
        Assert.Equal("- 100 XP", gm.gmXP.text);
        Assert.Equal(400, Pref("BasketBallTotalXP"));
        // After a dropped connection the menu lands on the home panel in offline mode, not on the
        // room list.
        Do("OnGameOverMainMenu", "wait 2.1");
        Assert.True(nm.isOffLineMode);
        Assert.True(Shown(gm.panelHome));
    }

    [Fact]
    public void PauseAsksToLeaveAndLeavingCostsTheStake()
    {
        StartMatch();
        Do("OnPause");
        Assert.True(Shown(nm.okCancelParent));
        // Pausing a network match leaves Time.timeScale at 1 and only asks whether to leave.
        Assert.Equal(1f, Time.timeScale);
        Do("OnUnpause");
        Assert.False(Shown(nm.okCancelParent));
        Assert.True(Global.IS_GAME_PLAYING);
        Do("OnPause", "OnNetworkBackHome");
        // Leaving takes the stake at once, 500 down to 400, before the Room level has loaded.
        Assert.Equal(400, Pref("BasketBallTotalXP"));
        Do("wait 2.1");
        Assert.Equal("Room", Application.loadedLevelName);
    }

    [Fact]
    public void RestartAsksForARematchInTheSameRoomType()
    {
        StartMatch("Citypark");
        Assert.Equal("Citypark", Application.loadedLevelName);
        EndMatch();
        Do("OnRestart");
        Assert.Equal("Joining Room...", gm.showActivityLabel.text);
        RunUntil(() => Global.IS_GAME_PLAYING);
        // The rematch room has the same name as the court just played.
        Assert.Equal("Citypark", PhotonNetwork.room.name);
    }

    [Fact]
    public void RefusedWithNoPlaysLeftUnlessUnlocked()
    {
        // With zero plays the connect is refused, and the unlock flag lifts the limit while the
        // count is still zero.
        PlayerPrefs.SetInt("MultiplayerPlaysRemaining", 0);
        Do("OnPlayTutorial No", "OnConnect", "wait 1.5");
        Assert.True(Shown(gm.multiplayerMessage));
        Assert.False(Shown(nm.roomSelectionGameObject));
        PlayerPrefs.SetInt("MultiplayerUnlocked", 1);
        Do("HideErrorMessage", "OnConnect", "wait 1");
        Assert.True(Shown(nm.roomSelectionGameObject));
    }

    [Fact]
    public void CancellingTheConnectionGoesHomeOffline()
    {
        Do("OnPlayTutorial No", "OnConnect", "OnActivityCancelClick", "wait 1.5");
        Assert.True(Shown(gm.panelHome));
        Assert.False(Shown(nm.roomSelectionGameObject));
        Assert.True(nm.isOffLineMode && PhotonNetwork.offlineMode);
    }
}
