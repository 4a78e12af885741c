/*
 * Exercises single overworld set pieces, one per test. Each test builds its objects with the
 * WorldScene, DialogueScene, OverworldScene and EndingScene helpers, mostly inside Load's setup
 * callback. It then presses keys and runs time, and asserts on positions, active flags, saved ints
 * and the lines shown. The dialogue pieces are event components attached to an NPC, either through
 * Do or an empty line that carries the component, so stepping the talk fires them. Every test ends
 * with AssertNoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static OverworldScene;

// The overworld's smaller set pieces: Novak's cage, the kitchen, the bedroom window, the shed's eyes, the bad place's grass.
public class OverworldPieceTests
{
    // Slashing Novak's cage frees him: he tells the player so, then flies off up and is gone.
    [Fact]
    public void NovakEscapesWhenHisCageBreaks()
    {
        WorldScene.Enter();
        WorldScene.Slasher();
        GameObject cage = WorldScene.Thing("Cage", new Vector3(0f, 0.65f, 0.8f));
        cage.AddComponent<SpriteRenderer>();
        WorldScene.Solid(cage, new Vector3(0.2f, 0.5f, 0.2f));
        // The cage has one phase sprite and the ID Cage5. A single Slash must destroy it, and cage
        // == null relies on Unity's equality for destroyed objects.
        WorldScene.Add<CageBreaker>(cage, "spritePhases", new[] { WorldScene.Blank("Phase0") }, "cageID", "Cage5");
        GameObject novak = WorldScene.Thing("Novak", cage.transform.position, cage.transform);
        novak.AddComponent<SpriteRenderer>().enabled = false;
        WorldScene.Solid(novak, new Vector3(0.2f, 0.2f, 0.2f));
        NPC npc = WorldScene.Npc(novak);
        GameObject sprite = WorldScene.Thing("NovakSprite", novak.transform.position, novak.transform);
        // minCorner and maxCorner bound a 0.2-unit square about the origin at z 1, and moveSpeed
        // is 2. novakResponses holds the caged chain and freeResponse holds the line expected once
        // he is free.
        NovakController_2D controller = WorldScene.Add<NovakController_2D>(novak, "moveSpeed", 2f, "minCorner", new Vector3(-0.1f, -0.1f, 1f),
            "maxCorner", new Vector3(0.1f, 0.1f, 1f), "novakSprite", sprite, "novakResponses", new List<NpcDialougeChain> { Chain(Line("Let me out!")) },
            "freeResponse", new List<NPCMessage> { Line("Free at last!") });
        // The NPC's only line is an empty one carrying the controller, so the talk hands over to
        // the controller's own responses.
        BootScene.Set(npc, "npcDialouge", new List<NPCMessage> { WorldScene.Line("", controller) });
        Game.Run(0.2f);

        WorldScene.Slash();
        Assert.True(cage == null);
        Assert.Equal("Free at last!", PartyScene.Say(WorldScene.BoxOf(npc)));
        // Novak starts at y 0.65, so being above 2 one second later means he rose more than 1.35
        // units. Two seconds after that he must be destroyed.
        Game.Run(1f);
        Assert.True(novak.transform.position.y > 2f);
        Game.Run(2f);
        Assert.True(novak == null);
        AssertNoErrors();
    }

    // Leaving the kitchen early: the customizer moves on to chain 2, its sprite is lit and the door takes the player out.
    [Fact]
    public void LeavingTheKitchenEarlyGoesThroughTheDoor()
    {
        NPC mom = null;
        GameObject fade = null;
        SpriteRenderer sprite = null;
        Load(() =>
        {
            GameObject hall = new GameObject("Hall");
            hall.SetActive(false);
            fade = new GameObject("SceneFade", typeof(Animator), typeof(SceneFade));
            fade.SetActive(false);
            Door door = Box2D("KitchenDoor", new Vector3(3f, 0f, 0f), 0.3f, true, "Door").AddComponent<Door>();
            // The door hides a new Kitchen object, shows the inactive Hall and places the player
            // at (5, 0).
            foreach (var f in new (string, object)[] { ("fade", fade), ("objectToHide", new GameObject("Kitchen")), ("objectToShow", hall), ("newPlayerPos", new Vector2(5f, 0f)) })
                BootScene.Set(door, f.Item1, f.Item2);
            NPC tableNpc = Npc("Table", new Vector3(-3f, 0f, 0f));
            // The message box is unparented with its world position kept.
            tableNpc.MessageBoxObject.transform.SetParent(null, true);
            NPCDialougeCustomizer table = tableNpc.gameObject.AddComponent<NPCDialougeCustomizer>();
            // There are three chains, and the early leave must save the table's dialogue ID as 2,
            // the index of the third chain, "Bye.".
            table.dialougeList = new List<NpcDialougeChain> { Chain(Line("Eat up.")), Chain(Line("Eat up.")), Chain(Line("Bye.")) };
            sprite = EndingScene.Child("Sprite", table.transform).AddComponent<SpriteRenderer>();
            // The sprite starts opaque black, so the switch to Color.white shows that the event
            // lit it.
            sprite.color = new Color(0f, 0f, 0f, 1f);
            mom = Npc("Mom");
            Say(mom, Line("Off already?"), Do<Event_KitchenLeaveEarly>(mom, ("leaveDoor", door), ("c", table)));
        });

        Press(KeyCode.Space);
        Assert.Equal(new[] { "Off already?" }, ReadAll(mom.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal(2, ZPlayerPrefs.GetInt("Table_DialougeID"));
        Assert.Equal(Color.white, sprite.color);
        Assert.True(fade.activeSelf);
        AssertNoErrors();
    }

    // The kitchen glitches: the chairs' glitch parent shows (its own sprite off), the player walks free, and after the delay the
    // chairs' glitch spawns come on and the talk goes on.
    [Fact]
    public void TheKitchenChairsGlitchAfterTheDelay()
    {
        NPC chair = null;
        GameObject glitches = null;
        GlitchSpawn[] spawns = null;
        Load(() =>
        {
            glitches = new GameObject("ChairGlitches", typeof(SpriteRenderer));
            glitches.SetActive(false);
            // Two spawns are made as children of the inactive glitch parent, each with one blank
            // glitch sprite.
            spawns = Enumerable.Range(0, 2).Select(i =>
            {
                GameObject g = EndingScene.Child("Spawn" + i, glitches.transform, false);
                g.AddComponent<SpriteRenderer>();
                GlitchSpawn spawn = g.AddComponent<GlitchSpawn>();
                BootScene.Set(spawn, "glitches", new[] { WorldScene.Blank("Glitch") });
                return spawn;
            }).ToArray();
            chair = Npc("Chair");
            Say(chair, Line("A chair."), Do<Event_KitchGlitchSpawn>(chair, ("chairSpawns", spawns), ("delay", 0.5f)), Line("Huh?"));
        });
        MessageBox box = chair.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("A chair.", Typed(box));
        // The second Space reaches the event. One frame later the parent is active with its own
        // renderer off, the player is free and the first spawn is still off. After 0.6 s, past the
        // 0.5 s delay, all spawns are on and "Huh?" is typed.
        Press(KeyCode.Space);
        Host.Step(Game.Frame);
        Assert.True(glitches.activeSelf);
        Assert.False(glitches.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Player2D.player.Frozen());
        Assert.False(spawns[0].gameObject.activeSelf);
        Game.Run(0.6f);
        Assert.True(spawns.All(s => s.gameObject.activeSelf));
        Assert.Equal("Huh?", Typed(box));
        AssertNoErrors();
    }

    // The bedroom window's season lines come from the language sheet; the shipped sheet has none under its key, so it says
    // what it was given, every line an object's.
    [Fact]
    public void TheBedroomWindowKeepsItsLinesWithoutSeasonTexts()
    {
        NPC window = null;
        Load(() =>
        {
            window = Npc("Window");
            window.localizationKey = "Bedroom Window";
            window.gameObject.AddComponent<Bedroom_Window>();
            Say(window, Line("A window."));
        }, () => ZPlayerPrefs.SetString("Player_Season", "winter"));
        Game.Run(0.3f);

        // After 0.3 s every message still has isObject set, and reading the talk gives only the
        // given "A window.".
        Assert.True(window.GetDialogue().All(m => m.isObject));
        Press(KeyCode.Space);
        Assert.Equal(new[] { "A window." }, ReadAll(window.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // A shed eye wanders about its start, never more than 0.05 off.
    [Fact]
    public void AShedEyeWandersNearItsPlace()
    {
        GameObject eye = null;
        // The eye starts at local (1, 1, 0).
        Load(() => (eye = new GameObject("Eye")).AddComponent<ShedEyeMover>().transform.localPosition = new Vector3(1f, 1f, 0f));
        List<Vector3> seen = new List<Vector3>();
        // There are 20 samples 0.2 s apart, 4 s in all. More than 10 distinct positions show that
        // it moves, and each must lie within 0.05 of 1 on x and y; z is not checked.
        for (int i = 0; i < 20; i++)
        {
            Game.Run(0.2f);
            seen.Add(eye.transform.localPosition);
        }

        Assert.True(seen.Distinct().Count() > 10);
        Assert.All(seen, p => Assert.True(Mathf.Abs(p.x - 1f) <= 0.05f && Mathf.Abs(p.y - 1f) <= 0.05f));
        AssertNoErrors();
    }

    // The bad place's grass glitch, shown by its cutscene, stands at the player, plays in time with the music and moves its
    // glitches onto the grass.
    [Fact]
    public void TheGrassGlitchFollowsTheMusicAndMovesOntoTheGrass()
    {
        GameObject glitch = null;
        Transform grass = null, glitches = null;
        Load(() =>
        {
            // The music controller's start clip is a 5 s blank song.
            Music(Blank("Song", 5f));
            grass = new GameObject("Grass").transform;
            // Three tufts sit at x 2, 3 and 4 with y 1, and two glitch children go under a
            // separate parent.
            for (int i = 0; i < 3; i++) EndingScene.Child("Tuft" + i, grass).transform.position = new Vector3(i + 2f, 1f, 0f);
            glitches = new GameObject("Glitches").transform;
            for (int i = 0; i < 2; i++) EndingScene.Child("Glitch" + i, glitches);
            glitch = new GameObject("GrassGlitch", typeof(AudioSource));
            // The glitch starts inactive, so the checks after switching it on see what it does
            // with the player already at (3, 3, 0).
            glitch.SetActive(false);
            BootScene.Set(glitch.AddComponent<BadPlaceGrassGlitch>(), "glitchParent", glitches);
            BootScene.Set(glitch.GetComponent<BadPlaceGrassGlitch>(), "grassParent", grass);
        });
        Game.Run(0.5f);
        Player2D.player.transform.position = new Vector3(3f, 3f, 0f);

        glitch.SetActive(true);
        Assert.Equal(Player2D.player.transform.position, glitch.transform.position);
        Assert.Equal(MusicController.controller.GetComponent<AudioSource>().time, glitch.GetComponent<AudioSource>().time);
        Game.Run(0.3f);
        // After 0.3 s each glitch's position must equal the position of one of the tufts.
        Assert.All(glitches.Cast<Transform>(), t => Assert.Contains(t.position, grass.Cast<Transform>().Select(g => g.position)));
        AssertNoErrors();
    }
}
