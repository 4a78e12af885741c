/*
 * Toggles the music controller's audio source between paused and playing on each call, and tracks
 * that state in this instance only.
 */
using UnityEngine;

public class Event_PauseMusic : NPC_Event {

    private bool paused = false;

    public override void DoEvent()
    {
        if (!paused)
        {
            paused = true;
            MusicController.controller.GetComponent<AudioSource>().Pause();
        }else
        {
            paused = false;
            MusicController.controller.GetComponent<AudioSource>().UnPause();
        }


        EndEvent();
    }
}
