/*
 * Covers a save whose GameSection is 4. Booting with it plays the credits in place of the
 * terminal, and a terminal that is already running lists a Credits rom that runs with no input
 * focused.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class CreditsTests
{
    [Fact]
    public void AfterAnEndingTheBootShowsTheCreditsInsteadOfTheTerminal()
    {
        Game.Boot(() => ZPlayerPrefs.SetInt("GameSection", 4));
        Game.Run(30f);
        Assert.False(Object.FindObjectOfType<Terminal>().enabled);
        Assert.Equal("THANK YOU FOR PLAYING!", GameObject.Find("CreditsText").GetComponent<Text>().text);
    }

    [Fact]
    public void AfterAnEndingTheTerminalListsTheCreditsRomAndRunsItWithoutAPrompt()
    {
        Game.Boot();
        Game.WaitForInput();
        // The section is set after the boot has finished, so the terminal only picks it up when it
        // handles the next command.
        ZPlayerPrefs.SetInt("GameSection", 4);
        Game.Answer("view roms");
        Game.WaitForInput();
        Assert.Contains("[Credits]", Game.Lines());
        Game.Answer("run credits");
        Game.Run(1f);
        Assert.True(Object.FindObjectOfType<CreditsController>().isActiveAndEnabled);
        Assert.Null(Game.Focused());
        Assert.Equal("BUDDY SIMULATOR 1984", GameObject.Find("CreditsText").GetComponent<Text>().text);
    }
}
