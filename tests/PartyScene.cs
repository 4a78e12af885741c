// The 2.5D party scene (build index 4, Main.SceneID.PARTY) as the scene file holds it: the managers, the party (player and two
// slots), member prefabs, the world characters who join, the buddy, the pause menu, the Tab menu pages 0-5 and the boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

public static class PartyScene
{
    /// <summary>
    /// The scene index Load uses by default; a test can pass another index to load the same build
    /// elsewhere.
    /// </summary>
    public const int BuildIndex = (int)Main.SceneID.PARTY;

    /// <summary>
    /// These properties are replaced on every Build, so they refer to the scene from the latest
    /// Load.
    /// </summary>
    public static GameObject Menu { get; private set; }
    public static MessageBox BuddyBox { get; private set; }
    public static MessageBox ItemBox { get; private set; }
    public static GameObject InputBox { get; private set; }
    public static ComplimentController Compliments { get; private set; }
    public static PauseController_2D Pause { get; private set; }
    /// <summary>
    /// The AudioSource on the same object as PartyMenuSoundManager.
    /// </summary>
    public static AudioSource MenuSounds { get; private set; }
    /// <summary>
    /// Portrait sprites shared by every member; GetPortrait's result is checked against their
    /// names.
    /// </summary>
    public static Sprite Healthy { get; private set; }
    public static Sprite Hurt { get; private set; }
    public static Sprite Dying { get; private set; }

    /// <summary>
    /// The dictionary is static, so Build clears it before Recruit adds the three world characters
    /// again.
    /// </summary>
    static readonly Dictionary<string, NPC> world = new Dictionary<string, NPC>();

    // A character standing in the world (Bean can join; Grin and France come back there when swapped out).
    public static NPC World(string name) { return world[name]; }

    // A new run in the party scene, with the save the given prefs make on top of a player past the tutorial (and what build adds).
    public static void Load(Action save = null, int buildIndex = BuildIndex, Action build = null)
    {
        // Prefs are written after Game.Start and SecureSaveSetup.Unlock and before the scene
        // loads. The save action runs last, so it can override these defaults.
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetString("Buddy_Name", "Bud");
        ZPlayerPrefs.SetString("Player_Color", "Red");
        ZPlayerPrefs.SetString("Player_Move", "Hug");
        ZPlayerPrefs.SetInt("GronchoTutorial", 1);
        // A test that wants the one-time inventory conversion deletes LoadedFirstEquipment in its
        // save action.
        ZPlayerPrefs.SetInt("LoadedFirstEquipment", 1);
        ZPlayerPrefs.SetInt("ResetPlayerInfo", 1);
        if (save != null) save();
        // Registering the builder under the index lets LoadScene build the hierarchy, and a test's
        // build action adds to it after Build.
        Host.RegisterScene(buildIndex, "Party", () => { Build(); if (build != null) build(); });
        Host.LoadScene(buildIndex);
        // Running 0.2 seconds lets the loaded objects start up before the test acts.
        Game.Run(0.2f);
    }

    /// <summary>
    /// Party children: 0 is the player, 1 and 2 are the slots. The slot is read anew on each call,
    /// since the member in it can be replaced.
    /// </summary>
    public static PartyMember Member(int slot) { return PartyManager.manager.transform.GetChild(slot).GetComponent<PartyMember>(); }

    public static void Key(KeyCode key)
    {
        // Press and release land in separate frames, so each call is one full key press.
        Host.Press(key);
        Host.Step(Game.Frame);
        Host.Release(key);
        Host.Step(Game.Frame);
    }

    // A character whose dialogue lines run the given events, talked to.
    public static MessageBox Talk(params NPC_Event[] events)
    {
        // The NPC goes on the first event's object, with a message box under it and one line per
        // event, each line carrying its event.
        NPC npc = Talker(events[0].gameObject, Box("MessageBox", events[0].transform), events.Select(e => Message("Event", e)).ToArray());
        // A frame passes between adding the components and starting the talk.
        Host.Step(Game.Frame);
        npc.InitiateDialouge();
        return npc.GetNPCMessageBox();
    }

