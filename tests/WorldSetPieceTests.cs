/*
 * Builds one set piece at a time in the 2.5D party scene and checks what follows when a dialogue
 * line performs its event, or when a prop watches the player. Each test enters the scene with an
 * optional save seed and build step, then creates GameObjects whose serialized fields Add sets by
 * name. It usually talks to the holder through Speak and steps frames before asserting on
 * positions, active flags, save values and message-box text. Shared statics such as Player and
 * PartyManager.manager are read directly after Enter.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;
using static WorldScene;

// Job 16 of the 2.5D world: the set pieces dialogue lines perform, and the props that watch the player.
public class WorldSetPieceTests
{
    // Someone whose lines are the given ones, talked to.
    static MessageBox Speak(GameObject g, params NPCMessage[] lines)
    {
        // Makes g talkable and steps one frame so the new NPC can initialise before
        // InitiateDialouge starts its first line. A blank line holding an event performs that
        // event when dialogue reaches it.
        NPC npc = Npc(g, lines);
        Host.Step(Game.Frame);
        npc.InitiateDialouge();
        return BoxOf(npc);
    }

    /// <summary>
    /// A music controller with its audio source, passed to Enter as the build step so it exists
    /// when the scene loads.
    /// </summary>
    static void Music() { new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>(); }

    [Fact]
    public void TheSnoodlewonkerSlidesInBesideThePlayerAndSavesTheCheckpoint()
    {
        Enter(null, Music);
        GameObject snoodle = Thing("Snoodlewonker", Vector3.zero, null, false);
        GameObject cave = Thing("Cave", Vector3.zero);
        cave.AddComponent<AudioSource>();
        // Fields: the hidden creature, an appear speed of 8, a roar clip, the jaw child, and the
        // jaw's start position that is checked later.
        Event_SnoodlewonkerAppear appear = Add<Event_SnoodlewonkerAppear>(cave, "snoodlewonker", snoodle, "appearSpeed", 8f, "roarSound", DialogueScene.Blank("Roar"),
            "jaw", Thing("Jaw", Vector3.zero, snoodle.transform).transform, "jawStartPos", new Vector3(0f, 1f, 0f));
        MessageBox box = Speak(cave, Line("", appear), Line("RUN!"));
        Host.Step(Game.Frame);
        // After one frame the test expects the checkpoint saved as 1, the creature parented to the
        // player and shown, its jaw at jawStartPos, and the dialogue moved on to 'RUN!'.
        Assert.Equal(1, ZPlayerPrefs.GetInt("SnoodleCheckpoint"));
        Assert.Equal(Player.transform, snoodle.transform.parent);
        Assert.True(snoodle.activeSelf);
        Assert.Equal(new Vector3(0f, 1f, 0f), snoodle.transform.GetChild(0).localPosition);
        Assert.Equal("RUN!", Line(box));
        // Allows 0.1 units around the expected local spot beside the player.
        Assert.True(Vector3.Distance(new Vector3(2.1f, 0.31f, -1.1f), snoodle.transform.localPosition) <= 0.1f);
    }

    [Fact]
    public void SentToTheIslandThePlayerGoesAloneAndThePortIsLeftBehind()
    {
        Enter();
        // The dog has to exist before the event runs, so the test can check afterwards that it was
        // hidden.
        CompanionFollower dog = Dog();
        Camera.main.gameObject.AddComponent<ObjectShaker>();
        GameObject island = Thing("Island", Vector3.zero, null, false);
        GameObject port = Thing("PortBW", Vector3.zero);
        GameObject boat = Thing("Boat", Vector3.zero);
        Speak(boat, Line("", Add<Event_SendToIsland>(boat, "island", island, "bwPort", port, "newPlayerPos", new Vector3(30f, 0f, 30f))));
        Host.Step(Game.Frame);
        Assert.Equal(new Vector3(30f, 0f, 30f), Player.transform.position);
        // Compares four flags at once: island on, port off, dog off, and the party manager's child
        // 1 (where saved party members appear in the next test) off.
        Assert.Equal((true, false, false, false), (island.activeSelf, port.activeSelf, dog.gameObject.activeSelf, PartyManager.manager.transform.GetChild(1).gameObject.activeSelf));
    }

    [Fact]
    public void ThePartyMembersWalkOffAfterTortleyAndLeave()
    {
        Enter(() =>
        {
            // Two members are saved so the party manager holds them as children; after the
            // walk-off it is expected to keep only one child.
            ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.GRIN);
            ZPlayerPrefs.SetInt("PartyMember2", (int)FriendlyEncounterActorInfo.CharacterID.FRANCE);
        });
        GameObject tortley = Thing("Tortley", new Vector3(-3f, 0f, 2f));
        MessageBox box = Speak(tortley, Line("", Add<Event_MembersFollowTortley>(tortley, "tortley", tortley.transform)), Line("They're gone."));
        // Child 1 is the first saved member, GRIN; after one second of walking his x is expected
        // past 1.
        Transform grin = PartyManager.manager.transform.GetChild(1);
        Game.Run(1f);
        Assert.True(grin.position.x > 1f);
        Assert.Equal("They're gone.", Line(box));
        Assert.Equal(1, PartyManager.manager.transform.childCount);
    }

    [Fact]
    public void MortonAnswersHisWifeWhenHeIsInTheParty()
    {
        // With Morton saved in the party, an object named Morton is expected in the scene;
        // GameObject.Find locates it to read his message box.
        Enter(() => ZPlayerPrefs.SetInt("PartyMember1", (int)FriendlyEncounterActorInfo.CharacterID.MORTON));
        GameObject wife = Thing("MortonWife", new Vector3(2f, 0f, 2f));
        Event_MortonWifeResponse response = Add<Event_MortonWifeResponse>(wife, "mortonResponse", new List<NPCMessage> { Line("Yes, dear.") });
        Speak(wife, Line("", response), Line("Good."));
        Assert.Equal("Yes, dear.", Say(GameObject.Find("Morton").GetComponent<NPC>().GetNPCMessageBox()));
        // The wife's NPC is expected to keep the player frozen while Morton answers.
        Assert.True(wife.GetComponent<NPC>().keepPlayerFrozen);
    }

    [Fact]
    public void TheGoodbyeEventHasTheBuddySayByeAndQuits()
    {
        Enter();
        // A door whose only line is the goodbye event. The buddy's line uses the saved buddy name,
        // and half a second later the host is expected to have quit.
        Talk(Event<Event_PerformGoodbye>(Thing("Door", Vector3.zero)));
        Assert.Equal("Bye, Ann!", Say(BuddyBox));
        Game.Run(0.5f);
        Assert.True(Host.HasQuit);
    }

    [Theory]
    [InlineData("4321", "Come in.")]
    [InlineData("1234", "Wrong.")]
    public void TheHideoutAsksForTheSavedPassword(string answer, string reply)
    {
        // The saved password is 4321. The InlineData cases give a right and a wrong answer,
        // expecting responses 0 and 1 respectively.
        Enter(() => ZPlayerPrefs.SetInt("RaffPassword", 4321));
        GameObject raff = Thing("RaffDoor", Vector3.zero);
        // specificNumbers starts at {0}. The test expects Event_SetHideoutPassword, run on the
        // line just before, to make the saved 4321 the accepted answer.
        Event_OpenInputBox ask = Add<Event_OpenInputBox>(raff, "inputBox", PartyScene.InputBox, "inputEvent", Event_OpenInputBox.InputBoxEvents.Number, "specificNumbers", new[] { 0 });
        ask.responses = new List<NpcDialougeChain>
        {
            new NpcDialougeChain { dialogue = new List<NPCMessage> { Line("Come in.") } },
            new NpcDialougeChain { dialogue = new List<NPCMessage> { Line("Wrong.") } },
            new NpcDialougeChain { dialogue = new List<NPCMessage> { Line("Numbers only.") } },
        };
        MessageBox box = Speak(raff, Line("Password?"), Line("", Add<Event_SetHideoutPassword>(raff)), Line("", ask));
        Assert.Equal("Password?", Say(box));
        Answer(answer);
        Assert.Equal(reply, Line(box));
    }

    [Fact]
    public void SlappingTheDrumSoundsAndShakesIt()
    {
        Enter();
        GameObject drum = Thing("Drum", Vector3.zero);
        AudioSource sound = drum.AddComponent<AudioSource>();
        // A one-second clip, so it is still playing a frame after the slap.
        sound.clip = DialogueScene.Blank("Bong", 1f);
        ObjectShaker shaker = drum.AddComponent<ObjectShaker>();
        Speak(drum, Line("", Add<Event_SlapDrum>(drum)), Line("Bong."));
        Host.Step(Game.Frame);
        Assert.True(sound.isPlaying);
        Assert.True(shaker.isShaking);
    }

    [Fact]
    public void TheLeverInTheCutsceneOpensTheCloset()
    {
        Enter();
        // The closet starts closed, with the open sprite and the arrows hidden; the lever event is
        // expected to swap all three.
        GameObject closed = Thing("ClosetClosed", Vector3.zero), opened = Thing("ClosetOpen", Vector3.zero, null, false), arrows = Thing("Arrows", Vector3.zero, null, false);
        GameObject lever = Thing("Lever", Vector3.zero);
        Speak(lever, Line("", Add<Event_LeverFlip>(lever, "closetClosed", closed, "closetOpened", opened, "arrows", arrows)), Line("Click."));
        Host.Step(Game.Frame);
        Assert.Equal((false, true, true), (closed.activeSelf, opened.activeSelf, arrows.activeSelf));
    }

    [Fact]
    public void StairsLiftThePlayerAlongThemAndLetItDownOffThem()
    {
        Enter();
        // A stairs trigger centred at z 1.5 and 4 high, whose fields map z 0 to 2 onto y 0 to 1.
        GameObject stairs = Thing("Stairs", new Vector3(0f, 0.65f, 1.5f));
        Solid(stairs, new Vector3(2f, 4f, 2f), true);
        Add<StairsController>(stairs, "startZ", 0f, "endZ", 2f, "startY", 0f, "endY", 1f);
        Hold(KeyCode.W, 0.4f);
        float z = Player.transform.localPosition.z;
        Assert.True(z > 0.9f);
        // The test expects y = z / 2, a straight ramp between the fields; for example z 1.2 gives
        // y 0.6, compared to two decimals.
        Assert.Equal(z / 2f, Player.transform.localPosition.y, 2);
        Hold(KeyCode.S, 0.5f);
        // Walking back off the stairs is expected to set the player down at y 0.
        Assert.Equal(0f, Player.transform.localPosition.y);
    }

    [Fact]
    public void AShadowTurnsWithThePlayerAndDarkensWithTheRoom()
    {
        Enter();
        Darkness();
        // Instant darkness of 0.9; the shadow sprite's alpha is expected to read 0.75 afterwards.
        DarknessController.darknessController.SetInstantDarkness(0.9f);
        GameObject shadow = Thing("Shadow", new Vector3(2f, 0f, 2f));
        Thing("Sprite", shadow.transform.position, shadow.transform).AddComponent<SpriteRenderer>();
        shadow.AddComponent<ShadowController>();
        Game.Run(0.1f);
        // After 0.1 s the shadow is expected turned to 225 degrees about y, with an x scale of
        // 0.65.
        Assert.Equal(225f, shadow.transform.localEulerAngles.y, 2);
        Assert.Equal(0.65f, shadow.transform.localScale.x, 3);
        Assert.Equal(0.75f, shadow.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void ASellerCallsOutOnlyToAPlayerInFrontOfItAndNearby()
    {
        Enter();
        // Only the first seller, at (1,0,3), is expected to call out. The second sits at z -3
        // instead of 3, and the third is much farther along x at 8.
        var sellers = new[] { new Vector3(1f, 0f, 3f), new Vector3(1f, 0f, -3f), new Vector3(8f, 0f, 3f) };
        var animators = new List<Animator>();
        foreach (Vector3 at in sellers)
        {
            GameObject seller = Thing("Seller", at);
            animators.Add(seller.AddComponent<Animator>());
            seller.AddComponent<SellerController>();
        }
        Game.Run(0.1f);
        // Reads each Animator's non-public bools dictionary by reflection to get its Enabled
        // parameter; the lookup throws if a seller never set that key.
        var enabled = animators.ConvertAll(a => ((Dictionary<string, bool>)typeof(Animator).GetField("bools", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a))["Enabled"]);
        Assert.Equal(new[] { true, false, false }, enabled);
    }
}
