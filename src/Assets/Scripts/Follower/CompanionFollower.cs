/*
 * Drives a companion that trails the player on a NavMesh. Each frame Update refreshes the shared
 * static distance limits, lets the current CompanionFollowerState act on this component through
 * Process, then replaces it with whatever GetNextState returns. States steer through WalkTo, RunTo
 * and Stop, which set the NavMeshAgent's speed and destination and fire one of four walk triggers
 * through SetDirection. WalkTo closes one axis at a time, while RunTo heads straight for the
 * target. The position is kept in ZPlayerPrefs as "x/y/z" and reloaded on Awake and half a second
 * after enabling, and during a door transition the companion stays hidden until the player has
 * moved far enough away.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class CompanionFollower : MonoBehaviour {
    public enum CompanionDirection {
        Left,
        Right,
        Forward,
        Back
    };

    /// <summary>
    /// Last direction passed to SetDirection, returned by GetDirection.
    /// </summary>
    CompanionDirection currentDirection;
    /// <summary>
    /// Set in Awake; the static save and load methods act through it, so they use the most recently
    /// awakened instance.
    /// </summary>
    public static CompanionFollower follower;
    /// <summary>
    /// Starts as the shared follow state and is replaced after every Process call.
    /// </summary>
    CompanionFollowerState currentState;

    [SerializeField] float walkSpeed;
    [SerializeField] float chaseSpeed;

    [SerializeField] float sitDistance;
    [SerializeField] float chaseDistance;
    [SerializeField] float wanderDistance;
    [SerializeField] float stopDistance;

    /// <summary>
    /// Static copies read outside this class, refreshed on each Update that is not waiting for a
    /// door; with a party count of 2, SIT_DISTANCE and STOP_DISTANCE both become 1.25 × 2 = 2.5.
    /// </summary>
    public static float SIT_DISTANCE;
    public static float CHASE_DISTANCE;
    public static float WANDER_DISTANCE;
    public static float STOP_DISTANCE;

    /// <summary>
    /// Set by SetTransitionPosition; while true, Update skips the state machine.
    /// </summary>
    bool waitingForDoor = false;

    /// <summary>
    /// Applied as a local position under PartyManager's transform, and compared with the player's
    /// local position.
    /// </summary>
    Vector3 transitionPosition;

    [SerializeField] AudioClip barkSound;
  
    /// <summary>
    /// Chooses which axis WalkTo closes first: true means z, false means x.
    /// </summary>
    bool prioritizeZ;
    /// <summary>
    /// Seconds left before UpdateDirectionPriority picks an axis again at random.
    /// </summary>
    float changeDirectionTimer;
    /// <summary>
    /// Position at the end of the previous WalkTo call, used to work out facing from movement.
    /// </summary>
    Vector3 previousPosition;
    /// <summary>
    /// True from a RunTo call until the next WalkTo, so RunTo picks an axis priority only on the
    /// first frame of a chase.
    /// </summary>
    bool chasing = false;

    void Awake () {
        // Assigned before LoadCompanionPosition, because that method writes through the static
        // follower.
        follower = this;
        currentState = CompanionFollowerFSM.followState;
        SecureSaveSetup.Unlock();
        LoadCompanionPosition();
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().volume = 1;
        }
        
    }
    private void OnEnable()
    {
        // Deferred by 0.5 seconds and called by name, so renaming DisableDog breaks it silently.
        Invoke("DisableDog", .5f);
    }
    void DisableDog()
    {
        LoadCompanionPosition();
        // A NavMeshAgent keeps its own position, so after the transform is moved it must be warped
        // there or it snaps back.
        GetComponent<NavMeshAgent>().Warp(transform.position);
        if (ZPlayerPrefs.GetInt("DogDisabled") == 1)
        {
            // Deactivating here means the next activation runs OnEnable again and repeats this
            // check.
            this.gameObject.SetActive(false);
        }
    }

    public void SetTransitionPosition(Vector3 position)
    {
        // Hides the sprite and defers placement until Update sees the player far enough from the
        // transition point.
        GetComponent<SpriteRenderer>().enabled = false;
        waitingForDoor = true;
        transitionPosition = position;
    }

    // Update is called once per frame
    void Update () {
        if (waitingForDoor)
        {
            // The limit grows with the party: with 3 members the player must be more than 7.5
            // units from the transition point.
            if (Vector3.Distance(Player2_5D.player.transform.localPosition, transitionPosition) > 2.5f * PartyManager.manager.GetPartyCount())
            {
                // Parenting to PartyManager first makes transitionPosition act as an offset from
                // it, and unparenting afterwards keeps the resulting world position.
                transform.parent = PartyManager.manager.transform;
                transform.localPosition = transitionPosition;
                GetComponent<NavMeshAgent>().Warp(transform.position);
                transform.parent = null;

                
                waitingForDoor = false;
                GetComponent<SpriteRenderer>().enabled = true;
                SaveCompanionPosition();
            }
            else
            {
                // While the player is still within that range of the companion, it simply
                // reappears where it stands.
                if (Vector3.Distance(Player2_5D.player.transform.position, transform.position) <= 2.5f * PartyManager.manager.GetPartyCount())
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                    waitingForDoor = false;
                }
            }
            // No state logic runs on any frame spent waiting for the door.
            return;
        }

        CHASE_DISTANCE = chaseDistance;
        WANDER_DISTANCE = wanderDistance;
        SIT_DISTANCE = 1.25f * PartyManager.manager.GetPartyCount();
        STOP_DISTANCE = 1.25f * PartyManager.manager.GetPartyCount();
        currentState.Process(this);
        // The state chosen here first runs its Process on the next frame.
        currentState = currentState.GetNextState(this.gameObject);
        // Copies only the camera's pitch, so the sprite tilts toward the camera with zero yaw and
        // roll.
        transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, 0, 0);
    }

    public void Bark()
    {
        GetComponent<AudioSource>().volume = 1;
        GetComponent<Animator>().SetTrigger("bark");
    }

    public static void Print(string text)
    {
        MonoBehaviour.print(text);
    }

    /// <summary>
    /// Rounds to two decimals, for example 3.456 → 3.46, so WalkTo treats coordinates that differ
    /// only in the third decimal as aligned.
    /// </summary>
    float rounded(float num)
    {
        return Mathf.Round(num * 100) / 100;
    }


    /// <summary>
    /// If z already differs by 0.1 or less, x is closed first, and if x is within 0.1, z is.
    /// Otherwise a random axis is picked every 2.5 to 4 seconds. Example: companion at (0,0,0) and
    /// target (3,0,0.05) gives prioritizeZ false. The integer Random.Range(0,2) returns 0 or 1.
    /// </summary>
    public void UpdateDirectionPriority(Vector3 target)
    {
        if (Mathf.Abs(target.z - transform.position.z) <= .1f)
        {
            prioritizeZ = false;
            return;
        }

        if (Mathf.Abs(target.x - transform.position.x) <= .1f)
        {
            prioritizeZ = true;
            return;
        }

        changeDirectionTimer -= Time.deltaTime;
        if (changeDirectionTimer <= 0)
        {
            changeDirectionTimer = Random.Range(2.5f, 4);

            if (Random.Range(0,2) == 0)
            {
                prioritizeZ = true;
            }
            else
            {
                prioritizeZ = false;
            }
        }
        
    }

    public void WalkTo(Vector3 target)
    {
        // Setting isStopped or a destination on an agent that is not on a NavMesh raises errors,
        // so nothing changes in that case.
        if (!GetComponent<NavMeshAgent>().isOnNavMesh)
        {
            return;
        }
        chasing = false;
        GetComponent<NavMeshAgent>().isStopped = false;

        GetComponent<NavMeshAgent>().speed = walkSpeed;
        GetComponent<Animator>().speed = 1;

        UpdateDirectionPriority(target);

        // Each destination differs from the current position on one axis only, which gives
        // L-shaped moves: from (0,0,0) toward (2,0,3) with z first, the destination is (0,0,3). If
        // both rounded axes already match, no new destination is set and the agent keeps the
        // previous one.
        if (prioritizeZ)
        {
            if (rounded(transform.position.z) < rounded(target.z))
            {
                GetComponent<NavMeshAgent>().SetDestination(new Vector3(transform.position.x, transform.position.y, target.z));
            }
            else if (rounded(transform.position.z) > rounded(target.z))
            {
                GetComponent<NavMeshAgent>().SetDestination(new Vector3(transform.position.x, transform.position.y, target.z));
            }
            else if (rounded(transform.position.x) > rounded(target.x))
            {
                GetComponent<NavMeshAgent>().SetDestination(new Vector3(target.x, transform.position.y, transform.position.z));
            }
            else if (rounded(transform.position.x) < rounded(target.x))
            {
                GetComponent<NavMeshAgent>().SetDestination(new Vector3(target.x, transform.position.y, transform.position.z));
            }

        }
        else
        {
        if (rounded(transform.position.x) > rounded(target.x))
        {
            GetComponent<NavMeshAgent>().SetDestination(new Vector3(target.x, transform.position.y, transform.position.z));
        }
        else if (rounded(transform.position.x) < rounded(target.x))
        {
            GetComponent<NavMeshAgent>().SetDestination(new Vector3(target.x, transform.position.y, transform.position.z));
        }
        else if (rounded(transform.position.z) < rounded(target.z))
        {
            GetComponent<NavMeshAgent>().SetDestination(new Vector3(transform.position.x, transform.position.y, target.z));
        }
        else if (rounded(transform.position.z) > rounded(target.z))
        {
            GetComponent<NavMeshAgent>().SetDestination(new Vector3(transform.position.x, transform.position.y, target.z));
        }
        }

        // Facing comes from the displacement since the previous WalkTo call, not from the agent's
        // velocity.
        UpdateDirection(previousPosition, transform.position);
        previousPosition = transform.position;
    }

    /// <summary>
    /// The larger of the x and z changes decides the facing. Ties, including no movement at all,
    /// fall to the z branch, and with equal z that gives Forward.
    /// </summary>
    void UpdateDirection(Vector3 posA, Vector3 posB)
    {
        float deltaX = Mathf.Abs(posA.x - posB.x);
        float deltaZ = Mathf.Abs(posA.z - posB.z);

        if (deltaX > deltaZ)
        {
            if (posB.x > posA.x)
            {
                SetDirection(CompanionDirection.Right);
            }
            else
            {
                SetDirection(CompanionDirection.Left);
            }
        }
        else
        {
            if (posB.z > posA.z)
            {
                SetDirection(CompanionDirection.Back);
            }
            else
            {
                SetDirection(CompanionDirection.Forward);
            }
        }

    }

    public void RunTo(Vector3 target)
    {
        if (!chasing)
        {
        UpdateDirectionPriority(target);
        }

        chasing = true;
        GetComponent<Animator>().speed = 1.25f;
        GetComponent<NavMeshAgent>().isStopped = false;

        GetComponent<NavMeshAgent>().speed = chaseSpeed;
        // Unlike WalkTo, this goes straight for the target, at chaseSpeed and with the animator
        // running 1.25 times faster.
        GetComponent<NavMeshAgent>().SetDestination(target);
        Vector3 velocity = GetComponent<NavMeshAgent>().velocity;

        float velocityX = velocity.x;
        float velocityZ = velocity.z;

        // Facing follows the agent's current velocity; a zero velocity gives Forward.
        if (Mathf.Abs(velocityX) > Mathf.Abs(velocityZ))
        {
            if (velocityX > 0)
            {
                SetDirection(CompanionDirection.Right);
            }
            else
            {
                SetDirection(CompanionDirection.Left);
            }
        }
        else
        {
            if (velocityZ > 0)
            {
                SetDirection(CompanionDirection.Back);
            }
            else
            {
                SetDirection(CompanionDirection.Forward);
            }
        }

    }

    public void SetDirection(CompanionDirection direction, bool running = false)
    {
        // Fires a trigger on every call, even when the direction has not changed, so triggers can
        // be left pending until Stop resets them.
        switch (direction)
        {
            case CompanionDirection.Back:
                GetComponent<Animator>().SetTrigger("companion_walk_b");
                break;
            case CompanionDirection.Forward:
                GetComponent<Animator>().SetTrigger("companion_walk_f");
                break;
            case CompanionDirection.Left:
                GetComponent<Animator>().SetTrigger("companion_walk_l");
                break;
            case CompanionDirection.Right:
                GetComponent<Animator>().SetTrigger("companion_walk_r");
                break;
        }

        currentDirection = direction;
    }

    public void Stop()
    {
        // Clearing all four triggers keeps a pending one from restarting a walk animation after
        // stopping.
        GetComponent<Animator>().ResetTrigger("companion_walk_b");
        GetComponent<Animator>().ResetTrigger("companion_walk_f");
        GetComponent<Animator>().ResetTrigger("companion_walk_l");
        GetComponent<Animator>().ResetTrigger("companion_walk_r");
        // The agent is only halted when it is on a NavMesh, since isStopped cannot be set
        // otherwise.
        if (GetComponent<NavMeshAgent>().isOnNavMesh)
        {
            GetComponent<NavMeshAgent>().isStopped = true;
        }
    }

    public static void SaveCompanionPosition()
    {
        if (follower != null)
        {
            Vector3 pos = follower.transform.localPosition;
            // Stores the local position joined by "/", for example (1.5, 0, -2) → "1.5/0/-2".
            ZPlayerPrefs.SetString("CompanionPosition", pos.x + "/" + pos.y + "/" + pos.z);
        }
    }

    /// <summary>
    /// Stores a given position without needing an instance.
    /// </summary>
    public static void SaveCompanionPosition(Vector3 pos)
    {      
        ZPlayerPrefs.SetString("CompanionPosition", pos.x + "/" + pos.y + "/" + pos.z);   
    }

    public static void LoadCompanionPosition()
    {
        // Nothing is loaded while the active scene's build index is 5.
        if (SceneManager.GetActiveScene().buildIndex != 5)
        {
            if (ZPlayerPrefs.HasKey("CompanionPosition"))
            {
                string[] loadString = ZPlayerPrefs.GetString("CompanionPosition").Split('/');

                Vector3 loadPosition = new Vector3();
                // float.Parse without a format provider uses the current culture, the same one the
                // string concatenation in the save methods formatted with.
                loadPosition.x = float.Parse(loadString[0], NumberStyles.Float);
                loadPosition.y = float.Parse(loadString[1], NumberStyles.Float);
                loadPosition.z = float.Parse(loadString[2], NumberStyles.Float);

                // Moves only the transform; DisableDog warps the agent afterwards.
                follower.transform.localPosition = loadPosition;
            }
        }
    }

    public CompanionDirection GetDirection()
    {
        return currentDirection;
    }

    /// <summary>
    /// Moves 0.5 units per second in local space toward the pushed direction, with UP mapped to +z
    /// and DOWN to −z, but only when a 0.5-unit Physics2D raycast from the position's x and y finds
    /// no collider.
    /// </summary>
    public void TryPush(Player2_5D.direction dir)
    {
        switch (dir)
        {
            case Player2_5D.direction.RIGHT:
                if (!Physics2D.Raycast((Vector2)transform.position, Vector3.right, .5f))
                {
                    transform.Translate(Vector3.right * Time.deltaTime * .5f);
                }
                break;

            case Player2_5D.direction.UP:
                if (!Physics2D.Raycast((Vector2)transform.position, Vector3.forward, .5f))
                {
                    transform.Translate(Vector3.forward * Time.deltaTime * .5f);
                }
                break;

            case Player2_5D.direction.LEFT:
                if (!Physics2D.Raycast((Vector2)transform.position, Vector3.left, .5f))
                {
                    transform.Translate(Vector3.left * Time.deltaTime * .5f);
                }
                break;

            case Player2_5D.direction.DOWN:
                if (!Physics2D.Raycast((Vector2)transform.position, Vector3.back, .5f))
                {
                    transform.Translate(Vector3.back * Time.deltaTime * .5f);
                }
                break;
        }
    }
}
