/*
 * Triggers the 2.5D door if one is assigned, otherwise the regular door, then clears the NPC's
 * initiated flag and ends.
 */
using UnityEngine;

public class Event_UseDoor : NPC_Event {

    [SerializeField]
    private Door doorToUse;
    [SerializeField]
    private Door_2_5 doorToUse2_5;

    public override void DoEvent()
    {
        if(doorToUse2_5 != null)
        {
            doorToUse2_5.Transition();
            GetComponent<NPC>().initiated = false;
        }else
        {
            // doorToUse must be set whenever doorToUse2_5 is not.
            doorToUse.Transition();

        }
        GetComponent<NPC>().initiated = false;
        EndEvent();
    }
}
