/*
 * Starts the current encounter with the configured initiator and turn order, then ends the event.
 */
using UnityEngine;

public class Event_InitiateEncounter : NPC_Event
{
    [SerializeField]
    private EncounterInitiator initiator;
    [SerializeField]
    private bool playerFirst;

    public override void DoEvent()
    {
        EncounterController.currentEncounter.InitiateEncounter(initiator, playerFirst);
        EndEvent();
    }
}
