/*
 * Turns a dock about its local Y axis between two angles and swaps which of two colliders is live.
 * Toggle flips the state, swaps the colliders and, unless ignoreFreeze is set, freezes the player.
 * Update then turns the dock toward the angle for the current state and unfreezes the player once
 * that angle is reached. The freezing flag is the state that links the two methods.
 */
using UnityEngine;

public class DockRotater : MonoBehaviour {
    [SerializeField]
    bool active;
    [SerializeField]
    float disabledRot, enabledRot;
    [SerializeField]
    GameObject activeCollider, disabledCollider;
    bool freezing;
    [SerializeField]
    bool ignoreFreeze;
    [SerializeField]
    AudioClip dockSound;
    [SerializeField]
    bool output;
    /// <summary>
    /// This is in degrees per second, so a 90° swing takes 90 / 120 = 0.75 s.
    /// </summary>
    float rotSpeed = 120;
    private void Awake()
    {
        // The dock starts at enabledRot with the disabled-state collider live, whatever active
        // holds. Update then turns it toward the angle that matches active.
        transform.localRotation = Quaternion.Euler(0, enabledRot, 0);
        if (activeCollider != null)
        {
            activeCollider.gameObject.SetActive(false);
        }
        if (disabledCollider != null)
        {
            disabledCollider.gameObject.SetActive(true);
        }
        // Toggle and Update both fetch an AudioSource, so one is added here if it is missing.
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
    }
    public void Toggle(bool playSound = false)
    {

        if (playSound)
        {
            GetComponent<AudioSource>().PlayOneShot(dockSound);
        }
        if (!ignoreFreeze)
        {
            Player2_5D.player.FreezePlayer();
        }
        // This marks a rotation in progress, so Update unfreezes the player only after a toggle
        // and not on every frame.
        freezing = true;
        if (active)
        {
            active = false;
            if (activeCollider != null)
            {
                activeCollider.gameObject.SetActive(false);
            }
            if (disabledCollider != null)
            {
                disabledCollider.gameObject.SetActive(true);
            }
        }
        else
        {
            active = true;
            if (activeCollider != null)
            {
                activeCollider.gameObject.SetActive(true);
            }
            if (disabledCollider != null)
            {
                disabledCollider.gameObject.SetActive(false);
            }
        }
    }
    private void Update()
    {
        // The volume is refreshed every frame to follow the global world volume setting.
        GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;
        if (active)
        {
            if (freezing)
            {
                // Unity's Quaternion == allows a small tolerance. This check runs before the
                // rotate step, so the unfreeze happens on the frame after the dock arrives.
                if (transform.localRotation == Quaternion.Euler(0, enabledRot, 0))
                {
                    if (!ignoreFreeze)
                    {
                        Player2_5D.player.UnfreezePlayer();
                    }
                    freezing = false;
                }
            }
            // RotateTowards stops at the target and never overshoots it. At 60 fps each step is
            // 120 / 60 = 2°.
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(0, enabledRot, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            if (freezing)
            {
                if (transform.localRotation == Quaternion.Euler(0, disabledRot, 0))
                {
                    if (!ignoreFreeze)
                    {
                        Player2_5D.player.UnfreezePlayer();
                    }
                    freezing = false;
                }
            }
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(0, disabledRot, 0), Time.deltaTime * rotSpeed);
        }
    }
}
