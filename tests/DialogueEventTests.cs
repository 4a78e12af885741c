/*
 * Drives whole dialogues through the scene that DialogueScene builds, one test per group of NPC
 * events, and checks the game state each event leaves behind. Each test loads a scene whose build
 * action makes an NPC and gives it lines, some of which are event components added with Do. Space
 * starts the talk with the NPC that stands below the player, and each later Space moves on a line.
 * Typed steps frames until a line is fully shown. Tests that wait on time, animations or other
 * objects step the host with Game.Run or fire animation events by hand, and end with
 * AssertNoErrors.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

// Jobs 4-9: a dialogue per job holding its events, each performed when Read reaches its line.
public class DialogueEventTests
{
    [Fact]
    public void FlowEventsLockSkipAndWaitForThePlayerAndOthers()
    {
        // Filled in by the build action, which runs only inside Load, so the asserts below can
        // reach the scene's objects.
        NPC npc = null, raff = null;
        GameObject gate = null;
        Load(() =>
        {
            npc = Npc();
            raff = Npc("Raff", new Vector3(2f, 0f, 0f));
            // Raff's own dialogue, which only starts when the NPC's InitiateDialouge event starts
            // it.
            Say(raff, Line("Psst."));
            gate = new GameObject("Gate");
            // Randomize, lock, start Raff and wait for Raff's box run as one chain after "Hi.".
            // The jump of 1 after "Press K." is there so that "Skipped." never shows.
            Say(npc, Line("Hi."), Do<Event_RandomizeMessageBox>(npc), Do<Event_LockNPC>(npc),
                Do<Event_InitiateDialouge>(npc, ("npcToInitiate", raff)), Do<Event_WaitForNPC>(npc, ("msgBoxToWaitFor", raff.MessageBoxObject.GetComponent<MessageBox>())),
                Line("Walk a bit."), Do<Event_WaitForMove>(npc), Line("Good."), Do<Event_WaitForObjectDisable>(npc, ("targetObject", gate)),
                Do<Event_WaitForKey>(npc, ("targetKey", KeyCode.K)), Line("Press K."), Do<Event_JumpToDialogueLine>(npc, ("jumpCount", 1)), Line("Skipped."), Line("Bye."));
        });
        // MessageBox sits on each NPC's MessageBoxObject, the first child that Npc builds.
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>(), raffBox = raff.MessageBoxObject.GetComponent<MessageBox>();

        // The player faces down at the start and the default NPC stands just below, so Space talks
        // to it.
        Press(KeyCode.Space);
        Assert.Equal("Hi.", Typed(box));
        Press(KeyCode.Space);
        Assert.True(npc.locked);
        Vector3 jiggled = box.transform.localPosition;
        // The box must have moved from the origin, but only within ±0.0125 on x and ±0.025 on y.
        Assert.True(jiggled != Vector3.zero && Mathf.Abs(jiggled.x) <= 0.0125f && Mathf.Abs(jiggled.y) <= 0.025f);
        Assert.Equal("Psst.", Typed(raffBox));
        // While it waits for Raff's box, the NPC's own box stays closed.
        Assert.False(Open(box));
        // This Space pages Raff's only line. When Raff's box closes, the wait ends and the NPC
        // goes on with its next line.
        Press(KeyCode.Space);
        Assert.False(Open(raffBox));
        Assert.Equal("Walk a bit.", Typed(box));

        Press(KeyCode.Space);
        // WaitForMove turns off the player's interaction until the player walks.
        Assert.False(Player2D.player.interactEnabled);
        Host.Press(KeyCode.LeftArrow);
        // Holding left for half a second is enough movement to end the wait. The assert that
        // follows needs interaction back on, and the inventory must not be left locked.
        Game.Run(0.5f);
        Host.Release(KeyCode.LeftArrow);
        Assert.True(Player2D.player.interactEnabled);
        Assert.False(Player2DInventory.Inventory.locked);
        Assert.Equal("Good.", Typed(box));

        Press(KeyCode.Space);
        // A few frames pass so the test can show the box stays shut while the gate object is still
        // active.
        Game.Run(0.3f);
        Assert.False(Open(box));
        gate.SetActive(false);
        // "Press K." is shown once the gate is off, before K has been pressed.
        Assert.Equal("Press K.", Typed(box));
        // K, not Space, moves past the line. The jump then drops "Skipped.", so "Bye." comes next.
        Press(KeyCode.K);
        Assert.Equal("Bye.", Typed(box));
        Press(KeyCode.Space);
        Assert.False(Open(box));
        AssertNoErrors();
    }

    // One NPC's line starts another's talk (here waiting on a gate) and a later line stops it.
    [Fact]
    public void AnNpcsTalkIsStartedAndStoppedFromAnotherDialogue()
    {
        NPC npc = null, raff = null;
        Load(() =>
        {
            npc = Npc();
            raff = Npc("Raff", new Vector3(2f, 0f, 0f));
            // Raff's talk waits on a gate that is never disabled, so it would stay open forever
            // unless something else stops it.
            Say(raff, Do<Event_WaitForObjectDisable>(raff, ("targetObject", new GameObject("Gate"))), Line("Never."));
            Say(npc, Do<Event_InitiateDialouge>(npc, ("npcToInitiate", raff)), Line("Raff, stop."),
                Do<Event_InitiateDialouge>(npc, ("npcToInitiate", raff), ("endDialouge", true)), Line("Better."));
        });
        // A single Space runs the first InitiateDialouge and then types "Raff, stop.".
        Press(KeyCode.Space);
        Assert.Equal("Raff, stop.", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        // Raff counts as initiated and its box stays active while it waits.
        Assert.True(raff.initiated);
        Assert.True(raff.MessageBoxObject.activeSelf);
        // The second InitiateDialouge, with endDialouge set, closes Raff's talk before "Better."
        // is typed.
        Press(KeyCode.Space);
        Assert.Equal("Better.", Typed(npc.MessageBoxObject.GetComponent<MessageBox>()));
        Assert.False(raff.initiated);
        Assert.False(raff.MessageBoxObject.activeSelf);
        AssertNoErrors();
    }

    // A jump skips the lines after the event; removing takes out the event's line and those before it (jumping back over them).
    [Theory]
    [InlineData(1, 0, "A B D", "A B D")]
    [InlineData(-2, 2, "A B C D", "A C D")]
    public void JumpsSkipLinesAndRemovalsDropThem(int jumpCount, int removeCount, string spoken, string next)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            // The dialogue reads A, B, the jump event, C, D. Removal only happens when removeCount
            // is above zero.
            Say(npc, Line("A"), Line("B"), Do<Event_JumpToDialogueLine>(npc, ("jumpCount", jumpCount), ("removeLines", removeCount > 0), ("removeCount", removeCount)), Line("C"), Line("D"));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        // Starts the talk. ReadAll then types and pages each line until the box closes.
        Press(KeyCode.Space);
        // With (1, 0) the jump skips C, so the reading is A B D. With (-2, 2) every line is still
        // shown on the first reading.
        Assert.Equal(spoken, string.Join(" ", ReadAll(box)));
        // Talking again reads the NPC's list once more, so any lines removed by the first reading
        // are now gone. With (-2, 2), B and the event line are gone and the reading is A C D.
        Press(KeyCode.Space);
        Assert.Equal(next, string.Join(" ", ReadAll(box)));
    }

    [Fact]
    public void SceneObjectEventsMoveShowHideAndAnimateThings()
    {
        NPC npc = null;
        GameObject crate = null, shelf = null, rock = null, lamp = null, ghost = null;
        DogFollow dog = null;
        // A 4×4 sprite at 4 pixels per unit, used only so the test can check the same object was
        // swapped in.
        Sprite smile = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4f);
        Load(() =>
        {
            npc = Npc();
            dog = Dog(new Vector3(-1f, 1f, 0f));
            crate = new GameObject("Crate", typeof(SpriteRenderer), typeof(Animator));
            crate.transform.position = new Vector3(3f, 3f, 0f);
            shelf = new GameObject("Shelf", typeof(ObjectShaker));
            rock = new GameObject("Rock");
            lamp = new GameObject("Lamp", typeof(Light));
            ghost = new GameObject("Ghost", typeof(SpriteRenderer));
            // The events after "Watch." run in order. SwapSprite, FlipSprite and DogBark act on
            // the NPC itself or the scene's dog, since no target is given.
            Say(npc, Line("Watch."),
                Do<Event_SetPosition>(npc, ("targetObject", crate), ("newPosition", new Vector3(4f, 5f, 0f))),
                Do<Event_SetScale>(npc, ("targetObject", crate), ("newScale", new Vector3(2f, 2f, 1f))),
                Do<Event_SetAnimation>(npc, ("targetObject", crate), ("triggerName", "open")),
                Do<Event_SwapSprite>(npc, ("newSprite", smile)),
                Do<Event_FlipSprite>(npc),
                Do<Event_HideSprite>(npc, ("spriteToHide", crate.GetComponent<SpriteRenderer>())),
                Do<Event_ChangeParent>(npc, ("targetObject", crate.transform), ("newParent", shelf.transform)),
                Do<Event_DestroyObject>(npc, ("objectToDestroy", rock)),
                Do<Event_DisableComponent>(npc, ("setting", Event_DisableComponent.Setting.Disable), ("componentToModify", lamp.GetComponent<Light>())),
                Do<Event_EnableDisableObject>(npc, ("setting", Event_EnableDisableObject.Setting.Disable), ("objectToModify", lamp), ("delay", 0.2f)),
                Do<Event_DogBark>(npc),
                Do<Event_ShakeObject>(npc, ("target", shelf.GetComponent<ObjectShaker>())),
                Do<Event_SetPlayerDirection>(npc, ("dir2D", Player2D.direction.LEFT)),
                Do<Event_SetPlayerSpeed>(npc, ("speed", 5f)),
                Do<Event_FadeColorInterpolation>(npc, ("target", ghost.GetComponent<SpriteRenderer>()), ("changeSpeed", 2f)),
                Do<Event_WalkTo>(npc, ("targetWalker", npc.gameObject), ("targetValue", 1f)),
                Line("Done."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("Watch.", Typed(box));
        // The instant events have all run by the time Space returns, so their effects are checked
        // without stepping further.
        Press(KeyCode.Space);
        Assert.Equal(new Vector3(4f, 5f, 0f), crate.transform.localPosition);
        Assert.Equal(new Vector3(2f, 2f, 1f), crate.transform.localScale);
        Assert.True(Holds(crate.GetComponent<Animator>(), "open"));
        Assert.Same(smile, npc.GetComponent<SpriteRenderer>().sprite);
        Assert.True(npc.GetComponent<SpriteRenderer>().flipX);
        Assert.False(crate.GetComponent<SpriteRenderer>().enabled);
        Assert.Same(shelf.transform, crate.transform.parent);
        Assert.True(rock == null);
        Assert.False(lamp.GetComponent<Light>().enabled);
        // DogBark finds the dog made by Dog, sets its bark trigger and plays the bark clip.
        Assert.True(Holds(dog.GetComponent<Animator>(), "bark"));
        Assert.True(dog.GetComponent<AudioSource>().isPlaying);
        Assert.True(shelf.GetComponent<ObjectShaker>().isShaking);
        Assert.Equal(Player2D.direction.LEFT, Player2D.player.currentDir);
        // The box is closed because the delayed disable, the fade and the walk are still going.
        Assert.False(Open(box));

        // 0.3 s passes the lamp's 0.2 s delay, and the fade at speed 2 has brought the ghost's
        // alpha to 0 within two decimals.
        Game.Run(0.3f);
        Assert.False(lamp.activeSelf);
        Assert.Equal("Done.", Typed(box));
        Assert.Equal(0f, ghost.GetComponent<SpriteRenderer>().color.a, 2);
        // WalkTo with targetValue 1 moved the NPC right to at least x = 1, with the right-walk
        // trigger set.
        Assert.True(npc.transform.position.x >= 1f);
        Assert.True(Holds(npc.GetComponent<Animator>(), "blug_walkr"));

        // Once the talk ends, SetPlayerSpeed shows: half a second of Up at speed 5 moves the
        // player about 2.5 units, so y must land in 2.3–2.7.
        Press(KeyCode.Space);
        Host.Press(KeyCode.UpArrow);
        Game.Run(0.5f);
        Assert.InRange(Player2D.player.transform.position.y, 2.3f, 2.7f);
        AssertNoErrors();
    }

    [Fact]
    public void CameraAndScreenEventsPanGlitchDarkenFreezeAndFade()
    {
        NPC npc = null;
        GameObject roomA = null, roomB = null, fade = null;
        SpriteRenderer darkness = null;
        Load(() =>
        {
            npc = Npc();
            roomA = new GameObject("RoomA");
            roomB = new GameObject("RoomB");
            roomB.SetActive(false);
            fade = new GameObject("SceneFade", typeof(Animator), typeof(SceneFade));
            // SceneFade starts inactive. The test checks that Fade turns it on.
            fade.SetActive(false);
            GameObject dark = new GameObject("Darkness", typeof(SpriteRenderer));
            new GameObject("Lantern").transform.SetParent(dark.transform, false);
            new GameObject("Light").transform.SetParent(dark.transform.GetChild(0), false);
            // playerDarkness is set to the Player > Sprite > Lantern renderer, the lantern that
            // Player builds in DialogueScene.
            BootScene.Set(dark.AddComponent<DarknessController>(), "playerDarkness", GameObject.Find("Player").transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>());
            darkness = dark.GetComponent<SpriteRenderer>();
            Say(npc, Line("Look."),
                Do<Event_PanCamera>(npc, ("targetPosition", new Vector3(3f, 2f, -10f)), ("panSpeed", 20f), ("targetZoom", 3f), ("zoomSpeed", 0.5f)),
                Do<Event_SetAnalogEffect>(npc, ("amount", 0.3f)),
                Do<Event_SetDarkness>(npc, ("darknesss", 0.8f)),
                Line("Dark."),
                Do<Event_PanCamera>(npc, ("toPlayer", true), ("panSpeed", 20f), ("targetZoom", 5f), ("zoomSpeed", 0.5f)),
                Do<Event_FreezeTime>(npc, ("freezeTime", 0.5f)),
                Do<Event_Fade>(npc, ("objectToHide", roomA), ("objectToShow", roomB), ("fade", fade)),
                Line("Bye."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Camera camera = Camera.main;

        Press(KeyCode.Space);
        Assert.Equal("Look.", Typed(box));
        Press(KeyCode.Space);
        // Camera2D is turned off while the camera is panned away from the player.
        Assert.False(camera.GetComponent<Camera2D>().enabled);
        Assert.Equal("Dark.", Typed(box));
        // With pan speed 20, the camera is within 0.1 of the target by the time "Dark." is typed,
        // and the zoom matches 3 to one decimal.
        Assert.True(Vector3.Distance(new Vector3(3f, 2f, -10f), camera.transform.position) <= 0.1f);
        Assert.Equal(3f, camera.orthographicSize, 1);
        Assert.Equal(0.3f, camera.GetComponent<Kino.AnalogGlitch>().horizontalShake);
        // The darkness sprite's alpha takes the event's 0.8.
        Assert.Equal(0.8f, darkness.color.a, 2);

        Press(KeyCode.Space);
        // Steps up to 40 frames, until the pan back to the player turns Camera2D on again.
        for (int i = 0; i < 40 && !camera.GetComponent<Camera2D>().enabled; i++) Host.Step(Game.Frame);
        // FreezeTime slows time to 0.01. After 0.6 s, longer than its 0.5 s, the scale is back to
        // 1.
        Assert.Equal(0.01f, Time.timeScale);
        Game.Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(fade.activeSelf);
        // Fade shows the fade object and disables the player until the fade hides itself.
        Assert.False(Player2D.player.enabled);

        // The animation events are fired by hand in their clip order: swap the rooms first, then
        // hide the fade.
        AnimationEvent(fade.GetComponent<SceneFade>(), "UpdateObjects");
        Assert.False(roomA.activeSelf);
        Assert.True(roomB.activeSelf);
        AnimationEvent(fade.GetComponent<SceneFade>(), "hideSelf");
        Game.Run(0.5f);
        Assert.False(fade.activeSelf);
        Assert.True(Player2D.player.enabled);
        Assert.False(Open(box));
        Assert.Equal("Bye.", Typed(box));
        Press(KeyCode.Space);
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    [Fact]
    public void StateEventsFreeThePlayerLockMenusAndCountBuddyPoints()
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            Say(npc, Line("Hi."), Do<Event_UnfreezePlayer>(npc), Do<Event_LockInventory>(npc, ("type", "LOCK")), Do<Event_ModifyBuddyPoints>(npc, ("amount", 3)),
                Do<Event_LockPartyMenuInteraction>(npc, ("myType", "Unlock")), Do<Event_TrackThemDecisions>(npc, ("amount", 2)), Line("Locked."),
                Do<Event_LockPause>(npc, ("unlock", true)), Do<Event_TrackThemDecisions>(npc, ("amount", 5)), Do<Event_ApplyThemDecisions>(npc), Line("Bye."));
        }, () => ZPlayerPrefs.SetInt("Buddy_Points", 10));
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("Hi.", Typed(box));
        Press(KeyCode.Space);
        Assert.Equal("Locked.", Typed(box));
        Assert.False(Player2D.player.Frozen());
        Assert.True(Player2DInventory.Inventory.locked);
        // Pause is still off here. Later in this dialogue, LockPause with unlock turns it back on.
        Assert.False(PauseController_2D.canPause);
        Assert.True(PartyMenu_CharacterSelect.CanInteract);
        // ModifyBuddyPoints adds 3 at once: 10 + 3 = 13. The tracked 2 is not applied yet.
        Assert.Equal(13, ZPlayerPrefs.GetInt("Buddy_Points"));
        Press(KeyCode.Space);
        Assert.Equal("Bye.", Typed(box));
        Assert.True(PauseController_2D.canPause);
        // ApplyThemDecisions adds the tracked 2 and 5: 13 + 7 = 20.
        Assert.Equal(20, ZPlayerPrefs.GetInt("Buddy_Points"));
        AssertNoErrors();
    }

    // The player is frozen by the talk unless the NPC ignores freezing.
    [Theory]
    [InlineData("UnFreeze", false, false, true, true)]
    [InlineData("Freeze", true, true, true, true)]
    [InlineData("LockInteraction", false, true, false, true)]
    [InlineData("UnInitiate", false, false, true, false)]
    public void UnfreezePlayerSettingsFreeFreezeLockOrLetTheNpcGo(string setting, bool ignoreFreeze, bool frozen, bool interact, bool initiated)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            // With ignoreFreeze set, the talk does not freeze the player, so "Freeze" is the only
            // setting that leaves the player frozen.
            npc.ignoreFreeze = ignoreFreeze;
            Say(npc, Line("A"), Do<Event_UnfreezePlayer>(npc, ("setting", setting)), Line("B"));
        });
        Press(KeyCode.Space);
        // Typed is called only to wait until "A" is fully shown before the event line runs.
        Typed(npc.MessageBoxObject.GetComponent<MessageBox>());
        Press(KeyCode.Space);
        // A tuple compares all three results in one assert, so a failure shows which of them
        // differs.
        Assert.Equal((frozen, interact, initiated), (Player2D.player.Frozen(), Player2D.player.interactEnabled, npc.initiated));
    }

    [Fact]
    public void SoundEventsChangePauseAndTuneMusicSoundsAndAmbience()
    {
        NPC npc = null;
        AudioSource music = null, radio = null, ambience = null;
        // A 30 s clip keeps playing through the whole test.
        AudioClip song = Blank("Song", 30f);
        Load(() =>
        {
            npc = Npc();
            music = new GameObject("Music").AddComponent<AudioSource>();
            // The music controller starts on its own "Town" clip. PlayMusic with instant set swaps
            // in the song.
            BootScene.Set(music.gameObject.AddComponent<MusicController>(), "startClip", Blank("Town", 30f));
            radio = new GameObject("Radio").AddComponent<AudioSource>();
            ambience = new GameObject("Ambience").AddComponent<AudioSource>();
            ambience.gameObject.AddComponent<AmbienceSoundController>();
            // Kept so that a later line can reuse the same pause component. That line runs the
            // same event a second time, which resumes the music ("Again.").
            NPCMessage pause = Do<Event_PauseMusic>(npc);
            Say(npc, Line("Listen."), Do<Event_PlayMusic>(npc, ("clipToPlay", song), ("instant", true)), Line("Nice song."),
                pause, Do<Event_PlaySound>(npc, ("sound", Blank("Ding", 3f))), Do<Event_UpdateAudio>(npc, ("source", radio), ("newVolume", 0.5f)),
                Do<Event_SetPitch>(npc, ("target", radio), ("pitch", 0.5f)), Do<Event_PauseAmbience>(npc), Line("Quiet."),
                new NPCMessage { text = "", eventToPerform = pause.eventToPerform }, Line("Again."),
                Do<Event_PlayMusic>(npc, ("isNoMusic", true), ("instant", true)), Line("Bye."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("Listen.", Typed(box));
        Press(KeyCode.Space);
        Assert.Equal("Nice song.", Typed(box));
        Assert.Same(song, music.clip);
        Assert.True(music.isPlaying);
        Press(KeyCode.Space);
        Assert.Equal("Quiet.", Typed(box));
        Assert.False(music.isPlaying);
        // PlaySound plays on the NPC's own AudioSource.
        Assert.True(npc.GetComponent<AudioSource>().isPlaying);
        // UpdateAudio sets the volume and SetPitch sets the pitch, both 0.5.
        Assert.Equal((0.5f, 0.5f), (radio.volume, radio.pitch));
        Assert.Equal(0f, ambience.volume);
        Press(KeyCode.Space);
        Assert.Equal("Again.", Typed(box));
        Assert.True(music.isPlaying);
        Press(KeyCode.Space);
        Assert.Equal("Bye.", Typed(box));
        // PlayMusic with isNoMusic stops the music and clears its clip.
        Assert.False(music.isPlaying);
        Assert.Null(music.clip);
        AssertNoErrors();
    }

    /// <summary>
    /// Build index the level events load. RegisterNextLevel registers a scene under this index.
    /// </summary>
    const int NextLevel = 5;

    // The level the dialogue leaves for, registered by its build index: its camera and a marker.
    static void RegisterNextLevel()
    {
        Host.RegisterScene(NextLevel, "Next Level", () =>
        {
            // The new level needs its own main camera, and "Arrived" marks that the level has
            // loaded.
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            new GameObject("Arrived");
        });
    }

    // The level fade (LevelFade) with its loading text, fade sound and ambience source, kept across loads.
    public static LevelFade LevelFader()
    {
        GameObject fadeObject = new GameObject("LevelFade", typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource));
        TextMesh loading = Text("LoadingText", fadeObject.transform);
        AudioSource fadeSource = new GameObject("FadeSound", typeof(AudioSource)).GetComponent<AudioSource>();
        fadeSource.transform.SetParent(fadeObject.transform, false);
        new GameObject("Ambience", typeof(AudioSource)).transform.SetParent(fadeObject.transform, false);
        LevelFade fade = fadeObject.AddComponent<LevelFade>();
        // Sets LevelFade's serialized fields by name, as the scene would.
        foreach (var f in new (string, object)[] { ("loadingText", loading), ("fadeSrc", fadeSource), ("fadeSound", Blank("Fade")), ("textSound", Blank("Type")) })
            BootScene.Set(fade, f.Item1, f.Item2);
        return fade;
    }

    static bool Arrived(float seconds)
    {
        // Steps frame by frame until the marker appears or the time runs out.
        for (float t = 0; t < seconds && GameObject.Find("Arrived") == null; t += Game.Frame) Host.Step(Game.Frame);
        // Both conditions must hold: the active scene has index 5 and its marker object exists.
        return SceneManager.GetActiveScene().buildIndex == NextLevel && GameObject.Find("Arrived") != null;
    }

    [Fact]
    public void LeavingByADoorThenToTheNextLevelSavesWhereToAndLoadsItByIndex()
    {
        NPC npc = null;
        GameObject inside = null, outside = null, fade = null;
        LevelFade levelFade = null;
        Load(() =>
        {
            npc = Npc();
            outside = new GameObject("Outside");
            inside = new GameObject("Inside");
            inside.SetActive(false);
            fade = new GameObject("SceneFade", typeof(Animator), typeof(SceneFade));
            fade.SetActive(false);
            Door door = new GameObject("Door", typeof(Animator)).AddComponent<Door>();
            // The door's serialized fields: its fade, the rooms to swap, where to put the player
            // and how close it opens.
            foreach (var f in new (string, object)[] { ("fade", fade), ("objectToHide", outside), ("objectToShow", inside), ("newPlayerPos", new Vector2(2f, 3f)), ("openDistance", 1f) })
                BootScene.Set(door, f.Item1, f.Item2);
            new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>();
            levelFade = LevelFader();
            Say(npc, Line("Come in."), Do<Event_UseDoor>(npc, ("doorToUse", door)), Line("Off you go."),
                Do<Event_TransitionLevel>(npc, ("sceneId", NextLevel), ("setNewPlayerPos", true), ("newPlayerPos", new Vector3(1f, 2f, 0f)), ("newDogPos", new Vector3(1f, 1f, 0f))),
                Line("Bye."));
        });
        // Registered after Load so the transition can find index 5 when it is asked to load it.
        RegisterNextLevel();
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();

        Press(KeyCode.Space);
        Assert.Equal("Come in.", Typed(box));
        Press(KeyCode.Space);
        // UseDoor shows the fade and disables the player, as Fade does.
        Assert.True(fade.activeSelf);
        Assert.False(Player2D.player.enabled);
        AnimationEvent(fade.GetComponent<SceneFade>(), "UpdateObjects");
        AnimationEvent(fade.GetComponent<SceneFade>(), "hideSelf");
        Assert.Equal("Off you go.", Typed(box));
        Assert.Equal((false, true), (outside.activeSelf, inside.activeSelf));
        // The player is put at the door's (2, 3), and the test expects z = 1.
        Assert.Equal(new Vector3(2f, 3f, 1f), Player2D.player.transform.position);
        Assert.True(Player2D.player.enabled);

        Press(KeyCode.Space);
        Assert.Equal("Bye.", Typed(box));
        // TransitionLevel saves the scene index and both positions as "x/y/z" strings, so (1, 2,
        // 0) becomes "1/2/0".
        Assert.Equal((NextLevel, "1/2/0", "1/1/0"), (ZPlayerPrefs.GetInt("SceneID"), ZPlayerPrefs.GetString("PlayerPosition"), ZPlayerPrefs.GetString("DogPosition")));
        Assert.True(Holds(levelFade.GetComponent<Animator>(), "FadeIn"));
        Assert.False(PauseController_2D.canPause);
        // This Space pages "Bye.". ChangeScene is then fired as the FadeIn clip would fire it.
        Press(KeyCode.Space);
        AnimationEvent(levelFade, "ChangeScene");
        // Up to 3 s for the load, after which the fader plays FadeOut.
        Assert.True(Arrived(3f));
        Assert.True(Holds(levelFade.GetComponent<Animator>(), "FadeOut"));
        AssertNoErrors();
    }

    [Theory]
    [InlineData(typeof(Even_ChangeScene), "sceneIndex")]
    [InlineData(typeof(Event_ASyncLoad), "sceneToLoad")]
    public void SceneChangeEventsLoadTheLevelByIndex(Type leave, string index)
    {
        NPC npc = null;
        Load(() =>
        {
            npc = Npc();
            // The non-generic Do is used because the event type is only known at run time.
            Say(npc, Line("Go."), Do(npc, leave, (index, NextLevel)), Line("Gone."));
        });
        RegisterNextLevel();
        Press(KeyCode.Space);
        Typed(npc.MessageBoxObject.GetComponent<MessageBox>());
        Press(KeyCode.Space);
        Assert.True(Arrived(1f));
        AssertNoErrors();
    }

    // Positions set in the parent's space, the world or by an offset; the player's and the dog's saved, loaded or set.
    [Fact]
    public void SetPositionSetsSavesAndLoadsPositions()
    {
        NPC npc = null;
        DogFollow dog = null;
        GameObject sign = null;
        Load(() =>
        {
            npc = Npc();
            dog = Dog(new Vector3(-1f, 1f, 0f));
            sign = new GameObject("Sign");
            sign.transform.SetParent(new GameObject("Yard").transform, false);
            // Yard sits at (10, 0, 0), so the sign's LOCAL position (1, 1, 0) lands at world (11,
            // 1, 0).
            sign.transform.parent.position = new Vector3(10f, 0f, 0f);
            GameObject player = GameObject.Find("Player");
            // SAVE and SAVE_DOG run before the player moves, so they store the start positions.
            Say(npc, Line("A"), Do<Event_SetPosition>(npc, ("type", "SAVE")), Do<Event_SetPosition>(npc, ("type", "SAVE_DOG")),
                Do<Event_SetPosition>(npc, ("type", "LOCAL"), ("targetObject", sign), ("newPosition", new Vector3(1f, 1f, 0f))),
                Do<Event_SetPosition>(npc, ("type", "WORLD"), ("targetObject", player), ("newPosition", new Vector3(3f, 3f, 0f))),
                Do<Event_SetPosition>(npc, ("type", "OFFSET"), ("targetObject", player), ("newPosition", new Vector3(1f, 0f, 0f))), Line("B"),
                Do<Event_SetPosition>(npc, ("type", "LOAD")), Do<Event_SetPosition>(npc, ("type", "SAVE_DOG_SET"), ("newPosition", new Vector3(7f, 8f, 9f))), Line("C"));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        Press(KeyCode.Space);
        Typed(box);
        // Where the dog stands when it is saved, read after the first line so its Start has run.
        Vector3 dogAt = dog.transform.position;
        Press(KeyCode.Space);
        Assert.Equal("B", Typed(box));
        Assert.Equal(new Vector3(11f, 1f, 0f), sign.transform.position);
        // WORLD puts the player at (3, 3, 0), then OFFSET adds (1, 0, 0), giving (4, 3, 0).
        Assert.Equal(new Vector3(4f, 3f, 0f), Player2D.player.transform.position);
        Assert.Equal("0/0/0", ZPlayerPrefs.GetString("PlayerPosition"));
        // The dog's position is expected in the same "x/y/z" form, built here from the default
        // float strings.
        Assert.Equal(dogAt.x + "/" + dogAt.y + "/" + dogAt.z, ZPlayerPrefs.GetString("DogPosition"));
        // The dog is moved away so the test can see LOAD bring it back.
        dog.transform.position = new Vector3(5f, 5f, 0f);
        Press(KeyCode.Space);
        // LOAD puts the player back at the saved 0/0/0, and the test expects z = 15.
        Assert.Equal(new Vector3(0f, 0f, 15f), Player2D.player.transform.position);
        Assert.True(Vector3.Distance(dogAt, dog.transform.position) < 0.5f);
        // SAVE_DOG_SET only stores (7, 8, 9). The dog still stays within 0.5 of where it was
        // loaded.
        Assert.Equal("7/8/9", ZPlayerPrefs.GetString("DogPosition"));
        AssertNoErrors();
    }

    // In 2.5D (no 2D player) a fade uses the 2.5D fader and the dialogue goes on after it.
    [Fact]
    public void AFadeIn25DUsesThe25DFaderAndGoesOn()
    {
        NPC npc = null;
        GameObject fade = null, roomB = null;
        LoadScene(() =>
        {
            MainCamera();
            GameObject player = new GameObject("Player", typeof(Animator), typeof(AudioSource), typeof(BoxCollider));
            new GameObject("Sprite", typeof(SpriteRenderer)).transform.SetParent(player.transform, false);
            // The 2.5D player starts locked, and the scene has no Player2D.
            player.AddComponent<Player2_5D>().locked = true;
            npc = Npc();
            roomB = new GameObject("RoomB");
            roomB.SetActive(false);
            fade = new GameObject("SceneFader", typeof(Animator), typeof(SceneFader_2_5));
            fade.SetActive(false);
            Say(npc, Line("Sleep."), Do<Event_Fade>(npc, ("objectToShow", roomB), ("fade", fade)), Line("Morning."));
        });
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        // The talk is started by the NPC's animation event rather than a key press.
        AnimationEvent(npc, "StartDialougeFromAnimation");
        Assert.Equal("Sleep.", Typed(box));
        Press(KeyCode.Space);
        Assert.True(fade.activeSelf);
        Assert.False(PauseController_2D.canPause);
        // 2.4 s lets the 2.5D fader run through, after which the dialogue reopens with "Morning.".
        Game.Run(2.4f);
        Assert.False(Open(box));
        Assert.Equal("Morning.", Typed(box));
        AssertNoErrors();
    }

    // The 2.5D party (build index 4): the party manager with the player and two members, its black bars and menu, and its camera.
    [Fact]
    public void PartyEventsHideThePartyUiPlaceMembersAndPanTheCamera()
    {
        NPC npc = null;
        GameObject party = null, bars = null, menu = null, camera = null;
        LoadScene(() =>
        {
            party = new GameObject("Party");
            GameObject player = new GameObject("Friendo", typeof(Animator), typeof(AudioSource));
            player.transform.SetParent(party.transform, false);
            new GameObject("Sprite", typeof(SpriteRenderer)).transform.SetParent(player.transform, false);
            player.AddComponent<Player2_5D>().locked = true;
            foreach (string member in new[] { "Grin", "Bana" })
                new GameObject(member, typeof(SpriteRenderer), typeof(Animator), typeof(PartyFollower)).transform.SetParent(party.transform, false);
            bars = new GameObject("BlackBars");
            new GameObject("Bottom").transform.SetParent(bars.transform, false);
            new GameObject("Top").transform.SetParent(bars.transform, false);
            menu = new GameObject("PartyMenu");
            PartyManager manager = party.AddComponent<PartyManager>();
            BootScene.Set(manager, "blackBars", bars);
            BootScene.Set(manager, "partyMenu", menu);
            camera = MainCamera();
            BootScene.Set(camera.AddComponent<PartyCameraFollower>(), "blackBars", bars.transform);
            npc = Npc();
            Say(npc, Line("Hi."), Do<Event_ToggleUI>(npc),
                Do<Event_SetPartyMemberPositions>(npc, ("partyMemberAPosition", new Vector3(1f, 0f, 2f)), ("memberADir", PartyFollowData.Direction.LEFT),
                    ("partyMemberBPosition", new Vector3(2f, 0f, 2f)), ("memberBDir", PartyFollowData.Direction.UP)),
                Do<Event_PanCameraV2>(npc, ("targetPosition", new Vector3(5f, 5f, -10f)), ("cameraPanSpeed", 20f)), Line("Look."),
                Do<Event_PanCameraV2>(npc, ("toPlayer", true)), Do<Event_ToggleUI>(npc, ("type", "Enable")), Line("Bye."));
        }, null, 4);
        MessageBox box = npc.MessageBoxObject.GetComponent<MessageBox>();
        // Child 0 is the player, so children 1 and 2 are the members Grin and Bana in the order
        // they were added.
        Transform grin = party.transform.GetChild(1), bana = party.transform.GetChild(2);

        AnimationEvent(npc, "StartDialougeFromAnimation");
        Assert.Equal("Hi.", Typed(box));
        Press(KeyCode.Space);
        // ToggleUI with no type locks the party UI and hides the black bars and the menu.
        Assert.True(PartyManager.UILocked);
        Assert.False(bars.activeSelf);
        Assert.False(menu.activeSelf);
        Assert.Equal((new Vector3(1f, 0f, 2f), new Vector3(2f, 0f, 2f)), (grin.localPosition, bana.localPosition));
        // Each member's idle trigger follows its direction: LEFT gives grin_idlel and UP gives
        // bana_idleb.
        Assert.True(Holds(grin.GetComponent<Animator>(), "grin_idlel"));
        Assert.True(Holds(bana.GetComponent<Animator>(), "bana_idleb"));
        Assert.False(camera.GetComponent<PartyCameraFollower>().following);
        Assert.Equal("Look.", Typed(box));
        // At pan speed 20, the camera has reached within 0.015 of the target before "Look."
        // finishes typing.
        Assert.True(Vector3.Distance(new Vector3(5f, 5f, -10f), camera.transform.position) < 0.015f);
        Press(KeyCode.Space);
        Assert.Equal("Bye.", Typed(box));
        // Panning back toPlayer parents the camera to the player (child 0) and turns following on
        // again.
        Assert.Same(party.transform.GetChild(0), camera.transform.parent);
        Assert.True(camera.GetComponent<PartyCameraFollower>().following);
        Assert.False(PartyManager.UILocked);
        Assert.True(bars.activeSelf);
        AssertNoErrors();
    }
}
