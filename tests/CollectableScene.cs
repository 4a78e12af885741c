// Builds the objects that the collectable, memory, ending, achievement and localization jobs read: message boxes and the NPCs that talk
// through them, the pause menu, the 2D and 2.5D players, the 2D inventory with its items, the digging NPC and its spots.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

public static class CollectableScene
{
    // A message box as the scenes hold it, hidden until someone talks: Container (Text, Box, House text) under the box, its audio beside it.
    public static MessageBox Box(string name = "MessageBox")
    {
        GameObject box = new GameObject(name);
        box.AddComponent<AudioSource>();
        GameObject container = new GameObject("Container");
        container.transform.SetParent(box.transform);
        Text(container.transform, "Text");
        new GameObject("Box").AddComponent<SpriteRenderer>().transform.SetParent(container.transform);
        Text(container.transform, "House");
        // The container is hidden before the MessageBox goes on, and the box only after it, so the
        // component is added to an active object whose text is not showing.
        container.SetActive(false);
        MessageBox messageBox = box.AddComponent<MessageBox>();
        box.SetActive(false);
        return messageBox;
    }

    public static TextMesh Text(Transform parent, string name)
    {
        GameObject text = new GameObject(name);
        text.AddComponent<MeshRenderer>();
        text.transform.SetParent(parent);
        return text.AddComponent<TextMesh>();
    }

    public static NPCMessage Line(string text, NPC_Event eventToPerform = null)
    {
        // A short read speed, so a line has printed in full within the tests' two-second waits.
        return new NPCMessage { text = text, readSpeed = 0.01f, eventToPerform = eventToPerform };
    }

    // An NPC on the object, talking through a box of its own.
    public static NPC Npc(GameObject talker, params NPCMessage[] lines)
    {
        NPC npc = talker.AddComponent<NPC>();
        // Each NPC gets a box of its own; the tests find a talker's lines through that NPC's
        // MessageBoxObject.
        npc.MessageBoxObject = Box().gameObject;
        npc.voicePitches = new[] { 1f };
        // Set by field name, so the string must match the NPC's field spelling as it stands.
        BootScene.Set(npc, "npcDialouge", lines.ToList());
        return npc;
    }

    // The pause menu of the 2D and 2.5D scenes: Menu (Pause: title, resume, quit; Quit: question, yes, no); its Start lets the game pause.
    public static PauseController_2D Pause()
    {
        GameObject pause = new GameObject("Pause");
        pause.AddComponent<AudioSource>();
        GameObject menu = new GameObject("Menu");
        menu.transform.SetParent(pause.transform);
        foreach (string page in new[] { "Pause", "Quit" })
        {
            GameObject p = new GameObject(page);
            p.transform.SetParent(menu.transform);
            // Three texts per page, named page plus index: Pause0 to Pause2 and Quit0 to Quit2.
            for (int i = 0; i < 3; i++) Text(p.transform, page + i);
        }
        menu.SetActive(false);
        PauseController_2D controller = pause.AddComponent<PauseController_2D>();
        BootScene.Set(controller, "BuddyGoodbyes", new List<NpcDialougeChain>());
        return controller;
    }

    public static Player2_5D Player25D(Vector3 position)
    {
        // Tagged so Camera.main finds it.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Party").AddComponent<PartyManager>();
        GameObject player = new GameObject("Friendo") { tag = "Player" };
        player.transform.position = position;
        new GameObject("Sprite").transform.SetParent(player.transform);
        player.AddComponent<Animator>();
        Rigidbody body = player.AddComponent<Rigidbody>();
        // Without gravity the player stays at the height the tests place it, level with a spot at
        // y 0.
        body.useGravity = false;
        player.AddComponent<BoxCollider>();
        GameObject partyMenu = new GameObject("PartyMenu");
        partyMenu.SetActive(false);
        Player2_5D player25 = player.AddComponent<Player2_5D>();
        BootScene.Set(player25, "partyMenu", partyMenu);
        BootScene.Set(player25, "buddyBox", Box("BuddyBox"));
        return player25;
    }

    // The digging NPC: its tug lines end by letting the game pause again, its unlock lines unlock the spot's collectable.
    public static DigController Digging()
    {
        GameObject digger = new GameObject("DigController");
        Event_LockPause unlockPause = digger.AddComponent<Event_LockPause>();
        BootScene.Set(unlockPause, "unlock", true);
        Event_UnlockCollectable unlock = digger.AddComponent<Event_UnlockCollectable>();
        Npc(digger);
        DigController controller = digger.AddComponent<DigController>();
        // The pause event rides on an empty line after the spoken one, so paging past "Something
        // is buried here." is what lets the game pause again.
        BootScene.Set(controller, "tugResponse", new List<NPCMessage> { Line("Something is buried here."), Line("", unlockPause) });
        BootScene.Set(controller, "digResponse", new List<NPCMessage> { Line("Nothing here.") });
        BootScene.Set(controller, "unlockResponse", new List<NPCMessage> { Line("You dug something up!"), Line("", unlock) });
        // The manager's NPC, and so its box, is added before the CollectableManager; the tests
        // read the restored file's name from that box.
        Npc(new GameObject("CollectableManager"));
        GameObject.Find("CollectableManager").AddComponent<CollectableManager>();
        return controller;
    }

