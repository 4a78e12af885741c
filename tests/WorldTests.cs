/*
 * Drives the 2.5D world through scripted scenes: each test calls Enter, builds objects with the
 * static scene helpers, steps or runs the host, feeds key presses and then checks positions,
 * active flags, animator states, saved preferences and the host's error list. No test keeps state
 * of its own, but inside each test the order of steps matters, because later assertions read what
 * earlier input left behind. M rounds matrices so that projection comparisons can use exact
 * equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static PartyScene;
using static WorldScene;

// Jobs 1-4 of the 2.5D world: walking, talking and keys, doors, the camera, the buddy button.
public class WorldTests
{
    [Fact]
    public void ThePlayerWalksUntilBlockedTalksToWhatItFacesLightsTheLanternAndMeetsABuddyTrigger()
    {
        Enter();
        GameObject lantern = Darkness();
        GameObject sign = Thing("Sign", new Vector3(0f, 0.65f, 1f));
        Solid(sign, new Vector3(2f, 2f, 0.2f));
        NPC signNpc = Npc(sign, Line("Keep out."));
        GameObject lake = Thing("Lake", new Vector3(1.5f, 0.65f, 0.5f));
        lake.tag = "Buddy";
        // Unlike the sign, the lake's Solid call passes true. The later walk relies on this to
        // enter the lake as the buddy's trigger instead of being blocked by it.
        Solid(lake, new Vector3(0.5f, 2f, 2f), true);
        NPC buddy = Npc(lake, Line("Nice lake!"));
        Add<BuddyMsgTrigger>(lake, "triggerID", "LakeTalk");
        // One frame is stepped after the props are built and before the first key press.
        Host.Step(Game.Frame);

        // L toggles the lantern, so two presses turn it on and then off again.
        Key(KeyCode.L);
        Assert.True(lantern.activeSelf);
        Key(KeyCode.L);
        Assert.False(lantern.activeSelf);

        // W walks up until the rays 0.3 ahead meet the sign; Space talks to it
        Hold(KeyCode.W, 1f);
        // The sign sits at z 1 with depth 0.2, so its near face is at 0.9. With rays 0.3 ahead,
        // the player stops near 0.9 - 0.3 = 0.6, inside this range.
        Assert.InRange(Player.transform.position.z, 0.55f, 0.7f);
        Assert.Equal("sign", Player2_5D.blockingObject);
        Key(KeyCode.Space);
        Assert.True(Player.Frozen());
        Assert.Equal("Keep out.", Say(BoxOf(signNpc)));
        // No key is pressed here, so only the passing 0.3 seconds can unfreeze the player.
        Game.Run(0.3f);
        Assert.False(Player.Frozen());

        // Walking right into the buddy's trigger stops the player for the buddy's line, once for good
        Hold(KeyCode.D, 0.6f);
        Assert.Equal("Nice lake!", Line(BoxOf(buddy)));
        Assert.True(Player.Frozen());
        // The saved value of 1 under the trigger's ID is what marks this trigger as used.
        Assert.Equal(1, ZPlayerPrefs.GetInt("LakeTalk"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADoorOpensNearbyAndItsFadeSwapsTheRoomsPlacesAndSavesThePlayer()
    {
        Enter();
        Darkness();
        Follower();
        // A small box parented to the player, so it moves with the player toward the door.
        Solid(Thing("DoorCollider", Vector3.zero, Player.transform), new Vector3(0.3f, 0.3f, 0.3f), true);
        GameObject outside = Room("Outside", 1);
        // The house starts inactive, and its ID of 3 is what the door later saves under RoomID_2.
        GameObject house = Room("House", 3, false);
        GameObject fadeObject = Thing("Fade", Vector3.zero, null, false);
        fadeObject.AddComponent<SpriteRenderer>();
        SceneFader_2_5 fader = Add<SceneFader_2_5>(fadeObject, "fadeSrc", fadeObject.AddComponent<AudioSource>());
        GameObject doorObject = Thing("Door", new Vector3(0f, 0.65f, 2.5f), outside.transform);
        doorObject.tag = "Door";
        Solid(doorObject, new Vector3(1f, 2f, 0.4f), true);
        Animator doorAnimator = doorObject.AddComponent<Animator>();
        // The door stands 2.5 ahead, beyond its openDistance of 2. It starts closed and opens only
        // once W carries the player nearer.
        Add<Door_2_5>(doorObject, "openDistance", 2f, "newPlayerPos", new Vector3(1f, 0f, -2f), "fade", fadeObject,
            "objectToHide", outside, "objectToShow", house, "direction", SceneFader_2_5.TargetPlayerDirection.UP);
        Host.Step(Game.Frame);
        Assert.True(DialogueScene.Holds(doorAnimator, "Close"));

        Hold(KeyCode.W, 0.8f);
        Assert.True(DialogueScene.Holds(doorAnimator, "Open"));
        // Half a second after opening, the fade is shown and the player component is disabled.
        Game.Run(0.5f);
        Assert.True(fadeObject.activeSelf);
        Assert.False(Player.enabled);

        // The fade's animation: UpdateObjects when black, hideSelf at its end
        DialogueScene.AnimationEvent(fader, "UpdateObjects");
        Assert.False(outside.activeSelf);
        Assert.True(house.activeSelf);
        // newPlayerPos (1, 0, -2) becomes the local position and is saved as "1/0/-2", with the
        // coordinates joined by slashes.
        Assert.Equal(new Vector3(1f, 0f, -2f), Player.transform.localPosition);
        Assert.Equal(Player2_5D.direction.UP, Player.currentDir);
        Assert.Equal(3, ZPlayerPrefs.GetInt("RoomID_2"));
        Assert.Equal("1/0/-2", ZPlayerPrefs.GetString("PlayerPosition"));
        DialogueScene.AnimationEvent(fader, "hideSelf");
        Game.Run(0.4f);
        Assert.True(Player.enabled);
        Assert.False(Player.Frozen());
        Assert.False(fadeObject.activeSelf);

        // A locked door far away is held open once the underground is unlocked
        GameObject gate = Thing("Gate", new Vector3(20f, 0.65f, 20f));
        Animator gateAnimator = gate.AddComponent<Animator>();
        // The gate is at (20, 20), far outside its openDistance of 2. Once unlocked, only the
        // unlock event can open it.
        Door_2_5 locked = Add<Door_2_5>(gate, "openDistance", 2f);
        locked.locked = true;
        Host.Step(Game.Frame);
        Assert.False(DialogueScene.Holds(gateAnimator, "Open"));
        Say(Talk(Event<Event_UnlockUnderground>(Thing("Miner", Vector3.zero), "door", locked)));
        Host.Step(Game.Frame);
        Assert.True(DialogueScene.Holds(gateAnimator, "Open"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Flattens the 16 entries, rounding each to 5 decimals, so float noise does not break
    /// Assert.Equal.
    /// </summary>
    static double[] M(Matrix4x4 m) { return Enumerable.Range(0, 16).Select(i => Math.Round(m[i], 5)).ToArray(); }

    [Fact]
    public void TheCameraFollowsAtItsOffsetAndBlendsBetweenOrthographicAndPerspective()
    {
        Enter();
        PartyCameraFollower follower = Follower();
        // bottom is the first child of the follower's last child.
        Transform bottom = follower.transform.GetChild(follower.transform.childCount - 1).GetChild(0);
        Game.Run(3.5f);
        // After 3.5 seconds the follower has settled within 0.05 of its offset, pitched about 30
        // degrees.
        Assert.True(Vector3.Distance(follower.transform.localPosition, new Vector3(0f, 5.75f, -10f)) < 0.05f);
        Assert.InRange(follower.transform.eulerAngles.x, 29.9f, 30.1f);
        Assert.Equal(-6.35f, bottom.localPosition.y);

        // An aspect of about 1.778 means an ortho size of 4 spans ±7.11 horizontally.
        float aspect = 1920f / 1080f;
        Camera camera = follower.GetComponent<Camera>();
        Assert.Equal(M(Matrix4x4.Perspective(45f, aspect, 0.3f, 1000f)), M(camera.projectionMatrix));
        follower.GetComponent<PerspectiveSwitcher>().MoveToOrtho(4f, 10f);
        Game.Run(0.3f);
        // After 0.3 seconds the blend toward ortho is still unfinished. After 3 seconds more, it
        // matches exactly.
        Assert.NotEqual(M(Matrix4x4.Ortho(-4f * aspect, 4f * aspect, -4f, 4f, 0.3f, 1000f)), M(camera.projectionMatrix));
        Game.Run(3f);
        Assert.Equal(M(Matrix4x4.Ortho(-4f * aspect, 4f * aspect, -4f, 4f, 0.3f, 1000f)), M(camera.projectionMatrix));
        follower.GetComponent<PerspectiveSwitcher>().SwapToPerspective(true);
        Game.Run(0.2f);
        // With true, the switch back is already fully perspective within 0.2 seconds, unlike the
        // gradual move to ortho.
        Assert.Equal(M(Matrix4x4.Perspective(45f, aspect, 0.3f, 1000f)), M(camera.projectionMatrix));
    }

    // The buddy's location conversations (BuddyConversation is the game's own serialized class).
    static IList Conversations(params (BuddyConversationRegion_2_5.Region, string)[] chats)
    {
        // The type is looked up by name in the controller's assembly, and a List of it is built
        // through reflection. Each chat becomes one conversation holding a single one-line chain.
        Type type = typeof(BuddyButtonController_2_5).Assembly.GetType("BuddyConversation");
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
        foreach (var chat in chats)
        {
            object c = Activator.CreateInstance(type);
            BootScene.Set(c, "region", chat.Item1);
            BootScene.Set(c, "conversations", new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = new List<NPCMessage> { Line(chat.Item2) } } });
            list.Add(c);
        }
        return list;
    }

    [Fact]
    public void TheBuddyButtonSaysTheRegionsChatOnceThenRotatesTheGeneralOnesAndCountsToTheAchievement()
    {
        // The count starts at 17, so three presses bring it to 20, the value checked together with
        // the MY_BUTTON achievement.
        Enter(() => ZPlayerPrefs.SetInt("BuddyButtonCount", 17));
        GameObject tavern = Thing("Tavern", Vector3.zero);
        Solid(tavern, new Vector3(4f, 4f, 4f), true);
        BuddyConversationRegion_2_5 region = Add<BuddyConversationRegion_2_5>(tavern, "thisRegion", BuddyConversationRegion_2_5.Region.Tavern);
        GameObject buddy = GameObject.Find("Buddy");
        buddy.AddComponent<BuddyButtonController_2_5>();
        BootScene.Set(buddy.GetComponent<BuddyButtonController_2_5>(), "locationConversations", Conversations((BuddyConversationRegion_2_5.Region.Tavern, "Cozy tavern.")));
        BootScene.Set(buddy.GetComponent<BuddyButtonController_2_5>(), "generalConversations",
            new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = new List<NPCMessage> { Line("Hi one.") } }, new NpcDialougeChain { dialogue = new List<NPCMessage> { Line("Hi two.") } } });
        // Running 0.2 seconds lets the tavern box set the static CURRENT_REGION.
        Game.Run(0.2f);
        Assert.Equal(BuddyConversationRegion_2_5.Region.Tavern, BuddyConversationRegion_2_5.CURRENT_REGION);

        var said = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Key(KeyCode.B);
            said.Add(Say(BuddyBox));
            // 0.3 seconds between presses lets each line finish before the next B.
            Game.Run(0.3f);
        }
        Assert.Equal("Cozy tavern.", said[0]);
        // The two general chats may come in either order, so they are sorted before comparing.
        Assert.Equal(new[] { "Hi one.", "Hi two." }, said.Skip(1).OrderBy(s => s));
        Assert.Equal(20, ZPlayerPrefs.GetInt("BuddyButtonCount"));
        Assert.Contains(SteamAchievementUnlock.Achievement.MY_BUTTON, SteamAchievementUnlock.unlocked);

        // A region the buddy has nothing for falls back to the general chats
        region.thisRegion = BuddyConversationRegion_2_5.Region.Inn;
        // Changing thisRegion only takes effect after time runs, as CURRENT_REGION is read on the
        // next press.
        Game.Run(0.2f);
        Key(KeyCode.B);
        // Having said both general chats, the rotation comes back to the first one that was said.
        Assert.Equal(said[1], Say(BuddyBox));
        Game.Run(0.3f);
        Assert.False(Player.Frozen());
        Assert.Empty(Host.Errors);
    }
}
