/*
 * An edit-mode tool driven by inspector checkboxes: Update treats each flag as a one-shot button
 * that assigns random localization keys to every NPC, logs NPCs still lacking a key, or exports
 * static interaction text to an .xlsx workbook beside the Assets folder. The export picks a
 * worksheet name from the active scene's build index, filters and name-sorts the NPCs, then writes
 * each one as a block through a shared row cursor. Each block is a hidden key row, a bold
 * object-name row, then one row per message, with prompt-decision branches flattened in place and
 * event or empty messages written as hidden separator rows.
 */
using System.Collections.Generic;
using UnityEngine;
using OfficeOpenXml;
using System.IO;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

[ExecuteInEditMode]
public class Ch3WorldInteractions_TextToSpreadsheet : MonoBehaviour {

	[SerializeField]
	private GameObject descriptionBox;

	[SerializeField]
	private bool generateAllKeys;

	[SerializeField]
	private bool convertInteractions;

	public bool printMissing;

	/// <summary>
	/// Reassigned on every conversion; each conversion opens its own package and saves it before
	/// returning.
	/// </summary>
	private ExcelPackage package;
	private ExcelWorkbook dialogueBook;
	private string fontName = "Calibri Light";

	/// <summary>
	/// Next worksheet row to write, shared by the block writers; conversions reset it to 2 because
	/// row 1 holds the "ENGLISH" header.
	/// </summary>
	private int currentRow = 1;

	[SerializeField]
	private Transform[] ignoreParents;

	/// <summary>
	/// Each flag is cleared after one pass, so ticking it in the inspector runs its action once.
	/// </summary>
	void Update () {
		if(generateAllKeys) {
            GenerateAllKeys();
            generateAllKeys = false;
        }

		if(printMissing) {
			printMissing = false;
			PrintAllMissingKeys();
		}

		if(convertInteractions) {
			PerformInteractionConversions();
			convertInteractions = false;
		}
    }

	/// <summary>
	/// Logs only parented NPCs with a null or empty key that have neither an NPCDialougeCustomizer
	/// nor a BuddyMsgTrigger, the same components the interaction export skips.
	/// </summary>
	private void PrintAllMissingKeys() {
		NPC[] dialogues = Resources.FindObjectsOfTypeAll<NPC>();
		foreach(NPC dialogue in dialogues) {
			if(dialogue.localizationKey == null || dialogue.localizationKey == string.Empty) {
				if(dialogue.transform.parent != null && dialogue.GetComponent<NPCDialougeCustomizer>() == null && dialogue.GetComponent<BuddyMsgTrigger>() == null) {
					print(dialogue.gameObject.name);
				}
			}
		}
	}

	/// <summary>
	/// Overwrites every NPC's key, including keys already set. FindObjectsOfTypeAll also returns
	/// inactive objects.
	/// </summary>
	private void GenerateAllKeys() {
		NPC[] dialogues = Resources.FindObjectsOfTypeAll<NPC>();
		foreach(NPC dialogue in dialogues) {
			dialogue.localizationKey = GetRandomKey();
		}
	}

	/// <summary>
	/// Returns an 8-character string drawn from chars. The outer loop clears randomKey on each
	/// pass, so only the last pass's characters are returned.
	/// </summary>
	private string GetRandomKey() {
		string chars = "$%#@!abcdefghijklmnopqrstuvwxyz1234567890?;:ABCDEFGHIJKLMNOPQRSTUVWXYZ^&";
		string randomKey = string.Empty;
		for(int i = 0; i < 4; i++) {
			randomKey = string.Empty;
			for(int j = 0; j < 8; j++) {
				randomKey += chars[UnityEngine.Random.Range(0, chars.Length)];
			}
		}
		return randomKey;
	}

	/// <summary>
	/// Deletes every sheet in World.xlsx before writing, so the file ends with only the "North
	/// Events" sheet.
	/// </summary>
	private void PerformEventConversions() {
		DirectoryInfo directory = System.IO.Directory.GetParent(Application.dataPath);
		string path = directory + "/Language Sheets/Chapter 3 [2D]/World.xlsx";
		FileInfo newFile = new FileInfo(path);

		package = new ExcelPackage(newFile);

		// Clear existing sheets.
		while(package.Workbook.Worksheets.Count > 0) {
			package.Workbook.Worksheets.Delete(0);
		}

		dialogueBook = package.Workbook;
		ExcelWorksheet dialogueSheet = dialogueBook.Worksheets.Add("North Events");
		dialogueSheet.Cells[1, 1].Style.Font.Bold = true;
		dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
		dialogueSheet.Cells[1, 1].Value = "ENGLISH";
		dialogueSheet.Cells[1, 1].Style.Font.Name = fontName;
		dialogueSheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
		dialogueSheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);
		currentRow = 2;

		NPC[] dialogues = Resources.FindObjectsOfTypeAll<NPC>();
		List<NPC> ordered = new List<NPC>();

