/*
 * Covers the terminal's main commands from boot: help, starting the buddy and saving its name,
 * unlocking and playing songs, refusing unknown commands, resetting the save, and quitting. Each
 * test boots the game, optionally seeding the save inside Boot's setup, types answers with
 * Game.Answer and waits for the prompt before reading the lines shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class TerminalTests
{
    [Fact]
    public void BootAnswersHelpAndTheBuddysFirstQuestionIsSaved()
    {
        Game.Boot();
        Game.Answer("help");
        Game.WaitForInput();
        // The help listing should include its Quit entry.
        Assert.Contains("[Quit] - Enter 'Quit' at any time to quit Ralleren OS.", Game.Lines());

        Game.Answer("run buddy simulator 1984");
        Game.WaitForInput();
        Game.AssertShows("To begin, please enter the name of your new buddy below.");
        Game.Answer("Bob");
        Game.WaitForInput();
        Game.AssertShows("You are about to name your buddy Bob. Is this correct?");
        Game.Answer("yes");
        Game.WaitForInput();
        // Confirming with "yes" saves the buddy's name and marks the buddy as existing; after that
        // the buddy's first words appear.
        Assert.Equal("Bob", ZPlayerPrefs.GetString("Buddy_Name"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("buddyExists"));
        Game.AssertShows("...hello?");
    }

    [Fact]
    public void AnUnlockedSongIsAnnouncedListedAndPlayedWithItsLyrics()
    {
        // The song is unlocked in the setup, so the boot should announce a new song.
        Game.Boot(() => SongPlayer.UnlockSong(SongPlayer.Song.YouAndI));
        Game.WaitForInput();
        Game.AssertShows("NEW SONG IS NOW AVAILABLE.");

        Game.Answer("view songs");
        Game.WaitForInput();
        Assert.Contains("1 Songs Found", Game.Lines());
        Assert.Contains("You and I", Game.Lines());

        Game.Answer("play you and i");
        // Five seconds are enough for the song's title heading to appear; the lyrics can take up
        // to 60 seconds before the prompt returns.
        Game.Run(5f);
        Game.AssertShows("[You and I]");
        Game.WaitForInput(60f);
        Assert.Contains("Enter HELP for more assistance.", Game.Lines());
        // When the prompt returns, the song is expected not to have ended yet.
        Assert.False(SongPlayer.player.SongEnded());
    }

    [Fact]
    public void CommandsTheTerminalDoesNotKnowAreRefused()
    {
        Game.Boot();
        Game.Answer("dance");
        Game.Answer("run pong");
        Game.Answer("play gone");
        Game.Answer("play");
        Game.WaitForInput();
        Assert.Contains("'dance' is not a recognized command.", Game.Lines());
        Assert.Contains("ROM [pong] not found.", Game.Lines());
        Assert.Contains("Song [gone] not found.", Game.Lines());
        // Each of the four inputs takes a different refusal: an unknown word, an unknown ROM, an
        // unknown song, and Play with no title.
        Assert.Contains("'Play' by itself is not valid. Please use 'Play' followed by the title of a song you want to play.", Game.Lines());
    }

    [Fact]
    public void ResetClearsTheSaveButKeepsSongsAndRestartsTheBootScene()
    {
        Game.Boot(() =>
        {
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            SongPlayer.UnlockSong(SongPlayer.Song.Gone);
        });
        Game.Answer("reset");
        Game.Answer("yes");
        Game.WaitForInput();
        // Reset removes the buddy's name but keeps the unlock for Gone, stored as UnlockedSong_3.
        Assert.False(ZPlayerPrefs.HasKey("Buddy_Name"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("UnlockedSong_3"));
        // The boot scene restarts, so the first line is the boot banner again.
        Assert.Equal("Ralleren Official OS [Version 3.2.4]", Game.Lines().First());
    }

    [Fact]
    public void QuitSavesTheTimeAndEndsTheGame()
    {
        Game.Boot();
        Game.Answer("quit");
        Game.Run(1f);
        Assert.True(Host.HasQuit);
        // Quitting records the date as well as ending the game.
        Assert.True(ZPlayerPrefs.HasKey("PreviousDate_Year"));
    }
}
