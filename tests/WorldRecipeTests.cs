/*
 * Drives the cauldron and delivery flow in one loaded 2D dialogue scene. Three registered food
 * items are used on the cauldron, which plays a different reaction for each and consumes it; then
 * a delivery NPC's dialogue runs the item return controller and three add-inventory events. The
 * scene is built in Load's first callback and the save is seeded in its second. The test then
 * steps the game, uses items and presses keys, and checks message-box text, saved item names and
 * inventory count in that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DialogueScene;

public class WorldRecipeTests
{
    /// <summary>
    /// Registers the item both in the menu's ItemDictionary (name, enum id and object) and in the
    /// inventory list, so using the first inventory item on the cauldron finds the Usable with the
    /// same name. The order of the Food calls is the order the items are later used in.
    /// </summary>
    static GameObject Food(string name, ItemDictionary.item id)
    {
        GameObject item = Item(name, id);
        Menu.GetComponent<ItemDictionary>().allItems.Add(new ItemIDObjectPair { id = name, item = id, itemObject = item });
        Menu.inventoryItems.Add(item);
        return item;
    }

    // With New Recipe started the cauldron eats three items used on it, saving each; Bana then brings them back by name.
    [Fact]
    public void TheCauldronEatsThreeItemsAndBanaReturnsThemByName()
    {
        // Declared outside Load so the build callback can assign them and the assertions after it
        // can read them.
        NPC cauldron = null, delivery = null;
        GameObject bana = null;
        Load(() =>
        {
            CollectableScene.Quests();
            cauldron = Npc("Cauldron");
            cauldron.gameObject.AddComponent<NPCIdleController>();
            CauldronController_2D eat = cauldron.gameObject.AddComponent<CauldronController_2D>();
            // Each reaction list is set by field name. The assertions expect the [ITEM] token to
            // become the item's name: upper case in the first line and lower case in the last.
            foreach (var f in new (string, object)[] { ("firstItemReaction", new List<NPCMessage> { Line("[ITEM]!"), Line("One [ITEM].") }),
                ("secondItemReaction", new List<NPCMessage> { Line("[ITEM]!"), Line("Two [ITEM].") }),
                ("finalItemReaction", new List<NPCMessage> { Line("[ITEM]!"), Line("Done."), Line("Three [ITEM].") }) })
                BootScene.Set(eat, f.Item1, f.Item2);
            NPCDialougeCustomizer chains = cauldron.gameObject.AddComponent<NPCDialougeCustomizer>();
            chains.dialougeList = new List<NpcDialougeChain> { Chain(Line("Feed me.")) };
            // Each of the three item names maps to one blank line whose event is the cauldron
            // controller, so using Picture, Bulb or Map on the cauldron runs its next reaction.
            chains.specificItemInteraction = new[] { "Picture", "Bulb", "Map" }.Select(n => new Usable { otherObjectName = n,
                interactionDialouge = new List<NPCMessage> { new NPCMessage { text = "", eventToPerform = eat } } }).ToList();
            Food("Picture", ItemDictionary.item.picture);
            Food("Bulb", ItemDictionary.item.bulb);
            Food("Map", ItemDictionary.item.map);

            bana = new GameObject("Bana", typeof(SpriteRenderer), typeof(Animator));
            // Bana starts inactive; the return controller is handed her object and three
            // positions, and the test never asserts where she ends up.
            bana.SetActive(false);
            Transform nodes = new GameObject("Nodes").transform;
            // Three empty BanaNode children under one parent, given to her controller through its
            // nodeParent field.
            for (int i = 0; i < 3; i++) new GameObject("Node", typeof(BanaNode)).transform.SetParent(nodes, false);
            BootScene.Set(bana.AddComponent<BanaController_2D>(), "nodeParent", nodes);
            // Placed 0.35 along x; the test reaches this NPC with one RightArrow press before
            // talking.
            delivery = Npc("Delivery", new Vector3(0.35f, 0f, 0f));
            // One add-inventory event per returned item. Their message entries follow the three
            // 'Your [ITEM].' lines, and their events are also handed to the return controller as
            // itemEvent1 to itemEvent3.
            NPCMessage[] adds = Enumerable.Range(0, 3).Select(i => Do<Event_AddInventoryItem>(delivery)).ToArray();
            NPCMessage bring = Do<BanaItemReturnController>(delivery, ("itemEvent1", adds[0].eventToPerform), ("itemEvent2", adds[1].eventToPerform),
                ("itemEvent3", adds[2].eventToPerform), ("Bana", bana), ("BanaStartPos", new Vector3(1f, 0f, 0f)), ("BanaMidPos", new Vector3(1f, 1f, 0f)),
                ("BanaTargetPos", new Vector3(0.5f, 1f, 0f)), ("banaDeliveryBox", new GameObject("DeliveryBox")));
            // The line order fixes the flow: bring runs after 'Package!', the three add events run
            // after the three item lines, and a second blank line repeats the return controller's
            // event before 'Bye.'. The assertions expect 'Here.' through 'Your MAP.' after a Space
            // and one second, and 'Bye.' after another second.
            Say(delivery, Line("Package!"), bring, Line("Here."), Line("Inside:"), Line("Your [ITEM]."), Line("Your [ITEM]."), Line("Your [ITEM]."),
                adds[0], adds[1], adds[2], new NPCMessage { text = "", eventToPerform = bring.eventToPerform }, Line("Bye."));
        }, () => { ZPlayerPrefs.SetInt("NewRecipe", 1); ZPlayerPrefs.SetString("Buddy_Name", "Pal"); });
        MessageBox box = cauldron.MessageBoxObject.GetComponent<MessageBox>();
        Game.Run(1f);

        // Each use takes the first inventory item, so the Food order gives Picture, then Bulb,
        // then Map. The first two uses play the first and second reactions; the third plays the
        // final reaction with its extra 'Done.' line.
        UseFirstItem();
        Assert.Equal(new[] { "PICTURE!", "One picture." }, ReadAll(box));
        UseFirstItem();
        Assert.Equal(new[] { "BULB!", "Two bulb." }, ReadAll(box));
        UseFirstItem();
        Assert.Equal(new[] { "MAP!", "Done.", "Three map." }, ReadAll(box));
        // Example: after three uses the save holds CauldronItem1 = Picture, CauldronItem2 = Bulb
        // and CauldronItem3 = Map, and the inventory is empty because each eaten item was removed.
        Assert.Equal(new[] { "Picture", "Bulb", "Map" }, new[] { 1, 2, 3 }.Select(i => ZPlayerPrefs.GetString("CauldronItem" + i)));
        Assert.Empty(Menu.inventoryItems);

        // Turn right toward the delivery NPC and talk. Typed reads the line being typed, so only
        // 'Package!' is shown at this point.
        Press(KeyCode.RightArrow);
        Press(KeyCode.Space);
        MessageBox deliveryBox = delivery.MessageBoxObject.GetComponent<MessageBox>();
        Assert.Equal("Package!", Typed(deliveryBox));
        Press(KeyCode.Space);
        Game.Run(1f);
        Assert.Equal(new[] { "Here.", "Inside:", "Your PICTURE.", "Your BULB.", "Your MAP." }, ReadAll(deliveryBox));
        Game.Run(1f);
        Assert.Equal("Bye.", Typed(deliveryBox));
        // The three add events put every eaten item back, so the count goes from zero to three.
        Assert.Equal(3, Menu.inventoryItems.Count);
        AssertNoErrors();
    }

    // Bana, once Water Me is done, walks from node to node and, bumping into the player, says one of her bump lines.
    [Fact]
    public void BanaWalksHerNodesAndBumpsIntoThePlayer()
    {
        NPC bana = null;
        Transform nodes = null;
        Load(() =>
        {
            CollectableScene.Quests();
            bana = Npc("Bana", new Vector3(3f, 1f, 0f));
            nodes = new GameObject("Nodes").transform;
            foreach (Vector3 at in new[] { new Vector3(3f, 0f, 0f), new Vector3(-3f, 0f, 0f) })
                new GameObject("Node", typeof(BanaNode)).transform.position = at;
            foreach (BanaNode node in Object.FindObjectsOfType<BanaNode>()) node.transform.SetParent(nodes, true);
            bana.gameObject.AddComponent<NPCDialougeCustomizer>().dialougeList = new List<NpcDialougeChain> { Chain(Line("Oof!"), Line("")) };
            BanaController_2D walk = bana.gameObject.AddComponent<BanaController_2D>();
            foreach (var f in new (string, object)[] { ("nodeParent", nodes), ("moveSpeed", 2f), ("bumpResponses", new[] { "Watch it." }) })
                BootScene.Set(walk, f.Item1, f.Item2);
        }, () => ZPlayerPrefs.SetInt("WaterMe", 2));
        MessageBox box = bana.MessageBoxObject.GetComponent<MessageBox>();

        Game.Run(0.6f);
        Assert.Equal(0f, bana.transform.position.y);
        Assert.True(bana.transform.position.x < 3f);
        Game.Run(1.2f);
        Assert.Equal(new[] { "Oof!", "Watch it." }, ReadAll(box));
        AssertNoErrors();
    }
}
