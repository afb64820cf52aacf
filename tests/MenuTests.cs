/*
 * Drives the tutorial and the menus with typed messages and checks the panels, labels, saved XP
 * and console lines that follow. Each test starts from a fresh scene and empty preferences. The
 * texts checked keep NGUI's colour tags, as in [000000]...[-].
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void TwoTrainingsWithTheirSuccessAndFailureThenHome()
    {
        // Declining the tutorial and then clicking it brings up the tutorial pop-up; Yes loads
        // Garage within 1.1 seconds.
        Do("OnPlayTutorial No", "OnTutorialClick");
        Assert.True(Shown(gm.tutorialPopUp));
        Do("OnPlayTutorial Yes", "wait 1.1");
        Assert.Equal("Garage", Application.loadedLevelName);
        Assert.Equal(1, Count("Player: animation played"));
        Do("wait 3");
        Assert.Equal("[000000]Training 1[-]\nSwipe your finger UP to shoot the ball", gm.messageTitleLabel.text);

        Do("Pos1Failed");
        Assert.Equal("[000000]Sorry![-]\nTap screen and try again", gm.messagePopUpLabel.text);
        // After the failure pop-up is hidden, the title goes back to Training 1.
        Do("HideMessagePopUp", "wait 1.1");
        Assert.False(Shown(gm.messagePopUp));
        Assert.StartsWith("[000000]Training 1", gm.messageTitleLabel.text);

        // The success flag is set before Pos1Success is sent.
        Do("set IS_POS1_SUCCESS true", "Pos1Success");
        Assert.Equal("[000000]WOHOO![-]\nTap to continue", gm.messagePopUpLabel.text);
        // Within 4.1 seconds the shot animation plays a second time, Training 2 shows, and the
        // board shows the 2x power-up.
        Do("HideMessagePopUp", "wait 4.1");
        Assert.Equal(2, Count("Player: animation played"));
        Assert.StartsWith("[000000]Training 2", gm.messageTitleLabel.text);
        Assert.Equal("2x", Global.BOARD_SPRITE.text);

        Do("set IS_POS2_SUCCESS true", "Pos2Success", "HideMessagePopUp");
        Assert.Equal("[000000]Training Complete[-]", gm.messageTitleLabel.text);
        // The tutorial's mission is saved as 0, which Trophy.CheckUnlock reads as won.
        Assert.Equal(0, Pref("BBAchieve19"));
        Do("OnTutorialEnd", "wait 0.1");
        Assert.Equal("Room", Application.loadedLevelName);
        Assert.True(Shown(gm.panelHome));
        Assert.False(Global.IS_TUTORIAL);
    }
}

public class MenuTests : GameTest
{
    [Fact]
    public void BuyXpShowsPricesAndTheUnpaidPurchaseFails()
    {
        Do("OnPurchase");
        Assert.True(Shown(gm.panelInApp));
        Assert.Equal("Price : $0.99", gm.label10000XP.text);
        Assert.Equal("Price : $9.99", gm.label100000XP.text);
        Do("OnPurchaseClick 10000xp");
        Assert.Equal("Purchasing product...", gm.showActivityLabel.text);
        Assert.True(Shown(gm.panelShowActivity));
        Do("wait 1");
        Assert.False(Shown(gm.panelShowActivity));
        Assert.False(Shown(gm.panelInApp));
        Assert.Equal("Purchase Failed[-]", gm.errorMessageLabel.text);
        Assert.Equal(500, Pref("BasketBallTotalXP"));
        Do("HideErrorMessage", "OnPurchase", "OnInAppClose");
        Assert.False(Shown(gm.panelInApp));
    }

    [Fact]
    public void BackKeyClosesEachScreenInTurnAndAtHomeAsksToQuit()
    {
        Do("OnPlayTutorial No", "OnPurchase", "back");
        Assert.False(Shown(gm.panelInApp));
        // Connecting shows an activity panel; back closes it, and 1.5 seconds later room selection
        // is still hidden.
        Do("OnConnect", "back");
        Assert.False(Shown(gm.panelShowActivity));
        Do("wait 1.5");
        Assert.False(Shown(nm.roomSelectionGameObject));
        Do("OnSettings", "back");
        Assert.True(Shown(gm.panelHome) && !Shown(gm.panelSetting));
        Do("OnAchievements", "back", "OnStore", "back");
        Assert.True(Shown(gm.panelHome) && !Shown(gm.panelStore));
        Do("OnSinglePlayerSelect", "OnLevelSelect Arcade", "back");
        Assert.True(Shown(gm.panelSinglePlayer) && !Shown(gm.panelStore));
        // Backing out while a connection is pending leaves the manager in offline mode.
        Do("back", "OnConnect", "wait 1", "back");
        Assert.False(Shown(nm.roomSelectionGameObject));
        Assert.True(Shown(gm.panelHome));
        Assert.True(nm.isOffLineMode);
        Do("OnRateUs", "back");
        Assert.False(Shown(gm.ratePanel));
        Assert.True(Shown(gm.panelHeader));
        // At home, back asks whether to quit, and OnBuyXP confirms it.
        Do("back");
        Assert.Equal("[ea0000]Quitting?[-]\nAre you sure you want to exit the game ?", gm.errorMessageLabel.text);
        Assert.False(Engine.QuitRequested);
        Do("OnBuyXP");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RateUsAfterAGameHidesAndRestoresTheGameOverPanel()
    {
        Play("Arcade");
        // Ending the game with no balls left and then rating replaces the game-over panel, which
        // back brings back.
        Do("set BALLS_REMAINING 0", "OnRateUs");
        Assert.True(Shown(gm.ratePanel) && !Shown(gm.panelGameOver));
        Do("back");
        Assert.True(Shown(gm.panelGameOver) && !Shown(gm.ratePanel));
        Assert.False(gm.isRateFocused);
    }

    [Fact]
    public void LeaderboardAndSignInRewards()
    {
        Do("ShowLeaderboard");
        Assert.Equal(1, Count("[leaderboard]"));
        // Sign-in raises XP from 500 to 1500, and a shared mission adds 50 more, shown with a
        // thousands separator.
        Do("CheckFbLogin");
        Assert.Equal(1500, Pref("BasketBallTotalXP"));
        Do("FBPostSuccess");
        Assert.Equal("Mission Shared!.", gm.errorMessageLabel.text);
        Assert.Equal("1,550", gm.xpPoints.text);
    }

    [Fact]
    public void InPlayTextsShowForTheirTime()
    {
        Play("Arcade");
        // The player's text is cleared within 0.7 seconds, and the other player's text stays past
        // that but is gone by 1.5.
        Do("StartShowTextCoroutine Swish!", "StartOtherShowTextCoroutine 2x");
        Assert.Equal("Swish!", gm.powerUpAchieved.text);
        Do("wait 0.7");
        Assert.Equal("", gm.powerUpAchieved.text);
        Assert.Equal("2x", gm.networkPlayerPowerUpAchieved.text);
        Do("wait 0.8");
        Assert.Equal("", gm.networkPlayerPowerUpAchieved.text);
        // With its coroutine stopped the board power-up is hidden within 12 seconds, and once
        // restarted it shows again within 10.1.
        Do("StopPowerUpCoroutine", "wait 12");
        Assert.False(Shown(Global.BOARD_POWERUP));
        Do("StartPowerUpCoroutine", "wait 10.1");
        Assert.True(Shown(Global.BOARD_POWERUP));
    }
}

public class NoConnectionTests : GameTest
{
    /// <summary>
    /// Reachability is cut before the scene starts, so the XP shop reports an error and no ad is
    /// logged.
    /// </summary>
    public NoConnectionTests() : base(() => Application.internetReachability = NetworkReachability.NotReachable) { }

    [Fact]
    public void NoConnectionMeansNoXpShopAndNoAds()
    {
        Do("OnPurchase");
        Assert.Equal("Error Connecting To InApp", gm.errorMessageLabel.text);
        Assert.False(Shown(gm.panelInApp));
        Do("wait 4");
        Assert.Equal(0, Count("[ad]"));
    }
}
