using System.Linq;
using UnityEngine;
using Xunit;

public class TerminalTests
{
    [Fact]
    public void BootAnswersHelpAndTheBuddysFirstQuestionIsSaved()
    {
        Game.Boot();
        Game.Answer("help");
        Game.WaitForInput();
        Assert.Contains("[Quit] - Enter 'Quit' at any time to quit Ralleren OS.", Game.Lines());

        Game.Answer("run buddy simulator 1984");
        Game.WaitForInput();
        Assert.True(Game.Shows("To begin, please enter the name of your new buddy below."));
        Game.Answer("Bob");
        Game.WaitForInput();
        Assert.True(Game.Shows("You are about to name your buddy Bob. Is this correct?"));
        Game.Answer("yes");
        Game.WaitForInput();
        Assert.Equal("Bob", ZPlayerPrefs.GetString("Buddy_Name"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("buddyExists"));
        Assert.True(Game.Shows("...hello?"));
    }
}
