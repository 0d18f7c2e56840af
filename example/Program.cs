/*
 * Runs the built level as a text game: each input line becomes a change to Input followed by one
 * or more 1/60 s steps of Player.Step, then a printed report of the scene. The report covers time
 * and camera pose, combo and score, each zombie's state and parts, each breakable, on-screen
 * targets, clips played, points texts first seen, and the fader. Frame gathers newly seen points
 * texts between reports, and Print empties that list and each audio source's played list, so every
 * report covers only what happened since the last one. The loop stops at the end of input or once
 * Player.quit is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the engine's part for one small level: builds it, runs its frames at 60 a second and feeds
/// it the input typed on standard input. After each command it prints, in place of the picture,
/// what a player would see and hear.
/// </summary>
static class Program
{
    const float frame = 1 / 60f;
    const string commands = "commands (screen points are pixels from the bottom left of the 1024 x 768 screen):\n"
        + "  wait SECONDS | press X Y | drag X Y | release | touch ID began|moved|ended X Y | key escape";

    static readonly string[] phases = { "began", "moved", "ended" };
    static Level level;
    static readonly HashSet<PointsText> texts = new HashSet<PointsText>();
    static readonly List<string> shown = new List<string>();

    static void Main()
    {
        // The invariant culture makes number parsing and printing use a dot whatever the machine's
        // locale is.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        level = new Level();
        Console.WriteLine(commands);
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            // A line that is not a valid command runs no frame and prints the usage again.
            if (Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) Print();
            else Console.WriteLine(commands);
        }
        if (Player.quit) Console.WriteLine("the game quit");
    }

    /// <summary>Runs one command; false when it is not one.</summary>
    static bool Run(string[] words)
    {
        int n = words.Length;
        string command = n > 0 ? words[0] : "";
        // numbers lines up with words, so numbers[0] is never used.
        float[] numbers = new float[n];
        for (int i = 1; i < n; i++)
        {
            // Only the key's name and the touch phase may be non-numeric; any other word that
            // fails to parse rejects the line.
            bool word = command == "key" || (command == "touch" && i == 2);
            if (!float.TryParse(words[i], out numbers[i]) && !word) return false;
        }
        if (command == "wait" && n == 2)
        {
            // Frames run while t < seconds - half a frame, which rounds to the nearest frame: wait
            // 0.1 runs 6 frames, and wait 0 runs none but still prints.
            for (float t = 0; t < numbers[1] - frame / 2; t += frame) Frame();
        }
        else if (command == "press" && n == 3)
        {
            Input.mousePosition = new Vector3(numbers[1], numbers[2], 0);
            Input.fire1Down = true;
            Frame();
        }
        else if (command == "drag" && n == 3)
        {
            Vector3 from = Input.mousePosition, to = new Vector3(numbers[1], numbers[2], 0);
            // Splits the drag into steps of at most 40 pixels, one frame each: from (0, 0) to
            // (100, 0) gives ceil(2.5) = 3 frames, at x 33.3, 66.7 and 100; a zero-length drag
            // still runs one frame.
            int steps = System.Math.Max(1, (int)System.Math.Ceiling((to - from).magnitude / 40));
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = from + (to - from) * ((float)i / steps);
                Frame();
            }
        }
        else if (command == "release" && n == 1)
        {
            Input.fire1Up = true;
            Frame();
        }
        else if (command == "touch" && n == 5 && Array.IndexOf(phases, words[2]) >= 0)
        {
            // The phase is chosen by the word's index in phases, so the two arrays must stay in
            // the same order.
            TouchPhase phase = new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }[Array.IndexOf(phases, words[2])];
            // The finger id is the parsed number cut down to an integer.
            Input.touches = new Touch[] { new Touch { fingerId = (int)numbers[1], phase = phase, position = new Vector2(numbers[3], numbers[4]) } };
            Frame();
        }
        else if (command == "key" && n == 2 && words[1] == "escape")
        {
            Input.keysDown.Add(KeyCode.Escape);
            Frame();
        }
        else return false;
        return true;
    }

    /// <summary>One frame, noting the points texts it shows.</summary>
    static void Frame()
    {
        Player.Step(frame);
        foreach (PointsText text in UnityEngine.Object.FindObjectsOfType(typeof(PointsText)))
        {
            // texts keeps every text ever seen, so each text's string is added to shown only on
            // the first frame it is found.
            if (texts.Add(text)) shown.Add(((TextMesh)text.GetComponent(typeof(TextMesh))).text);
        }
    }

    static void Print()
    {
        Transform camera = level.cameraObject.transform;
        Console.WriteLine("time {0:0.00} s, camera at {1} heading {2:0}", Time.time, camera.position, camera.eulerAngles.y);
        Console.WriteLine(level.combo.GetComponent<TextMesh>().text + "   score " + level.score.GetComponent<TextMesh>().text);
        List<string> targets = new List<string>();
        foreach (Zombie zombie in new[] { level.fred, level.bob })
        {
            BodyPart[] parts = zombie.GetComponentsInChildren<BodyPart>(true);
            // An inactive zombie counts as dead when its torso is cut or fewer than its six parts
            // remain; including inactive parts keeps hidden parts in that count.
            if (!zombie.gameObject.active)
            {
                Console.WriteLine(zombie.zombieName + (zombie.torso.IsCut() || parts.Length < 6 ? " is dead" : " is not here yet"));
                continue;
            }
            List<string> names = new List<string>();
            foreach (BodyPart part in parts)
            {
                names.Add(part.gameObject.name);
                Target(targets, zombie.zombieName + " " + part.gameObject.name, part.transform.position);
            }
            Console.WriteLine("{0} at {1} plays {2}, parts left: {3}", zombie.zombieName, zombie.transform.position,
                zombie.zombieAnimation.playing, string.Join(", ", names));
        }
        foreach (Breakable breakable in new[] { level.crate, level.cupboard })
        {
            Console.WriteLine(breakable.breakName + (breakable.broken ? " is broken" : " stands"));
            if (!breakable.broken) Target(targets, breakable.breakName, breakable.transform.position);
        }
        if (targets.Count > 0) Console.WriteLine("in view: " + string.Join("; ", targets));
        List<string> played = new List<string>();
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
        {
            foreach (AudioClip clip in source.played) played.Add(clip.name);
            // Cleared after reading so the next report lists only new sounds.
            source.played.Clear();
        }
        if (played.Count > 0) Console.WriteLine("played: " + string.Join(", ", played));
        if (shown.Count > 0) Console.WriteLine("shown: " + string.Join(", ", shown));
        shown.Clear();
        if (level.fader.active)
        {
            Material fade = level.fader.renderer.material;
            // A main texture on the fader means the end screen; otherwise the darkness shown is
            // the alpha of its _TintColor as a percentage.
            Console.WriteLine(fade.mainTexture != null ? "screen: the end" : string.Format("screen: dark {0:0%}", fade.GetColor("_TintColor").a));
        }
        Console.WriteLine();
    }

    /// <summary>Adds the target's screen point where it is in view.</summary>
    static void Target(List<string> targets, string name, Vector3 position)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(position);
        // z > 0 keeps only points in front of the camera; points on the screen edges still count.
        if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
        {
            targets.Add(string.Format("{0} ({1:0}, {2:0})", name, p.x, p.y));
        }
    }
}
