/*
 * Flips the assigned lever with Flip(true) and ends the event at once.
 */
using UnityEngine;

public class Event_FlipLever : NPC_Event {

    [SerializeField]
    private LeverFlipper targetLever;
    public override void DoEvent()
    {
        targetLever.Flip(true);
        EndEvent();
    }
}
