/*
 * Tests the intro scene on top of a booted game. Intro boots, sets the kept level fade's opacity
 * and registers a scene factory that builds every intro object and stores the ones tests need in
 * static fields. It then loads that scene and steps one frame. Tests then check the fader's timing
 * or its skip to the hub, the logo's jitter and calm, the date digits and the forced display
 * settings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class IntroTests
{
    /// <summary>
    /// This is the build index the intro is registered and loaded under.
    /// </summary>
    const int Scene = 1;

    static Fader fader;
    /// <summary>
    /// These fields are filled by the scene factory each time Intro runs, so each test reads the
    /// objects of its own load.
    /// </summary>
    static GameObject logo, hub, player, intro;

    // Booted (the level fade kept from the boot scene, visible if the intro is reached through it), then the intro scene: the
    // black fader in the intro's canvas, the logo (off), the hub and player (off), the date's flipping digits and the display settings.
    static void Intro(bool throughTheFade)
    {
        Game.Boot();
        Host.Step(Game.Frame);
        // Full opacity here makes the intro skip to the hub, and zero opacity lets it play.
        LevelFade.fade.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, throughTheFade ? 1f : 0f);
        Host.RegisterScene(Scene, "Intro", () =>
        {
            SaveScene.MainCamera();
            player = SaveScene.Player2D(Vector3.zero).gameObject;
            player.SetActive(false);
            hub = new GameObject("Hub");
            hub.SetActive(false);
            intro = new GameObject("Intro");
            Transform canvas = new GameObject("Canvas").transform;
            canvas.SetParent(intro.transform, false);
            logo = new GameObject("RallerenLogo");
            logo.SetActive(false);
            // The logo's three letter children are the transforms whose local x the jitter test
            // measures.
            foreach (string letter in new[] { "R", "A", "L" }) new GameObject(letter).transform.SetParent(logo.transform, false);
            LogoShaker shaker = logo.AddComponent<LogoShaker>();
            // The min of 0.1 is the bound the jitter test uses both to see motion and to see calm.
            BootScene.Set(shaker, "intensity", 0.5f);
            BootScene.Set(shaker, "min", 0.1f);
            GameObject black = new GameObject("Fader");
            black.transform.SetParent(canvas, false);
            black.AddComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
            fader = black.AddComponent<Fader>();
            foreach (var f in new (string, object)[] { ("fadeSpeed", 1f), ("rallerenLogo", logo), ("hub", hub), ("player", player) })
                BootScene.Set(fader, f.Item1, f.Item2);
            // The digits get ids 0 to 2 and targets 19, 20 and 21, so Date1 is the one that should
            // settle on "20".
            for (int id = 0; id < 3; id++)
            {
                GameObject digits = new GameObject("Date" + id);
                digits.AddComponent<MeshRenderer>();
                digits.AddComponent<TextMesh>();
                DateFlipper flipper = digits.AddComponent<DateFlipper>();
                BootScene.Set(flipper, "id", id);
                BootScene.Set(flipper, "targetNumber", 19 + id);
            }
            GameObject display = new GameObject("Display");
            display.AddComponent<ForceResolution>();
            display.AddComponent<FrameRateLimiter>();
        });
        Host.LoadScene(Scene);
        // One frame after loading lets the new scene's components start before a test looks at
        // them.
        Host.Step(Game.Frame);
    }

    [Fact]
    public void TheBlackFadesAtOnePerSecondThenTheLogoShows()
    {
        Intro(false);
        SpriteRenderer black = fader.GetComponent<SpriteRenderer>();
        // With fadeSpeed 1 the black starts at alpha 1 and should be near 0.5 after 0.5 s. By 1.1
        // s the logo shows, the fader has been destroyed and the hub is still off.
        Game.Run(0.5f);
        Assert.InRange(black.color.a, 0.4f, 0.6f);
        Assert.False(logo.activeSelf);
        Game.Run(0.6f);
        Assert.True(logo.activeSelf);
        Assert.True(fader == null);
        Assert.False(hub.activeSelf);
    }

    [Fact]
    public void ThroughAVisibleLevelFadeTheIntroIsSkippedToTheHubAndPlayer()
    {
        Intro(true);
        // Through a visible level fade, the hub, player, 2D camera, pausing and an unlocked
        // inventory are all ready on the first frame, and the intro is gone.
        Assert.True(hub.activeSelf);
        Assert.True(player.activeSelf);
        Assert.False(intro.activeSelf);
        Assert.True(Camera.main.GetComponent<Camera2D>().enabled);
        Assert.True(PauseController_2D.canPause);
        Assert.False(Player2DInventory.Inventory.locked);
    }

    [Fact]
    public void TheLogoJittersUntilPCalmsIt()
    {
        Intro(false);
        // At 1.2 s the logo is up. Any letter beyond 0.1 in x over ten frames counts as jitter.
        Game.Run(1.2f);
        bool jittered = false;
        for (int i = 0; i < 10; i++, Host.Step(Game.Frame)) jittered |= logo.transform.Cast<Transform>().Any(l => Mathf.Abs(l.localPosition.x) > 0.1f);
        Assert.True(jittered);
        // P is held for half a second, and after release every letter must stay within 0.1 of
        // centre.
        Host.Press(KeyCode.P);
        Game.Run(0.5f);
        Host.Release(KeyCode.P);
        Game.Run(0.2f);
        Assert.All(logo.transform.Cast<Transform>(), l => Assert.InRange(l.localPosition.x, -0.1f, 0.1f));
    }

    [Fact]
    public void TheDigitsFlipUntilTheirKeypadKeyShowsTheDate()
    {
        Intro(false);
        TextMesh digits = GameObject.Find("Date1").GetComponent<TextMesh>();
        var shown = new System.Collections.Generic.HashSet<string>();
        // More than one distinct text over ten frames shows the digits are flipping.
        for (int i = 0; i < 10; i++) { Host.Step(Game.Frame); shown.Add(digits.text); }
        Assert.True(shown.Count > 1);
        // Keypad1 stops the digits with id 1, which settle on their target of 20.
        SaveScene.Tap(KeyCode.Keypad1);
        Game.Run(0.5f);
        Assert.Equal("20", digits.text);
        // The others flip on (they never show more than 20)
        Assert.NotEqual("21", GameObject.Find("Date2").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void TheDisplayIsForcedTo1920By1080At60Fps()
    {
        // The display starts at different values, so each assertion shows the intro's display
        // components set it.
        Screen.SetResolution(800, 600, FullScreenMode.Windowed);
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 1;
        Intro(false);
        Assert.Equal(new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
    }
}
