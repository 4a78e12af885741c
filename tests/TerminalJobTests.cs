/*
 * Runs the terminal's jobs for a returning or new player: entering the saved 2.5D world by
 * section, resuming the buddy at a checkpoint, the colour surprise, the game hub with its saved
 * questions, and quitting through the window. BootInSection and RunBuddyFrom each seed the save
 * inside Game.Boot's setup. RunBuddyFrom then starts the buddy program from the prompt, and the
 * tests follow the lines it prints with RunUntilShows. For section boots, the world scene is
 * registered to build a Room object, and RunUntilLoaded steps until that scene is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class TerminalJobTests
{
    /// <summary>
    /// Build index of the world scene; the save's SceneID points here and the registered scene
    /// builds only the Room object.
    /// </summary>
    const int WorldScene = 5;

    // A save from after the text adventure: the buddy's world waits in scene WorldScene.
    static void BootInSection(int gameSection)
    {
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetInt("buddyExists", 1);
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetInt("GameSection", gameSection);
            ZPlayerPrefs.SetInt("SceneID", WorldScene);
            WorldLoader();
        });
        // Registering index 5 is what lets a finished load be seen: the Room object exists only
        // after that scene has been built.
        Host.RegisterScene(WorldScene, "World", () => new GameObject("Room"));
    }

    // The 2.5D world's loader as it is kept across scenes: its loading screen, its message box and the music it pauses.
    static void WorldLoader()
    {
        GameObject music = new GameObject("MusicController");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicController>();

        GameObject loader = new GameObject("WorldLoader_2_5");
        new GameObject("LoadingScreen").transform.SetParent(loader.transform);
        // The loading screen is the loader's first child and starts hidden.
        loader.transform.GetChild(0).gameObject.SetActive(false);
        GameObject box = new GameObject("MessageBox");
        box.transform.SetParent(loader.transform);
        box.AddComponent<AudioSource>();
        Transform container = new GameObject("Container").transform;
        container.SetParent(box.transform);
        new GameObject("Text").AddComponent<TextMesh>().gameObject.AddComponent<MeshRenderer>().transform.SetParent(container);
        new GameObject("Box").AddComponent<SpriteRenderer>().transform.SetParent(container);
        new GameObject("HouseText").AddComponent<TextMesh>().gameObject.AddComponent<MeshRenderer>().transform.SetParent(container);
        // The message box is assembled with a Container holding Text, Box and HouseText before the
        // MessageBox component is added, and is then hidden.
        box.AddComponent<MessageBox>();
        box.SetActive(false);
        NPC npc = loader.AddComponent<NPC>();
        npc.MessageBoxObject = box;
        // The greeting uses the [PLAYER] placeholder with usesPlayerVariable set, so the saved
        // player name should fill it in.
        npc.GetDialogue().Add(new NPCMessage { text = "Welcome back, [PLAYER]!", usesPlayerVariable = true, readSpeed = 0.025f });
        loader.AddComponent<WorldLoader_2_5>();
    }

    // A buddy saved at a checkpoint (none: a new user), run from the OS prompt; the test watches the lines that follow.
    static void RunBuddyFrom(int checkpoint, int gamesPlayed = 0, string played = null)
    {
        Game.Boot(() =>
        {
            // Checkpoint 0 writes nothing, so the buddy program finds no buddy and treats the
            // player as a new user.
            if (checkpoint == 0) return;
            ZPlayerPrefs.SetInt("buddyExists", 1);
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetString("Player_Color", "blue");
            ZPlayerPrefs.SetString("Player_Animal", "polar bear");
            ZPlayerPrefs.SetInt("GamesPlayedCount", gamesPlayed);
            if (played != null) ZPlayerPrefs.SetInt(played, 1);
            ZPlayerPrefs.SetInt("Checkpoint", checkpoint);
        });
        Game.Answer("run buddy simulator 1984");
    }

    // Steps until a line shows the text; gives back every line shown on the way, cleared ones too.
    static HashSet<string> RunUntilShows(string text, float seconds = 60f)
    {
        var seen = new HashSet<string>();
        // The loop ends as soon as any collected line contains the text; lines are added on every
        // frame, so lines cleared later are still kept in the set.
        for (float t = 0; t < seconds && !seen.Any(l => l.Contains(text)); t += Game.Frame)
        {
            Host.Step(Game.Frame);
            seen.UnionWith(Game.Lines());
        }
        // Fails the test if the text did not appear within the time allowed.
        Assert.Contains(seen, l => l.Contains(text));
        return seen;
    }

    // The triggers the camera's animator holds (its controller would play them).
    static bool Triggered(string trigger)
    {
        return Host.Triggered(Camera.main.GetComponent<Animator>(), trigger);
    }

    static void AssertNear(Color expected, Color actual)
    {
        // Each of red, green and blue must be within 0.05; alpha is not compared.
        Assert.True(Mathf.Abs(expected.r - actual.r) < 0.05f && Mathf.Abs(expected.g - actual.g) < 0.05f && Mathf.Abs(expected.b - actual.b) < 0.05f, expected + " != " + actual);
    }

    static void RunUntilLoaded(float seconds = 30f)
    {
        for (float t = 0; t < seconds && SceneManager.GetActiveScene().buildIndex != WorldScene; t += Game.Frame) Host.Step(Game.Frame);
    }

    [Fact]
    public void SectionTwoRunsTheAdventureIntoTheSavedWorld()
    {
        BootInSection(2);
        Game.Answer("run the adventure of ann");
        RunUntilLoaded();
        Assert.Equal(WorldScene, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Room"));
        // Section 2, started by the typed run command, ends with the loader's welcome dialogue
        // started and the 2D pause flag set.
        Assert.True(WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated);
        Assert.True(PauseController_2D.paused);
    }

    [Fact]
    public void SectionThreeTypesTheRunLineItselfAndLoadsTheSavedWorld()
    {
        BootInSection(3);
        bool warned = false, typed = false;
        // In section 3 nothing is typed; the loop records whether the override warning and the run
        // line ending in "\Run [The Adventure of Ann]" were ever shown before the world loads.
        for (float t = 0; t < 30f && SceneManager.GetActiveScene().buildIndex != WorldScene; t += Game.Frame)
        {
            warned |= Game.Shows("SYSTEM WARNING: Input has been overridden by [ID: (BOB)]");
            typed |= Game.Lines().Any(l => l.EndsWith("\\Run [The Adventure of Ann]"));
            Host.Step(Game.Frame);
        }
        Assert.True(warned);
        Assert.True(typed);
        Assert.Equal(WorldScene, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Room"));
        // Unlike section 2, the loader's dialogue should not have started here.
        Assert.False(WorldLoader_2_5.worldLoader.GetComponent<NPC>().initiated);
    }

    [Theory]
    [InlineData(0, "To begin, please enter the name of your new buddy below.", false, false)]
    [InlineData(12, "...hello?", false, false)]
    [InlineData(24, "I am excited to begin playing games with you.", true, false)]
    [InlineData(50, "[loading GAME HUB]", true, true)]
    public void TheBuddyGreetsANewUserOrResumesAtTheCheckpoint(int checkpoint, string resumed, bool welcomed, bool shaken)
    {
        RunBuddyFrom(checkpoint);
        HashSet<string> seen = RunUntilShows(resumed);
        // Only checkpoint 0 gets the first-time banner and greeting; all other checkpoints get the
        // welcome-back banner.
        Assert.Contains(checkpoint == 0 ? "WELCOME TO..." : "WELCOME BACK TO...", seen);
        Assert.Equal(checkpoint == 0, seen.Contains("GREETINGS NEW USER!"));
        Assert.Equal(welcomed, seen.Contains("Oh, welcome back, Ann!"));
        Assert.Equal(welcomed, seen.Contains("Oh right!"));
        // The ColorShake trigger is expected only when resuming at checkpoint 50.
        Assert.Equal(shaken, Triggered("ColorShake"));
    }

    [Fact]
    public void TheSurpriseShakesTheScreenIntoTheFavouriteColourAndGoesOnToTheGameHub()
    {
        // Checkpoint 41 waits for a name; answering it should lead to the colour surprise.
        RunBuddyFrom(41);
        Game.Answer("Rex");
        RunUntilShows("It’s your favorite color!");
        Assert.True(Triggered("ColorShake"));
        ColorChanger colors = GameObject.Find("Terminal").GetComponent<ColorChanger>();
        // The saved colour "blue" is expected to select textColors[1], for both the terminal's
        // current colour and the newest output line.
        AssertNear(colors.textColors[1], colors.currentTextColor);
        AssertNear(colors.textColors[1], Game.Output.GetChild(Game.Output.childCount - 1).GetComponent<UnityEngine.UI.Text>().color);
        Game.WaitForInput();
        Game.AssertShows("Which one should we try out?");
        // Reaching the game hub's question saves checkpoint 50.
        Assert.Equal(50, ZPlayerPrefs.GetInt("Checkpoint"));
    }

    [Theory]
    [InlineData(0, "Player_Season", "summer", "That was fun. What should we play now?", "summer")]
    [InlineData(1, "Having_Fun", "yes", "That was fun. What should we play now?", "yes")]
    [InlineData(2, "Player_Friend", "Sam", "Do you want to keep playing these games?", "yes", "sam")]
    public void AfterAGameTheBuddyAsksASavedQuestionAndCountsTheGame(int gamesPlayed, string key, string value, string next, params string[] answers)
    {
        RunBuddyFrom(50, gamesPlayed);
        // Game 3, then start, then six rounds of "rock" play one whole game before the buddy's
        // question.
        Game.Answer("3");
        Game.Answer("start");
        for (int round = 0; round < 6; round++) Game.Answer("rock");
        foreach (string answer in answers) Game.Answer(answer);
        Game.WaitForInput();
        // The count played before picks the question: 0 saves Player_Season, 1 Having_Fun, and 2
        // asks first about continuing ("yes"), then saves the friend's name, typed "sam" and
        // expected stored as "Sam".
        Assert.Equal(value, ZPlayerPrefs.GetString(key));
        Assert.Equal(gamesPlayed + 1, ZPlayerPrefs.GetInt("GamesPlayedCount"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("hasPlayedRock"));
        Game.AssertShows(next);
    }

    [Fact]
    public void TheGameHubRefusesAGamePlayedAndHasNoFourthGameBeforeThree()
    {
        // Starts with one game counted and hasPlayedGuess already set, so choosing game 1 is
        // refused.
        RunBuddyFrom(50, 1, "hasPlayedGuess");
        Game.Answer("1");
        Game.Answer("4");
        Game.WaitForInput();
        Game.AssertShows("We already played Guess the Number. We should play a different one!");
        Game.AssertShows("Game [4] does not exist.");
        // After both refusals the hub still accepts a game chosen by name.
        Game.Answer("hangman");
        Game.WaitForInput();
        Game.AssertShows("To begin type START");
    }

    // The window's close button asks to quit as Application.Quit does: the terminal answers through Application.wantsToQuit.
    [Theory]
    [InlineData(0, "")]
    [InlineData(12, "hello", "Ok bye!")]
    [InlineData(50, "", "Ok bye Ann!", "Come back soon! :)")]
    public void ClosingTheWindowQuitsAtOnceOrAfterTheBuddySaysBye(int checkpoint, string answer, params string[] byes)
    {
        // At checkpoint 0 the buddy is never started, so closing should quit at once with no
        // goodbye.
        if (checkpoint == 0) Game.Boot();
        else RunBuddyFrom(checkpoint);
        if (answer.Length > 0) Game.Answer(answer);
        Game.WaitForInput();
        Application.Quit();
        // Two frames give the terminal time to answer the quit request before HasQuit is checked.
        Host.Step(Game.Frame);
        Host.Step(Game.Frame);
        // Quitting right away is expected only when there is no goodbye to show.
        Assert.Equal(byes.Length == 0, Host.HasQuit);
        // Waits up to 10 seconds for the goodbye to finish and the game to quit.
        for (float t = 0; t < 10f && !Host.HasQuit; t += Game.Frame) Host.Step(Game.Frame);
        Assert.True(Host.HasQuit);
        Assert.Equal(byes.Length > 0, Game.Lines().Any(l => byes.Contains(l)));
        // The previous date is saved on both paths.
        Assert.True(ZPlayerPrefs.HasKey("PreviousDate_Year"));
    }
}
