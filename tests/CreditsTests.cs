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
}
