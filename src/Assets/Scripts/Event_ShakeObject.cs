/*
 * Starts a shake on the target with the given intensity and local flag; with no target, it only
 * ends the event.
 */
using UnityEngine;

public class Event_ShakeObject : NPC_Event {

    [SerializeField]
    private ObjectShaker target;
    [SerializeField]
    private float shakeIntensity = 0.1f;
    [SerializeField]
    private bool local = true;

    public override void DoEvent()
    {
        if (target != null)
        {
            target.InitiateShake(shakeIntensity, local);
        }
        EndEvent();
    }
}
