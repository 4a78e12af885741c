/*
 * Edit-mode tool: ticking update in the inspector copies newReadSpeed onto every eligible message.
 * It covers this object's dialogue chains and both choice branches of each listed decision prompt,
 * then unticks itself so it runs once per tick.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NPCReadSpeedUpdater : MonoBehaviour {
    [SerializeField] private bool update;
    [SerializeField] private float newReadSpeed;
    [SerializeField] private List<Event_PromptDecision> decisionPrompts;

	// Update is called once per frame
	void Update () {
        if (update)
        {
            run();
            update = false;
        }
	}

    void run()
    {
        List<NpcDialougeChain> d = GetComponent<NPCDialougeCustomizer>().dialougeList;

        foreach(NpcDialougeChain e in d)
        {
            foreach (NPCMessage f in e.dialogue)
            {
                // Buddy, object and empty messages keep their own speed. Assigning through the
                // loop variable compiles only because NPCMessage is a class, so the stored
                // messages are changed in place.
                if (!f.isBuddy && !f.isObject && !f.isEmpty)
                {
                    f.readSpeed = newReadSpeed;
                }
            }
        }

        foreach(Event_PromptDecision p in decisionPrompts)
        {
            foreach (NPCMessage f in p.choiceADialouge.dialogue)
            {
                if (!f.isBuddy && !f.isObject && !f.isEmpty)
                {
                    f.readSpeed = newReadSpeed;
                }
            }
            foreach (NPCMessage f in p.choiceBDialouge.dialogue)
            {
                if (!f.isBuddy && !f.isObject && !f.isEmpty)
                {
                    f.readSpeed = newReadSpeed;
                }
            }
        }
    }
}
