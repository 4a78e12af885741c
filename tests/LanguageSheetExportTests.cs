/*
 * Tests the editor exporters that copy game text into Excel workbooks. Each test builds a scene
 * through Load, passing the build index that decides which sheet the scene writes. The scene is
 * made of inactive NPCs, triggers, items or characters, and the exporter's private fields are
 * filled by name with BootScene.Set. Toggle then sets the flag that runs the export, and Sheets
 * reads the workbook back. Each sheet's column becomes one " | "-joined string, so a whole sheet
 * is checked with one equality. Hidden rows show a leading "~", which marks keys, section headers
 * and separators apart from the text a player sees.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using UnityEngine;
using Xunit;
using static EditorToolScene;

public class LanguageSheetExportTests
{
    /// <summary>
    /// A hidden row of 73 equals signs. In the expected strings it sits after an NPC's own lines
    /// and before the two choice lines of its prompt.
    /// </summary>
    static readonly string Hidden = "~" + new string('=', 73);

    // The exporters write into the project's "Language Sheets/Chapter 3 [2D]" folder, beside the data folder; they do not make it.
    static string Book(string name)
    {
        string folder = Path.Combine(Game.Data, "Language Sheets", "Chapter 3 [2D]");
        // Creating an existing folder does nothing, so calling Book in every test is harmless.
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, name);
    }

    // Each sheet of the book as read back: a column's rows, hidden ones marked "~".
    static Dictionary<string, string> Sheets(string book, int column = 1)
    {
        // Rows run from 1 to the sheet's last used row, so blank rows inside that range still show
        // as empty entries. A sheet with no cells has a null Dimension and reads as "".
        using (var package = new ExcelPackage(new FileInfo(book)))
            return package.Workbook.Worksheets.ToDictionary(s => s.Name, s => s.Dimension == null ? "" :
                string.Join(" | ", Enumerable.Range(1, s.Dimension.End.Row).Select(r => (s.Row(r).Hidden ? "~" : "") + s.Cells[r, column].Value)));
    }

    // Something in the world to interact with, inactive as the exporters find it in the editor.
    static NPC Npc(string name, Transform parent, string key, params NPCMessage[] lines)
    {
        GameObject g = new GameObject(name);
        // The object is made inactive before any component is added, so Unity does not run their
        // Awake. The NPC holds exactly the fields set here when the exporter reads it.
        g.SetActive(false);
        // With no parent the NPC stays at the scene root. The Sign cases use this and expect it to
        // be left out of every export.
        if (parent != null) g.transform.SetParent(parent);
        NPC npc = g.AddComponent<NPC>();
        npc.localizationKey = key;
        // The dialogue list is private and set by field name, spelled as it is in NPC.
        BootScene.Set(npc, "npcDialouge", lines.ToList());
        return npc;
    }

    static NPCMessage Prompt(NPC npc, string a, string b)
    {
        // The prompt is added to the NPC's own object. Each choice is a chain with an empty name
        // and one line, and the returned "Event" message carries the prompt. The expected sheets
        // show the prompt's choices, A then B, after the Hidden separator, and not the word
        // "Event".
        Event_PromptDecision prompt = npc.gameObject.AddComponent<Event_PromptDecision>();
        prompt.choiceADialouge = Chain("", Line(a));
        prompt.choiceBDialouge = Chain("", Line(b));
        return new NPCMessage { text = "Event", eventToPerform = prompt };
    }

    static NPC Trigger(string name, Transform parent, string id, params NPCMessage[] lines)
    {
        // A trigger is an NPC with an empty key plus a BuddyMsgTrigger holding the ID. The trigger
        // exporter lists it by that ID, while the world exporter does not ask it for a key.
        NPC npc = Npc(name, parent, "", lines);
        BootScene.Set(npc.gameObject.AddComponent<BuddyMsgTrigger>(), "triggerID", id);
        return npc;
    }

    [Fact]
    public void TheScenesInteractionsReplaceItsSheetWithPromptTrees()
    {
        // In scene 1 (The Hub) the expected sheet traces each case. Bench, Duck and Window appear
        // in alphabetical order, not creation order, each as a hidden key, then the name, then the
        // lines. Window has no lines, so it gets only its key and name. Hole, whose only line is
        // empty, is absent. So are Sa with a dialogue customizer, Ghost under the ignored
        // Cutscenes parent, and Sign at the root.
        Ch3WorldInteractions_TextToSpreadsheet exporter = null;
        Load(() =>
        {
            Transform world = new GameObject("World").transform, cutscenes = new GameObject("Cutscenes").transform;
            NPC duck = Npc("Duck", world, "DUCK", Line("Quack?"));
            duck.GetDialogue().Add(Prompt(duck, "Yes!", "No..."));
            Npc("Bench", world, "B3NCH", Line("A bench."));
            Npc("Window", world, "W1NDOW");
            Npc("Hole", world, "H0L3", new NPCMessage { text = "", isEmpty = true });
            Npc("Sa", world, "SA", Line("Hi!")).gameObject.AddComponent<NPCDialougeCustomizer>();
            Npc("Ghost", cutscenes, "GH0ST", Line("Boo."));
            Npc("Sign", null, "S1GN", Line("North."));
            exporter = new GameObject("Exporter").AddComponent<Ch3WorldInteractions_TextToSpreadsheet>();
            BootScene.Set(exporter, "ignoreParents", new[] { cutscenes });
        }, 1);
        string book = Book("Static Interaction Text.xlsx");
        // A workbook already holds The North and an old The Hub sheet. The test expects The North
        // untouched and The Hub replaced completely, with "Old" gone.
        using (var package = new ExcelPackage(new FileInfo(book)))
        {
            package.Workbook.Worksheets.Add("The North").Cells[1, 1].Value = "Kept";
            package.Workbook.Worksheets.Add("The Hub").Cells[1, 1].Value = "Old";
            package.Save();
        }

        Toggle(exporter, "convertInteractions");

        Dictionary<string, string> sheets = Sheets(book);
        Assert.Equal("Kept", sheets["The North"]);
        Assert.Equal("ENGLISH | ~B3NCH | Bench | A bench. | ~DUCK | Duck | Quack? | " + Hidden + " | Yes! | No... | ~W1NDOW | Window", sheets["The Hub"]);
    }

    [Theory]
    [InlineData(1, "The Hub")]
    [InlineData(2, "Traversing")]
    [InlineData(3, "The North")]
    [InlineData(4, "The North")]
    public void EachSceneHasItsSheet(int buildIndex, string sheet)
    {
        Ch3WorldInteractions_TextToSpreadsheet exporter = null;
        // Only the exporter is in the scene. Build index 1 maps to The Hub, 2 to Traversing, and
        // both 3 and 4 to The North.
        Load(() => exporter = new GameObject("Exporter").AddComponent<Ch3WorldInteractions_TextToSpreadsheet>(), buildIndex);
        string book = Book("Static Interaction Text.xlsx");

        Toggle(exporter, "convertInteractions");

        // The workbook must end up with exactly the one sheet for that scene.
        Assert.Equal(new[] { sheet }, Sheets(book).Keys);
    }

    [Fact]
    public void EveryNPCGetsAKeyAndThoseLeftWithoutOneAreListed()
    {
        Ch3WorldInteractions_TextToSpreadsheet exporter = null;
        NPC stump = null, bench = null;
        Load(() =>
        {
            Transform world = new GameObject("World").transform;
            // Stump and Bench are under World with empty keys, so they are the only ones reported
            // missing. Sign sits at the root, Sa has a customizer and Door is a trigger.
            stump = Npc("Stump", world, "", Line("A stump."));
            bench = Npc("Bench", world, "", Line("A bench."));
            Npc("Sign", null, "", Line("North."));
            Npc("Sa", world, "", Line("Hi!")).gameObject.AddComponent<NPCDialougeCustomizer>();
            Trigger("Door", world, "DOOR", Line("Locked."));
            exporter = new GameObject("Exporter").AddComponent<Ch3WorldInteractions_TextToSpreadsheet>();
        });

        Toggle(exporter, "printMissing");
        // printMissing writes NPC names into Player.log, one per line, in creation order.
        string[] log = File.ReadAllLines(Path.Combine(Game.Data, "Player.log"));
        // Only lines equal to one of the five names are kept, so any other log output does not
        // affect the check.
        Assert.Equal(new[] { "Stump", "Bench" }, log.Where(l => new[] { "Stump", "Bench", "Sign", "Sa", "Door" }.Contains(l)));

        Toggle(exporter, "generateAllKeys");
        // The characters a generated key may use. Both new keys must be 8 of these and must differ
        // from each other.
        string chars = "$%#@!abcdefghijklmnopqrstuvwxyz1234567890?;:ABCDEFGHIJKLMNOPQRSTUVWXYZ^&";
        Assert.All(new[] { stump, bench }, n => Assert.True(n.localizationKey.Length == 8 && n.localizationKey.All(chars.Contains)));
        Assert.NotEqual(stump.localizationKey, bench.localizationKey);
    }

    [Fact]
    public void TriggersAreListedByIDWithTheirLines()
    {
        // In scene 2 (Traversing) triggers are sorted by ID, so BRIDGE comes before DOOR_1, and
        // their IDs are not hidden rows. SILENT, whose only line is empty, is left out, and so is
        // the plain NPC Bench.
        Ch3Triggers_TextToSpreadsheet exporter = null;
        Load(() =>
        {
            Transform triggers = new GameObject("Triggers").transform;
            Trigger("Door", triggers, "DOOR_1", Line("It's locked."));
            NPC bridge = Trigger("Bridge", triggers, "BRIDGE", Line("Careful!"));
            bridge.GetDialogue().Add(Prompt(bridge, "Go", "Stay"));
            Trigger("Silent", triggers, "SILENT", new NPCMessage { text = "", isEmpty = true });
            Npc("Bench", triggers, "B3NCH", Line("A bench."));
            exporter = new GameObject("Exporter").AddComponent<Ch3Triggers_TextToSpreadsheet>();
        }, 2);
        string book = Book("Trigger Interaction Text.xlsx");

        Toggle(exporter, "convertTriggers");

        Assert.Equal(new Dictionary<string, string> { { "Traversing", "ENGLISH | BRIDGE | Careful! | " + Hidden + " | Go | Stay | DOOR_1 | It's locked." } }, Sheets(book));
    }

    [Fact]
    public void ItemsWorldObjectsAndRandomInteractionsAreListed()
    {
        Ch3Inventory_TextToSpreadsheet exporter = null;
        Load(() =>
        {
            GameObject bag = new GameObject("Inventory");
            bag.SetActive(false);
            Player2DInventory inventory = bag.AddComponent<Player2DInventory>();
            // Random default interactions become "Random Interaction N" rows, numbered from 0 in
            // list order.
            inventory.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = new List<NPCMessage> { Line("Nothing happens.") } });
            inventory.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = new List<NPCMessage> { Line("Hm.") } });
            var items = new List<Player2DInventoryItem>();
            foreach (string name in new[] { "Rope", "Breakfast", "Toot's Tonic" })
            {
                Player2DInventoryItem item = Child(name, bag.transform).AddComponent<Player2DInventoryItem>();
                item.itemName = name;
                items.Add(item);
            }
            // Only the Rope has text. The other items still get their hidden EXAMINE, USE and USE
            // WITH headers with nothing under them.
            items[0].examineDialouge.Add(Line("A rope."));
            items[0].usableDialougeNoObject.Add(Line("You can't."));
            // Under USE WITH, each usable writes the other object's name as a hidden row, then its
            // lines.
            items[0].usableDialouges.Add(new Usable { otherObjectName = "Duck", interactionDialouge = new List<NPCMessage> { Line("The duck ties itself up.") } });

            Transform world = new GameObject("World").transform;
            // The expected World Objects sheet has one "barrel" entry for the two Barrel
            // colliders. Names are lowercased, sorted, and shown with "the " added.
            foreach (string name in new[] { "Fence", "Barrel", "Barrel", "FrontCollider", "Crate" })
                Child(name, world).AddComponent<BoxCollider2D>();
            // The Buddy tag keeps Crate out of the sheet, and FrontCollider is left out by name.
            world.Find("Crate").tag = "Buddy";
            // Colliders set as triggers, NPC colliders and colliders outside World (the Wall
            // below) are all expected to be skipped.
            Child("Door Trigger", world).AddComponent<BoxCollider2D>().isTrigger = true;
            Npc("Duck", world, "DUCK", Line("Quack?")).gameObject.AddComponent<BoxCollider2D>();
            new GameObject("Wall").AddComponent<BoxCollider2D>();

            exporter = new GameObject("Exporter").AddComponent<Ch3Inventory_TextToSpreadsheet>();
            BootScene.Set(exporter, "inventory", inventory);
            BootScene.Set(exporter, "allItems", items);
        });
        string book = Book("Inventory Text.xlsx");

        Toggle(exporter, "convert");

        // Item names are rewritten on export. Rope becomes "the Rope", Breakfast becomes
        // "[BUDDY]'s breakfast", and Toot's Tonic stays as it is.
        Assert.Equal(new Dictionary<string, string>
        {
            { "Inventory Items", "ENGLISH | the Rope | ~EXAMINE | A rope. | ~USE | You can't. | ~USE WITH | ~Duck | The duck ties itself up. | "
                + "[BUDDY]'s breakfast | ~EXAMINE | ~USE | ~USE WITH | Toot's Tonic | ~EXAMINE | ~USE | ~USE WITH" },
            { "World Objects - The North", "ENGLISH | ~barrel | the barrel | ~fence | the fence" },
            { "Random Interactions", "ENGLISH | Random Interaction 0 | Nothing happens. | Random Interaction 1 | Hm." },
        }, Sheets(book));
    }

    [Fact]
    public void EachCharacterGetsASheetWithAGermanColumnEveryTime()
    {
        Ch3Characters_TextToSpreadsheet exporter = null;
        Load(() =>
        {
            GameObject people = new GameObject("People");
            people.SetActive(false);
            var characters = new List<NPCDialougeCustomizer>();
            foreach (string name in new[] { "Crank", "Cauldron", "Rudy", "Morton", "Toot", "Dundee" })
            {
                NPCDialougeCustomizer character = Child(name, people.transform).AddComponent<NPCDialougeCustomizer>();
                character.dialougeList.Add(Chain("Hello", Line("Hi, I'm " + name + ".")));
                characters.Add(character);
            }
            exporter = new GameObject("Exporter").AddComponent<Ch3Characters_TextToSpreadsheet>();
            BootScene.Set(exporter, "characters", characters.ToArray());
            // Crank's jokes are appended to his sheet after his own chain, each as a hidden chain
            // name followed by its lines.
            CrankController_2D crank = characters[0].gameObject.AddComponent<CrankController_2D>();
            BootScene.Set(crank, "jokes", new List<NpcDialougeChain> { Chain("Joke 1", Line("Why?")) });
            BootScene.Set(exporter, "crank", crank);
            NovakController_2D novak = Child("Novak", people.transform).AddComponent<NovakController_2D>();
            BootScene.Set(novak, "novakResponses", new List<NpcDialougeChain> { Chain("Caught", Line("Let me go!")) });
            BootScene.Set(exporter, "novak", novak);
            BootScene.Set(exporter, "cauldron", characters[1].gameObject.AddComponent<CauldronController_2D>());
            BootScene.Set(exporter, "rudy", characters[2].gameObject.AddComponent<RudyController_2D>());
            BootScene.Set(exporter, "morton", characters[3].gameObject.AddComponent<MortonController_2D>());
            BootScene.Set(exporter, "toot", characters[4].gameObject.AddComponent<TootController_2D>());
            BootScene.Set(exporter, "dundee", characters[5].gameObject.AddComponent<DundeeController2D>());
            BootScene.Set(exporter, "questBoard", Child("Quest Board", people.transform).AddComponent<Event_CheckQuestBoard>());
            BootScene.Set(exporter, "tonicResponse", characters[4].gameObject.AddComponent<TonicResponseController>());
            BootScene.Set(exporter, "duringBattleResponses", Child("Panic", people.transform).AddComponent<Event_NightUpdate>());
            BootScene.Set(exporter, "afterBattleResponses", Child("Leaving", people.transform).AddComponent<Event_NightUpdate>());
        });
        string book = Book("Dynamic Interaction Text - [The North].xlsx");

        // The export runs twice, so the second run meets the workbook the first one wrote. The
        // German column must still be there afterwards.
        Toggle(exporter, "update");
        Toggle(exporter, "update");

        Dictionary<string, string> english = Sheets(book), german = Sheets(book, 2);
        // Sheet order is fixed: the six characters in array order, then Novak, Botley, Quest
        // Board, Toot's Tonic, Town Panic and Leaving Town. Botley's sheet is expected even though
        // the scene sets up nothing for Botley.
        Assert.Equal(new[] { "Crank", "Cauldron", "Rudy", "Morton", "Toot", "Dundee", "Novak", "Botley", "Quest Board", "Toot's Tonic", "Town Panic", "Leaving Town" }, english.Keys);
        Assert.Equal("ENGLISH | Crank | ~Hello | Hi, I'm Crank. | ~Joke 1 | Why?", english["Crank"]);
        Assert.Equal("ENGLISH | Novak | ~Caught | Let me go!", english["Novak"]);
        // The German column holds the same text as the English column, under its own header.
        Assert.Equal("GERMAN | Crank | ~Hello | Hi, I'm Crank. | ~Joke 1 | Why?", german["Crank"]);
        Assert.Equal("GERMAN | Botley | ~Beeps | beep | boop", german["Botley"]);
    }
}
