// The host's part of a 2D overworld scene (build index 3) with NPCs to talk to: Camera.main, Player2D with its inventory menu and
// buddy box, and each NPC with its MessageBox hierarchy, built through the engine stand-in as the code walks them. A test loads it
// with Load(() => { npc = Npc(); Say(npc, Line("Hi."), Do<Event_LockNPC>(npc)); }), talks with Press(KeyCode.Space) and reads
// the box with Typed/ReadAll.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public static class DialogueScene
{
    /// <summary>
    /// Load registers and loads the scene under this index; LoadScene takes another only when one
    /// is given.
    /// </summary>
    public const int BuildIndex = 3;

    public static Player2DInventory Menu { get; private set; }

    // Item prefabs (made with Item) that the scene's ItemDictionary lists first, given in Load's save so that the bag loads them from its Awake on.
    public static List<ItemIDObjectPair> Stock { get; private set; }

    // A new run with the 2D scene loaded from a save as an earlier session left it: the camera and the player at the origin
    // facing down, then what build adds (NPCs made with Npc and lines given with Say). Steps one frame so every Start has run.
    public static void Load(Action build, Action save = null)
    {
        LoadScene(() =>
        {
            Player2D player = Player(Vector3.zero);
            MainCamera().AddComponent<Camera2D>().playerTransform = player.transform;
            build();
        }, save);
    }

    // A scene of just what build adds (e.g. another kind of player), by default at the 2D scene's build index.
    public static void LoadScene(Action build, Action save = null, int buildIndex = BuildIndex)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // Emptied before save runs, so items from an earlier test never carry over. Inventory
        // reads this list while build runs, so it must be filled first.
        Stock = new List<ItemIDObjectPair>();
        // The save runs before the scene is registered and loaded, so the prefs and Stock it sets
        // are in place when build's components read them.
        if (save != null) save();
        Host.RegisterScene(buildIndex, "Overworld", build);
        Host.LoadScene(buildIndex);
        // The scene's pause menu (PauseController_2D, not built here) allows pausing from its Start, which opens the inventory to Tab.
        PauseController_2D.canPause = true;
        Host.Step(Game.Frame);
    }

    /// <summary>
    /// Mono at 44100 samples a second: 0.1 s gives 4410 samples. The int cast drops any fraction.
    /// </summary>
    public static AudioClip Blank(string name, float seconds = 0.1f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    public static TextMesh Text(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        // Passing false keeps the local transform, so the child sits at its parent's origin. A
        // null parent puts it at the scene root.
        g.transform.SetParent(parent, false);
        g.AddComponent<MeshRenderer>();
        return g.AddComponent<TextMesh>();
    }

    public static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        // Camera.main finds the camera by this tag.
        camera.tag = "MainCamera";
        // Ten units back on z, so the orthographic camera looks at the z = 0 plane the sprites
        // stand on.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<AnalogGlitch>();
        return camera;
    }

    // A MessageBox as MessageBox.Start walks it: Container > Text, Box, HouseText, Waiter ("..."), Portrait; inactive until spoken.
    public static MessageBox Box(string name, Transform parent)
    {
        GameObject box = new GameObject(name);
        box.transform.SetParent(parent, false);
        // Inactive before MessageBox is added, so its Awake waits until the box is first shown,
        // when the children below already exist.
        box.SetActive(false);
        box.AddComponent<AudioSource>();
        MessageBox messageBox = box.AddComponent<MessageBox>();
        Transform container = new GameObject("Container").transform;
        container.SetParent(box.transform, false);
        // Children are read by index: Shown takes Container's first child, so Text must stay first
        // and Container must stay the box's first child.
        Text("Text", container);
        new GameObject("Box", typeof(SpriteRenderer)).transform.SetParent(container, false);
        Text("HouseText", container);
        TextMesh waiter = Text("Waiter", container);
        waiter.gameObject.AddComponent<MessageWaiter>();
        // Waiting reads this object's activity, so it starts hidden.
        waiter.gameObject.SetActive(false);
        new GameObject("Portrait").transform.SetParent(container, false);
        messageBox.messageWaiter = waiter.gameObject;
        BootScene.Set(messageBox, "textSound", Blank("Talk"));
        return messageBox;
    }

    // The player with its sprite (and the lantern's light in it), its inventory menu (Menu) and the buddy's message box.
    static Player2D Player(Vector3 position)
    {
        GameObject playerObject = new GameObject("Player");
        playerObject.transform.position = position;
        playerObject.AddComponent<Animator>();
        // Half-size 0.15. The NPC's half-size is 0.16, so their sum is 0.31.
        playerObject.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        GameObject sprite = new GameObject("Sprite", typeof(SpriteRenderer));
        sprite.transform.SetParent(playerObject.transform, false);
        GameObject lantern = new GameObject("Lantern", typeof(SpriteRenderer));
        lantern.transform.SetParent(sprite.transform, false);
        lantern.SetActive(false);
        Player2D player = playerObject.AddComponent<Player2D>();
        BootScene.Set(player, "collisionPointOffset", 0.16f);
        // Built inside the scene's build, so Stock must already hold the save's items.
        Menu = Inventory(player);
        BootScene.Set(player, "inventoryMenu", Menu.gameObject);
        // The buddy's box stands at the scene root, not under the player.
        BootScene.Set(player, "buddyBox", Box("BuddyBox", null).gameObject);
        return player;
    }

    // The inventory menu as Player2DInventory walks it: Slots (the items), SubMenu (Use, Examine, Cancel), arrows, its message box.
    static Player2DInventory Inventory(Player2D player)
    {
        GameObject menu = new GameObject("Inventory");
        menu.AddComponent<AudioSource>();
        new GameObject("Slots").transform.SetParent(menu.transform, false);
        GameObject subMenu = new GameObject("SubMenu");
        subMenu.transform.SetParent(menu.transform, false);
        // Enum.GetValues orders by underlying value, so SubMenu's children follow that order, one
        // named after each value.
        foreach (Player2DSubInventorySlot.action a in Enum.GetValues(typeof(Player2DSubInventorySlot.action)))
            Text(a.ToString(), subMenu.transform).gameObject.AddComponent<Player2DSubInventorySlot>().buttonAction = a;
        subMenu.SetActive(false);
        ItemDictionary dictionary = menu.AddComponent<ItemDictionary>();
        // Stock's prefabs come first. One entry follows for each of the item values 0, 1 and 2,
        // with the value's name as its id.
        dictionary.allItems = Stock.Concat(Enumerable.Range(0, 3).Select(i => new ItemIDObjectPair { item = (ItemDictionary.item)i, id = ((ItemDictionary.item)i).ToString() })).ToList();
        Player2DInventory inventory = menu.AddComponent<Player2DInventory>();
        foreach (var f in new (string, object)[] { ("subMenu", subMenu), ("inventoryAudioSource", menu.GetComponent<AudioSource>()),
            ("topArrow", new GameObject("TopArrow")), ("bottomArrow", new GameObject("BottomArrow")),
            ("openSound", Blank("Open")), ("closeSound", Blank("Close")), ("moveSound", Blank("Move")), ("useSound", Blank("Use")) })
            BootScene.Set(inventory, f.Item1, f.Item2);
        inventory.player = player;
        inventory.itemMessageBoxObject = Box("ItemBox", null).gameObject;
        inventory.randomDefaultInteractions = new List<DefaultInteraction>();
        return inventory;
    }

    // An NPC standing at the position with its MessageBox as first child; its lines are given with Say.
    public static NPC Npc(string name, Vector3 position)
    {
        GameObject npcObject = new GameObject(name);
        npcObject.transform.position = position;
        npcObject.AddComponent<SpriteRenderer>();
        npcObject.AddComponent<Animator>();
        npcObject.AddComponent<AudioSource>().playOnAwake = false;
        npcObject.AddComponent<BoxCollider2D>().size = new Vector2(0.32f, 0.32f);
        NPC npc = npcObject.AddComponent<NPC>();
        npc.voicePitches = new[] { 1f };
        npc.MessageBoxObject = Box("MessageBox", npcObject.transform).gameObject;
        return npc;
    }

    // The NPC standing just below the player, the way the player faces at the start.
    public static NPC Npc(string name = "Blug") { return Npc(name, new Vector3(0f, -0.35f, 0f)); }

    // An inventory item as its prefab holds it: its name's TextMesh, the NPC that speaks its lines, the item.
    public static GameObject Item(string name, ItemDictionary.item id)
    {
        return Host.Prefab(() =>
        {
            GameObject itemObject = new GameObject(name);
            itemObject.AddComponent<NPC>().voicePitches = new[] { 1f };
            Player2DInventoryItem item = itemObject.AddComponent<Player2DInventoryItem>();
            BootScene.Set(item, "textMesh", Text("Name", itemObject.transform));
            item.itemName = name;
            item.itemID = id;
            return itemObject;
        });
    }

    // The player's dog (DogFollow) with its bark, idling near the player; once 3-4 units away it runs back on the path it finds.
    public static DogFollow Dog(Vector3 position)
    {
        GameObject dogObject = new GameObject("Dog");
        dogObject.tag = "Dog";
        dogObject.transform.position = position;
        dogObject.AddComponent<SpriteRenderer>();
        dogObject.AddComponent<Animator>();
        AudioSource bark = dogObject.AddComponent<AudioSource>();
        bark.playOnAwake = false;
        bark.clip = Blank("Bark", 0.5f);
        dogObject.AddComponent<AIPathController>();
        DogFollow dog = dogObject.AddComponent<DogFollow>();
        // Found by name, so a Dog must be built after the player. GameObject.Find returns null
        // when no active object has that name.
        foreach (var f in new (string, object)[] { ("player", GameObject.Find("Player")), ("minCatchUpTriggerDistance", 3f), ("maxCatchUpTriggerDistance", 4f),
            ("minIdleTriggerDistance", 1f), ("maxIdleTriggerDistance", 2f) })
            BootScene.Set(dog, f.Item1, f.Item2);
        return dog;
    }

    // A chain of lines for an NPCDialougeCustomizer.
    public static NpcDialougeChain Chain(params NPCMessage[] lines) { return new NpcDialougeChain { dialogue = lines.ToList() }; }

    // The NPC's lines, as its scene holds them.
    public static void Say(NPC npc, params NPCMessage[] lines) { BootScene.Set(npc, "npcDialouge", lines.ToList()); }

    // A line typed at the game's usual speed, its placeholders ([PLAYER]...) filled; a timed line goes on after postPauseTime.
    public static NPCMessage Line(string text, float postPauseTime = 0f)
    {
        return new NPCMessage { text = text, readSpeed = 0.025f, postPauseTime = postPauseTime, usesPlayerVariable = true };
    }

    // A line that performs an event component added to the NPC, its serialized fields set as the scene would
    // (a private enum's value given by its name).
    public static NPCMessage Do<T>(NPC npc, params (string, object)[] fields) where T : NPC_Event { return Do(npc, typeof(T), fields); }

    public static NPCMessage Do(NPC npc, Type eventType, params (string, object)[] fields)
    {
        NPC_Event e = (NPC_Event)npc.gameObject.AddComponent(eventType);
        foreach (var f in fields)
        {
            // A private field declared on a base class is not found here. Its type is then null,
            // and the value is set as given, unparsed.
            Type type = eventType.GetField(f.Item1, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.FieldType;
            // A string that names no member of the enum makes Enum.Parse throw.
            BootScene.Set(e, f.Item1, type != null && type.IsEnum && f.Item2 is string name ? Enum.Parse(type, name) : f.Item2);
        }
        return new NPCMessage { text = "", eventToPerform = e };
    }

    // What the box shows, whether it is open, and whether it waits under a typed line with "...".
    public static TextMesh Shown(MessageBox box) { return box.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>(); }
    public static bool Open(MessageBox box) { return box.gameObject.activeInHierarchy && box.transform.GetChild(0).gameObject.activeInHierarchy; }
    public static bool Waiting(MessageBox box) { return box.messageWaiter.activeInHierarchy; }

    // Walks the player a frame toward what it faces (so the inventory knows what to use an item with), opens the inventory
    // (Tab), opens the first item's menu and picks Use.
    public static void UseFirstItem()
    {
        Host.Press(KeyCode.DownArrow);
        Host.Step(Game.Frame);
        Host.Release(KeyCode.DownArrow);
        Press(KeyCode.Tab);
        Press(KeyCode.Space);
        Press(KeyCode.Space);
    }

    // Presses a key for one frame, as the player does.
    public static void Press(KeyCode key) { Game.Tap(key); }

    // Steps until the box shows "..." under a line it has stopped typing, and gives the line typed.
    public static string Typed(MessageBox box, float seconds = 5f)
    {
        string last = null;
        // The wait ends only when the waiter shows and the text is unchanged since the frame
        // before. Because last starts null, at least one frame is always stepped.
        for (float t = 0; t < seconds && !(Waiting(box) && Shown(box).text == last); t += Game.Frame)
        {
            last = Shown(box).text;
            Host.Step(Game.Frame);
        }
        // Reached after the time runs out, too, so a line that never finishes fails here with the
        // host's errors attached.
        Assert.True(Waiting(box), "The line was not typed out: " + Shown(box).text + " Errors: " + string.Join(" | ", Host.Errors));
        // Trailing whitespace the box keeps after a line is dropped.
        return Shown(box).text.TrimEnd();
    }

    // Pages through a dialogue: each line typed, then Space; gives the lines shown.
    public static List<string> ReadAll(MessageBox box)
    {
        var lines = new List<string>();
        // Each pass either reads a line or fails inside Typed, so a box that stays open without
        // typing ends the loop by throwing.
        while (Open(box))
        {
            lines.Add(Typed(box));
            Press(KeyCode.Space);
        }
        return lines;
    }

    // Whether the Animator holds the trigger the code set (the stand-in's triggers, read as the animation would).
    public static bool Holds(Animator animator, string trigger)
    {
        return Host.Triggered(animator, trigger);
    }

    // Fires an animation event: the named method of the component, called as the Animator calls it.
    public static void AnimationEvent(Component target, string method)
    {
        // Invoke passes no arguments, so the method must take none. A name that isn't found gives
        // null, and the call throws.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }

    public static void AssertNoErrors() { Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors)); }
}
