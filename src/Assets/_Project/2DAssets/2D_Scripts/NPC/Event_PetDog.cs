/*
 * Counts pets as an NPC_Event; on the fifth pet in a scene, if the stored PetBuddy flag is 0, it
 * stores 1 and starts petBuddyNPC's dialogue, so this fires only once across saves.
 */
using UnityEngine;

public class Event_PetDog : NPC_Event
{
    /// <summary>
    /// Starts at zero on each scene load; only the PetBuddy flag persists.
    /// </summary>
    private int currentPetCount = 0;
    private int petBuddy = 0;

    [SerializeField]
    private NPC petBuddyNPC;

    private void Start()
    {
        petBuddy = ZPlayerPrefs.GetInt("PetBuddy");
    }
    public override void DoEvent()
    {
        currentPetCount++;
        if(petBuddy == 0 && currentPetCount >= 5) {
            InitiatePetBuddy();
        }
        EndEvent();
    }

    private void InitiatePetBuddy() {
        GetComponent<NPC>().initiated = false;
        ZPlayerPrefs.SetInt("PetBuddy", 1);
        petBuddy = 1;
        petBuddyNPC.InitiateDialouge(false, true);
    }

}
