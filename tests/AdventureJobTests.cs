/*
 * Plays the text adventure's main puzzle chains from start to finish. Each test boots or resumes
 * the adventure through AdventureScene and types commands with Say. It then checks the printed
 * lines through Game, the keys written to ZPlayerPrefs, and the camera, audio or scene objects a
 * command changes. Resume takes a saved checkpoint, a comma-separated inventory and an optional
 * action that writes extra save keys before boot, so each test starts from a save instead of
 * replaying the route. The class keeps no state between tests: each test rebuilds its save through
 * the boot callback.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class AdventureJobTests
{
    [Fact]
    public void ANewAdventureMakesItsCodeAndTellsTheSeasonsRoad()
    {
        // Run is given no save callback, so keyCode and handTurns start unset and the values
        // checked below are ones the game writes for a new adventure.
        AdventureScene.Run();
        AdventureScene.WaitFor("THE ADVENTURE OF ANN");
        Game.WaitForInput();
        // The generated code must be exactly three characters, each from 1 to 8: "387" matches,
        // while "390" fails because of the 9 and the 0.
        Assert.Matches(new Regex("^[1-8]{3}$"), ZPlayerPrefs.GetString("keyCode"));
        Assert.Equal(6, ZPlayerPrefs.GetInt("handTurns"));
        // The 2D camera follow stays off during the text part; the house test later expects it
        // enabled in the 2D bedroom.
        Assert.False(Camera.main.GetComponent<Camera2D>().enabled);
        Game.AssertShows("Bugs sing for each other, but not for you.");
        Game.AssertShows("After walking for a long time, the road splits into two. Will you GO LEFT or GO RIGHT?");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ASavedAdventureReloadsTheInventoryAndGoesBackToItsCheckpoint()
    {
        // Checkpoint 70 is the front lawn; the door test below shows the game saving 70 on
        // reaching it.
        AdventureScene.Resume(70, "lantern,shovel");
        Game.AssertShows("Welcome back, Ann!");
        Game.AssertShows("You can see a SHED, a PLAYGROUND, and a POND in the forest surrounding it.");
        AdventureScene.Say("inventory");
        // The inventory reply is a header plus one line per item. With two items these are the
        // three lines before the final printed line, so Skip(Count - 4).Take(3) selects exactly
        // them.
        Assert.Equal(new[] { "In your inventory you have...", "lantern", "shovel" }, Game.Lines().Skip(Game.Lines().Count - 4).Take(3));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CommandsThatWorkAnywhere()
    {
        // A preset keyCode and wasCarved make 'look at arm' print a known number, here 387.
        AdventureScene.Run(() => { ZPlayerPrefs.SetString("keyCode", "387"); ZPlayerPrefs.SetInt("wasCarved", 1); });
        Game.WaitForInput();
        AdventureScene.Say("help", "inventory", "locations", "where am i", "look at arm", "dance");
        Game.AssertShows("BASIC COMMANDS");
        Game.AssertShows("You have nothing in your inventory.");
        Assert.Contains("Right", Game.Lines());
        Game.AssertShows("You don't know where you are.");
        Game.AssertShows("You can still make out the numbers 387 etched into your skin.");
        // The expected reply quotes the parsed action with a trailing space, 'dance ', and the
        // match must be exact.
        Game.AssertShows("I don't know the action 'dance '.");

        AdventureScene.Say("look at well");
        Game.AssertShows("WAIT. How did you?");
        Game.AssertShows("Just pretend I didn't say anything.");
        Assert.Equal(11, TextAdventure.currentLine);
        AdventureScene.Say("look at well");
        // The whole output holds the line only once, so a second look at the well does not repeat
        // the surprised reply.
        Assert.Single(Game.Lines().Where(l => l == "WAIT. How did you?"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Both properties look up their component on every read, so each assertion sees the current
    /// jitter and sound state.
    /// </summary>
    static float Jitter { get { return Camera.main.GetComponent<AnalogGlitch>().scanLineJitter; } }
    static AudioSource Tunnel { get { return GameObject.Find("TunnelSound").GetComponent<AudioSource>(); } }

    [Fact]
    public void TheLeftRoadsTunnelNeedsTheLanternAndPutsItOut()
    {
        // Checkpoint 12 resumes at the start of the left road.
        AdventureScene.Resume(12);
        AdventureScene.Say("take lantern", "go left");
        // The jitter rises with each step into the tunnel: 0.01 on entering, 0.02 after the first
        // lit step, 0.05 after the second, then back to 0 when the lantern goes out.
        Assert.Equal(0.01f, Jitter);
        Assert.True(Tunnel.enabled);
        AdventureScene.Say("go forward");
        // Without the lantern in use, going forward is refused and the jitter stays put.
        Game.AssertShows("You would continue, but it’s too dark and cold.");
        AdventureScene.Say("use lantern", "go forward");
        Assert.Equal(0.02f, Jitter);
        AdventureScene.Say("go forward");
        Assert.Equal(0.05f, Jitter);
        Assert.Equal(0.03f, Tunnel.volume);
        AdventureScene.Say("go forward");
        // The third forward step after lighting puts the lantern out, drops the player at the
        // tunnel entrances and clears the glitch and the tunnel sound.
        Game.AssertShows("Your LANTERN goes out.");
        Game.AssertShows("You are now at the tunnel entrances.");
        Assert.Equal(1, ZPlayerPrefs.GetInt("hasEnteredTunnel"));
        Assert.Equal(0f, Jitter);
        Assert.False(Tunnel.enabled);
        AdventureScene.Say("go left");
        // The hasEnteredTunnel flag set above blocks going back into the left tunnel.
        Game.AssertShows("You don't want to go back down that tunnel.");
    }

    /// <summary>
    /// Runs once per gift: either the teeth or the eyes open the skull door, and each sets its own
    /// save key.
    /// </summary>
    [Theory]
    [InlineData("teeth", "usedTeeth", "One by one, you pull out your teeth and put them in the skulls mouth.")]
    [InlineData("eyes", "usedEyes", "You pull out your eyes and give them to the skull.")]
    public void TheRightRoadsShovelAndTheSkullDoorLeadToTheLawn(string gift, string key, string line)
    {
        AdventureScene.Resume(46);
        // From checkpoint 46, the second step forward reaches the shovel and the next two reach
        // the locked door.
        AdventureScene.Say("go forward", "take shovel", "go forward", "go forward");
        Game.AssertShows("You can't. The door is locked.");
        AdventureScene.Say("use " + gift);
        Game.AssertShows(line);
        Assert.Equal(1, ZPlayerPrefs.GetInt(key));
        AdventureScene.Say("go forward");
        Game.AssertShows("After going through the door, you emerge onto the front lawn of a HOUSE.");
        // The gift is not an inventory item, so only the shovel is left in the saved inventory.
        Assert.Equal("shovel", ZPlayerPrefs.GetString("Inventory"));
        // Reaching the lawn saves checkpoint 70, the value other tests resume from.
        Assert.Equal(70, ZPlayerPrefs.GetInt("Adventure_Checkpoint"));
    }

    [Fact]
    public void TheLawnLeadsToEachPlaceAndBack()
    {
        AdventureScene.Resume(70);
        // Looking at the playground from the lawn only describes it, while 'go pond' moves to the
        // dock.
        AdventureScene.Say("look at playground", "go pond");
        Game.AssertShows("A pair of swings sway gently next to an old seesaw. That’s all you make out from here.");
        Game.AssertShows("Planks creak as you step onto the dock.");
        AdventureScene.Say("leave");
        Game.AssertShows("You take another look at the murky water then head to the front lawn.");
        AdventureScene.Say("go shed", "go back");
        Game.AssertShows("You make note of the shed and head over to the front lawn.");
        AdventureScene.Say("go playground", "go house");
        Game.AssertShows("After stepping on a few more woodchips, you head over to the house.");
        Game.AssertShows("Stepping onto the porch, you feel a comforting calm wash over you.");
        AdventureScene.Say("leave");
        Game.AssertShows("You step off the porch, make note, then head to the front lawn.");
        Assert.Equal(71, TextAdventure.currentLine);
    }

    [Fact]
    public void ThePondsWaterTastesOfMudAndThePoleFishesAKeyThenAHand()
    {
        // Checkpoint 77 is the dock. The fishing pole is needed for the casts below.
        AdventureScene.Resume(77, "fishing pole");
        AdventureScene.Say("drink water");
        Game.AssertShows("It tastes like mud.");
        // Drinking the water unlocks an achievement as well as printing the reply.
        Assert.Contains(SteamAchievementUnlock.Achievement.HOW_DOES_IT_TASTE, SteamAchievementUnlock.unlocked);
        AdventureScene.Say("use pole");
        Game.AssertShows("(KEY added to your inventory)");
        // The first cast appends the key after the pole.
        Assert.Equal("fishing pole,key", ZPlayerPrefs.GetString("Inventory"));
        AdventureScene.Say("use pole");
        Game.AssertShows("It’s a severed hand. One of the fingers twitches.");
        // The second cast removes the pole and appends the hand, so "fishing pole,key" becomes
        // "key,hand".
        Assert.Equal("key,hand", ZPlayerPrefs.GetString("Inventory"));
        Assert.Contains(SteamAchievementUnlock.Achievement.NEED_A_HAND, SteamAchievementUnlock.unlocked);
    }

    [Fact]
    public void TheDarkShedGivesThePoleAndTheCodeThenLitTheDollAndTheTrapdoor()
    {
        // Checkpoint 81 is the shed. Presetting keyCode to 254 makes the carved number in the
        // reply predictable.
        AdventureScene.Resume(81, "lantern", () => ZPlayerPrefs.SetString("keyCode", "254"));
        AdventureScene.Say("go inside");
        Game.AssertShows("a SURPRISE.");
        // In the dark the pole and the code are found by taking 'thing' and 'surprise'. The doll
        // and the trapdoor wait until the lantern lights the room.
        AdventureScene.Say("take thing", "take surprise");
        Game.AssertShows("(FISHING POLE added to your inventory)");
        Game.AssertShows("It looks like the numbers 254 were carved into your ARM.");
        AdventureScene.Say("use lantern");
        Game.AssertShows("Light fills the tiny room.");
        AdventureScene.Say("take chest", "open chest");
        Game.AssertShows("(DOLL added to your inventory)");
        // Items are saved in the order they were gained.
        Assert.Equal("lantern,fishing pole,doll", ZPlayerPrefs.GetString("Inventory"));
        AdventureScene.Say("use trapdoor");
        Game.AssertShows("It swings open noisily, and the LADDER creaks as you descend.");
        Game.AssertShows("A pull CHAIN in the center of the room leads to an empty light socket.");
    }

    [Fact]
    public void ThePlaygroundLightsTheShedGivesTheBulbAndTakesTheDollForAKey()
    {
        // Checkpoint 97 is the playground, entered with the doll.
        AdventureScene.Resume(97, "doll");
        AdventureScene.Say("use seesaw", "use sandbox", "use doll", "leave");
        Game.AssertShows("A light illuminates from the shed.");
        Assert.Equal(1, ZPlayerPrefs.GetInt("shedLightOn"));
        Game.AssertShows("(BULB added to your inventory)");
        Game.AssertShows("You place your doll on the swing next to the other.");
        Game.AssertShows("On the ground behind you is a key.");
        // The doll is given away, leaving the bulb and then the key in the order they were found.
        Assert.Equal("bulb,key", ZPlayerPrefs.GetString("Inventory"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("hasPlaygroundKey"));
    }

    // The shed as the playground's seesaw left it lit, the pole and the chest already taken.
    static void EnterTheCellar(string inventory, System.Action save = null)
    {
        AdventureScene.Resume(81, inventory, () =>
        {
            // The saved colour and animal set the cellar's text: the owl picture and the red
            // liquid checked below.
            ZPlayerPrefs.SetString("Player_Color", "red");
            ZPlayerPrefs.SetString("Player_Animal", "owl");
            // These flags mark the shed as already lit and already searched, so the trapdoor is
            // usable at once.
            foreach (string key in new[] { "shedLightOn", "grabbedPole", "tookChest" }) ZPlayerPrefs.SetInt(key, 1);
            // The caller's extra keys are written last, so they can add to or overwrite the shed
            // state above.
            save?.Invoke();
        });
        AdventureScene.Say("go inside", "use trapdoor");
    }

    [Fact]
    public void TheCellarsChainGivesAPictureThenWithTheBulbOpensTheWall()
    {
        // The first chain pull without the bulb gives the picture. The bulb is then used up, so
        // the final inventory holds only the picture.
        EnterTheCellar("bulb");
        AdventureScene.Say("pull chain");
        Game.AssertShows("You discover a hand drawn picture of an owl.");
        AdventureScene.Say("use bulb", "pull chain");
        Game.AssertShows("A wall covered in a red liquid suddenly begins to slide open.");
        Game.AssertShows("You can clearly make out an old CABINET and a large pile of BONES.");
        Assert.Equal("picture", ZPlayerPrefs.GetString("Inventory"));
    }

    [Fact]
    public void TheBonesAndTheRiddlesCabinetGiveTheRingsThatOpenTheKeysCase()
    {
        // With a null inventory no Inventory key is written. The two flags start the cellar with
        // the bulb used and the hidden room open.
        EnterTheCellar(null, () => { ZPlayerPrefs.SetInt("usedBulb", 1); ZPlayerPrefs.SetInt("trapRoomOpen", 1); });
        AdventureScene.Say("take bones", "look at drawing");
        Game.AssertShows("(RING added to inventory)");
        // The bass loop plays while the riddle is being asked.
        Assert.True(GameObject.Find("BassLoop").GetComponent<AudioSource>().isPlaying);
        AdventureScene.Say("love");
        // A single wrong answer gives no hint yet.
        Assert.DoesNotContain("I'll give you a hint!", Game.Lines());
        // After four wrong answers in all, the three hint lines appear.
        AdventureScene.Say("love", "love", "love");
        Game.AssertShows("It's something I hope we can always have during our friendship!");
        Game.AssertShows("It starts with a 't' and has 'us' in it!");
        Game.AssertShows("All you have to do is TRUST me haha!");
        AdventureScene.Say("trust", "open cabinet");
        // The right answer, 'trust', stops the bass loop and unlocks the cabinet.
        Assert.False(GameObject.Find("BassLoop").GetComponent<AudioSource>().isPlaying);
        Game.AssertShows("An audible click is heard on the old CABINET.");
        Game.AssertShows("You open the last functional drawer only to find a singular RING.");
        // One ring comes from the bones and one from the cabinet.
        Assert.Equal("ring,ring", ZPlayerPrefs.GetString("Inventory"));
        // Each 'use ring' spends one ring on the case, and both are needed before the key can be
        // taken.
        AdventureScene.Say("use ring", "use ring", "take key");
        Game.AssertShows("The ceiling of the glass CASE pops open, revealing the KEY inside.");
        Assert.Equal("key", ZPlayerPrefs.GetString("Inventory"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("hasShedKey"));
    }

    [Fact]
    public void TheHousesThreeLocksOpenIntoThe2DBedroomAndTheGlitchEndsTheGame()
    {
        // Checkpoint 72 is the porch. The three keys match the house's three locks, and the
        // lantern and picture are carried into the 2D part.
        AdventureScene.Resume(72, "key,lantern,key,picture,key");
        AdventureScene.Say("use key");
        // The first key only reveals the second lock.
        Assert.Contains("Feeling so silly you didn’t see it before, you notice there’s a second lock!", Game.Lines());
        Game.AssertShows("Guess it’ll take just a little longer to get inside.");
        AdventureScene.Say("use key", "use key");
        // Answer does not wait for input afterwards, so the fade into the dark 2D scene can run.
        Game.Answer("go inside");
        Game.AssertShows("Whoops! haha! You didn’t see the chain that wraps around the door, which has a lock too.");
        Game.AssertShows("It's unlocked.");
        AdventureScene.WaitFor("Everything is dark...");
        Game.Run(4f);
        // Entering the house saves checkpoint 635.
        Assert.Equal(635, ZPlayerPrefs.GetInt("Adventure_Checkpoint"));
        // Only the picture and the lantern reach the 2D inventory, listed in this order rather
        // than the saved order.
        Assert.Equal(new[] { "picture", "lantern" }, Player2DInventory.Inventory.inventoryItems.Select(i => i.GetComponent<Player2DInventoryItem>().itemName));
        Assert.True(Player2DInventory.Inventory.locked);

        GameObject player = Player2D.player.gameObject;
        // The player stays inactive until the 2D scene's intro has run for about six more seconds.
        Assert.False(player.activeSelf);
        Game.Run(6f);
        Assert.True(GameObject.Find("TheVoid").activeSelf);
        Assert.True(player.activeSelf);
        // The player appears at a fixed spawn point, and the camera centres on it with x locked
        // and no follow.
        Assert.Equal(new Vector3(2.39f, -11.7f, 15f), player.transform.localPosition);
        Camera2D follow = Camera.main.GetComponent<Camera2D>();
        Assert.True(follow.enabled && follow.xLocked && !follow.activateFollow);
        Assert.Equal(new Vector2(2.39f, -11.7f), (Vector2)Camera.main.transform.position);

        // Calling EndGame directly stands for reaching the glitch, and it must return to the
        // terminal with the saved name.
        GameObject.Find("GlitchEffect").GetComponent<GlitchEffect>().EndGame();
        DemoScene.AssertBackToTheTerminal("Ann");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void QuittingOrClosingTheWindowSaysByeSavesTheInventoryAndEnds(bool closeWindow)
    {
        AdventureScene.Resume(70, "lantern,shovel");
        // Closing the window and typing 'quit' must end the same way.
        if (closeWindow) Application.Quit(); else Game.Answer("quit");
        Game.Run(1f);
        // The farewell takes time: the host has not quit after one second but has after three.
        Assert.False(Host.HasQuit);
        Game.Run(2f);
        // Either farewell line is accepted.
        Assert.True(Game.Shows("Ok bye Ann!") || Game.Shows("Come back soon! :)"));
        Assert.Equal("lantern,shovel", ZPlayerPrefs.GetString("Inventory"));
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void TheHandsMapLeadsToTheHiddenBoxWhoseCodeUnlocksACollectable()
    {
        // The output folder in the user's Documents is deleted first, so the File.Exists check
        // below shows the file was written by this run.
        string found = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Buddy Simulator 1984", "[R] DATA FOUND");
        if (System.IO.Directory.Exists(found)) System.IO.Directory.Delete(found, true);
        AdventureScene.Resume(70, "hand", () => ZPlayerPrefs.SetString("keyCode", "123"));
        // From a new adventure's value of 6, using the hand and then five turns leave handTurns at
        // 1 and lookedAtMap unset. The sixth 'where am i' shows the map and sets it to 1.
        AdventureScene.Say("use hand", "where am i", "where am i", "where am i", "where am i", "where am i");
        Game.AssertShows("Dropping it to the ground, the hand scurries away.");
        Assert.Equal(1, ZPlayerPrefs.GetInt("handTurns"));
        Assert.False(ZPlayerPrefs.HasKey("lookedAtMap"));
        AdventureScene.Say("where am i");
        Game.AssertShows("It shows you how to get to a HIDDEN PLACE.");
        Assert.Equal(1, ZPlayerPrefs.GetInt("lookedAtMap"));
        // The hand is dropped in the story but stays in the saved inventory.
        Assert.Equal("hand", ZPlayerPrefs.GetString("Inventory"));

        // "123" matches the preset keyCode, so the keypad accepts it and the box can be used.
        AdventureScene.Say("go hidden", "use keypad", "123", "use box");
        Assert.Equal(1, ZPlayerPrefs.GetInt("hiddenBoxUnlocked"));
        Game.AssertShows("You wake up back in the front lawn with no memory of what happened.");
        Assert.Equal(2, ZPlayerPrefs.GetInt("lookedAtMap"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("Unlocked_17"));
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(found, "R.bat")));
        Assert.Contains(SteamAchievementUnlock.Achievement.COLLECTABLE, SteamAchievementUnlock.unlocked);
        Assert.Equal(71, TextAdventure.currentLine);
        Assert.Empty(Host.Errors);
    }
}
