/*
 * Sets the party's compliment value to -2 and ends the event.
 */
using UnityEngine;

public class Event_ResetCompliments : NPC_Event {

    public override void DoEvent()
    {
        PartyManager.manager.SetCompliments(-2);
        EndEvent();
    }
}
