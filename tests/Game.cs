using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine, Global state and scene with empty PlayerPrefs, played through the example's Player.
public abstract class GameTest
{
    protected readonly Player player;
    protected readonly GameManager gm;
    protected readonly NetworkManager nm;
    protected readonly StringWriter console = new StringWriter();

    protected GameTest() : this(null) { }

    protected GameTest(Action device)
    {
        Engine.Reset();
        typeof(Global).TypeInitializer.Invoke(null, null);
        Console.SetOut(console);
        device?.Invoke();
        player = Scene.Start(null);
        gm = GameManager._instance;
        nm = NetworkManager.instance;
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines) player.Do(line);
    }

    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
    protected static bool Shown(GameObject go) => go.activeInHierarchy;
    protected int Count(string text) => console.ToString().Split(text).Length - 1;
}
