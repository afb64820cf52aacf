/*
 * Turns the lines a player types into what the engine would do, and reports what changed on
 * screen. Do splits a line into words and handles the built-in verbs itself. Any other first word
 * goes to Send as a message, and Send picks the argument type from a one-parameter method of that
 * name. Changes turns the level, visible objects, labels, sprites and saved preferences into keyed
 * strings and compares them with the snapshot kept in last, so the first call reports everything
 * and each later call only the differences.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// What a player types, turned into what the engine would do: button messages, sliders, the back key, time.
public class Player
{
    readonly GameObject manager;
    /// <summary>
    /// Snapshot from the previous Changes call, keyed as "level", "shown PATH", "label PATH",
    /// "sprite PATH" or "pref KEY"; it is empty until the first call.
    /// </summary>
    Dictionary<string, string> last = new Dictionary<string, string>();

    public Player(GameObject manager)
    {
        this.manager = manager;
    }

    // MESSAGE [BUTTON] | slide FIELD VALUE | back | wait SECONDS | set GLOBAL VALUE | net leave|drop|off|on
    public void Do(string line)
    {
        // Runs of spaces collapse, so an empty or all-space line does nothing, not even a frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait":
                // Invariant culture makes "0.2" parse the same in any locale; wait returns before
                // the extra frame that the other verbs get.
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                break;
            case "slide":
                ((UISlider)typeof(GameManager).GetField(w[1]).GetValue(manager.GetComponent<GameManager>())).sliderValue =
                    float.Parse(w[2], CultureInfo.InvariantCulture);
                break;
            case "set":
                // The text becomes the static field's own type, e.g. "set BALLS_REMAINING 0"
                // stores int 0; an unknown name leaves field null and the call throws, which
                // Program prints as an error.
                FieldInfo field = typeof(Global).GetField(w[1]);
                field.SetValue(null, Convert.ChangeType(w[2], field.FieldType, CultureInfo.InvariantCulture));
                break;
            case "net":
                if (w[1] == "leave") PhotonNetwork.OtherPlayerLeaves();
                else if (w[1] == "drop") PhotonNetwork.DropConnection();
                else Application.internetReachability = w[1] == "off"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            default:
                // The remaining words rejoin with single spaces as the button, e.g.
                // "StartShowTextCoroutine Swish!" sends "Swish!"; a bare message sends null.
                Send(w[0], w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : null);
                break;
        }
        Engine.Frame();
    }

    // As a button does: the message goes to the manager's object, with the button (named BUTTON) when it takes one.
    void Send(string message, string button)
    {
        // Takes the first instance method, public or not, with this name and exactly one
        // parameter, searching GameManager before NetworkManager; if none matches the type is
        // null.
        Type parameter = new[] { typeof(GameManager), typeof(NetworkManager) }
            .SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == 1)?.GetParameters()[0].ParameterType;
        // An int parameter gets the parsed number, a GameObject parameter gets a new object named
        // after the button, and anything else gets the text.
        object value = button == null ? null
            : parameter == typeof(int) ? int.Parse(button)
            : parameter == typeof(GameObject) ? new GameObject(button) : button;
        manager.SendMessage(message, value);
        if (value is GameObject b) UnityEngine.Object.Destroy(b);
    }

    // What changed since the last call: the level, objects shown and hidden, texts, sprites and saved preferences.
    public string Changes()
    {
        var now = new Dictionary<string, string> { ["level"] = Application.loadedLevelName };
        foreach (GameObject go in Engine.Objects)
        {
            // A path already taken gets #2, #3 and so on, so same-named siblings keep separate
            // keys.
            string path = Path(go);
            for (int n = 2; now.ContainsKey("shown " + path) || now.ContainsKey("label " + path)
                || now.ContainsKey("sprite " + path); n++) path = Path(go) + "#" + n;
            // Widgets stay out of shown and hidden; labels and sprites are reported by their
            // content instead.
            bool widget = go.GetComponent<UILabel>() != null || go.GetComponent<UISprite>() != null
                || go.GetComponent<UISlider>() != null || go.GetComponent<AudioSource>() != null;
            if (go.activeInHierarchy && !widget) now["shown " + path] = "";
            if (go.GetComponent<UILabel>() is UILabel label) now["label " + path] = label.text;
            if (go.GetComponent<UISprite>() is UISprite sprite) now["sprite " + path] = sprite.spriteName;
        }
        foreach (var pref in PlayerPrefs.All) now["pref " + pref.Key] = Convert.ToString(pref.Value, CultureInfo.InvariantCulture);

        var text = new List<string>();
        // last is empty on the first call, so the level is always reported then.
        if (last.GetValueOrDefault("level") != now["level"]) text.Add("level: " + now["level"]);
        string shown = string.Join(", ", now.Keys.Where(k => k.StartsWith("shown ") && !last.ContainsKey(k)).Select(k => k.Substring(6)));
        string hidden = string.Join(", ", last.Keys.Where(k => k.StartsWith("shown ") && !now.ContainsKey(k)).Select(k => k.Substring(6)));
        if (shown != "") text.Add("shown: " + shown);
        if (hidden != "") text.Add("hidden: " + hidden);
        // A key missing from last counts as "", so a new empty label goes unreported, as do keys
        // that only last has.
        foreach (var kv in now.Where(kv => !kv.Key.StartsWith("shown ") && kv.Key != "level" && last.GetValueOrDefault(kv.Key, "") != kv.Value))
            text.Add(kv.Key.Substring(kv.Key.IndexOf(' ') + 1) + (kv.Key.StartsWith("pref") ? " (saved) = " : " = ")
                + "\"" + kv.Value.Replace("\n", "\\n") + "\"");
        last = now;
        return string.Concat(text.Select(t => "  " + t + "\n"));
    }

    static string Path(GameObject go)
    {
        // Joins names from the root down with slashes, e.g. Root/Panel/Title.
        return go.transform.parent is null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }
}
