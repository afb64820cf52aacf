/*
 * Builds the Room menu scene's objects in code and registers each court level with a builder that
 * makes that court's objects when it loads. Build first sets by hand the objects that need
 * particular components or values. Fill then gives every still-empty component field of
 * GameManager, SoundManager and NetworkManager an object named after the field. Last, panels and
 * the listed pop-ups are deactivated. Start loads the preferences before building and runs the
 * first frame only once the scene is complete.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Does the engine's part that a scene file would: builds the Room scene (scenes are not written) and,
// when a court loads, the court's objects. The art is blank: objects named after the fields that hold them.
public static class Scene
{
    /// <summary>
    /// Each name is registered as a level after Room, with BuildCourt as its builder.
    /// </summary>
    public static readonly string[] Courts = { "Garage", "Citypark", "StreetAlley" };
    static readonly string[] setNames = { "Bronze", "Silver", "Platinum", "Gold", "Diamond" };
    /// <summary>
    /// Names of GameManager or NetworkManager fields whose objects start inactive. Any field whose
    /// name begins with "panel" is hidden as well, so those names are not listed here.
    /// </summary>
    static readonly string[] hiddenAtStart =
    {
        "storeLock", "ratePanel", "yesNoParent", "tutorialPopUp", "tutorialParent", "messagePopUp", "messageTitle",
        "tournamentPopUp", "okCancelParent", "waitPanelGameObject", "roomSelectionGameObject", "requestDialogGameObject",
        "newHighScore", "newCheckPoint", "achievementLock", "activityCancelParent", "multiplayerMessage", "storeParent",
        "achievementsParent", "playerParent", "ballParent", "environmentParent", "tournamentStartParent",
        "tournamentCheckpointParent", "gmNetworkParent", "offlineInfoParent"
    };

    // Reads the saved preferences, builds the Room scene and runs its first frame.
    public static Player Start(string prefsPath)
    {
        Engine.Begin(prefsPath);
        GameObject manager = Build();
        // Build has finished by this point, so every field Fill sets already holds its object when
        // the first frame runs.
        Engine.Frame();
        return new Player(manager);
    }

    static GameObject Build()
    {
        // Room gets no builder: its objects are the ones Build makes here.
        Engine.AddLevel("Room", null);
        foreach (string court in Courts) Engine.AddLevel(court, BuildCourt);

        // All three behaviours share one object, so a message sent to it, such as a slider's,
        // reaches whichever of them defines the method.
        var go = new GameObject("GameManager");
        var gm = go.AddComponent<GameManager>();
        var sm = go.AddComponent<SoundManager>();
        var nm = go.AddComponent<NetworkManager>();

        var prefabs = new GameObject("Prefabs");
        // Holds the templates that GameManager reads through achievmentPrefab and storePlayer,
        // kept inactive.
        prefabs.SetActive(false);
        var item = Child(prefabs, "achievement");
        var achievement = item.AddComponent<InGameAchievement>();
        achievement.myBall = Child(item, "ball").AddComponent<UISprite>();
        achievement.aTitle = Child(item, "title").AddComponent<UILabel>();
        achievement.aDescription = Child(item, "description").AddComponent<UILabel>();
        gm.achievmentPrefab = item.transform;
        gm.storePlayer = Child(prefabs, "storePlayer").transform;

        gm.achievements = new GameObject[5];
        for (int set = 1; set <= 5; set++)
        {
            // Five sets of nine medals give 45 trophies.
            gm.achievements[set - 1] = new GameObject(setNames[set - 1] + " missions");
            gm.achievements[set - 1].SetActive(false);
            gm.achievements[set - 1].AddComponent<AchievementSet>();
            for (int m = 1; m <= 9; m++)
            {
                // The name must be "Medal" plus the number, because Trophy.CheckUnlock strips
                // "Medal" to build its key. For set 2, medal 3 that key is "BBAchieve23".
                var medal = Child(gm.achievements[set - 1], "Medal" + m);
                medal.AddComponent<UISprite>();
                var trophy = medal.AddComponent<Trophy>();
                trophy.achievementSet = set;
                trophy.trophyName = setNames[set - 1] + " mission " + m;
                trophy.description = "Mission " + m + " of the " + setNames[set - 1] + " set";
                // For example, Gold is set 4, so its missions reward 400.
                trophy.reward = set * 100;
            }
        }
        gm.gmTrophies = new GameObject("gmTrophies").transform;
        // Makes inactive children named "1" to "5", one for each set.
        for (int set = 1; set <= 5; set++) Child(gm.gmTrophies.gameObject, set + string.Empty).SetActive(false);

        // Makes fourteen textures named A to N (i = 0 gives 'A', i = 13 gives 'N').
        gm.ballTextures = Enumerable.Range(0, 14).Select(i => new Texture("Basketball Texture " + (char)('A' + i))).ToArray();
        gm.playerTextures = new[] { new Texture("Yellow"), new Texture("Red") };
        gm.ballTexture = new Material();
        gm.myballTexture = new Material();
        gm.playerTexture = new Material();
        gm.SelectionSprites = new[] { "Citypark", "Garage", "StreetAlley" }.Select(n => new GameObject("Selected " + n)).ToArray();
        foreach (GameObject selected in gm.SelectionSprites) selected.SetActive(false);
        gm.DifficultyButtons = new[] { new GameObject("Easy"), new GameObject("Hard") };
        gm.starsParent = Enumerable.Range(1, 3).Select(i => new GameObject("star" + i).AddComponent<UISprite>().transform).ToArray();
        gm.gameModeLabel = new[] { new GameObject("gameModeLabel").AddComponent<UILabel>() };
        gm.gmGameModeLabel = new[] { new GameObject("gmGameModeLabel").AddComponent<UILabel>() };

        gm.ratePanel = new GameObject("ratePanel");
        gm.ratePanel.AddComponent<RateMe>();
        gm.panelInGameAchievements = new GameObject("panelInGameAchievements");
        Child(gm.panelInGameAchievements, "achievementsScroll").AddComponent<SpringPanel>();
        gm.panelInApp = new GameObject("panelInApp");
        Child(gm.panelInApp, "inAppGrid").AddComponent<UIGrid>();
        gm.panelTrophy = new GameObject("panelTrophy");
        gm.panelTrophy.AddComponent<UIButtonTween>();
        gm.panelAchievementPopUp = new GameObject("panelAchievementPopUp");
        gm.panelAchievementPopUp.AddComponent<TweenScale>();
        gm.panelAchievementPopUp.AddComponent<UIButtonTween>();
        gm.thumbTween = new GameObject("thumbTween").AddComponent<UIButtonTween>();
        gm.thumbTween.gameObject.AddComponent<TweenPosition>();
        gm.storeLock = new GameObject("storeLock") { tag = "BallLock" };
        // Each price pairs by index with NetworkManager.roomTypes: Garage 100, GaragePro 200,
        // Citypark 500, ParkPro 1000, StreetAlley 2500, StreetAlleyPro 5000.
        nm.roomPrices = new[] { 100, 200, 500, 1000, 2500, 5000 };

        // This must come after the hand-made assignments, because Fill skips non-null fields and
        // so keeps them.
        Fill(gm, go);
        Fill(sm, go);
        Fill(nm, go);
        // Only GameManager and NetworkManager are scanned, so SoundManager's objects stay as Fill
        // left them.
        foreach (MonoBehaviour b in new MonoBehaviour[] { gm, nm })
            foreach (FieldInfo f in b.GetType().GetFields())
                if (f.GetValue(b) is GameObject o && (f.Name.StartsWith("panel") || hiddenAtStart.Contains(f.Name))) o.SetActive(false);

        var environment = new GameObject("Environment");
        environment.AddComponent<Animation>();
        environment.AddComponent<EnvironmentAnimation>();
        // Camera.main finds this camera by its tag.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        return go;
    }

    // A court: the player, the board's power-up and its text (hidden until play shows them), no flames and no cars.
    static void BuildCourt()
    {
        var player = new GameObject("Player");
        player.AddComponent<Animation>();
        player.AddComponent<BasketballPlayer>();
        // Each court load replaces these Global objects with new ones, so nothing from a previous
        // court's load stays in them.
        Global.BOARD_POWERUP = new GameObject("BoardPowerUp");
        Global.BOARD_POWERUP.SetActive(false);
        Global.BOARD_SPRITE = new GameObject("BoardText").AddComponent<UILabel>();
        Global.BOARD_SPRITE.gameObject.SetActive(false);
        // Empty arrays let code that loops over flames or cars run without doing anything.
        Global.NET_FLAMES = new ParticleSystem[0];
        Global.CarsArray = new GameObject[0];
    }

    // Each empty field of an engine or UI type gets an object of the field's name; sliders report to manager.
    static void Fill(MonoBehaviour behaviour, GameObject manager)
    {
        // Only public instance fields are seen. Fields of other types, such as ints, strings and
        // arrays, are left untouched.
        foreach (FieldInfo f in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field set earlier in Build keeps its value.
            if (f.GetValue(behaviour) != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(behaviour, new GameObject(f.Name));
            else if (f.FieldType == typeof(Transform)) f.SetValue(behaviour, new GameObject(f.Name).transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(behaviour, new GameObject(f.Name).AddComponent(f.FieldType));
            // powerSlider and sliders whose names start with "points" or "network" get no
            // receiver. Of the rest, soundSlider, musicSlider, qualitySlider and vibrationsSlider
            // get their own handler, and any other slider gets OnReflectionChange.
            if (f.GetValue(behaviour) is UISlider slider && f.Name != "powerSlider" && !f.Name.StartsWith("points") && !f.Name.StartsWith("network"))
            {
                slider.eventReceiver = manager;
                slider.functionName = f.Name == "soundSlider" ? "OnSoundChange" : f.Name == "musicSlider" ? "OnMusicChange"
                    : f.Name == "qualitySlider" ? "OnQualityChange" : f.Name == "vibrationsSlider" ? "OnVibrationChange" : "OnReflectionChange";
            }
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Parents through the transform, which is what Unity's hierarchy uses.
        child.transform.parent = parent.transform;
        return child;
    }
}
