/*
 * Wakes the player at the inn through innController, unless the SnoodleCheckpoint pref equals 1.
 */
using UnityEngine;

public class Event_WakeUpInn : NPC_Event
{
    [SerializeField] Inn_GinnyController innController;
    public override void DoEvent()
    {
        if (ZPlayerPrefs.GetInt("SnoodleCheckpoint") != 1)
        {
            innController.WakeupAtInn();
        }
        EndEvent();
    }
}
