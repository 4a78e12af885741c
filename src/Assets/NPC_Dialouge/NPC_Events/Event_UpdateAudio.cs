/*
 * Sets source's volume to newVolume, and its pitch to newPitch only when updatePitch is on, then
 * ends immediately.
 */
using UnityEngine;

public class Event_UpdateAudio : NPC_Event {

    [SerializeField]
    private AudioSource source;
    [SerializeField]
    private float newVolume;
    [SerializeField]
    private bool updatePitch;
    [SerializeField]
    private float newPitch;

    public override void DoEvent()
    {
        if (updatePitch)
        {
            source.pitch = newPitch;
        }
        source.volume = newVolume;

        EndEvent();
    }


}
