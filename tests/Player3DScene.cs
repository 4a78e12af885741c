// Builds what the first-person chapters' scenes hold around Player3D, as the code walks them, through the engine stand-in.
using System;
using System.Collections.Generic;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Player3DScene
{
    /// <summary>
    /// The scene is registered and loaded under this index, and the tests expect it saved as
    /// SceneID.
    /// </summary>
    public const int BuildIndex = 6;

    // A fresh run with the save the 3D chapters are reached with, that loads a 3D scene holding what build makes, woken as a scene's objects are.
    public static void Load(Action build)
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetString("Player_Name", "Ann");
        ZPlayerPrefs.SetString("Buddy_Name", "Bob");
        ZPlayerPrefs.SetString("Player_Color", "red");
        Host.RegisterScene(BuildIndex, "3D", build);
        Host.LoadScene(BuildIndex);
    }

    /// <summary>
    /// Passing false for worldPositionStays keeps the node's local values relative to its parent.
    /// </summary>
    public static GameObject Node(string name, Transform parent = null, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Fields alternate between a field name and its value. An odd count fails on fields[i + 1],
    /// and a name that is not a string fails the cast.
    /// </summary>
    public static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        T c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) BootScene.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>
    /// A 1×1 texture at 100 pixels per unit makes a sprite 0.01 units wide, with its pivot at the
    /// centre.
    /// </summary>
    public static Sprite Icon() { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f); }

    /// <summary>
    /// 4410 samples of one channel at 44100 Hz last 0.1 seconds.
    /// </summary>
    public static AudioClip Blank() { return AudioClip.Create("blank", 4410, 1, 44100, false); }

    // The player: Player3D on a rigidbody, the camera as child 0 and the hand holder as the camera's child 0 (sword and the player's lantern in it).
    // No gravity: the stand-in's bodies do not rest on floors, so Player3D's own ground snap keeps the player at its height.
    public static Player3D Player(Vector3 position)
    {
        GameObject p = Node("Player", null, typeof(Rigidbody), typeof(AudioSource));
        p.GetComponent<Rigidbody>().useGravity = false;
        p.transform.position = position;
        GameObject camera = Node("Camera", p.transform, typeof(Camera), typeof(AnalogGlitch), typeof(ObjectShaker));
        camera.tag = "MainCamera";
        GameObject hand = Node("Hand", camera.transform);
        GameObject sword = Node("Sword", hand.transform, typeof(AudioSource), typeof(Animator));
        sword.AddComponent<SwordSwing3D>();
        sword.SetActive(false);
        GameObject lantern = Node("Lantern", hand.transform, typeof(SpriteRenderer));
        Add<Lantern3D>(lantern, "isPlayers", true, "yOffset", 1f);
        lantern.SetActive(false);
        Add<FPSCamera>(camera, "lowResCam", Node("LowResCamera", null, typeof(Camera), typeof(AnalogGlitch)).GetComponent<Camera>());
        GameObject ui = Node("InteractUI", null, typeof(SpriteRenderer));
        ui.SetActive(false);
        // The box is also kept in Narrator for House to give to the glitch manager. Each call to
        // Player replaces it.
        GameObject narrator = Narrator = Node("NarratorBox");
        narrator.SetActive(false);
        GameObject morton = Node("MortonInventory", hand.transform);
        morton.SetActive(false);
        // Player3D is added last, so every object it is given already exists.
        return Add<Player3D>(p, "height", 1f, "interactUI", ui, "narratorBox", narrator, "mortonInventory", morton, "mySword", sword.GetComponent<SwordSwing3D>(),
            "interactDistance", 3f, "examineSprite", Icon(), "talkSprite", Icon(), "grabSprite", Icon());
    }

    // The palette of the player's colour, as EnvironmentSpriteFactory holds it.
    public static void Palette()
    {
        // colorName "red" matches the Player_Color that Load saves.
        var red = new SpritePaletteData { colorName = "red", Colors = new List<ColorSwapPair> { new ColorSwapPair { newColor = new Color(0f, 0f, 0f) } }, cameraColor = new Color(0f, 0f, 1f), favoriteColor = Color.red };
        Add<EnvironmentSpriteFactory>(Node("Palette"), "environmentPalettes", new List<SpritePaletteData> { red });
    }

    // An enemy of the forest, as ForestEventManager spawns them (its collider as tall as the player's view).
    public static EnemyChase3D Enemy(Vector3 position)
    {
        GameObject e = Node("Enemy", null, typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(LookAtCam3D));
        e.transform.position = position;
        GameObject blood = Host.Prefab(() => Node("Blood", null, typeof(SpriteRenderer)));
        GameObject hit = Host.Prefab(() => Node("Hit", null, typeof(ParticleSystem)));
        // The collider is centred on the enemy. At y 1.5 it spans y 0 to 3.
        e.GetComponent<BoxCollider>().size = new Vector3(1f, 3f, 1f);
        return Add<EnemyChase3D>(e, "animatorName", "shadow", "bloodSpillPrefab", blood, "hitParticles", hit, "deathSound", Blank());
    }

    static Follower3D Follower(string name, Transform spot)
    {
        GameObject f = Node(name, spot, typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider), typeof(LookAtCam3D));
        f.SetActive(false);
        Follower3D follower = Add<Follower3D>(f, "bloodSpillPrefab", Host.Prefab(() => Node("Blood", null, typeof(SpriteRenderer))));
        follower.enabled = false;
        return follower;
    }

    // The forest: the party (Follower3DFetcher; party members 0 and 1 chosen) behind the forest's colliders, and the buddy's
    // ForestEventManager with six lines to say, whose enemies come from an EnemyChase3D prefab.
    public static ForestEventManager Forest()
    {
        ZPlayerPrefs.SetInt("PartyMember1", 0);
        ZPlayerPrefs.SetInt("PartyMember2", 1);
        GameObject spotA = Node("SpotA"), spotB = Node("SpotB");
        spotA.transform.position = new Vector3(0f, 0f, -3f);
        spotB.transform.position = new Vector3(0f, 0f, -6f);
        // Every follower starts inactive, with Follower3D disabled.
        Follower("Grin", spotA.transform);
        Follower("Mort", spotA.transform);
        Follower("Grin", spotB.transform);
        Follower("France", spotB.transform);
        GameObject party = Node("Party");
        Npc(party, null, "Let's go into the forest.");
        Follower3DFetcher fetcher = Add<Follower3DFetcher>(party, "followerSpotA", spotA.transform, "followerSpotB", spotB.transform, "forestColliders", Node("ForestColliders"));
        var responses = new List<NpcDialougeChain>();
        // There are six chains. Chains 3 and 5 open with the [NAME] line and the others with "Line
        // i", and each chain then has three "Hm." lines.
        for (int i = 0; i < 6; i++)
            responses.Add(new NpcDialougeChain { dialogue = Lines(i == 3 || i == 5 ? "Where is [NAME]?" : "Line " + i, "Hm.", "Hm.", "Hm.") });
        GameObject buddy = Node("Buddy");
        Npc(buddy, null);
        GameObject enemy = Host.Prefab(() => Enemy(Vector3.zero).gameObject);
        return Add<ForestEventManager>(buddy, "allEnemies", new[] { enemy }, "followerController", fetcher, "buddyResponses", responses);
    }

    // PlayerHealth3D on the player, with the forest it leaves and the playground it ends in.
    public static PlayerHealth3D Health(Player3D player, MiniGameController endController = null)
    {
        // The camera is the player's child 0, and the hand holder is the camera's child 0, as
        // Player builds them.
        Transform hand = player.transform.GetChild(0).GetChild(0);
        GameObject end = Node("EndGameScene");
        end.SetActive(false);
        return Add<PlayerHealth3D>(player.gameObject, "dissolver", Node("Dissolver", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(),
            "forest", Node("Forest"), "teleportPos", new Vector3(0f, 1.5f, 50f), "endGameScene", end, "sword", hand.Find("Sword").gameObject,
            "lantern", hand.Find("Lantern").gameObject, "endController", endController, "hurtClip", Blank());
    }

    // An event of a dialogue: the NPC_Event on the speaking NPC's object, run as its message.
    public static NPCMessage Do<T>(GameObject npc, params object[] fields) where T : NPC_Event
    {
        // With isEmpty set and an empty text, the message carries only its event.
        return new NPCMessage { eventToPerform = Add<T>(npc, fields), isEmpty = true, text = "" };
    }

    public static NPCMessage BeginMinigame(GameObject npc, int game)
    {
        Event_BeginMinigame e = npc.AddComponent<Event_BeginMinigame>();
        // GAME is typed as the non-public nested enum "game", so the int is converted by
        // reflection. Enum.ToObject accepts any int, including one that names no member.
        BootScene.Set(e, "GAME", Enum.ToObject(typeof(Event_BeginMinigame).GetNestedType("game", System.Reflection.BindingFlags.NonPublic), game));
        return new NPCMessage { eventToPerform = e, isEmpty = true, text = "" };
    }

    // The playground the forest ends in: MiniGameController with its dialogue under a humming parent, its input field, prompts,
    // the three games (catch, swings, seesaw; swings and seesaw set fast) and the crash after the last letter.
    public static MiniGameController Playground(Player3D player, Func<GameObject, List<NPCMessage>> dialogue)
    {
        InputField field = Node("LetterField", null, typeof(InputField)).GetComponent<InputField>();
        GameObject playground = Node("Playground", null, typeof(AudioSource));
        GameObject letter = Node("SingleLetter");
        Node("Letter", letter.transform, typeof(TextMesh));
        GameObject space = Node("Space"), enter = Node("Enter");
        foreach (GameObject g in new[] { letter, space, enter }) g.SetActive(false);

        // The player gets the same inventory ball and BallThrow as the catch game.
        GameObject inventoryBall = Node("InventoryBall", player.transform.GetChild(0).GetChild(0));
        GameObject ballObject = Node("Ball", playground.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource));
        Add<GrabItem3D>(ballObject, "item", inventoryBall, "disableOnGrab", true);
        BallThrow ball = Add<BallThrow>(ballObject, "inventoryBall", inventoryBall, "throwSound", Blank(), "ignoreColliders", new BoxCollider[0]);
        BootScene.Set(player, "myBall", inventoryBall);
        BootScene.Set(player, "ball", ball);
        GameObject catchGame = Node("Catch", playground.transform);
        catchGame.SetActive(false);
        CatchController catching = Add<CatchController>(catchGame, "ball", ball, "inventoryBall", inventoryBall);
        GameObject swingGame = Node("Swings", playground.transform, typeof(AudioSource));
        GameObject swing = Node("Swing", swingGame.transform);
        SwingsController swings = Add<SwingsController>(swingGame, "playerSpot", Node("Seat", swing.transform).transform, "swing", swing.transform,
            "swingSpeed", 10f, "boostSpeed", 10f, "swingForward", Blank(), "swingBack", Blank());
        GameObject seesawGame = Node("Seesaw", playground.transform, typeof(AudioSource));
        GameObject board = Node("Board", seesawGame.transform);
        SeesawController seesaw = Add<SeesawController>(seesawGame, "playerSpot", Node("Seat", board.transform).transform, "seeSawSpeed", 10f,
            "moveUp", Blank(), "moveDown", Blank());
        // All three games start inactive.
        foreach (GameObject g in new[] { swingGame, seesawGame }) g.SetActive(false);

        GameObject crash = Node("Crash", null, typeof(BoxCollider));
        Node("CrashLog", crash.transform).SetActive(false);
        NeutralEndCrash crasher = Add<NeutralEndCrash>(crash, "crashLogText", Node("CrashText", null, typeof(TextMesh)).GetComponent<TextMesh>(),
            "floor", Node("PlaygroundFloor", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>(), "seesaw", seesawGame, "ball", ballObject, "swings", swingGame,
            "endColorCam", Node("EndColorCamera", null, typeof(Camera)).GetComponent<Camera>(), "originalGlitcher", player.GetComponentInChildren<AnalogGlitch>());
        Npc(crash, null, "FATAL ERROR.");

        GameObject game = Node("MiniGame", playground.transform, typeof(AudioSource));
        game.SetActive(false);
        // The dialogue is built from the game object itself, so the events it makes can sit on it.
        Npc(game, null).ReplaceDialouge(dialogue(game));
        return Add<MiniGameController>(game, "catchController", catching, "swingController", swings, "seesawController", seesaw, "footTap", Blank(),
            "endingMusic", Blank(), "humSrc", playground.GetComponent<AudioSource>(), "curField", field, "singleLetterVisual", letter, "spaceVisual", space,
            "enterVisual", enter, "targetGlitch", player.GetComponentInChildren<AnalogGlitch>(), "swapGameSound", Blank(), "enterSound", Blank(), "crasher", crasher);
    }

    // One of the game's non-public serializable classes, made and filled as the scene file would.
    public static object Data(string type, params object[] fields)
    {
        // The type is looked up by name in the game's assembly. An unknown name gives null, and
        // CreateInstance then throws.
        object o = Activator.CreateInstance(typeof(Player3D).Assembly.GetType(type));
        for (int i = 0; i < fields.Length; i += 2) BootScene.Set(o, (string)fields[i], fields[i + 1]);
        return o;
    }

    public static System.Collections.IList ListOf(string type, params object[] items)
    {
        // The list is typed with the game's class rather than object, so it fits a field of that
        // list type. IList.Add throws for an item of another type.
        var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(Player3D).Assembly.GetType(type)));
        foreach (object o in items) list.Add(o);
        return list;
    }

    // The front door: its NPC (off until someone knocks) opens it and lets the visitor speak; it shakes when knocked on.
    public static GameObject Door()
    {
        GameObject door = Node("Door", null, typeof(BoxCollider), typeof(ObjectShaker), typeof(AudioSource));
        door.transform.position = new Vector3(-27.2f, 1.5f, 10.5f);
        Add<DoorOpen3D>(door, "playerCheck", false, "openSpeed", 2f, "openSound", Blank(), "closeSound", Blank());
        NPC npc = Npc(door, null);
        // The door opens first, and then the visitor's dialogue starts.
        npc.ReplaceDialouge(new List<NPCMessage> { Do<Event_OpenDoor>(door), Do<Event_InitiateDialouge>(door) });
        npc.enabled = false;
        return door;
    }

    // A visitor as CharacterManager3D sends them: the walker (NavMeshAgent, CharacterKnocker3D) holding the character (child 0) who says
    // its line and goes to its quest spot, and a questComponent there.
    public static GameObject Visitor(string name, GameObject door, Vector3 questSpot, string line, Behaviour questComponent = null)
    {
        GameObject root = Node(name + "Walker", null, typeof(AudioSource));
        Add<UnityEngine.AI.NavMeshAgent>(root, "m_Speed", 40f);
        GameObject character = Node(name, root.transform, typeof(Animator), typeof(BoxCollider));
        Npc(character, null);
        Event_GoToQuestSpot spot = Add<Event_GoToQuestSpot>(character, "questPosition", questSpot, "frontDoor", door.GetComponent<DoorOpen3D>(), "questComponent", questComponent);
        var lines = Lines(line);
        // The quest-spot event is appended last, so the visitor says its line before going.
        lines.Add(new NPCMessage { eventToPerform = spot, isEmpty = true, text = "" });
        Add<NPCDialougeCustomizer>(character, "dialougeList", new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = lines } });
        Add<CharacterKnocker3D>(root, "knockOnceClip", Blank(), "knockLoopClip", Blank(), "doorShaker", door.GetComponent<ObjectShaker>(), "doorNPC", door.GetComponent<NPC>());
        // The walker starts inactive.
        root.SetActive(false);
        return root;
    }

    // A character's sprite with its mesh (CharacterGlitch3D) under it, the mesh shown when it glitches.
    public static CharacterGlitch3D GlitchingCharacter(Transform parent)
    {
        GameObject sprite = Node("Sprite", parent, typeof(SpriteRenderer));
        sprite.GetComponent<SpriteRenderer>().sprite = Icon();
        GameObject mesh = Node("Mesh", sprite.transform, typeof(MeshFilter), typeof(MeshRenderer));
        mesh.GetComponent<MeshFilter>().mesh.SetVertices(new List<Vector3> { new Vector3(1f, 1f, 0f), new Vector3(-1f, 1f, 0f), new Vector3(1f, -1f, 0f), new Vector3(-1f, -1f, 0f) });
        return Add<CharacterGlitch3D>(mesh, "glitchTime", 0.5f);
    }

    // The screen tear: the part of the screen (with the camera's picture as its child) that is torn off and moved.
    static RectTransform ScreenTear()
    {
        // The tear sits under a fresh Screen node, with CamTexture as its only child.
        GameObject tear = Node("Tear", Node("Screen").transform, typeof(RectTransform));
        Node("CamTexture", tear.transform);
        tear.SetActive(false);
        return tear.GetComponent<RectTransform>();
    }

    // The house: the music, the glitch manager (its hum, its end-break talk in a shaking box, a glitching character among the loopable
    // characters, glitching furniture, the screen tear) and CharacterManager3D sending the visitors after the given delays; BuddyDialogue3D says its lines.
    public static Game3DGlitchManager House(GameObject[] visitors, float delay, object glitchEvents, params string[] buddyLines)
    {
        Add<MusicController>(Node("Music", null, typeof(AudioSource)));
        GameObject characters = Node("Characters");
        CharacterGlitch3D glitch = GlitchingCharacter(Node("Holder", characters.transform).transform);
        Node("Other", characters.transform).transform.position = new Vector3(3f, 0f, 3f);
        GameObject furniture = Node("Furniture", null, typeof(MeshFilter), typeof(MeshRenderer));
        furniture.GetComponent<MeshFilter>().mesh.SetVertices(new List<Vector3> { new Vector3(1f, 1f, 0f), new Vector3(-1f, -1f, 0f) });
        GlitchShaker3D shaker = Add<GlitchShaker3D>(furniture, "shatterMesh", true);
        GameObject manager = Node("GlitchManager", null, typeof(AudioSource));
        GameObject box = MessageBox("GlitchBox", manager.transform);
        box.AddComponent<MessageBoxBreaker>().enabled = false;
        // Both the text (0) and the box sprite (1) of the container shake.
        for (int i = 0; i < 2; i++) box.transform.GetChild(0).GetChild(i).gameObject.AddComponent<ObjectShaker>();
        var lines = new List<string>();
        for (int i = 0; i < 20; i++) lines.Add("Line " + i + ".");
        Npc(manager, box, lines.ToArray());
        Game3DGlitchManager glitches = Add<Game3DGlitchManager>(manager, "glitchEvents", glitchEvents, "characterGlitches", new List<CharacterGlitch3D> { glitch },
            "glitchables", new List<GlitchShaker3D> { shaker },
            "screenTearParent", ScreenTear(), "narratorBox", Narrator);
        var order = new List<object>();
        // Every visitor is given the same spawn delay.
        foreach (GameObject v in visitors) order.Add(Data("CharacterInfo3D", "character", v, "spawnDelay", delay));
        Add<CharacterManager3D>(Node("Characters3D"), "characterSpawnOrder", ListOf("CharacterInfo3D", order.ToArray()));
        GameObject buddy = Node("Buddy3D");
        Npc(buddy, null, "");
        Add<BuddyDialogue3D>(buddy, "dialouge", buddyLines);
        return glitches;
    }

    // A band member: the walker (NavMeshAgent) holding the character (child 0: NPC, Animator, collider) whose customizer has two chains.
    public static GameObject Member(string name, Vector3 position, string[] chain0, string[] chain1)
    {
        GameObject root = Node(name, null, typeof(UnityEngine.AI.NavMeshAgent));
        root.transform.position = position;
        GameObject character = Node(name, root.transform, typeof(Animator), typeof(BoxCollider));
        Npc(character, null);
        Add<NPCDialougeCustomizer>(character, "dialougeList", new List<NpcDialougeChain> { new NpcDialougeChain { dialogue = Lines(chain0) }, new NpcDialougeChain { dialogue = Lines(chain1) } });
        return character;
    }

    // A room of the chase house (a prefab): furniture spots and its black-and-white look (living and bed rooms), the abyss's Them
    // (child 1) and the object its talk shows (second to last), and the doors as the last child, facing back into the room.
    public static GameObject ChaseRoom(string name, ChaseHouseBuilder.RoomType type, int doors)
    {
        return Host.Prefab(() =>
        {
            GameObject room = Node(name);
            GameObject bw = Node("BlackWhite", room.transform);
            bw.SetActive(false);
            if (type == ChaseHouseBuilder.RoomType.Abyss)
            {
                // Them is child 1, after BlackWhite. Ending is then child 2, second to last before
                // Doors.
                Npc(Node("Them", room.transform), null, "Hello.").gameObject.AddComponent<Event_EnableDisableObject>();
                Node("Ending", room.transform).SetActive(false);
            }
            if (type == ChaseHouseBuilder.RoomType.LivingRoom || type == ChaseHouseBuilder.RoomType.Bedroom)
            {
                GameObject chair = Host.Prefab(() => Node("Chair"));
                Add<ChaseRoomFurniture3D>(room, "furniturePrefabs", new[] { chair }, "minSpawnPos", new Vector3(-2f, 0f, -2f), "maxSpawnPos", new Vector3(2f, 0f, 2f));
                Add<RoomColorShift>(room, "BlackWhiteTransform", bw.transform);
            }
            GameObject all = Node("Doors", room.transform);
            for (int i = 0; i < doors; i++)
            {
                GameObject door = Node("Door" + i, all.transform, typeof(BoxCollider));
                // Doors sit 4 apart along x and 5 ahead in z, and are turned 180° to face back
                // into the room. Three doors sit at x 0, 4 and 8.
                door.transform.localPosition = new Vector3(i * 4f, 0f, 5f);
                door.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                Add<ChaseDoor3D>(door, "myRoomType", type);
            }
            return room;
        });
    }

    // The chase house: the start room (a living room) around the player, the builder with its rooms, chase lines and abyss line,
    // and the buddy's hand (arm root, door arm chunk, arm, sub-arm scaled back from the chunk's stretch, hand spot, hand, hand model
    // with its collider) far behind.
    public static ChaseHouseBuilder ChaseHouse(Player3D player)
    {
        Transform camera = player.transform.GetChild(0);
        // This adds camera children 1 to 7 after the hand holder (0). Child 2 is a message box.
        for (int i = 1; i < 8; i++)
            if (i == 2) MessageBox("ViewBox", camera);
            else Node("View" + i, camera);
        Add<Game3DGlitchManager>(Node("GlitchManager", null, typeof(AudioSource)), "screenTearParent", ScreenTear());
        GameObject living = ChaseRoom("LivingRoom", ChaseHouseBuilder.RoomType.LivingRoom, 3);
        GameObject startHouse = Node("StartHouse");
        // The start room is an instance of the living-room prefab and is the only entry in
        // allRooms.
        GameObject start = UnityEngine.Object.Instantiate(living, startHouse.transform);
        start.name = "StartRoom";
        GameObject endTrigger = Host.Prefab(() =>
        {
            GameObject t = Node("BuddyEndTrigger");
            Npc(t, null);
            t.AddComponent<Event_WaitForTortleyLine>();
            t.AddComponent<Event_InitiateDialouge>();
            t.AddComponent<Event_EnableDisableObject>();
            return t;
        });
        GameObject house = Node("ChaseHouse");
        GameObject box = MessageBox("ChaseBox", house.transform);
        for (int i = 0; i < 2; i++) box.transform.GetChild(0).GetChild(i).gameObject.AddComponent<ObjectShaker>();
        Npc(house, box);
        var lines = new List<NpcDialougeChain>();
        // There are twelve chase chains, "Run 0." to "Run 11.".
        for (int i = 0; i < 12; i++) lines.Add(new NpcDialougeChain { dialogue = Lines("Run " + i + ".") });
        ChaseHouseBuilder builder = Add<ChaseHouseBuilder>(house, "rooms", new[] { living, ChaseRoom("Bedroom", ChaseHouseBuilder.RoomType.Bedroom, 2),
            ChaseRoom("Hallway", ChaseHouseBuilder.RoomType.Hallway, 2), ChaseRoom("Abyss", ChaseHouseBuilder.RoomType.Abyss, 1) },
            "chaseDialouge", lines, "enterAbyssLine", Lines("Welcome home."), "buddyEndTrigger", endTrigger, "allRooms", new List<GameObject> { start });
        builder.tallMan = Node("TallMan", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>();

        GameObject root = Node("ArmRoot");
        // The arm root is placed 200 units behind the origin along z.
        root.transform.position = new Vector3(0f, 0f, -200f);
        GameObject chunk = Node("DoorArm", root.transform, typeof(MeshRenderer));
        GameObject arm = Node("Arm", chunk.transform, typeof(AudioSource));
        GameObject subArm = Node("SubArm", arm.transform);
        // 1 / 14.4 ≈ 0.0694. A z stretch of 14.4 above it multiplies with this to give 1 on the
        // hand spot.
        subArm.transform.localScale = new Vector3(1f, 1f, 1f / 14.4f);
        GameObject model = Node("HandModel", Node("BuddyHand", Node("HandSpot", subArm.transform).transform).transform,
            typeof(ObjectShaker), typeof(AudioSource), typeof(BoxCollider));
        model.AddComponent<BuddyHandCollider>();
        GameObject spiller = Node("Spiller", null, typeof(AudioSource));
        GameObject words = Node("Words", spiller.transform);
        Node("Word", words.transform, typeof(TextMesh));
        words.SetActive(false);
        GameObject black = Node("BlackScreen", null, typeof(MeshRenderer));
        black.SetActive(false);
        GameObject hum = Node("Hum", null, typeof(AudioSource));
        Add<ThemHumController>(hum, "targetNPC", house.GetComponent<NPC>());
        Add<BuddyHandController3D>(arm, "originalThem", Node("Them", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>(), "caughtWords", new[] { "CAUGHT" },
            "spiller", spiller.AddComponent<TextSpiller3D>(), "startRoomPrefab", living, "startHouseTransform", startHouse.transform, "chaseResetPosition", new Vector3(0f, 1.5f, 0f),
            "blackScreen", black, "humController", hum.GetComponent<ThemHumController>(), "doorBreakSound", Blank(), "chaseSound", Blank(), "knockSound", Blank());
        return builder;
    }

    public static GameObject Narrator { get; private set; }

    /// <summary>
    /// Hand reads the live player's hand holder, not the one built by the last Player call.
    /// </summary>
    public static Transform Hand { get { return Player3D.player.transform.GetChild(0).GetChild(0); } }

    // A message box as the scenes hold it: child 0 the container with the text (0), the box sprite (1) and the "house" text (2).
    public static GameObject MessageBox(string name = "MessageBox", Transform parent = null)
    {
        GameObject box = Node(name, parent, typeof(AudioSource));
        GameObject container = Node("Container", box.transform);
        Node("Text", container.transform, typeof(TextMesh), typeof(MeshRenderer));
        Node("Box", container.transform, typeof(SpriteRenderer));
        Node("HouseText", container.transform, typeof(TextMesh), typeof(MeshRenderer));
        Add<MessageBox>(box, "textSound", Blank());
        box.SetActive(false);
        return box;
    }

    public static List<NPCMessage> Lines(params string[] lines)
    {
        var messages = new List<NPCMessage>();
        // Every line gets readSpeed 0.01.
        foreach (string line in lines) messages.Add(new NPCMessage { text = line, readSpeed = 0.01f });
        return messages;
    }

    // An NPC with a box collider that speaks the given lines in the given box (its own if none).
    public static NPC Npc(string name, Vector3 position, GameObject box, params string[] lines)
    {
        GameObject g = Node(name, null, typeof(BoxCollider));
        g.transform.position = position;
        return Npc(g, box, lines);
    }

    public static NPC Npc(GameObject g, GameObject box, params string[] lines)
    {
        // With no box given, the NPC gets its own box as a child.
        if (box == null) box = MessageBox("MessageBox", g.transform);
        NPC npc = Add<NPC>(g, "npcDialouge", Lines(lines));
        npc.MessageBoxObject = box;
        // There is one voice pitch, 1.
        npc.voicePitches = new[] { 1f };
        return npc;
    }

    public static string Shown(GameObject box) { return box.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text; }

    // A key pressed for one frame, as a player taps it.
    public static void Tap(KeyCode key) { Game.Tap(key); }

    public static void Hold(KeyCode key, float seconds) { Game.Hold(key, seconds); }
}
