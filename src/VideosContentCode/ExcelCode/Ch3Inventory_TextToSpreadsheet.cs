/*
 * Exports the English inventory and world-object text of the active scene into worksheets of an
 * Excel workbook. Ticking the inspector flag starts one export on the next Update, and the export
 * writes its rows into the same workbook file on every run. Each sheet is deleted if present, then
 * rebuilt with a grey header in row 1. A shared row cursor is advanced both by the main routine
 * and by the message writer. Dialogue that contains prompt decisions is flattened into one column,
 * and structural rows such as section labels and separators are hidden so that only translatable
 * text stays visible.
 */
using System.Collections.Generic;
using UnityEngine;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.IO;
using System.Linq;

[ExecuteInEditMode]
public class Ch3Inventory_TextToSpreadsheet : MonoBehaviour {

    /// <summary>
    /// Inspector toggle that Update watches; it works as a one-shot button rather than a persistent
    /// setting.
    /// </summary>
    [SerializeField]
    private bool convert = false;
    [SerializeField]
    private Player2DInventory inventory = null;
    [SerializeField]
    private List<Player2DInventoryItem> allItems;

    private ExcelPackage package;
    private ExcelWorkbook dialogueBook;

    private string fontName = "Calibri Light";
    private int startRow = 1;
    /// <summary>
    /// Shared row cursor; AddMsgListToBook moves it past the rows it writes, so callers place their
    /// next label at whatever value it leaves.
    /// </summary>
    private int currentRow = 1;

    // Update is called once per frame
    void Update () {
		if(convert)
        {
            // Cleared before the export runs, so a single toggle causes only one export even if
            // the export throws.
            convert = false;
            PerformConversions();
        }
	}

