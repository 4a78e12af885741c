// Builds the dialogue objects that the collectable, memory, ending and achievement jobs read: message boxes and the NPCs that talk through them.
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
        container.SetActive(false);
        MessageBox messageBox = box.AddComponent<MessageBox>();
        box.SetActive(false);
        return messageBox;
    }

    static void Text(Transform parent, string name)
    {
        GameObject text = new GameObject(name);
        text.AddComponent<TextMesh>();
        text.AddComponent<MeshRenderer>();
        text.transform.SetParent(parent);
    }

    public static NPCMessage Line(string text, NPC_Event eventToPerform = null)
    {
        return new NPCMessage { text = text, readSpeed = 0.01f, eventToPerform = eventToPerform };
    }

    // An NPC on the object, talking through a box of its own.
    public static NPC Npc(GameObject talker, params NPCMessage[] lines)
    {
        NPC npc = talker.AddComponent<NPC>();
        npc.MessageBoxObject = Box().gameObject;
        npc.voicePitches = new[] { 1f };
        BootScene.Set(npc, "npcDialouge", lines.ToList());
        return npc;
    }

    public static string Shown(MessageBox box) { return box.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text; }

    // Presses Space once the box has printed its line, then lets a frame pass.
    public static void Next()
    {
        Game.Run(1f);
        Host.Press(KeyCode.Space);
        Host.Step(Game.Frame);
        Host.Release(KeyCode.Space);
        Host.Step(Game.Frame);
    }
}
