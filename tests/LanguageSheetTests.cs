/*
 * Checks that the world exporter's sheet for The North is the same workbook the game reads its
 * text from at run time. LoadTheNorth registers and loads scene 3, whose setup fills the shared
 * exporter and snoodle fields, so every test calls it first. One test exports, edits a cell in the
 * saved workbook, then activates Snoodlewonker and expects the edited random message. The other
 * never exports and expects the messages as they were set.
 */
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LanguageSheetTests
{
    /// <summary>
    /// Stays null until Host.LoadScene runs the scene callback registered in LoadTheNorth.
    /// </summary>
    GameObject snoodle;
    Ch3WorldInteractions_TextToSpreadsheet exporter;

    // A scene of The North (build index 3) with the exporter and Snoodlewonker, whose random lines come from the sheets.
    void LoadTheNorth()
    {
        Game.Start();
        Host.RegisterScene(3, "The North", () =>
        {
            exporter = new GameObject("Exporter").AddComponent<Ch3WorldInteractions_TextToSpreadsheet>();
            snoodle = new GameObject("Snoodlewonker");
            snoodle.transform.SetParent(new GameObject("World").transform);
            NPC npc = snoodle.AddComponent<NPC>();
            npc.localizationKey = "SN00DL3";
            BootScene.Set(npc, "npcDialouge", new List<NPCMessage> { new NPCMessage { text = "Guess what?" }, new NPCMessage { text = "..." } });
            BootScene.Set(snoodle.AddComponent<SnoodlewonkerRandomGrabber>(), "randomMessages", new[] { "Soup!", "Nothing." });
            // Kept inactive so the random grabber does not read any text before the test has
            // exported and edited the sheet.
            snoodle.SetActive(false);
        });
        Host.LoadScene(3);
    }

    [Fact]
    public void TheExportedSheetIsWhereTheGameReadsItsTextBack()
    {
        LoadTheNorth();
        string book = Path.Combine(Game.Data, "Language Sheets", "Chapter 3 [2D]", "Static Interaction Text.xlsx");
        Directory.CreateDirectory(Path.GetDirectoryName(book));
        // The flag is set directly, and the export runs during the frame stepped next.
        BootScene.Set(exporter, "convertInteractions", true);
        Host.Step(Game.Frame);

        using (var package = new ExcelPackage(new FileInfo(book)))
        {
            ExcelWorksheet sheet = package.Workbook.Worksheets["The North"];
            Assert.Equal("ENGLISH", sheet.Cells[1, 1].Value);
            // The layout is: header in row 1, hidden key in row 2, name in row 3, first dialogue
            // line in row 4, then the random messages in order from row 5.
            Assert.Equal("SN00DL3", sheet.Cells[2, 1].Value);
            Assert.True(sheet.Row(2).Hidden);
            Assert.Equal("Snoodlewonker", sheet.Cells[3, 1].Value);
            Assert.Equal("Guess what?", sheet.Cells[4, 1].Value);
            Assert.Equal("Soup!", sheet.Cells[5, 1].Value);
            Assert.Equal("Nothing.", sheet.Cells[6, 1].Value);
            // Changing row 5 and saving proves the text the NPC shows is read back from this cell.
            sheet.Cells[5, 1].Value = "Stew!";
            package.Save();
        }

        snoodle.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal(new[] { "Stew!", "Nothing." }, snoodle.GetComponent<SnoodlewonkerRandomGrabber>().getRandomMessages());
    }

    [Fact]
    public void WithoutSheetsTheTextStaysAsWritten()
    {
        LoadTheNorth();
        // No export runs here, so the messages must come out exactly as they were set.
        snoodle.SetActive(true);
        Host.Step(Game.Frame);
        Assert.Equal(new[] { "Soup!", "Nothing." }, snoodle.GetComponent<SnoodlewonkerRandomGrabber>().getRandomMessages());
    }
}
