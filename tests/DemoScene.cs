// Scene helpers for the demo bedroom's tests: the boot scene with the bedroom shown as the adventure shows it, keys, and the
// lines the message box typed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public static class DemoScene
{
    // Each line the message box typed, as it showed it in full (wrapped), in order.
    public static readonly List<string> Said = new List<string>();

    // Boots with a save (Sam, greeted with "hey") and shows the bedroom as the adventure does at its end (TextAdventure.Spawn2D).
    public static void Show(Action save = null)
    {
        Said.Clear();
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetString("Player_Name", "Sam");
            ZPlayerPrefs.SetString("Player_Greet", "hey");
            save?.Invoke();
        });
        Game.Run(1f);
        // Spawn2D is private, so it is called by reflection on the Terminal's TextAdventure.
        typeof(TextAdventure).GetMethod("Spawn2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameObject.Find("Terminal").GetComponent<TextAdventure>(), null);
    }

    // Shows the bedroom and reads the buddy's greeting to its end.
    public static void Greeted(Action save = null)
    {
        Show(save);
        // The greeting starts two seconds in; the extra tenth lets the first line appear.
        Run(2.1f);
        Page();
    }

    public static Transform Box { get { return Camera.main.transform.Find("MessageBox"); } }
    public static bool Showing { get { return Box != null && Box.GetChild(0).gameObject.activeSelf; } }
    public static Vector3 Player { get { return Player2D.player.transform.position; } }
    public static string Plain(string line) { return line.Replace("\n", "").Trim(); }
    public static List<string> PlainSaid { get { return Said.Select(Plain).ToList(); } }

    // Steps a frame, noting the box's line: a text that doesn't go on from the last one is a new line.
    public static void Step()
    {
        Host.Step(Game.Frame);
        // With no box under the camera, or its container hidden, the frame counts as showing
        // nothing.
        string text = Box != null && Showing ? Box.GetComponentInChildren<TextMesh>().text : "";
        if (text.Length == 0) return;
        // A text that starts with the whole last entry is that line still typing, and it replaces
        // the entry; a new line that happens to begin with the previous full text is merged the
        // same way.
        if (Said.Count > 0 && text.StartsWith(Said[Said.Count - 1])) Said[Said.Count - 1] = text;
        else Said.Add(text);
    }

    public static void Run(float seconds)
    {
        // Steps in whole frames, rounding up: for example, 0.5 seconds is as many frames as it
        // takes to reach or pass 0.5.
        for (float t = 0; t < seconds; t += Game.Frame) Step();
    }

    // Holds a key for a while (a frame: a tap), then lets it go.
    public static void Hold(KeyCode key, float seconds = Game.Frame)
    {
        Host.Press(key);
        Run(seconds);
        Host.Release(key);
        // One more step, so the release is seen before the next key.
        Step();
    }

    // Presses Space until the box closes: each press completes the line being typed or reads the next.
    public static void Page()
    {
        while (Showing) Hold(KeyCode.Space);
    }

    // Turns to what is in the way with a tap of the key, examines it and pages its lines.
    public static void Examine(KeyCode face)
    {
        Hold(face);
        Hold(KeyCode.Space);
        Page();
    }

    // From the greeting's end, examines the furniture along the bottom wall one after another (the row's order from the right).
    public static void ExploreFurniture(int count)
    {
        Hold(KeyCode.S, 0.5f);
        Examine(KeyCode.S);
        // The i-th piece is reached with moves[i - 1], so count runs from 1 to 4.
        var moves = new[] { (KeyCode.D, 0.5f), (KeyCode.A, 1.5f), (KeyCode.A, 1f) };
        for (int i = 1; i < count; i++)
        {
            Hold(moves[i - 1].Item1, moves[i - 1].Item2);
            Examine(KeyCode.S);
        }
    }

    // Once the bedroom's glitch has ended the game: the terminal asks the player back, saves the next section and quits.
    public static void AssertBackToTheTerminal(string name)
    {
        // Waits up to 20 seconds for the farewell, then 5 more for the save and the quit.
        AdventureScene.WaitFor("Please come back " + name + ".", 20f);
        Game.Run(5f);
        Assert.Equal(2, ZPlayerPrefs.GetInt("GameSection"));
        Assert.True(Host.HasQuit);
        Assert.Empty(Host.Errors);
    }
}
