/*
 * Plays out the dog-stabbing ending scene frame by frame. Build wires a dog with a
 * CompanionStabController, the puddle it spills into, a crowd, Tortley and two slashers. The tests
 * drive the scene with Left Shift stabs or by waiting. Step is the clock every test uses: it
 * advances one frame and acts out a slasher's swing by showing its hitbox for a frame whenever
 * slash_down was triggered, counting each swing in Stage.swings. Checks read private fields such
 * as stabCount and totalTime, the first current line of the dog and the crowd, and the StabbedDog
 * and Buddy_Points prefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DogStabTests
{
    /// <summary>
    /// Holds the references the tests need after Build returns. swings counts the swings Step has
    /// finished.
    /// </summary>
    class Stage
    {
        public CompanionStabController dog;
        public NPC dogNpc, tortley, crowd;
        public SlashController playerSlasher, tortleySlasher;
        public SpriteRenderer puddle;
        public AudioSource music;
        public int swings;
    }

    // A slasher whose swing animation shows its hitbox over the dog for a frame, then ends the swing.
    static SlashController Slasher(string name, bool isMain)
    {
        // Components are added and private fields set before the final SetActive(true), so the
        // slasher wakes with isMain and slashSound already in place.
        GameObject g = EndingScene.Sleeping(name);
        g.AddComponent<Animator>();
        g.AddComponent<AudioSource>();
        g.AddComponent<Rigidbody>().useGravity = false;
        // A trigger hitbox that starts disabled. Step turns it on for a single frame per swing.
        BoxCollider hitbox = g.AddComponent<BoxCollider>();
        hitbox.isTrigger = true;
        hitbox.enabled = false;
        SlashController slasher = g.AddComponent<SlashController>();
        BootScene.Set(slasher, "isMain", isMain);
        BootScene.Set(slasher, "slashSound", EndingScene.Blank("Slash", 0.1f));
        g.SetActive(true);
        return slasher;
    }

    static List<NpcDialougeChain> Chains(int count, string text, Event_ReviveDog revive)
    {
        // Builds one chain per index, with the text suffixed by that index; Chains(2, "Tortley",
        // null) gives Tortley0 and Tortley1. When a revive event is given, each chain gets a
        // second, empty line carrying that event.
        return Enumerable.Range(0, count).Select(i => new NpcDialougeChain { dialogue = revive == null
            ? new List<NPCMessage> { EndingScene.Line(text + i, null, 0.3f) }
            : new List<NPCMessage> { EndingScene.Line(text + i, null, 0.3f), EndingScene.Line("", revive) } }).ToList();
    }

    /// <summary>
    /// pleas sets how many wait chains (Please0, Please1, ...) the dog gets.
    /// </summary>
    static Stage Build(int pleas = 5)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // Sam and Bob fill [PLAYER] and [BUDDY] in the crowd texts. Buddy_Points starts at 10, so
        // the tests can see it drop to 5 or rise to 15.
        foreach (var p in new[] { ("Player_Name", "Sam"), ("Buddy_Name", "Bob"), ("Player_Animal", "dog") }) ZPlayerPrefs.SetString(p.Item1, p.Item2);
        ZPlayerPrefs.SetInt("Buddy_Points", 10);
        var stage = new Stage();
        EndingScene.MainCamera();
        EndingScene.Party();
        stage.music = EndingScene.Music();

        GameObject puddle = EndingScene.Sleeping("Puddle");
        stage.puddle = puddle.AddComponent<SpriteRenderer>();
        CompanionPuddle spill = puddle.AddComponent<CompanionPuddle>();
        // Sixty blank sprites give the puddle its frames; the tests read currentIndex to see how
        // far it has spilt.
        BootScene.Set(spill, "puddleSprites", Enumerable.Range(0, 60).Select(i => EndingScene.BlankSprite()).ToArray());
        BootScene.Set(spill, "followDog", EndingScene.Child("FollowDog", null));
        puddle.SetActive(true);

        stage.tortley = EndingScene.Npc("Tortley", new List<NPCMessage>());
        NPCDialougeCustomizer customizer = stage.tortley.gameObject.AddComponent<NPCDialougeCustomizer>();
        customizer.dialougeList = Chains(2, "Tortley", null);
        stage.crowd = EndingScene.Npc("Crowd", new List<NPCMessage>());
        stage.playerSlasher = Slasher("PlayerSlash", true);
        stage.tortleySlasher = Slasher("TortleySlash", false);

        stage.dogNpc = EndingScene.Npc("Dog", new List<NPCMessage>(), null, false, false);
        GameObject dog = stage.dogNpc.gameObject;
        // SetSiblingIndex(0) makes DogSprite child 0, which is the child the first test checks is
        // active.
        EndingScene.Child("DogSprite", dog.transform, false).transform.SetSiblingIndex(0);
        dog.AddComponent<SpriteRenderer>();
        dog.AddComponent<Animator>();
        dog.AddComponent<AudioSource>();
        dog.AddComponent<BoxCollider>();
        stage.dog = dog.AddComponent<CompanionStabController>();
        Event_ReviveDog revive = dog.AddComponent<Event_ReviveDog>();
        BootScene.Set(revive, "controller", stage.dog);
        // The dog's starting dialogue ends with an empty line that runs revive, just like each
        // stab chain does.
        BootScene.Set(stage.dogNpc, "npcDialouge", new List<NPCMessage> { EndingScene.Line("Do it."), EndingScene.Line("", revive) });
        GameObject heart = EndingScene.Child("Heart", null);
        heart.AddComponent<Animator>();
        // Sets the controller's private fields by name in one pass. stabSpeakers needs a List of
        // the StabSpeaker type, so that list is made by reflection from the type looked up by name
        // in NPC's assembly.
        foreach (var f in new (string, object)[] { ("puddle", spill), ("glitcher", EndingScene.Child("Glitcher", null).AddComponent<SplitGlitch>()),
            ("dogMat", EndingScene.Material()), ("maxStabs", 30), ("heartSprite", heart.AddComponent<SpriteRenderer>()),
            ("heartSpillSprite", EndingScene.Child("HeartSpill", null).AddComponent<SpriteRenderer>()),
            ("houseSprite", EndingScene.Child("House", null).AddComponent<SpriteRenderer>()), ("houseDoorSprite", EndingScene.Child("Door", null).AddComponent<SpriteRenderer>()),
            ("stabDialouges", Chains(8, "Ow", revive)), ("waitDialouges", Chains(pleas, "Please", null)),
            ("stabSpeakers", System.Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(NPC).Assembly.GetType("StabSpeaker")),
                EndingScene.Entries("StabSpeaker", new object[] { "speaker", stage.crowd, "talkAnimation", "talk", "idleAnimation", "idle" }))),
            ("cheerCrowdTexts", new List<string> { "Go [PLAYER]!", "Again!" }), ("angryCrowdTexts", new List<string> { "Do it for [BUDDY], [PLAYER]!" }),
            ("tortleyNPC", stage.tortley), ("impactSound", EndingScene.Blank("Impact", 0.1f)), ("dogStabSounds", new[] { EndingScene.Blank("Yelp", 0.3f) }),
            ("playerSlasher", stage.playerSlasher), ("tortleySlasher", stage.tortleySlasher) })
            BootScene.Set(stage.dog, f.Item1, f.Item2);
        dog.SetActive(true);
        // One frame is stepped before returning, so the tests' first checks see the scene after
        // it.
        Host.Step(Game.Frame);
        return stage;
    }

    // Steps a frame; a swing the slashers' animators were told to play shows its hitbox over the dog, then ends.
    static void Step(Stage stage)
    {
        Host.Step(Game.Frame);
        foreach (SlashController slasher in new[] { stage.playerSlasher, stage.tortleySlasher })
        {
            Animator animator = slasher.GetComponent<Animator>();
            // Only a slasher whose animator got slash_down swings. Resetting the trigger keeps the
            // same swing from being counted again on the next Step.
            if (!EndingScene.Triggered(animator, "slash_down")) continue;
            animator.ResetTrigger("slash_down");
            slasher.GetComponent<BoxCollider>().enabled = true;
            // The extra frame with the hitbox enabled lets a physics step see it over the dog
            // before it is turned off and the slash hidden.
            Host.Step(Game.Frame);
            slasher.GetComponent<BoxCollider>().enabled = false;
            slasher.HideSlash();
            stage.swings++;
        }
    }

    static void Run(Stage stage, float seconds)
    {
        for (float t = 0; t < seconds; t += Game.Frame) Step(stage);
    }

    static void Until(Stage stage, System.Func<bool> condition, float seconds = 10f)
    {
        // Stops early once the condition holds; the final assert fails the test if the time ran
        // out first.
        for (float t = 0; t < seconds && !condition(); t += Game.Frame) Step(stage);
        Assert.True(condition());
    }

    static int Stabs(Stage stage) { return EndingScene.Get<int>(stage.dog, "stabCount"); }

    // Left Shift: the player's swing, and the stab when it lands.
    static void Stab(Stage stage)
    {
        int before = Stabs(stage);
        Host.Press(KeyCode.LeftShift);
        Step(stage);
        Host.Release(KeyCode.LeftShift);
        // Each stab must land within a single Step: the press frame plus the swing frame that Step
        // adds.
        Assert.Equal(before + 1, Stabs(stage));
    }

    /// <summary>
    /// Returns the NPC's first current line, or an empty string when it has none.
    /// </summary>
    static string Says(NPC npc) { return npc.GetDialogue().Count > 0 ? npc.GetDialogue()[0].text : ""; }

    /// <summary>
    /// The dog counts as ready again once it has stopped talking and overrideSlash is set.
    /// </summary>
    static void Revived(Stage stage) { Until(stage, () => !stage.dogNpc.initiated && SlashController.overrideSlash); }

    [Fact]
    public void StabbingTheDogSpillsItSpeaksOnTheStabsThatCountAndQuickStabsRunOnUntilTortleyTalks()
    {
        Stage stage = Build();
        Assert.Equal(1, ZPlayerPrefs.GetInt("ChapterEndingReady"));
        Assert.True(stage.dog.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(stage.dog.GetComponent<SpriteRenderer>().enabled);
        Assert.False(SlashController.overrideSlash);
        Game.Run(0.3f);
        Assert.False(PartyManager.manager.transform.GetChild(1).gameObject.activeSelf);
        stage.dogNpc.InitiateDialouge();
        Revived(stage);

        Stab(stage);
        Assert.Equal("Ow0", Says(stage.dogNpc));
        Assert.True(stage.dogNpc.initiated);
        Assert.Equal(1, ZPlayerPrefs.GetInt("StabbedDog"));
        Assert.Equal(5, ZPlayerPrefs.GetInt("Buddy_Points"));
        Assert.False(stage.music.isPlaying);
        Game.Run(0.3f);
        Assert.NotNull(stage.puddle.sprite);
        float spilt = EndingScene.Get<float>(stage.puddle.GetComponent<CompanionPuddle>(), "currentIndex");
        Assert.True(spilt > 0);
        Revived(stage);
        for (int stab = 2; stab <= 16; stab++)
        {
            Stab(stage);
            // The speaking stabs, traced. Stabs 1 to 4 speak Ow0 to Ow3; after that only stabs 9,
            // 13 and 16 speak, as Ow4, Ow5 and Ow6. Stab 6 makes the crowd cheer the first cheer
            // text, with [PLAYER] as Sam. Silent stabs get only 0.1 s before the next one, while
            // spoken ones wait for Revived.
            bool speaks = stab <= 4 || stab == 9 || stab == 13 || stab == 16;
            Assert.Equal(speaks, stage.dogNpc.initiated);
            if (speaks) Assert.Equal("Ow" + (stab <= 4 ? stab - 1 : stab == 9 ? 4 : stab == 13 ? 5 : 6), Says(stage.dogNpc));
            if (stab == 6) Assert.Equal("Go Sam!", Says(stage.crowd));
            if (speaks) Revived(stage);
            else Run(stage, 0.1f);
        }
        // Stabs 2 to 16 must push the puddle more than ten frames past where the first stab left
        // it.
        Assert.True(EndingScene.Get<float>(stage.puddle.GetComponent<CompanionPuddle>(), "currentIndex") > spilt + 10);

        for (int stab = 17; stab <= 25; stab++) Stab(stage);
        // Of stabs 17 to 25 only the last speaks, as Ow7, the eighth and final stab chain. After
        // it the player's slash is locked.
        Assert.Equal("Ow7", Says(stage.dogNpc));
        Assert.True(stage.playerSlasher.lockSlash);
        int swings = stage.swings;
        Run(stage, 2f);
        // With the slash locked, swings keep coming without Left Shift: 4 to 6 of them in 2 s.
        Assert.InRange(stage.swings - swings, 4, 6);
        Until(stage, () => stage.tortley.initiated, 20f);
        Assert.Equal("Tortley1", Says(stage.tortley));
        // Tortley speaks his second chain, and Buddy_Points stays at 5, so the loss from the first
        // stab is not undone.
        Assert.Equal(5, ZPlayerPrefs.GetInt("Buddy_Points"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LeftAloneTheDogPleadsEverySixSecondsTheCrowdGrowsAngryThenTortleyStabsAndTheBuddyIsPleased()
    {
        Stage stage = Build();
        stage.dogNpc.InitiateDialouge();
        Revived(stage);
        // No plea comes in the first 5.5 s but one comes within the next second, so the first plea
        // falls near six seconds.
        Run(stage, 5.5f);
        Assert.False(stage.dogNpc.initiated);
        Until(stage, () => stage.dogNpc.initiated, 1f);
        Assert.Equal("Please0", Says(stage.dogNpc));
        Until(stage, () => Says(stage.crowd) != "", 6f);
        Assert.Equal("Do it for Bob, Sam!", Says(stage.crowd));
        // These two lines show up as the dog NPC's first line, so the test waits on
        // Says(stage.dogNpc). [PLAYER] reads as Sam.
        Until(stage, () => Says(stage.dogNpc) == "Do you really care more about this dumb dog than me?", 20f);
        Until(stage, () => Says(stage.dogNpc) == "Sam... please. For me?", 12f);
        Assert.True(stage.playerSlasher.lockSlash);
        Until(stage, () => stage.swings > 0, 3f);
        // By the time Tortley's swing is seen, Buddy_Points has risen from 10 to 15 and StabbedDog
        // is still 0. Neither changes once Tortley talks.
        Assert.Equal(15, ZPlayerPrefs.GetInt("Buddy_Points"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("StabbedDog"));
        Until(stage, () => stage.tortley.initiated, 20f);
        Assert.Equal(15, ZPlayerPrefs.GetInt("Buddy_Points"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("StabbedDog"));
    }

    [Fact]
    public void AfterEightySecondsTheLastPleaComesAndTortleyStabsOnce()
    {
        // Twenty wait chains, so the last plea is Please19.
        Stage stage = Build(20);
        stage.dogNpc.InitiateDialouge();
        Revived(stage);
        Until(stage, () => Says(stage.dogNpc) == "Please19", 100f);
        // totalTime must read between 80 and 80.1 s when the last plea is spoken. By then the
        // slash is locked and StabbedDog is 1, though this test never calls Stab.
        Assert.InRange(EndingScene.Get<float>(stage.dog, "totalTime"), 80f, 80.1f);
        Assert.True(stage.playerSlasher.lockSlash);
        Assert.Equal(1, ZPlayerPrefs.GetInt("StabbedDog"));
        Until(stage, () => stage.swings > 0, 3f);
        Assert.Equal(15, ZPlayerPrefs.GetInt("Buddy_Points"));
    }
}
