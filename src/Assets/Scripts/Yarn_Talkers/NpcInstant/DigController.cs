/*
 * A single static controller that DigSpot callbacks reach. Tug remembers the touched spot and may
 * speak the tug lines. Dig then either destroys that spot with the unlock lines or speaks the dig
 * lines, and Clear forgets the spot. Both Player2_5D and Player2D are handled: 2D interaction is
 * turned off while speaking and turned back on by Update once the NPC is no longer initiated.
 */
using System.Collections.Generic;
using UnityEngine;

public class DigController : MonoBehaviour {
    private DigSpot currentSpot;
    public static DigController controller;

    bool speaking;

    [SerializeField] List<NPCMessage> tugResponse;
    [SerializeField] List<NPCMessage> digResponse;
    [SerializeField] List<NPCMessage> unlockResponse;


    void Awake () {
        controller = this;
		
	}

    void Update()
    {
        if ((speaking && !GetComponent<NPC>().initiated) && Player2D.player != null)
        {
            Player2D.player.interactEnabled = true;
        }
    }

    public void Dig()
    {
        speaking = true;
        if (Player2_5D.player != null)
        {
            Player2_5D.player.FreezePlayer();
            // If both players exist, this block destroys and clears the spot, so the Player2D
            // block that follows takes the dig-response path.
            if (currentSpot != null)
            {
                GetComponent<NPC>().ReplaceDialouge(unlockResponse);
                Destroy(currentSpot.gameObject);
                currentSpot = null;
            }
            else
            {
                GetComponent<NPC>().ReplaceDialouge(digResponse);
            }
            GetComponent<NPC>().InitiateDialouge();
            Player2_5D.player.FreezePlayer();
        }
        if (Player2D.player != null)
        {
            Player2D.player.interactEnabled = false;
            Player2D.player.FreezePlayer();
            if (currentSpot != null)
            {
                GetComponent<NPC>().ReplaceDialouge(unlockResponse);
                Destroy(currentSpot.gameObject);
                currentSpot = null;
            }
            else
            {
                GetComponent<NPC>().ReplaceDialouge(digResponse);
            }
            GetComponent<NPC>().InitiateDialouge();
            Player2D.player.FreezePlayer();
        }
    }

    public void Tug(DigSpot spot, bool hasHand = true)
    {
        // Without the hand, no pause lock or lines happen, but the spot is still recorded, so a
        // later Dig still unlocks it.
        if (hasHand)
        {
            PauseController_2D.LockPause();
        }
        // Ignored while the NPC is already in a dialogue, so a spot touched mid-conversation is
        // not recorded.
        if (!GetComponent<NPC>().initiated)
        {
            if (hasHand)
            {
                 GetComponent<NPC>().ReplaceDialouge(tugResponse);
                GetComponent<NPC>().InitiateDialouge();
            }
            currentSpot = spot;
            // Points the Event_UnlockCollectable on this object at the spot's collectable.
            GetComponent<Event_UnlockCollectable>().collectableID = spot.fileID;
        }
       
    }

    public void Clear()
    {
        currentSpot = null;
    }

    void Localize()
    {
        // Each list is replaced through ref by LocalizationManager, under section "Digging" with
        // one key per list.
        LocalizationManager.Localize(ref tugResponse, 0, "Digging", "Tug Response", 0);
        LocalizationManager.Localize(ref digResponse, 0, "Digging", "Dig Response", 0);
        LocalizationManager.Localize(ref unlockResponse, 0, "Digging", "Unlock Response", 0);
    }
}