    public static T Event<T>(GameObject g, params object[] fields) where T : NPC_Event
    {
        T e = g.AddComponent<T>();
        // The fields alternate between a private field name and its value; an odd count reads past
        // the array's end.
        for (int i = 0; i < fields.Length; i += 2) BootScene.Set(e, (string)fields[i], fields[i + 1]);
        return e;
    }

    /// <summary>
    /// The child index follows the order BuildMenu creates: 0 to 5 are the pages and 6 is the key
    /// help.
    /// </summary>
    public static Transform Page(int index) { return Menu.transform.GetChild(index); }

    // Tab, then D to the slot's member, Enter for the options, S down to the option and Enter.
    public static void Choose(int slot, int option)
    {
        // Example: Choose(1, 3) presses Tab, D, Return, S three times and Return, landing on GIVE
        // COMPLIMENT for a member. For slot 0 the player's list has no TALK, so option 2 is
        // already the compliment.
        Key(KeyCode.Tab);
        for (int i = 0; i < slot; i++) Key(KeyCode.D);
        Key(KeyCode.Return);
        for (int i = 0; i < option; i++) Key(KeyCode.S);
        Key(KeyCode.Return);
    }

    public static string Text(Transform t) { return t.GetComponent<TextMesh>().text; }

    // Steps until the box has printed its line and waits for a key; the line as it reads, without the box's line breaks.
    public static string Line(MessageBox box)
    {
        // Container's first child is the Text label that Box creates.
        Transform text = box.transform.GetChild(0).GetChild(0);
        // Waits at most 400 frames, then returns whatever the label holds.
        for (int i = 0; i < 400 && (!box.gameObject.activeInHierarchy || (bool)EditorToolScene.Get(box, "isReading") || !text.gameObject.activeInHierarchy); i++)
            Host.Step(Game.Frame);
        // Line breaks become spaces, then the ends are trimmed.
        return Text(text).Replace("\n", " ").Trim();
    }

    // Reads the box's line and presses Return for the next.
    public static string Say(MessageBox box)
    {
        string line = Line(box);
        Key(KeyCode.Return);
        return line;
    }

