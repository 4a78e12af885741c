/*
 * Plays sound once through this object's AudioSource and ends right away, without waiting for the
 * sound to finish.
 */
using UnityEngine;

public class Event_PlaySound : NPC_Event {

    [SerializeField]
    private AudioClip sound;
    

	public override void DoEvent()
    {
        this.GetComponent<AudioSource>().PlayOneShot(sound);
        EndEvent();
    }
}
