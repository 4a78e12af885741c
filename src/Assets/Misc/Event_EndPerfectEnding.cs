/*
 * After DoEvent, Update plays a beep once when the text mesh reads ":)" and counts down 8 seconds.
 * The dog sound plays at 0.5 seconds left, and at zero End unlocks a song, sets game section 4 and
 * quits. EndEvent is called at once, so the sequence runs on its own after the dialogue moves on.
 */
using UnityEngine;

/// <summary>
/// Ends Perfect Chapter 4.
/// </summary>

public class Event_EndPerfectEnding : NPC_Event
{
    bool ending = false;

    [SerializeField]
    AudioClip beep;
    [SerializeField]
    AudioClip dogSound;

    bool beeped = false;
    bool barked = false;

    [SerializeField]
    TextMesh tMesh;

    float timer = 8f;

    public override void DoEvent()
    {
        ending = true;
        EndEvent();
    }

    void Update()
    {
        if (ending)
        {
            // The text is checked every frame until it matches, and if it never matches no beep
            // plays while the timer still runs.
            if (!beeped)
            {
                if (tMesh.text == ":)")
                {
                    GetComponent<AudioSource>().pitch = 1f;
                    beeped = true;
                    GetComponent<AudioSource>().PlayOneShot(beep);
                }
            }

            timer -= Time.deltaTime;

            if (timer <= 0.5f)
            {
                if (!barked)
                {
                    GetComponent<AudioSource>().pitch = 1f;
                    GetComponent<AudioSource>().volume = 0.250f;
                    GetComponent<AudioSource>().PlayOneShot(dogSound);
                    barked = true;
                }
            }

            if (timer <= 0)
            {
                // Clearing ending first stops Update from calling End again.
                ending = false;
                End();
            }
        }
    }

    void End()
    {
        // UNLOCK OUR HAPPY ENDING SONG.
        SongPlayer.UnlockSong(SongPlayer.Song.OurHappyEnding);
        // SET GAME SECTION TO FINAL ARC.
        ZPlayerPrefs.SetInt("GameSection", 4);
        Terminal.canQuit = true;
        Application.Quit();
    }
}