    // Types an answer into the open input box and presses Return.
    public static void Answer(string text)
    {
        // Waits at most 400 frames for the input box to open before typing.
        for (int i = 0; i < 400 && !InputBox.activeInHierarchy; i++) Host.Step(Game.Frame);
        Host.Type(text);
        // One frame lets the typed text arrive before Return confirms it.
        Host.Step(Game.Frame);
        Key(KeyCode.Return);
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        // Passing false for worldPositionStays keeps the local transform under the new parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static TextMesh Label(string name, Transform parent, string text = "")
    {
        GameObject g = Node(name, parent);
        // The MeshRenderer draws the TextMesh.
        g.AddComponent<MeshRenderer>();
        TextMesh t = g.AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    // An option or move line with its highlight behind it.
    static TextMesh Option(string text, Transform parent)
    {
        TextMesh t = Label(text, parent, text);
        // The highlight is the line's child 0, which Highlighted reads to find the selection.
        Node("Highlight", t.transform, false).AddComponent<SpriteRenderer>();
        return t;
    }

    /// <summary>
    /// One channel at 44100 Hz, 3308 samples long (about 75 milliseconds), not streamed.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 3308, 1, 44100, false); }

    static Sprite Blank(string name)
    {
        // A 1x1 texture with its pivot at bottom centre and 16 pixels per unit.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0f), 16f);
        sprite.name = name;
        return sprite;
    }

    public static NPCMessage Message(string text, NPC_Event e = null)
    {
        // Every line uses read speed 0.02 and carries the optional event.
        return new NPCMessage { text = text, readSpeed = 0.02f, eventToPerform = e };
    }

    static NpcDialougeChain Chain(params NPCMessage[] lines) { return new NpcDialougeChain { dialogue = lines.ToList() }; }

    // A message box, hidden until someone talks: Container with its text, box and house text.
    public static MessageBox Box(string name, Transform parent)
    {
        // The box starts inactive, and Line waits for it to become active.
        GameObject g = Node(name, parent, false);
        g.AddComponent<AudioSource>();
        MessageBox box = g.AddComponent<MessageBox>();
        Transform container = Node("Container", g.transform).transform;
        Label("Text", container);
        Node("Box", container).AddComponent<SpriteRenderer>();
        Label("HouseText", container);
        // textSound is a private field, set by name through BootScene.Set like the other private
        // fields below.
        BootScene.Set(box, "textSound", Clip("Text"));
        return box;
    }

    public static NPC Talker(GameObject g, MessageBox box, params NPCMessage[] lines)
    {
        NPC npc = g.AddComponent<NPC>();
        // Several talkers can share one box: the buddy and the pause menu both point at BuddyBox.
        npc.MessageBoxObject = box.gameObject;
        npc.voicePitches = new[] { 1f };
        // npcDialouge holds the lines in the order they are said.
        BootScene.Set(npc, "npcDialouge", lines.ToList());
        return npc;
    }

    static PartyFollower Follower(GameObject g, FriendlyEncounterActorInfo.CharacterID id)
    {
        g.AddComponent<SpriteRenderer>();
        PartyFollower follower = g.AddComponent<PartyFollower>();
        follower.ID = id;
        // Every follower is built as following the party, including the empty slots.
        follower.followingParty = true;
        BootScene.Set(follower, "followDistance", 0.5f);
        return follower;
    }

    static void Portraits(PartyMember member, int maxHealth)
    {
        // Current FP starts at the max, and equipment starts as None.
        BootScene.Set(member, "maxHealth", maxHealth);
        BootScene.Set(member, "currentHealth", maxHealth);
        BootScene.Set(member, "healthySprite", Healthy);
        BootScene.Set(member, "hurtSprite", Hurt);
        BootScene.Set(member, "dyingSprite", Dying);
        BootScene.Set(member, "currentEquipment", EquipmentManager.EquipmentList.None);
    }

    // A party member as its prefab holds it: follower, its own box and talk, FP and portraits, chats by region.
    static GameObject MemberPrefab(string name, FriendlyEncounterActorInfo.CharacterID id, int maxHealth)
    {
        GameObject g = Node(name, null);
        // The prefab root has no parent and carries the tag, the follower, a talker with its own
        // box and the PartyMember.
        g.tag = "Party Member";
        g.AddComponent<Animator>();
        Follower(g, id);
        MessageBox box = Box("MessageBox", g.transform);
        Talker(g, box, Message("..."));
        PartyMember member = g.AddComponent<PartyMember>();
        // titleName gives the stats heading, such as "The Grin".
        BootScene.Set(member, "titleName", "The " + name);
        Portraits(member, maxHealth);
        // One chain per region: the tests expect the Tavern line inside the Tavern trigger and the
        // General line elsewhere.
        member.conversations = new List<PartyMemberConversation>
        {
            new PartyMemberConversation { region = ConversationRegion.Region.Tavern, conversations = new List<NpcDialougeChain> { Chain(Message(name + " likes the tavern.")) } },
            new PartyMemberConversation { region = ConversationRegion.Region.General, conversations = new List<NpcDialougeChain> { Chain(Message(name + " likes walking with you.")) } },
        };
        // [PLAYER] in these lines is replaced with the player's name when said.
        member.ComplimentThankYou = new List<NPCMessage> { Message("Thanks, [PLAYER]!") };
        member.RecoveryThankYou = new List<NPCMessage> { Message("I feel better now, [PLAYER].") };
        // Two angry chains, so either may be said at 0 FP.
        member.AngryResponses = new List<NpcDialougeChain> { Chain(Message("Leave me alone.")), Chain(Message("Not now.")) };
        return g;
    }

    // A character in the world who joins the party from its dialogue: the check, the yes/no prompt, the join and its glitch.
    static Event_JoinParty Recruit(string name, FriendlyEncounterActorInfo.CharacterID id, EquipmentManager.EquipmentList item, Vector3 position)
    {
        GameObject g = Node(name, null);
        g.transform.position = position;
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
        MessageBox box = Box("MessageBox", g.transform);
        Event_JoinParty join = g.AddComponent<Event_JoinParty>();
        join.id = id;
        join.partyItem = item;
        // The glitch object starts inactive at the character's position.
        GameObject glitch = Node(name + " Glitch", null, false);
        glitch.transform.position = position;
        glitch.AddComponent<SpriteRenderer>();
        join.splitGlitcher = glitch.AddComponent<SplitGlitch>();
        // The talk says the question, then runs the check, then the prompt. The check holds the
        // input box, the prompt and the join event.
        Event_CheckCanJoinParty check = g.AddComponent<Event_CheckCanJoinParty>();
        Event_OpenInputBox prompt = g.AddComponent<Event_OpenInputBox>();
        prompt.inputBox = InputBox;
        prompt.inputEvent = Event_OpenInputBox.InputBoxEvents.YesNo;
        // Response 0 is yes, which says its line and then runs the join; 1 is no; 2 is any other
        // answer.
        prompt.responses = new List<NpcDialougeChain> { Chain(Message("Let's go!"), Message("Event [Join]", join)), Chain(Message("Maybe later.")), Chain(Message("Huh?")) };
        BootScene.Set(check, "inputBoxObject", InputBox);
        BootScene.Set(check, "originalBoxPrompt", prompt);
        BootScene.Set(check, "originalPartyJoinEvent", join);
        // World looks the talker up by name in this dictionary.
        world[name] = Talker(g, box, Message("Can I join your party?"), Message("Event [Check]", check), Message("Event [Prompt]", prompt));
        return join;
    }

    static void Build()
    {
        // Build runs on each load and world is static, so it is emptied first.
        world.Clear();
        Healthy = Blank("healthy");
        Hurt = Blank("hurt");
        Dying = Blank("dying");

        GameObject managers = Node("Managers", null);
        managers.AddComponent<EquipmentManager>();
        managers.AddComponent<MoveDescriptionManager>();
        EnvironmentSpriteFactory factory = managers.AddComponent<EnvironmentSpriteFactory>();
        // The palette is named Red, matching the Player_Color that Load saves.
        BootScene.Set(factory, "environmentPalettes", new List<SpritePaletteData> { new SpritePaletteData { colorName = "Red", Colors = new List<ColorSwapPair>(), favoriteColor = Color.red } });
        GameObject sounds = Node("PartyMenuSounds", null);
        MenuSounds = sounds.AddComponent<AudioSource>();
        PartyMenuSoundManager soundManager = sounds.AddComponent<PartyMenuSoundManager>();
        BootScene.Set(soundManager, "moveSound", Clip("Move"));
        BootScene.Set(soundManager, "confirmSound", Clip("Confirm"));
        BootScene.Set(soundManager, "backSound", Clip("Back"));

        GameObject camera = Node("Main Camera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Transform overlay = Node("Overlay", camera.transform).transform;
        Node("Fade", overlay);
        // The item box sits under the camera's overlay.
        ItemBox = Box("ObjectBox", overlay);

        // InputBox starts inactive, and Answer waits for it to become active.
        InputBox = Node("InputBox", null, false);
        Transform inputContainer = Node("Container", InputBox.transform).transform;
        Label("Name", Node("Tag", Node("NameTag", inputContainer).transform).transform);
        Label("Blinker", Label("Text", inputContainer).transform);
        GameObject inputPortrait = Node("Portrait", inputContainer);
        inputPortrait.AddComponent<SpriteRenderer>();
        inputPortrait.AddComponent<Animator>();

        // The buddy's box is also used by the pause menu's talker below.
        GameObject buddy = Node("Buddy", null);
        BuddyBox = Box("MessageBox", buddy.transform);
        NPC buddyTalk = Talker(buddy, BuddyBox, Message("..."));
        Compliments = buddy.AddComponent<ComplimentController>();
        Event_OpenInputBox complimentPrompt = buddy.AddComponent<Event_OpenInputBox>();
        complimentPrompt.inputBox = InputBox;
        complimentPrompt.inputEvent = Event_OpenInputBox.InputBoxEvents.YesNo;
        // Yes runs the compliment event on the controller, and the other two answers say "Okay.".
        complimentPrompt.responses = new List<NpcDialougeChain> { Chain(Message("Event [Compliment]", Compliments)), Chain(Message("Okay.")), Chain(Message("Okay.")) };
        // The player prompt and the party member prompt open the same yes/no event.
        BootScene.Set(Compliments, "playerPrompt", new List<NPCMessage> { Message("Want a compliment?"), Message("Event [Prompt]", complimentPrompt) });
        BootScene.Set(Compliments, "partyMemberPrompt", new List<NPCMessage> { Message("Compliment them?"), Message("Event [Prompt]", complimentPrompt) });
        // Twelve one-line chains, with a second line added to the last one.
        var compliments = Enumerable.Range(0, 12).Select(i => Chain(Message("Compliment " + i + "."))).ToList();
        compliments[11].dialogue.Add(Message("Also you."));
        BootScene.Set(Compliments, "buddyCompliments", compliments);

        // The menu is created before the party because PartyManager and Player2_5D both keep a
        // reference to it.
        Menu = Node("PartyMenu", null);
        GameObject party = Node("Party", null);
        PartyManager manager = party.AddComponent<PartyManager>();
        BootScene.Set(manager, "blackBars", Node("BlackBars", null));
        BootScene.Set(manager, "partyMenu", Menu);
        // The item dictionary knows only these three items.
        party.AddComponent<ItemDictionary>().allItems = new List<ItemIDObjectPair>
        {
            new ItemIDObjectPair { id = "Shovel", item = ItemDictionary.item.shovel },
            new ItemIDObjectPair { id = "Glass_Of_Water", item = ItemDictionary.item.glass_of_water },
            new ItemIDObjectPair { id = "Breakfast", item = ItemDictionary.item.breakfast },
        };

        // The player object is the party's first child, which Member(0) returns.
        GameObject friendo = Node("Friendo", party.transform);
        friendo.tag = "Player";
        friendo.AddComponent<Animator>();
        friendo.AddComponent<AudioSource>();
        friendo.AddComponent<BoxCollider>().size = new Vector3(0.4f, 1.3f, 0.4f);
        friendo.AddComponent<Rigidbody>().useGravity = false;
        GameObject sprite = Node("Sprite", friendo.transform);
        sprite.AddComponent<SpriteRenderer>();
        Player2_5D player = friendo.AddComponent<Player2_5D>();
        BootScene.Set(player, "partyMenu", Menu);
        BootScene.Set(player, "buddyBox", BuddyBox);
        BootScene.Set(player, "playerWidth", 0.3f);
        BootScene.Set(player, "side_playerWidth", 0.3f);
        BootScene.Set(player, "playerThickness", 0.2f);
        PartyMember you = friendo.AddComponent<PartyMember>();
        you.charInterpolater = sprite.AddComponent<CharacterSpriteInterpolater>();
        Portraits(you, 30);
        PartyFollower first = Follower(friendo, FriendlyEncounterActorInfo.CharacterID.FRIENDO);
        // Both slots start as empty followers named None, spaced 0.6 units apart behind the
        // player.
        PartyFollower slot1 = Follower(Node("None", party.transform), FriendlyEncounterActorInfo.CharacterID.NONE);
        PartyFollower slot2 = Follower(Node("None", party.transform), FriendlyEncounterActorInfo.CharacterID.NONE);
        slot1.transform.localPosition = new Vector3(-0.6f, 0f, 0f);
        slot2.transform.localPosition = new Vector3(-1.2f, 0f, 0f);
        // Followers are linked both ways, player to slot 1 to slot 2.
        first.SetPreviousListener(slot1);
        slot1.SetNextListener(first);
        slot1.SetPreviousListener(slot2);
        slot2.SetNextListener(slot1);

        GameObject pause = Node("PauseMenu", null);
        pause.AddComponent<AudioSource>();
        // The pause menu talks through the buddy's box.
        Talker(pause, BuddyBox, Message("..."));
        Pause = pause.AddComponent<PauseController_2D>();
        BootScene.Set(Pause, "BuddyGoodbyes", new List<NpcDialougeChain> { Chain(Message("Bye, [PLAYER]!")) });
        BootScene.Set(Pause, "quitEventMsg", new List<NPCMessage> { Message("Event [Quit]", Pause) });
        Transform pauseMenu = Node("Menu", pause.transform, false).transform;
        // Pause and Quit lists, each with a title and two lines, under an inactive Menu.
        foreach (string list in new[] { "Pause", "Quit" })
        {
            Transform t = Node(list, pauseMenu).transform;
            Label("Title", t);
            Label("First", t);
            Label("Second", t);
        }

        // The followers of the objects Host.Prefab returns go into the dictionary in this order:
        // None, Bean, Grin, France, Morton.
        var prefabs = Host.Prefab(() => new[]
        {
            Follower(Node("None", null), FriendlyEncounterActorInfo.CharacterID.NONE).gameObject,
            MemberPrefab("Bean", FriendlyEncounterActorInfo.CharacterID.BEAN, 40),
            MemberPrefab("Grin", FriendlyEncounterActorInfo.CharacterID.GRIN, 50),
            MemberPrefab("France", FriendlyEncounterActorInfo.CharacterID.FRANCE, 60),
            MemberPrefab("Morton", FriendlyEncounterActorInfo.CharacterID.MORTON, 45),
        });
        PartyMemberDictionary dictionary = Node("PartyMemberDictionary", null).AddComponent<PartyMemberDictionary>();
        BootScene.Set(dictionary, "partyFollowers", prefabs.Select(p => p.GetComponent<PartyFollower>()).ToList());
        // Only Bean, Grin and France stand in the world, each with its own partyItem.
        BootScene.Set(dictionary, "originalMembers", new List<Event_JoinParty>
        {
            Recruit("Bean", FriendlyEncounterActorInfo.CharacterID.BEAN, EquipmentManager.EquipmentList.CanOfPears, new Vector3(0f, 0.65f, -0.5f)),
            Recruit("Grin", FriendlyEncounterActorInfo.CharacterID.GRIN, EquipmentManager.EquipmentList.ACoolHat, new Vector3(3f, 0.65f, 3f)),
            Recruit("France", FriendlyEncounterActorInfo.CharacterID.FRANCE, EquipmentManager.EquipmentList.Umbrella, new Vector3(-3f, 0.65f, 3f)),
        });

        // The equipment tag prefab is a label with an EquipmentItem and an inactive highlight.
        BuildMenu(Host.Prefab(() =>
        {
            TextMesh tag = Label("EquipmentTag", null);
            tag.gameObject.AddComponent<EquipmentItem>();
            Node("Highlight", tag.transform, false).AddComponent<SpriteRenderer>();
            return tag.gameObject;
        }));
    }

    // The Tab menu: 0 character select, 1 options, 2 equipment, 3 stats, 4 moves, 5 status; then the key help.
    static void BuildMenu(GameObject equipmentTag)
    {
        // The tests index the child order on each page. The select page has Arrows 0, Name 1,
        // Portrait 2, FP 3, HealthBar 4 and Equipment 5.
        Transform select = Node("CharacterSelect", Menu.transform).transform;
        Transform arrows = Node("Arrows", select).transform;
        Node("Right", arrows).AddComponent<Animator>();
        Node("Left", arrows).AddComponent<Animator>();
        Label("Name", select);
        GameObject portrait = Node("Portrait", select);
        portrait.AddComponent<SpriteRenderer>();
        portrait.AddComponent<CharacterSpriteInterpolater>();
        Label("FP", select);
        Transform bar = Node("HealthBar", select).transform;
        Node("Bar", bar).AddComponent<SpriteRenderer>();
        Node("Shield", bar).AddComponent<SpriteRenderer>();
        Label("Equipment", select);
        select.gameObject.AddComponent<PartyMenu_CharacterSelect>();

        // Options page: NameTag 0, Arrow 1, NormalOptions 2, FriendoOptions 3. Only the member
        // list has TALK.
        Transform options = Node("CharacterOptions", Menu.transform, false).transform;
        Label("Name", Node("NameTag", options).transform);
        Node("Arrow", options);
        Transform normal = Node("NormalOptions", options).transform;
        // The compliment label starts at [3], and the tests read it after the menu updates the
        // count.
        foreach (string o in new[] { "CHANGE", "STATS", "TALK", "GIVE\nCOMPLIMENT\n[3]", "BACK" }) Option(o, normal);
        Transform friendo = Node("FriendoOptions", options).transform;
        foreach (string o in new[] { "CHANGE", "STATS", "GIVE\nCOMPLIMENT\n[3]", "BACK" }) Option(o, friendo);
        options.gameObject.AddComponent<PartyMenu_CharacterOptions>();

        // Equipment page: NameTag 0, Equipped 1, List 2 (filled from the tag prefab), Description
        // 3, and Arrows 4 with Up and Down hidden.
        Transform equipment = Node("EquipmentEdit", Menu.transform, false).transform;
        Label("Name", Node("NameTag", equipment).transform);
        Transform equipped = Node("Equipped", equipment).transform;
        Label("Item", equipped);
        Label("Effect", equipped);
        Node("List", equipment);
        Transform description = Node("Description", equipment).transform;
        Label("Flavor", description);
        Label("Effect", description);
        Transform scroll = Node("Arrows", equipment).transform;
        Node("Up", scroll, false);
        Node("Down", scroll, false);
        BootScene.Set(equipment.gameObject.AddComponent<PartyMenu_EquipmentEdit>(), "equipmentTagPrefab", equipmentTag);

        // Stats page: Name 0, Portrait 1, FP 2, then Moves 3 and Description 4.
        Transform stats = Node("ViewStats", Menu.transform, false).transform;
        Label("Name", stats);
        Node("Portrait", stats).AddComponent<SpriteRenderer>();
        Transform fp = Node("FP", stats).transform;
        Label("Max", fp);
        Label("Current", fp);
        Transform fpBar = Node("HealthBar", fp).transform;
        Node("Bar", fpBar).AddComponent<SpriteRenderer>();
        Node("Shield", fpBar).AddComponent<SpriteRenderer>();
        Moves(stats);
        stats.gameObject.AddComponent<PartyMenu_ViewStats>();

        Transform moves = Node("MoveDescription", Menu.transform, false).transform;
        Moves(moves);
        moves.gameObject.AddComponent<PartyMenu_MoveDescription>();

        // Status page: None 0, SelectIcon 1, StatusEffects 2, Description 3, Arrows 4.
        Transform status = Node("ModifierDescription", Menu.transform, false).transform;
        Label("None", status, "NONE");
        Node("SelectIcon", status);
        Node("StatusEffects", status);
        Transform statusText = Node("Description", status).transform;
        Label("Flavor", statusText);
        Label("Effect", statusText);
        Transform statusArrows = Node("Arrows", status).transform;
        Node("Left", statusArrows, false);
        Node("Right", statusArrows, false);
        status.gameObject.AddComponent<PartyMenu_ModifierDescription>();

        // The key help is the menu's seventh child, Page(6).
        Transform help = Node("KeyHelp", Menu.transform).transform;
        Label("Keys", help);
        help.gameObject.AddComponent<PartyMenu_KeyHelpMenu>();
    }

    // The moves list and its description with cooldown, as the stats page (children 3, 4) and the moves page (0, 1, 2) hold them.
    static void Moves(Transform page)
    {
        // The stats page already holds Name, Portrait and FP when this runs, while the moves page
        // is empty. So only the stats page gets a Description with a Title; the moves page puts
        // Text and Cooldown straight on itself.
        bool stats = page.childCount > 0;
        Transform moves = Node("Moves", page).transform;
        Option("BASIC", moves);
        Option("SPECIAL", moves);
        Transform description = stats ? Node("Description", page).transform : page;
        if (stats) Label("Title", description);
        Label("Text", description);
        // Cooldown's Value label is the text the tests read as COOLDOWN:n.
        Label("Value", Node("Cooldown", description).transform);
    }
}
