/*
 * Boots with the save the first chapter leaves, runs the adventure from the terminal, takes the
 * lantern on the left road, and checks that it is saved as the inventory.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class AdventureTests
{
    // The save as the buddy's chapter leaves it: the adventure's ROM is installed.
    static void BootAfterChapterOne()
    {
        // These are the same keys AdventureScene.Run writes. Here the test types the terminal
        // command itself.
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetInt("GameSection", 1);
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Season", "summer");
        });
    }

    [Fact]
    public void TheAdventureRunsFromTheTerminalAndKeepsWhatIsTaken()
    {
        BootAfterChapterOne();
        Game.Answer("run the adventure of ann");
        Game.WaitForInput();
        Game.AssertShows("It’s dry. The only water you’ve seen has been your own sweat.");
        Game.AssertShows("Will you GO LEFT or GO RIGHT?");

        Game.Answer("go left");
        Game.WaitForInput();
        Game.AssertShows("As you get closer you realize it’s a LANTERN, hung on a tree.");
        Game.Answer("take lantern");
        Game.WaitForInput();
        Assert.Contains("(LANTERN added to inventory)", Game.Lines());
        // A single item is saved as a bare name with no comma.
        Assert.Equal("lantern", ZPlayerPrefs.GetString("Inventory"));
    }
}
