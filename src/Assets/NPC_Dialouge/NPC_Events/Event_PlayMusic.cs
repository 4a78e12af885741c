/*
 * Asks MusicController to switch to clipToPlay at volLevel, either instantly or at changeSpeed,
 * then ends without waiting for the change to finish.
 */
using UnityEngine;

public class Event_PlayMusic : NPC_Event {

    [SerializeField]
    private AudioClip clipToPlay;
    [SerializeField]
    private float volLevel;
    [SerializeField]
    private bool instant;
    [SerializeField]
    private bool isNoMusic = false;
    [SerializeField]
    private float changeSpeed = 0.15f;

    public override void DoEvent()
    {
        if (isNoMusic)
        {
            // With isNoMusic set, the current clip is cleared from the music source before the
            // change request is made.
            MusicController.controller.GetComponent<AudioSource>().clip = null;
        }

        // A null clipToPlay is passed on together with true as the second argument.
        if (clipToPlay == null)
        {
            MusicController.ChangeMusic(clipToPlay, true, volLevel, instant, changeSpeed);
        }else
        {
            MusicController.ChangeMusic(clipToPlay, false, volLevel, instant, changeSpeed);
        }

        

        EndEvent();
    }


}
