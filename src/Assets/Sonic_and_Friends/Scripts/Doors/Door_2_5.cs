/*
 * Opens and closes a door's animation as the player comes within openDistance on the ground plane,
 * playing one open or close sound per change. Update also copies the world volume onto the
 * AudioSource and makes the BoxCollider a trigger only while PauseController_2D.canPause or
 * overrideAllow is true. Transition freezes the player, hands this door's destination and settings
 * to the SceneFader_2_5 on the fade object and then activates it. SetObjects lets other code
 * replace the hidden, shown and fade objects beforehand.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Door_2_5 : MonoBehaviour
{
    [SerializeField] private float openDistance;
    /// <summary>
    /// Cached from Player2_5D.player at Start; Update and Transition both use it.
    /// </summary>
    private Transform playerPos;

    [SerializeField] private Vector3 newPlayerPos;
    [SerializeField] private GameObject fade;

    [SerializeField] private GameObject objectToHide;
    [SerializeField] private GameObject objectToShow;

    [SerializeField] private bool keepFrozenAfterTransition;
    [SerializeField] private AudioClip musicToChangeTo;
    [SerializeField] private bool noMusic;
    [SerializeField] private float musicVolume = 0.15f;
    [SerializeField] private float changeSpeed = 0.15f;
    [SerializeField] private float newDarkness;
    [SerializeField] private SceneFader_2_5.TargetPlayerDirection direction = SceneFader_2_5.TargetPlayerDirection.NONE;
    [SerializeField] private bool removeParent = true;
    [SerializeField] private bool ignoreSave;
    public bool locked;

    [SerializeField] private bool allowDogFollow;
    [SerializeField] private bool isInterior;

    [SerializeField] private bool allowPartyMemberFollow = true;

    [SerializeField] private AudioClip doorOpenSound;
    [SerializeField] private AudioClip doorCloseSound;

    [SerializeField] private bool overrideAllow;
    [SerializeField] public bool holdOpen;

    [SerializeField] private bool grabPlayerLocation;
    
    /// <summary>
    /// Edge flags: a sound plays only on the frame the state flips, not on every frame the door
    /// stays open or shut.
    /// </summary>
    private bool opened = false;
    private bool closed = false;

    public void SetObjects(GameObject hide, GameObject show, GameObject blackFade)
    {
        objectToHide = hide;
        objectToShow = show;
        fade = blackFade;
    }

    private void Start()
    {
        playerPos = Player2_5D.player.transform;
        // Starting as closed prevents a close sound on the first frame when the player is far
        // away.
        closed = true;
    }

    private void Update()
    {
        if(GetComponent<AudioSource>() != null)
            GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;

        if ((!PauseController_2D.canPause && !overrideAllow))
        {
            if(GetComponent<BoxCollider>() != null)
                GetComponent<BoxCollider>().isTrigger = false;
        }
        else
        {
            if (GetComponent<BoxCollider>() != null)
                GetComponent<BoxCollider>().isTrigger = true;
        }
        if(grabPlayerLocation)
        {
            // One-shot copy of the local position of the object named Friendo into newPlayerPos;
            // clearing the flag makes the search run on a single frame.
            grabPlayerLocation = false;
            newPlayerPos = GameObject.Find("Friendo").transform.localPosition;
        }
        if(Application.isPlaying)
        {
            // A locked door stays in its current animation state unless holdOpen is set, which
            // overrides both the lock and the distance check.
            if(locked == false || holdOpen)
            {
                if (GetComponent<Animator>() != null)
                {
                    // Height is ignored: a player at (3, 5, 4) and a door at the origin are 5
                    // apart, so the door opens when openDistance is at least 5.
                    if (Vector3.Distance(new Vector3(playerPos.transform.position.x, 0, playerPos.transform.position.z), new Vector3(transform.position.x, 0, transform.position.z)) <= openDistance || holdOpen)
                    {
                        if(opened == false)
                        {
                            if(GetComponent<AudioSource>() != null)
                            {
                                GetComponent<AudioSource>().PlayOneShot(doorOpenSound);
                            }
                            opened = true;
                            closed = false;
                        }
                        // The trigger is set on every frame in range, and the opposite one is
                        // reset so the animator does not act on a leftover Close.
                        GetComponent<Animator>().SetTrigger("Open");
                        GetComponent<Animator>().ResetTrigger("Close");
                    }
                    else
                    {
                        if (closed == false)
                        {
                            if (GetComponent<AudioSource>() != null)
                            {
                                GetComponent<AudioSource>().PlayOneShot(doorCloseSound);
                            }
                            opened = false;
                            closed = true;
                        }
                        GetComponent<Animator>().SetTrigger("Close");
                        GetComponent<Animator>().ResetTrigger("Open");
                    }
                }
            }
        }
    }

    public static string[] ShowDogAreas = { "The_North", "The Port", "Bluglands", "The Hub", "Snoodlewonker Cave" };

    public void Transition()
    {
        print("TRANSITION");
        // For a locked door nothing is set up and the player is only unfrozen.
        if (locked == false)
        {
            if (musicToChangeTo != null)
            {
                if (noMusic)
                    MusicController.ChangeMusic(musicToChangeTo, true, musicVolume, false, changeSpeed);
                else
                    MusicController.ChangeMusic(musicToChangeTo, false, musicVolume, false, changeSpeed);
            }

            // Before the fade begins, the player is frozen, its Player2_5D component is disabled
            // and the BoxCollider on its second child is turned off.
            playerPos.gameObject.GetComponent<Player2_5D>().FreezePlayer();
            playerPos.gameObject.GetComponent<Player2_5D>().enabled = false; // Hotfix
            playerPos.GetChild(1).gameObject.GetComponent<BoxCollider>().enabled = false; // Hotfixv2

            fade.GetComponent<SceneFader_2_5>().SetupTransition(objectToHide, objectToShow, newPlayerPos, keepFrozenAfterTransition, newDarkness, direction, allowDogFollow, true, ignoreSave, allowPartyMemberFollow);

            // The fader is configured before it is activated, so its settings are in place when it
            // becomes active.
            fade.SetActive(true);
        }
        else
            Player2_5D.player.UnfreezePlayer();
    }
}
