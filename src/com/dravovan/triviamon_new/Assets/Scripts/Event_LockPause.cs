/*
 * Locks the 2D pause controller by default, or unlocks it when unlock is set, then ends.
 */
using UnityEngine;

public class Event_LockPause : NPC_Event
{
    [SerializeField]
    private bool unlock;

    public override void DoEvent()
    {
        if(unlock)
        {
            PauseController_2D.UnlockPause();
        }
        else
        {
            PauseController_2D.LockPause();
        }
        EndEvent();
    }
}
