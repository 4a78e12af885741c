/*
 * Advances the assigned SnoodlewonkerController_V2 to its next jaw state, then calls EndEvent.
 */
using UnityEngine;

public class Event_SnoodleJawBreak : NPC_Event
{
    [SerializeField] SnoodlewonkerController_V2 targetSnoodle;
    public override void DoEvent()
    {
        targetSnoodle.NextJawState();
        EndEvent();
    }
}
