// Plays the host's part for the tests as the start does: boots the game's boot scene, steps frames, types answers, reads the terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>
    /// 0.05 seconds means 20 frames per game second. Run(1f) is about 20 steps.
    /// </summary>
    public const float Frame = 0.05f;

    public static string Data { get; private set; }

    // Each test is a new run of the program: the game's and the add-ons' static fields start over.
    static void FreshStatics(Assembly assembly)
    {
        // Types with open generic parameters are skipped, since their static fields cannot be set.
        foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            // DeclaredOnly makes each type reset only its own fields. Constants are skipped
            // because they cannot be set.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // The static constructor runs again after the fields are cleared, so field
            // initializers restore their starting values.
            if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
        }
    }

    // A new run of the program, with its data folders in a new temporary folder.
    public static void Start()
    {
        FreshStatics(typeof(global::Boot).Assembly);
        FreshStatics(typeof(ZPlayerPrefs).Assembly);
        // A new Guid folder each run, so no saved data carries over between tests.
        Data = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Host.Reset(Path.Combine(Data, "Game_Data"), Data);
        // The same random numbers on every run, so a test's game plays the same way each time
        UnityEngine.Random.InitState(1984);
        // The game's data, as the start has it beside its own data folder
        Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StreamingAssets"), Path.Combine(Data, "Game_Data", "StreamingAssets"));
        Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language Sheets"), Path.Combine(Data, "Language Sheets"));
        Host.RunInitializers(typeof(global::Boot).Assembly);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        // File.Copy does not overwrite, so the target folder must be new, as the Guid folder is.
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string folder in Directory.GetDirectories(from)) Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
    }

    public static void Boot()
    {
        Start();
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);
    }

    // Boots with a save as an earlier session left it: Boot opens the prefs in the first frame.
    public static void Boot(Action save)
    {
        // One frame first so the prefs are open before the save writes into them.
        Boot();
        Host.Step(Frame);
        save();
    }

    public static void Run(float seconds)
    {
        // t gathers float error, so this can step one frame more than seconds/Frame.
        for (float t = 0; t < seconds; t += Frame) Host.Step(Frame);
    }

    // Reads a serialized field as the scene file holds it, private ones included.
    public static T Get<T>(object target, string field)
    {
        // Walks up the base types, since DeclaredOnly lookups do not see inherited private fields.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        // Throws rather than returning a default, so a misspelled field name fails loudly.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // A key pressed for one frame, as a player taps it.
    public static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Step(Frame);
        Host.Release(key);
        // A frame after the release, so the key-up is seen before the next action.
        Host.Step(Frame);
    }

    // Holds a key for the given time, stepping frames, then lets it go.
    public static void Hold(KeyCode key, float seconds)
    {
        Host.Press(key);
        Run(seconds);
        Host.Release(key);
        Host.Step(Frame);
    }

    public static InputField Focused() { return UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused); }

    // Steps until the game waits for typed input and its lines have stopped printing.
    public static InputField WaitForInput(float seconds = 120f)
    {
        string shown = null;
        float still = 0f;
        for (float t = 0; t < seconds; t += Frame)
        {
            string now = string.Join("\n", Lines());
            // The stillness timer restarts whenever the text changes. Input counts only after 0.5
            // seconds unchanged with a field focused.
            still = now == shown ? still + Frame : 0f;
            shown = now;
            InputField field = Focused();
            if (field != null && still >= 0.5f) return field;
            Host.Step(Frame);
        }
        // The timeout message shows the last five lines and any errors.
        throw new TimeoutException("The game did not ask for input. Last lines: " + string.Join(" | ", Lines().Skip(Math.Max(0, Lines().Count - 5))) + " Errors: " + string.Join(" | ", Host.Errors));
    }

    // Types a line into the focused input field a character a frame and presses Return, as a keyboard would.
    public static void Answer(string line)
    {
        WaitForInput();
        foreach (char c in line)
        {
            Host.Type(c.ToString());
            Host.Step(Frame);
        }
        Host.Press(KeyCode.Return);
        Host.Step(Frame);
        Host.Release(KeyCode.Return);
        Host.Step(Frame);
    }

    public static Transform Output { get { return GameObject.Find("Canvas/ScrollRectFixed/Viewport/Content/Output").transform; } }

    // The terminal's lines as the screen shows them, input lines included.
    public static List<string> Lines()
    {
        var lines = new List<string>();
        foreach (Transform line in Output)
        {
            InputField field = line.GetComponent<InputField>();
            // Input lines are read from the field's text, other lines from their Text.
            lines.Add(field != null ? field.text : line.GetComponent<Text>().text);
        }
        return lines;
    }

    public static bool Shows(string text) { return Lines().Any(l => l.Contains(text)); }

    public static void AssertShows(string text) { Assert.Contains(text, string.Join("\n", Lines())); }
}
