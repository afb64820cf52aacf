using System;
using System.Linq;
using UnityEngine;

// The start: does the engine's part for src/GameManager.cs and plays it from typed lines (see README.md).
// Arguments: [PREFS-FILE] [--offline] [--no-vibration] [--ios]
string prefs = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "basketball.prefs";
if (args.Contains("--offline")) Application.internetReachability = NetworkReachability.NotReachable;
if (args.Contains("--no-vibration")) SystemInfo.supportsVibration = false;
if (args.Contains("--ios")) Application.platform = RuntimePlatform.IPhonePlayer;

Player player = Scene.Start(prefs);
Console.Write(player.Changes());
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    try
    {
        player.Do(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e);
    }
    Console.Write(player.Changes());
}
Engine.End();
