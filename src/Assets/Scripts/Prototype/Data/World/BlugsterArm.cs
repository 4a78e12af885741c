using UnityEngine;

/// <summary>
/// Arm sent through the party during Weird Flex. It sweeps left past the target, reappears to the
/// right of its start and slides back in.
/// </summary>
public class BlugsterArm : MonoBehaviour
{
    bool running = false;
    Move_Blugster_WeirdFlex initiator;
    FriendlyEncounterActor targetActor;
    int moveState;  // 0 = moving close to target, 1 = moving back to initial position

    [SerializeField] float moveSpeed;
    Vector3 startPos;

    public bool canApplyInsecure;
    bool hit = false;   // Avoid instutant death

    // Blugster Arm Sounds
    [Header("Blugster Arm Sounds")]
    [SerializeField] AudioClip landSound;
    [SerializeField] AudioClip impactSound;
    [SerializeField] AudioClip jumpSound;
    [SerializeField] AudioClip launchSound;

    // Records the start position and resets the state
    private void OnEnable()
    {
        // The position at enable is the home it returns to, so the arm has to be placed before it
        // is enabled.
        startPos = transform.position;
        running = false;
        canApplyInsecure = false;
    }

    private void Start()
    {
        // Update reads the AudioSource every frame.
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
    }

    // Used as animation event during EnemyCloseEncounter to play the land sound after the close jump
    private void PlayLandSound()
    {
        initiator.PlaySound(landSound);
    }

    void Update()
    {
        // In the final fight, the arm's own loop is disabled every frame.
        if (ThemBattleController.isFinalFight)
        {
            GetComponent<AudioSource>().enabled = false;
        }

        if (running)
        {
            if (moveState == 0)
            {
                // Fades the loop at 0.75 per second once past the target. It recovers at the same
                // rate on the way back.
                if (transform.position.x < targetActor.transform.position.x)
                {
                    GetComponent<AudioSource>().volume -= Time.deltaTime * .75f;
                }

                // Aims 10 units left of the target but switches state at 7.5 left, so it never
                // stops short of the switch.
                transform.position = Vector3.MoveTowards(transform.position, targetActor.transform.position + (Vector3.left * 10), Time.deltaTime * moveSpeed);

                if (transform.position.x <= targetActor.transform.position.x - 7.5f)
                {
                    // Reappears 7.5 units right of home and comes back from that side.
                    transform.position = startPos + (Vector3.right * 7.5f);
                    moveState++;
                }
            }

            else if (moveState == 1)
            {
                if(GetComponent<AudioSource>().volume < 1)
                {
                    GetComponent<AudioSource>().volume += Time.deltaTime * .75f;
                }

                transform.position = Vector3.MoveTowards(transform.position, startPos, Time.deltaTime * moveSpeed);

                // The "return" animation's event calls Return, which ends the move and disables
                // the arm.
                if (transform.position.x <= startPos.x)
                {
                    GetComponent<AudioSource>().Stop();
                    GetComponent<Animator>().SetTrigger("return");
                    running = false;
                }
            }
        }
    }

    // Plays the jump sound right as the weird flex user jumps on the floor in the close battle animation (because I copied the EnemyCloseEncounter enemies)
    private void PlayJumpSound()
    {
        initiator.PlaySound(jumpSound);
    }

    // Animation evnet all called "return"
    private void Return()
    {
        initiator.StartEnd();
        initiator.GetComponent<Animator>().SetTrigger("move_weird flex_returned");
        gameObject.SetActive(false);
    }

    // Starts a simple Back and forth of the arms to move towards, then out of the party of friendos
    private void BeginRun()
    {
        // The launch sound and the loop start only on the first call of a run.
        if (!running)
        {
            initiator.PlaySound(launchSound);
            GetComponent<AudioSource>().Play();
        }
        running = true;
    }

    public void Setup(Move_Blugster_WeirdFlex src, FriendlyEncounterActor target)
    {
        moveState = 0;
        initiator = src;
        // Cleared on every Setup, so each run can deal damage once.
        hit = false;
        this.targetActor = target;
    }

    // Collide against the friendly target and apply the initiator's move damage
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null)
        {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == targetActor)
            {
                if (hit)
                    return;


                initiator.PlaySound(impactSound);

                hit = true;

                // Apply some self-defeatist mod
                if (!targetActor.perfectBlocking)
                    canApplyInsecure = true;

                // canApplyInsecure is set only when the hit wasn't perfect-blocked. The damage
                // call happens either way.
                initiator.PerformDamage(false, targetActor);
            }
        }
    }
}
