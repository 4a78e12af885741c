/*
 * Toggles the shared ambience pause flag, so each trigger reverses the previous one, then ends.
 */
using UnityEngine;

public class Event_PauseAmbience : NPC_Event {

    public override void DoEvent()
    {
        if (AmbienceSoundController.Paused)
            AmbienceSoundController.Paused = false;
        else
            AmbienceSoundController.Paused = true;

        EndEvent();
    }
}
