// The quests' part of the 2D scene (DialogueScene): the QuestController with its NPC, sounds, responses and The North.
using System.Collections.Generic;
using UnityEngine;
using static DialogueScene;

public static class QuestScene
{
    public static MessageBox MainBox { get; private set; }

    // The North (inactive: the player is elsewhere) and its three bad-place NPCs.
    public static GameObject North { get; private set; }

    // The QuestController, its responses given as (quest, lines); it speaks in the main box.
    public static QuestController Quests(List<NPCMessage> allDone, params (QuestName, List<NPCMessage>)[] responses)
    {
        GameObject qcObject = new GameObject("QuestController");
        // Tests check this AudioSource's isPlaying for the start and complete sounds.
        qcObject.AddComponent<AudioSource>();
        MainBox = Box("MainBox", null);
        NPC npc = qcObject.AddComponent<NPC>();
        npc.voicePitches = new[] { 1f };
        npc.MessageBoxObject = MainBox.gameObject;
        QuestController qc = qcObject.AddComponent<QuestController>();
        North = new GameObject("TheNorth");
        // The North starts inactive. Tests that need it enable it before the load finishes.
        North.SetActive(false);
        var list = new List<QuestCompleteResponse>();
        foreach (var r in responses) list.Add(new QuestCompleteResponse { quest = r.Item1, dialouge = r.Item2 });
        // Fields are set by name. Both sounds are blank 1 s clips.
        foreach (var f in new (string, object)[] { ("questCompleteSound", Blank("Complete", 1f)), ("questStartSound", Blank("Start", 1f)),
            ("largeTree", new GameObject("LargeTree")), ("fallenTree", new GameObject("FallenTree")), ("TheNorth", North),
            ("tortleyMark", new GameObject("TortleyMark")), ("completedAllQuestsDialouge", allDone), ("questResponses", list) })
            BootScene.Set(qc, f.Item1, f.Item2);
        return qc;
    }
}
