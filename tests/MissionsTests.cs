/*
 * Checks the missions screen and how games award missions. A mission is won when its key,
 * BBAchieve followed by the set and mission numbers, is saved as 0. BBCurrentAchievmentSet and
 * BBCurrentAchievmentTrophies hold the current set and its count. Tests seed these preferences
 * before playing and then read back the saved keys, the XP and the popped-up titles.
 */
using UnityEngine;
using Xunit;

public class MissionsTests : GameTest
{
    [Fact]
    public void MissionsScreenPagesThroughTheSetsAndLocksThoseNotReached()
    {
        // Mission 2 of set 1 is marked as won before the screen opens.
        PlayerPrefs.SetInt("BBAchieve12", 0);
        Do("OnAchievements");
        Assert.Equal("1 / 5", gm.achievementsCount.text);
        // The second medal shows set 1's ball, and the first, which is not won, shows the empty
        // ball.
        Assert.Equal("ball_1", gm.achievements[0].transform.GetChild(1).GetComponent<UISprite>().spriteName);
        Assert.Equal("ball_bg", gm.achievements[0].transform.GetChild(0).GetComponent<UISprite>().spriteName);
        Assert.False(Shown(gm.achievementLeftButton));
        // On the first page the left button is hidden, and paging left stays at 1 / 5.
        Do("SetAchievement Left");
        Assert.Equal("1 / 5", gm.achievementsCount.text);
        Do("SetAchievement Right");
        Assert.Equal("2 / 5", gm.achievementsCount.text);
        Assert.True(Shown(gm.achievements[1]) && !Shown(gm.achievements[0]));
        // Set 2 is locked while set 1 is current; after the current set becomes 2, paging away and
        // back removes the lock.
        Assert.True(Shown(gm.achievementLock));
        Assert.Equal("You have to unlock atleast [eeaa00]9[-] missions", gm.achievementLockLabel.text);
        PlayerPrefs.SetInt("BBCurrentAchievmentSet", 2);
        Do("SetAchievement Left", "SetAchievement Right");
        Assert.False(Shown(gm.achievementLock));
    }

    [Fact]
    public void EachMissionIsAwardedOncePoppedUpAndListedAtGameOver()
    {
        Play("Arcade");
        // One basket awards set 1's missions 1 and 5 in Arcade, each worth 100 XP: 500 + 2 × 100 =
        // 700.
        Do("set BASKETS 1");
        Assert.Equal(0, Pref("BBAchieve11"));
        Assert.Equal(0, Pref("BBAchieve15"));
        Assert.Equal(700, Pref("BasketBallTotalXP"));
        Do("set BASKETS 2", "wait 0.1");
        Assert.Equal(2, Pref("BBTrophiesAchieved"));
        Assert.Equal("Bronze mission 1", gm.achvTitle.text);
        Assert.True(Shown(gm.panelAchievementPopUp));
        // Each pop-up is gone by 2.5 seconds, and the next mission's title shows about 4 seconds
        // after the first.
        Do("wait 2.5");
        Assert.False(Shown(gm.panelAchievementPopUp));
        Do("wait 1.5");
        Assert.Equal("Bronze mission 5", gm.achvTitle.text);

        // With no balls left, the missions list shows, and within 1.5 seconds its first item is
        // fading to alpha 0.
        Do("set BALLS_REMAINING 0");
        Assert.True(Shown(gm.panelInGameAchievements));
        Do("wait 1.5");
        Assert.Equal(0, gm.achievementGrid.transform.GetChild(0).GetComponent<TweenAlpha>().to);
        // Closing the list brings the trophy panel within 3 seconds, and closing that shows the
        // game-over panel.
        Do("OnInGameAchievementClose", "wait 3");
        Assert.True(Shown(gm.panelTrophy));
        Assert.Equal("Bronze mission 1", gm.trophyTitle.text);
        Assert.True(Shown(gm.gmTrophies.GetChild(0).gameObject));
        Do("OnTrophyClose");
        Assert.False(Shown(gm.panelTrophy));
        Assert.True(Shown(gm.panelGameOver));
    }

    [Fact]
    public void AfterNineMissionsTheNextSetFollows()
    {
        // With eight missions already counted, the first basket moves the current set to 2 and
        // resets its count to 0.
        PlayerPrefs.SetInt("BBCurrentAchievmentTrophies", 8);
        Play("Arcade");
        Do("set BASKETS 1", "OnPause");
        Assert.Equal(2, Pref("BBCurrentAchievmentSet"));
        Assert.Equal(0, Pref("BBCurrentAchievmentTrophies"));
    }

