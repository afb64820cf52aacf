using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh engine, Global state and Room scene with empty PlayerPrefs (in a file of its own),
// played through the example's Player with the lines a player types.
public abstract class GameTest : IDisposable
{
    protected Player player;
    protected GameManager gm;
    protected NetworkManager nm;
    protected readonly StringWriter console = new StringWriter();
    readonly string prefsPath = Path.GetTempFileName();
    readonly Action device;

    protected GameTest() : this(null) { }

    protected GameTest(Action device)
    {
        this.device = device;
        // Console output and the Engine are shared by the whole process, which is why tests never
        // run in parallel.
        Console.SetOut(console);
        Launch();
    }

    void Launch()
    {
        Engine.Reset();
        // Rerunning Global's static initializer puts its static fields back to their starting
        // values.
        typeof(Global).TypeInitializer.Invoke(null, null);
        // Device changes run after the reset and before the scene starts, so startup already sees
        // them.
        device?.Invoke();
        player = Scene.Start(prefsPath);
        gm = GameManager._instance;
        nm = NetworkManager.instance;
    }

    // Ends the run (PlayerPrefs are written) and starts the program again on the same file.
    protected void Relaunch(Action<string> editPrefs = null)
    {
        Engine.End();
        editPrefs?.Invoke(prefsPath);
        Launch();
    }

    public void Dispose() { File.Delete(prefsPath); }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines) player.Do(line);
    }

    protected void RunUntil(Func<bool> condition, float seconds = 30)
    {
        // Steps through game time a frame at a time, up to the given seconds. If the condition is
        // never met, the assert fails the test.
        for (float t = 0; t < seconds && !condition(); t += Engine.FrameTime) Engine.Frame();
        Assert.True(condition());
    }

    // From home, through the store, into play in a single-player mode.
    protected void Play(string mode)
    {
        Do("OnSinglePlayerSelect", "OnLevelSelect " + mode, "OnStorePlay", "wait 0.2", "OnInGameAchievementClose");
        if (mode == "Tournament") Do("ContinueTournament");
        RunUntil(() => Global.IS_GAME_PLAYING);
        Engine.Frame();
    }

    protected static void Xp(int xp) { PlayerPrefs.SetInt("BasketBallTotalXP", xp); }
    /// <summary>
    /// Returns 0 both for a missing key and for a stored 0. Missions are stored as 0, so their
    /// tests use HasKey instead.
    /// </summary>
    protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }
    protected static bool Shown(GameObject go) { return go.activeInHierarchy; }
    /// <summary>
    /// Splitting on the text gives one more piece than it has occurrences: "a[ad]b[ad]" has 3
    /// pieces, so 2 occurrences.
    /// </summary>
    protected int Count(string text) { return console.ToString().Split(text).Length - 1; }
}
