// The start: loads the scene, then runs frames at 60 a second, applying one of the player's lines from standard
// input in a frame of its own. What a player would see or hear is printed by the engine's stand-in.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 1 / 60f;

    public static void Main()
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scene.Load();
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double waitUntil = 0;
        for (long frame = 1; ; frame++)
        {
            Engine.Frame(FrameTime);
            double ahead = frame * FrameTime - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            if (Time.time < waitUntil) continue;
            if (lines.TryTake(out string next)) Engine.Try(() => waitUntil = Time.time + Apply(next));
            else if (lines.IsCompleted) return;
        }
    }

    /// <summary>Applies one of the player's lines before the next frame; returns the seconds to wait after it.</summary>
    public static float Apply(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "":
                return 0;
            case "click":
                GameObject button = GameObject.Find(rest);
                if (button != null && button.TryGetComponent(out Button b)) b.onClick.Invoke();
                else Debug.LogError("no active button " + rest);
                return 0;
            case "type":
                GameObject.Find("InputField").GetComponent<InputField>().text = rest;
                return 0;
            case "down":
            case "move":
            case "up":
                string[] xy = rest.Split(' ');
                Vector3 point = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                Input.mousePosition = Camera.main.WorldToScreenPoint(point);
                if (words[0] != "move") Input.SetMouseButton(words[0] == "down");
                return 0;
            case "wait":
                return float.Parse(rest, CultureInfo.InvariantCulture);
            default:
                Debug.LogError("unknown line: " + line);
                return 0;
        }
    }
}
