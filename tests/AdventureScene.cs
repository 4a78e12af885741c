// Scene helpers for the text adventure's tests: the boot scene with a save as the adventure finds it, run from the terminal.
using System;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Shared setup for the adventure tests: a save after the buddy's chapter, then the adventure run
/// from the terminal.
/// </summary>
public static class AdventureScene
{
    // Boots with the buddy's chapter done (the adventure's ROM installed), plus what a save holds, and runs the adventure.
    public static void Run(Action save = null)
    {
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetInt("GameSection", 1);
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Season", "summer");
            save?.Invoke();
        });
        Game.Answer("run the adventure of ann");
    }

    // Steps until the screen shows the text.
    public static void WaitFor(string text, float seconds = 60f)
    {
        // Stops early once the text shows. If time runs out first, AssertShows fails.
        for (float t = 0; t < seconds && !Game.Shows(text); t += Game.Frame) Host.Step(Game.Frame);
        Game.AssertShows(text);
    }

    // Runs the adventure from a checkpoint the game saved, with the inventory and keys saved along with it.
    public static void Resume(int checkpoint, string inventory = null, Action save = null)
    {
        Run(() =>
        {
            ZPlayerPrefs.SetInt("Adventure_Checkpoint", checkpoint);
            // A null inventory leaves the Inventory key unset.
            if (inventory != null) ZPlayerPrefs.SetString("Inventory", inventory);
            // The test's save runs last, so it can overwrite the checkpoint or the inventory.
            save?.Invoke();
        });
        Game.WaitForInput();
    }

    // Types each line as the player does, each once the game asks, holding Space to read faster until the game asks again.
    public static void Say(params string[] lines)
    {
        foreach (string line in lines)
        {
            Game.Answer(line);
            Host.Press(KeyCode.Space);
            // Waits up to 120 seconds for an input to take focus again. Space is released
            // afterwards so the next line starts unpressed.
            for (float t = 0; t < 120f && Game.Focused() == null; t += Game.Frame) Host.Step(Game.Frame);
            Host.Release(KeyCode.Space);
        }
        Game.WaitForInput();
    }
}
