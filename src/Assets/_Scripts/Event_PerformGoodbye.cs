/*
 * Calls PerformGoodbye on the pause controller when one exists, then calls EndEvent.
 */
using UnityEngine;

public class Event_PerformGoodbye : NPC_Event
{
    public override void DoEvent()
    {
        if (PauseController_2D.controller != null)
        {
            PauseController_2D.controller.PerformGoodbye();
        }
        EndEvent();
    }
}
