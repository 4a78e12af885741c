/*
 * Starts the assigned downgrade transition and immediately ends the event.
 */
using UnityEngine;

public class Event_InitiateDowngradeTransition : NPC_Event
{
    [SerializeField] DowngradeTransition3D transition;
    public override void DoEvent()
    {
        transition.Transition();
        EndEvent();
    }
}
