using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Runs the level from standard input, a line at a time: a number of frames, then what is held
// through them. A word that names a KeyCode is a key, Name=value an axis ('_' for a space in the
// name), mouse=x,y the mouse position, click the mouse button, any other word a button. What a
// line does not name is released; the mouse stays where it was. Lines starting with # are skipped.
public static class Program
{
    static readonly HashSet<string> buttons = new HashSet<string>(), keys = new HashSet<string>(), axes = new HashSet<string>();
    static Vector3 mouse = new Vector3(480, 300, 0);

    public static void Main()
    {
        SceneRunner.Clear();
        Level.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string report = Run(line);
            if (report != null) Console.WriteLine(report);
        }
    }

    // Runs one input line and returns the state after it, or null for a blank or comment line.
    public static string Run(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return null;
        CultureInfo inv = CultureInfo.InvariantCulture;
        HashSet<string> newButtons = new HashSet<string>(), newKeys = new HashSet<string>(), newAxes = new HashSet<string>();
        bool click = false;
        for (int i = 1; i < words.Length; i++)
        {
            string word = words[i];
            int eq = word.IndexOf('=');
            KeyCode key;
            if (word == "click") click = true;
            else if (word.StartsWith("mouse="))
            {
                string[] xy = word.Substring(6).Split(',');
                mouse = new Vector3(float.Parse(xy[0], inv), float.Parse(xy[1], inv), 0);
            }
            else if (eq > 0)
            {
                string axis = word.Substring(0, eq).Replace('_', ' ');
                SceneRunner.SetAxis(axis, float.Parse(word.Substring(eq + 1), inv));
                newAxes.Add(axis);
            }
            else if (Enum.TryParse(word, out key)) { SceneRunner.SetKey(key, true); newKeys.Add(word); }
            else { SceneRunner.SetButton(word, true); newButtons.Add(word); }
        }
        foreach (string b in buttons) if (!newButtons.Contains(b)) SceneRunner.SetButton(b, false);
        foreach (string k in keys) if (!newKeys.Contains(k)) SceneRunner.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), k), false);
        foreach (string a in axes) if (!newAxes.Contains(a)) SceneRunner.SetAxis(a, 0);
        buttons.Clear(); buttons.UnionWith(newButtons);
        keys.Clear(); keys.UnionWith(newKeys);
        axes.Clear(); axes.UnionWith(newAxes);
        SceneRunner.SetMouse(mouse, click);

        SceneRunner.Step(int.Parse(words[0], inv));

        Vector3 p = Level.Player.transform.position;
        string room = "none";
        foreach (GameObject r in Level.Rooms)
            if (r.layer == LayerMask.NameToLayer("ActiveRoom")) room = r.name;
        return string.Format(inv, "frame {0}: player ({1:0.00}, {2:0.00}, {3:0.00}) health {4}, staff {5}, room {6}, grid {7}",
            (int)Math.Round(Time.time * 60), p.x, p.y, p.z, Level.Player.GetComponent<HealthManager>().health,
            Level.Player.GetComponent<PlayerUnlocking>().GetStaffStatus(false) ? "yes" : "no", room,
            Level.GridSystem.inGridView() ? "open" : "closed");
    }
}
