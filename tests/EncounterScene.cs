// The host's part of a 2.5D battle: the objects the game's 2.5D scene holds for its turn-based encounters (EncounterController with
// its narrator, sounds and spots, the battle camera, the party, the modifier list, game over), built through the engine stand-in as
// the code walks them, and the actors' prefabs. A test: Start(); write the save; Build(actor prefabs, party); Begin(Initiator(...));
// then drive turns (menus by keys, Strike, Rest, Swings and Hit, clip events by name with Event once Holds sees the trigger).
// Other moves go on an actor prefab with Move (friendly) or EnemyMove (enemy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;

public static class EncounterScene
{
    /// <summary>
    /// These hold the most recent scene. Start and Build replace them for every test.
    /// </summary>
    public static EncounterController Controller;
    public static PartyManager Party;
    public static Player2_5D Player;
    public static GameOverController GameOver;
    public static Camera MainCamera;
    public static EncounterInitiator Current;
    public static FriendlyStatUpdater[] Stats;
    public static Transform EnemySpots;

    // A new run of the program whose save is open and equipment table built, as the 2.5D scene's objects do when they wake,
    // so that a test can write the save the scene then loads.
    public static void Start()
    {
        Game.Start();
        SecureSaveSetup.Unlock();
        // The equipment table exists before a test writes equipment names into the save.
        new GameObject("EquipmentManager").AddComponent<EquipmentManager>();
    }

    public static void Set(object target, string field, object value) { BootScene.Set(target, field, value); }

    public static T Get<T>(object target, string field) { return Game.Get<T>(target, field); }

    // Whether the code has set this trigger and nothing has reset it: the test then plays the clip's events by name.
    public static bool Holds(Animator animator, string trigger) { return Host.Triggered(animator, trigger); }

