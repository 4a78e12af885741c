/*
 * Plays this object's audio clip with music particles and shakes the object each frame while it
 * plays; when the audio stops, the particles stop and the event ends.
 */
using UnityEngine;

public class Event_BimmyPlay : NPC_Event {

    [SerializeField]
    private ParticleSystem musicParticles;

    private bool playing = false;

    public override void DoEvent()
    {
        playing = true;
        GetComponent<AudioSource>().Play();
        musicParticles.Play();
    }

    void Update()
    {
        if (playing)
        {
            if (!GetComponent<AudioSource>().isPlaying)
            {
                playing = false;
                musicParticles.Stop();
                EndEvent();
            }
            else
                GetComponent<ObjectShaker>().InitiateShake(0.05f, true);
        }
    }
}
