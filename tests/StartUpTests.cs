using System;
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
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("BBMusic"));
        Assert.Equal("500", gm.xpPoints.text);
        Assert.True(Shown(gm.panelHome));
        Assert.True(Shown(gm.tutorialPopUp));
    }
}
