/*
 * Plays this object's audio and starts a 0.05 shake, then calls EndEvent.
 */
using UnityEngine;

public class Event_SlapDrum : NPC_Event
{
    public override void DoEvent()
    {
        GetComponent<AudioSource>().Play();
        GetComponent<ObjectShaker>().InitiateShake(0.05f, false);
        EndEvent();
    }
}
