/*
 * Runs the builder's abyss check and then ends this event in the same call.
 */
using UnityEngine;

public class Event_PerformAbyssCheck : NPC_Event
{
    public override void DoEvent()
    {
        ChaseHouseBuilder.builder.CheckAbyss();

        EndEvent();
    }
}
