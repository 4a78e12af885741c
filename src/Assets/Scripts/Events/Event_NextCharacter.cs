/*
 * Unpauses the 3D character manager and ends the event straight away.
 */
using UnityEngine;

public class Event_NextCharacter : NPC_Event
{
    public override void DoEvent()
    {
        CharacterManager3D.manager.paused = false;
        EndEvent();
    }
}
