/*
 * Exercises the inn, fast travel, the companion dog and the underground monster. Each test builds
 * a small scene through the PartyScene and WorldScene helpers, advances simulated time with
 * Game.Run and Host.Step, and asserts on ZPlayerPrefs keys, positions, active flags and animator
 * states. Each test calls Enter first. Its first delegate seeds ZPlayerPrefs, and a second
 * delegate, where given, adds scene objects. Add takes private field names and values in pairs,
 * and objects are mostly created inactive and switched on once their fields are set. Several tests
 * finish by requiring Host.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;
using static WorldScene;

// Jobs 9-12 of the 2.5D world: the inn, fast travel, the dog, the underground monster.
public class WorldPlaceTests
{
    /// <summary>
    /// Collects what the box shows every 0.1 s of simulated time until it closes. The first step
    /// runs before the first read, and the 20-line cap ends the loop even if the box stays open.
    /// </summary>
    static List<string> ReadAll(MessageBox box)
    {
        var lines = new List<string>();
        for (Game.Run(0.1f); box.gameObject.activeInHierarchy && lines.Count < 20; Game.Run(0.1f)) lines.Add(Say(box));
        return lines;
    }

    // Ginny at the inn's desk (a grandchild of the inn room, her lights as first child), her chains: 0 the offer to sleep
    // (performing her event), 2 the wake-up lines the stay adds to; the bed that wakes the player; the fade.
    static Inn_GinnyController Inn(out NPC ginny, out GameObject fade)
    {
        Darkness();
        GameObject inn = Room("Inn", 5);
        // Ginny sits under Counter, which sits under the inn room, and she starts inactive. She is
        // switched on only at the end, once her controller, dialogue chains and Lights child
        // exist.
        GameObject g = Thing("Ginny", Vector3.zero, Thing("Counter", Vector3.zero, inn.transform).transform, false);
        g.AddComponent<SpriteRenderer>();
        Thing("Lights", Vector3.zero, g.transform, false);
        ginny = Npc(g, Line("..."));
        fade = Thing("Fade", Vector3.zero, null, false);
        // The fade sprite starts fully transparent. The sleep test later sets it to opaque white
        // before checking that Ginny has moved to her bed.
        fade.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        // The sleep test checks these exact vectors: Ginny at (0,0,4) at the desk, then at
        // (-4,0,3) after the fade, and the player at (-2,0,3) once the fader's UpdateObjects event
        // runs. The [ITEM] in the last paying line is expected back as the taken item's name.
        Inn_GinnyController controller = Add<Inn_GinnyController>(g, "deskPosition", new Vector3(0f, 0f, 4f), "playerPos", new Vector3(-2f, 0f, 3f),
            "bedPositions", new[] { new Vector3(-4f, 0f, 3f) }, "deskCollider", Solid(Thing("Desk", Vector3.zero), Vector3.one), "bedCollider", Solid(Thing("BedSide", Vector3.zero), Vector3.one),
            "fader", Add<SceneFader_2_5>(fade, "fadeSrc", fade.AddComponent<AudioSource>()), "bedNPC", Npc(Thing("Bed", new Vector3(-3f, 0f, 3f)), Line("A bed.")),
            "wakeupIntroDialouge", new List<NPCMessage> { Line("Welcome to my inn!") }, "firstSleepDialouge", new List<NPCMessage> { Line("Slept well?") },
            "noMoreEquipmentDialouge", new List<NPCMessage> { Line("You have nothing to pay with.") },
            "useEquipmentDialouge", new List<NPCMessage> { Line("That will cost you."), Line("I'll take something."), Line("Thanks for the [ITEM].") });
        NPCDialougeCustomizer customizer = Customizer(g, "Sleep here?", "...", "Good morning.");
        // An empty line bound to the controller ends chain 0, so accepting the offer to sleep
        // performs the controller's event.
        customizer.dialougeList[0].dialogue.Add(Line("", controller));
        // Chain 2 now holds four lines, "Good morning." and these three, which is why WakeUp drops
        // the first four lines it reads.
        customizer.dialougeList[2].dialogue.AddRange(new[] { Line("The sun is up."), Line("Birds sing."), Line("Time to go.") });
        g.SetActive(true);
        Host.Step(Game.Frame);
        return controller;
    }

    /// <summary>
    /// Each call makes a new Alarm holding an Event_WakeUpInn bound to the controller and talks to
    /// it. It returns only what Ginny says after her four wake-up lines, that is, the lines this
    /// stay adds.
    /// </summary>
    static List<string> WakeUp(Inn_GinnyController inn, NPC ginny)
    {
        Talk(Event<Event_WakeUpInn>(Thing("Alarm", Vector3.zero), "innController", inn));
        return ReadAll(BoxOf(ginny)).Skip(4).ToList();
    }

    [Fact]
    public void SleepingAtTheInnFadesToBedAndEachWakingUpPaysWithAPartyItem()
    {
        Enter(() =>
        {
            // The intro has been seen and the inn used, so waking goes straight to paying. The
            // party holds two equipment ids.
            ZPlayerPrefs.SetInt("InnIntroTrigger", 1);
            ZPlayerPrefs.SetInt("UsedInn", 1);
            ZPlayerPrefs.SetString("PartyEquipment", "23,31");
        });
        NPC ginny;
        GameObject fade;
        Inn_GinnyController inn = Inn(out ginny, out fade);
        // Item names are read before any stay, because each stay removes one item.
        var items = PartyManager.GetPartyEquipment(true).Select(e => EquipmentManager.GetEquipmentName(e)).ToList();

        ginny.InitiateDialouge();
        Assert.Equal("Sleep here?", Say(BoxOf(ginny)));
        // 0.3 s after the offer the fade object is active but Ginny is still at her desk. She
        // moves only once the fade sprite is opaque.
        Game.Run(0.3f);
        Assert.True(fade.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, 4f), ginny.transform.localPosition);
        fade.GetComponent<SpriteRenderer>().color = Color.white;
        Game.Run(0.1f);
        Assert.Equal(new Vector3(-4f, 0f, 3f), ginny.transform.localPosition);
        // Sleeping swaps the colliders: the desk's collider goes off and the bed side's comes on.
        Assert.Equal((false, true), (GameObject.Find("Desk").GetComponent<BoxCollider>().enabled, GameObject.Find("BedSide").GetComponent<BoxCollider>().enabled));
        // The fader's UpdateObjects animation event is what puts the player beside the bed.
        DialogueScene.AnimationEvent(fade.GetComponent<SceneFader_2_5>(), "UpdateObjects");
        Assert.Equal(new Vector3(-2f, 0f, 3f), Player.transform.localPosition);

        // Each stay takes one of the party's items and names that one
        var paid = new[] { WakeUp(inn, ginny), WakeUp(inn, ginny) };
        Assert.Equal(new[] { "That will cost you.", "I'll take something." }, paid[0].Take(2));
        // Both sides are sorted, so the check holds whichever of the two items the first stay
        // takes.
        Assert.Equal(items.Select(i => "Thanks for the " + i + ".").OrderBy(l => l), paid.Select(p => p[2]).OrderBy(l => l));
        Assert.Empty(PartyManager.GetPartyEquipment(true));
        // With the party's equipment gone, a third stay yields only the can't-pay line.
        Assert.Equal(new[] { "You have nothing to pay with." }, WakeUp(inn, ginny));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// In the first row no intro has been seen, which gives the welcome line. In the second the
    /// intro was seen but the inn is unused, which gives the first-sleep question. Either way
    /// UsedInn is 1 afterwards.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "Welcome to my inn!")]
    [InlineData(1, 0, "Slept well?")]
    public void TheFirstWakingUpAtTheInnGreetsOrAsksAndMarksTheInnUsed(int introduced, int used, string line)
    {
        Enter(() =>
        {
            ZPlayerPrefs.SetInt("InnIntroTrigger", introduced);
            ZPlayerPrefs.SetInt("UsedInn", used);
        });
        NPC ginny;
        GameObject fade;
        Inn_GinnyController inn = Inn(out ginny, out fade);
        Assert.Equal(new[] { line }, WakeUp(inn, ginny));
        Assert.Equal(1, ZPlayerPrefs.GetInt("UsedInn"));
    }

    // The fast travel menu as the scene enables it: its options (each with a highlight) under child 1, from home to the north or the port.
    [Theory]
    [InlineData(KeyCode.Space, 0, 6, 2, "-49.3/0/4.09", "-11.65/0/-1")]
    [InlineData(KeyCode.S, 1, 8, 2, "-1.05/0/1.76", "37.1/0/-17.26")]
    [InlineData(KeyCode.W, 1, 0, 0, null, null)]
    [InlineData(KeyCode.Escape, 1, 0, 0, null, null)]
    public void FastTravelSavesTheChosenPlaceAndFadesToItsScene(KeyCode key, int presses, int scene, int room, string position, string dog)
    {
        // Rows are: key, presses, expected SceneID, RoomID_2, and saved player and companion
        // positions as x/y/z. Space alone picks option A, and S once then Space picks B. The W and
        // Escape rows expect nothing saved, no fade and an open menu turned off.
        LevelFade fade = null;
        Enter(null, () =>
        {
            // A MusicController and a level fader are built with the scene. The fader's animator
            // is checked for FadeIn below.
            new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>();
            fade = DialogueEventTests.LevelFader();
        });
        GameObject menu = Thing("FastTravel", Vector3.zero, null, false);
        menu.AddComponent<SpriteRenderer>();
        Thing("Title", Vector3.zero, menu.transform);
        Transform options = Thing("Options", Vector3.zero, menu.transform).transform;
        // Options A, B and CANCEL each get an inactive Highlight child marking the current choice.
        foreach (string o in new[] { "A", "B", "CANCEL" })
        {
            GameObject option = Thing(o, Vector3.zero, options);
            option.AddComponent<TextMesh>();
            Thing("Highlight", Vector3.zero, option.transform, false);
        }
        Add<FastTravelController>(menu, "currentLocation", FastTravelController.TravelLocations.Home, "locationA", FastTravelController.TravelLocations.TheNorth,
            "locationB", FastTravelController.TravelLocations.ThePort);
        menu.SetActive(true);
        Host.Step(Game.Frame);
        // Enabling the menu writes the options' labels, and option B's label is checked here. The
        // first option starts highlighted.
        Assert.Equal("PALCHUMVILLE", options.GetChild(1).GetComponent<TextMesh>().text);
        Assert.True(options.GetChild(0).GetChild(0).gameObject.activeSelf);

        for (int i = 0; i < presses; i++) Key(key);
        // Space confirms the current option. Escape is pressed alone, so no confirm follows it.
        if (key != KeyCode.Escape) Key(KeyCode.Space);
        Assert.Equal(scene, ZPlayerPrefs.GetInt("SceneID"));
        Assert.Equal(room, ZPlayerPrefs.GetInt("RoomID_2"));
        // HasKey tells a key never written from one that was written, so rows that travel nowhere
        // expect null.
        Assert.Equal(position, ZPlayerPrefs.HasKey("PlayerPosition") ? ZPlayerPrefs.GetString("PlayerPosition") : null);
        Assert.Equal(dog, ZPlayerPrefs.HasKey("CompanionPosition") ? ZPlayerPrefs.GetString("CompanionPosition") : null);
        // The fade-in runs exactly when a position was saved, and the menu stays active then.
        // Otherwise the menu closes.
        Assert.Equal(position != null, DialogueScene.Holds(fade.GetComponent<Animator>(), "FadeIn"));
        Assert.Equal(position == null, !menu.activeSelf);
    }

    static float Apart(Component dog) { return Vector3.Distance(dog.transform.position, Player.transform.position); }

    [Fact]
    public void TheDogFollowsSitsByThePlayerWaitsAtDoorsAndSitsAtItsSpotInBattle()
    {
        // The saved CompanionPosition, written as x/y/z with slashes, is where the dog appears.
        Enter(() => ZPlayerPrefs.SetString("CompanionPosition", "3/0/0"));
        CompanionFollower dog = Dog();
        Animator animator = dog.GetComponent<Animator>();
        Assert.Equal(new Vector3(3f, 0f, 0f), dog.transform.position);
        // After 2.5 s the dog has come to sit between 0.9 and 1.25 from the player, facing left.
        Game.Run(2.5f);
        Assert.InRange(Apart(dog), 0.9f, 1.25f);
        Assert.True(DialogueScene.Holds(animator, "companion_sit_l"));

        // Holding W for 1 s, then running 3 s more, takes the player past z 3 with the dog still
        // within 1.5.
        Hold(KeyCode.W, 1f);
        Game.Run(3f);
        Assert.True(Player.transform.position.z > 3f);
        Assert.True(Apart(dog) < 1.5f);

        // Through a door the dog comes along once the player has walked on from it
        GameObject fadeObject = Thing("Fade", Vector3.zero, null, false);
        SceneFader_2_5 fade = Add<SceneFader_2_5>(fadeObject);
        // Sets up a transition to The Port at (10,0,10). UpdateObjects is then invoked directly,
        // as the fade animation's event would invoke it.
        fade.SetupTransition(null, Thing("The Port", Vector3.zero), new Vector3(10f, 0f, 10f), false, 0f, SceneFader_2_5.TargetPlayerDirection.NONE, true);
        DialogueScene.AnimationEvent(fade, "UpdateObjects");
        Game.Run(0.5f);
        // Right after the door the dog is hidden. It shows again once the player walks on, and its
        // saved position is then the door's target.
        Assert.False(dog.GetComponent<SpriteRenderer>().enabled);
        PauseController_2D.canPause = true;
        Hold(KeyCode.W, 1f);
        Assert.True(dog.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("10/0/10", ZPlayerPrefs.GetString("CompanionPosition"));

        // In battle it sits at the encounter's dog spot
        GameObject battle = Thing("Encounter", Vector3.zero, null, false);
        // An encounter with a DogSpot at (12,0,20), together with BattleInitiated, puts the dog on
        // that spot within 0.2 s, sitting facing front.
        EncounterController.currentEncounter = battle.AddComponent<EncounterController>();
        EncounterController.currentEncounter.DogSpot = Thing("DogSpot", new Vector3(12f, 0f, 20f), battle.transform).transform;
        EncounterController.BattleInitiated = true;
        Game.Run(0.2f);
        Assert.Equal(new Vector3(12f, 0f, 20f), dog.transform.position);
        Assert.True(DialogueScene.Holds(animator, "companion_sit_f"));
        Assert.Empty(Host.Errors);
    }

    // The dog sits within 1.25 per party member: with two members 3 away is already close enough.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheDogKeepsMoreRoomTheBiggerTheParty(bool members)
    {
        Enter(() =>
        {
            ZPlayerPrefs.SetString("CompanionPosition", "3/0/0");
            // Members are saved as the CharacterID's int value in string form. One row has no
            // members and the other has two.
            if (members) ZPlayerPrefs.SetString("PartyMember1", "" + (int)FriendlyEncounterActorInfo.CharacterID.GRIN);
            if (members) ZPlayerPrefs.SetString("PartyMember2", "" + (int)FriendlyEncounterActorInfo.CharacterID.FRANCE);
        });
        CompanionFollower dog = Dog();
        Game.Run(2.5f);
        // With members the distance stays exactly 3, so the dog never moved from (3,0,0). Without
        // members it closes to under 1.25. In both cases it ends up sitting.
        Assert.Equal(members, Apart(dog) == 3f);
        Assert.Equal(!members, Apart(dog) < 1.25f);
        Assert.True(DialogueScene.Holds(dog.GetComponent<Animator>(), "companion_sit_l"));
    }

    [Fact]
    public void TheUndergroundMonsterClosesInAndACatchSendsThePartyBack()
    {
        Enter();
        // ObjectShaker and Kino.AnalogGlitch are put on the main camera before the monster is
        // switched on.
        Camera.main.gameObject.AddComponent<ObjectShaker>();
        Camera.main.gameObject.AddComponent<Kino.AnalogGlitch>();
        // The monster starts inactive at z 5, so reading z 20 right after activation shows that
        // activation placed it there.
        GameObject monster = Thing("Monster", new Vector3(0f, 0f, 5f), null, false);
        monster.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        monster.AddComponent<AudioSource>().volume = 0.5f;
        Thing("Eyes", monster.transform.position, monster.transform);
        SpriteRenderer black = Thing("ChaseBlack", Vector3.zero).AddComponent<SpriteRenderer>();
        Add<UndergroundMonster>(monster, "ChaseBlack", black, "playerRespawnPos", new Vector3(0f, 0f, -3f), "memberARespawnPos", new Vector3(-1f, 0f, -3f), "memberBRespawnPos", new Vector3(-2f, 0f, -3f));
        monster.SetActive(true);
        Assert.Equal(20f, monster.transform.position.z);
        Assert.False(PauseController_2D.canPause);

        // Worked distance: starting from z 20 it is at 13 to 15 after 1 s, so it closes 5 to 7
        // units in that second without catching the player.
        Game.Run(1f);
        Assert.InRange(monster.transform.position.z, 13f, 15f);
        Assert.False(Player.Frozen());
        // By 6.5 s in total it has caught the player, who is frozen.
        Game.Run(5.5f);
        Assert.True(Player.Frozen());
        // 3.5 s after the catch the player and the first party member stand at their respawn
        // points and the player moves again. The monster is off, back at (0,0,20), with its volume
        // back at 0.5.
        Game.Run(3.5f);
        Assert.Equal(new Vector3(0f, 0f, -3f), Player.transform.localPosition);
        Assert.Equal(new Vector3(-1f, 0f, -3f), PartyManager.manager.transform.GetChild(1).localPosition);
        Assert.False(Player.Frozen());
        Assert.False(monster.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, 20f), monster.transform.position);
        Assert.Equal(0.5f, monster.GetComponent<AudioSource>().volume);

        // Leaving the underground puts the monster away
        monster.SetActive(true);
        // An UndergroundDisabler that is switched on with the monster and ChaseBlack assigned
        // turns the monster off at once.
        Add<UndergroundDisabler>(Thing("Exit", Vector3.zero, null, false), "monster", monster.transform, "chaseBlack", black).gameObject.SetActive(true);
        Assert.False(monster.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
