/*
 * Drives a scripted ending. Start freezes the player, and Update unfreezes them once introBlack is
 * inactive. Until DoEvent runs, Update raises this object's volume with dialogue progress. After
 * DoEvent, the glitch offset, camera shake and volume climb every frame. A delay later the music
 * is held in a short loop and the white screen appears, then the black screen, and finally End
 * saves progress and quits.
 */
using UnityEngine;

/// <summary>
/// BEGINS THE VERY BAD ENDING!
/// </summary>

public class Event_BeginVeryBadEnd : NPC_Event
{
    // The white screen in front of the camera.
    [SerializeField]
    GameObject white;

    // The black screen that comes just before the game crashes.
    [SerializeField]
    GameObject black;

    [SerializeField]
    CharacterGlitch3D glitcher;

    [SerializeField]
    ObjectShaker camShaker;

    bool ending = false;

    float loopSpot = 0;

    [SerializeField]
    GameObject introBlack;

    bool unfrozeIntro = false;

    public override void DoEvent()
    {
        glitcher.GetComponent<AudioSource>().enabled = false;
        ending = true;
    }

    private void Start()
    {
        Player3D.Freeze();
    }

    float whiteDelay = 2.5f;
    float crashDelay = 15;
    float loopTimer = 0.25f;

    private void Update()
    {
        if(!unfrozeIntro && !introBlack.activeInHierarchy)
        {
            unfrozeIntro = true;
            Player3D.UnFreeze();
        }

        if (!ending)
        {
            // The volume fraction is the current line over the last line index, so with 5 lines at
            // index 2 it is 2/4 = 0.5, giving 0.075.
            GetComponent<AudioSource>().volume = Mathf.Lerp(0, 0.15f, ((float)GetComponent<NPC>().GetCurrentIndex() / ((float)GetComponent<NPC>().GetDialogue().Count - 1)));
        }

        if (ending)
        {
            camShaker.enabled = true;

            if (GetComponent<AudioSource>().volume <= 0.5f)
                GetComponent<AudioSource>().volume += Time.deltaTime * 0.75f;

            if (glitcher.meshShatterPointOffset < 10f)
            {
                glitcher.meshShatterPointOffset += Time.deltaTime * 0.75f;
            }

            if (camShaker.contstantShakeAmount < 0.25f)
            {
                camShaker.contstantShakeAmount += Time.deltaTime * 0.75f;
            }

            whiteDelay -= Time.deltaTime;

            if(whiteDelay <= 0)
            {
                // A loopSpot of zero means no loop point has been captured yet, so it is read from
                // the music only on the first frame after whiteDelay runs out.
                if(loopSpot == 0)
                {
                    loopSpot = MusicController.controller.GetComponent<AudioSource>().time;
                }

                loopTimer -= Time.deltaTime;
                // Every 0.25 seconds the music is rewound to loopSpot, so the same quarter second
                // repeats until the quit.
                if(loopTimer <= 0)
                {
                    MusicController.controller.GetComponent<AudioSource>().time = loopSpot;
                    loopTimer = 0.25f;
                }

                // White stays active once set, so the achievement unlock runs only once.
                if (!white.activeInHierarchy)
                {
                    SteamAchievementUnlock.UnlockAchievement(SteamAchievementUnlock.Achievement.POINTLESS);
                    white.SetActive(true);
                }

                crashDelay -= Time.deltaTime;

                // crashDelay only counts after whiteDelay, so black appears 13 seconds after white
                // and the quit comes 17.5 seconds after DoEvent.
                if(crashDelay <= 2)
                {
                    black.SetActive(true);
                }

                if(crashDelay <= 0)
                    {
                    End();
                }
            }
        }
    }


    void End()
    {
        SongPlayer.UnlockSong(SongPlayer.Song.Gone);
        // SET GAME SECTION TO FINAL ARC.
        ZPlayerPrefs.SetInt("GameSection", 4);
        Terminal.canQuit = true;
        Application.Quit();
    }

}
