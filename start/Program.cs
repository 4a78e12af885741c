// The start: does the host's part for the game's real entry, Boot. Registers the boot scene, loads it and runs the frame
// loop in real time; shows each finished line of text on the console and types each line read from standard input into
// the focused input field, followed by Return; with no input field focused, a line of key names (w a s d space e return
// escape tab) is pressed as keys, each held a moment. Ends when the game quits, standard input has ended or the game loads
// a scene that no builder makes (the game's other scenes are Unity scene files, not part of this project).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Program
{
    // A text is shown once it has stopped changing for this long: the game prints its lines one character at a time.
    const float Settle = 0.5f;
    // Keys a line may name when no input field is focused, each pressed and held this long, then released.
    static readonly string[] KeyNames = { "w", "a", "s", "d", "space", "e", "return", "escape", "tab" };
    const float Hold = 0.25f;

    /// <summary>
    /// Per text: text is its last content, printed is what was last written (null until the first
    /// time), and changed and resized are the times its content and its length last changed.
    /// </summary>
    class Shown { public string text = "", printed; public float changed, resized; }

    public static int Main(string[] args)
    {
        // The first argument, when given, replaces the default save folder under local application
        // data.
        string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BuddySimulator1984");
        Host.Reset(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), data);
        Host.RunInitializers(typeof(Boot).Assembly);
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);

        var typed = new BlockingCollection<string>();
        // Standard input is read on a background thread so that a waiting ReadLine never stalls
        // the frames. CompleteAdding marks the end of input for IsCompleted.
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) typed.Add(l); typed.CompleteAdding(); }) { IsBackground = true }.Start();

        var shown = new Dictionary<Component, Shown>();
        var keys = new Queue<KeyCode>();
        KeyCode held = KeyCode.None;
        float release = 0f;
        var prompted = new HashSet<InputField>();
        string typing = null, line = null;
        int pressed = 0;
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!Host.HasQuit)
        {
            Thread.Sleep(15);
            float now = (float)clock.Elapsed.TotalSeconds;
            // Each step gets the real time since the last one: about 15 ms plus the step's own
            // cost.
            Host.Step((float)(now - last));
            last = now;
            Scene scene = SceneManager.GetActiveScene();
            // A scene that no builder made has an empty name here.
            if (scene.name.Length == 0)
            {
                Console.WriteLine("[Scene " + scene.buildIndex + " is a Unity scene, not part of this project: the start ends here.]");
                break;
            }
            // The Return that ends a typed line is held for exactly one frame, then released.
            if (pressed > 0 && --pressed == 0) Host.Release(KeyCode.Return);
            // One key is held at a time, for at least Hold seconds. The next key is pressed on a
            // later frame than the release.
            if (held != KeyCode.None && now >= release) { Host.Release(held); held = KeyCode.None; }
            else if (held == KeyCode.None && keys.Count > 0) { Host.Press(held = keys.Dequeue()); release = now + Hold; }
            // A line is typed as a keyboard types it, a character a frame, then Return.
            if (typing != null)
            {
                if (typing.Length > 0) { Host.Type(typing.Substring(0, 1)); typing = typing.Substring(1); }
                else { Host.Press(KeyCode.Return); pressed = 1; typing = null; }
                // While a line is being typed, no text is shown and no line is read.
                continue;
            }

            // Lines (the terminal's and the message box's) are shown in the order the game made them; a line still being typed
            // holds back the lines after it.
            InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
            var waiting = new HashSet<Transform>();
            var seen = new HashSet<Component>();
            foreach (Component text in UnityEngine.Object.FindObjectsOfType<Text>().Concat<Component>(UnityEngine.Object.FindObjectsOfType<TextMesh>()))
            {
                InputField owner = text.GetComponentInParent<InputField>();
                // The focused field's own text and any field already prompted are skipped, so
                // typing is not echoed back as game lines.
                if (owner != null && (owner == field || prompted.Contains(owner))) continue;
                string content = text is Text ? ((Text)text).text : ((TextMesh)text).text;
                Shown s;
                if (!shown.TryGetValue(text, out s)) shown[text] = s = new Shown { changed = now, resized = now };
                seen.Add(text);
                // The message box clears its text for its next line, at times before the line has settled: it is shown as it was.
                if (text is TextMesh && s.printed != s.text && !content.StartsWith(s.text)) Console.WriteLine(s.printed = s.text);
                // The first showing is timed from the last length change; later showings from the
                // last change of any kind.
                if (s.text.Length != content.Length) s.resized = now;
                if (s.text != content) { s.text = content; s.changed = now; }
                // A text not yet shown also waits while an earlier text under the same parent is
                // still waiting this frame.
                bool first = s.printed == null && now - s.resized >= Settle && !waiting.Contains(text.transform.parent);
                if (first || s.printed != null && s.printed != s.text && now - s.changed >= Settle)
                {
                    s.printed = s.text;
                    Console.WriteLine(s.text);
                }
                else if (s.printed == null) waiting.Add(text.transform.parent);
            }
            // So is a line the box hides or is destroyed with before it settled.
            foreach (Shown s in shown.Where(p => p.Key is TextMesh && !seen.Contains(p.Key) && p.Value.text.Length > 0 && p.Value.printed != p.Value.text).Select(p => p.Value))
                Console.WriteLine(s.printed = s.text);
            // Entries whose component now compares equal to null are dropped, after the loop above
            // has shown their last text.
            foreach (Component gone in shown.Keys.Where(t => t == null).ToList()) shown.Remove(gone);
            prompted.RemoveWhere(f => f == null);

            // One line at a time is taken and kept across frames until keys, typing or the bedroom
            // hint use it.
            if (line == null) typed.TryTake(out line);
            string[] names = line == null ? new string[0] : line.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Only a line made wholly of key names is pressed; "w w d" queues three presses in
            // order.
            if (field == null && names.Length > 0 && names.All(KeyNames.Contains))
            {
                // With input from a file or pipe the line is echoed, so the output reads as a
                // transcript.
                if (Console.IsInputRedirected) Console.WriteLine(line);
                foreach (string name in names) keys.Enqueue((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
                line = null;
            }
            // In the bedroom no input field is ever focused: a line that is not key names is dropped there.
            else if (field == null && line != null && GameObject.Find("TheVoid") != null)
            {
                Console.WriteLine("[Keys here: " + string.Join(" ", KeyNames) + "]");
                line = null;
            }

            // In the bedroom no field is ever focused: there the start ends once input has ended and the last keys and lines are done.
            if (field == null && line == null && typed.IsCompleted && keys.Count == 0 && held == KeyCode.None && waiting.Count == 0
                && GameObject.Find("TheVoid") != null && now >= release + Settle && shown.Values.All(v => now - v.changed >= Settle)) break;
            // Typing waits until every line the game printed so far has been shown.
            if (field == null || waiting.Count > 0) continue;
            // Each field's prompt is written once, without a newline, so the typed line follows
            // it.
            if (prompted.Add(field)) Console.Write(field.text);
            // With a field focused, input ended and no line left, the start ends.
            if (line != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine(line);
                typing = line;
                line = null;
            }
            else if (typed.IsCompleted) break;
        }
        // Ends a prompt line left open by Write.
        Console.WriteLine();
        return 0;
    }
}
