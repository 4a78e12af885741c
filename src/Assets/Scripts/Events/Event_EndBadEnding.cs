/*
 * Ends the game on the bad ending by allowing quit, saving section 4, unlocking a song and
 * quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_EndBadEnding : NPC_Event
{
    public override void DoEvent()
    {
        End();
        EndEvent();
    }

    void End()
    {
        Terminal.canQuit = true;
        ZPlayerPrefs.SetInt("GameSection", 4);
        // Build index 9 and 10 each unlock a different song; any other scene unlocks none.
        if (SceneManager.GetActiveScene().buildIndex == 9)
        {
            SongPlayer.UnlockSong(SongPlayer.Song.ScaredOfYou);
        }
        else if (SceneManager.GetActiveScene().buildIndex == 10)
        {
            SongPlayer.UnlockSong(SongPlayer.Song.YouAndI);
        }

        Application.Quit();
    }
}
