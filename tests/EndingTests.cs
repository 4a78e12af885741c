using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EndingTests
{
    /// <summary>
    /// Three cases bracket zero: 21 points expects scene 11, exactly 0 expects scene 10 and -1
    /// expects scene 9, so the zero case fixes which side the boundary falls on.
    /// </summary>
    [Theory]
    [InlineData(21, 11)]
    [InlineData(0, 10)]
    [InlineData(-1, 9)]
    public void TheEndingCheckPicksTheEndingSceneByBuddyPoints(int points, int scene)
    {
        Game.Start();
        // Points are saved before activation, and the assert follows SetActive with no frame
        // stepped, so the check must choose its scene while it is being activated.
        ZPlayerPrefs.SetInt("Buddy_Points", points);
        GameObject g = EndingScene.Sleeping("EndingCheck");
        Event_TransitionLevel transition = g.AddComponent<Event_TransitionLevel>();
        // The transition reaches the check through its levelTransition field, and the chosen scene
        // is read back from the transition's sceneId field rather than from any scene load.
        BootScene.Set(g.AddComponent<EndingCheck>(), "levelTransition", transition);
        g.SetActive(true);
        Assert.Equal(scene, EndingScene.Get<int>(transition, "sceneId"));
    }

    /// <summary>
    /// Each of the four flag combinations expects exactly one named trigger to open; the last case
    /// saves VeryBadTrigger as 1 and passes null, so no trigger may open once the ending has
    /// already fired.
    /// </summary>
    [Theory]
    [InlineData(false, false, "DidNone")]
    [InlineData(true, false, "DidChamber")]
    [InlineData(false, true, "DidWell")]
    [InlineData(true, true, "DidBoth")]
    [InlineData(true, true, null)]
    public void TheVeryBadEndingCheckOpensOneTriggerByWhatWasDoneUnlessItFiredBefore(bool chamberEarly, bool well, string opened)
    {
        Game.Start();
        ZPlayerPrefs.SetInt("ChamberEarly", chamberEarly ? 1 : 0);
        ZPlayerPrefs.SetInt("DiscoveredWell", well ? 1 : 0);
        // Only the null case saves VeryBadTrigger, which marks the ending as already fired.
        if (opened == null) ZPlayerPrefs.SetInt("VeryBadTrigger", 1);
        GameObject g = EndingScene.Sleeping("VeryBadEndingCheck");
        VeryBadEndingCheck check = g.AddComponent<VeryBadEndingCheck>();
        var triggers = new Dictionary<string, GameObject>();
        foreach (string name in new[] { "DidWell", "DidChamber", "DidNone", "DidBoth" })
        {
            // Each trigger starts inactive and is handed to the check through a transform field
            // named after it plus Trigger.
            triggers[name] = EndingScene.Child(name, null, false);
            BootScene.Set(check, name + "Trigger", triggers[name].transform);
        }
        g.SetActive(true);
        // Every trigger is checked, so the case fails if the expected one stays shut or if any
        // other one opens; with opened null, all four must stay inactive.
        foreach (var t in triggers) Assert.Equal(t.Key == opened, t.Value.activeSelf);
    }

    [Fact]
    public void ThePerfectEndingBeepsAtTheSmileBarksAndQuitsWithOurHappyEnding()
    {
        Game.Start();
        // The empty middle line carries the ending event, so it fires between the farewell and the
        // smiley line, whose text is what the wait below polls for.
        var lines = new List<NPCMessage> { EndingScene.Line("Bye"), EndingScene.Line(""), EndingScene.Line(":)", null, 9f) };
        NPC npc = EndingScene.Npc("Tortley", lines, null, false, false);
        AudioSource src = npc.gameObject.AddComponent<AudioSource>();
        Event_EndPerfectEnding ending = npc.gameObject.AddComponent<Event_EndPerfectEnding>();
        lines[1].eventToPerform = ending;
        // Beep and Bark are blank clips, and tMesh points at the NPC's message box text, the same
        // text the wait checks.
        BootScene.Set(ending, "beep", EndingScene.Blank("Beep", 0.3f));
        BootScene.Set(ending, "dogSound", EndingScene.Blank("Bark", 0.3f));
        BootScene.Set(ending, "tMesh", EndingScene.Text(EndingScene.BoxOf(npc)));
        npc.gameObject.SetActive(true);
        // One frame passes before the dialogue starts so the NPC's startup has run.
        Host.Step(Game.Frame);
        npc.InitiateDialouge();
        EndingScene.Until(() => EndingScene.Text(EndingScene.BoxOf(npc)).text == ":)");
        Host.Step(Game.Frame);
        // One frame after the smiley shows, the NPC's own AudioSource must be playing.
        Assert.True(src.isPlaying);
        // The game must still be running after 6.5 seconds and must quit within 2 seconds more,
        // which brackets when the ending may close the game.
        Game.Run(6.5f);
        Assert.False(Host.HasQuit);
        EndingScene.Until(() => Host.HasQuit, 2f);
        // By the quit, the source's volume must be 0.25 and the OurHappyEnding unlock and
        // GameSection 4 must be saved.
        Assert.Equal(0.25f, src.volume);
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_" + (int)SongPlayer.Song.OurHappyEnding));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheVeryBadEndingShattersShakesLoopsTheMusicGoesWhiteThenBlackAndQuitsWithGone()
    {
        Game.Start();
        EndingScene.Player3D();
        AudioSource music = EndingScene.Music();
        GameObject them = EndingScene.Sleeping("Them");
        them.AddComponent<MeshFilter>();
        them.AddComponent<MeshRenderer>();
        them.AddComponent<AudioSource>();
        CharacterGlitch3D glitcher = them.AddComponent<CharacterGlitch3D>();
        them.SetActive(true);
        // The camera shaker starts disabled so the moment the ending switches it on can be waited
        // for; later delays are measured from there.
        ObjectShaker camShaker = EndingScene.PlayerCamera().GetComponent<ObjectShaker>();
        camShaker.enabled = false;
        GameObject white = EndingScene.Child("White", null, false), black = EndingScene.Child("Black", null, false), introBlack = EndingScene.Child("IntroBlack", null);
        var lines = new List<NPCMessage> { EndingScene.Line("Why"), EndingScene.Line("") };
        NPC npc = EndingScene.Npc("Buddy", lines, null, false, false);
        npc.gameObject.AddComponent<AudioSource>();
        Event_BeginVeryBadEnd ending = npc.gameObject.AddComponent<Event_BeginVeryBadEnd>();
        lines[1].eventToPerform = ending;
        // The white, black, glitcher, camShaker and introBlack fields are filled in one loop over
        // name and value pairs.
        foreach (var f in new (string, object)[] { ("white", white), ("black", black), ("glitcher", glitcher), ("camShaker", camShaker), ("introBlack", introBlack) })
            BootScene.Set(ending, f.Item1, f.Item2);
        npc.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        // The player stays frozen while introBlack is active and must be freed one frame after it
        // is hidden.
        Assert.True(Player3D.Frozen());
        introBlack.SetActive(false);
        Host.Step(Game.Frame);
        Assert.False(Player3D.Frozen());

        Game.Run(1f);
        npc.InitiateDialouge();
        EndingScene.Until(() => camShaker.enabled);
        Game.Run(2.6f);
        // Within 2.6 seconds of the shake starting, the white screen, the POINTLESS achievement, a
        // shatter offset above 1.5, a shake of at least 0.25 and a disabled glitcher source must
        // all be in place.
        Assert.True(white.activeSelf);
        Assert.Contains(SteamAchievementUnlock.Achievement.POINTLESS, SteamAchievementUnlock.unlocked);
        Assert.True(glitcher.meshShatterPointOffset > 1.5f);
        Assert.True(camShaker.contstantShakeAmount >= 0.25f);
        Assert.False(glitcher.GetComponent<AudioSource>().enabled);
        // The music's playback time is sampled; 13 seconds later it must lie between 0.5 seconds
        // before and 0.3 seconds after that spot, so playback may not run on past it.
        float loopSpot = music.time;
        Game.Run(13f);
        Assert.InRange(music.time, loopSpot - 0.5f, loopSpot + 0.3f);
        // By then the screen has gone black but the game has not quit; the quit must follow within
        // 2.5 seconds and save the Gone unlock and GameSection 4.
        Assert.True(black.activeSelf);
        Assert.False(Host.HasQuit);
        EndingScene.Until(() => Host.HasQuit, 2.5f);
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_" + (int)SongPlayer.Song.Gone));
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
    }

    [Fact]
    public void TheBadEndingGlitchesByLineCrashesIntoTalkingWindowsAndStopsFreezingAfterwards()
    {
        Game.Start();
        EndingScene.Player3D();
        Transform cam = EndingScene.PlayerCamera();
        EndingScene.BuddyHand();
        GiantThem them = EndingScene.Them();
        var windows = new List<NPC>();
        // Two window NPCs hang under the camera's ninth child with their message boxes disabled;
        // after the crash both must be talking with boxes enabled.
        for (int i = 0; i < 2; i++)
        {
            windows.Add(EndingScene.Npc("Window" + i, EndingScene.Lines(1, "Help", 99f), cam.GetChild(8), true));
            windows[i].GetComponent<MessageBox>().enabled = false;
        }
        GameObject errors = EndingScene.Sleeping("BadEndingErrors");
        // Three error children start inactive, each with a shaker; 0.4 seconds after activation,
        // two of them must be showing.
        for (int i = 0; i < 3; i++) EndingScene.Child("Error" + i, errors.transform, false).AddComponent<ObjectShaker>();
        errors.AddComponent<BadEndingErrorManager>();
        errors.SetActive(true);

        var lines = EndingScene.Lines(57);
        lines[50].postPauseTime = 9f;
        lines.Add(EndingScene.Line(""));
        NPC npc = EndingScene.Npc("Them", lines, null, false, false);
        // The breaker on the message box starts disabled and must be enabled by the time message
        // 56 is reached.
        npc.MessageBoxObject.AddComponent<MessageBoxBreaker>().enabled = false;
        BadEndingEffectManager effects = npc.gameObject.AddComponent<BadEndingEffectManager>();
        lines[57].eventToPerform = effects;
        // The three sources are added in the order buzz, hum, static; static starts disabled and
        // is left out of audioList.
        AudioSource buzz = npc.gameObject.AddComponent<AudioSource>(), hum = npc.gameObject.AddComponent<AudioSource>(), stat = npc.gameObject.AddComponent<AudioSource>();
        stat.enabled = false;
        foreach (var f in new (string, object)[] { ("glitchBuzzSrc", buzz), ("staticSrc", stat), ("humSrc", hum), ("audioList", new[] { buzz, hum }) })
            BootScene.Set(effects, f.Item1, f.Item2);
        npc.gameObject.SetActive(true);
        Game.Run(0.4f);
        Assert.Equal(2, errors.transform.Cast<Transform>().Count(e => e.gameObject.activeSelf));
        Assert.True(BuddyHandController3D.buddyHand.gameObject.activeSelf);

        npc.InitiateDialouge();
        MessageBox box = EndingScene.BoxOf(npc);
        // Past message 11, buzz and hum must share one positive volume and the camera's scan-line
        // jitter must lie in 0.05 to 0.2.
        EndingScene.Until(() => box.currentMessage > 11);
        Assert.True(buzz.volume > 0 && hum.volume == buzz.volume);
        Assert.InRange(cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter, 0.05f, 0.2f);
        // Past message 48, the static source is on, OldAssetManager.spinSpeed is 500 and Them's
        // shatter offset is 1.
        EndingScene.Until(() => box.currentMessage > 48);
        Assert.True(stat.enabled);
        Assert.Equal(500f, OldAssetManager.spinSpeed);
        Assert.Equal(1f, them.GetComponent<CharacterGlitch3D>().meshShatterPointOffset);
        bool froze = false;
        // froze is or-ed on every polled frame, so a time scale of zero seen at any point before
        // message 56 counts, even if it is lifted again before the wait ends.
        EndingScene.Until(() => { froze |= Time.timeScale == 0; return box.currentMessage > 55; }, 60f);
        Assert.True(froze);
        Assert.True(npc.MessageBoxObject.GetComponent<MessageBoxBreaker>().enabled);
        EndingScene.Until(() => box.currentMessage == 57);
        Assert.Equal(0f, Time.timeScale);

        // After 5.5 more seconds the crash state is checked: player and camera scripts off, a 600
        // by 400 retro resolution, both windows talking, the errors hidden, the camera's eleventh
        // child shown and FORGIVE_ME unlocked.
        Game.Run(5.5f);
        Assert.False(Player3D.player.enabled);
        Assert.False(FPSCamera.cam.enabled);
        Assert.Equal(600, cam.GetComponent<Assets.Scripts.Cam.Effects.RetroSize>().horizontalResolution);
        Assert.Equal(400, cam.GetComponent<Assets.Scripts.Cam.Effects.RetroSize>().verticalResolution);
        Assert.All(windows, w => Assert.True(w.initiated && w.GetComponent<MessageBox>().enabled));
        Assert.False(errors.activeSelf);
        Assert.True(cam.GetChild(10).gameObject.activeSelf);
        Assert.Contains(SteamAchievementUnlock.Achievement.FORGIVE_ME, SteamAchievementUnlock.unlocked);
        // The time scale read here must be positive and unchanged ten seconds later, so the
        // freezing may not come back after the crash.
        float after = Time.timeScale;
        Assert.True(after > 0);
        Game.Run(10f);
        Assert.Equal(after, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Build index 9 expects only ScaredOfYou to be unlocked, 10 only YouAndI, and 11 no song at
    /// all.
    /// </summary>
    [Theory]
    [InlineData(9, SongPlayer.Song.ScaredOfYou)]
    [InlineData(10, SongPlayer.Song.YouAndI)]
    [InlineData(11, null)]
    public void TheBadAndNeutralEndingsQuitWithTheSongOfTheirScene(int buildIndex, SongPlayer.Song? song)
    {
        Game.Start();
        // An empty scene is registered and loaded at the case's index; only the index varies
        // between cases, so the unlocked song follows from it.
        Host.RegisterScene(buildIndex, "Ending", () => { });
        Host.LoadScene(buildIndex);
        var lines = new List<NPCMessage> { EndingScene.Line("Bye"), EndingScene.Line("") };
        NPC npc = EndingScene.Npc("Buddy", lines, null, false, false);
        lines[1].eventToPerform = npc.gameObject.AddComponent<Event_EndBadEnding>();
        npc.gameObject.SetActive(true);
        npc.InitiateDialouge();
        EndingScene.Until(() => Host.HasQuit, 2f);
        Assert.Equal(4, ZPlayerPrefs.GetInt("GameSection"));
        // Every song value is checked, so unlocking any song other than the expected one also
        // fails the case.
        foreach (SongPlayer.Song s in System.Enum.GetValues(typeof(SongPlayer.Song)))
            Assert.Equal(s == song ? 1 : 0, ZPlayerPrefs.GetInt("UnlockedSong_" + (int)s));
    }

    [Fact]
    public void TheNeutralEndingCrashHidesThePlaygroundFreezesThePlayerNamesTheCrashLogAndGlitchesByLine()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // These names must replace the crash log's [PLAYER] and [BUDDY], giving "Sam and Bob
        // stopped responding.".
        ZPlayerPrefs.SetString("Player_Name", "Sam");
        ZPlayerPrefs.SetString("Buddy_Name", "Bob");
        Transform swing = EndingScene.Child("Swing", null).transform;
        Player3D player = EndingScene.Player3D();
        // The player is parented to a swing so the crash can be seen detaching it: afterwards the
        // parent must be null and the local position (-2.25, 0.06, -0.29).
        player.transform.SetParent(swing, false);
        Camera cam = EndingScene.PlayerCamera().GetComponent<Camera>();
        GameObject glitches = EndingScene.Sleeping("Game3DGlitchManager");
        // The glitch manager starts disabled, yet by dialogue index 30 its canTear flag must be
        // set.
        glitches.AddComponent<Game3DGlitchManager>().enabled = false;
        glitches.SetActive(true);

        NPC npc = EndingScene.Npc("Crasher", EndingScene.Lines(53), null, false, false);
        GameObject screen = EndingScene.Child("CrashScreen", npc.transform, false);
        // The crash screen is the NPC's first child and starts inactive; Crash must show it.
        screen.transform.SetSiblingIndex(0);
        TextMesh log = EndingScene.Child("CrashLog", screen.transform).AddComponent<TextMesh>();
        log.text = "[PLAYER] and [BUDDY] stopped responding.";
        NeutralEndCrash crasher = npc.gameObject.AddComponent<NeutralEndCrash>();
        var playground = new[] { EndingScene.Child("Seesaw", null), EndingScene.Child("Ball", null), EndingScene.Child("Swings", null) };
        Kino.AnalogGlitch original = EndingScene.Child("OriginalCam", null).AddComponent<Kino.AnalogGlitch>();
        // The original camera's glitcher starts at 0.3 jitter so that the crash setting it to 0
        // can be seen.
        original.scanLineJitter = 0.3f;
        foreach (var f in new (string, object)[] { ("crashLogText", log), ("seesaw", playground[0]), ("ball", playground[1]), ("swings", playground[2]),
            ("endColorCam", EndingScene.Child("EndColorCam", null).AddComponent<Camera>()), ("originalGlitcher", original) })
            BootScene.Set(crasher, f.Item1, f.Item2);
        npc.gameObject.SetActive(true);
        Host.Step(Game.Frame);

        // Crash is called directly and its immediate effects are checked with no frame stepped;
        // later effects are tied to the dialogue index.
        crasher.Crash();
        Assert.All(playground, g => Assert.False(g.activeSelf));
        Assert.Equal(0f, original.scanLineJitter);
        Assert.Null(player.transform.parent);
        Assert.Equal(new Vector3(-2.25f, 0.06f, -0.29f), player.transform.localPosition);
        Assert.True(Player3D.Frozen());
        Assert.True(screen.activeSelf);
        Assert.Equal("Sam and Bob stopped responding.", log.text);
        // By dialogue index 30, the player camera's jitter must be about 0.1 and tearing allowed.
        EndingScene.Until(() => npc.GetCurrentIndex() >= 30);
        Assert.InRange(cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter, 0.09f, 0.11f);
        Assert.True(Game3DGlitchManager.manager.canTear);
        // Past index 50 and one frame on, the camera shake is 0.7 and SpriteFaller.fallSpeed is
        // 300; once the dialogue ends, jitter and shake are both back at 0.
        EndingScene.Until(() => npc.GetCurrentIndex() > 50);
        Host.Step(Game.Frame);
        Assert.Equal(0.7f, cam.GetComponent<ObjectShaker>().contstantShakeAmount);
        Assert.Equal(300f, SpriteFaller.fallSpeed);
        EndingScene.Until(() => !npc.initiated);
        Host.Step(Game.Frame);
        Assert.Equal(0f, cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter);
        Assert.Equal(0f, cam.GetComponent<ObjectShaker>().contstantShakeAmount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheEndingWorldsOldSpritesTeleportSwapSnapAndSpinRoundTortleyAsThemsJitterDecays()
    {
        Game.Start();
        EndingScene.Player3D();
        Kino.AnalogGlitch glitch = EndingScene.PlayerCamera().GetComponent<Kino.AnalogGlitch>();
        EndingScene.BuddyHand();
        // Tortley sits at x 100, the centre the round helper below measures from.
        Transform tortley = EndingScene.Child("Tortley", null).transform;
        tortley.position = new Vector3(100, 0, 0);
        GameObject assets = EndingScene.Sleeping("OldAssets");
        OldAssetManager manager = assets.AddComponent<OldAssetManager>();
        var sprites = new[] { EndingScene.BlankSprite(), EndingScene.BlankSprite() };
        // The two blank sprites are the pool each breaker's sprite must come from.
        BootScene.Set(manager, "oldSprites", sprites);
        BootScene.Set(manager, "tortley", tortley);
        var olds = new List<OldAssetBreaker>();
        for (int i = 0; i < 2; i++)
        {
            GameObject old = EndingScene.Child("Old" + i, assets.transform);
            old.AddComponent<SpriteRenderer>();
            olds.Add(old.AddComponent<OldAssetBreaker>());
            BootScene.Set(olds[i], "tortley", tortley);
        }
        assets.SetActive(true);
        // Them is created after the assets are activated; one frame later the camera jitter must
        // be 0.45 to 0.5, and about thirty frames on it must have fallen to 0.12 to 0.15.
        EndingScene.Them();
        Host.Step(Game.Frame);
        Assert.InRange(glitch.scanLineJitter, 0.45f, 0.5f);
        Assert.True(BuddyHandController3D.buddyHand.gameObject.activeSelf);
        // Horizontal distance from Tortley, ignoring height: an object at (103, 7, 4) gives sqrt(9
        // + 16) = 5.
        System.Func<OldAssetBreaker, float> round = o => new Vector2(o.transform.position.x - 100, o.transform.position.z).magnitude;
        foreach (OldAssetBreaker o in olds)
        {
            Assert.Contains(o.GetComponent<SpriteRenderer>().sprite, sprites);
            // Each breaker starts 14 to 85 units out from Tortley and 0 to 40 units high.
            Assert.InRange(round(o), 14f, 85f);
            Assert.InRange(o.transform.position.y, 0f, 40f);
        }
        // Over one frame the first breaker must move while its radius stays the same to two
        // decimals, so it moves round Tortley rather than away.
        float before = round(olds[0]);
        Vector3 at = olds[0].transform.position;
        Host.Step(Game.Frame);
        Assert.NotEqual(at, olds[0].transform.position);
        Assert.Equal(before, round(olds[0]), 2);
        var seen = new HashSet<Vector3>();
        // Thirty frames of rotations are collected; at least three distinct values, none of them
        // zero, show the rotation keeps changing and never rests at zero.
        for (int i = 0; i < 30; i++)
        {
            Host.Step(Game.Frame);
            seen.Add(olds[0].transform.localEulerAngles);
        }
        Assert.True(seen.Count >= 3);
        Assert.DoesNotContain(Vector3.zero, seen);
        Assert.InRange(glitch.scanLineJitter, 0.12f, 0.15f);
        // Within 6 seconds the radius must change by more than 0.01, unlike the per-frame motion
        // above.
        EndingScene.Until(() => System.Math.Abs(round(olds[0]) - before) > 0.01f, 6f);
    }

    [Fact]
    public void Them3DMakesItsColliderATriggerAndItsShakeAnimationEventJittersTheCamera()
    {
        Game.Start();
        Camera cam = EndingScene.Child("Camera", null).AddComponent<Camera>();
        Kino.AnalogGlitch glitch = cam.gameObject.AddComponent<Kino.AnalogGlitch>();
        GameObject g = EndingScene.Sleeping("Them");
        MeshFilter filter = g.AddComponent<MeshFilter>();
        BoxCollider box = g.AddComponent<BoxCollider>();
        ThemAnimator3D them = g.AddComponent<ThemAnimator3D>();
        // useScanLines and targetCam are set before activation, and activation alone must make the
        // box collider a trigger.
        BootScene.Set(them, "useScanLines", true);
        BootScene.Set(them, "targetCam", cam);
        g.SetActive(true);
        Assert.True(box.isTrigger);
        Host.Step(Game.Frame);
        // AttemptShake is not public, so it is invoked by reflection in place of the animation
        // event; it must set the jitter to 0.5, which half a second later has fallen to 0.2 to
        // 0.3.
        typeof(ThemAnimator3D).GetMethod("AttemptShake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(them, null);
        Assert.Equal(0.5f, glitch.scanLineJitter);
        Game.Run(0.5f);
        Assert.InRange(glitch.scanLineJitter, 0.2f, 0.3f);
    }
}