    // Calls an animation event (a method the clip names) as the Animator would.
    public static void Event(Component target, string method, params object[] args)
    {
        // The walk goes from the runtime type up through its base classes, one level at a time
        // (DeclaredOnly). The most derived match wins, so an override or hiding method is called
        // rather than the base's.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length);
            if (m == null) continue;
            // A missing parameter with no default yields DBNull.Value, and Invoke then throws.
            m.Invoke(target, args.Concat(m.GetParameters().Skip(args.Length).Select(p => p.DefaultValue)).ToArray());
            return;
        }
        // No class in the chain declares the method.
        throw new MissingMethodException(target.GetType().Name, method);
    }

    /// <summary>
    /// The clip is mono at 44100 Hz, so 0.2 s is 8820 samples (the cast truncates).
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 0.2f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    // A blank clip for each sound the component's own class holds (missing art).
    public static void Sounds(Component c)
    {
        // Only non-public fields declared on the component's own class are filled, so a base
        // class's clips stay null.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(c, Clip(f.Name));
    }

    /// <summary>
    /// A 4×4 texture at 16 pixels per unit makes a 0.25-unit square, pivoted at its centre.
    /// </summary>
    public static Sprite Blank() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 16); }

    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        GameObject g = new GameObject(name);
        // worldPositionStays is false, so a new node sits at its parent's origin.
        if (parent != null) g.transform.SetParent(parent, false);
        foreach (Type c in components) g.AddComponent(c);
        return g;
    }

    public static TextMesh Text(string name, Transform parent) { return Node(name, parent, typeof(MeshRenderer)).AddComponent<TextMesh>(); }

    public static NPCMessage Line(string text, NPC_Event e = null)
    {
        // readSpeed 0.01 makes the lines type out quickly.
        return new NPCMessage { text = text, readSpeed = 0.01f, isObject = true, eventToPerform = e };
    }

    public static NpcDialougeChain Chain(params NPCMessage[] lines) { return new NpcDialougeChain { dialogue = lines.ToList() }; }

    // A message box as the scene holds it: the box, its text, background and "house" text; shown when a line starts.
    public static GameObject MessageBox(string name, Transform parent)
    {
        GameObject box = Node(name, parent, typeof(AudioSource));
        Transform container = Node("Container", box.transform).transform;
        Text("Text", container);
        Node("Background", container, typeof(SpriteRenderer));
        Text("HouseText", container);
        // MessageBox is added after its children exist, while the box is still active, so its
        // Awake finds them. The box is hidden after that.
        box.AddComponent<MessageBox>();
        box.SetActive(false);
        return box;
    }

    public static NPC Speaker(GameObject g, bool ownBox = true)
    {
        NPC npc = g.AddComponent<NPC>();
        // With ownBox false the box has no parent, as the narrator's box does.
        npc.MessageBoxObject = MessageBox("EncounterBox", ownBox ? g.transform : null);
        npc.voicePitches = new[] { 1f, 1f };
        return npc;
    }

    // Steps frames until the narrator and every speaker has said its lines, pressing Space to go on after each one.
    public static void ReadAll(float seconds = 20f)
    {
        // Each Skip takes two frames, so t advances two frames per line. The loop stops as soon as
        // no NPC is talking, and seconds is only a cap.
        for (float t = 0; t < seconds && Talking(); t += 2 * Game.Frame) Skip();
    }

    /// <summary>
    /// FindObjectsOfType sees only active objects, so a speaker on an inactive object never counts
    /// as talking.
    /// </summary>
    public static bool Talking() { return UnityEngine.Object.FindObjectsOfType<NPC>().Any(n => n.initiated); }

    public static void Skip() { Tap(KeyCode.Space); }

    /// <summary>
    /// Press and release are each held for one frame, so key-down and key-up land in separate
    /// frames.
    /// </summary>
    public static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Step(Game.Frame);
        Host.Release(key);
        Host.Step(Game.Frame);
    }

    public static void Run(float seconds, Func<bool> until = null)
    {
        // until is checked before every step, so nothing steps if it already holds. Running out of
        // time is not an error, and callers assert afterwards.
        for (float t = 0; t < seconds && (until == null || !until()); t += Game.Frame) Host.Step(Game.Frame);
    }

    static GameObject Effect(string name, params Type[] components) { return Host.Prefab(() => Node(name, null, components)); }

    static GameObject DamageText() { return Host.Prefab(() => { GameObject g = Node("DamageText", null, typeof(Rigidbody), typeof(DamageNumber)); g.AddComponent<TextMesh>(); return g; }); }

    static GameObject HealParticle()
    {
        return Host.Prefab(() =>
        {
            GameObject g = Node("HealParticle", null);
            Text("Number", g.transform);
            Node("Particles", g.transform, typeof(ParticleSystem));
            g.AddComponent<HealVisual>();
            return g;
        });
    }

    // The parts every battle actor has: sprite, animator, sound, box, modifiers with their icon, spotlight, effects.
    static GameObject Actor(string name)
    {
        GameObject g = Node(name, null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider));
        g.GetComponent<SpriteRenderer>().sprite = Blank();
        ModifierController modifiers = g.AddComponent<ModifierController>();
        modifiers.iconViewer = Node("ModifierIcon", g.transform, typeof(SpriteRenderer)).AddComponent<ModifierIcon>();
        return g;
    }

    static void ActorParts(EncounterActor actor, float fp)
    {
        GameObject spotlight = Node("Spotlight", actor.transform);
        Text("Name", Node("Arrow", spotlight.transform, typeof(SpriteRenderer)).transform);
        // The spotlight stays hidden until the actor is targeted, and the targeting tests read its
        // activeSelf.
        spotlight.SetActive(false);
        actor.mySpotlightMask = spotlight;
        Set(actor, "startFriendshipPoints", fp);
        // Start and current FP are equal, so a prefab starts full.
        Set(actor, "currentFriendshipPoints", fp);
        Set(actor, "healthParticlePrefab", HealParticle());
        Set(actor, "damageTextPrefab", DamageText());
        Set(actor, "hitParticles", Effect("HitParticles", typeof(ParticleSystem)));
    }

    // A party member's battle actor (prefab): the menu it opens on its turn, its block key sign and its moves.
    // basic, special: names of plain tap moves; other moves are added with Move.
    public static GameObject Friend(string name, float fp, bool friendo = false, int baseDamage = 10, string basic = "Bonk", string special = "Kick",
        Type basicType = null)
    {
        return Host.Prefab(() =>
        {
            GameObject g = Actor(name);
            FriendlyEncounterActor actor = g.AddComponent<FriendlyEncounterActor>();
            ActorParts(actor, fp);
            // This is the height HealVisual's centre position is checked against.
            actor.centerHeight = 1f;
            Set(actor, "isFriendo", friendo);
            // Friendo gets no speaker of its own. The other members do.
            if (!friendo) Speaker(g);
            GameObject block = Node("BlockButton", g.transform, typeof(SpriteRenderer));
            Text("Key", block.transform);
            Set(actor, "blockButton", block);
            Set(actor, "blockIndicator", Effect("BlockIndicator", typeof(SpriteRenderer)));
            Set(actor, "blockParticles", Effect("BlockParticles", typeof(ParticleSystem)));
            Set(actor, "profilePicture", Blank());
            Set(actor, "hurtSprite", Blank());
            Set(actor, "exitDialougeA", new List<NPCMessage> { Line("See you, [PLAYER].") });
            Set(actor, "exitDialougeB", new List<NPCMessage> { Line("I need a break.") });

            GameObject menu = Node("MoveSelection", g.transform, typeof(Animator));
            // The option order is Basic, Special, Rest. Rest taps S twice and Use taps S once,
            // relying on this order. MenuText reads the children by index, with Title fourth.
            foreach (string option in new[] { "Basic", "Special", "Rest" })
            {
                Transform o = Node(option, menu.transform).transform;
                Node("Highlight", o, typeof(SpriteRenderer));
                Text("Name", o);
                if (option == "Special") Text("Cooldown", Node("CooldownBox", o, typeof(SpriteRenderer)).transform);
            }
            Text("Title", menu.transform);
            actor.moveSelectionWindow = menu.AddComponent<MoveSelectionController>();
            // MenuOpen treats the turn's menu as open only once it is active.
            menu.SetActive(false);

            actor.basicAttack = Move(g, basic, baseDamage, basicType);
            // A special hits for twice the base damage. When special is null there is none.
            if (special != null) actor.specialAttack = Move(g, special, baseDamage * 2);
            return g;
        });
    }

    // A plain move on a friendly actor: target one enemy, walk up, tap the shown key (Tap_Single).
    public static FriendlyEncounterMove Move(GameObject actor, string name, int baseDamage, Type type = null)
    {
        FriendlyEncounterMove move = (FriendlyEncounterMove)actor.AddComponent(type ?? typeof(FriendlyEncounterMove));
        Set(move, "moveName", name);
        Set(move, "baseDamage", baseDamage);
        // A critical tap doubles the damage, so 10 becomes 20.
        Set(move, "criticalDamage", baseDamage * 2);
        Set(move, "cooldown", 4);
        Set(move, "eventType", Enum.Parse(typeof(FriendlyEncounterMove).GetNestedType("EVENT_TYPE", BindingFlags.NonPublic), "Tap_Single"));
        Set(move, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Enemy);
        Sounds(move);
        // Each move gets its own prompt, named after the move.
        GameObject button = Node("ButtonBox_" + name, actor.transform, typeof(SpriteRenderer), typeof(Animator));
        Text("Key", button.transform);
        button.SetActive(false);
        Set(move, "buttonBox", button);
        return move;
    }

    // An enemy's battle actor (prefab) with a basic move that walks up to its target (the test plays the move's clip events).
    public static GameObject Enemy(string name, float meter, int baseDamage = 10, params string[] intro)
    {
        return Host.Prefab(() =>
        {
            GameObject g = Actor(name);
            EnemyEncounterActor actor = g.AddComponent<EnemyEncounterActor>();
            // Enemies start at 0. Their meter fills toward maxFriendshipMeter.
            ActorParts(actor, 0f);
            actor.centerHeight = 1f;
            Speaker(g);
            Set(actor, "maxFriendshipMeter", meter);
            Set(actor, "introDialouge", intro.Select(l => Line(l)).ToList());
            Set(actor, "exitDialouge", new List<NPCMessage> { Line("Fine, friends.") });
            actor.basicAttack = EnemyMove(g, "Shove", baseDamage);
            return g;
        });
    }

    // A move on an enemy actor that walks up to its target (the base move: its clip's events hit and end it).
    public static EnemyEncounterMove EnemyMove(GameObject actor, string name, int baseDamage, Type type = null, int cooldown = 0)
    {
        EnemyEncounterMove move = (EnemyEncounterMove)actor.AddComponent(type ?? typeof(EnemyEncounterMove));
        Set(move, "moveName", name);
        // Enemy moves walk to the friendly side.
        Set(move, "movePosition", FriendlyEncounterMove.MOVE_POSITION.Friendly);
        move.baseDamage = baseDamage;
        move.cooldown = cooldown;
        Sounds(move);
        return move;
    }

    /// <summary>
    /// These are the turns each modifier lasts. Tests check cooldowns against them, for example
    /// Good_Vibes 3, which becomes 2 after one turn.
    /// </summary>
    static readonly (Modifier.MODIFIER, Modifier.MODIFIER_TYPE, int)[] Modifiers =
    {
        (Modifier.MODIFIER.Good_Vibes, Modifier.MODIFIER_TYPE.BUFF, 3), (Modifier.MODIFIER.Kudos, Modifier.MODIFIER_TYPE.BUFF, 2),
        (Modifier.MODIFIER.Muscle_Memory, Modifier.MODIFIER_TYPE.BUFF, 3), (Modifier.MODIFIER.Decently_Healthy, Modifier.MODIFIER_TYPE.BUFF, 2),
        (Modifier.MODIFIER.Emotional_Barrier, Modifier.MODIFIER_TYPE.BUFF, 3), (Modifier.MODIFIER.Positive_Attitude, Modifier.MODIFIER_TYPE.BUFF, 3),
        (Modifier.MODIFIER.Existential_Crisis, Modifier.MODIFIER_TYPE.DEBUFF, 3), (Modifier.MODIFIER.Awkward_Silence, Modifier.MODIFIER_TYPE.DEBUFF, 2),
        (Modifier.MODIFIER.Unconditional_Love, Modifier.MODIFIER_TYPE.DEBUFF, 2), (Modifier.MODIFIER.Insecure, Modifier.MODIFIER_TYPE.DEBUFF, 3),
        (Modifier.MODIFIER.Butterflies, Modifier.MODIFIER_TYPE.DEBUFF, 3), (Modifier.MODIFIER.Dumb_And_Dizzy, Modifier.MODIFIER_TYPE.DEBUFF, 3),
        (Modifier.MODIFIER.Stinky, Modifier.MODIFIER_TYPE.DEBUFF, 3),
    };

    static void ModifierList()
    {
        var list = new List<Modifier>();
        foreach (var (mod, type, turns) in Modifiers)
        {
            Modifier m = new Modifier { modifier = mod, buffType = type };
            // Good_Vibes becomes "GOOD VIBES", the form the narrator's lines use.
            Set(m, "modifierName", mod.ToString().Replace('_', ' ').ToUpper());
            Set(m, "modifierIconFrames", new List<Sprite> { Blank(), Blank() });
            Set(m, "turnCount", turns);
            list.Add(m);
        }
        GameObject g = new GameObject("ModifierList");
        // Unity delays Awake on an inactive object until it is activated, so the list is set
        // before Awake reads it. Party, camera, palettes, encounter and game over are built the
        // same way.
        g.SetActive(false);
        Set(g.AddComponent<global::ModifierList>(), "modifiers", list);
        g.SetActive(true);
    }

    // The map party: Friendo (the player) and the members, each with its follower and its saved health.
    static void PartyMembers(params (string name, FriendlyEncounterActorInfo.CharacterID id, int hp)[] members)
    {
        GameObject party = new GameObject("Party");
        party.SetActive(false);
        Party = party.AddComponent<PartyManager>();
        Set(Party, "blackBars", Node("PartyBars", party.transform.parent));
        Set(Party, "partyMenu", Node("PartyMenu", null));
        Party.transform.position = new Vector3(0f, 0f, 0f);
        for (int i = 0; i < members.Length; i++)
        {
            GameObject m = Node(members[i].name, party.transform, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider));
            // Members are placed 1.5 apart going left: x 0, -1.5, -3.
            m.transform.position = new Vector3(-1.5f * i, 0.5f, 0f);
            PartyFollower follower = m.AddComponent<PartyFollower>();
            follower.ID = members[i].id;
            follower.originalPos = m.transform.position;
            PartyMember member = m.AddComponent<PartyMember>();
            Set(member, "maxHealth", members[i].hp);
            Set(member, "currentHealth", members[i].hp);
            foreach (string s in new[] { "healthySprite", "hurtSprite", "dyingSprite" }) Set(member, s, Blank());
            member.charInterpolater = m.AddComponent<CharacterSpriteInterpolater>();
            // Entry 0 is the player, so it alone gets the Player tag, body and Player2_5D.
            if (i == 0)
            {
                Node("Sprite", m.transform, typeof(SpriteRenderer));
                m.tag = "Player";
                Rigidbody body = m.AddComponent<Rigidbody>();
                // A body without gravity and frozen on all axes is never moved by physics.
                body.useGravity = false;
                body.constraints = RigidbodyConstraints.FreezeAll;
                Player = m.AddComponent<Player2_5D>();
                Set(Player, "buddyBox", MessageBox("BuddyBox", m.transform).GetComponent<MessageBox>());
                Set(Player, "partyMenu", Get<GameObject>(Party, "partyMenu"));
            }
        }
        party.SetActive(true);
    }

    // The battle camera with the parts the encounter and the game over read.
    static void BattleCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.SetActive(false);
        cam.tag = "MainCamera";
        MainCamera = cam.AddComponent<Camera>();
        cam.AddComponent<ObjectShaker>();
        cam.AddComponent<AnalogGlitch>();
        cam.AddComponent<MatrixBlender>();
        cam.AddComponent<PerspectiveSwitcher>();
        Transform bars = Node("BlackBars", cam.transform).transform;
        Node("EscapeReminder", Node("Bottom", bars, typeof(SpriteRenderer)).transform, typeof(SpriteRenderer)).SetActive(false);
        Text("Text", Node("Top", bars, typeof(SpriteRenderer)).transform);
        Set(cam.AddComponent<PartyCameraFollower>(), "blackBars", bars);
        EncounterCameraController battle = cam.AddComponent<EncounterCameraController>();
        Set(battle, "blackBars", bars);
        // The battle camera stays off until an encounter turns it on.
        battle.enabled = false;
        cam.SetActive(true);
    }

    public static FriendlyStatUpdater StatPanel(int i, Transform parent)
    {
        GameObject panel = Node("Stats" + i, parent);
        GameObject portrait = Node("Portrait", panel.transform, typeof(SpriteRenderer), typeof(CharacterSpriteInterpolater));
        Text("Name", portrait.transform);
        Node("Highlight", portrait.transform, typeof(SpriteRenderer)).SetActive(false);
        GameObject bars = Node("Bars", panel.transform);
        Text("FP", bars.transform);
        Node("Health", bars.transform, typeof(SpriteRenderer));
        Node("Shield", bars.transform, typeof(SpriteRenderer)).SetActive(false);
        return panel.AddComponent<FriendlyStatUpdater>();
    }

    // Builds the scene; the first frame runs Awake/Start of everything (stat panels included) before a battle begins.
    // Each party entry: (name, character id, saved FP); the actors prefabs are found by id in actors.
    public static void Build(GameObject[] actors, params (string name, FriendlyEncounterActorInfo.CharacterID id, int hp)[] members)
    {
        // This must name one of the palettes below.
        ZPlayerPrefs.SetString("Player_Color", "red");
        GameObject palettes = new GameObject("EnvironmentSpriteFactory");
        palettes.SetActive(false);
        Set(palettes.AddComponent<EnvironmentSpriteFactory>(), "environmentPalettes", new List<SpritePaletteData>
        {
            new SpritePaletteData { colorName = "red", Colors = new List<ColorSwapPair>(), cameraColor = Color.gray, favoriteColor = Color.red },
            new SpritePaletteData { colorName = "blackwhite", Colors = new List<ColorSwapPair>(), cameraColor = Color.gray, favoriteColor = Color.white },
        });
        palettes.SetActive(true);
        ModifierList();
        BattleCamera();
        new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>();
        PartyMembers(members);

        GameObject encounter = new GameObject("EncounterController", typeof(AudioSource), typeof(BoxCollider));
        encounter.SetActive(false);
        Controller = encounter.AddComponent<EncounterController>();
        Speaker(encounter, false);
        Set(encounter.AddComponent<EncounterNarratorController>(), "npcEventComponents", new List<Component>());
        Sounds(encounter.AddComponent<EncounterSoundManager>());

        Transform friendlySpots = Node("FriendlySpots", encounter.transform).transform;
        // The friendly spots sit at x -3, -3.75, -4.5 and z -1, 0, 1.
        for (int i = 0; i < 3; i++) Node("Spot" + i, friendlySpots).transform.localPosition = new Vector3(-3f - 0.75f * i, 0f, -1f + i);
        Node("Enemies", encounter.transform);
        EnemySpots = Node("EnemySpots", encounter.transform).transform;
        // Three near spots (x 2.5 to 3.5) and two farther ones (x 5, 5.5).
        Vector3[] spots = { new Vector3(2.5f, 0f, -1f), new Vector3(3f, 0f, 0f), new Vector3(3.5f, 0f, 1f), new Vector3(5f, 0f, -0.5f), new Vector3(5.5f, 0f, 0.5f) };
        foreach (Vector3 p in spots) Node("EnemySpot", EnemySpots).transform.localPosition = p;
        Controller.enemyPositionParent = EnemySpots;
        Controller.DogSpot = Node("DogSpot", encounter.transform).transform;
        Controller.battleCam = MainCamera.GetComponent<EncounterCameraController>();
        Controller.battleDarkness = Node("Darkness", null, typeof(SpriteRenderer));
        // Alpha 0 keeps the darkness invisible until a battle.
        Controller.battleDarkness.GetComponent<SpriteRenderer>().color = new Color(0.0745f, 0.0745f, 0.0745f, 0f);
        Set(Controller, "screenBreak", Node("ScreenBreak", null));

        GameObject transition = Node("EncounterTransition", null, typeof(Animator), typeof(AudioSource));
        transition.AddComponent<EncounterTransition>();
        Set(Controller, "encounterTransitionUI", transition);
        Set(Controller, "encounterTransitionSound", Clip("Transition"));

        Set(Controller, "friendlyActors", actors.Select(a => new FriendlyEncounterActorInfo
        {
            characterID = (FriendlyEncounterActorInfo.CharacterID)Enum.Parse(typeof(FriendlyEncounterActorInfo.CharacterID), a.name.ToUpper()),
            actor = a
        }).ToArray());
        GameObject statsParent = Node("BattleStats", null);
        // There is one stat panel for each of the three party slots.
        Stats = Enumerable.Range(0, 3).Select(i => StatPanel(i, statsParent.transform)).ToArray();
        Set(Controller, "friendlyStatProfiles", Stats);
        encounter.SetActive(true);

        GameObject over = new GameObject("GameOver", typeof(AudioSource));
        over.SetActive(false);
        GameOver = over.AddComponent<GameOverController>();
        Speaker(over);
        SpriteRenderer white = Node("WhiteFade", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        white.gameObject.SetActive(false);
        Set(GameOver, "whiteFade", white);
        Set(GameOver, "gameOverParts", new List<GameObject> { Node("GameOverText", null, typeof(SpriteRenderer)) });
        Set(GameOver, "buddyResponses", new List<NpcDialougeChain> { Chain(Line("Oof.")) });
        // The second prompt line runs the GameOverController itself as its event.
        Set(GameOver, "gameOverPrompt", new List<NPCMessage> { Line("Try again?"), Line("", GameOver) });
        Set(GameOver, "gameOverMusic", Clip("GameOverMusic", 5f));
        Set(GameOver, "deathSound", Clip("Death"));
        over.SetActive(true);
        // The game over text is hidden only after Awake has run with it active.
        Get<List<GameObject>>(GameOver, "gameOverParts")[0].SetActive(false);
        Host.Step(Game.Frame);
    }

    // An initiator on the map as the scene places it: the wandering actor as its first child, the enemy it brings and who joins it.
    public static EncounterInitiator Initiator(string id, GameObject enemy, EnemyActorSetting.BATTLE_POSITION position = EnemyActorSetting.BATTLE_POSITION.Front_Middle,
        params EnemyActorSetting[] others)
    {
        GameObject g = new GameObject(enemy.name);
        g.SetActive(false);
        g.transform.position = new Vector3(3f, 0f, 0f);
        // The map actor must be the first child, because Wanderer reads GetChild(0).
        Node("MapActor", g.transform, typeof(SpriteRenderer)).transform.localPosition = Vector3.zero;
        EncounterInitiator initiator = g.AddComponent<EncounterInitiator>();
        initiator.encounterID = id;
        initiator.originalActor = enemy;
        initiator.originalPosition = position;
        initiator.enemyActors = others.ToList();
        initiator.battleMusic = Clip("BattleMusic", 5f);
        initiator.originalMusic = Clip("MapMusic", 5f);
        initiator.customFightPosition = new Vector3(0f, 0f, 0f);
        // The respawn spots are at x -1 and -2 on the map.
        initiator.memberARespawnPos = new Vector3(-1f, 0.5f, 0f);
        initiator.memberBRespawnPos = new Vector3(-2f, 0.5f, 0f);
        initiator.postFightNPC = Speaker(Node("Passerby", null));
        initiator.postFightNPC.ReplaceDialouge(new List<NPCMessage> { Line("Nice fight.") });
        g.SetActive(true);
        return initiator;
    }

    // The narrator's chains the initiator brings to its battle, each played before the turn it names.
    public static EncounterNarratorEvents Narration(EncounterInitiator initiator, params NarratorEvent[] events)
    {
        // Inactive, so the events are in place before EncounterNarratorEvents' Awake.
        initiator.gameObject.SetActive(false);
        EncounterNarratorEvents narration = initiator.gameObject.AddComponent<EncounterNarratorEvents>();
        Set(narration, "narratorEvents", events.ToList());
        initiator.gameObject.SetActive(true);
        return narration;
    }

    public static NarratorEvent Before(NarratorEvent.TurnEvent turn, int count, params NPCMessage[] lines)
    {
        return new NarratorEvent { turnEvent = turn, turnCount = count, chain = Chain(lines) };
    }

    // A dialogue event as a scene holds it on the object whose lines run it, its serialized fields set.
    public static T On<T>(GameObject holder, params (string field, object value)[] fields) where T : NPC_Event
    {
        T e = holder.AddComponent<T>();
        foreach (var f in fields) Set(e, f.field, f.value);
        return e;
    }

    // The initiator's actor on the map as the 2.5D scene holds it: it walks its path (the nodes' positions and facings), its vision box
    // (a trigger of the given size round it) notices the player, shows "!" and turns it into the chaser it carries.
    public static GameObject Wanderer(EncounterInitiator initiator, float walkSpeed, Vector3 sight, params (Vector3 at, EnemyPathNode.Direction dir)[] path)
    {
        GameObject actor = initiator.transform.GetChild(0).gameObject;
        actor.name = initiator.name;
        initiator.gameObject.SetActive(false);
        foreach (Type c in new[] { typeof(Animator), typeof(AudioSource), typeof(BoxCollider), typeof(UnityEngine.AI.NavMeshAgent), typeof(ObjectShaker) }) actor.AddComponent(c);
        Transform nodes = Node("Path", initiator.transform).transform;
        foreach (var n in path)
        {
            GameObject node = Node("Node", nodes);
            node.AddComponent<EnemyPathNode>().newDir = n.dir;
            node.transform.position = n.at;
        }
        Transform vision = Node("Vision", actor.transform).transform;
        GameObject box = Node("Sight", vision);
        box.AddComponent<BoxCollider>().isTrigger = true;
        box.GetComponent<BoxCollider>().size = sight;
        EnemyVisionController seeing = box.AddComponent<EnemyVisionController>();
        Set(seeing, "noticeIcon", Node("Notice", actor.transform, typeof(SpriteRenderer)));
        Set(seeing, "chaserSprite", Node("ChaserSprite", actor.transform, typeof(SpriteRenderer)));
        // The notice icon and chaser sprite stay hidden until the player is seen.
        Get<GameObject>(seeing, "noticeIcon").SetActive(false);
        Get<GameObject>(seeing, "chaserSprite").SetActive(false);
        EnemyWander wander = actor.AddComponent<EnemyWander>();
        Set(wander, "pathController", nodes);
        Set(wander, "walkSpeed", walkSpeed);
        Set(wander, "visionBox", vision);
        // The chaser stays off until the vision box notices the player.
        actor.AddComponent<EnemyChaser>().enabled = false;
        initiator.gameObject.SetActive(true);
        return actor;
    }

    public static EnemyActorSetting Other(GameObject enemy, EnemyActorSetting.BATTLE_POSITION position)
    {
        return new EnemyActorSetting { actorInstance = enemy, position = position, leaveMessage = new List<NPCMessage> { Line("Bye.") } };
    }

    // Starts a battle as a touch on the map does (the initiator on the map for a frame first), then steps through the transition (the animation's ForceSetupEncounter event each
    // frame it plays) and the 1.75 s set-up until the first turn has begun.
    public static void Begin(EncounterInitiator initiator, bool playerFirst = false)
    {
        Current = initiator;
        // The initiator spends one frame on the map before the battle starts.
        Host.Step(Game.Frame);
        Controller.InitiateEncounter(initiator, playerFirst);
        EncounterTransition transition = Get<GameObject>(Controller, "encounterTransitionUI").GetComponent<EncounterTransition>();
        // If the transition trigger was never set, this fails at once instead of timing out later.
        if (!Holds(transition.GetComponent<Animator>(), "transition")) throw new InvalidOperationException("The battle did not start its transition.");
        transition.ForceSetupEncounter();
        // Three seconds covers the 1.75 s set-up. settingEncounter clears when the first turn
        // begins.
        Run(3f, () => !EncounterController.settingEncounter);
    }

    // The game logged no error: the first one in full otherwise.
    public static void NoErrors() { Xunit.Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Take(2))); }

    // The song the music controller is changing to.
    public static AudioClip Music() { return (AudioClip)typeof(MusicController).GetField("targetSong", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }

    // Steps until the enemy's move has walked up and set its intro trigger; false if it did not within the time.
    public static bool Swings(EnemyEncounterActor enemy, EnemyEncounterMove move = null, float seconds = 3f)
    {
        // The trigger name keeps spaces: "Shove" becomes "move_shove_intro" and "Friend Punch"
        // becomes "move_friend punch_intro".
        string intro = "move_" + (move ?? enemy.basicAttack).GetMoveName().ToLower() + "_intro";
        Run(seconds, () => Holds(enemy.GetComponent<Animator>(), intro));
        return Holds(enemy.GetComponent<Animator>(), intro);
    }

    // An enemy's plain move once it has swung: its clip's events hit the target and end the move.
    public static void Hit(EnemyEncounterActor enemy)
    {
        // PerformDamage comes before EndMove, as in the clip.
        Event(enemy.basicAttack, "PerformDamage");
        Event(enemy.basicAttack, "EndMove");
    }

    // The member whose menu is open picks its basic move and the highlighted enemy; once it has walked up and set the intro
    // trigger, the plain move's clip events hit and end the move.
    public static void Strike(FriendlyEncounterActor friend)
    {
        Run(2f, () => MenuOpen(friend));
        // The first Space picks the highlighted basic move and the second confirms the highlighted
        // enemy.
        Tap(KeyCode.Space);
        Tap(KeyCode.Space);
        string intro = "move_" + friend.basicAttack.GetMoveName().ToLower() + "_intro";
        Run(3f, () => Holds(friend.GetComponent<Animator>(), intro));
        if (!Holds(friend.GetComponent<Animator>(), intro)) throw new InvalidOperationException(friend.name + " did not begin its move.");
        Event(friend.basicAttack, "PerformDamage");
        Event(friend.basicAttack, "EndMove");
    }

    // The member whose menu is open picks REST.
    public static void Rest()
    {
        Run(4f, () => Friends.Any(MenuOpen));
        // From Basic, two S taps land on Rest, the third option.
        Tap(KeyCode.S);
        Tap(KeyCode.S);
        Tap(KeyCode.Space);
    }

    public static List<FriendlyEncounterActor> Friends { get { return Controller.friendlyTeam; } }

    /// <summary>
    /// A null actor counts as closed. activeInHierarchy also treats a hidden parent as closed.
    /// </summary>
    public static bool MenuOpen(FriendlyEncounterActor actor) { return actor != null && actor.moveSelectionWindow.gameObject.activeInHierarchy; }

    /// <summary>
    /// The true argument includes inactive children, so hidden text is read too.
    /// </summary>
    public static string MenuText(FriendlyEncounterActor actor, int child) { return actor.moveSelectionWindow.transform.GetChild(child).GetComponentsInChildren<TextMesh>(true).First().text; }
}
