/*
 * Checks what launching writes and shows: defaults on a first run, saved values kept across a
 * relaunch, the reset of multiplayer plays once the saved date passes, and the move to the next
 * trophy set.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartUpTests : GameTest
{
    [Fact]
    public void FirstRunWritesDefaultsShowsXpAndOffersTheTutorial()
    {
        Assert.Equal(500, Pref("BasketBallTotalXP"));
        Assert.Equal("Garage", PlayerPrefs.GetString("CurrentEnvironment"));
        Assert.Equal("Basketball Texture A", PlayerPrefs.GetString("CurrentBallTexture"));
        Assert.Equal("Yellow", PlayerPrefs.GetString("CurrentPlayerTexture"));
        Assert.Equal(45, Pref("CameraFOV"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("BBSound"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("BBMusic"));
        Assert.Equal(0.33f, PlayerPrefs.GetFloat("Quality"));
        Assert.Equal(10, Pref("MultiplayerPlaysRemaining"));
        Assert.Equal("500", gm.xpPoints.text);
        Assert.True(Shown(gm.panelHome));
        Assert.True(Shown(gm.tutorialPopUp));
    }

    [Fact]
    public void LaterRunKeepsSavedValuesAndDoesNotOfferTheTutorialAgain()
    {
        Do("OnPlayTutorial No", "CheckFbLogin", "SetCameraFOV");
        Relaunch();
        // 1,500 is the starting 500 raised by 1000 in the steps before the relaunch, shown with a
        // thousands separator.
        Assert.Equal("1,500", gm.xpPoints.text);
        Assert.Equal(30, Pref("CameraFOV"));
        Assert.False(Shown(gm.tutorialPopUp));
    }

    [Fact]
    public void PlaysLeftGoBackToTenOnceTheSavedDateHasPassed()
    {
        PlayerPrefs.SetInt("MultiplayerPlaysRemaining", 2);
        Relaunch();
        Assert.Equal(2, Pref("MultiplayerPlaysRemaining"));
        // The saved 1Date text in the file is replaced with a time an hour ago. On the next launch
        // the plays return to 10 and a new date more than eleven hours ahead is saved.
        Relaunch(path => File.WriteAllText(path, File.ReadAllText(path).Replace(
            PlayerPrefs.GetString("1Date"), DateTime.Now.AddHours(-1).ToString())));
        Assert.Equal(10, Pref("MultiplayerPlaysRemaining"));
        Assert.True(Convert.ToDateTime(PlayerPrefs.GetString("1Date")) > DateTime.Now.AddHours(11));
    }

    [Fact]
    public void AFullTrophySetMovesOnToTheNext()
    {
        // A set holding 9 trophies is full, so the launch moves to set 2 and clears the count.
        PlayerPrefs.SetInt("BBCurrentAchievmentTrophies", 9);
        Relaunch();
        Assert.Equal(2, Pref("BBCurrentAchievmentSet"));
        Assert.Equal(0, Pref("BBCurrentAchievmentTrophies"));
    }
}
