/*
 * Exercises the 2D bag on top of the dialogue scene. Load builds the scene from a setup callback,
 * and an optional second callback writes save prefs or stock items. Press, Choose and UseFirstItem
 * drive the bag by keys, and ReadAll collects the lines a message box shows. The tests cover the
 * bag's list display and marking, Use and Examine replies, name filling, default replies, saving
 * and reloading, item removal, and the shovel, calculator and Morton items. Most tests finish with
 * AssertNoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;
using static InventoryScene;

public class InventoryTests
{
    // The pause menu's Start reads its words from the "UI" language sheet before it allows pausing (and so the bag).
    [Fact]
    public void TabOpensTheBagWhereWAndSMoveTheMarkLongNamesPanAndSpaceOpensItsMenu()
    {
        PauseController_2D pause = null;
        Load(() =>
        {
            GameObject pauseMenu = new GameObject("PauseMenu", typeof(AudioSource));
            new GameObject("Menu").transform.SetParent(pauseMenu.transform, false);
            // The Menu child starts inactive.
            pauseMenu.transform.GetChild(0).gameObject.SetActive(false);
            pause = pauseMenu.AddComponent<PauseController_2D>();
            // Goodbyes are given as an empty list.
            BootScene.Set(pause, "BuddyGoodbyes", new List<NpcDialougeChain>());
            Layout();
            // Thirteen items are used, so the list must scroll. The first name is long so panning
            // shows, and the item ids are the casts of 0 to 12.
            Menu.inventoryItems = Enumerable.Range(0, 13).Select(i => Own(i == 0 ? "Flask of Infinite Juice" : "Thing " + i, (ItemDictionary.item)i).gameObject).ToList();
        });
        Assert.Same(pause, PauseController_2D.controller);
        Assert.Same(Menu, Player2DInventory.Inventory);
        Assert.False(Menu.gameObject.activeSelf);
        // A second of running lets the pause menu finish starting before Tab is expected to open
        // the bag.
        Game.Run(1f);

        Press(KeyCode.Tab);
        Assert.True(Menu.gameObject.activeSelf);
        Assert.True(Player2D.player.Frozen());
        // A shown slot holds the mark (">" or a space) plus 12 characters, so the long first name
        // is cut.
        Assert.Equal(">Flask of Inf", Shown(0));
        Assert.Equal(" Thing 1", Shown(1));
        // Slots 0 to 10 are visible and 11 is not, so eleven rows show at once, and the bottom
        // arrow signals more below.
        Assert.True(Slot(10).gameObject.activeSelf);
        Assert.False(Slot(11).gameObject.activeSelf);
        Assert.True(Arrow("bottomArrow").activeSelf);
        Assert.False(Arrow("topArrow").activeSelf);
        // After 0.3 s the marked long name has panned one character.
        Game.Run(0.3f);
        Assert.Equal(">lask of Infi", Shown(0));

        Press(KeyCode.S);
        Assert.Equal(" Flask of Inf", Shown(0));
        Assert.Equal(">Thing 1", Shown(1));
        // W from the second item goes to the first, and W again wraps to the last. The view then
        // scrolls so slot 12 shows, slot 0 hides and the top arrow appears.
        Press(KeyCode.W);
        Press(KeyCode.W);
        Assert.Equal(">Thing 12", Shown(12));
        Assert.True(Slot(12).gameObject.activeSelf);
        Assert.False(Slot(0).gameObject.activeSelf);
        Assert.True(Arrow("topArrow").activeSelf);

        // Space opens the item's option menu with Use marked first, and Tab closes the whole bag
        // and unfreezes the player.
        Press(KeyCode.Space);
        Transform subMenu = Menu.transform.GetChild(1);
        Assert.True(subMenu.gameObject.activeSelf);
        Assert.Equal(">Use", subMenu.GetChild(0).GetComponent<TextMesh>().text);
        Press(KeyCode.Tab);
        Assert.False(Menu.gameObject.activeSelf);
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    // Space on Examine gives the item's own lines; on Use, what the player faces picks them: an object named in its
    // usableDialouges, else a default interaction with [ITEM] and [OBJECT] filled, else its lines for using it on nothing.
    [Theory]
    [InlineData(1, null, "A yellow duck.")]
    [InlineData(0, "Pond", "Splash!")]
    [InlineData(0, "Blug", "the rubber duck to the Blug.")]
    [InlineData(0, "Tree", "the rubber duck to tree.")]
    [InlineData(0, null, "Nothing here.")]
    public void ExamineOrUseGivesTheLinesForWhatThePlayerFaces(int option, string facing, string line)
    {
        Load(() =>
        {
            Player2DInventoryItem duck = Own("Rubber Duck", ItemDictionary.item.rubber_duck, Lines("A yellow duck."), Lines("Nothing here."));
            duck.usableDialouges.Add(new Usable { otherObjectName = "Pond", interactionDialouge = Lines("Splash!") });
            Menu.inventoryItems.Add(duck.gameObject);
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines("[ITEM] to [OBJECT].") });
            // The tree sits 0.35 below the origin, in the downward direction the test later faces.
            // Any other name becomes an NPC with that name.
            if (facing == "Tree") new GameObject("Tree", typeof(BoxCollider2D)).transform.position = new Vector3(0f, -0.35f, 0f);
            else if (facing != null) Npc(facing);
        });
        Game.Run(1f);
        // A one-frame tap of the down arrow turns the player to face down before the bag is
        // opened.
        Host.Press(KeyCode.DownArrow);
        Host.Step(Game.Frame);
        Host.Release(KeyCode.DownArrow);
        Press(KeyCode.Tab);
        Press(KeyCode.Space);
        for (int i = 0; i < option; i++) Press(KeyCode.S);
        Press(KeyCode.Space);
        // Exactly one line is expected in each case.
        Assert.Equal(new[] { line }, ReadAll(Menu.itemMessageBoxObject.GetComponent<MessageBox>()));
        Assert.False(Player2D.player.Frozen());
        AssertNoErrors();
    }

    // The bag facing a tree, holding the item, with the default interactions given.
    static MessageBox FacingATree(string item, params string[] defaults)
    {
        Load(() =>
        {
            Menu.inventoryItems.Add(Own(item, ItemDictionary.item.sa).gameObject);
            foreach (string d in defaults) Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines(d) });
            new GameObject("Tree", typeof(BoxCollider2D)).transform.position = new Vector3(0f, -0.35f, 0f);
        }, () => ZPlayerPrefs.SetString("Buddy_Name", "Sam"));
        Game.Run(1f);
        return Menu.itemMessageBoxObject.GetComponent<MessageBox>();
    }

    // Names (Ja, Sa, ... the buddy's) take no "the".
    [Theory]
    [InlineData("Sa", "Sa by tree.")]
    [InlineData("Sam", "Sam by tree.")]
    [InlineData("Pinecone", "the pinecone by tree.")]
    public void ItemsNamedForSomeoneTakeNoThe(string item, string line)
    {
        // Sa and the buddy's name Sam come out bare, while Pinecone is lowercased after "the".
        MessageBox box = FacingATree(item, "[ITEM] by [OBJECT].");
        UseFirstItem();
        Assert.Equal(new[] { line }, ReadAll(box));
    }

    [Fact]
    public void TheLastDefaultReplyIsNotGivenAgainNextTime()
    {
        // With three defaults and four uses, each pair of neighbouring replies must differ.
        MessageBox box = FacingATree("Sa", "One.", "Two.", "Three.");
        var replies = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            UseFirstItem();
            replies.AddRange(ReadAll(box));
        }
        for (int i = 1; i < 4; i++) Assert.NotEqual(replies[i - 1], replies[i]);
    }

    // Picking up the pinecone adds it and marks it picked up, a line takes "Sam's Breakfast" away; reloaded, the bag is rebuilt
    // from the save, the pinecone is gone from the world and the owned shovel is not shown.
    [Fact]
    public void PickedUpItemsAreKeptLostItemsGoAndAReloadRebuildsTheBagAndTheWorld()
    {
        GameObject pinecone = null, shovel = null;
        Load(() =>
        {
            NPC npc = Npc("Pinecone");
            npc.gameObject.AddComponent<RemoveIfInventory>();
            // pinecone is read when this callback runs, so it holds the prefab only if the second
            // callback has already assigned it.
            Say(npc, Line("A pinecone."), Do<Event_AddInventoryItem>(npc, ("itemToAdd", pinecone), ("markPickedUp", true)),
                Do<Event_RemoveInventoryItem>(npc, ("itemName", "Sam's Breakfast")));
            GameObject spot = new GameObject("ShovelSpot");
            shovel = new GameObject("Shovel", typeof(SpriteRenderer));
            shovel.transform.SetParent(spot.transform, false);
            shovel.SetActive(false);
            Shovel_2D shovel2D = spot.AddComponent<Shovel_2D>();
            BootScene.Set(shovel2D, "shovel", shovel);
            BootScene.Set(shovel2D, "shovelCollider", spot.AddComponent<BoxCollider2D>());
        }, () =>
        {
            ZPlayerPrefs.SetString("Buddy_Name", "Sam");
            // The stock items and this save string are what Load uses to rebuild the bag before
            // the test body runs.
            ZPlayerPrefs.SetString("Inventory2D", "1,16,");
            Own("Shovel", ItemDictionary.item.shovel, stock: true);
            Own("Breakfast", ItemDictionary.item.breakfast, stock: true);
            pinecone = Own("Pinecone", ItemDictionary.item.pinecone, stock: true).gameObject;
        });
        Assert.Equal(new[] { "Shovel", "Breakfast" }, Menu.inventoryItems.Select(i => i.name));
        // The shovel is already owned, so its world copy stays hidden.
        Assert.False(shovel.activeSelf);

        // Space runs the pinecone NPC's lines. After them the saved bag string has changed and the
        // pinecone is flagged as picked up.
        Press(KeyCode.Space);
        Assert.Equal(new[] { "A pinecone." }, ReadAll(GameObject.Find("Pinecone").GetComponent<NPC>().MessageBoxObject.GetComponent<MessageBox>()));
        Assert.Equal("28,1,", ZPlayerPrefs.GetString("Inventory2D"));
        Assert.Equal(1, ZPlayerPrefs.GetInt("PickedUp_pinecone"));

        // Reloading the same build index rebuilds the bag from the new save. RemoveIfInventory
        // removes the pinecone NPC, and the owned shovel stays hidden with its collider disabled.
        Host.LoadScene(BuildIndex);
        Host.Step(Game.Frame);
        Assert.Equal(new[] { "Pinecone", "Shovel" }, Menu.inventoryItems.Select(i => i.name));
        Assert.Null(GameObject.Find("Pinecone"));
        Assert.False(shovel.activeSelf);
        Assert.False(shovel.transform.parent.GetComponent<BoxCollider2D>().enabled);
        AssertNoErrors();
    }

    // An item's line takes an item out of the bag by its place in the bag, or the item itself.
    [Theory]
    [InlineData(false, "28,")]
    [InlineData(true, "25,")]
    public void ALineTakesAnItemOutByItsPlaceOrItself(bool itself, string left)
    {
        Load(() =>
        {
            Player2DInventoryItem oats = Own("Oats", ItemDictionary.item.oats);
            Player2DInventoryItem pinecone = Own("Pinecone", ItemDictionary.item.pinecone);
            NPC eater = pinecone.GetComponent<NPC>();
            pinecone.usableDialougeNoObject = new List<NPCMessage> { Line("Crunch."),
                Do<Event_RemoveInventoryItem>(eater, ("thisIsItem", itself), ("itemToRemoveID", 0), ("itemName", "")) };
            // Oats is at place 0 and the pinecone at place 1. So itemToRemoveID 0 removes the
            // oats, unless thisIsItem makes the pinecone remove itself, which gives the two
            // different saved strings.
            Menu.inventoryItems = new List<GameObject> { oats.gameObject, pinecone.gameObject };
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines("Hm.") });
        });
        Game.Run(1f);
        Assert.Equal(new[] { "Crunch." }, Choose(1, 0));
        Assert.Equal(left, ZPlayerPrefs.GetString("Inventory2D"));
        AssertNoErrors();
    }

    // The breakfast is named for the buddy and says so from the language sheet; the picture names the player's animal
    // from the sheet; the calculator works out a sum of two numbers from 1 to 10.
    [Fact]
    public void ItemsFillTheirTextsWithTheBuddyTheAnimalAndASum()
    {
        Load(() =>
        {
            Player2DInventoryItem breakfast = Own("Breakfast", ItemDictionary.item.breakfast, null, Lines("You think about it.", "Not yours.", "[ITEM]"));
            breakfast.gameObject.AddComponent<SetBreakfastName>();
            Player2DInventoryItem picture = Own("Picture", ItemDictionary.item.picture, Lines("You and [AN ANIMAL]."));
            picture.gameObject.AddComponent<PictureController>();
            Player2DInventoryItem calculator = Own("Calculator", ItemDictionary.item.calculator);
            NPC calculatorNpc = calculator.GetComponent<NPC>();
            calculator.usableDialougeNoObject = new List<NPCMessage> { Line("Beep."), Do<CalculatorController>(calculatorNpc), Line("a + b = c") };
            Menu.inventoryItems = new List<GameObject> { breakfast.gameObject, picture.gameObject, calculator.gameObject };
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines("Hm.") });
        }, () =>
        {
            ZPlayerPrefs.SetString("Buddy_Name", "Sam");
            ZPlayerPrefs.SetString("Player_Animal", "Elephant");
        });
        Game.Run(1f);

        // SetBreakfastName renames the item to Sam's Breakfast, and its [ITEM] line becomes a
        // sentence from the language sheet.
        Assert.Equal(new[] { "You think about it.", "Not yours.", "Better save SAM'S BREAKFAST for later." }, Choose(0, 0));
        Assert.Equal("Sam's Breakfast", Slot(0).name);
        // [AN ANIMAL] becomes the saved animal lowercased with its article.
        Assert.Equal(new[] { "You and an elephant." }, Choose(1, 1));
        // Five runs give the random sum several chances to break its range or arithmetic.
        for (int i = 0; i < 5; i++)
        {
            List<string> sum = Choose(2, 0);
            Assert.Equal("Beep.", sum[0]);
            Match m = Regex.Match(sum[1], @"^Who knew that (\d+) \+ (\d+) = (\d+)\?$");
            Assert.True(m.Success, sum[1]);
            int a = int.Parse(m.Groups[1].Value), b = int.Parse(m.Groups[2].Value);
            Assert.InRange(a, 1, 10);
            Assert.InRange(b, 1, 10);
            Assert.Equal(a + b, int.Parse(m.Groups[3].Value));
        }
        AssertNoErrors();
    }

    // Digging with the shovel on a dig spot the player touches unlocks what is there and the spot goes; elsewhere just a hole.
    [Theory]
    [InlineData(true, "Something's here!")]
    [InlineData(false, "Just dirt.")]
    public void TheShovelDigsUpATouchedSpotElseJustAHole(bool onSpot, string reply)
    {
        NPC digger = null;
        DigSpot spot = null;
        Load(() =>
        {
            GameObject player = GameObject.Find("Player");
            // The tag and the Rigidbody2D let physics report the player touching the dig spot's
            // collider.
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>();
            Player2DInventoryItem shovel = Own("Shovel", ItemDictionary.item.shovel);
            shovel.usableDialougeNoObject = new List<NPCMessage> { Do<ShovelDig_2D>(shovel.GetComponent<NPC>()) };
            Menu.inventoryItems.Add(shovel.gameObject);
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines("Hm.") });
            digger = Npc("Digger", new Vector3(5f, 5f, 0f));
            digger.gameObject.AddComponent<Event_UnlockCollectable>();
            DigController dig = digger.gameObject.AddComponent<DigController>();
            BootScene.Set(dig, "digResponse", Lines("Just dirt."));
            BootScene.Set(dig, "unlockResponse", Lines("Something's here!"));
            spot = new GameObject("DigSpot", typeof(BoxCollider2D)).AddComponent<DigSpot>();
            // On the spot the dig spot overlaps the player at the origin, and off it the spot sits
            // away at (-5, 5).
            spot.transform.position = onSpot ? Vector3.zero : new Vector3(-5f, 5f, 0f);
            new GameObject("Hole").transform.SetParent(spot.transform, false);
        });
        Game.Run(1f);
        UseFirstItem();
        Assert.Equal(new[] { reply }, ReadAll(digger.MessageBoxObject.GetComponent<MessageBox>()));
        // A successful dig destroys the spot, so Unity's null check passes only in the on-spot
        // case.
        Assert.Equal(onSpot, spot == null);
        AssertNoErrors();
    }

    // Using Morton: with no room ahead he is told so; else, asked where, he is put down 0.6 ahead and speaks.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MortonIsPutDownAheadWhenThereIsRoom(bool room)
    {
        NPC morton = null;
        Load(() =>
        {
            Player2DInventoryItem item = Own("Morton", ItemDictionary.item.morton);
            NPCMessage drop = Do<Event_DropMorton>(item.GetComponent<NPC>(), ("noRoomDialouge", Lines("No room.")));
            // The placement lines end with an empty message that runs the same drop event again,
            // and that second run does the putting down.
            BootScene.Set(drop.eventToPerform, "placeDialouge", new List<NPCMessage> { Line("Here?"), new NPCMessage { text = "", eventToPerform = drop.eventToPerform } });
            item.usableDialougeNoObject = new List<NPCMessage> { drop };
            Menu.inventoryItems.Add(item.gameObject);
            Menu.randomDefaultInteractions.Add(new DefaultInteraction { npcDialouge = Lines("Hm.") });
            morton = Npc("Morton", new Vector3(5f, 5f, 0f));
            NPCDialougeCustomizer chains = morton.gameObject.AddComponent<NPCDialougeCustomizer>();
            chains.dialougeList = new List<NpcDialougeChain> { Chain(Line("Hm.")), Chain(Line("Hm.")), Chain(Line("Nice spot.")) };
            BootScene.Set(morton.gameObject.AddComponent<MortonController_2D>(), "finalQuestIcon", new GameObject("QuestIcon"));
            // The rock fills the spot 0.6 below the player, leaving no room.
            if (!room) new GameObject("Rock", typeof(BoxCollider2D)).transform.position = new Vector3(0f, -0.6f, 0f);
        });
        Game.Run(1f);
        // Morton starts hidden until he is put down.
        Assert.False(morton.gameObject.activeSelf);

        Assert.Equal(new[] { room ? "Here?" : "No room." }, Choose(0, 0));
        Assert.Equal(room, morton.gameObject.activeSelf);
        if (!room) return;
        // He lands 0.6 below the player at z 1. His dialogue id is set to 2, which picks the third
        // chain, "Nice spot."
        Assert.Equal(new Vector3(0f, -0.6f, 1f), morton.transform.position);
        Assert.Equal(2, ZPlayerPrefs.GetInt("Morton_DialougeID"));
        Assert.Equal(new[] { "Nice spot." }, ReadAll(morton.MessageBoxObject.GetComponent<MessageBox>()));
        AssertNoErrors();
    }
}
