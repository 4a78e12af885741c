using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using UnityEngine;
using UnityEngine.SceneManagement;

// Reads the game's text from the "Language Sheets" workbooks that the *_TextToSpreadsheet exporters write
// beside the data folder ("Language Sheets/Chapter 3 [2D]/..."). In every sheet row 1 names the language of
// each column, column 1 holds the keys, and the lines of a key follow its row, one row a message.
// localizeIndex is the chapter whose folder is read ("Chapter 3 ..."; 0: the top "Language Sheets" folder).
// Wherever a workbook, sheet, key or the language column is missing, the text stays as written.
public static class LocalizationManager
{
    private const string language = "ENGLISH";
    private const string emptyLine = "=====";   // the exporters' row for an event or empty message

    private static Dictionary<string, ExcelPackage> books = new Dictionary<string, ExcelPackage>();

    // Each chain is found under its id
    public static void Localize(ref List<NpcDialougeChain> chains, int localizeIndex, string sheetName)
    {
        foreach (NpcDialougeChain chain in chains)
        {
            Localize(ref chain.dialogue, localizeIndex, sheetName, chain.id);
        }
    }

    public static void Localize(ref NpcDialougeChain chain, int localizeIndex, string sheetName, string key)
    {
        Localize(ref chain.dialogue, localizeIndex, sheetName, key);
    }

    // rowOffset: rows to skip after the key row (e.g. the object name row of static interactions)
    public static void Localize(ref List<NPCMessage> messages, int localizeIndex, string sheetName, string key, int rowOffset = 0)
    {
        ExcelWorksheet sheet;
        int row, column;
        if (messages != null && Find(localizeIndex, sheetName, key, out sheet, out row, out column))
        {
            row += 1 + rowOffset;
            LocalizeLines(messages, sheet, ref row, column);
        }
    }

    public static List<string> GetTextList(SystemLanguage localizeIndex, string sheetName, string key)
    {
        return GetTextList((int)localizeIndex, sheetName, key);
    }

    // The lines under a key, up to the next key row; null if there are none
    public static List<string> GetTextList(int localizeIndex, string sheetName, string key, int rowOffset = 0)
    {
        ExcelWorksheet sheet;
        int row, column;
        if (!Find(localizeIndex, sheetName, key, out sheet, out row, out column))
        {
            return null;
        }
        List<string> lines = new List<string>();
        for (row += 1 + rowOffset; sheet.Cells[row, 1].Value != null && (lines.Count == 0 || !IsKeyRow(sheet, row)); row++)
        {
            lines.Add(Convert.ToString(sheet.Cells[row, column].Value));
        }
        return lines.Count > 0 ? lines : null;
    }

    // Rows in the exporters' order: each message, then the messages of a prompt decision's two choices
    private static void LocalizeLines(List<NPCMessage> messages, ExcelWorksheet sheet, ref int row, int column)
    {
        foreach (NPCMessage message in messages)
        {
            string text = Convert.ToString(sheet.Cells[row++, column].Value);
            if (message.eventToPerform == null && !message.isEmpty && text != string.Empty && !text.StartsWith(emptyLine))
            {
                message.text = text;
            }
            Event_PromptDecision decision = message.eventToPerform as Event_PromptDecision;
            if (decision != null)
            {
                LocalizeLines(decision.choiceADialouge.dialogue, sheet, ref row, column);
                LocalizeLines(decision.choiceBDialouge.dialogue, sheet, ref row, column);
            }
        }
    }

    // The exporters write key rows bold or hidden (hidden rows are also the empty-line markers)
    private static bool IsKeyRow(ExcelWorksheet sheet, int row)
    {
        return sheet.Cells[row, 1].Style.Font.Bold || sheet.Row(row).Hidden && !Convert.ToString(sheet.Cells[row, 1].Value).StartsWith(emptyLine);
    }

    private static bool Find(int localizeIndex, string sheetName, string key, out ExcelWorksheet sheet, out int row, out int column)
    {
        if (!string.IsNullOrEmpty(key))
        {
            foreach (ExcelWorksheet candidate in Sheets(localizeIndex, sheetName))
            {
                column = LanguageColumn(candidate);
                for (row = 2; column > 0 && row <= candidate.Dimension.End.Row; row++)
                {
                    if (Convert.ToString(candidate.Cells[row, 1].Value).Trim() == key.Trim())
                    {
                        sheet = candidate;
                        return true;
                    }
                }
            }
        }
        sheet = null;
        row = column = 0;
        return false;
    }

    private static int LanguageColumn(ExcelWorksheet sheet)
    {
        for (int column = 1; sheet.Dimension != null && column <= sheet.Dimension.End.Column; column++)
        {
            if (Convert.ToString(sheet.Cells[1, column].Value).Trim().ToUpper() == language)
            {
                return column;
            }
        }
        return 0;
    }

    // Sheets named sheetName (or "sheetName - area"), and the area sheets of the workbook "<sheetName without s> Text"
    // ("Static Interactions" -> "Static Interaction Text.xlsx"); those of the current area first
    private static List<ExcelWorksheet> Sheets(int localizeIndex, string sheetName)
    {
        List<ExcelWorksheet> areaSheets = new List<ExcelWorksheet>();
        List<ExcelWorksheet> otherSheets = new List<ExcelWorksheet>();
        string root = Directory.GetParent(Application.dataPath) + "/Language Sheets";
        if (!Directory.Exists(root))
        {
            return areaSheets;
        }
        string area = Area();
        string[] folders = localizeIndex == 0 ? new string[] { root } : Directory.GetDirectories(root, "Chapter " + localizeIndex + "*");
        foreach (string folder in folders)
        {
            foreach (string file in Directory.GetFiles(folder, "*.xlsx"))
            {
                string bookName = Path.GetFileNameWithoutExtension(file);
                foreach (ExcelWorksheet sheet in Book(file).Workbook.Worksheets)
                {
                    if (sheet.Name == sheetName || sheet.Name.StartsWith(sheetName + " - ") || bookName == sheetName.TrimEnd('s') + " Text")
                    {
                        (sheet.Name.Contains(area) || bookName.Contains("[" + area + "]") ? areaSheets : otherSheets).Add(sheet);
                    }
                }
            }
        }
        areaSheets.AddRange(otherSheets);
        return areaSheets;
    }

    // The exporters split chapter 3 by scene: build index 1 the Hub, 2 Traversing, else the North
    private static string Area()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        return scene == 1 ? "The Hub" : scene == 2 ? "Traversing" : "The North";
    }

    private static ExcelPackage Book(string file)
    {
        if (!books.ContainsKey(file))
        {
            books[file] = new ExcelPackage(new FileInfo(file));
        }
        return books[file];
    }
}
