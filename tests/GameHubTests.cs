/*
 * Plays the game hub end to end through a real boot. Each test writes a save that resumes the
 * buddy at a checkpoint, types the command that starts the buddy, then picks a menu entry and
 * answers its prompts. Game.Answer waits for a focused field whose lines have stopped changing
 * before it types, so answers keep step with the prompts. Exact lines are checked with Lines(),
 * partial text with Shows and AssertShows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GameHubTests
{
    // A save that stopped at one of the buddy's checkpoints: the buddy resumes there.
    static void BootAtCheckpoint(int checkpoint, int gamesPlayed = 0)
    {
        // Game.Boot(Action) steps one frame before running this lambda, so these keys are written
        // after Boot has opened the prefs. The names reappear in the score texts and the hangman
        // answer.
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetInt("buddyExists", 1);
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetString("Player_Color", "red");
            ZPlayerPrefs.SetInt("GamesPlayedCount", gamesPlayed);
            ZPlayerPrefs.SetInt("Checkpoint", checkpoint);
        });
        Game.Answer("run buddy simulator 1984");
        Game.WaitForInput();
    }

    [Fact]
    public void GuessTheNumberAnswersEachGuessUntilItIsRight()
    {
        // Random.InitState in Game.Start fixes the number to guess on every run. Guesses rise from
        // 1 and stop at the first "You got it!" or after 9, so once it is found every earlier
        // guess was below it, and no "too high" reply is expected.
        BootAtCheckpoint(50);
        Assert.Contains("[1] - Guess the Number", Game.Lines());
        Game.Answer("1");
        Game.Answer("start");
        Game.Answer("ten");
        Game.WaitForInput();
        Game.AssertShows("I don't think that's a number.");
        for (int guess = 1; guess < 10 && !Game.Shows("You got it!"); guess++)
        {
            Game.Answer(guess.ToString());
            Game.WaitForInput();
        }
        Game.AssertShows("You got it!");
        Assert.False(Game.Shows("Nope, too high!"));
    }

    [Fact]
    public void RockPaperScissorsIsWonThreeToTwoAndKeptAsAMemory()
    {
        BootAtCheckpoint(50);
        Game.Answer("3");
        Game.Answer("start");
        // Six rounds of rock: the expected scores of 3 and 2 add up to five, so one round counts
        // for neither side. Each score text is the saved name, a newline, then the rounds won.
        for (int round = 0; round < 6; round++) Game.Answer("rock");
        Game.WaitForInput();
        Game.AssertShows("Oof, you got lucky on that one!");
        Assert.Equal("Ann\nRounds won: 3", GameObject.Find("PlayerScore").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Bob\nRounds won: 2", GameObject.Find("BuddyScore").GetComponent<UnityEngine.UI.Text>().text);
        Assert.NotNull(MemoryManager.GetMemoryTexture(MemoryManager.MemoryID.RockPaperScissors));
    }

    [Fact]
    public void HangmanCountsWrongLettersAndIsSolvedWithThePlayersName()
    {
        BootAtCheckpoint(50);
        Game.Answer("2");
        Game.Answer("start");
        Game.Answer("zz");
        Game.WaitForInput();
        Assert.Contains("Just one letter please!", Game.Lines());
        Game.Answer("z");
        Game.WaitForInput();
        Assert.Contains("Sorry that's not it!", Game.Lines());
        Assert.Contains("Lives left: 5", Game.Lines());
        // These letters cover each distinct letter of the answer once, the ANN coming from the
        // saved player name. The solved line spaces letters by one blank and words by three, with
        // a trailing blank.
        foreach (char letter in "anismyfred")
        {
            Game.Answer(letter.ToString());
            Game.WaitForInput();
        }
        Assert.Contains("That was so quick! How did you know?", Game.Lines());
        Assert.Contains("A N N   I S   M Y   F R I E N D ", Game.Lines());
    }

    [Fact]
    public void TheSpreadsheetSwipesInTakesArrowKeysAndHandsBackToTheBuddy()
    {
        // Checkpoint 128 with three games played shows a fourth entry. After nine seconds the
        // Swiper is inactive and the top-left cell is highlighted; Right then Down moves the
        // highlight to Row1/Cell1, in red.
        BootAtCheckpoint(128, 3);
        Assert.Contains("[4] - Monday, April 2nd", Game.Lines());
        Game.Answer("4");
        Game.Answer("start");
        Game.Run(9f);
        Transform sheet = GameObject.Find("SpreadSheet(Clone)").transform;
        Assert.False(sheet.Find("Swiper").gameObject.activeSelf);
        Assert.True(sheet.Find("Row0/Cell0/Highlight").gameObject.activeSelf);
        foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.DownArrow })
        {
            Host.Press(key);
            Host.Step(Game.Frame);
            Host.Release(key);
            Host.Step(Game.Frame);
        }
        Assert.False(sheet.Find("Row0/Cell0/Highlight").gameObject.activeSelf);
        Assert.True(sheet.Find("Row1/Cell1/Highlight").gameObject.activeSelf);
        Assert.Equal(Color.red, sheet.Find("Row1/Cell1/Highlight").GetComponent<UnityEngine.UI.Image>().color);
        for (float t = 0; t < 20f && !Game.Shows("Wow! That was so fun! I think. "); t += Game.Frame) Host.Step(Game.Frame);
        Game.AssertShows("Wow! That was so fun! I think. ");
    }

    [Fact]
    public void GrantingSystemAccessEndsTheChapterAndInstallsTheAdventure()
    {
        // After "yes" the game names the exact command; typing it and "quit" stores GameSection 1,
        // and a second "quit" makes the host quit within five seconds.
        BootAtCheckpoint(157);
        Assert.Contains("Do you trust me?", Game.Lines());
        Game.Answer("yes");
        Game.WaitForInput();
        Game.AssertShows("You would just have to type \"bob.system_access = true\".");
        Game.Answer("bob.system_access = true");
        Game.Answer("quit");
        Game.WaitForInput();
        Game.AssertShows("thank you for waking me up Ann. :)");
        Assert.Equal(1, ZPlayerPrefs.GetInt("GameSection"));
        Game.Answer("quit");
        Game.Run(5f);
        Assert.True(Host.HasQuit);
    }
}
