/*
 * Sets an AudioSource's pitch when the event fires, either instantly or, with smoothChange, by
 * stepping it each frame at changeSpeed per second.
 */
using UnityEngine;

public class Event_SetPitch : NPC_Event
{
    [SerializeField] float pitch;
    [SerializeField] AudioSource target;
    [SerializeField] bool smoothChange;
    bool changing;
    [SerializeField] float changeSpeed = 1.75f;
    public override void DoEvent()
    {
        if (smoothChange == false)
        {
            target.pitch = pitch;
        }
        else
        {
            changing = true;
        }
        EndEvent();
    }

    void Update()
    {
        if (changing == true)
        {
            // MoveTowards lands exactly on the target, so the equality check ends the change;
            // going from 1 to 0.5 at 1.75 takes about 0.29 s.
            target.pitch = Mathf.MoveTowards(target.pitch, pitch, Time.deltaTime * changeSpeed);
            if (target.pitch == pitch)
            {
                changing = false;
            }
        }
    }
}
