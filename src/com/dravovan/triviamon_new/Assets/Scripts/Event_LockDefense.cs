/*
 * Locks or unlocks defending in the current encounter according to myType, then ends the event.
 */
using UnityEngine;

public class Event_LockDefense : NPC_Event
{
    [SerializeField]
    private type myType;

    private enum type
    {
        LOCK, UNLOCK
    }
    public override void DoEvent()
    {
        // Any value other than LOCK takes the unlock path.
        if(myType == type.LOCK)
        {
            EncounterController.currentEncounter.LockDefend();
        }
        else
        {
            EncounterController.currentEncounter.UnlockDefend();
        }

        EndEvent();
    }
}
