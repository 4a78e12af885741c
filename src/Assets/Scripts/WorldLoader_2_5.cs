/*
 * Persistent loader that follows the player. LoadWorld loads the saved scene and, except for one
 * scene and room pair, shows its first child, pauses audio, locks pause and starts this object's
 * NPC dialogue. DoEvent undoes those pauses, unfreezes the player and ends the event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldLoader_2_5 : NPC_Event
{
    public static WorldLoader_2_5 worldLoader;

    private void Awake()
    {
        // The first instance survives scene loads, and later copies destroy themselves, so the
        // static field always points at the first one.
        if (worldLoader == null)
        {
            worldLoader = this;

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public override void DoEvent()
    {
        PauseController_2D.UnlockPause();
        PauseController_2D.paused = false;

        Player2_5D.player.UnfreezePlayer();

        AmbienceSoundController.Paused = false;

        MusicController.controller.GetComponent<AudioSource>().UnPause();

        EndEvent();
    }

    private void Update()
    {
        if (Player2_5D.player != null)
        {
            transform.position = Player2_5D.player.transform.position;
        }
    }

    public void LoadWorld()
    {
        bool creditsLoad = false;

        // Scene 8 with saved room 7 counts as the credits load and skips the overlay, pause and
        // dialogue.
        if (ZPlayerPrefs.GetInt("SceneID") == 8 && ZPlayerPrefs.GetInt("RoomID_2") == 7)
        {
            creditsLoad = true;
        }

        int scene = ZPlayerPrefs.GetInt("SceneID");

        if (!creditsLoad)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }

        // LoadScene completes on the next frame, so the steps below run first. This object
        // survives the load through DontDestroyOnLoad.
        SceneManager.LoadScene(scene);

        if (!creditsLoad)
        {
            AmbienceSoundController.Paused = true;

            MusicController.controller.GetComponent<AudioSource>().Pause();

            PauseController_2D.LockPause();
            PauseController_2D.paused = true;

            GetComponent<NPC>().ParsePlayerPrefs();

            GetComponent<NPC>().InitiateDialouge(false, true);
        }
    }
}