    private void PerformConversions()
    {
        // GetParent of Application.dataPath is the project folder that contains Assets, so the
        // workbook lives beside Assets; the Save call at the end writes back to this same file.
        string projectStartPath = System.IO.Directory.GetParent(Application.dataPath) + "/Language Sheets/Chapter 3 [2D]/Inventory Text.xlsx";
        FileInfo projectFile = new FileInfo(projectStartPath);
        package = new ExcelPackage(projectFile);
        dialogueBook = package.Workbook;

        string sheetName = string.Empty;
        ExcelWorksheet dialogueSheet = null;

        if (allItems != null && allItems.Count > 0)
        {
            sheetName = "Inventory Items";

            // Deleting a sheet with this name first means each run rebuilds it from scratch
            // instead of clashing with the previous copy.
            if (package.Workbook.Worksheets[sheetName] != null)
            {
                package.Workbook.Worksheets.Delete(sheetName);
            }

            dialogueSheet = dialogueBook.Worksheets.Add(sheetName);
            dialogueSheet.Cells[1, 1].Style.Font.Bold = true;
            dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            dialogueSheet.Cells[1, 1].Value = "ENGLISH";
            dialogueSheet.Cells[1, 1].Style.Font.Name = fontName;
            dialogueSheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            dialogueSheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

            // Row 1 is the header, so data starts at row 2.
            currentRow = 2;

            foreach (Player2DInventoryItem item in allItems)
            {
                dialogueSheet.Cells[currentRow, 1].Value = item.itemName;

                // The replacement text contains "[BUDDY]", so the check below leaves it without a
                // "the " prefix.
                if (item.itemName == "Breakfast")
                {
                    dialogueSheet.Cells[currentRow, 1].Value = "[BUDDY]'s breakfast";
                }

                // Case-sensitive substring tests on the cell text; a name that contains none of
                // these strings gets "the " prepended, for example "Key" becomes "the Key".
                if(!dialogueSheet.Cells[currentRow, 1].Value.ToString().Contains("Sa") && !dialogueSheet.Cells[currentRow, 1].Value.ToString().Contains("Morton") && !dialogueSheet.Cells[currentRow, 1].Value.ToString().Contains("[BUDDY]") && !dialogueSheet.Cells[currentRow, 1].Value.ToString().Contains("Gwandma") && !dialogueSheet.Cells[currentRow, 1].Value.ToString().Contains("Toot") && !dialogueSheet.Cells[currentRow, 1].Value.ToString().Contains("The"))
                {
                    dialogueSheet.Cells[currentRow, 1].Value = "the " + dialogueSheet.Cells[currentRow, 1].Value.ToString();
                }

                dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Bold = true;
                currentRow++;

                dialogueSheet.Cells[currentRow, 1].Value = "EXAMINE";
                dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Italic = true;
                // The label row is hidden and the cursor is not advanced here, because
                // AddMsgListToBook increments before each write. For example, EXAMINE at row 5
                // with two messages fills rows 6 and 7 and leaves the cursor at 8 for USE; with no
                // messages it leaves 6.
                dialogueSheet.Row(currentRow).Hidden = true;

                AddMsgListToBook(dialogueSheet, item.examineDialouge);

                dialogueSheet.Cells[currentRow, 1].Value = "USE";
                dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Italic = true;
                dialogueSheet.Row(currentRow).Hidden = true;

                AddMsgListToBook(dialogueSheet, item.usableDialougeNoObject);

                dialogueSheet.Cells[currentRow, 1].Value = "USE WITH";
                dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;

                dialogueSheet.Cells[currentRow, 1].Style.Font.Italic = true;
                dialogueSheet.Row(currentRow).Hidden = true;
                // USE WITH has no message list of its own, so the cursor is advanced by hand and
                // the first Usable name lands on the next row.
                currentRow++;

                foreach(Usable use in item.usableDialouges)
                {
                    // Each other-object name is a hidden label that is followed by that
                    // interaction's messages.
                    dialogueSheet.Cells[currentRow, 1].Value = use.otherObjectName;
                    dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
                    dialogueSheet.Cells[currentRow, 1].Style.Font.Italic = true;
                    dialogueSheet.Row(currentRow).Hidden = true;

                    AddMsgListToBook(dialogueSheet, use.interactionDialouge);
                }
            }

            dialogueSheet.Column(1).AutoFit();
        }

        // Build index 3 selects the North sheet and any other index selects the Hub sheet; this
        // sheet is rebuilt on every run, whether or not allItems or inventory is set.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3)
        {
            sheetName = "World Objects - The North";
        }
        else
        {
            sheetName = "World Objects - The Hub";
        }

        if (package.Workbook.Worksheets[sheetName] != null)
        {
            package.Workbook.Worksheets.Delete(sheetName);
        }

        dialogueSheet = dialogueBook.Worksheets.Add(sheetName);
        dialogueSheet.Cells[1, 1].Style.Font.Bold = true;
        dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
        dialogueSheet.Cells[1, 1].Value = "ENGLISH";
        dialogueSheet.Cells[1, 1].Style.Font.Name = fontName;
        dialogueSheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        dialogueSheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        currentRow = 2;

        // FindObjectsOfTypeAll also returns inactive objects, and sorting by GameObject name gives
        // an alphabetical row order.
        List<Collider2D> colliders = Resources.FindObjectsOfTypeAll<Collider2D>().ToList();
        colliders = colliders.OrderBy(x => x.gameObject.name).ToList();
        List<string> colliderNames = new List<string>();

        foreach (Collider2D collider in colliders)
        {
            // Only colliders that are parented, not triggers, without an NPC component, not tagged
            // "Buddy", and without "LayerInfo" in the name are kept; collider.name is the
            // GameObject's name.
            if (collider.transform.parent != null && collider.GetComponent<NPC>() == null && collider.isTrigger == false && collider.name.Contains("LayerInfo") == false && collider.tag != "Buddy")
            {
                // Further name exclusions: some are case-insensitive through ToLower and the rest
                // are case-sensitive.
                if (collider.name.Contains("BadPlace") || collider.name.ToLower().Contains("frontcollider") || collider.name.ToLower().Contains("misc") || collider.name.ToLower().Contains("layer") || collider.name.Contains("Glitch") || collider.name.Contains("RunningDog") || collider.name.ToLower().Contains("gameobject") || collider.name.Contains("Shore"))
                {
                    continue;
                }

                // A GameObject with several colliders, or several objects sharing one name,
                // produces rows only once.
                if (!colliderNames.Contains(collider.gameObject.name))
                {
                    colliderNames.Add(collider.gameObject.name);
                    // Each object gets two rows: a hidden lowercase name, then a visible "the "
                    // form. For example, "Rock" gives "rock" at row 2 (hidden) and "the rock" at
                    // row 3.
                    AddLine(dialogueSheet, collider.gameObject.name.ToLower(), 1, currentRow);
                    dialogueSheet.Row(currentRow).Hidden = true;
                    currentRow++;
                    AddLine(dialogueSheet, "the " + collider.gameObject.name.ToLower(), 1, currentRow);
                    currentRow++;
                }
            }
        }

        dialogueSheet.Column(1).AutoFit();

        // The random-interactions sheet is built only when an inventory is assigned.
        if (inventory != null)
        {
            sheetName = "Random Interactions";

            if (package.Workbook.Worksheets[sheetName] != null)
            {
                package.Workbook.Worksheets.Delete(sheetName);
            }

            dialogueSheet = dialogueBook.Worksheets.Add(sheetName);
            dialogueSheet.Cells[1, 1].Style.Font.Bold = true;
            dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            dialogueSheet.Cells[1, 1].Value = "ENGLISH";
            dialogueSheet.Cells[1, 1].Style.Font.Name = fontName;
            dialogueSheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            dialogueSheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

            currentRow = 2;

            for (int i = 0; i < inventory.randomDefaultInteractions.Count; i++)
            {
                // The label uses the zero-based list index and stays visible; its messages follow
                // on the rows below.
                dialogueSheet.Cells[currentRow, 1].Value = "Random Interaction " + i;
                dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
                dialogueSheet.Cells[currentRow, 1].Style.Font.Bold = true;

                AddMsgListToBook(dialogueSheet, inventory.randomDefaultInteractions[i].npcDialouge);
            }

            dialogueSheet.Column(1).AutoFit();
        }

        package.Save();
    }

