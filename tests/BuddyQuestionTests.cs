/*
 * Drives the booted game by typed answers and checks the text it shows. The first test sends a
 * buddy name with a digit and then one with a symbol, and expects a separate refusal for each and
 * no saved Buddy_Name. The second seeds a save through Boot's callback, then expects an unknown
 * word to be refused as an animal and a known one to be accepted and echoed.
 */
using UnityEngine;
using Xunit;

public class BuddyQuestionTests
{
    [Fact]
    public void TheBuddysNameTakesNoNumbersNorSymbols()
    {
        Game.Boot();
        Game.Answer("run buddy simulator 1984");
        Game.Answer("B0b");
        Game.WaitForInput();
        Game.AssertShows("Your buddy's name cannot include numbers.");
        Game.Answer("B@b");
        Game.WaitForInput();
        Game.AssertShows("Your buddy's name cannot include symbols.");
        Assert.False(ZPlayerPrefs.HasKey("Buddy_Name"));
    }

    [Fact]
    public void TheFavouriteAnimalMustBeAnAnimalTheBuddyKnows()
    {
        Game.Boot(() =>
        {
            // Seeded before boot, so the test expects the first answer after the start command to
            // be taken as the favourite animal.
            ZPlayerPrefs.SetInt("buddyExists", 1);
            ZPlayerPrefs.SetString("Buddy_Name", "Bob");
            ZPlayerPrefs.SetString("Player_Name", "Ann");
            ZPlayerPrefs.SetInt("Checkpoint", 38);
        });
        Game.Answer("run buddy simulator 1984");
        Game.Answer("summer");
        Game.WaitForInput();
        Game.AssertShows("I've never heard of that animal. Try a different one!");
        Game.Answer("polar bear");
        Game.WaitForInput();
        Game.AssertShows("Polar bear. I like that choice.");
        Game.AssertShows("If you had a pet polar bear, what would you name it?");
    }
}
