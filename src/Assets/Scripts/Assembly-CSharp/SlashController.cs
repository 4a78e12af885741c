/*
 * Drives the player's sword slash: it reads Left Shift, plays the swing sound and a
 * direction-specific animation trigger, and reacts to whatever the slash collider touches. The
 * main instance registers itself as the static controller that PlaySound uses. A swing stays
 * active from Slash until HideSlash clears it. Per-swing flags stop a companion stab or a button
 * press from repeating within one swing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class SlashController : MonoBehaviour
{
    [SerializeField] private bool isMain = true;

    private bool slashing;
    public bool lockSlash;

    [SerializeField] private AudioClip slashSound;

    public static SlashController controller;

    public static bool overrideSlash = false;
    private void Awake()
    {
        if (isMain)
        {
            controller = this;
        }
    }
    private void Start()
    {
        // In scene build index 4, a saved CanSlash value of 1 locks slashing for this instance.
        if(SceneManager.GetActiveScene().buildIndex == 4) 
        {
            if (ZPlayerPrefs.GetInt("CanSlash") == 1)
            {
                lockSlash = true;
            }
        }

        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
    }

    public static void PlaySound(AudioClip sound)
    {
        // Relies on a main instance having run Awake; if none has registered, controller is null.
        controller.GetComponent<AudioSource>().PlayOneShot(sound);
    }
    private void Update()
    {
        GetComponent<AudioSource>().volume = SoundVolumeManager.GeneralWorldVolume;

        if (!lockSlash)
        {
            // && binds tighter than ||. A normal slash needs an unfrozen, interactable player and
            // no swing in progress, while overrideSlash allows one even mid-swing or when the
            // player is frozen.
            if (isMain && !Player2_5D.player.Frozen() && Player2_5D.player.CanInteract() && Input.GetKeyDown(KeyCode.LeftShift) && !slashing || isMain && Input.GetKeyDown(KeyCode.LeftShift) && overrideSlash)
            {
                Slash(Player2_5D.player.currentDir);
            }
        }
    }

    public void Slash(Player2_5D.direction dir)
    {
        // Clears the companion-stab guard for the new swing; only HideSlash clears slashing.
        swung = false;
        slashing = true;
        if(GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().PlayOneShot(slashSound);
        }
        switch (dir)
        {
            case Player2_5D.direction.DOWN:
                GetComponent<Animator>().SetTrigger("slash_down");
                break;
            case Player2_5D.direction.UP:
                GetComponent<Animator>().SetTrigger("slash_up");
                break;
            case Player2_5D.direction.LEFT:
                GetComponent<Animator>().SetTrigger("slash_left");
                break;
            case Player2_5D.direction.RIGHT:
                GetComponent<Animator>().SetTrigger("slash_right");
                break;
        }
    }

    bool hitButton;
    bool swung;

    /// <summary>
    /// The tree, companion, cage and instrument checks run independently. The lever, button, enemy
    /// and shaker checks form one else-if chain in which only the first match acts.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<TreeChopper>() != null)
        {
            other.GetComponent<TreeChopper>().Chop();
        }
        if (other.gameObject.GetComponent<CompanionStabController>() != null && !swung)
        {
            swung = true;
            other.GetComponent<CompanionStabController>().Stab();
        }
        if (other.gameObject.GetComponent<CageBreaker>() != null)
        {
            other.GetComponent<CageBreaker>().Hit();
        }

        // Instruments are matched by lowercase object name and must carry an AudioSource.
        if (other.gameObject.name.ToLower() == "drum" || other.gameObject.name.ToLower() == "trumpet" || other.gameObject.name.ToLower() == "tuba" || other.gameObject.name.ToLower() == "bass" || other.gameObject.name.ToLower() == "snare")
        {
            other.GetComponent<AudioSource>().Play();
        }
        if(other.gameObject.GetComponent<LeverFlipper>() != null)
        {
            other.GetComponent<LeverFlipper>().Flip(true);
        }else if(other.gameObject.GetComponent<ButtonClicker>() != null && !hitButton)
        {
            hitButton = true;
            other.GetComponent<ButtonClicker>().Click();
        }
        else if(other.gameObject.GetComponent<EnemyChaser>() != null)
        {
            // The enemy's wander, chase and navmesh components are switched off before Hit, so the
            // object must also have EnemyWander and NavMeshAgent.
            other.gameObject.GetComponent<EnemyWander>().enabled = false;
            other.gameObject.GetComponent<EnemyChaser>().enabled = false;
            other.gameObject.GetComponent<NavMeshAgent>().enabled = false;

            other.gameObject.GetComponent<EnemyChaser>().Hit();
        }
        else if (other.gameObject.GetComponent<ObjectShaker>() != null)
        {
            other.GetComponent<ObjectShaker>().InitiateShake(0.075f, false);
        }
    }
    public void HideSlash()
    {
        hitButton = false;
        slashing = false;
    }
}