		foreach(NPC dialogue in dialogues) {
			// Keeps parented NPCs without a customizer, dig spot or buddy button, and then only
			// those with a BuddyMsgTrigger or without a BoxCollider2D.
			if(dialogue.transform.parent != null && dialogue.gameObject.GetComponent<NPCDialougeCustomizer>() == null && dialogue.gameObject.GetComponent<DigSpot>() == null && dialogue.gameObject.GetComponent<BuddyButtonController>() == null) {
				if(dialogue.gameObject.GetComponent<BuddyMsgTrigger>() != null || dialogue.gameObject.GetComponent<BoxCollider2D>() == null) {
					ordered.Add(dialogue);
				}
			}
		}

		// Sorting by object name keeps the row order the same between runs.
		ordered = ordered.OrderBy(x => x.gameObject.name).ToList();
		foreach(NPC npc in ordered) {
			AddInteractableToBook(dialogueSheet, npc);
		}

		dialogueSheet.Column(1).AutoFit();
		package.Save();
	}

	/// <summary>
	/// Writes the same block layout as AddInteractableToBook, without the extra random-message
	/// rows.
	/// </summary>
	private void AddEventToBook(ExcelWorksheet dialogueSheet, NPC npc) {
		dialogueSheet.Cells[currentRow, 1].Value = npc.localizationKey;
		dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
		dialogueSheet.Row(currentRow).Hidden = true;
		currentRow++;

		dialogueSheet.Cells[currentRow, 1].Value = npc.gameObject.name;
		dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
		dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
		dialogueSheet.Cells[currentRow, 1].Style.Font.Bold = true;

		List<NPCMessage> messages = new List<NPCMessage>();
		foreach(NPCMessage message in npc.GetDialogue()) {
			NPCMessage copiedMessage = new NPCMessage();
			copiedMessage.text = message.text;
			copiedMessage.isEmpty = message.isEmpty;
			copiedMessage.eventToPerform = message.eventToPerform;
			messages.Add(copiedMessage);
			if(copiedMessage.eventToPerform is Event_PromptDecision) {
				messages.AddRange(GetPromptTree((Event_PromptDecision)copiedMessage.eventToPerform));
			}
		}

		foreach(NPCMessage message in messages) {
            currentRow++;
            if(message.eventToPerform != null || message.isEmpty) {
                AddEmpty(dialogueSheet, 1, currentRow);
			} else {
                AddLine(dialogueSheet, message.text, 1, currentRow);
			}
		}

		currentRow++;
	}

    /// <summary>
    /// Unlike the event export, only the sheet for the current scene is replaced, so sheets written
    /// from other scenes stay in the file.
    /// </summary>
    private void PerformInteractionConversions() {
		DirectoryInfo directory = System.IO.Directory.GetParent(Application.dataPath);
		string path = directory + "/Language Sheets/Chapter 3 [2D]/Static Interaction Text.xlsx";
		FileInfo newFile = new FileInfo(path);

		package = new ExcelPackage(newFile);
		dialogueBook = package.Workbook;

		string worksheetName = "The North";

		// Build index 1 maps to "The Hub" and 2 to "Traversing"; any other index writes to "The
		// North".
		if(SceneManager.GetActiveScene().buildIndex == 1) {
			worksheetName = "The Hub";
		} else if(SceneManager.GetActiveScene().buildIndex == 2) {
			worksheetName = "Traversing";
		}

		// Deleting first lets a rerun replace the sheet instead of failing on a duplicate name.
		if(package.Workbook.Worksheets[worksheetName] != null) {
			package.Workbook.Worksheets.Delete(worksheetName);
		}

		ExcelWorksheet dialogueSheet = dialogueBook.Worksheets.Add(worksheetName);
		dialogueSheet.Cells[1, 1].Style.Font.Bold = true;
		dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
		dialogueSheet.Cells[1, 1].Value = "ENGLISH";
		dialogueSheet.Cells[1, 1].Style.Font.Name = fontName;
		dialogueSheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
		dialogueSheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);
		currentRow = 2;

		NPC[] dialogues = Resources.FindObjectsOfTypeAll<NPC>();
		List<NPC> ordered = new List<NPC>();

		foreach(NPC dialogue in dialogues) {
			bool hasIgnoredTransforms = false;
			// Any NPC under one of ignoreParents is skipped; IsChildOf is also true when the NPC
			// sits on that transform itself.
			foreach(Transform transform in ignoreParents) {
				if(dialogue.transform.IsChildOf(transform)) {
					hasIgnoredTransforms = true;
				}
			}
			if(hasIgnoredTransforms) {
				continue;
			}
			if(dialogue.transform.parent != null && dialogue.gameObject.GetComponent<NPCDialougeCustomizer>() == null && dialogue.gameObject.GetComponent<BuddyMsgTrigger>() == null && dialogue.gameObject.GetComponent<DigSpot>() == null && dialogue.gameObject.GetComponent<BuddyButtonController>() == null) {
				bool hasInteracts = false;
				foreach(NPCMessage message in dialogue.GetDialogue()) {
					// An NPC counts only if at least one message is plain text: no event, not
					// flagged empty, and not an empty string.
					if(message.eventToPerform == null && !message.isEmpty && message.text != string.Empty) {
						hasInteracts = true;
						break;
					}
				}
				// "Window" is exported even when it has no plain-text message.
				if(hasInteracts || dialogue.gameObject.name == "Window") {
					ordered.Add(dialogue);
				}
			}
		}

		ordered = ordered.OrderBy(x => x.gameObject.name).ToList();
		foreach(NPC npc in ordered) {
			AddInteractableToBook(dialogueSheet, npc);
		}

		dialogueSheet.Column(1).AutoFit();
		package.Save();
	}

	/// <summary>
	/// Trace from row 2 with two messages: key at row 2 (hidden), name at row 3, messages at rows 4
	/// and 5, and the next NPC starts at row 6.
	/// </summary>
	private void AddInteractableToBook(ExcelWorksheet dialogueSheet, NPC npc) {
		dialogueSheet.Cells[currentRow, 1].Value = npc.localizationKey;
		dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
		dialogueSheet.Row(currentRow).Hidden = true;
		currentRow++;

		dialogueSheet.Cells[currentRow, 1].Value = npc.gameObject.name;
		dialogueSheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
		dialogueSheet.Cells[currentRow, 1].Style.Font.Name = fontName;
		dialogueSheet.Cells[currentRow, 1].Style.Font.Bold = true;

		List<NPCMessage> messages = new List<NPCMessage>();
		foreach(NPCMessage message in npc.GetDialogue()) {
			NPCMessage copiedMessage = new NPCMessage();
			copiedMessage.text = message.text;
			copiedMessage.isEmpty = message.isEmpty;
			copiedMessage.eventToPerform = message.eventToPerform;
			messages.Add(copiedMessage);
			// Decision branches go straight after the message that opens them, so the sheet
			// follows the conversation order.
			if(copiedMessage.eventToPerform is Event_PromptDecision) {
				messages.AddRange(GetPromptTree((Event_PromptDecision)copiedMessage.eventToPerform));
			}
		}

		foreach(NPCMessage message in messages) {
			currentRow++;
			// Event and empty messages still take a row, as a hidden separator, so each row
			// matches one message.
			if(message.eventToPerform != null || message.isEmpty) {
				AddEmpty(dialogueSheet, 1, currentRow);
			} else {
				AddLine(dialogueSheet, message.text, 1, currentRow);
			}
		}

		currentRow++;

		// Stepping back puts currentRow on the last row written, so the first random message goes
		// on that row; after the loop the cursor is again one past the last written row.
		if(npc.GetComponent<SnoodlewonkerRandomGrabber>() != null) {
			currentRow--;
			foreach(string msg in npc.GetComponent<SnoodlewonkerRandomGrabber>().getRandomMessages()) {
				AddLine(dialogueSheet, msg, 1, currentRow);
				currentRow++;
			}
		}
	}

	/// <summary>
	/// Depth first: all of choice A, then all of choice B, with nested decisions inlined after the
	/// message that triggers them. Messages are copied, so the source dialogue is not changed.
	/// </summary>
	private List<NPCMessage> GetPromptTree(Event_PromptDecision ev) {
		List<NPCMessage> messages = new List<NPCMessage>();

		foreach(NPCMessage message in ev.choiceADialouge.dialogue) {
			NPCMessage copiedMessage = new NPCMessage();
			copiedMessage.text = message.text;
			copiedMessage.isEmpty = message.isEmpty;
			copiedMessage.eventToPerform = message.eventToPerform;
			messages.Add(copiedMessage);
			if(copiedMessage.eventToPerform is Event_PromptDecision) {
				messages.AddRange(GetPromptTree((Event_PromptDecision)copiedMessage.eventToPerform));
			}
		}
		foreach(NPCMessage message in ev.choiceBDialouge.dialogue) {
			NPCMessage copiedMessage = new NPCMessage();
			copiedMessage.text = message.text;
			copiedMessage.isEmpty = message.isEmpty;
			copiedMessage.eventToPerform = message.eventToPerform;
			messages.Add(copiedMessage);
			if(copiedMessage.eventToPerform is Event_PromptDecision) {
				messages.AddRange(GetPromptTree((Event_PromptDecision)copiedMessage.eventToPerform));
			}
		}

		return messages;
    }

	/// <summary>
	/// The separator line marks a message with no translatable text; the row is hidden like the key
	/// rows.
	/// </summary>
	private void AddEmpty(ExcelWorksheet sheet, int col, int row) {
		sheet.Cells[row, col].Value = "=========================================================================";
		sheet.Row(row).Hidden = true;
	}

	/// <summary>
	/// Trimming drops leading and trailing whitespace from the exported text.
	/// </summary>
	private void AddLine(ExcelWorksheet sheet, string line, int col, int row) {
		sheet.Cells[row, col].Value = line.Trim();
		sheet.Cells[row, col].Style.Font.Name = fontName;
	}
}
