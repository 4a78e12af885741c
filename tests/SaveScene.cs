// Scene helpers for saves, resume, pause, quit and level change: the objects of a 2D or 2.5D scene that these jobs read, built
// through the engine stand-in as the code walks them; the boot scene's world loaders, music and level fade are the start's.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public static class SaveScene
{
    public const int Scene2D = 3, Scene2_5D = 4;

    /// <summary>
    /// This is 44100 samples a second, mono. The default 0.1 s is 4410 samples, and a 30 s room
    /// clip is 1,323,000.
    /// </summary>
    public static AudioClip Blank(string name, float seconds = 0.1f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    static TextMesh Text(string name, Transform parent)
    {
        GameObject g = new GameObject(name);
        // With worldPositionStays false the local place is kept. A null parent leaves the object
        // at the root.
        g.transform.SetParent(parent, false);
        g.AddComponent<MeshRenderer>();
        return g.AddComponent<TextMesh>();
    }

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    // A message box as MessageBox.Start walks it: Container > Text, Box, HouseText; inactive until spoken.
    public static GameObject Box(string name, Transform parent)
    {
        GameObject box = Child(name, parent, false);
        box.AddComponent<AudioSource>();
        // Container must stay the box's first child, with Text as its first child, because Said
        // reads GetChild(0).GetChild(0).
        Transform container = Child("Container", box.transform).transform;
        Text("Text", container);
        Child("Box", container).AddComponent<SpriteRenderer>();
        Text("HouseText", container);
        box.AddComponent<MessageBox>();
        return box;
    }

    public static Camera MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        // The tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera2D>().enabled = false;
        return camera.AddComponent<Camera>();
    }

    public static MusicController Music()
    {
        GameObject music = new GameObject("MusicController");
        music.AddComponent<AudioSource>();
        return music.AddComponent<MusicController>();
    }

    // The 2D player: its sprite, its inventory menu (the items' dictionary) and the buddy's box. Locked: the boot scene's.
    public static Player2D Player2D(Vector3 position, bool locked = false)
    {
        GameObject playerObject = new GameObject("Player");
        playerObject.transform.position = position;
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<SpriteRenderer>();
        // With a parent, this object is named "Sprite" and sits under the player.
        Darkness(playerObject.transform);
        Player2D player = playerObject.AddComponent<Player2D>();
        BootScene.Set(player, "isLocked", locked);
        GameObject menu = new GameObject("Inventory");
        menu.AddComponent<AudioSource>();
        Child("Slots", menu.transform);
        Child("SubMenu", menu.transform, false);
        // There are three items with ids 0 to 2, and each id string is the enum name. A saved
        // "Inventory2D" of "0,1," names the first two.
        menu.AddComponent<ItemDictionary>().allItems = Enumerable.Range(0, 3).Select(i => new ItemIDObjectPair { item = (ItemDictionary.item)i, id = ((ItemDictionary.item)i).ToString(),
            itemObject = Host.Prefab(() => Item((ItemDictionary.item)i)) }).ToList();
        Player2DInventory inventory = menu.AddComponent<Player2DInventory>();
        // subMenu is child 1, after Slots at child 0.
        foreach (var f in new (string, object)[] { ("subMenu", menu.transform.GetChild(1).gameObject), ("inventoryAudioSource", menu.GetComponent<AudioSource>()),
            ("topArrow", new GameObject("TopArrow")), ("bottomArrow", new GameObject("BottomArrow")) })
            BootScene.Set(inventory, f.Item1, f.Item2);
        inventory.player = player;
        inventory.itemMessageBoxObject = Box("ItemBox", null);
        BootScene.Set(player, "inventoryMenu", menu);
        BootScene.Set(player, "buddyBox", Box("BuddyBox", null));
        return player;
    }

    static GameObject Item(ItemDictionary.item id)
    {
        GameObject item = new GameObject(id.ToString());
        item.AddComponent<NPC>().voicePitches = new[] { 1f };
        Player2DInventoryItem slot = item.AddComponent<Player2DInventoryItem>();
        slot.itemName = id.ToString();
        slot.itemID = id;
        BootScene.Set(slot, "textMesh", Text("Name", item.transform));
        return item;
    }

    // The darkness over the rooms, with the lantern's light (2D: the player's sprite carries it).
    static void Darkness(Transform parent)
    {
        GameObject darkness = Child(parent == null ? "Darkness" : "Sprite", parent);
        darkness.AddComponent<SpriteRenderer>();
        Child("Light", Child("Lantern", darkness.transform, false).transform);
        BootScene.Set(darkness.AddComponent<DarknessController>(), "playerDarkness", Child("PlayerDarkness", darkness.transform).AddComponent<SpriteRenderer>());
    }

    // Rooms as a RoomManager holds them, each at its own place with its own music, off until one is loaded.
    public static List<CameraController> Rooms(int count, bool is2_5D)
    {
        var rooms = new List<CameraController>();
        for (int i = 0; i < count; i++)
        {
            // Room 0 is "Hub" and the rest run "Room1" upward. The clip below is named "Room" + i
            // even for the Hub, so its clip is "Room0".
            GameObject room = new GameObject(i == 0 ? "Hub" : "Room" + i);
            room.SetActive(false);
            room.transform.position = new Vector3(20f * i, 0f, 0f);
            CameraController controller = room.AddComponent<CameraController>();
            // Only 2.5D rooms let the camera follow.
            controller.cameraFollowDisabled = !is2_5D;
            controller.roomMusic = Blank("Room" + i, 30f);
            controller.roomVolume = 0.35f;
            BootScene.Set(controller, "is2_5D", is2_5D);
            rooms.Add(controller);
        }
        return rooms;
    }

    // The pause menu as PauseController_2D walks it: Menu > Pause (title, Resume, Quit), Quit prompt (question, Yes, No); the extra
    // settings page with its back marker; the NPC that says the goodbye (its last line's event quits) in its message box.
    public static PauseController_2D PauseMenu()
    {
        GameObject pause = new GameObject("PauseMenu");
        pause.AddComponent<AudioSource>();
        Transform menu = Child("Menu", pause.transform, false).transform;
        // Both pages get the same three texts, Title, First and Second, in that child order.
        foreach (string page in new[] { "Pause", "QuitPrompt" })
        {
            Transform p = Child(page, menu).transform;
            foreach (string part in new[] { "Title", "First", "Second" }) Text(part, p);
        }
        GameObject settings = Child("ExtraSettings", null, false);
        NPC npc = pause.AddComponent<NPC>();
        npc.MessageBoxObject = Box("MessageBox", null);
        npc.ignorePause = true;
        PauseController_2D controller = pause.AddComponent<PauseController_2D>();
        AudioClip sound = Blank("Menu");
        var line = new NPCMessage { text = "Bye, [PLAYER]!", isBuddy = true, readSpeed = 0.025f };
        foreach (var f in new (string, object)[] { ("OpenSound", sound), ("CloseSound", sound), ("MoveSound", sound), ("denyPauseSound", Blank("Deny", 0.5f)),
            ("coloredExtraSettings", settings.transform), ("colorBack", Child("Back", settings.transform).transform),
            ("BuddyGoodbyes", new List<NpcDialougeChain> { new NpcDialougeChain { id = "Goodbye", dialogue = new List<NPCMessage> { line } } }),
            ("quitEventMsg", new List<NPCMessage> { new NPCMessage { text = "", eventToPerform = controller } }) })
            BootScene.Set(controller, f.Item1, f.Item2);
        return controller;
    }

    // A 2D scene as a saved game comes back to it: pause menu, camera, player, music and the rooms; then what more is given.
    public static void Register2D(int scene = Scene2D, int roomCount = 3, Action more = null)
    {
        Host.RegisterScene(scene, "World2D", () =>
        {
            PauseMenu();
            MainCamera();
            Player2D(Vector3.zero);
            Music();
            // The 2D rooms go straight into the public list, after the manager is already active.
            new GameObject("RoomManager").AddComponent<RoomManager>().rooms = Rooms(roomCount, false);
            more?.Invoke();
        });
    }

    // The dog that follows the 2D player, sitting beside it.
    public static DogFollow Dog(Vector3 position)
    {
        GameObject dog = new GameObject("Dog");
        dog.transform.position = position;
        dog.AddComponent<Animator>();
        dog.AddComponent<AudioSource>();
        DogFollow follow = dog.AddComponent<DogFollow>();
        foreach (string f in new[] { "minCatchUpTriggerDistance", "maxCatchUpTriggerDistance" }) BootScene.Set(follow, f, 3f);
        // This finds the active object named "Player", so the 2D player must be built first. In
        // Register2D the more step runs after it.
        BootScene.Set(follow, "player", GameObject.Find("Player"));
        return follow;
    }

    // An NPC with its message box as first child.
    public static NPC Npc(string name)
    {
        GameObject npcObject = new GameObject(name);
        NPC npc = npcObject.AddComponent<NPC>();
        npc.voicePitches = new[] { 1f };
        npc.MessageBoxObject = Box("MessageBox", npcObject.transform);
        return npc;
    }

    // An NPC whose one line is followed by an event of its own (added here, set up by set); spoken with Talk.
    public static NPC EventNpc<T>(string name, Action<T> set = null) where T : NPC_Event
    {
        NPC npc = Npc(name);
        T e = npc.gameObject.AddComponent<T>();
        set?.Invoke(e);
        // There are two lines: the NPC's name as text, then an empty line carrying the event.
        npc.GetDialogue().AddRange(new[] { new NPCMessage { text = name, readSpeed = 0.025f }, new NPCMessage { text = "", eventToPerform = e } });
        return npc;
    }

    // Talks to the NPC as the player does, Space through its lines.
    public static void Talk(NPC npc)
    {
        npc.InitiateDialouge();
        SpaceThrough(npc);
    }

    // A 2.5D scene: camera, music, darkness, the party (Friendo, the player, then two members) and the rooms; then what more is given.
    public static void Register2_5D(int scene = Scene2_5D, int roomCount = 2, Action more = null)
    {
        Host.RegisterScene(scene, "World2_5D", () =>
        {
            PauseMenu();
            MainCamera();
            Music();
            Darkness(null);
            GameObject party = new GameObject("Party");
            // The party stays inactive while its members and PartyManager are added, so their
            // Awake runs only at SetActive(true), once all are in place.
            party.SetActive(false);
            GameObject friendo = Child("Friendo", party.transform);
            friendo.AddComponent<Animator>();
            Player2_5D player = friendo.AddComponent<Player2_5D>();
            BootScene.Set(player, "locked", true);
            BootScene.Set(player, "buddyBox", Box("BuddyBox", null).GetComponent<MessageBox>());
            foreach (var m in new[] { ("Grin", FriendlyEncounterActorInfo.CharacterID.GRIN), ("Bean", FriendlyEncounterActorInfo.CharacterID.BEAN) })
            {
                GameObject member = Child(m.Item1, party.transform);
                member.AddComponent<SpriteRenderer>();
                member.AddComponent<PartyFollower>().ID = m.Item2;
                PartyMember health = member.AddComponent<PartyMember>();
                BootScene.Set(health, "maxHealth", 30);
            }
            party.AddComponent<PartyManager>();
            party.SetActive(true);
            GameObject manager = new GameObject("RoomManager");
            // The room manager works the same way: its rooms are set before it wakes.
            manager.SetActive(false);
            BootScene.Set(manager.AddComponent<RoomManager2_5>(), "rooms", Rooms(roomCount, true));
            manager.SetActive(true);
            more?.Invoke();
        });
    }

    // A save from the 2D or 2.5D world, booted and run from the terminal as the player does.
    public static void Resume(int section, int scene, string room, int roomID)
    {
        // The save is there before the game starts: the loaders put the names into their lines as they start.
        Game.Start();
        // Unlock comes before any ZPlayerPrefs write.
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetInt("buddyExists", 1);
        ZPlayerPrefs.SetString("Buddy_Name", "Bob");
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetInt("GameSection", section);
        ZPlayerPrefs.SetInt("SceneID", scene);
        // The room key differs by world ("RoomID" in 2D, "RoomID_2" in 2.5D) and holds the room's
        // index.
        ZPlayerPrefs.SetInt(room, roomID);
        ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
        ZPlayerPrefs.SetInt("ResetPlayerInfo", 1);
        // Positions are saved as "x/y/z".
        ZPlayerPrefs.SetString("PlayerPosition", "1.5/-2/0");
        BootScene.Register();
        Host.LoadScene(BootScene.BuildIndex);
        // The boot scene's locked 2D player, which the loader hides
        if (global::Player2D.player == null) Player2D(Vector3.zero, true);
        // This registers scenes 3 and 4, plus scene 8 as a 2.5D world with eight rooms, Hub to
        // Room7.
        Register2D();
        Register2_5D();
        Register2_5D(8, 8);
        Game.Answer("run the adventure of ann");
        // This waits up to 30 s for the saved scene, then steps one frame more before the caller
        // reads it.
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == scene);
        Host.Step(Game.Frame);
    }

    /// <summary>
    /// This reads the TextMesh named "Text" inside the box's Container.
    /// </summary>
    public static string Said(NPC npc) { return npc.MessageBoxObject.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text; }

    // Space through an NPC's lines as each one is shown, checking that the game holds still meanwhile; gives back each line shown.
    public static string[] SpaceThrough(NPC npc, Func<bool> held = null)
    {
        var said = new List<string>();
        // At most ten lines are read, stopping early once the NPC is no longer initiated.
        for (int i = 0; i < 10 && npc.initiated; i++)
        {
            // This waits up to 3 s for the line to have text and its Container to show.
            RunUntil(() => Said(npc).Length > 0 && npc.MessageBoxObject.transform.GetChild(0).gameObject.activeSelf, 3f);
            Game.Run(0.5f);
            // The line is trimmed because a shown line can end with a space, as "Enough. " does.
            said.Add(Said(npc).Trim());
            // held is checked once per line, before Space is tapped.
            Assert.True(held == null || held());
            Tap(KeyCode.Space);
        }
        return said.ToArray();
    }

    // The triggers an animator holds (its controller would play them).
    public static bool Triggered(Animator animator, string trigger)
    {
        return Host.Triggered(animator, trigger);
    }

    // Steps until the condition holds (or the time is up).
    public static void RunUntil(Func<bool> done, float seconds = 30f)
    {
        // This gives up silently when time runs out. Callers assert what they waited for.
        for (float t = 0; t < seconds && !done(); t += Game.Frame) Host.Step(Game.Frame);
    }

    public static void Tap(KeyCode key) { Game.Tap(key); }
}
