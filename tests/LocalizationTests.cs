using System.Linq;
using Xunit;

public class LocalizationTests
{
    // Every list a caller indexes is in the shipped sheets, as long as the caller's highest index needs
    [Theory]
    [InlineData(0, "UI", "Pause Menu", 3)]
    [InlineData(0, "UI", "Quit Menu", 3)]
    [InlineData(0, "UI", "Decision", 2)]
    [InlineData(0, "Level Loading", "Load Text", 1)]
    [InlineData(0, "Level Loading", "Level Names", 5)]
    [InlineData(0, "Digging", "File Found Response", 1)]
    [InlineData(3, "Inventory Items", "Breakfast Use", 3)]
    [InlineData(3, "Toot's Tonic", "Botley Response", 1)]
    [InlineData(3, "Toot's Tonic", "Scroobert Yes Response", 1)]
    [InlineData(3, "Toot's Tonic", "Scroobert No Response", 1)]
    [InlineData(3, "Toot's Tonic", "Yes Response 1", 1)]
    [InlineData(3, "Morton", "Hub", 1)]
    public void TheShippedSheetsHoldTheListsTheCallersIndex(int localizeIndex, string sheet, string key, int count)
    {
        Game.Start();
        Assert.Equal(count, LocalizationManager.GetTextList(localizeIndex, sheet, key, 0).Count);
    }

    [Fact]
    public void EveryAnimalAndItemHasItsLines()
    {
        Game.Start();
        Assert.All(AnimalList.animals, a => Assert.Equal(2, LocalizationManager.GetTextList(0, "Animals", a, 0).Count));
        Assert.All(new[] { "Shovel", "Hand", "Dead Gwandma", "Toot's Tonic", "Breakfast" }, i => Assert.Single(LocalizationManager.GetTextList(3, "Inventory Items", i + " Name", 0)));
        Assert.Contains("[LEVEL NAME]", LocalizationManager.GetTextList(0, "Level Loading", "Load Text", 0)[0]);
        Assert.Contains("[FRIEND]", LocalizationManager.GetTextList(0, "Level Loading", "Level Names", 0)[4]);
        Assert.Contains("[FILE NAME]", LocalizationManager.GetTextList(0, "Digging", "File Found Response", 0)[0]);
        Assert.Contains("[ITEM]", LocalizationManager.GetTextList(3, "Inventory Items", "Breakfast Use", 0)[2]);
        Assert.Equal(new[] { "Yes", "No" }, LocalizationManager.GetTextList(UnityEngine.SystemLanguage.Afrikaans, "UI", "Decision"));
    }
}
