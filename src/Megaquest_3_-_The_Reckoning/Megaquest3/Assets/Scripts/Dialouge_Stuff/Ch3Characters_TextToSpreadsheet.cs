/*
 * Exports the dialogue held by this scene's NPC components into an Excel workbook through
 * OfficeOpenXml, run from the editor by ticking the update flag. PerformDialogueConversion picks
 * the workbook by the active scene's build index and empties it of worksheets. It then writes one
 * sheet per NPCDialougeCustomizer via AddCustomizerToBook; outside build index 1 it also appends
 * to, or adds, sheets for the individual controllers, the quest board, the tonic replies and the
 * night-update events. Most chains are laid out in column 1 as a bold hidden id row followed by
 * one row per message, with prompt-decision branches flattened in by GetPromptTree and with event
 * or empty messages replaced by hidden separator rows. Appending helpers find their row by
 * scanning column 1 for its first empty cell, so that column must stay free of gaps. CloseBook,
 * called on both exit paths, copies column 1 into a GERMAN column 2 on every sheet and is the only
 * place the package is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Makes Unity call Update outside play mode as well, so the update flag can start an export from
/// the editor.
/// </summary>
[ExecuteInEditMode]
public class Ch3Characters_TextToSpreadsheet : MonoBehaviour {
    /// <summary>
    /// Each entry becomes its own worksheet named from its GameObject's name; later sections fetch
    /// the Crank, Cauldron, Rudy, Morton, Toot and Dundee sheets by name, so they rely on this
    /// array producing sheets with exactly those names.
    /// </summary>
    [SerializeField] NPCDialougeCustomizer[] characters;
    [SerializeField] CrankController_2D crank;
    [SerializeField] NovakController_2D novak;
    [SerializeField] CauldronController_2D cauldron;
    [SerializeField] RudyController_2D rudy;
    [SerializeField] MortonController_2D morton;
    [SerializeField] DundeeController2D dundee;
    [SerializeField] TootController_2D toot;
    [SerializeField] Event_CheckQuestBoard questBoard;
    [SerializeField] TonicResponseController tonicResponse;
    [SerializeField] Event_NightUpdate duringBattleResponses;
    [SerializeField] Event_NightUpdate afterBattleResponses;
    /// <summary>
    /// Inspector toggle used as a one-shot button: Update clears it before exporting, so each tick
    /// runs one conversion.
    /// </summary>
    [SerializeField] bool update;

    /// <summary>
    /// Kept in fields because PerformDialogueConversion opens the package, AddCustomizerToBook and
    /// AddLanguageColumn write through the workbook, and CloseBook saves the package at the end.
    /// </summary>
    OfficeOpenXml.ExcelPackage package;
    OfficeOpenXml.ExcelWorkbook dialogueBook;

    /// <summary>
    /// Applied to every cell AddLine writes and to the header cells of each sheet.
    /// </summary>
    string fontName = "Calibri Light";

    /// <summary>
    /// Row offset for the sheet-name header: AddLine writes the name at startRow+1, which is row 2
    /// while this is 1, the same cell the header code then sets explicitly.
    /// </summary>
    int startRow = 1;

    void Update() {
        if(update) {
            update = false;
            PerformDialogueConversion();
        }
    }

    void PerformDialogueConversion() {
        // Application.dataPath is the Assets folder, so its parent is the project root and the
        // workbook sits in a Language Sheets folder beside Assets; the North file is the default
        // for every scene but build index 1.
        string filePath = Directory.GetParent(Application.dataPath) + "/Language Sheets/Chapter 3 [2D]/Dynamic Interaction Text - [The North].xlsx";

        if(SceneManager.GetActiveScene().buildIndex == 1) {
            filePath = Directory.GetParent(Application.dataPath) + "/Language Sheets/Chapter 3 [2D]/Dynamic Interaction Text - [The Hub].xlsx";
        }

        // The package works on this file, but nothing reaches disk until package.Save in
        // CloseBook.
        FileInfo dialogueFile = new FileInfo(filePath);
        package = new OfficeOpenXml.ExcelPackage(dialogueFile);

        // Deletes sheets until the count reaches zero, so every sheet is rebuilt from the scene
        // and none from an earlier export is left behind.
        while(package.Workbook.Worksheets.Count > 0) {
            package.Workbook.Worksheets.Delete(1);
        }

        dialogueBook = package.Workbook;

        // Add all the dialogue for each character
        foreach(NPCDialougeCustomizer character in characters) {
            // Customizer sheets come first because the controller sections below look several of
            // them up by name and append after their content.
            AddCustomizerToBook(character);
        }

        // If in the hub, don't add anything else!
        if(SceneManager.GetActiveScene().buildIndex == 1) {
            CloseBook();
            return;
        }

        // Add crank jokes
        int currentColumn = 1;
        int currentRow = 3;
        // Crank's sheet is fetched rather than added, so a customizer must already have created
        // it; GetLastRow puts the jokes from the first empty row after that content.
        OfficeOpenXml.ExcelWorksheet sheet = dialogueBook.Worksheets["Crank"];
        currentRow = GetLastRow(sheet);
        // Pattern used for every chain list: a bold hidden id row, the chain's rows under it, then
        // one step down. For example, an id at row 10 with three lines fills rows 11 to 13, leaves
        // currentRow at 13, and the increment puts the next id on row 14.
        foreach(NpcDialougeChain chain in crank.GetJokes()) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        // AddDialogueChain set this column to width 100; AutoFit runs afterwards, so it decides
        // the final width.
        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Novak's Lines
        currentColumn = 1;
        currentRow = 3;
        // Novak's sheet is created here with the same header layout AddCustomizerToBook uses: a
        // grey bold ENGLISH cell in row 1, the name in row 2 and content from row 3.
        sheet = dialogueBook.Worksheets.Add("Novak");
        string headerName = "Novak";

        AddLine(sheet, headerName, 1, startRow+1);
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        // AddLanguageColumn later copies this cell into column 2 and relabels the copy with the
        // language name.
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = headerName;
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        foreach(NpcDialougeChain chain in novak.GetNovakResponses()) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        sheet.Column(1).AutoFit();
        
        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Cauldron's Lines
        sheet = dialogueBook.Worksheets["Cauldron"];
        // Cauldron's item reactions go below its customizer content, each group headed by a hidden
        // bold bookmark; AppendToSheet finds its own row, so no counter is carried here.
        AppendBookmark(sheet, "First Reaction");
        foreach(NPCMessage line in cauldron.GetFirstItemReaction()) {
            AppendToSheet(sheet, line);
        }
        AppendBookmark(sheet, "Second Reaction");
        foreach(NPCMessage line in cauldron.GetSecondItemReaction()) {
            AppendToSheet(sheet, line);
        }
        AppendBookmark(sheet, "Third Reaction");
        foreach(NPCMessage line in cauldron.GetThirdItemReaction()) {
            AppendToSheet(sheet, line);
        }
        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Rudy's Lines
        sheet = dialogueBook.Worksheets["Rudy"];
        currentRow = GetLastRow(sheet);
        // Rudy's four lists are written one after another in this order, all in column 1,
        // continuing from the first empty row.
        foreach(NpcDialougeChain chain in rudy.walkingMessages) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        foreach(NpcDialougeChain chain in rudy.comeBackMessages) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        foreach(NpcDialougeChain chain in rudy.inWayMessages) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        foreach(NpcDialougeChain chain in rudy.arrivalMessages) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Morton's Lines
        sheet = dialogueBook.Worksheets["Morton"];
        currentRow = GetLastRow(sheet);
        foreach(NpcDialougeChain chain in morton.GetAllLocationDialogue()) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        // Morton's Hub entry is written by hand: a hidden id row with its single visible line
        // directly below.
        AddLine(sheet, "Hub", currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        currentRow++;
        AddLine(sheet, "Nope. This is way too far from home.", currentColumn, currentRow);
        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Toot's Lines
        sheet = dialogueBook.Worksheets["Toot"];
        // Toot's two message lists are separated by bookmarks and placed by AppendToSheet at the
        // first empty rows after the customizer content.
        AppendBookmark(sheet, "Not Finished");
        foreach(NPCMessage line in toot.notFinished) {
            AppendToSheet(sheet, line);
        }
        AppendBookmark(sheet, "Finished");
        foreach(NPCMessage line in toot.finishedMessage) {
            AppendToSheet(sheet, line);
        }

        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Dundee Lines
        sheet = dialogueBook.Worksheets["Dundee"];
        currentRow = GetLastRow(sheet);

        // Dundee's lines are placed the same way, one bookmark per list.
        AppendBookmark(sheet, "Has Hand Response");
        foreach(NPCMessage line in dundee.hasHandDialouge) {
            AppendToSheet(sheet, line);
            currentRow++;
        }

        AppendBookmark(sheet, "No Hand Response");
        foreach(NPCMessage line in dundee.noHandDialouge) {
            AppendToSheet(sheet, line);
            currentRow++;
        }


        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Add Botley's Lines
        sheet = dialogueBook.Worksheets.Add("Botley");
        headerName = "Botley";

        AddLine(sheet, headerName, 1, startRow+1);
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = headerName;
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        currentRow = 3;

        AddLine(sheet, "Beeps", currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        currentRow++;
        AddLine(sheet, "beep", 1, currentRow);
        currentRow++;
        AddLine(sheet, "boop", 1, currentRow);
        currentRow++;

        sheet.Column(1).AutoFit();
        
        ////////////////////////////////////////////////////////////////////////////////////////
        // Quest board
        sheet = dialogueBook.Worksheets.Add("Quest Board");
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Style.Font.Name = fontName;
        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = "Quest Board";
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        // Content starts at row 3, below the two header rows; startRow is a field, so it keeps the
        // value 2 after this point for the life of the component.
        startRow = 2;
        currentRow = startRow+1;

        // The id is assigned on the quest board's own dialogue object before it is written, so the
        // component holds the same id as the sheet.
        questBoard.introMessage.id = "Quest Intro";
        AddLine(sheet, questBoard.introMessage.id, currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        AddDialogueChain(sheet, questBoard.introMessage, ref currentRow);
        currentRow++;
        // Quests are numbered by position from 0: three quest messages become Quest 0, Quest 1 and
        // Quest 2.
        int questNum = 0;
        foreach(QuestBoardMessage msg in questBoard.questMessages) {
            msg.dialogue.id = "Quest "+(questNum).ToString();
            AddLine(sheet, msg.dialogue.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, msg.dialogue, ref currentRow);
            currentRow++;
            questNum++;
        }

        // The chain shown when no quests are available gets its own fixed id after the numbered
        // quests.
        questBoard.emptyQuestDialouge.id = "No Quests";
        AddLine(sheet, questBoard.emptyQuestDialouge.id, currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        AddDialogueChain(sheet, questBoard.emptyQuestDialouge, ref currentRow);
        currentRow++;

        ////////////////////////////////////////////////////////////////////////////////////////
        // Toot's Tonic
        sheet = dialogueBook.Worksheets.Add("Toot's Tonic");
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Style.Font.Name = fontName;
        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = "Toot's Tonic Replies";
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        startRow = 2;
        currentRow = startRow+1;

        // Both tonic lists are written to one sheet and told apart by a prefix: a chain with id X
        // is labelled No X in the already-tried list and Yes X in the not-yet-tried list.
        foreach(NpcDialougeChain chain in tonicResponse.alreadyTriedDialouges) {
            AddLine(sheet, "No "+chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }
        foreach(NpcDialougeChain chain in tonicResponse.hasNotTriedDialouges) {
            AddLine(sheet, "Yes "+chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }

        // Fixed replies follow; AddLine trims the trailing space from these ids, so the cell reads
        // without it.
        AddLine(sheet, "Scroobert Yes Response ", currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        currentRow++;
        AddLine(sheet, "This tastes wike my gwandma's special drink.", currentColumn, currentRow);
        currentRow++;
        
        AddLine(sheet, "Scroobert No Response ", currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        currentRow++;
        AddLine(sheet, "I don't want any mowe.", currentColumn, currentRow);
        currentRow++;

        AddLine(sheet, "Botley Response ", currentColumn, currentRow);
        sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
        currentRow++;
        AddLine(sheet, "boop beep boop.", currentColumn, currentRow);
        currentRow++;

        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // Town Panic Responses
        sheet = dialogueBook.Worksheets.Add("Town Panic");
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Style.Font.Name = fontName;
        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = "Town Panic Replies";
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        startRow = 2;
        currentRow = startRow+1;

        // Replies from the during-battle night update, laid out with the same id-row pattern.
        foreach(NpcDialougeChain chain in duringBattleResponses.possibleResponses) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }

        sheet.Column(1).AutoFit();

        ////////////////////////////////////////////////////////////////////////////////////////
        // After battle Responses
        sheet = dialogueBook.Worksheets.Add("Leaving Town");
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Style.Font.Name = fontName;
        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = "Leaving Town Replies";
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        startRow = 2;
        currentRow = startRow+1;

        // Replies from the after-battle night update, on their own sheet.
        foreach(NpcDialougeChain chain in afterBattleResponses.possibleResponses) {
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }

        sheet.Column(1).AutoFit();
        // Saving must come last, because CloseBook copies column 1 as it stands and then writes
        // the whole package.
        CloseBook();
    }

    /// <summary>
    /// Scans column 1 from row 1 to its first empty cell and writes a bold hidden label there; with
    /// rows 1 to 7 filled, the label lands on row 8 and the next AppendToSheet call starts at row
    /// 9.
    /// </summary>
    void AppendBookmark(OfficeOpenXml.ExcelWorksheet sheet, string text) {
        int currentRow = 1;
        while(sheet.Cells[currentRow, 1].Value != null) {
            currentRow++;
        }
        AddLine(sheet, text, 1, currentRow);
        sheet.Cells[currentRow, 1].Style.Font.Bold = true;
        sheet.Row(currentRow).Hidden = true;
    }

    /// <summary>
    /// Adds the GERMAN column from the finished column 1 contents, then saves; calling it before
    /// all sheets are complete would leave later rows without a copy.
    /// </summary>
    void CloseBook() {
        AddLanguageColumn("GERMAN", 2, dialogueBook);
        package.Save();
    }

    /// <summary>
    /// Writes one message at the first empty row of column 1, followed by its flattened prompt tree
    /// if it has one.
    /// </summary>
    void AppendToSheet(OfficeOpenXml.ExcelWorksheet sheet, NPCMessage line) {
        int currentRow = 1;
        while(sheet.Cells[currentRow, 1].Value != null) {
            currentRow++;
        }

        // A message carrying any event, or flagged empty, becomes a hidden separator instead of
        // its text, which also keeps column 1 free of gaps for later scans.
        if(line.eventToPerform != null || line.isEmpty) {
            AddEmpty(sheet, 1, currentRow);
        }
        else {
            AddLine(sheet, line.text, 1, currentRow);
        }

        currentRow++;

        // If we're dealing with a prompt decision, get the full tree of dialogue.
        if(line.eventToPerform != null && line.eventToPerform is Event_PromptDecision) {
            List<NPCMessage> dialoguesAvailable = GetPromptTree((Event_PromptDecision)line.eventToPerform);

            foreach(NPCMessage message in dialoguesAvailable) {
                if(message.eventToPerform != null || message.isEmpty) {
                    AddEmpty(sheet, 1, currentRow);
                }
                else {
                    AddLine(sheet, message.text, 1, currentRow);
                }
                currentRow++;
            }
        }
    }

    /// <summary>
    /// Returns the first empty row in column 1, not the last filled one: with rows 1 to 5 filled it
    /// returns 6.
    /// </summary>
    int GetLastRow(OfficeOpenXml.ExcelWorksheet sheet) {
        int currentRow = 1;
        while(sheet.Cells[currentRow, 1].Value != null) {
            currentRow++;
        }
        return currentRow;
    }

    /// <summary>
    /// Builds one sheet from a customizer: the header, its dialogue chains, then the default-item
    /// chains, then one block per item-specific interaction.
    /// </summary>
    void AddCustomizerToBook(NPCDialougeCustomizer npc) {
        string sheetName = npc.gameObject.name;

        // This rename happens before the sheet is added, so it changes the sheet name itself.
        if(sheetName.Contains("Flower Garden")) {
            sheetName = "Flower Garden";
        }

        OfficeOpenXml.ExcelWorksheet sheet = dialogueBook.Worksheets.Add(sheetName);

        // These renames come after the sheet is added, so they change only the header text and the
        // sheet keeps the full GameObject name. The checks are case-sensitive substring tests and
        // later ones override earlier ones; any name containing Sa becomes Sa, and a name such as
        // Water Can is left alone by the Water rule.
        if(sheetName.Contains("Tortley")) {
            sheetName = "Tortley";
        }
        if(sheetName.Contains("Sa")) {
            sheetName = "Sa";
        }
        if(sheetName.Contains("Water") && !sheetName.Contains("Can")) {
            sheetName = "Water";
        }
        if(sheetName.Contains("Ladder")) {
            sheetName = "Ladder";
        }

        // Writes the name at startRow+1; the row 2 cell is set explicitly again below.
        AddLine(sheet, sheetName, 1, startRow+1);
        sheet.Cells[1, 1].Style.Font.Bold = true;
        sheet.Cells[1, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[1, 1].Value = "ENGLISH";
        sheet.Cells[1, 1].Style.Font.Name = fontName;
        sheet.Cells[1, 1].Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
        sheet.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(0, 200, 200, 200);

        sheet.Cells[2, 1].Style.Font.Bold = true;
        sheet.Cells[2, 1].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
        sheet.Cells[2, 1].Value = sheetName;
        sheet.Cells[2, 1].Style.Font.Name = fontName;

        int currentColumn = 1;
        int currentRow = 3;
        // Counts only chains with empty ids, so the generated numbers run 0, 1, 2 within this NPC
        // regardless of named chains between them.
        int randResponseNum = 0;

        foreach(NpcDialougeChain chain in npc.dialougeList) {
            // Generated ids are stored back on the chain. For example, ids Greet, empty, empty
            // become Greet, Response 0 and Response 1, and a later export keeps those names.
            if(chain.id == string.Empty) {
                chain.id = "Response "+randResponseNum;
                randResponseNum++;
            }
            AddLine(sheet, chain.id, currentColumn, currentRow);
            sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
            sheet.Row(currentRow).Hidden = true;
            AddDialogueChain(sheet, chain, ref currentRow);
            currentRow++;
        }

        // Continues at the first empty row of column 1, after the last dialogue row.
        currentRow = GetLastRow(sheet);

        // Every default-item chain gets the same Default Item label, so the blocks are told apart
        // only by their order.
        if(npc.defaultItemInteractions != null) {
            foreach(NpcDialougeChain chain in npc.defaultItemInteractions) {
                AddLine(sheet, "Default Item", currentColumn, currentRow);
                sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
                sheet.Row(currentRow).Hidden = true;
                AddDialogueChain(sheet, chain, ref currentRow);
                currentRow++;
            }
        }
        

        // Each item-specific block is labelled with the other object's name, and its lines are
        // flattened and written the same way AddDialogueChain does it.
        if(npc.specificItemInteraction != null) {
            foreach(Usable interaction in npc.specificItemInteraction) {
                AddLine(sheet, interaction.otherObjectName, currentColumn, currentRow);
                sheet.Cells[currentRow, currentColumn].Style.Font.Bold = true;
                sheet.Row(currentRow).Hidden = true;

                List<NPCMessage> lines = new List<NPCMessage>();
                foreach(NPCMessage line in interaction.interactionDialouge) {
                    NPCMessage lineToAdd = new NPCMessage();
                    lineToAdd.text = line.text;
                    lineToAdd.isEmpty = line.isEmpty;
                    lineToAdd.eventToPerform = line.eventToPerform;
                    lines.Add(lineToAdd);

                    if(lineToAdd.eventToPerform is Event_PromptDecision) {
                        lines.AddRange(GetPromptTree((Event_PromptDecision)lineToAdd.eventToPerform));
                    }
                }

                foreach(NPCMessage line in lines) {
                    currentRow++;

                    if(line.eventToPerform != null || line.isEmpty) {
                        AddEmpty(sheet, currentColumn, currentRow);
                    }
                    else {
                        AddLine(sheet, line.text, currentColumn, currentRow);
                    }
                }

                currentRow++;
            }
        }

        sheet.Column(1).AutoFit();
    }

    /// <summary>
    /// currentRow comes in on the chain's id row and leaves on the last row written; the caller's
    /// increment then moves to the next free row. The column is set to width 100 each call, and
    /// callers that AutoFit afterwards replace it.
    /// </summary>
    void AddDialogueChain(OfficeOpenXml.ExcelWorksheet dialogueSheet, NpcDialougeChain c, ref int currentRow, int currentColumn = 1) {
        dialogueSheet.Column(currentColumn).Width = 100;

        // Builds a flat list in which each message is copied and, if its event is a prompt
        // decision, followed at once by that decision's whole branch tree. For example, messages
        // L1 (with decision D) and L2, where D's choices hold a1 and b1, give L1, a1, b1, L2, and
        // L1 becomes a separator because it carries an event.
        List<NPCMessage> lines = new List<NPCMessage>();
        foreach(NPCMessage line in c.dialogue) {
            NPCMessage lineToAdd = new NPCMessage();
            lineToAdd.text = line.text;
            lineToAdd.isEmpty = line.isEmpty;
            lineToAdd.eventToPerform = line.eventToPerform;
            lines.Add(lineToAdd);

            if(lineToAdd.eventToPerform is Event_PromptDecision) {
                lines.AddRange(GetPromptTree((Event_PromptDecision)lineToAdd.eventToPerform));
            }
        }

        foreach(NPCMessage line in lines) {
            // Incrementing before writing puts the first message directly under the id row.
            currentRow++;

            if(line.eventToPerform != null || line.isEmpty) {
                AddEmpty(dialogueSheet, currentColumn, currentRow);
            }
            else {
                AddLine(dialogueSheet, line.text, currentColumn, currentRow);
            }
        }
    }

    /// <summary>
    /// Returns choice A's lines and then choice B's, recursing depth-first, so a nested decision's
    /// branches appear right after the line that triggers it and before that line's siblings.
    /// </summary>
    List<NPCMessage> GetPromptTree(Event_PromptDecision ev) {
        List<NPCMessage> lines = new List<NPCMessage>();

        foreach(NPCMessage line in ev.choiceADialouge.dialogue) {
            NPCMessage lineToAdd = new NPCMessage();
            lineToAdd.text = line.text;
            lineToAdd.isEmpty = line.isEmpty;
            lineToAdd.eventToPerform = line.eventToPerform;
            lines.Add(lineToAdd);

            if(lineToAdd.eventToPerform is Event_PromptDecision) {
                lines.AddRange(GetPromptTree((Event_PromptDecision)lineToAdd.eventToPerform));
            }
        }

        foreach(NPCMessage line in ev.choiceBDialouge.dialogue) {
            NPCMessage lineToAdd = new NPCMessage();
            lineToAdd.text = line.text;
            lineToAdd.isEmpty = line.isEmpty;
            lineToAdd.eventToPerform = line.eventToPerform;
            lines.Add(lineToAdd);

            if(lineToAdd.eventToPerform is Event_PromptDecision) {
                lines.AddRange(GetPromptTree((Event_PromptDecision)lineToAdd.eventToPerform));
            }
        }

        return lines;
    }

    void AddEmpty(OfficeOpenXml.ExcelWorksheet sheet, int col, int row) {
        // A separator string rather than a blank cell keeps column 1 filled, so the
        // first-empty-row scans carry on past event and empty messages; the row is hidden.
        sheet.Cells[row, col].Value = "=========================================================================";
        sheet.Row(row).Hidden = true;
    }

    void AddLine(OfficeOpenXml.ExcelWorksheet sheet, string line, int col, int row) {
        // Trim strips leading and trailing whitespace from every written value, and every written
        // cell gets the shared font.
        sheet.Cells[row, col].Value = line.Trim();
        sheet.Cells[row, col].Style.Font.Name = fontName;
    }

    /// <summary>
    /// For each sheet, copies column 1 row by row into the given column until the first empty cell,
    /// so the new column starts with the English text and formatting. Row 1 receives the copied
    /// ENGLISH label, which the language name then overwrites; a sheet whose first cell is empty
    /// gets nothing.
    /// </summary>
    void AddLanguageColumn(string language, int column, OfficeOpenXml.ExcelWorkbook book) {
        foreach(OfficeOpenXml.ExcelWorksheet sheet in book.Worksheets) {
            int currentRow = 1;
            while(sheet.Cells[currentRow, 1].Value != null) {
                sheet.Cells[currentRow, 1].Copy(sheet.Cells[currentRow, column]);
                sheet.Cells[1, column].Value = language;
                currentRow++;
            }

            sheet.Column(column).AutoFit();
        }
    }
}
