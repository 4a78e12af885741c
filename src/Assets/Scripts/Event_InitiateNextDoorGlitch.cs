/*
 * Advances the assigned door glitch controller to its next state, then ends the event at once.
 */
using UnityEngine;

public class Event_InitiateNextDoorGlitch : NPC_Event {

    [SerializeField]
    private AbyssDoorGlitch doorGlitchController;

    public override void DoEvent()
    {
        doorGlitchController.InitiateNextDoorState();
        EndEvent();
    }
}
