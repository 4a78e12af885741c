// The objects the endings' and glitches' code reads, built as their scenes hold them; and the crash boxes, closed and recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kino;
using UnityEngine;
using UnityEngine.StandIn;

public static class EndingScene
{
    // Reads a serialized field as the scene file holds it, private ones included.
    public static T Get<T>(object target, string field) { return Game.Get<T>(target, field); }

    public static AudioClip Blank(string name = "Sound", float seconds = 0.5f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }

    public static Sprite BlankSprite() { return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f), 100); }

    // An object built inactive, so that its components wake with their serialized fields already set (call SetActive(true) after).
    public static GameObject Sleeping(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    // The main camera of the 2.5D scenes, with the palette it takes its colour from: glitch effect, shaker, animator,
    // the party follower and its black bars, and a first child the boxes hang from.
    public static Camera MainCamera()
    {
        Palette(Color.red, Color.gray);
        GameObject g = Sleeping("Main Camera");
        g.tag = "MainCamera";
        Camera cam = g.AddComponent<Camera>();
        g.AddComponent<AnalogGlitch>();
        g.AddComponent<ObjectShaker>();
        g.AddComponent<Animator>();
        Child("BoxHolder", g.transform);
        Transform bars = Child("BlackBars", null).transform;
        Child("Bottom", bars);
        Child("Top", bars);
        BootScene.Set(g.AddComponent<PartyCameraFollower>(), "blackBars", bars);
        g.SetActive(true);
        return cam;
    }

    public static AudioSource Music()
    {
        GameObject g = Sleeping("MusicController");
        AudioSource src = g.AddComponent<AudioSource>();
        src.clip = Blank("Song", 60f);
        g.AddComponent<MusicController>();
        g.SetActive(true);
        src.Play();
        return src;
    }

    public static NPCMessage Line(string text, NPC_Event eventToPerform = null, float postPauseTime = 0.1f)
    {
        return new NPCMessage { text = text, readSpeed = 0.01f, postPauseTime = postPauseTime, eventToPerform = eventToPerform, isEmpty = eventToPerform != null };
    }

    public static List<NPCMessage> Lines(int count, string text = ".", float postPauseTime = 0.05f)
    {
        return Enumerable.Range(0, count).Select(i => Line(text, null, postPauseTime)).ToList();
    }

    // A message box as the code walks it: Container (Text, Box, HouseText) and a talking sound.
    static MessageBox Box(GameObject g)
    {
        g.AddComponent<AudioSource>();
        MessageBox box = g.AddComponent<MessageBox>();
        Transform container = Child("Container", g.transform, false).transform;
        Child("Text", container).AddComponent<TextMesh>().gameObject.AddComponent<MeshRenderer>();
        Child("Box", container).AddComponent<SpriteRenderer>();
        Child("HouseText", container).AddComponent<TextMesh>().gameObject.AddComponent<MeshRenderer>();
        BootScene.Set(box, "textSound", Blank("Talk", 0.05f));
        return box;
    }

    // A material of its own, as a renderer gives one; and the dissolve value the shaders read from it.
    public static Material Material() { return Child("Material", null).AddComponent<MeshRenderer>().material; }

    public static float Dissolve(Material m) { return (float)Get<Dictionary<string, object>>(m, "values")["_DissolveValue"]; }

    public static TextMesh Text(MessageBox box) { return box.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>(); }

    // An NPC with its dialogue and its message box (a hidden child, or on the NPC itself); built asleep when wake is false.
    public static NPC Npc(string name, List<NPCMessage> lines, Transform parent = null, bool ownBox = false, bool wake = true)
    {
        GameObject g = Sleeping(name, parent);
        NPC npc = g.AddComponent<NPC>();
        npc.voicePitches = new[] { 1f };
        GameObject boxObject = g;
        if (!ownBox)
        {
            boxObject = Sleeping("MessageBox", g.transform);
        }
        Box(boxObject);
        npc.MessageBoxObject = boxObject;
        BootScene.Set(npc, "npcDialouge", lines);
        if (wake) g.SetActive(true);
        return npc;
    }

    public static MessageBox BoxOf(NPC npc) { return npc.MessageBoxObject.GetComponent<MessageBox>(); }

    // The first-person player: Camera (Hand, LowResCam, the black-and-white box, …, Windows at 8, EndingBlack at 10).
    public static Player3D Player3D()
    {
        GameObject g = Sleeping("Player3D");
        g.AddComponent<Rigidbody>().useGravity = false;
        Player3D player = g.AddComponent<Player3D>();
        BootScene.Set(player, "interactUI", Child("InteractUI", g.transform, false).AddComponent<SpriteRenderer>().gameObject);
        BootScene.Set(player, "narratorBox", Child("NarratorBox", g.transform, false));
        GameObject cam = Sleeping("Camera", g.transform);
        cam.transform.SetSiblingIndex(0);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AnalogGlitch>();
        cam.AddComponent<ObjectShaker>();
        cam.AddComponent<Assets.Scripts.Cam.Effects.RetroSize>();
        FPSCamera fps = cam.AddComponent<FPSCamera>();
        Child("Hand", cam.transform);
        fps.lowResCam = Child("LowResCam", cam.transform).AddComponent<Camera>();
        Transform bw = Child("BWBox", Child("BW", cam.transform).transform).transform;
        Child("BWText", bw).AddComponent<ObjectShaker>();
        Child("BWMessageBox", bw).AddComponent<ObjectShaker>();
        for (int i = 3; i < 8; i++) Child("Effect" + i, cam.transform);
        Child("Windows", cam.transform);
        Child("Effect9", cam.transform);
        Child("EndingBlack", cam.transform, false);
        cam.SetActive(true);
        g.SetActive(true);
        return player;
    }

    // The buddy's arm of the 3D world (ArmChunk/BuddyArm/Sub/Spot/BuddyHand/Model), awake and hidden until the ending shows it.
    public static BuddyHandController3D BuddyHand()
    {
        GameObject arm = Sleeping("BuddyArm", Child("ArmChunk", Child("Arms", null).transform).transform);
        Transform t = arm.transform;
        foreach (string name in new[] { "Sub", "Spot", "BuddyHand", "Model" }) t = Child(name, t).transform;
        BuddyHandController3D hand = arm.AddComponent<BuddyHandController3D>();
        hand.enabled = false;
        BootScene.Set(hand, "humController", Sleeping("Hum").AddComponent<ThemHumController>());
        arm.SetActive(true);
        arm.SetActive(false);
        return hand;
    }

    // Them, giant, over the 3D ending world: a glitching mesh under a parent.
    public static GiantThem Them()
    {
        GameObject g = Sleeping("GiantThem", Child("ThemRoot", null).transform);
        g.AddComponent<MeshFilter>();
        g.AddComponent<MeshRenderer>();
        g.AddComponent<CharacterGlitch3D>();
        GiantThem them = g.AddComponent<GiantThem>();
        g.SetActive(true);
        return them;
    }

    public static Transform PlayerCamera() { return global::Player3D.player.transform.GetChild(0); }

    // The party of the 2.5D world: the player at child 0 (Sprite, Shadow sprite), two followers; black bars and party menu for the UI.
    public static Player2_5D Party()
    {
        GameObject g = Sleeping("PartyManager");
        PartyManager manager = g.AddComponent<PartyManager>();
        BootScene.Set(manager, "blackBars", Child("BlackBars", null));
        BootScene.Set(manager, "partyMenu", Child("PartyMenu", null, false));
        GameObject p = Child("Player", g.transform, false);
        p.tag = "Player";
        p.AddComponent<Animator>();
        p.AddComponent<Rigidbody>().useGravity = false;
        p.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
        Child("Sprite", p.transform);
        Child("Shadow", p.transform).AddComponent<SpriteRenderer>();
        Player2_5D player = p.AddComponent<Player2_5D>();
        GameObject buddyBox = Child("BuddyBox", p.transform, false);
        Child("Container", buddyBox.transform, false);
        BootScene.Set(player, "buddyBox", buddyBox.AddComponent<MessageBox>());
        BootScene.Set(player, "partyMenu", Child("PartyMenu", p.transform, false));
        p.SetActive(true);
        for (int i = 1; i <= 2; i++)
        {
            Child("Member" + i, g.transform).AddComponent<PartyFollower>().enabled = false;
        }
        g.SetActive(true);
        return player;
    }

    // Serialized entries of a class the game keeps to itself, made as the scene file gives them.
    public static Array Entries(string type, params object[][] fields)
    {
        Type t = typeof(NPC).Assembly.GetType(type);
        Array entries = Array.CreateInstance(t, fields.Length);
        for (int i = 0; i < fields.Length; i++)
        {
            object e = Activator.CreateInstance(t);
            for (int f = 0; f < fields[i].Length; f += 2) BootScene.Set(e, (string)fields[i][f], fields[i][f + 1]);
            entries.SetValue(e, i);
        }
        return entries;
    }

    public static bool Triggered(Animator animator, string trigger) { return Host.Triggered(animator, trigger); }

    // The colour palette the player's favourite colour picks.
    static void Palette(Color favourite, Color camera)
    {
        SecureSaveSetup.Unlock();
        ZPlayerPrefs.SetString("Player_Color", "Red");
        GameObject g = Sleeping("EnvironmentSpriteFactory");
        BootScene.Set(g.AddComponent<EnvironmentSpriteFactory>(), "environmentPalettes",
            new List<SpritePaletteData> { new SpritePaletteData { colorName = "Red", favoriteColor = favourite, cameraColor = camera, Colors = new List<ColorSwapPair>() } });
        g.SetActive(true);
    }

    // Steps until the condition holds, failing after the given seconds.
    public static void Until(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds; t += Game.Frame)
        {
            if (condition()) return;
            Host.Step(Game.Frame);
        }
        throw new TimeoutException("Still waiting after " + seconds + " s. Errors: " + string.Join(" | ", Host.Errors));
    }
}

// The real Windows Forms boxes the crashes show: each is closed as soon as it is up, its caption and text recorded.
public sealed class CrashBoxes : IDisposable
{
    public readonly List<string[]> Shown = new List<string[]>();
    readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 };

    public CrashBoxes()
    {
        closer.Tick += (s, e) =>
        {
            foreach (System.Windows.Forms.Form box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                Shown.Add(new[] { box.Text, EndingScene.Get<string>(box, "msgbox_text") });
                box.Close();
            }
        };
        closer.Start();
    }

    public void Dispose() { closer.Stop(); closer.Dispose(); }
}
