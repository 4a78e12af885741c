// Scene helpers for the text adventure's tests: the boot scene with a save as the adventure finds it, run from the terminal.
using System;
using UnityEngine;
using UnityEngine.StandIn;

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
        Game.WaitForInput();
    }
}
