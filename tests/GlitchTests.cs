/*
 * Checks the ending's glitch components one at a time. Each test starts a fresh run with
 * Game.Start, builds only the objects a component reads through EndingScene helpers, fills its
 * serialized fields by name with BootScene.Set, activates it and steps frames while sampling
 * transforms, text, materials, audio and the camera's Kino.AnalogGlitch values. DogReader and
 * DogMessageGlitch assemble the dog message pair two tests share. Several checks accept a range of
 * seconds or values rather than one figure.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GlitchTests
{
    /// <summary>
    /// Two lines: "You pet the dog." and an empty line whose event is the
    /// DogGlitchMessageController itself, which can only be wired after AddComponent. The object is
    /// activated last, once textMesh points at the NPC's message box text. Used both as the prefab
    /// the glitch spawns and as a standalone reader.
    /// </summary>
    static DogGlitchMessageController DogReader()
    {
        var lines = new List<NPCMessage> { EndingScene.Line("You pet the dog.", null, 0.1f), EndingScene.Line("") };
        NPC npc = EndingScene.Npc("DogReader", lines, null, false, false);
        DogGlitchMessageController reader = npc.gameObject.AddComponent<DogGlitchMessageController>();
        BootScene.Set(reader, "textMesh", EndingScene.Text(EndingScene.BoxOf(npc)));
        lines[1].eventToPerform = reader;
        npc.gameObject.SetActive(true);
        return reader;
    }

    /// <summary>
    /// Builds the DogMessageGlitch and what it reads but leaves its object inactive, so the caller
    /// writes prefs first and chooses when it starts. Each of the boxes event entries has
    /// delayTillFix 0.1 and pauseAfter 0.6; the black screen comes back through the out parameter
    /// so a test can wait for it.
    /// </summary>
    static DogMessageGlitch DogMessageGlitch(int boxes, out GameObject black)
    {
        EndingScene.MainCamera();
        EndingScene.Party();
        EndingScene.Music();
        GameObject g = EndingScene.Sleeping("DogMessageGlitch");
        EndingScene.Child("Hum", g.transform, false).AddComponent<AudioSource>();
        DogMessageGlitch glitch = g.AddComponent<DogMessageGlitch>();
        GameObject breaker = EndingScene.Sleeping("ScreenBreaker");
        breaker.AddComponent<CameraBreakEffect>();
        black = EndingScene.Child("Black", null, false);
        foreach (var f in new (string, object)[] { ("dogReaderPrefab", Host.Prefab(DogReader).gameObject), ("screenBreaker", breaker), ("blackScreen", black),
            ("narratorBoxTransform", EndingScene.Child("NarratorBox", null).transform),
            ("dogMessageEvents", EndingScene.Entries("DogMessageEvent", Enumerable.Range(0, boxes).Select(i => new object[] { "delayTillFix", 0.1f, "pauseAfter", 0.6f }).ToArray())) })
            BootScene.Set(glitch, f.Item1, f.Item2);
        return glitch;
    }

    [Fact]
    public void TheDogMessagesBreakSwapTheirTextGoBlackAndCrashWithThreeBoxes()
    {
        // Rex appears in the swapped dog line and Sam in the messages from BOB. One frame after
        // activation the party player is frozen; after a second exactly one reader exists and
        // canSpawn stays false until Space is pressed, flipping within that one frame.
        Game.Start();
        SecureSaveSetup.Unlock();
        foreach (var p in new[] { ("Player_Name", "Sam"), ("Buddy_Name", "Bob"), ("Animal_Name", "Rex"), ("Player_Animal", "dog") }) ZPlayerPrefs.SetString(p.Item1, p.Item2);
        GameObject black;
        DogMessageGlitch glitch = DogMessageGlitch(4, out black);
        glitch.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        Assert.True(Player2_5D.player.Frozen());
        Game.Run(1f);
        Assert.Equal(1, Object.FindObjectsOfType<DogGlitchMessageController>().Length);
        Assert.False(glitch.canSpawn);
        Host.Press(KeyCode.Space);
        Host.Step(Game.Frame);
        Host.Release(KeyCode.Space);
        Assert.True(glitch.canSpawn);
        // Each entry of boxes.Shown is compared by its first item as a heading and its second as a
        // message.
        using (var boxes = new CrashBoxes())
        {
            // Once the screen is black all four configured readers exist; half a second later two
            // readers other than the first show the line with the animal name, and every reader is
            // disabled. Within five more seconds the host quits after one CRITICAL ERROR box and
            // two from BOB, leaving SceneID 8 and RoomID_2 7.
            EndingScene.Until(() => black.activeSelf);
            var readers = Object.FindObjectsOfType<DogGlitchMessageController>();
            Assert.Equal(4, readers.Length);
            Game.Run(0.5f);
            Assert.Equal(2, readers.Count(r => !r.isFirst && EndingScene.Get<TextMesh>(r, "textMesh").text == "You pet Rex the dog."));
            Assert.All(readers, r => Assert.False(r.enabled));
            Assert.False(Host.HasQuit);
            EndingScene.Until(() => Host.HasQuit, 5f);
            Assert.Equal(new[] { "CRITICAL ERROR", "UNKNOWN MESSAGE TYPE", "UNKNOWN MESSAGE TYPE" }, boxes.Shown.Select(b => b[0]));
            Assert.Equal("[Message sender ID: BOB] Sam? Are you there?", boxes.Shown[1][1]);
            Assert.Equal("[Message sender ID: BOB] Just promise you'll come back, okay?", boxes.Shown[2][1]);
        }
        Assert.Equal(8, ZPlayerPrefs.GetInt("SceneID"));
        Assert.Equal(7, ZPlayerPrefs.GetInt("RoomID_2"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(8, "Sam? What's happening?")]
    [InlineData(14, "No no no no something is wrong")]
    [InlineData(20, "I CAN'T STOP IT")]
    [InlineData(5, "You pet Rex the dog.")]
    public void ADogMessageSwapsToTheLineOfHowFarTheGlitchHasGone(int curIndex, string text)
    {
        // curIndex alone picks the line: 5 gives the dog line with the animal name, while 8, 14
        // and 20 each give their own line. The reader is wired straight to a glitch that is never
        // activated, with fixDelay 0 and an inactive screenBreak, and is read after 0.3 seconds.
        Game.Start();
        SecureSaveSetup.Unlock();
        foreach (var p in new[] { ("Player_Name", "Sam"), ("Animal_Name", "Rex"), ("Player_Animal", "dog") }) ZPlayerPrefs.SetString(p.Item1, p.Item2);
        GameObject black;
        DogMessageGlitch glitch = DogMessageGlitch(1, out black);
        DogGlitchMessageController reader = DogReader();
        reader.src = glitch;
        reader.screenBreak = EndingScene.Child("ScreenBreak", null, false);
        reader.fixDelay = 0;
        glitch.curIndex = curIndex;
        Game.Run(0.3f);
        Assert.Equal(text, EndingScene.Get<TextMesh>(reader, "textMesh").text);
    }

    [Fact]
    public void GronchosEndShakesAndGlitchesFromLine45ThenCrashesWithABoxAndTheFightGoesOn()
    {
        Game.Start();
        Camera cam = EndingScene.MainCamera();
        var shakers = new[] { EndingScene.Child("Groncho", null).AddComponent<ObjectShaker>() };
        var buddyShakers = new[] { EndingScene.Child("BuddyBox", null).AddComponent<ObjectShaker>() };
        Transform masks = EndingScene.Child("Masks", null).transform;
        EndingScene.Child("Mask", masks);
        GameObject crashed = EndingScene.Child("Crashed", null, false), fill = EndingScene.Child("FavoriteColorFill", null, false), stage = EndingScene.Child("Stage", null);
        fill.AddComponent<SpriteRenderer>();
        AudioSource bass = EndingScene.Child("Bass", null).AddComponent<AudioSource>();
        Material dissolve = EndingScene.Material();
        NPC fight = EndingScene.Npc("EndingFight", EndingScene.Lines(1, "Fight", 99f));

        var lines = EndingScene.Lines(50);
        lines.Add(EndingScene.Line(""));
        NPC npc = EndingScene.Npc("Groncho", lines, null, false, false);
        GronchoEndGlitch glitch = npc.gameObject.AddComponent<GronchoEndGlitch>();
        lines[50].eventToPerform = glitch;
        foreach (var f in new (string, object)[] { ("shakeables", shakers), ("buddyBoxShakeables", buddyShakers), ("glitchParent", masks), ("crashedGameobject", crashed),
            ("favoriteColorFill", fill), ("dissolveMat", dissolve), ("bassEffect", bass), ("blackScreen", EndingScene.Child("Black", null, false)),
            ("disableDuringCrash", new[] { stage }), ("endingFightNPC", fight) })
            BootScene.Set(glitch, f.Item1, f.Item2);
        npc.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal(Color.red, fill.GetComponent<SpriteRenderer>().color);
        Assert.Equal(0.35f, EndingScene.Dissolve(dissolve));
        Assert.True(shakers[0].isShaking);
        Vector3 mask = masks.GetChild(0).localPosition;
        Game.Run(0.1f);
        Assert.NotEqual(mask, masks.GetChild(0).localPosition);

        // At message 44 the bass is still at pitch 1 and the buddy box still; by 48 the pitch is
        // between 1.4 and 1.7, scanLineJitter near 0.2 and the buddy box shakes. A second after 50
        // the time scale is 0, the crashed object is on and the bass object off.
        npc.InitiateDialouge();
        EndingScene.Until(() => EndingScene.BoxOf(npc).currentMessage == 44);
        Assert.Equal(1f, bass.pitch);
        Assert.False(buddyShakers[0].isShaking);
        EndingScene.Until(() => EndingScene.BoxOf(npc).currentMessage == 48);
        Host.Step(Game.Frame);
        Assert.InRange(bass.pitch, 1.4f, 1.7f);
        Assert.InRange(cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter, 0.15f, 0.25f);
        Assert.True(buddyShakers[0].isShaking);
        EndingScene.Until(() => EndingScene.BoxOf(npc).currentMessage == 50);
        Game.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(crashed.activeSelf);
        Assert.False(bass.gameObject.activeSelf);
        // During the first 5.5 seconds one CRITICAL ERROR box appears and the fight has not
        // started; after 11 seconds time runs again, the stage is off, the fill on, the fight NPC
        // talks and Terminal.canQuit is set.
        using (var boxes = new CrashBoxes())
        {
            Game.Run(5.5f);
            Assert.Equal(new[] { "CRITICAL ERROR" }, boxes.Shown.Select(b => b[0]));
            Assert.False(fight.initiated);
            Game.Run(5.5f);
        }
        Assert.Equal(1f, Time.timeScale);
        Assert.True(fill.activeSelf);
        Assert.False(stage.activeSelf);
        Assert.True(fight.initiated);
        Assert.True(Terminal.canQuit);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AGlitchMaskCyclesItsSprites()
    {
        // Both sprites are blank, so they are told apart by reference. Fourteen frames cover 0.7
        // seconds at a 0.1 second update; shown keeps a sprite only when it differs from the last
        // kept one, so the first four must alternate 0, 1, 0, 1.
        Game.Start();
        GameObject g = EndingScene.Sleeping("GlitchMask");
        SpriteMask mask = g.AddComponent<SpriteMask>();
        GlitchMask glitch = g.AddComponent<GlitchMask>();
        var sprites = new[] { EndingScene.BlankSprite(), EndingScene.BlankSprite() };
        BootScene.Set(glitch, "glitchUpdateTime", 0.1f);
        BootScene.Set(glitch, "sprites", sprites);
        g.SetActive(true);
        var shown = new List<Sprite>();
        for (int i = 0; i < 14; i++)
        {
            Host.Step(Game.Frame);
            if (shown.LastOrDefault() != mask.sprite) shown.Add(mask.sprite);
        }
        Assert.Equal(new[] { sprites[0], sprites[1], sprites[0], sprites[1] }, shown.Take(4));
    }

    [Fact]
    public void TheGlitchIslandShowsItsPiecesOneTimerAfterAnotherThenTheEndNpcTalks()
    {
        // The wait timers add up: the first piece shows at 0.5 s, the second 1 s later at 1.5 s,
        // the third 0.5 s after that at 2.0 s, with the end NPC talking at the last. The checks at
        // 0.4, 0.6, 1.4, 1.7 and 2.2 seconds fall on either side of these times.
        Game.Start();
        NPC end = EndingScene.Npc("EndGlitch", EndingScene.Lines(1, "Oh", 99f));
        GameObject g = EndingScene.Sleeping("GlitchIsland");
        for (int i = 0; i < 3; i++) EndingScene.Child("Piece" + i, g.transform, false);
        GlitchIslandController island = g.AddComponent<GlitchIslandController>();
        BootScene.Set(island, "waitTimers", new List<float> { 0.5f, 1f, 0.5f });
        BootScene.Set(island, "endGlitchNPC", end);
        g.SetActive(true);
        System.Func<int> shown = () => g.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        Game.Run(0.4f);
        Assert.Equal(0, shown());
        Game.Run(0.2f);
        Assert.Equal(1, shown());
        Game.Run(0.8f);
        Assert.Equal(1, shown());
        Game.Run(0.3f);
        Assert.Equal(2, shown());
        Assert.False(end.initiated);
        Game.Run(0.5f);
        Assert.Equal(3, shown());
        Assert.True(end.initiated);
    }

    [Fact]
    public void TheEndColorTearTearsWithASoundNowAndThen()
    {
        // Runs up to seven seconds until the break sound has played out. Before the sound the
        // dissolve is 0; from 0.1 s after it starts until it stops the dissolve sits between 0.2
        // and 0.45. The sound must start between 1.7 and 4.8 s and last 0.7 to 1.8 s, and one
        // frame after it ends the dissolve is 0 again.
        Game.Start();
        Material mat = EndingScene.Material();
        GameObject g = EndingScene.Sleeping("EndColorTear");
        AudioSource src = g.AddComponent<AudioSource>();
        EndColorTear tear = g.AddComponent<EndColorTear>();
        BootScene.Set(tear, "mat", mat);
        BootScene.Set(tear, "breakSounds", new[] { EndingScene.Blank("Break", 3f) });
        g.SetActive(true);
        float t = 0, began = -1, ended = -1;
        for (; t < 7f && ended < 0; t += Game.Frame)
        {
            Host.Step(Game.Frame);
            float value = EndingScene.Dissolve(mat);
            if (began < 0 && src.isPlaying) began = t;
            if (began >= 0 && t > began + 0.1f)
            {
                if (src.isPlaying) Assert.InRange(value, 0.2f, 0.45f);
                else ended = t;
            }
            if (began < 0) Assert.Equal(0f, value);
        }
        Assert.InRange(began, 1.7f, 4.8f);
        Assert.InRange(ended - began, 0.7f, 1.8f);
        Host.Step(Game.Frame);
        Assert.Equal(0f, EndingScene.Dissolve(mat));
    }

    [Fact]
    public void TheRallerenGlitchLoopKeepsBreakingItsDissolve()
    {
        // Ten samples 0.1 s apart must give more than five distinct dissolve values, all between
        // 0.6 and 1.
        Game.Start();
        Material mat = EndingScene.Material();
        GameObject g = EndingScene.Sleeping("RallerenGlitchLoop");
        g.AddComponent<AudioSource>();
        BootScene.Set(g.AddComponent<RallerenGlitchLoop>(), "dissolveMat", mat);
        g.SetActive(true);
        var values = new HashSet<float>();
        for (int i = 0; i < 10; i++)
        {
            Game.Run(0.1f);
            values.Add(EndingScene.Dissolve(mat));
        }
        Assert.True(values.Count > 5);
        Assert.All(values, v => Assert.InRange(v, 0.6f, 1f));
    }

    [Theory]
    [InlineData(new[] { "v1.1", "Fixed" }, "v1.1\nFixed\n")]
    [InlineData(new[] { "v1.1", "", "Fixed" }, "v1.1\n\nFixed\n")]
    public void TheChangelogIsTypedThenHiddenWithAColourDrift(string[] lines, string shown)
    {
        // Characters are typed at 0.05 s each, so the first frame shows only "v", with the type
        // sound playing and scanLineJitter at 0.15. Each line, empty ones included, ends with a
        // newline in the finished text, as both data rows show; once the changelog object hides,
        // colour drift is 0.25 and jitter 0.
        Game.Start();
        Camera cam = EndingScene.MainCamera();
        GameObject log = EndingScene.Child("Changelog", null);
        GameObject g = EndingScene.Sleeping("Printer", log.transform);
        TextMesh text = g.AddComponent<TextMesh>();
        g.AddComponent<AudioSource>();
        ChangelogPrinter printer = g.AddComponent<ChangelogPrinter>();
        BootScene.Set(printer, "changeLines", lines.ToList());
        BootScene.Set(printer, "textSound", EndingScene.Blank("Type", 0.05f));
        BootScene.Set(printer, "characterTime", 0.05f);
        g.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal(0.15f, cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter);
        Assert.Equal("v", text.text);
        Assert.True(g.GetComponent<AudioSource>().isPlaying);
        EndingScene.Until(() => !log.activeSelf, 2f);
        Assert.Equal(shown, text.text);
        Assert.Equal(0.25f, cam.GetComponent<Kino.AnalogGlitch>().colorDrift);
        Assert.Equal(0f, cam.GetComponent<Kino.AnalogGlitch>().scanLineJitter);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AGlitchEventPulsesColourDriftOrShakeAndHandsTheCameraBackToItsAnimator(int type)
    {
        // mType is a private nested enum, so its value is built by reflection from the int: 0
        // pulses colour drift, 1 horizontal shake. The first, empty line performs the effect,
        // putting the box on message 1 at once and disabling the camera Animator; after 0.3 s the
        // chosen value is 0.25 and the other 0, and by 0.8 s it rests at postIntensity 0.05 with
        // the Animator enabled again.
        Game.Start();
        Camera cam = EndingScene.MainCamera();
        Kino.AnalogGlitch glitch = cam.GetComponent<Kino.AnalogGlitch>();
        var lines = new List<NPCMessage> { EndingScene.Line(""), EndingScene.Line("Huh", null, 99f) };
        NPC npc = EndingScene.Npc("Glitcher", lines, null, false, false);
        Event_PerformGlitchEffect effect = npc.gameObject.AddComponent<Event_PerformGlitchEffect>();
        lines[0].eventToPerform = effect;
        BootScene.Set(effect, "mType", System.Enum.ToObject(typeof(Event_PerformGlitchEffect).GetNestedType("glitchEffectType", System.Reflection.BindingFlags.NonPublic), type));
        BootScene.Set(effect, "postIntensity", 0.05f);
        npc.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        npc.InitiateDialouge();
        System.Func<float> value = () => type == 0 ? glitch.colorDrift : glitch.horizontalShake;
        Assert.False(cam.GetComponent<Animator>().enabled);
        Assert.Equal(1, EndingScene.BoxOf(npc).currentMessage);
        Game.Run(0.3f);
        Assert.Equal(0.25f, value());
        Assert.Equal(0f, type == 0 ? glitch.horizontalShake : glitch.colorDrift);
        Game.Run(0.5f);
        Assert.Equal(0.05f, value());
        Assert.True(cam.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void TheScreenTearOverlayComesOnForOneToThreeSecondsAndGoesOffForFiveToNine()
    {
        // 400 frames cover 20 seconds. spells holds the length of each stretch between overlay
        // changes; the first, before the overlay ever turns on, is skipped, then odd entries are
        // spells on and even entries spells off, each checked against its range.
        Game.Start();
        GameObject g = EndingScene.Sleeping("ScreenTear");
        GameObject overlay = EndingScene.Child("Tear", null, false);
        BootScene.Set(g.AddComponent<ScreenTearController>(), "tearParent", overlay);
        g.SetActive(true);
        var spells = new List<float>();
        bool on = false;
        float spell = 0;
        for (int i = 0; i < 400; i++)
        {
            Host.Step(Game.Frame);
            spell += Game.Frame;
            if (overlay.activeSelf == on) continue;
            spells.Add(spell);
            on = overlay.activeSelf;
            spell = 0;
        }
        Assert.True(spells.Count >= 4);
        for (int i = 1; i < spells.Count; i++)
        {
            if (i % 2 == 1) Assert.InRange(spells[i], 0.95f, 3.85f);
            else Assert.InRange(spells[i], 4.7f, 8.85f);
        }
    }

    [Fact]
    public void TheTallMansArmReachesForThePlayerGrabsWhenItsHandShowsAndHoldsThemFiveSeconds()
    {
        // The arm sits at z 5; after half a second its local z scale is 4.4 and the hand is still
        // hidden.
        Game.Start();
        Camera cam = EndingScene.MainCamera();
        Kino.AnalogGlitch glitch = cam.GetComponent<Kino.AnalogGlitch>();
        Player2_5D player = EndingScene.Party();
        GameObject abyss = EndingScene.Sleeping("AbyssDoor");
        AbyssDoorGlitch abyssGlitch = abyss.AddComponent<AbyssDoorGlitch>();
        GameObject body = EndingScene.Sleeping("TallMan");
        DissolveController dissolve = body.AddComponent<DissolveController>();
        BootScene.Set(dissolve, "mat", EndingScene.Material());
        GameObject shoulder = EndingScene.Child("Shoulder", body.transform);
        shoulder.AddComponent<SpriteRenderer>();
        GameObject arm = EndingScene.Child("Arm", shoulder.transform);
        arm.transform.position = new Vector3(0, 0.5f, 5);
        GameObject reach = EndingScene.Child("Reach", arm.transform, false);
        GameObject hand = EndingScene.Child("Hand", reach.transform, false);
        EndingScene.Child("Fingers", hand.transform);
        EndingScene.Child("Palm", hand.transform);
        TallManArmV2 tallArm = arm.AddComponent<TallManArmV2>();
        Material plain = EndingScene.Material();
        foreach (var f in new (string, object)[] { ("hand", hand.transform), ("defaultSpriteMat", plain), ("abyssGlitch", abyssGlitch) })
            BootScene.Set(tallArm, f.Item1, f.Item2);
        body.SetActive(true);
        Game.Run(0.5f);
        Assert.Equal(5f - 0.6f, arm.transform.localScale.z, 3);
        Assert.False(hand.activeSelf);

        // Turning on Reach shows the hand, and within one frame the player is parented to it and
        // frozen, the abyss glitch stops and the body dissolves out. At 0.2 + 4.5 = 4.7 s after
        // the grab the jitter is still 0.1; one second later, past five, it is 0 and the drift has
        // fallen from 0.3.
        reach.SetActive(true);
        Host.Step(Game.Frame);
        Assert.True(hand.activeSelf);
        Assert.Same(hand.transform, player.transform.parent);
        Assert.True(player.Frozen());
        Assert.False(abyssGlitch.enabled);
        Assert.True(dissolve.dissolveOut);
        Assert.Equal(0.1f, glitch.scanLineJitter);
        Assert.Equal(0.3f, glitch.colorDrift);
        Game.Run(0.2f);
        Assert.Equal(new Vector3(-0.52f, 0.15f, -0.017f), player.transform.localPosition);
        Assert.False(cam.GetComponent<PartyCameraFollower>().enabled);
        Assert.Equal(Player2_5D.direction.DOWN, player.currentDir);
        Game.Run(4.5f);
        Assert.Equal(0.1f, glitch.scanLineJitter);
        Game.Run(1f);
        Assert.Equal(0f, glitch.scanLineJitter);
        Assert.InRange(glitch.colorDrift, 0.05f, 0.2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheTallMansListenerMirrorsTheLineOfItsTargetOverDeepMusic()
    {
        // On its first frame the listener rewrites its own empty third line to "PAUSE" and clears
        // that line's event. Once both dialogues run, the music is pitched to -0.75 and the hum
        // set to volume 0.4 at pitch 1.5.
        Game.Start();
        AudioSource music = EndingScene.Music();
        AudioSource hum = EndingScene.Child("Hum", null).AddComponent<AudioSource>();
        hum.pitch = 1f;
        NPC target = EndingScene.Npc("TallMan", new List<NPCMessage> { EndingScene.Line("A", null, 0.5f), EndingScene.Line("B", null, 0.5f), EndingScene.Line("C", null, 0.5f) });
        var lines = new List<NPCMessage> { EndingScene.Line("a"), EndingScene.Line("b"), EndingScene.Line("") };
        NPC listener = EndingScene.Npc("Echo", lines, null, false, false);
        lines[2].eventToPerform = listener.gameObject.AddComponent<NPC_Event>();
        TallManNPCListener echo = listener.gameObject.AddComponent<TallManNPCListener>();
        foreach (var f in new (string, object)[] { ("targetNPC", target), ("humSrc", hum), ("music", EndingScene.Blank("Deep", 30f)) })
            BootScene.Set(echo, f.Item1, f.Item2);
        listener.gameObject.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal("PAUSE", lines[2].text);
        Assert.Null(lines[2].eventToPerform);
        target.InitiateDialouge();
        listener.InitiateDialouge();
        Host.Step(Game.Frame);
        Assert.Equal(-0.75f, music.pitch);
        Assert.Equal(0.4f, hum.volume);
        Assert.Equal(1.5f, hum.pitch);
        EndingScene.Until(() => target.GetCurrentIndex() == 1);
        Game.Run(0.2f);
        Assert.Equal(1, EndingScene.BoxOf(listener).currentMessage);
        Assert.StartsWith("b", EndingScene.Text(EndingScene.BoxOf(listener)).text);
        EndingScene.Until(() => !target.initiated, 5f);
        Host.Step(Game.Frame);
        Assert.False(listener.initiated);
        Assert.False(listener.MessageBoxObject.activeSelf);
    }

    [Fact]
    public void EachFloaterTalksAndAddsDriftAndShake()
    {
        // Each floater added raises colour drift to Lerp(0, 0.15, count / 12): 0.0125 after the
        // first, 0.025 after the second, 0.0375 after the third. All three talk, each shakes
        // constantly by 0.025, and the camera's shaker runs.
        Game.Start();
        Camera cam = EndingScene.MainCamera();
        var floaters = new List<NPC>();
        for (int i = 0; i < 3; i++)
        {
            NPC npc = EndingScene.Npc("Floater" + i, EndingScene.Lines(1, "Up", 99f), null, false, false);
            npc.gameObject.AddComponent<ObjectShaker>();
            npc.gameObject.AddComponent<NPCFloater>();
            npc.gameObject.SetActive(true);
            floaters.Add(npc);
            Host.Step(Game.Frame);
            Assert.Equal(Mathf.Lerp(0f, 0.15f, (i + 1) / 12f), cam.GetComponent<Kino.AnalogGlitch>().colorDrift);
        }
        Assert.All(floaters, f => Assert.True(f.initiated));
        Assert.All(floaters, f => Assert.Equal(0.025f, f.GetComponent<ObjectShaker>().contstantShakeAmount, 4));
        Assert.True(cam.GetComponent<ObjectShaker>().isShaking);
    }
}
