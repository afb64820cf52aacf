/*
 * Checks the settings panel: each slider's saved value and its effect on sound, anti-aliasing and
 * the on/off sprites, the camera field-of-view toggle, and what Clear All Data resets or keeps.
 * NoVibrationTests starts the game with vibration unsupported to check that the vibration row is
 * hidden.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SlidersSaveAndApplyTheirValues()
    {
        Do("OnSettings", "slide soundSlider 0.5", "slide musicSlider 0.2", "slide qualitySlider 1",
            "slide vibrationsSlider 0", "slide refelectionsSlider 0");
        Assert.True(Shown(gm.panelSetting));
        // Sound at 0.5 sets the basket clip to 0.5 but the throw clip to a quarter of that, 0.125,
        // while music at 0.2 goes straight to the main track.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("BBSound"));
        Assert.Equal(0.5f, SoundManager.instance.basket.volume);
        Assert.Equal(0.125f, SoundManager.instance.ballThrow.volume);
        Assert.Equal(0.2f, SoundManager.instance.main.volume);
        // Quality 1 gives 8x anti-aliasing, while the 0.33 floor in the next test gives 2x.
        Assert.Equal(8, QualitySettings.antiAliasing);
        // A vibration or reflections slider at 0 is saved as 1, alongside the off sprite.
        Assert.Equal(1, Pref("Vibration"));
        Assert.Equal("off-btn", gm.vibrationsSprite.spriteName);
        Assert.Equal(1, Pref("Reflection"));
        Assert.Equal("off-btn", gm.reflectionsSprite.spriteName);
        Do("slide vibrationsSlider 1");
        Assert.Equal("on-btn", gm.vibrationsSprite.spriteName);
    }

    [Fact]
    public void QualityNeverGoesUnderAThird()
    {
        Do("OnSettings", "slide qualitySlider 0.6", "slide qualitySlider 0.1");
        // 0.1 is raised to 0.33 in both the saved value and the slider itself.
        Assert.Equal(0.33f, PlayerPrefs.GetFloat("Quality"));
        Assert.Equal(0.33f, gm.qualitySlider.sliderValue);
        Assert.Equal(2, QualitySettings.antiAliasing);
    }

    [Fact]
    public void CameraFovSwitchesBetween45And30()
    {
        Do("SetCameraFOV");
        Assert.Equal(30, Pref("CameraFOV"));
        Assert.Equal(30, Camera.main.fieldOfView);
        Do("SetCameraFOV");
        Assert.Equal(45, Camera.main.fieldOfView);
    }

    [Fact]
    public void ClearDataRestoresDefaultsButKeepsHigherXpUnlockAndPlays()
    {
        Do("OnSettings", "slide soundSlider 0.2");
        Xp(3000);
        PlayerPrefs.SetInt("MultiplayerUnlocked", 1);
        PlayerPrefs.SetInt("MultiplayerPlaysRemaining", 3);
        PlayerPrefs.SetInt("HSArcade", 40);
        Do("ShowYesNoPanel", "ClearAllData");
        Assert.False(Shown(gm.yesNoParent));
        Assert.Equal(1f, PlayerPrefs.GetFloat("BBSound"));
        Assert.Equal(1f, gm.soundSlider.sliderValue);
        // Scores reset, but XP above the default survives. The second clear shows that 100 is
        // raised back to the default 500.
        Assert.Equal(0, Pref("HSArcade"));
        Assert.Equal(3000, Pref("BasketBallTotalXP"));
        Assert.Equal("3,000", gm.xpPoints.text);
        Assert.Equal(1, Pref("MultiplayerUnlocked"));
        Assert.Equal(3, Pref("MultiplayerPlaysRemaining"));

        Xp(100);
        Do("ClearAllData");
        Assert.Equal(500, Pref("BasketBallTotalXP"));
    }
}

public class NoVibrationTests : GameTest
{
    public NoVibrationTests() : base(() => SystemInfo.supportsVibration = false) { }

    [Fact]
    public void NoVibrationOnTheDeviceHidesItsRow()
    {
        Do("OnSettings");
        Assert.False(Shown(gm.vibrationsParent));
    }
}
