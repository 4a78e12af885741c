// The start: does the host's part for the game's real entry, Boot. Registers the boot scene, loads it and runs the frame
// loop in real time; shows each finished line of text on the console and types each line read from standard input into
// the focused input field, followed by Return. Ends when the game quits or standard input has ended.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    // A text is shown once it has stopped changing for this long: the game prints its lines one character at a time.
    const float Settle = 0.5f;

    class Shown { public string text = "", printed = ""; public float since; }

    public static int Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BuddySimulator1984");
        Host.Reset(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), data);
        Host.RunInitializers(typeof(Boot).Assembly);
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);

        var typed = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) typed.Add(l); typed.CompleteAdding(); }) { IsBackground = true }.Start();

        var shown = new Dictionary<Text, Shown>();
        var prompted = new HashSet<InputField>();
        int pressed = 0;
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!Host.HasQuit)
        {
            Thread.Sleep(15);
            double now = clock.Elapsed.TotalSeconds;
            Host.Step((float)(now - last));
            last = now;
            if (pressed > 0 && --pressed == 0) Host.Release(KeyCode.Return);

            InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                InputField owner = text.GetComponentInParent<InputField>();
                if (owner != null && (owner == field || prompted.Contains(owner))) continue;
                Shown s;
                if (!shown.TryGetValue(text, out s)) shown[text] = s = new Shown();
                if (s.text != text.text) { s.text = text.text; s.since = (float)now; }
                else if (now - s.since >= Settle && s.printed != s.text)
                {
                    s.printed = s.text;
                    Console.WriteLine(s.text);
                }
            }
            foreach (Text gone in shown.Keys.Where(t => t == null).ToList()) shown.Remove(gone);
            prompted.RemoveWhere(f => f == null);

            // Typing waits until every line the game printed so far has been shown.
            if (field == null || shown.Values.Any(s => s.printed != s.text && now - s.since < Settle + 0.1f)) continue;
            if (prompted.Add(field)) Console.Write(field.text);
            string line;
            if (typed.TryTake(out line))
            {
                Host.Type(line);
                Host.Press(KeyCode.Return);
                pressed = 1;
            }
            else if (typed.IsCompleted) break;
        }
        Console.WriteLine();
        return 0;
    }
}
