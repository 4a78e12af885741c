/*
 * Makes an overworld enemy chase the player by NavMeshAgent after it is enabled. Contact with the
 * player, or a Hit from the player, then starts an encounter through EncounterController with the
 * EncounterInitiator on the enemy's parent. OnEnable resets the state and starts a silent chase
 * sound, and half a second later SetHit opens the gate that Update, collisions and Hit all check
 * first. While chasing, Update slows the player, locks pausing, steers toward the player, picks a
 * walk animation from velocity and shakes the camera. The chase sound fades in as its pitch keeps
 * rising.
 */
using UnityEngine.AI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyChaser : MonoBehaviour {

    bool hit;
    public bool isHit;
    /// <summary>
    /// Set on the first player contact or on Hit, so OnCollisionEnter starts at most one encounter
    /// per enable.
    /// </summary>
    bool impacted;

    bool canChase = true;

    float hitTimer = 0.2f;

    AudioClip impactSound;

    /// <summary>
    /// Stays false for the first 0.5 seconds after enabling, until the Invoke of SetHit sets it.
    /// </summary>
    bool canHit = false;

    public static bool ChaseAllowed = true;

    private void OnEnable()
    {
        GetComponent<Animator>().speed = 2f;
        GetComponent<NavMeshAgent>().enabled = true;
        canChase = true;
        hit = false;
        isHit = false;
        GetComponent<BoxCollider>().enabled = transform;
        impacted = false;

        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
        GetComponent<AudioSource>().clip = EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetChaseSound();
        GetComponent<AudioSource>().volume = 0f;
        GetComponent<AudioSource>().Play();
        GetComponent<AudioSource>().pitch = 0.75f;
        // Invoke calls SetHit by name, so renaming that method breaks the delay.
        Invoke("SetHit", 0.5f);
    }

    public void SetHit()
    {
        canHit = true;
    }

    void Start () {
        impactSound = EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetFirstStrikeSound();

    }



    float chaseSpeed = 10.5f;

    void Update()
    {
        if (!canHit)
        {
            return;
        }

        if (canChase)
        {
            Player2_5D.player.SetSpeed(3.25f);
            PauseController_2D.LockPause();
            GetComponent<Animator>().speed = 2f;
            GetComponent<NavMeshAgent>().speed = chaseSpeed;
            // The target keeps the enemy's own height and takes only the player's x and z.
            GetComponent<NavMeshAgent>().SetDestination(new Vector3(Player2_5D.player.transform.position.x, transform.position.y, Player2_5D.player.transform.position.z));
            CheckDirection();
            Camera.main.gameObject.GetComponent<ObjectShaker>().InitiateShake(0.125f, true);
        }
        else
        {
            GetComponent<Animator>().speed = 0f;
            GetComponent<NavMeshAgent>().speed = 0f;
        }

        // Volume rises by 5.75 per second until it reaches SoundVolumeManager.GENERAL_VOLUME, and
        // is then held there.
        if (GetComponent<AudioSource>().volume < SoundVolumeManager.GENERAL_VOLUME)
        {
            GetComponent<AudioSource>().volume += Time.deltaTime * 5.75f;
        }
        else
        {
            GetComponent<AudioSource>().volume = SoundVolumeManager.GENERAL_VOLUME;
        }

        // Pitch has no cap: starting at 0.75, after 2 seconds it reaches 3.25.
        GetComponent<AudioSource>().pitch += Time.deltaTime * 1.25f;

        // Once Hit has run, a second InitiateEncounter call with true follows when hitTimer
        // reaches 0.2 seconds later, after the player's speed is reset.
        if (hit)
        {
            hitTimer -= Time.deltaTime;
            if (hitTimer <= 0f)
            {
                Player2_5D.player.ResetSpeed();
                EncounterController.currentEncounter.InitiateEncounter(transform.parent.GetComponent<EncounterInitiator>(), true);
                hit = false;
            }
        }
    }

    void CheckDirection()
    {
        // The larger of the x and z velocity picks the axis, and ties go to z. For example, (3, 0,
        // -5) gives FORWARD, and a stopped agent also gives FORWARD because z is not above zero.
        Vector3 moveDir = GetComponent<NavMeshAgent>().velocity;

        float xDir = moveDir.x;
        float zDir = moveDir.z;

        if (Mathf.Abs(xDir) > Mathf.Abs(zDir))
        {
            if (xDir > 0f)
            {
                SetDirection(EnemyPathNode.Direction.RIGHT);
            }
            else
            {
                SetDirection(EnemyPathNode.Direction.LEFT);
            }
        }
        else
        {
            if (zDir > 0f)
            {
                SetDirection(EnemyPathNode.Direction.BACK);
            }
            else
            {
                SetDirection(EnemyPathNode.Direction.FORWARD);
            }
        }
    }

    void SetDirection(EnemyPathNode.Direction dir)
    {
        // All four walk triggers are cleared first, so only the newly chosen one stays pending.
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkb");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");

        switch (dir)
        {
            case EnemyPathNode.Direction.BACK:
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkb");
                break;
            case EnemyPathNode.Direction.FORWARD:
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkf");
                break;
            case EnemyPathNode.Direction.RIGHT:
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");
                break;
            case EnemyPathNode.Direction.LEFT:
                GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkl");
                break;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (!canHit)
        {
            return;
        }

        // Only objects tagged Player count, and one named "slash" in any case is excluded, so only
        // the player body itself starts this encounter.
        if (other.gameObject.tag.Equals("Player") && other.gameObject.name.ToLower() != "slash")
        {
            if (impacted)
            {
                return;
            }
            if (GetComponent<AudioSource>() == null)
            {
                gameObject.AddComponent<AudioSource>();
            }
            Camera.main.gameObject.GetComponent<ObjectShaker>().StopShake();
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().volume = SoundVolumeManager.GENERAL_VOLUME;
            GetComponent<AudioSource>().pitch = 1f;
            GetComponent<AudioSource>().PlayOneShot(impactSound);
            impacted = true;
            print(gameObject.name + " INITIATED FIGHT!");
            // Turning off the collider and the chase stops further contacts and stops the agent in
            // Update.
            GetComponent<BoxCollider>().enabled = false;
            canChase = false;
            // Passes false, while Hit passes true.
            EncounterController.currentEncounter.InitiateEncounter(transform.parent.GetComponent<EncounterInitiator>(), false);
            
        }
    }

    public void Hit()
    {
        if (!canHit)
        {
            return;
        }

        // A newly added AudioSource is set up as in OnEnable, then stopped just below.
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
            GetComponent<AudioSource>().clip = EncounterController.currentEncounter.GetComponent<EncounterSoundManager>().GetChaseSound();
            GetComponent<AudioSource>().volume = 0f;
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().pitch = 0.75f;
        }
        Camera.main.gameObject.GetComponent<ObjectShaker>().StopShake();
        GetComponent<AudioSource>().Stop();
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkb");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkf");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkr");
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_walkl");
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_idlel");
        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_damaged");
        GetComponent<AudioSource>().volume = SoundVolumeManager.GENERAL_VOLUME;
        GetComponent<AudioSource>().pitch = 1f;
        GetComponent<AudioSource>().PlayOneShot(impactSound);
        // Shakes the enemy itself for 0.5, separately from the camera shake that was just stopped.
        GetComponent<ObjectShaker>().InitiateShake(0.5f, true);
        canChase = false;
        hit = true;
        isHit = true;
        impacted = true;
        GetComponent<BoxCollider>().enabled = false;
        canChase = false;
        EncounterController.currentEncounter.InitiateEncounter(transform.parent.GetComponent<EncounterInitiator>(), true);
    }
}
