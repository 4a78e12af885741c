/*
 * Marks the NPC on this object as locked and ends at once.
 */
using UnityEngine;

public class Event_LockNPC : NPC_Event
{
    public override void DoEvent()
    {
        this.GetComponent<NPC>().locked = true;
        EndEvent();
    }


}