    // An inventory item as its prefab holds it: the item, its NPC and its name text.
    public static GameObject Item(string name, ItemDictionary.item id, Action<Player2DInventoryItem> setup = null)
    {
        return Host.Prefab(() =>
        {
            GameObject item = new GameObject(name);
            Npc(item);
            Player2DInventoryItem inventoryItem = item.AddComponent<Player2DInventoryItem>();
            BootScene.Set(inventoryItem, "textMesh", Text(item.transform, "Name"));
            inventoryItem.itemName = name;
            inventoryItem.itemID = id;
            // Runs last, so it can override the name and id set above.
            if (setup != null) setup(inventoryItem);
            return item;
        });
    }

    // The 2D inventory (hidden once it has loaded the saved "Inventory2D") with its Use sub-menu, its dictionary holding the given item prefabs.
    public static Player2DInventory Inventory(params GameObject[] items)
    {
        GameObject inventory = new GameObject("Inventory");
        new GameObject("Slots").transform.SetParent(inventory.transform);
        // These three pairs carry no item object; only the prefabs passed in do, each keyed by its
        // GameObject's name.
        List<ItemIDObjectPair> all = new List<ItemIDObjectPair>
        {
            new ItemIDObjectPair { id = "Lantern", item = ItemDictionary.item.lantern },
            new ItemIDObjectPair { id = "Shovel", item = ItemDictionary.item.shovel },
            new ItemIDObjectPair { id = "Breakfast", item = ItemDictionary.item.breakfast }
        };
        all.AddRange(items.Select(i => new ItemIDObjectPair { id = i.name, item = i.GetComponent<Player2DInventoryItem>().itemID, itemObject = i }));
        inventory.AddComponent<ItemDictionary>().allItems = all;
        GameObject subMenu = new GameObject("SubMenu");
        subMenu.transform.SetParent(inventory.transform);
        subMenu.SetActive(false);
        Text(subMenu.transform, "Use").gameObject.AddComponent<Player2DSubInventorySlot>().buttonAction = Player2DSubInventorySlot.action.use;
        Player2DInventory controller = inventory.AddComponent<Player2DInventory>();
        BootScene.Set(controller, "inventoryAudioSource", inventory.AddComponent<AudioSource>());
        BootScene.Set(controller, "subMenu", subMenu);
        return controller;
    }

    public static Player2D Player2D(Vector3 position, Player2DInventory inventory)
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = position;
        new GameObject("Sprite").transform.SetParent(player.transform);
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        Player2D player2D = player.AddComponent<Player2D>();
        BootScene.Set(player2D, "inventoryMenu", inventory.gameObject);
        BootScene.Set(player2D, "buddyBox", Box("BuddyBox").gameObject);
        return player2D;
    }

    // The Hub's quest keeper, loading the quests' state from the save.
    public static QuestController Quests()
    {
        GameObject quests = new GameObject("Quests");
        quests.AddComponent<AudioSource>();
        Npc(quests);
        QuestController controller = quests.AddComponent<QuestController>();
        BootScene.Set(controller, "TheNorth", new GameObject("The North"));
        BootScene.Set(controller, "questResponses", new List<QuestCompleteResponse>());
        return controller;
    }

    public static DigSpot Spot(Vector3 position, Event_UnlockCollectable.Collectable file)
    {
        GameObject spot = new GameObject("DigSpot");
        spot.transform.position = position;
        new GameObject("Mound").transform.SetParent(spot.transform);
        // The spot has a 3D trigger and a 2D collider, so the same spot serves the 2.5D and the 2D
        // scenes.
        spot.AddComponent<BoxCollider>().isTrigger = true;
        spot.AddComponent<BoxCollider2D>();
        DigSpot dig = spot.AddComponent<DigSpot>();
        dig.fileID = file;
        return dig;
    }

    public static void Press(KeyCode key) { Game.Tap(key); }

    public static string Shown(MessageBox box) { return box.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text; }

    // Presses Space once the box has printed its line, then lets a frame pass.
    public static void Next()
    {
        // Two seconds gives a line typed at the read speed set in Line time to print in full.
        Game.Run(2f);
        Press(KeyCode.Space);
    }
}
