/*
 * Sets holdOpen on the assigned door, then calls EndEvent.
 */
using UnityEngine;

public class Event_UnlockUnderground : NPC_Event
{
    [SerializeField] Door_2_5 door;
    public override void DoEvent()
    {
        door.holdOpen = true;
        EndEvent();
    }
}
