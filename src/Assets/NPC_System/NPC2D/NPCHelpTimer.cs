/*
 * Gives each NPC child its own random countdown and starts that NPC's dialogue when the countdown
 * runs out, then rearms it; each enable rebuilds the lists and restarts every timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCHelpTimer : MonoBehaviour
{
    private List<NPC> npcs;
    private Dictionary<NPC, float> helpTimers;

    private void OnEnable() {
        npcs = new List<NPC>();
        helpTimers = new Dictionary<NPC, float>();
        foreach (Transform tObj in transform) {
            if (tObj.GetComponent<NPC>() != null) {
                npcs.Add(tObj.GetComponent<NPC>());
                helpTimers.Add(tObj.GetComponent<NPC>(), GetRandomTime());
            }
        }
    }

    void Update()
    {
        foreach (NPC npc in npcs) {
            // A timer only runs while npc.initiated is false; each refill is 2.5 to 8.75 seconds.
            if (!npc.initiated) {
                helpTimers[npc] -= Time.deltaTime;
            }

            if(helpTimers[npc] <= 0f) {
                helpTimers[npc] = GetRandomTime();
                npc.InitiateDialouge(false, true);
            }
        }
    }

    private float GetRandomTime() {
        return Random.Range(2.5f, 8.75f);
    }
}
