/*
 * Forces a door open or closed, depending on the open flag, then ends the event.
 */
using UnityEngine;

public class Event_OpenDoor : NPC_Event
{
    [SerializeField] DoorOpen3D targetDoor;
    [SerializeField] bool open = true;

    public override void DoEvent()
    {
        // Without an assigned door, it falls back to a DoorOpen3D on this object and keeps it for
        // later calls.
        if (targetDoor == null)
        {
            targetDoor = GetComponent<DoorOpen3D>();
        }

        if (open == true)
        {
            targetDoor.GetComponent<DoorOpen3D>().ForceOpen();
        }
        else
        {
            targetDoor.GetComponent<DoorOpen3D>().ForceClose();
        }
        EndEvent();
    }
}
