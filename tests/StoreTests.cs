/*
 * Checks the store's unlock rules: items locked behind an XP price, what an unlock spends and
 * which achievement flag it sets, and that a choice is saved only once its item is unlocked. Too
 * little XP turns an unlock into an offer to buy XP, and the difficulty buttons save a setting
 * that changes the in-game power slider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void SecondPlayerIsLockedFor1000XpAndSavedOnceUnlocked()
    {
        Do("OnStore", "SetPlayerTexture Right");
        Assert.True(Shown(gm.storeLock));
        Assert.Equal("Unlock For\n[eaea00]1000 XP[-]", gm.storeLockValue.text);
        // Browsing to a locked player leaves the saved player unchanged.
        Assert.Equal("Yellow", PlayerPrefs.GetString("CurrentPlayerTexture"));
        Xp(1200);
        Do("UnlockSelection");
        // 1200 less the 1000 price leaves 200. Moving away from and back to the now-unlocked
        // player saves Red.
        Assert.Equal(200, Pref("BasketBallTotalXP"));
        Assert.Equal(1, Pref("BBAchieve42"));
        Assert.False(Shown(gm.storeLock));
        Do("SetPlayerTexture Left", "SetPlayerTexture Right");
        Assert.Equal("Red", PlayerPrefs.GetString("CurrentPlayerTexture"));
    }

    [Fact]
    public void BallPricesGoByPlace()
    {
        Do("OnStore", "OnBallSelect");
        var prices = new List<string>();
        for (int place = 2; place <= 14; place++)
        {
            Do("SetBallTexture Right");
            // Splitting "Unlock For\n[eaea00]1000 XP[-]" on '[' and ' ' puts "eaea00]1000" at
            // index 2, and Substring(7) drops the seven-character tag to leave "1000".
            prices.Add(Shown(gm.storeLock) ? gm.storeLockValue.text.Split('[', ' ')[2].Substring(7) : "free");
        }
        // Place 2 is free, then prices rise in runs of two or three places, from 1000 up to 25000
        // at places 13 and 14.
        Assert.Equal(new[] { "free", "1000", "1000", "2000", "2000", "5000", "5000", "5000",
            "10000", "10000", "10000", "25000", "25000" }, prices);
    }

    [Fact]
    public void SelectSavesTheBallOnShowWhenItIsNotLocked()
    {
        Do("OnStore", "OnBallSelect", "SetBallTexture Right", "SelectBallTexture");
        Assert.Equal("Basketball Texture B", PlayerPrefs.GetString("CurrentBallTexture"));
        Assert.Equal("Selected", gm.ballSelectLabel.text);
        // Selecting a still-locked ball keeps the previous one saved and leaves the label at
        // Select.
        Do("SetBallTexture Right", "SelectBallTexture");
        Assert.Equal("Basketball Texture B", PlayerPrefs.GetString("CurrentBallTexture"));
        Assert.Equal("Select", gm.ballSelectLabel.text);
        Xp(1000);
        Do("UnlockSelection", "SelectBallTexture");
        Assert.Equal(1, Pref("BBAchieve41"));
        Assert.Equal(0, Pref("BallUnlocked2"));
        Assert.Equal("Basketball Texture C", PlayerPrefs.GetString("CurrentBallTexture"));
    }

    [Fact]
    public void CourtsAreSavedAndStreetAlleyFirstNeeds5000Xp()
    {
        Do("OnStore", "OnEnvironmentSelect");
        // Of the three court sprites only the middle one starts lit, and choosing Citypark lights
        // the first.
        Assert.Equal(new[] { false, true, false }, gm.SelectionSprites.Select(Shown));
        Do("SelectEnvironment Citypark");
        Assert.Equal("Citypark", PlayerPrefs.GetString("CurrentEnvironment"));
        Assert.True(Shown(gm.SelectionSprites[0]));
        // StreetAlley without 5000 XP shows an error and keeps Citypark. With 5000, the first
        // select spends all of it and sets BBAchieve43, and a second select saves the court.
        Do("SelectEnvironment StreetAlley");
        Assert.Equal("Citypark", PlayerPrefs.GetString("CurrentEnvironment"));
        Assert.True(Shown(gm.panelErrorMessage));
        Xp(5000);
        Do("HideErrorMessage", "SelectEnvironment StreetAlley");
        Assert.Equal(0, Pref("BasketBallTotalXP"));
        Assert.Equal(1, Pref("BBAchieve43"));
        Do("SelectEnvironment StreetAlley", "OnStoreBack");
        Assert.Equal("StreetAlley", PlayerPrefs.GetString("CurrentEnvironment"));
        Assert.Equal(1, Count("Environment: animation played"));
    }

    [Fact]
    public void TooLittleXpAsksToBuyAndOnBuyXpOpensTheShop()
    {
        Do("OnStore", "SetPlayerTexture Right", "UnlockSelection");
        Assert.Equal("You do not have  [eaea00]XP[-] to unlock this Item.\nDo you want to Buy XP ?", gm.errorMessageLabel.text);
        Assert.True(Shown(gm.errorYesNoParent));
        Assert.False(Shown(gm.storeParent));
        // The refusal spends nothing and hides the store, and OnBuyXP swaps the error for the
        // in-app panel and brings the store back.
        Assert.Equal(500, Pref("BasketBallTotalXP"));
        Do("OnBuyXP");
        Assert.False(Shown(gm.panelErrorMessage));
        Assert.True(Shown(gm.panelInApp));
        Assert.True(Shown(gm.storeParent));
    }

    [Fact]
    public void DifficultyIsSavedColoursTheButtonsAndHardHidesThePowerSlider()
    {
        Do("OnStore", "SetDifficultyHard");
        Assert.Equal(1, Pref("Difficulty"));
        // The chosen difficulty's button tweens to grey and the other to white, and Hard hides the
        // power slider during play.
        Assert.Equal(Color.grey, gm.DifficultyButtons[1].GetComponent<TweenColor>().to);
        Assert.Equal(Color.white, gm.DifficultyButtons[0].GetComponent<TweenColor>().to);
        Do("OnStoreBack");
        Play("Arcade");
        Assert.False(Shown(gm.powerSlider.gameObject));
        Do("OnGameOverMainMenu", "OnStore", "SetDifficultyEasy");
        Assert.Equal(0, Pref("Difficulty"));
        Assert.Equal(Color.grey, gm.DifficultyButtons[0].GetComponent<TweenColor>().to);
    }
}
