/*
 * Exports the English text of BuddyMsgTrigger NPCs in the active scene to a sheet, chosen by build
 * index, in a trigger-interaction workbook. An inspector flag runs the export once from Update,
 * and the sheet is deleted and rebuilt under a grey header. NPCs under ignored parents, or with no
 * plain text line, are dropped and the rest are sorted by name. Each kept trigger writes a visible
 * ID label followed by its flattened dialogue, with prompt-decision branches inlined and event or
 * empty lines turned into hidden separator rows.
 */
using UnityEngine;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.IO;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class Ch3Triggers_TextToSpreadsheet : MonoBehaviour
{
    [SerializeField]
    private GameObject descriptionBox = null;
    /// <summary>
    /// Cleared only after the export returns, so if the export throws the flag stays set and Update
    /// runs it again on the next frame.
    /// </summary>
    [SerializeField]
    private bool convertTriggers = false;
    private ExcelPackage package;
    private ExcelWorkbook dialogueBook;

    private string fontName = "Calibri Light";
    /// <summary>
    /// Row cursor shared between the export routine and AddTriggerToBook; each trigger's block
    /// starts wherever the previous one left it.
    /// </summary>
    private int currentRow = 1;

    // Update is called once per frame
    void Update () {
		if(convertTriggers)
        {
            PerformTriggerConversions();
            convertTriggers = false;
        }
	}

    /// <summary>
    /// NPCs that sit anywhere under one of these transforms are left out of the export.
    /// </summary>
    [SerializeField]
    private Transform[] ignoreParents;

    private void PerformTriggerConversions()
    {
        string projectStartPath = System.IO.Directory.GetParent(Application.dataPath) + "/Language Sheets/Chapter 3 [2D]/Trigger Interaction Text.xlsx";
        FileInfo projectFile = new FileInfo(projectStartPath);
        package = new ExcelPackage(projectFile);
        dialogueBook = package.Workbook;

        string sheetName = "The North";

        // Build index 1 selects "The Hub", 2 selects "Traversing", and any other index keeps "The
        // North".
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
        {
            sheetName = "The Hub";
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 2)
        {
            sheetName = "Traversing";
        }

        // Deleting any existing sheet with this name first means each run rebuilds it from
        // scratch.
        if (package.Workbook.Worksheets[sheetName] != null)
        {
            package.Workbook.Worksheets.Delete(sheetName);
        }

        ExcelWorksheet dialogueSheet = dialogueBook.Worksheets.Add(sheetName);
        dialogueSheet.Cells[1, 1].Style.Font.Bold = true;
        dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
        dialogueSheet.Cells[1, 1].Value = "ENGLISH";
        dialogueSheet.Cells[1, 1].Style.Font.Name = fontName;
        dialogueSheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        dialogueSheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        currentRow = 2;

        // Also returns inactive NPC objects.
        NPC[] allFlags = Resources.FindObjectsOfTypeAll<NPC>();
        List<NPC> activeTriggers = new List<NPC>();

        foreach (NPC flag in allFlags)
        {
            bool hasParentIgnore = false;

            foreach(Transform parent in ignoreParents)
            {
                if(flag.transform.IsChildOf(parent))
                {
                    hasParentIgnore = true;
                }
            }

            if(hasParentIgnore)
            {
                continue;
            }

            // Only parented NPCs that carry a BuddyMsgTrigger are candidates.
            if (flag.transform.parent != null && flag.gameObject.GetComponent<BuddyMsgTrigger>() != null)
            {
                bool foundMsg = false;

                foreach(NPCMessage msg in flag.GetDialogue())
                {
                    // A plain line has no event, is not flagged empty, and has non-empty text; a
                    // trigger with no such line gets no rows.
                    if(msg.eventToPerform == null && msg.isEmpty == false && msg.text != string.Empty)
                    {
                        foundMsg = true;
                        break;
                    }
                }

                if (foundMsg)
                {
                    activeTriggers.Add(flag);
                }
            }
        }

        // Sorting by GameObject name gives the sheet a stable, alphabetical order.
        activeTriggers = activeTriggers.OrderBy(x => x.gameObject.name).ToList();

        foreach (NPC trigger in activeTriggers)
        {
            AddTriggerToBook(dialogueSheet, trigger);
        }

        dialogueSheet.Column(1).AutoFit();
        package.Save();
    }

    /// <summary>
    /// Writes the trigger ID as a bold italic visible label at currentRow, then its flattened
    /// messages below, leaving currentRow one past the block. For example, an ID at row 2 with
    /// three lines fills rows 3–5, and the next trigger starts at row 6.
    /// </summary>
    private void AddTriggerToBook(ExcelWorksheet dialogueSheet, NPC npc)
    {
        dialogueSheet.Cells[currentRow, 1].Value = npc.gameObject.GetComponent<BuddyMsgTrigger>().GetTriggerID();
        dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
        dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
        dialogueSheet.Cells[currentRow, 1].Style.Font.Bold = true;
        dialogueSheet.Cells[currentRow, 1].Style.Font.Italic = true;

        List<NPCMessage> textList = new List<NPCMessage>();

        foreach (NPCMessage message in npc.GetDialogue())
        {
            NPCMessage newMsg = new NPCMessage();
            newMsg.text = message.text;
            newMsg.isEmpty = message.isEmpty;
            newMsg.eventToPerform = message.eventToPerform;
            textList.Add(newMsg);

            // Branch lines of a decision are spliced in right after the prompt message that
            // carries them.
            if (newMsg.eventToPerform is Event_PromptDecision)
            {
                textList.AddRange(GetPromptTree((Event_PromptDecision)newMsg.eventToPerform));
            }
        }

        foreach (NPCMessage msg in textList)
        {
            currentRow++;

            // Lines that carry events, including the decisions themselves, or that are flagged
            // empty become hidden separators.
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
    /// Depth-first flattening: choice A lines, then choice B lines, with any nested decision
    /// expanded directly after its message.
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
    /// Separator row, hidden so that only text rows show.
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
