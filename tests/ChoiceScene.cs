// The host's part of dialogue choices: the 2D decision box an Event_PromptDecision opens, and the 2.5D scene an Event_OpenInputBox
// needs (Player2_5D with its PartyMember, the input box as DoEvent and InputBox.SetupBox walk it). A test loads it with
// Load25D(() => { npc = Npc(); Say(npc, Line("Name it."), Ask(npc, "YesNo")); }), talks with Talk and answers with Answer.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using static DialogueScene;

public static class ChoiceScene
{
    public static GameObject AnswerBox { get; private set; }

    // The decision box: its SpriteRenderer, the two options' TextMesh children and the UI AudioSource with its sounds; hidden until asked.
    public static Player2DDecisionBox DecisionBox()
    {
        GameObject box = new GameObject("DecisionBox", typeof(SpriteRenderer), typeof(AudioSource));
        box.SetActive(false);
        // The order matters: the tests read OptionA as child 0 (Yes) and OptionB as child 1 (No).
        Text("OptionA", box.transform);
        Text("OptionB", box.transform);
        Player2DDecisionBox decision = box.AddComponent<Player2DDecisionBox>();
        // The fields are named as strings, so the names must match Player2DDecisionBox's own field
        // names.
        foreach (var f in new (string, object)[] { ("inventoryAudioSource", box.GetComponent<AudioSource>()), ("moveSound", Blank("Move", 1f)), ("useSound", Blank("Use")) })
            BootScene.Set(decision, f.Item1, f.Item2);
        return decision;
    }

    // A prompt line of the NPC: the box offers Yes (chain A) and No (chain B).
    public static NPCMessage Prompt(NPC npc, Player2DDecisionBox box, NpcDialougeChain a, NpcDialougeChain b, params (string, object)[] fields)
    {
        // The caller's fields come after these four.
        return Do<Event_PromptDecision>(npc, new (string, object)[] { ("decisionBox", box.gameObject), ("messageBox", npc.MessageBoxObject),
            ("choiceADialouge", a), ("choiceBDialouge", b) }.Concat(fields).ToArray());
    }

    // A 2.5D scene from a save (the player "Ness" at 5 of 20 health): the camera, the party (its manager and the player first:
    // Player2_5D, locked as in a cutscene, with its PartyMember), the input box (AnswerBox), then what build adds. Steps one frame so every Start has run.
    public static void Load25D(Action build, Action save = null)
    {
        LoadScene(() =>
        {
            MainCamera();
            GameObject party = new GameObject("Party");
            GameObject player = new GameObject("Friendo", typeof(Animator), typeof(AudioSource));
            player.transform.SetParent(party.transform, false);
            GameObject sprite = new GameObject("Sprite", typeof(SpriteRenderer));
            sprite.transform.SetParent(player.transform, false);
            player.AddComponent<Player2_5D>().locked = true;
            PartyMember member = player.AddComponent<PartyMember>();
            BootScene.Set(member, "maxHealth", 20);
            member.charInterpolater = sprite.AddComponent<CharacterSpriteInterpolater>();
            party.AddComponent<PartyManager>();
            // The box is built before build() runs, because Ask reads AnswerBox while the lines
            // are made. It is replaced on every load.
            AnswerBox = Box();
            build();
        }, () =>
        {
            ZPlayerPrefs.SetString("Player_Name", "Ness");
            // This is 5 of maxHealth 20, which the tests see as the portrait's interpolation of
            // 0.25.
            ZPlayerPrefs.SetInt("PartyMemberHealth_0", 5);
            if (save != null) save();
        });
    }

    // The input box as DoEvent and SetupBox walk it: Container > NameTag > Plate > Name, Text > Blinker, Portrait; hidden until asked.
    static GameObject Box()
    {
        GameObject box = new GameObject("InputBox");
        box.SetActive(false);
        Transform container = new GameObject("Container").transform;
        container.SetParent(box.transform, false);
        Transform nameTag = new GameObject("NameTag").transform;
        nameTag.SetParent(container, false);
        Transform plate = new GameObject("Plate").transform;
        plate.SetParent(nameTag, false);
        Text("Name", plate);
        // Text is the container's second child, after NameTag, with Blinker under it; Typing and
        // Caret find them by these indexes.
        Text("Blinker", Text("Text", container).transform);
        new GameObject("Portrait", typeof(SpriteRenderer), typeof(Animator)).transform.SetParent(container, false);
        return box;
    }

    // A line that opens the input box for the event named (Event_OpenInputBox.InputBoxEvents), its responses R0, R1... as chains.
    public static NPCMessage Ask(NPC npc, string inputEvent, params (string, object)[] fields)
    {
        return Do<Event_OpenInputBox>(npc, new (string, object)[] { ("inputBox", AnswerBox), ("inputEvent", inputEvent),
            ("responses", Enumerable.Range(0, 4).Select(i => Chain(Line("R" + i))).ToList()) }.Concat(fields).ToArray());
    }

    /// <summary>
    /// This is Container (child 0), then Text (child 1).
    /// </summary>
    public static TextMesh Typing { get { return AnswerBox.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>(); } }
    public static TextMesh Caret { get { return Typing.transform.GetChild(0).GetComponent<TextMesh>(); } }

    // Starts the NPC's talk as its animation does, pages past its first line onto the next.
    public static void Talk(NPC npc)
    {
        AnimationEvent(npc, "StartDialougeFromAnimation");
        Typed(npc.MessageBoxObject.GetComponent<MessageBox>());
        Press(KeyCode.Space);
    }

    // Types a letter a frame, as a keyboard does.
    public static void Type(string text)
    {
        foreach (char c in text)
        {
            Host.Type(c.ToString());
            Host.Step(Game.Frame);
        }
    }

    // Types the answer and presses Return.
    public static void Answer(string text)
    {
        Type(text);
        Press(KeyCode.Return);
    }
}
