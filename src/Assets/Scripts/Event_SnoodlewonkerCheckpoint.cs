/*
 * Puts the saved Player_Name into the [PLAYER] placeholder of message 4. Then, when the
 * SnoodleCheckpoint pref is 1, it swaps this NPC's dialogue for these respawn messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_SnoodlewonkerCheckpoint : NPC_Event
{
    [SerializeField] public List<NPCMessage> snoodlewonkerRespawnEvents;
    public override void DoEvent()
    {
        //Reformat text
        snoodlewonkerRespawnEvents[4].text = snoodlewonkerRespawnEvents[4].text.Replace("[PLAYER]", ZPlayerPrefs.GetString("Player_Name"));
        // Event_SnoodlewonkerAppear sets this flag to 1. The list needs at least five entries.
        if (ZPlayerPrefs.GetInt("SnoodleCheckpoint") == 1)
        {
            GetComponent<NPC>().ReplaceDialouge(snoodlewonkerRespawnEvents);
        }


        EndEvent();
    }
}
