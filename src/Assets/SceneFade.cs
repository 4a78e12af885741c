using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the player through a fade between two areas. SetupTransition stores the target objects,
/// position, facing, darkness and flags, locks pausing and keeps the player frozen each frame.
/// UpdateObjects then applies the change and saves, and hideSelf unfreezes the player, unlocks
/// pausing and, a quarter second later, restores the player's parent and deactivates this object.
/// Because the later two methods read the fields stored by SetupTransition, it must run first.
/// </summary>
public class SceneFade : MonoBehaviour {

	private Vector3 newPlayerPos;

	private GameObject objectToHide;
	private GameObject objectToShow;


	private bool keepFrozen;

	[SerializeField] private AudioClip fadeSound;
	[SerializeField] private AudioSource fadeSrc;
    [SerializeField] private AudioSource targetSong;
    [SerializeField]
    private Transform playerParent;
    private float darkness;
    /// <summary>
    /// When true, the player was detached from its parent on setup and is reattached to
    /// playerParent once the fade ends.
    /// </summary>
    private bool local;
    private bool hidingDog;
    private bool updatingPlayerPos; //Disables moving player before the fade out.

    private bool ignoringSave;

    /// <summary>
    /// The member order matters, because this enum is cast to Player2D.direction by its underlying
    /// number.
    /// </summary>
    public enum TargetPlayerDirection { LEFT, RIGHT, UP, DOWN, NONE};
    TargetPlayerDirection dir;

    private bool transitioning;
    
	// Use this for initialization
	void Start () {
		if (fadeSrc != null) {
			fadeSrc.volume = SoundVolumeManager.UIVolume;
		}
	}

	public void SetupTransition(GameObject thingToHide, GameObject thingToShow,Vector3 targetPlayerPos,bool keepFrozen, bool removeParent = true, float newDarkness = 0, TargetPlayerDirection playerDir = TargetPlayerDirection.NONE, bool hideDog = false, bool updatePlayerPos = true, bool ignoreSave = false)
	{
        dir = playerDir;
        hidingDog = hideDog;
        local = removeParent;
        if (removeParent)
        {
            Player2D.player.transform.parent = null;
        }
		objectToHide = thingToHide;
		objectToShow = thingToShow;
		newPlayerPos = targetPlayerPos;
		this.keepFrozen = keepFrozen;
        darkness = newDarkness;
        updatingPlayerPos = updatePlayerPos;
        PauseController_2D.LockPause();
        ignoringSave = ignoreSave;
        transitioning = true;
    }

	// Update is called once per frame
	void Update () {
        if(fadeSrc != null) {
            fadeSrc.volume = SoundVolumeManager.UIVolume;
        }
        // The freeze is reapplied every frame, so nothing can unfreeze the player in the middle of
        // a transition.
        if(Player2D.player != null && transitioning) {
            Player2D.player.FreezePlayer(null);
        }

    }

	public void UpdateObjects()
	{
        if (DogFollow.dog != null)
        {
            if(hidingDog)
            {
                DogFollow.dog.gameObject.SetActive(false);
            }
            else
            {
                DogFollow.dog.gameObject.SetActive(true);
            }
        }
        if (updatingPlayerPos)
        {
            // Only x and y come from the target; z is always set to 1.
            Player2D.player.transform.localPosition = new Vector3(newPlayerPos.x, newPlayerPos.y, 1);
        }
        if (DarknessController.darknessController != null)
        {
            Player2D.player.gameObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            DarknessController.darknessController.SetInstantDarkness(darkness);
        }
        // The incoming room's camera is updated before the rooms are swapped.
        if (objectToShow != null && objectToShow.GetComponent<CameraController>() != null)
        {
            objectToShow.GetComponent<CameraController>().UpdateCamera();
        }
        if(objectToHide != null) { 
    		Camera.main.transform.parent = null;
    		objectToHide.SetActive (false);
        }
        if(objectToShow != null)
        {
            objectToShow.SetActive(true);
        }
        // The cast keeps the numeric value, so LEFT, RIGHT, UP and DOWN map onto
        // Player2D.direction only if that enum lists its values in the same order. NONE is stored
        // as the current direction but does not set a facing or trigger an idle animation.
        Player2D.player.currentDir = (Player2D.direction)dir;
        if (dir != TargetPlayerDirection.NONE) {
            Player2D.player.SetDirection((Player2D.direction)dir);
            switch ((Player2D.direction)dir) {
                case Player2D.direction.DOWN:
                    Player2D.player.GetComponent<Animator>().SetTrigger("IdleF");
                    break;
                case Player2D.direction.UP:
                    Player2D.player.GetComponent<Animator>().SetTrigger("IdleB");
                    break;
                case Player2D.direction.LEFT:
                    Player2D.player.GetComponent<Animator>().SetTrigger("IdleL");
                    break;
                case Player2D.direction.RIGHT:
                    Player2D.player.GetComponent<Animator>().SetTrigger("IdleR");
                    break;
            }
        }
        // Progress is saved after the swap, unless the transition was set up with ignoreSave.
        if (!ignoringSave) {
            GameController_2D.SaveGame(true, true, false);
        }
        BuddyButtonController.currentLocation = BuddyButtonRegion.Location.NONE;
    }

    public void hideSelf()
    {
        if (!keepFrozen) {
            Player2D.player.UnfreezePlayer();
        }
        Player2D.player.GetComponent<BoxCollider2D>().enabled = true;
        PauseController_2D.UnlockPause();
        transitioning = false;
        // The coroutine runs on this object and deactivates it as its last step.
        StartCoroutine(enablePlayer());
    }

    private IEnumerator enablePlayer()
    {
        yield return new WaitForSeconds(0.25f);
        if (local) {
            Player2D.player.transform.parent = playerParent;
        }
        Player2D.player.enabled = true;
        this.gameObject.SetActive(false);
    }

	public void playFadeSound()
	{
		fadeSrc.PlayOneShot (fadeSound);
	}
}
