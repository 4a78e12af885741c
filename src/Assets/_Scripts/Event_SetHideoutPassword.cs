/*
 * When a RaffPassword pref exists, copies it into the first entry of specificNumbers on this
 * object's Event_OpenInputBox.
 */
using UnityEngine;

public class Event_SetHideoutPassword : NPC_Event
{
    public override void DoEvent()
    {
        if (ZPlayerPrefs.HasKey("RaffPassword"))
        {
            GetComponent<Event_OpenInputBox>().specificNumbers[0] = ZPlayerPrefs.GetInt("RaffPassword");
        }
        EndEvent();
    }
}
