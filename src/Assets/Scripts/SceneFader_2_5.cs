/*
 * Runs a room-to-room transition in three calls that must come in order. SetupTransition records
 * the rooms, the player target, the darkness, the facing and the follow options, and it blocks
 * pausing. UpdateObjects then moves the player, party and dog, applies the darkness, swaps the
 * active room, sets the idle facing and saves the position. hideSelf unfreezes the player unless
 * keepFrozen is set and unlocks pausing; after a quarter-second coroutine it re-enables the player
 * and deactivates this fader. The fields written by SetupTransition are the only link between
 * these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneFader_2_5 : MonoBehaviour
{
    public enum TargetPlayerDirection
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        NONE
    }
    GameObject objectToHide;
    GameObject objectToShow;
    Vector3 newPlayerPos;
    [SerializeField] AudioClip fadeSound;
    [SerializeField] AudioSource fadeSrc;
    [SerializeField] AudioSource targetSong;
    [SerializeField] Transform playerParent;
    private bool keepFrozen;
    private float darkness;
    bool local;
    bool hidingDog;
    bool updatingPlayerPos;
    bool ignoringSave;
    bool allowPartyFollow, allowDogFollow;
    TargetPlayerDirection dir;

    private void Start()
    {
        // Places the fader 7 units in front of the main camera; SetupTransition repeats this so
        // the fader follows the camera's current position.
        transform.position = Camera.main.transform.position + Camera.main.transform.forward * 7;
    }

    private void Update()
    {
        if (fadeSrc != null)
        {
            // Keeps the fade sound in step with the UI volume setting every frame.
            fadeSrc.volume = SoundVolumeManager.UIVolume;
        }
    }

    public void SetupTransition(GameObject thingToHide, GameObject thingToShow, Vector3 targetPlayerPos, bool keepFrozen, float newDarkness = 0, TargetPlayerDirection playerDir = TargetPlayerDirection.NONE, bool allowDogFollow = false, bool updatePlayerPos = true, bool ignoreSave = false, bool allowPartyFollow = false)
    {
        dir = playerDir;
        transform.position = Camera.main.transform.position + Camera.main.transform.forward * 7;
        objectToHide = thingToHide;
        objectToShow = thingToShow;
        newPlayerPos = targetPlayerPos;
        this.keepFrozen = keepFrozen;
        darkness = newDarkness;
        updatingPlayerPos = updatePlayerPos;
        ignoringSave = ignoreSave;
        this.allowPartyFollow = allowPartyFollow;
        this.allowDogFollow = allowDogFollow;
        // Pausing stays blocked until hideSelf calls UnlockPause.
        PauseController_2D.canPause = false;
    }

    public void UpdateObjects()
    {
        // Update player and party position
        if (updatingPlayerPos)
        {
            // This sets the local position, so newPlayerPos is relative to the player's parent.
            Player2_5D.player.transform.localPosition = new Vector3(newPlayerPos.x, newPlayerPos.y, newPlayerPos.z);

            if (allowPartyFollow)
            {
                PartyManager.manager.transform.GetChild(1).gameObject.SetActive(true);
                PartyManager.manager.transform.GetChild(2).gameObject.SetActive(true);
                // PartyManager children 1 and 2 are shown and the player's PartyFollower gets the
                // arrival point; without allowPartyFollow both children are hidden.
                Player2_5D.player.GetComponent<PartyFollower>().SetTransitionPosition(newPlayerPos);
            } else
            {
                PartyManager.manager.transform.GetChild(1).gameObject.SetActive(false);
                PartyManager.manager.transform.GetChild(2).gameObject.SetActive(false);
            }

            // Update dog position
            if (CompanionFollower.follower != null)
            {
                // Only show dog in allowed areas
                if (!allowDogFollow)
                {
                    CompanionFollower.follower.gameObject.SetActive(false);
                }
                else
                {
                    CompanionFollower.follower.SetTransitionPosition(newPlayerPos);
                    CompanionFollower.follower.gameObject.SetActive(true);
                }

                // If dog is disabled but scene allows it, show it
                foreach (string escapeName in Door_2_5.ShowDogAreas)
                {
                    if (objectToShow.gameObject.name.ToLower() == escapeName.ToLower())
                    {
                        CompanionFollower.follower.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Update darkness level
        if (DarknessController.darknessController != null)
        {
            DarknessController.darknessController.SetInstantDarkness(darkness);
        }

        // Update room camera prob
        if (objectToShow.GetComponent<CameraController>() != null)
        {
            // The room camera is updated before the new room is activated below.
            objectToShow.GetComponent<CameraController>().UpdateCamera();
        }

        // Fade rooms
        if(objectToHide != null)
        {
            // Hide runs before show, so if both refer to the same object it ends up active.
            objectToHide.SetActive(false);
        }

        if(objectToShow != null)
        {
            objectToShow.SetActive(true);
        }

        // Update player idle to face direction
        if(dir != TargetPlayerDirection.NONE)
        {
            // The cast maps by integer value (LEFT 0, RIGHT 1, UP 2, DOWN 3), so these values must
            // line up with Player2_5D.direction for the facing to match.
            Player2_5D.player.SetDirection((Player2_5D.direction)dir);
            // The stop trigger and every idle trigger are cleared first, so a trigger still
            // pending from before the transition cannot override the one set below.
            Player2_5D.player.GetComponent<Animator>().ResetTrigger("stop");
            Player2_5D.player.GetComponent<Animator>().ResetTrigger("friendo_idlef");
            Player2_5D.player.GetComponent<Animator>().ResetTrigger("friendo_idleb");
            Player2_5D.player.GetComponent<Animator>().ResetTrigger("friendo_idler");
            Player2_5D.player.GetComponent<Animator>().ResetTrigger("friendo_idlel");

            switch ((Player2_5D.direction)dir)
            {
                case Player2_5D.direction.DOWN:
                    Player2_5D.player.GetComponent<Animator>().SetTrigger("friendo_idlef");
                    break;
                case Player2_5D.direction.UP:
                    Player2_5D.player.GetComponent<Animator>().SetTrigger("friendo_idleb");
                    break;
                case Player2_5D.direction.LEFT:
                    Player2_5D.player.GetComponent<Animator>().SetTrigger("friendo_idlel");
                    break;
                case Player2_5D.direction.RIGHT:
                    Player2_5D.player.GetComponent<Animator>().SetTrigger("friendo_idler");
                    break;
            }
        }

        // Save area position unless disabled
        if (!ignoringSave && objectToShow.GetComponent<CameraController>() != null)
        {
            Player2_5D.player.SavePlayerPosition();
            ZPlayerPrefs.SetInt("RoomID_2", objectToShow.GetComponent<CameraController>().roomID);
        }
    }

    public void hideSelf()
    {
        // Move player
        if (!keepFrozen)
        {
            Player2_5D.player.UnfreezePlayer();
        }

        // Enable door box collider
        Player2_5D.player.transform.GetChild(1).GetComponent<BoxCollider>().enabled = true;

        // Self destruct workaround (object deactivation and frame delay)
        PauseController_2D.UnlockPause();
        // Deactivating this object stops its coroutines, so the deactivation comes as the
        // coroutine's last step, after the 0.25 s wait.
        StartCoroutine(enablePlayer());
    }

    IEnumerator enablePlayer()
    {
        yield return new WaitForSeconds(.25f);
        Player2_5D.player.enabled = true;
        gameObject.SetActive(false);
    }

    public void playFadeSound()
    {
        fadeSrc.PlayOneShot(fadeSound);
    }
}
