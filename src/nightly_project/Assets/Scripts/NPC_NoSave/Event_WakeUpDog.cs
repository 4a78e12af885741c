/*
 * Wakes the dog: fires its WakeUp animation, enables its tunnel follower, saves foundDog, then
 * ends the event.
 */
using UnityEngine;

public class Event_WakeUpDog : NPC_Event {
    [SerializeField]
    private GameObject doggo;
    public override void DoEvent()
    {
        doggo.GetComponent<Animator>().SetTrigger("WakeUp");
        doggo.GetComponent<DogFollowTunnel>().enabled = true;
        ZPlayerPrefs.SetInt("foundDog", 1);
        EndEvent();
    }
}
