/*
 * Checks the terminal's on-screen rules in a booted game: backspaces inside printed text, faster
 * typing while Space is held, protecting the input prompt, arrow-key scrolling, and a limit on how
 * many output lines are kept. Key presses a key in one frame and releases it in the next, so the
 * game sees a full press. RunUntilPrinted steps frames until the named output child exists or the
 * time runs out, and returns null if it never appears.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class ScreenRuleTests
{
    static void Key(KeyCode key)
    {
        Host.Press(key);
        Host.Step(Game.Frame);
        Host.Release(key);
        Host.Step(Game.Frame);
    }

    static Transform RunUntilPrinted(string name, float seconds = 30f)
    {
        // The time is advanced by the frame length on each pass, so the default 30 seconds allows
        // 30 / Game.Frame steps.
        for (float t = 0; t < seconds && Game.Output.Find(name) == null; t += Game.Frame) Host.Step(Game.Frame);
        return Game.Output.Find(name);
    }

    [Fact]
    public void ABackspaceInAPrintedLineDeletesTheCharacterBeforeIt()
    {
        Game.Boot();
        Game.WaitForInput();
        // printLine is private, so it is called through reflection on the terminal instance; the
        // text has a backspace escape right after the wrong letter.
        typeof(Terminal).GetMethod("printLine", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Terminal.terminal, new object[] { "Hellp\bo", 0f, 0.015f, false, false });
        Game.Run(1f);
        // "Hellp" followed by a backspace and "o" should print as "Hello".
        Assert.Equal("Hello", Game.Lines().Last());
    }

    [Fact]
    public void HoldingSpaceSpeedsUpALineBeingTypedButNotTheDots()
    {
        Game.Boot();
        Game.Answer("run buddy simulator 1984");
        Host.Press(KeyCode.Space);
        Text dots = RunUntilPrinted("Output_-3").GetComponent<Text>();
        Game.Run(1f);
        // The dots line, Output_-3, does not speed up: it should show at most four characters
        // after a second, even with Space held.
        Assert.True(dots.text.Length <= 4, dots.text);
        Text logo = RunUntilPrinted("Output_1").GetComponent<Text>();
        Game.Run(1f);
        Host.Release(KeyCode.Space);
        // The logo line, Output_1, does speed up and should reach at least 18 characters within
        // the same second.
        Assert.True(logo.text.Length >= 18, logo.text);
    }

    [Fact]
    public void TheInputLineKeepsItsPrompt()
    {
        Game.Boot();
        InputField field = Game.WaitForInput();
        string prompt = field.text;
        // Two letters and then four backspaces, two more than were typed, so the extra backspaces
        // would cut into the prompt if it were not protected.
        foreach (string key in new[] { "a", "b", "\b", "\b", "\b", "\b" })
        {
            Host.Type(key);
            Host.Step(Game.Frame);
        }
        Assert.Equal(prompt, field.text);
        Game.Answer("help");
        Assert.Equal(prompt + "help", field.text);
    }

    [Fact]
    public void ArrowKeysScrollALineAtATimeWithinTheLines()
    {
        Game.Boot();
        Game.Answer("help");
        Game.Answer("help");
        Game.WaitForInput();
        Transform content = GameObject.Find("Canvas/ScrollRectFixed/Viewport/Content").transform;
        // Worked value: the last line's distance below the top, minus 720, is where the content
        // should rest when scrolled to the end; two help listings make it positive.
        float end = Mathf.Abs(Game.Output.GetChild(Game.Output.childCount - 1).localPosition.y) - 720;
        Assert.True(end > 0);
        Assert.Equal(end, content.localPosition.y, 3);
        Key(KeyCode.UpArrow);
        // One Up press moves the content exactly 36 units.
        Assert.Equal(end - 36, content.localPosition.y, 3);
        // Thirty presses are more than the lines allow, so scrolling should stop at the first
        // line's position instead of going past it.
        for (int i = 0; i < 30; i++) Key(KeyCode.UpArrow);
        Assert.Equal(Game.Output.GetChild(0).localPosition.y, content.localPosition.y, 3);
        for (int i = 0; i < 30; i++) Key(KeyCode.DownArrow);
        Assert.Equal(end, content.localPosition.y, 3);
    }

    [Fact]
    public void PastFiftyLinesTheOldestAreDropped()
    {
        Game.Boot();
        for (int i = 0; i < 4; i++) Game.Answer("help");
        Game.WaitForInput();
        Assert.DoesNotContain("Ralleren Official OS [Version 3.2.4]", Game.Lines());
        // After four help listings the boot banner has been dropped, and the Quit entry of the
        // last listing is fourth from the end.
        Assert.Equal("[Quit] - Enter 'Quit' at any time to quit Ralleren OS.", Game.Lines()[Game.Lines().Count - 4]);
    }
}