    [Fact]
    public void PastTheLastSetACareerStillStarts()
    {
        // With all nine missions of set 5 won, a relaunch moves the current set to 6, and a
        // Tournament still reaches play.
        for (int m = 1; m <= 9; m++) PlayerPrefs.SetInt("BBAchieve5" + m, 0);
        PlayerPrefs.SetInt("BBCurrentAchievmentSet", 5);
        PlayerPrefs.SetInt("BBCurrentAchievmentTrophies", 9);
        Relaunch();
        Assert.Equal(6, Pref("BBCurrentAchievmentSet"));
        Do("OnSinglePlayerSelect", "OnLevelSelect Tournament", "OnStorePlay");
        RunUntil(() => Global.IS_GAME_PLAYING);
    }

    // The rules of each set, as CheckAchievements has them: the keys a game with these counters awards.
    [Theory]
    [InlineData(1, "TimeTrial", 0, "BASKETS 1", "BBAchieve11 BBAchieve17")]
    [InlineData(1, "SingleBall", 0, "BONUS 1", "BBAchieve13")]
    [InlineData(2, "Arcade", 0, "FLAWLESS_BASKETS 5", "BBAchieve22")]
    [InlineData(2, "TimeTrial", 1, "BONUS 2", "BBAchieve25 BBAchieve29")]
    [InlineData(3, "Arcade", 0, "BASKET_POINTS 500", "BBAchieve32")]
    [InlineData(3, "SingleBall", 1, "BASKET_POINTS 100", "BBAchieve31 BBAchieve37")]
    [InlineData(4, "Arcade", 0, "BASKET_POINTS 1500", "BBAchieve48")]
    [InlineData(5, "TimeTrial", 0, "BASKET_POINTS 1000", "BBAchieve56")]
    public void TheCurrentSetsRulesAwardTheirMissions(int set, string mode, int difficulty, string counter, string awarded)
    {
        PlayerPrefs.SetInt("BBCurrentAchievmentSet", set);
        PlayerPrefs.SetInt("Difficulty", difficulty);
        Play(mode);
        Do("set " + counter, "wait 0.1");
        for (int s = 1; s <= 5; s++)
            for (int m = 1; m <= 9; m++)
            {
                string key = "BBAchieve" + s + m;
                // Every key of the five sets is checked; the keys are padded with spaces so only a
                // whole entry matches, and a failure names the key.
                Assert.True((" " + awarded + " ").Contains(" " + key + " ") == PlayerPrefs.HasKey(key), key);
            }
        // Each awarded mission adds set × 100 XP, e.g. set 2 with two keys: 500 + 2 × 2 × 100 =
        // 900.
        Assert.Equal(500 + awarded.Split(' ').Length * set * 100, Pref("BasketBallTotalXP"));
    }

    [Fact]
    public void SetFourAwardsTheUnlockMissionOnceABallIsUnlocked()
    {
        PlayerPrefs.SetInt("BBCurrentAchievmentSet", 4);
        Xp(1000);
        // With 1000 XP the store unlocks a ball two places right, and the next game awards mission
        // 1 of set 4 but not missions 2 or 5.
        Do("OnStore", "OnBallSelect", "SetBallTexture Right", "SetBallTexture Right", "UnlockSelection", "OnStoreBack");
        Play("Arcade");
        Assert.Equal(0, Pref("BBAchieve41"));
        Assert.False(PlayerPrefs.HasKey("BBAchieve42") || PlayerPrefs.HasKey("BBAchieve45"));
    }

    [Fact]
    public void TheLastSetsCrownMissionNeedsTheUnlocks()
    {
        PlayerPrefs.SetInt("BBCurrentAchievmentSet", 5);
        Play("Arcade");
        Assert.False(PlayerPrefs.HasKey("BBAchieve59"));
        // Mission 9 of set 5 is saved within 0.1 seconds once missions 1, 2 and 5 of set 4 are
        // saved.
        foreach (string key in new[] { "BBAchieve41", "BBAchieve42", "BBAchieve45" }) PlayerPrefs.SetInt(key, 0);
        Do("wait 0.1");
        Assert.True(PlayerPrefs.HasKey("BBAchieve59"));
    }
}
