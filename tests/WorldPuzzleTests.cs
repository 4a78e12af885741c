/*
 * Exercises what the player's slash hits (trees, cages, levers and buttons), Isla's freed babies
 * and her arrival cutscene, the lever and dock puzzles, the squeaky lever puzzle and the music
 * puzzle. Prop places solid sprites in a row just in front of the player, and the tests expect a
 * single Slash call to reach every prop in that row. Lever is a Prop with an Animator and a
 * configured LeverFlipper. Tests step simulated time with Game.Run and check ZPlayerPrefs keys,
 * sprites, active flags, animator states and NPC lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;
using static WorldScene;

// Jobs 5-8 of the 2.5D world: the slash, Isla's babies, the levers and docks, the music puzzle.
public class WorldPuzzleTests
{
    /// <summary>
    /// Makes count blank sprites named Phase0, Phase1 and so on. The slash test gives two phases to
    /// a tree that falls on the second slash, and one phase to a cage that breaks on the first.
    /// </summary>
    static Sprite[] Phases(int count) { return Enumerable.Range(0, count).Select(i => Blank("Phase" + i)).ToArray(); }

    // A thing standing in front of the player at x, solid, with its sprite.
    static GameObject Prop(string name, float x, Transform parent = null, float z = 0.8f)
    {
        // Height is 0.65 and depth defaults to 0.8, with a 0.2 × 0.5 × 0.2 box. The slash test
        // spaces four props 0.4 apart, from x -0.6 to 0.6.
        GameObject g = Thing(name, new Vector3(x, 0.65f, z), parent);
        g.AddComponent<SpriteRenderer>();
        Solid(g, new Vector3(0.2f, 0.5f, 0.2f));
        return g;
    }

    static LeverFlipper Lever(string name, float x, Transform parent, LeverFlipper.LeverDirection from, LeverFlipper.LeverDirection correct, bool neutral = true)
    {
        GameObject g = Prop(name, x, parent);
        g.AddComponent<Animator>();
        // The lever starts in from and is set to be correct at correct. neutral adds a middle
        // position to its cycle, and both of its sprites are blanks.
        return Add<LeverFlipper>(g, "currentDirection", from, "correctDirection", correct, "includeNeutral", neutral, "neutralSprite", Blank("Neutral"), "flippedSprite", Blank("Flipped"));
    }

    [Fact]
    public void TheSlashChopsTreesBreaksCagesFlipsLeversAndClicksButtons()
    {
        Enter();
        SlashController slash = Slasher();
        GameObject tree = Prop("Tree", -0.6f);
        Thing("Stump", tree.transform.position, tree.transform, false);
        Add<TreeChopper>(tree, "spritePhases", Phases(2), "treeID", "Tree_7", "colliders", new[] { tree.GetComponent<BoxCollider>() });
        GameObject cage = Prop("Cage", -0.2f);
        Add<CageBreaker>(cage, "spritePhases", Phases(1), "cageID", "Cage_7");
        // This lever has no neutral, so each slash moves it straight between Left and Right.
        LeverFlipper lever = Lever("Lever", 0.2f, Thing("Levers", Vector3.zero).transform, LeverFlipper.LeverDirection.Left, LeverFlipper.LeverDirection.Right, false);
        GameObject button = Prop("Button", 0.6f);
        Sprite clicked = Blank("Clicked");
        Add<ButtonClicker>(button, "idleSprite", Blank("Idle"), "clickedSprite", clicked);
        Host.Step(Game.Frame);

        // The first slash leaves the tree standing but breaks the one-phase cage, flips the lever
        // to Right and clicks the button. The button's sprite changes back within 0.3 s.
        Slash();
        Assert.True(DialogueScene.Holds(slash.GetComponent<Animator>(), "slash_down"));
        Assert.Equal(clicked, button.GetComponent<SpriteRenderer>().sprite);
        Game.Run(0.3f);
        // Unity's == treats a destroyed object as null, so this checks that the cage was
        // destroyed.
        Assert.True(cage == null);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Cage_7"));
        Assert.Equal(LeverFlipper.LeverDirection.Right, lever.GetDirection());
        Assert.True(tree.GetComponent<SpriteRenderer>().enabled);
        Assert.NotEqual(clicked, button.GetComponent<SpriteRenderer>().sprite);

        // The second slash fells the tree: its sprite and collider go off, the Stump child shows,
        // and Tree_7 is saved as 1. The lever goes back to Left.
        Slash();
        Assert.False(tree.GetComponent<SpriteRenderer>().enabled);
        Assert.False(tree.GetComponent<BoxCollider>().enabled);
        Assert.True(tree.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Tree_7"));
        Assert.Equal(LeverFlipper.LeverDirection.Left, lever.GetDirection());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AFreedEyeBabyJoinsIslaAndTheFourthMovesHerDialogueOn()
    {
        // Three babies are already found, so three of Isla's four eyes are active before the
        // slash.
        Enter(() => ZPlayerPrefs.SetInt("IslaBabyCount", 3));
        Slasher();
        GameObject isla = Thing("Isla", new Vector3(5f, 0f, 5f));
        Npc(isla, Line("..."));
        Customizer(isla, "Help my babies.", "Three to go.", "You found them all!");
        GameObject eyes = Thing("Eyes", isla.transform.position);
        GameObject pupil = null;
        // Each eye has a Pupil that looks around and a Blinker with an Animator. The last Pupil is
        // kept for the checks after the baby leaves.
        for (int i = 0; i < 4; i++)
        {
            GameObject eye = Thing("Eye" + i, eyes.transform.position, eyes.transform, false);
            pupil = Thing("Pupil", eye.transform.position, eye.transform);
            Thing("Blinker", eye.transform.position, eye.transform).AddComponent<Animator>();
            Add<IslaEyeController>(pupil, "lookSpeed", 1f);
        }
        GameObject progress = Thing("IslaProgress", Vector3.zero);
        NPC buddy = Npc(progress, Line("..."));
        Add<IslaProgressManager>(progress, "Isla", isla, "eyeParent", eyes.transform, "islaInterpolaters", new List<CharacterSpriteInterpolater>(),
            "lastBabyDialouge", new List<NPCMessage> { Line("That was the last one!") }, "resetSpeedDialogue", new List<NPCMessage> { Line("Let's go back.") });
        GameObject cage = Prop("Cage", 0f);
        // The baby sits inside the cage, so breaking the cage frees it.
        GameObject baby = Thing("EyeBaby", cage.transform.position, cage.transform);
        Add<EyeBabyController>(baby, "flySpeed", 2f, "buddyResponse", new List<NPCMessage> { Line("It's free!") });
        Add<CageBreaker>(cage, "spritePhases", Phases(1), "cageID", "Cage2");
        Host.Step(Game.Frame);
        Assert.Equal(3, eyes.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));

        // One slash frees the fourth baby. The count becomes 4, the fourth eye shows, Isla moves
        // to chain 2, and the player's walk speed is 1.75.
        Slash();
        Assert.Equal(4, ZPlayerPrefs.GetInt("IslaBabyCount"));
        Assert.True(eyes.transform.GetChild(3).gameObject.activeSelf);
        Assert.Equal(2, ZPlayerPrefs.GetInt("Isla_DialougeID"));
        Assert.Equal(1.75f, Player.GetWalkSpeed());
        // The buddy NPC speaks the baby's line, then the last-baby line, then the reset-speed
        // line, one line per Say.
        Assert.Equal(new[] { "It's free!", "That was the last one!", "Let's go back." }, new[] { Say(BoxOf(buddy)), Say(BoxOf(buddy)), Say(BoxOf(buddy)) });

        // The baby flies off for good; Isla's eyes look about and blink
        Vector3 looked = pupil.transform.localPosition;
        // 8.1 s later the baby has been destroyed, the pupil has moved off its origin and the
        // blinker is blinking.
        Game.Run(8.1f);
        Assert.True(baby == null);
        Assert.NotEqual(Vector3.zero, pupil.transform.localPosition);
        Assert.True(DialogueScene.Holds(pupil.transform.parent.GetChild(1).GetComponent<Animator>(), "blink"));
        Assert.Empty(Host.Errors);
    }

    static CharacterSpriteInterpolater Portrait(string name)
    {
        // A sprite at (1,0,6) with a CharacterSpriteInterpolater, used for the three portraits the
        // transition controller is given.
        GameObject g = Thing(name, new Vector3(1f, 0f, 6f));
        g.AddComponent<SpriteRenderer>();
        return g.AddComponent<CharacterSpriteInterpolater>();
    }

    // On arrival Isla's cutscene takes over: the party is put in place and hidden, the camera back on the player, Isla talks.
    [Fact]
    public void ArrivingAtIslaPlacesThePartyAndStartsHerArrival()
    {
        NPC isla = null;
        GameObject body = null, masks = null;
        Transform camera = null;
        // IslaTransition set to 1 starts the cutscene on load. The second delegate adds Isla and
        // her parts while the scene is built.
        Enter(() => ZPlayerPrefs.SetInt("IslaTransition", 1), () =>
        {
            Transform friendo = GameObject.Find("Friendo").transform;
            Thing("DoorCollider", Vector3.zero, friendo);
            Thing("Shadow", Vector3.zero, friendo);
            camera = Camera.main.transform;
            // The camera starts under Friendo, beside DoorCollider and Shadow, so the test can see
            // it moved back under the player at sibling index 3.
            camera.SetParent(friendo, false);
            Follower();
            GameObject g = Thing("Isla", new Vector3(0f, 0f, 8f));
            g.AddComponent<Animator>();
            isla = Npc(g, Line("..."));
            // Five chains are given, and the arrival line "You made it!" is the fifth, at index 4.
            Customizer(g, "Hello.", "Find my babies.", "Thank you.", "Bye.", "You made it!");
            body = Thing("Body", Vector3.zero, g.transform);
            masks = Thing("Masks", Vector3.zero, null, false);
            Add<IslaTransitionController>(g, "islaCam", Thing("IslaCam", new Vector3(0f, 5f, 0f), g.transform, false).transform, "islaBody", body.transform,
                "islaArms", Thing("Arms", Vector3.zero, g.transform).transform, "islaEyes", Thing("IslaEyes", Vector3.zero, g.transform).transform,
                "traversalIsla", Thing("Traversal", Vector3.zero, null, false).transform, "IslaMasks", masks.transform,
                "targetPlayerPosition", new Vector3(1f, 0f, 6f), "partyMemberAPosition", new Vector3(0f, 0f, 6f), "partyMemberBPosition", new Vector3(-1f, 0f, 6f),
                "friendo", Portrait("IslaFriendo"), "memberA", Portrait("IslaMemberA"), "memberB", Portrait("IslaMemberB"));
        });
        // The party is hidden, its first child is placed at the target player position (1,0,6),
        // and member A's position is saved as 0/0/6.
        Assert.False(PartyManager.manager.gameObject.activeSelf);
        Assert.Equal(new Vector3(1f, 0f, 6f), PartyManager.manager.transform.GetChild(0).localPosition);
        Assert.Equal("0/0/6", ZPlayerPrefs.GetString("PartyMember1_Pos"));
        Assert.Equal(Player.transform, camera.parent);
        Assert.Equal(3, camera.GetSiblingIndex());
        // Masks are shown, the body is hidden, and Isla's animator holds isla_arrive.
        Assert.Equal((true, false), (masks.activeSelf, body.activeSelf));
        Assert.True(DialogueScene.Holds(isla.GetComponent<Animator>(), "isla_arrive"));
        Assert.Equal(4, ZPlayerPrefs.GetInt("Isla_DialougeID"));
        Assert.Equal("You made it!", Line(BoxOf(isla)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlippingTheLeversRightFromADialogueSolvesThePuzzleAndSavesTheLever()
    {
        Enter();
        Transform puzzle = Thing("LeverPuzzle", Vector3.zero).transform;
        // Lever A has to go from Left to Right and is saved under Lever_A. Lever B already sits at
        // its correct Right.
        LeverFlipper a = Lever("LeverA", -2f, puzzle, LeverFlipper.LeverDirection.Left, LeverFlipper.LeverDirection.Right);
        BootScene.Set(a, "saveLever", true);
        BootScene.Set(a, "LeverID", "Lever_A");
        LeverFlipper b = Lever("LeverB", 2f, puzzle, LeverFlipper.LeverDirection.Right, LeverFlipper.LeverDirection.Right);
        NPC door = Npc(Thing("LeverDoor", new Vector3(0f, 0f, 4f)), Line("The door creaks open."));
        Add<LeverPuzzleController>(puzzle.gameObject, "levers", new[] { a, b }, "leverDoorNPC", door);
        GameObject board = Thing("Switchboard", new Vector3(-3f, 0f, 0f));

        // Two flip events run in one dialogue. With a neutral position, Left goes to Neutral and
        // then to Right, which puts both levers right.
        Talk(Event<Event_FlipLever>(board, "targetLever", a), Event<Event_FlipLever>(board, "targetLever", a));
        Assert.Equal(LeverFlipper.LeverDirection.Right, a.GetDirection());
        // The saved value is the direction's int value.
        Assert.Equal((int)LeverFlipper.LeverDirection.Right, ZPlayerPrefs.GetInt("Lever_A"));
        // Solving opens the door NPC's dialogue, and the player is frozen while it runs.
        Assert.Equal("The door creaks open.", Line(BoxOf(door)));
        Assert.True(Player.Frozen());
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true, new[] { LeverFlipper.LeverDirection.Neutral, LeverFlipper.LeverDirection.Right, LeverFlipper.LeverDirection.Neutral, LeverFlipper.LeverDirection.Left })]
    [InlineData(false, new[] { LeverFlipper.LeverDirection.Right, LeverFlipper.LeverDirection.Left, LeverFlipper.LeverDirection.Right, LeverFlipper.LeverDirection.Left })]
    public void ALeverCyclesThroughNeutralOnlyIfItHasOne(bool neutral, LeverFlipper.LeverDirection[] cycle)
    {
        Enter();
        LeverFlipper lever = Lever("Lever", 0f, Thing("Levers", Vector3.zero).transform, LeverFlipper.LeverDirection.Left, LeverFlipper.LeverDirection.Right, neutral);
        Host.Step(Game.Frame);
        // Starting from Left, each element flips the lever once and records the result. Four flips
        // give Neutral, Right, Neutral, Left with a neutral and Right, Left, Right, Left without
        // one. ToArray forces all four flips to run, in order.
        Assert.Equal(cycle, cycle.Select(d => { lever.Flip(); return lever.GetDirection(); }).ToArray());
    }

    // A talking lever saved two flips away is back in its saved direction on load, without a word.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ASavedLeverIsRestoredToItsSavedDirectionSilently(bool neutral)
    {
        // The lever is saved as Right but starts at Left.
        Enter(() => ZPlayerPrefs.SetInt("Lever_S", (int)LeverFlipper.LeverDirection.Right));
        LeverFlipper lever = Lever("Lever", 0f, Thing("Levers", Vector3.zero).transform, LeverFlipper.LeverDirection.Left, LeverFlipper.LeverDirection.Left, neutral);
        BootScene.Set(lever, "saveLever", true);
        BootScene.Set(lever, "LeverID", "Lever_S");
        // startNPC and isRightLever are set as for a lever that talks. Yet after 1.2 s its NPC has
        // not started, the sprite is not mirrored, and Lever_S still holds Right.
        BootScene.Set(lever, "startNPC", true);
        BootScene.Set(lever, "isRightLever", true);
        NPC npc = Npc(lever.gameObject, Line("Hey, that tickles!"));
        Game.Run(1.2f);
        Assert.Equal(LeverFlipper.LeverDirection.Right, lever.GetDirection());
        Assert.False(lever.GetComponent<SpriteRenderer>().flipX);
        Assert.False(npc.initiated);
        Assert.Equal((int)LeverFlipper.LeverDirection.Right, ZPlayerPrefs.GetInt("Lever_S"));
    }

    [Fact]
    public void ADockLeverTurnsItsDockAndSwapsItsCollidersAndTheResetLeverTurnsItBack()
    {
        Enter();
        Slasher();
        GameObject dock = Thing("Dock", new Vector3(0f, 0f, 5f));
        GameObject bridge = Thing("Bridge", dock.transform.position, dock.transform);
        GameObject rail = Thing("Rail", dock.transform.position, dock.transform);
        // The dock turns to 0° when off and 90° when on. Bridge is its active collider and Rail
        // the disabled one.
        DockRotater rotater = Add<DockRotater>(dock, "enabledRot", 90f, "disabledRot", 0f, "activeCollider", bridge, "disabledCollider", rail);
        GameObject lever = Prop("DockLever", 0f, Thing("Docks", Vector3.zero).transform);
        lever.AddComponent<Animator>();
        DockLeverFlipper dockLever = Add<DockLeverFlipper>(lever, "currentDirection", LeverFlipper.LeverDirection.Left, "includeNeutral", false, "targetDocks", new[] { rotater },
            "flippedSprite", Blank("Flipped"), "neutralSprite", Blank("Neutral"));
        GameObject reset = Prop("ResetLever", 3f);
        reset.AddComponent<Animator>();
        // The reset lever lists the dock lever as the lever it puts back.
        DockResetLever resetLever = Add<DockResetLever>(reset, "currentDirection", LeverFlipper.LeverDirection.Left, "includeNeutral", false, "resetLevers", new LeverFlipper[] { dockLever },
            "flippedSprite", Blank("Flipped"), "neutralSprite", Blank("Neutral"));
        // After 1 s the dock sits at its disabled angle of 0.
        Game.Run(1f);
        Assert.Equal(0f, dock.transform.localEulerAngles.y);

        // Slashing the dock lever swaps the colliders at once and freezes the player while the
        // dock turns. 1 s later the dock is at 90° and the player is free.
        Slash();
        Assert.True(bridge.activeSelf);
        Assert.False(rail.activeSelf);
        Assert.True(Player.Frozen());
        Game.Run(1f);
        Assert.Equal(90f, dock.transform.localEulerAngles.y);
        Assert.False(Player.Frozen());

        // The keeper's flip event on the reset lever returns the dock lever to Left and swaps the
        // colliders back. The dock turns to 0 within 1 s.
        Say(Talk(Event<Event_FlipLever>(Thing("Keeper", new Vector3(-3f, 0f, 0f)), "targetLever", resetLever)));
        Assert.Equal(LeverFlipper.LeverDirection.Left, dockLever.GetDirection());
        Assert.False(bridge.activeSelf);
        Assert.True(rail.activeSelf);
        Game.Run(1f);
        Assert.Equal(0f, dock.transform.localEulerAngles.y);
        Assert.Empty(Host.Errors);
    }

    // A dock set to turn to a negative angle frees the player once it is there.
    [Fact]
    public void ADockTurnedToANegativeAngleFreesThePlayer()
    {
        Enter();
        GameObject dock = Thing("Dock", new Vector3(0f, 0f, 5f));
        DockRotater rotater = Add<DockRotater>(dock, "enabledRot", -90f, "disabledRot", 0f);
        Game.Run(1f);
        // Toggle turns the dock towards -90 and freezes the player until it arrives, within 1.5 s.
        rotater.Toggle();
        Assert.True(Player.Frozen());
        Game.Run(1.5f);
        // localEulerAngles reports angles from 0 to 360, so -90 reads as 270. The comparison
        // allows rounding at two decimal places.
        Assert.Equal(270f, dock.transform.localEulerAngles.y, 2);
        Assert.False(Player.Frozen());
    }

    [Fact]
    public void TenSqueakyLeversRightLetLeviEscapeAndSolveTheSqueakyPuzzle()
    {
        Enter();
        Slasher();
        Transform squeaky = Thing("SqueakyPuzzle", Vector3.zero).transform;
        // Ten levers run from x -0.72 to 0.72 in steps of 0.16 (for i = 9: -0.72 + 1.44 = 0.72).
        // All of them start at Left and are correct at Right.
        for (int i = 0; i < 10; i++)
        {
            GameObject g = Prop("Squeaky" + i, -0.72f + 0.16f * i, squeaky);
            g.AddComponent<Animator>();
            Add<SqueakyLeverFlipper>(g, "currentDirection", LeverFlipper.LeverDirection.Left, "correctDirection", LeverFlipper.LeverDirection.Right, "includeNeutral", false,
                "isSqueaky", true, "flippedSprite", Blank("Flipped"), "neutralSprite", Blank("Neutral"));
        }
        GameObject area = Thing("LeviArea", Vector3.zero, null, false);
        NPC leviGone = Npc(Thing("LeviGone", new Vector3(4f, 0f, 4f)), Line("Levi got away!"));
        NPC solved = Npc(Thing("SqueakySolved", new Vector3(-4f, 0f, 4f)), Line("No more squeaks."));
        Add<SqueakyPuzzleController>(squeaky.gameObject, "levi", Thing("Levi", new Vector3(0f, 0f, 6f)), "leviAreaCollider", area,
            "removeLeviNPC", leviGone, "completePuzzleNPC", solved);
        Host.Step(Game.Frame);

        // One slash sets all ten to Right. Levi escapes (LeviEscaped is 2) and his area collider
        // comes on. SqueakyPuzzle is saved as 1, and both NPCs speak.
        Slash();
        Assert.Equal(2, ZPlayerPrefs.GetInt("LeviEscaped"));
        Assert.True(area.activeSelf);
        Assert.Equal("Levi got away!", Line(BoxOf(leviGone)));
        Assert.Equal(1, ZPlayerPrefs.GetInt("SqueakyPuzzle"));
        Assert.Equal("No more squeaks.", Line(BoxOf(solved)));
        Assert.Empty(Host.Errors);
    }

    // Walks a bit that way (if any), faces up to the button ahead and presses Space.
    static void Press(KeyCode walk)
    {
        // In the music test the buttons are 1 apart at x -1, 0 and 1. Its sequence relies on each
        // 0.3 s walk moving the player across one button's spacing.
        if (walk != KeyCode.None) Hold(walk, 0.3f);
        Hold(KeyCode.W, 0.2f);
        Key(KeyCode.Space);
        Game.Run(0.3f);
    }

    [Fact]
    public void TheMusicPuzzlesNotesInOrderRaiseTheLadderAndAWrongNoteStartsOver()
    {
        Enter();
        Transform puzzle = Thing("MusicPuzzle", Vector3.zero).transform;
        puzzle.gameObject.AddComponent<AudioSource>();
        GameObject water = Thing("Water", new Vector3(0f, 0f, 3f));
        water.AddComponent<Animator>();
        GameObject outer = Thing("OuterWater", new Vector3(0f, 0f, 6f));
        GameObject ladder = Thing("Ladder", new Vector3(0f, 0f, 3f), null, false);
        NPC noLevi = Npc(Thing("NoLevi", new Vector3(4f, 0f, 4f)), Line("Levi is not here to hear it."));
        // noteOrder {1, 0} means note 1 must come before note 0.
        Add<MusicPuzzleController>(puzzle.gameObject, "water", water, "ladder", ladder, "outerWater", outer, "noLeviNPC", noLevi, "wrongSound", DialogueScene.Blank("Wrong")).noteOrder = new[] { 1, 0 };
        AudioClip note = DialogueScene.Blank("Note");
        for (int i = 0; i < 2; i++)
        {
            // The note buttons stand at x 0 and 1 and the reminder at -1, each with an AudioSource
            // and an NPC, nearer the player at z 0.6.
            GameObject button = Prop("Note" + i, i, puzzle, 0.6f);
            button.AddComponent<AudioSource>();
            Npc(button);
            Add<MusicPuzzle_NoteButton>(button, "buttonID", i, "buttonClip", note, "idleSprite", Blank("Idle"), "clickedSprite", Blank("Clicked"));
        }
        GameObject reminder = Prop("Reminder", -1f, puzzle, 0.6f);
        reminder.AddComponent<AudioSource>();
        Npc(reminder);
        Add<MusicPuzzle_ReminderButton>(reminder, "notes", new[] { note, note }, "idleSprite", Blank("Idle"), "clickedSprite", Blank("Clicked"));
        Host.Step(Game.Frame);

        // Space on the button ahead presses it: the reminder plays the order; then note 0 (wrong), 1, 1 (wrong: over again), 0 (wrong), 1, 0
        Hold(KeyCode.A, 0.3f);
        Hold(KeyCode.W, 0.2f);
        Key(KeyCode.Space);
        Assert.True(Player.Frozen());
        Game.Run(0.6f);
        Assert.False(Player.Frozen());
        foreach (KeyCode walk in new[] { KeyCode.D, KeyCode.D, KeyCode.None, KeyCode.A })
        {
            Press(walk);
            Assert.False(ladder.activeSelf);
        }
        // The last two presses, note 1 then note 0, complete the order.
        Press(KeyCode.D);
        Press(KeyCode.A);
        // Solving shows the ladder, turns off the outer water, stops the water animation and saves
        // MusicPuzzleComplete as 1. The NoLevi line then opens.
        Assert.True(ladder.activeSelf);
        Assert.False(outer.activeSelf);
        Assert.True(DialogueScene.Holds(water.GetComponent<Animator>(), "stop"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("MusicPuzzleComplete"));
        Assert.Equal("Levi is not here to hear it.", Line(BoxOf(noLevi)));
        Assert.Empty(Host.Errors);
    }
}
