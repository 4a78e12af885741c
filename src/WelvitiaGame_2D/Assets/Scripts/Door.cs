/*
 * Plays a door's open and close animations as the player comes near, and on Transition hands the
 * scene change to SceneFade. Update reads the static AllDoorsLocked every frame. Setting it closes
 * every unlocked door that has a BoxCollider2D and makes that collider solid; clearing it turns
 * the collider back into a trigger. Start caches the player transform that both Update and
 * Transition rely on.
 */
using UnityEngine;

// Handler/communicator for changing scenes, music, etc. on door events
public class Door : MonoBehaviour
{
    private Transform playerPos;
    [SerializeField]
    private float openDistance;
    [SerializeField]
    private Vector2 newPlayerPos;
    [SerializeField]
    private GameObject fade;
    [SerializeField]
    GameObject objectToHide;
    [SerializeField]
    GameObject objectToShow;
    [SerializeField]
    private bool keepFrozenAfterTransition;
    [SerializeField]
    private AudioClip musicToChangeTo;
    [SerializeField]
    private float newDarkness;
    [SerializeField]
    private float musicVolume = 0.15f;
    private float changeSpeed = 0.75f;
    public bool locked;
    [SerializeField]
    private bool removeParent = true;

    public static bool AllDoorsLocked = false;

    [SerializeField]
    private bool noMusic;
    [SerializeField]
    private bool ignoreSave;

    /// <summary>
    /// The dog is not made active when transitioning into these areas
    /// </summary>
    public static string[] ShowDogAreas = { "The_North", "Hub" };

    [SerializeField]
    private SceneFade.TargetPlayerDirection direction = SceneFade.TargetPlayerDirection.NONE;

    void Start()
    {
        playerPos = Player2D.player.transform;
    }

    void Update()
    {
        // If connected to collider & is not locked
        if (!locked && GetComponent<BoxCollider2D>() != null)
        {
            if (AllDoorsLocked)
            {
                GetComponent<Animator>().SetTrigger("Close");
                GetComponent<Animator>().ResetTrigger("Open");

                GetComponent<BoxCollider2D>().isTrigger = false;
            }
            else
            {
                GetComponent<BoxCollider2D>().isTrigger = true;
            }
        }

        // If connected to animator
        if (!locked && !AllDoorsLocked && GetComponent<Animator>() != null)
        {
            if (Vector2.Distance(playerPos.transform.position, transform.position) <= openDistance)
            {
                // Setting one trigger resets the other, so a leftover trigger can't play the
                // opposite animation later.
                GetComponent<Animator>().SetTrigger("Open");
                GetComponent<Animator>().ResetTrigger("Close");
            }
            else
            {
                GetComponent<Animator>().SetTrigger("Close");
                GetComponent<Animator>().ResetTrigger("Open");
            }
        }
    }

    public void Transition()
    {
        print(gameObject.name);
        // The area is matched by the name of objectToShow; any match in ShowDogAreas clears the
        // flag.
        bool dogShouldActive = true;
        foreach(string area in ShowDogAreas)
        {
            if (area.Equals(objectToShow.name))
            {
                dogShouldActive = false;
            }
        }

        if (!locked)
        {
            if (musicToChangeTo != null)
            {
                MusicController.ChangeMusic(musicToChangeTo, noMusic, musicVolume, false, changeSpeed);
            }

            // Input, the Player2D script and the player's collider are all turned off before the
            // fade. SetupTransition receives keepFrozenAfterTransition, and nothing here turns
            // them back on.
            playerPos.gameObject.GetComponent<Player2D>().FreezePlayer(null);
            playerPos.gameObject.GetComponent<Player2D>().enabled = false;
            playerPos.gameObject.GetComponent<BoxCollider2D>().enabled = false;

            fade.GetComponent<SceneFade>().SetupTransition(objectToHide, objectToShow, newPlayerPos, keepFrozenAfterTransition, removeParent, newDarkness, direction, dogShouldActive, true, ignoreSave);
            fade.SetActive(true);
        }
        else
        {
            // A locked door changes nothing else; it only unfreezes the player.
            Player2D.player.UnfreezePlayer();
        }
    }
}
