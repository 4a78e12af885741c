/*
 * Walks the 2D player through the overworld's systems, one scene per test: movement and collision,
 * doors and room fades, the lantern and darkness, night, music regions and camera follow. Each
 * test builds its objects in Load's setup callback, with a second callback writing ZPlayerPrefs
 * where a saved state is needed. Body adds the player's Rigidbody2D where triggers must be met.
 * The tests then press or hold keys, run time and fire animation events by name. The checks read
 * positions, active flags, the saved RoomID and PlayerPosition, and darkness, and the tests end
 * with AssertNoErrors except the locked-door case, which returns early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static OverworldScene;

public class OverworldTests
{
    // From its saved position the player walks 2.75 u/s through a trigger to an NPC's box, stops there and talks to it.
    [Fact]
    public void HeldDWalksThroughTriggersToASolidBoxAndSpaceTalksToTheNpcFaced()
    {
        NPC npc = null;
        Load(() =>
        {
            Box2D("Patch", new Vector3(0.9f, 0f, 0f), 0.2f, true);
            npc = Npc("Blug", new Vector3(1.8f, 0f, 0f));
            Say(npc, Line("Hi."));
        }, () => ZPlayerPrefs.SetString("PlayerPosition", "0.5/0/0"));
        Transform player = Player2D.player.transform;
        Assert.Equal(new Vector3(0.5f, 0f, 15f), player.position);

        Host.Press(KeyCode.D);
        Game.Run(0.2f);
        // 0.2 s at 2.75 u/s gives 0.5 + 0.55 = 1.05, checked to 2 decimals, so the trigger patch
        // at 0.9 did not stop the player.
        Assert.Equal(0.5f + 2.75f * 0.2f, player.position.x, 2);
        Game.Run(1f);
        Host.Release(KeyCode.D);
        Host.Step(Game.Frame);
        // After the full walk x must lie between 1.43 (1.64 − 0.16 − 0.05) and 1.48 (1.64 − 0.16),
        // short of the NPC at 1.8.
        Assert.InRange(player.position.x, 1.64f - 0.16f - 0.05f, 1.64f - 0.16f);
        Press(KeyCode.Space);
        Assert.Equal(new[] { "Hi." }, ReadAll(npc.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }

    // Walking into a door's trigger fades to the next room: rooms swap, the player is placed, the room's darkness, RoomID and the
    // save are set, the dog stays only in Hub, the camera is fixed on the room. A locked door only unfreezes the player.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADoorTriggerFadesToTheNextRoomUnlessLocked(bool locked)
    {
        GameObject hub = null, cellar = null, fade = null;
        Door door = null;
        DogFollow dog = null;
        Load(() =>
        {
            hub = new GameObject("Hub");
            cellar = new GameObject("Cellar");
            cellar.SetActive(false);
            CameraController room = cellar.AddComponent<CameraController>();
            (room.roomID, room.cameraFollowDisabled) = (4, true);
            cellar.transform.position = new Vector3(20f, 5f, 0f);
            fade = new GameObject("SceneFade", typeof(Animator), typeof(SceneFade));
            fade.SetActive(false);
            // The door trigger lies 0.6 below the player, and holding S for 0.3 s walks into it.
            door = Box2D("Door", new Vector3(0f, -0.6f, 0f), 0.3f, true, "Door").AddComponent<Door>();
            door.locked = locked;
            foreach (var f in new (string, object)[] { ("fade", fade), ("objectToHide", hub), ("objectToShow", cellar), ("newPlayerPos", new Vector2(20f, 4f)), ("newDarkness", 0.6f) })
                BootScene.Set(door, f.Item1, f.Item2);
            Darkness();
            dog = Dog(new Vector3(-1f, 0f, 0f));
        });
        Body();

        Hold(KeyCode.S, 0.3f);
        Assert.Equal(!locked, fade.activeSelf);
        // When locked, the fade stays off and the player is not frozen; when unlocked, the fade is
        // on and the player is frozen.
        Assert.Equal(locked, !Player2D.player.Frozen());
        if (locked) return;
        // The fade's two animation events are fired by name in this order, UpdateObjects then
        // hideSelf.
        AnimationEvent(fade.GetComponent<SceneFade>(), "UpdateObjects");
        AnimationEvent(fade.GetComponent<SceneFade>(), "hideSelf");
        Game.Run(0.5f);
        Assert.Equal((false, true, false), (hub.activeSelf, cellar.activeSelf, dog.gameObject.activeSelf));
        // The player is placed at newPlayerPos (20, 4) with z 1, which is saved as "20/4/1".
        Assert.Equal(new Vector3(20f, 4f, 1f), Player2D.player.transform.position);
        Assert.Equal((4, "20/4/1", 0.6f), (ZPlayerPrefs.GetInt("RoomID"), ZPlayerPrefs.GetString("PlayerPosition"), DarknessController.darknessController.GetDarkness()));
        Assert.Equal(new Vector3(20f, 5f, -10f), Camera.main.transform.position);
        Assert.False(fade.activeSelf);
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    // The lantern used twice: its light lit (the darkness eases to 0.1 under the target) then put out; a region entered sets
    // the target; the tree's light stays off while the player carries a lantern.
    [Fact]
    public void TheLanternLowersTheDarknessAndRegionsSetIt()
    {
        DarknessController darkness = null;
        GameObject treeLight = null;
        Load(() =>
        {
            darkness = Darkness();
            // Darkness starts at 0.8, and the lantern's light takes it 0.1 below the target: 0.7
            // here, 0.4 once the Grove's 0.5 is set, and back to 0.5 when the light is put out.
            darkness.SetInstantDarkness(0.8f);
            GameObject lantern = Item("Lantern", ItemDictionary.item.lantern);
            NPC itemNpc = lantern.GetComponent<NPC>();
            NPCMessage lanternSwitch = Do<Event_LanternSwitch>(itemNpc, ("turnOnMessage", "Light it?"), ("turnOffMessage", "Put it out?"));
            // The lantern's usable dialogue runs the switch event, then an empty line, then the
            // same event again on a bare message that shares its eventToPerform.
            lantern.GetComponent<Player2DInventoryItem>().usableDialougeNoObject = new List<NPCMessage> { lanternSwitch, Line(""),
                new NPCMessage { text = "", eventToPerform = lanternSwitch.eventToPerform } };
            Menu.inventoryItems.Add(lantern);
            // A default interaction saying "Nothing." is registered.
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = new List<NPCMessage> { Line("Nothing.") } });
            treeLight = new GameObject("TreeLight");
            BootScene.Set(new GameObject("Tree").AddComponent<LanternTree_2D>(), "lanternLight", treeLight);
            BootScene.Set(Box2D("Grove", new Vector3(0f, -1f, 0f), 0.5f, true).AddComponent<DarkRegionController>(), "targetDarkness", 0.5f);
        });
        Body();
        MessageBox itemBox = Menu.itemMessageBoxObject.GetComponent<MessageBox>();
        Assert.False(treeLight.activeSelf);

        Game.Run(1f);
        UseFirstItem();
        Assert.Equal(new[] { "Light it?" }, ReadAll(itemBox));
        Game.Run(1f);
        Assert.Equal(0.7f, darkness.transform.GetComponent<SpriteRenderer>().color.a, 2);
        // Holding S for 0.4 s moves the player into the Grove region at y −1.
        Hold(KeyCode.S, 0.4f);
        Game.Run(1f);
        Assert.Equal(0.4f, darkness.transform.GetComponent<SpriteRenderer>().color.a, 2);
        UseFirstItem();
        Assert.Equal(new[] { "Put it out?" }, ReadAll(itemBox));
        Game.Run(1f);
        Assert.Equal(0.5f, darkness.transform.GetComponent<SpriteRenderer>().color.a, 2);
        AssertNoErrors();
    }

    // At night (TraversalDialouge 3) the darkness holds at 0.9, the night music plays and the night's triggers show.
    [Fact]
    public void AtNightTheDarknessHoldsAt09WithTheNightMusic()
    {
        DarknessController darkness = null;
        AudioSource music = null;
        AudioClip night = Blank("Night", 30f);
        GameObject owl = null;
        Load(() =>
        {
            darkness = Darkness();
            music = Music(Blank("Town", 30f));
            owl = new GameObject("Owl");
            owl.SetActive(false);
            NightController_2D controller = new GameObject("Night").AddComponent<NightController_2D>();
            foreach (var f in new (string, object)[] { ("nightMusic", night), ("nightTriggers", new[] { owl }), ("disableObjects", new GameObject[0]), ("disableOnStart", new GameObject[0]) })
                BootScene.Set(controller, f.Item1, f.Item2);
        }, () => ZPlayerPrefs.SetInt("TraversalDialouge", 3));

        Game.Run(0.5f);
        // Darkness is forced to 0.2, yet one frame later it reads 0.9, so night holds the value
        // rather than setting it once.
        darkness.SetInstantDarkness(0.2f);
        Host.Step(Game.Frame);
        Assert.Equal((0.9f, night, true), (darkness.GetDarkness(), music.clip, owl.activeSelf));
        // Night also saves Chamber Door's dialogue ID as 2.
        Assert.Equal(2, ZPlayerPrefs.GetInt("Chamber Door_DialougeID"));
        AssertNoErrors();
    }

    // A music region entered fades the song out, swaps the clip and fades it in; an animation plays its sound; the ambience
    // loops and is muted while paused.
    [Fact]
    public void AMusicRegionFadesOutSwapsAndFadesInTheClip()
    {
        AudioSource music = null, ambience = null, chime = null;
        AudioClip cave = Blank("Cave", 30f);
        Load(() =>
        {
            // The music has no start clip, so Town is set and played by hand.
            music = Music(null);
            music.clip = Blank("Town", 30f);
            music.Play();
            BootScene.Set(Box2D("Cave", new Vector3(0f, -1f, 0f), 0.5f, true).AddComponent<MusicRegion>(), "music", cave);
            ambience = new GameObject("Ambience").AddComponent<AudioSource>();
            ambience.gameObject.AddComponent<AmbienceSoundController>();
            chime = new GameObject("Chime").AddComponent<AudioSource>();
            BootScene.Set(chime.gameObject.AddComponent<SoundPlay>(), "clip", Blank("Ding"));
        });
        Body();

        // After 0.4 s of S the player is in the Cave region at y −1. The clip is still Town, with
        // its volume between 0.2 and 0.9.
        Hold(KeyCode.S, 0.4f);
        Assert.Equal("Town", music.clip.name);
        Assert.InRange(music.volume, 0.2f, 0.9f);
        // 1.2 s later the clip is Cave and playing below 0.6 volume, and 1.5 s after that the
        // volume is back at 1.
        Game.Run(1.2f);
        Assert.Same(cave, music.clip);
        Assert.True(music.isPlaying && music.volume < 0.6f);
        Game.Run(1.5f);
        Assert.Equal(1f, music.volume);

        // PlaySound is fired as an animation event, by name.
        AnimationEvent(chime.GetComponent<SoundPlay>(), "PlaySound");
        Assert.True(chime.isPlaying);
        Assert.Equal((true, 1f), (ambience.loop, ambience.volume));
        // Paused is static and set on the class, and one frame later the ambience volume is 0.
        AmbienceSoundController.Paused = true;
        Host.Step(Game.Frame);
        Assert.Equal(0f, ambience.volume);
        AssertNoErrors();
    }

    // Faded into a room whose camera follows, the camera keeps on the walking player; RoomID is saved.
    [Fact]
    public void InAFollowingRoomTheCameraKeepsOnThePlayer()
    {
        GameObject fade = null, field = null;
        Load(() =>
        {
            field = new GameObject("Field");
            field.SetActive(false);
            // Room ID 7 is set, and cameraFollowDisabled is left as it is.
            field.AddComponent<CameraController>().roomID = 7;
            fade = new GameObject("SceneFade", typeof(Animator), typeof(SceneFade));
        });
        Camera.main.GetComponent<Camera2D>().enabled = false;

        // The transition hides nothing, shows the field and places the player at (1, 1, 0).
        fade.GetComponent<SceneFade>().SetupTransition(null, field, new Vector3(1f, 1f, 0f), false);
        AnimationEvent(fade.GetComponent<SceneFade>(), "UpdateObjects");
        AnimationEvent(fade.GetComponent<SceneFade>(), "hideSelf");
        Game.Run(0.5f);
        Hold(KeyCode.D, 0.4f);
        Assert.Equal(7, ZPlayerPrefs.GetInt("RoomID"));
        // After 0.4 s of D from x 1 the player is past 1.5, and the camera's x and y must match
        // the player's exactly; z is not compared.
        Assert.True(Player2D.player.transform.position.x > 1.5f);
        Assert.Equal((Vector2)Player2D.player.transform.position, (Vector2)Camera.main.transform.position);
        AssertNoErrors();
    }
}
