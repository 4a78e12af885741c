/*
 * Builds a random robot reply each time the event runs: one to three messages of two to five beep
 * or boop words, each followed by a space. An empty closing message comes last, and the whole list
 * goes to the NPC's dialogue.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotleyController_2D : NPC_Event
{
    public override void DoEvent()
    {
        PopulateBoops();
        EndEvent();
    }

    private void PopulateBoops()
    {
        List<NPCMessage> messages = new List<NPCMessage>();
        // The bound is drawn again on each check. Random.Range(1, 4) gives 1 to 3, so the check at
        // i = 0 always passes and no check passes beyond 3. The inner loop works the same way.
        for (int i = 0; i < Random.Range(1, 4); i++)
        {
            NPCMessage newMessage = new NPCMessage();
            newMessage.readSpeed = .025f;
            newMessage.animationTrigger = "botley_talk";
            newMessage.idleTrigger = "botley_idlewait";
            string nextSpeak = string.Empty;
            for (int x = 0; x < Random.Range(2, 6); x++)
            {
                if (Random.Range(0, 2) == 0)
                {
                    nextSpeak += "boop";
                }
                else
                {
                    nextSpeak += "beep";
                }
                nextSpeak += " ";
            }
            newMessage.text = nextSpeak;
            messages.Add(newMessage);
        }
        NPCMessage emptyMessage = new NPCMessage();
        emptyMessage.isEmpty = true;
        emptyMessage.text = "EMPTY";
        emptyMessage.animationTrigger = "botley_idle";
        messages.Add(emptyMessage);
        GetComponent<NPC>().AddDialouge(messages);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