    /// <summary>
    /// Writes one row per flattened message, starting at currentRow + 1, and leaves currentRow one
    /// past the last written row. Each message is copied field by field (text, isEmpty,
    /// eventToPerform) into a new list before writing.
    /// </summary>
    private void AddMsgListToBook(ExcelWorksheet dialogueSheet, List<NPCMessage> messages)
    {
        List<NPCMessage> textList = new List<NPCMessage>();

        foreach (NPCMessage message in messages)
        {
            NPCMessage newMsg = new NPCMessage();
            newMsg.text = message.text;
            newMsg.isEmpty = message.isEmpty;
            newMsg.eventToPerform = message.eventToPerform;
            textList.Add(newMsg);

            // A decision's branch lines are inserted right after the message that carries it, so
            // they sit next to the prompt in the sheet.
            if (newMsg.eventToPerform is Event_PromptDecision)
            {
                textList.AddRange(GetPromptTree((Event_PromptDecision)newMsg.eventToPerform));
            }
        }

        foreach (NPCMessage msg in textList)
        {
            currentRow++;

            // Any message that has an event, including the prompt decisions themselves, or that is
            // flagged empty becomes a hidden separator row instead of text.
            if (msg.eventToPerform != null || msg.isEmpty == true)
            {
                AddEmpty(dialogueSheet, 1, currentRow);
            }
            else
            {
                AddLine(dialogueSheet, msg.text, 1, currentRow);
            }
        }

        currentRow++;
    }

    /// <summary>
    /// Flattens a decision depth-first: every choice A message, then every choice B message, with
    /// nested decisions expanded right after their message. For example, A = [a1 (leads to a
    /// decision with A = [x]), a2] and B = [b1] gives a1, x, a2, b1.
    /// </summary>
    private List<NPCMessage> GetPromptTree(Event_PromptDecision ev)
    {
        List<NPCMessage> tempList = new List<NPCMessage>();

        foreach (NPCMessage message in ev.choiceADialouge.dialogue)
        {
            NPCMessage newMsg = new NPCMessage();
            newMsg.text = message.text;
            newMsg.isEmpty = message.isEmpty;
            newMsg.eventToPerform = message.eventToPerform;
            tempList.Add(newMsg);

            if (newMsg.eventToPerform is Event_PromptDecision)
            {
                tempList.AddRange(GetPromptTree((Event_PromptDecision)newMsg.eventToPerform));
            }
        }

        foreach (NPCMessage message in ev.choiceBDialouge.dialogue)
        {
            NPCMessage newMsg = new NPCMessage();
            newMsg.text = message.text;
            newMsg.isEmpty = message.isEmpty;
            newMsg.eventToPerform = message.eventToPerform;
            tempList.Add(newMsg);

            if (newMsg.eventToPerform is Event_PromptDecision)
            {
                tempList.AddRange(GetPromptTree((Event_PromptDecision)newMsg.eventToPerform));
            }
        }

        return tempList;
    }

    /// <summary>
    /// Fills the cell with a separator string and hides the row, so it keeps the row count aligned
    /// without showing text.
    /// </summary>
    private void AddEmpty(ExcelWorksheet sheet, int col, int row)
    {
        sheet.Cells[row, col].Value = "=========================================================================";
        sheet.Row(row).Hidden = true;
    }

    /// <summary>
    /// Writes trimmed text in the sheet font; a null line would throw in Trim.
    /// </summary>
    private void AddLine(ExcelWorksheet sheet, string line, int col, int row)
    {
        sheet.Cells[row, col].Value = line.Trim();
        sheet.Cells[row, col].Style.Font.Name = fontName;
    }
}
