// The 2.5D overworld around Player2_5D: the party scene (PartyScene, build index 4) loaded from a save, then the rooms, props,
// puzzles and set pieces a test adds to it, each with the components and serialized fields its scene holds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.StandIn;

public static class WorldScene
{
    public static Player2_5D Player { get { return Player2_5D.player; } }

    // A new run in the party scene (with what build adds to it) and the player standing free to move and collide.
    public static void Enter(Action save = null, Action build = null)
    {
        PartyScene.Load(save, PartyScene.BuildIndex, build);
        // The 0.4 s run leaves the loaded player free to move and collide before the test acts.
        Game.Run(0.4f);
    }

    public static GameObject Thing(string name, Vector3 position, Transform parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        // The parent is set first and the world position after it, so position is in world
        // coordinates whatever the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.position = position;
        // Activation comes last. Components added while the object is inactive get their Awake
        // only when it is activated.
        g.SetActive(active);
        return g;
    }

    // A box collider of the size, solid or a trigger.
    public static BoxCollider Solid(GameObject g, Vector3 size, bool trigger = false)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // A component with its serialized fields set as the scene holds them (name, value, ...).
    public static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        // On an active object Unity runs Awake inside AddComponent, before the fields below are
        // set.
        T c = g.AddComponent<T>();
        // Fields come in name/value pairs. An odd count throws on the last name.
        for (int i = 0; i < fields.Length; i += 2) BootScene.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    // Someone (or something) to talk to, with its message box as first child.
    public static NPC Npc(GameObject g, params NPCMessage[] lines)
    {
        return PartyScene.Talker(g, PartyScene.Box("MessageBox", g.transform), lines);
    }

    public static MessageBox BoxOf(NPC npc) { return npc.MessageBoxObject.GetComponent<MessageBox>(); }

    public static NPCMessage Line(string text, NPC_Event e = null) { return PartyScene.Message(text, e); }

    public static Sprite Blank(string name)
    {
        // A 1×1 texture at 16 pixels per unit is 1/16 unit wide, with its pivot at bottom centre.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0f), 16f);
        sprite.name = name;
        return sprite;
    }

    public static void Hold(KeyCode key, float seconds) { Game.Hold(key, seconds); }

    // The room's darkness over the scene, its lantern (child 0, with its light) off.
    public static GameObject Darkness()
    {
        GameObject darkness = Thing("Darkness", Vector3.zero);
        darkness.AddComponent<SpriteRenderer>();
        GameObject lantern = Thing("Lantern", Vector3.zero, darkness.transform, false);
        Thing("Light", Vector3.zero, lantern.transform);
        Add<DarknessController>(darkness, "playerDarkness", Thing("PlayerDarkness", Vector3.zero).AddComponent<SpriteRenderer>());
        return lantern;
    }

    // A 2.5D room as its CameraController keeps it (the save's room ID).
    public static GameObject Room(string name, int id, bool active = true)
    {
        GameObject room = Thing(name, Vector3.zero, null, active);
        Add<CameraController>(room, "is2_5D", true).roomID = id;
        return room;
    }

    // The main camera's party follower with its two black bars, the perspective switcher and its matrix blender.
    public static PartyCameraFollower Follower()
    {
        GameObject camera = Camera.main.gameObject;
        GameObject bars = Thing("BlackBars", Vector3.zero, camera.transform);
        Thing("Bottom", Vector3.zero, bars.transform);
        Thing("Top", Vector3.zero, bars.transform);
        camera.AddComponent<MatrixBlender>();
        camera.AddComponent<PerspectiveSwitcher>();
        return Add<PartyCameraFollower>(camera, "blackBars", bars.transform);
    }

    // An NPC's dialogue customizer with its chains, chain i read while its save says i.
    public static NPCDialougeCustomizer Customizer(GameObject g, params string[] chains)
    {
        NPCDialougeCustomizer customizer = g.AddComponent<NPCDialougeCustomizer>();
        customizer.dialougeList = chains.Select(c => new NpcDialougeChain { dialogue = new List<NPCMessage> { Line(c) } }).ToList();
        customizer.specificItemInteraction = new List<Usable>();
        return customizer;
    }

    // The player's slash (child of the player, in front of it): its hit box is on only while the slash animation plays.
    public static SlashController Slasher()
    {
        // The slash is a child of the player, so it follows the player. It sits 0.65 up and 0.6
        // ahead, matching the props' height.
        GameObject slash = Thing("Slash", Player.transform.position + new Vector3(0f, 0.65f, 0.6f), Player.transform);
        slash.AddComponent<Animator>();
        // The hit box is a 1.6 × 1 × 0.6 trigger and starts off.
        Solid(slash, new Vector3(1.6f, 1f, 0.6f), true).enabled = false;
        return slash.AddComponent<SlashController>();
    }

    // Left Shift; the slash animation turns the hit box on, then ends with its HideSlash event.
    public static void Slash()
    {
        PartyScene.Key(KeyCode.LeftShift);
        BoxCollider reach = SlashController.controller.GetComponent<BoxCollider>();
        // The hit box stays on for 0.1 s, taking the place of the animation that would turn it on.
        reach.enabled = true;
        Game.Run(0.1f);
        reach.enabled = false;
        DialogueScene.AnimationEvent(SlashController.controller, "HideSlash");
    }

    // The dog (CompanionFollower) where the save left it.
    public static CompanionFollower Dog()
    {
        GameObject g = Thing("Dog", Vector3.zero, null, false);
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<Animator>();
        g.AddComponent<AudioSource>();
        g.AddComponent<NavMeshAgent>();
        CompanionFollower dog = Add<CompanionFollower>(g, "walkSpeed", 2f, "chaseSpeed", 4f, "chaseDistance", 6f, "wanderDistance", 3f);
        g.SetActive(true);
        return dog;
    }
}
