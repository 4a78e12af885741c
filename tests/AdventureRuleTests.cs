/*
 * Checks the adventure's parsing and state rules one at a time. These are the verb and subject
 * split, resuming each saved checkpoint, the house text colour, the hand, the keypad, the locks,
 * the 2D inventory handed over at checkpoint 635, and leaving the tunnel and the pond. Each test
 * resumes from a save through AdventureScene and types with Say. It then asserts on printed lines,
 * ZPlayerPrefs keys, TextAdventure.currentLine or scene components.
 */
using System.Linq;
using Kino;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdventureRuleTests
{
    /// <summary>
    /// The word after the verb, with its trailing space, is the subject, and punctuation is
    /// stripped. "Go, pond!" becomes "go pond", while "examine the shed" and "Walk to the...
    /// POND!?" take 'the ' as the subject. A verb with no word after it asks what to act on.
    /// </summary>
    [Theory]
    [InlineData("please look at", "You don't know what to look at.")]
    [InlineData("examine the shed", "There is no 'the ' to look at.")]
    [InlineData("check shed", "Drab and tiny, the shed looks like it’s been here much longer than the house.")]
    [InlineData("Walk to the... POND!?", "There is no 'the ' to go to.")]
    [InlineData("Go, pond!", "Planks creak as you step onto the dock.")]
    [InlineData("take", "You don't know what to grab.")]
    public void AVerbTakesTheNextWordAsItsSubjectAndPunctuationIsDropped(string line, string reply)
    {
        AdventureScene.Resume(70);
        AdventureScene.Say(line);
        Game.AssertShows(reply);
    }

    [Theory]
    [InlineData(6, "You’re walking along a road. It’s dark, trees almost entirely blocking out the stars.")]
    [InlineData(12, "Pondering deeply on your choice, you start down the left road.")]
    [InlineData(17, "Moving onward, you eventually come to a wall. There are two tunnels cut into it, one LEFT and one RIGHT.")]
    [InlineData(43, "After going through the right tunnel, you emerge onto the front lawn of a HOUSE.")]
    [InlineData(45, "You can see a SHED, a PLAYGROUND, and a POND in the forest surrounding it.")]
    [InlineData(46, "You collect yourself and start down the right path.")]
    [InlineData(54, "You trudge your way farther down the road and are stopped by a large wall.")]
    [InlineData(68, "After going through the door, you emerge onto the front lawn of a HOUSE.")]
    [InlineData(72, "Stepping onto the porch, you feel a comforting calm wash over you.")]
    [InlineData(77, "Planks creak as you step onto the dock.")]
    [InlineData(81, "Approaching the SHED, you see that the DOOR is slightly open already.")]
    [InlineData(97, "Woodchips crunch under your feet as you step onto the playground.")]
    public void EachSavedCheckpointResumesWhereItWasSaved(int checkpoint, string line)
    {
        AdventureScene.Resume(checkpoint);
        // Every checkpoint prints the same resume line before its own location text.
        Game.AssertShows("Ok, so here's where we left off...");
        Game.AssertShows(line);
    }

    [Fact]
    public void TheHouseIsOverlaidInThePlayersColour()
    {
        // Checkpoint 43 is also the lawn. The saved colour "blue" must tint the house text.
        AdventureScene.Resume(43, null, () => ZPlayerPrefs.SetString("Player_Color", "blue"));
        AdventureScene.Say("look at house");
        // Only printers flagged as house text count, and both the upper- and lower-case 'house'
        // must be among them.
        var overlays = Game.Output.GetComponentsInChildren<TextPrinter>().Where(p => p.isHouseText).Select(p => p.GetComponent<Text>()).ToList();
        Assert.Contains("HOUSE", overlays.Select(t => t.text.Trim()));
        Assert.Contains("house", overlays.Select(t => t.text.Trim()));
        // Each overlay uses the colour given for blue, (0.2, 0.5, 1).
        Assert.All(overlays, t => Assert.Equal(new Color(0.2f, 0.5f, 1f), t.color));
    }

    [Fact]
    public void AHandThatWillNotLetGoCannotBeUsed()
    {
        // With handTurns at 0 the hand cannot be used and stays in the inventory.
        AdventureScene.Resume(70, "hand", () => ZPlayerPrefs.SetInt("handTurns", 0));
        AdventureScene.Say("use hand", "look at hand");
        Game.AssertShows("It won't let go of you.");
        Game.AssertShows("It calmly holds onto you.");
        Assert.Equal("hand", ZPlayerPrefs.GetString("Inventory"));
    }

    [Fact]
    public void AWrongCodeKeepsTheKeypadAndLeavingGoesBackWhereTheHiddenPlaceWasEntered()
    {
        // A preset lookedAtMap lets the hidden place be reached from the pond, and a preset
        // keyCode of 123 makes 999 a wrong code.
        AdventureScene.Resume(77, null, () => { ZPlayerPrefs.SetInt("lookedAtMap", 1); ZPlayerPrefs.SetString("keyCode", "123"); });
        AdventureScene.Say("look at water", "go hidden", "use keypad", "999");
        Game.AssertShows("You are still using the KEYPAD.");
        Assert.False(ZPlayerPrefs.HasKey("hiddenBoxUnlocked"));
        AdventureScene.Say("leave", "leave");
        Game.AssertShows("You are no longer using the KEYPAD.");
        Game.AssertShows("You float upwards and emerge back into the pond.");
        Assert.Equal(80, TextAdventure.currentLine);
    }

    [Fact]
    public void TheLocksOpenInOrderEachTakingAKey()
    {
        // lock1 is already open and only one key is held.
        AdventureScene.Resume(72, "key", () => ZPlayerPrefs.SetInt("lock1", 1));
        // 'go inside' fails while locks remain. The one key opens lock2, and the second 'use key'
        // finds no key.
        AdventureScene.Say("go inside", "use key", "use key");
        Game.AssertShows("The handle shimmies but doesn’t open. You have to find a way inside.");
        Game.AssertShows("Whoops! haha! You didn’t see the chain that wraps around the door, which has a lock too.");
        Game.AssertShows("You don't have a 'key ' to use.");
        Assert.Equal(1, ZPlayerPrefs.GetInt("lock2"));
        Assert.False(ZPlayerPrefs.HasKey("lock3"));
    }

    [Fact]
    public void ResumingIntoTheHouseHandsOnTheItemsWhoseIdMatchesInAnyCase()
    {
        // Run is used directly so the checkpoint and a mixed-case inventory can be written. Names
        // match in any case: "LANTERN" and "Fishing Pole" carry over and the doll does not.
        AdventureScene.Run(() => { ZPlayerPrefs.SetInt("Adventure_Checkpoint", 635); ZPlayerPrefs.SetString("Inventory", "LANTERN,Fishing Pole,doll"); });
        AdventureScene.WaitFor("Ok, so here's where we left off...");
        Game.Run(2f);
        Assert.Equal(new[] { "fishing pole", "lantern" }, Player2DInventory.Inventory.inventoryItems.Select(i => i.GetComponent<Player2DInventoryItem>().itemName));
        Game.Run(6f);
        Assert.True(Player2D.player.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("go back")]
    [InlineData("leave")]
    [InlineData("yes")]
    public void LeavingTheTunnelEarlyLeavesItsGlitchAndSoundBehind(string line)
    {
        // Checkpoint 17 is the wall with the two tunnels, and the lantern allows entering the left
        // one.
        AdventureScene.Resume(17, "lantern");
        AdventureScene.Say("go left", line);
        Game.AssertShows("You leave the left tunnel and feel relieved.");
        Assert.Equal(0f, Camera.main.GetComponent<AnalogGlitch>().scanLineJitter);
        Assert.False(GameObject.Find("TunnelSound").GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void LookingAtTheHouseFromThePondComesBackToThePond()
    {
        AdventureScene.Resume(77);
        AdventureScene.Say("look at house");
        Game.AssertShows("You swear for a second there was something in the window, looking back at you.");
        Assert.Equal(80, TextAdventure.currentLine);
        // The welcome-back line appears only once, so coming back to the pond does not replay the
        // resume greeting.
        Assert.Single(Game.Lines().Where(l => l == "Welcome back, Ann!"));
    }
}
