/*
 * Runs a dive attack as a state machine stepped each frame while moveStarted is set. The Pupath
 * dips slightly, hovers, flies straight up, then teleports above the target. There it drifts
 * between random heights while zigzagging sideways, and finally dives onto the target. A collision
 * during the dive either ends the move or, on a perfect block, sends it rebounding before ending.
 * A separate shadow sprite is pinned to its starting ground height and scaled and faded by how far
 * the Pupath is from it. The battle camera's panningUp flag is set for the whole move and cleared
 * in EndMove.
 */
using UnityEngine;

public class Move_Pupath_PupaMissile : EnemyEncounterMove
{
    [SerializeField]
    private GameObject pupathShadow;
    [SerializeField]
    private float upwardFlightSpeed;
    [SerializeField]
    private float maxOffscreenY = 20;
    [SerializeField]
    private float minOffscreenY = 10;
    [SerializeField]
    private float teaseSpeed;
    [SerializeField]
    private float attackSpeed;

    /// <summary>
    /// World y of the shadow, read once in Awake; UpdateShadow forces the shadow back to this
    /// height every frame.
    /// </summary>
    private float shadowYPosition;

    /// <summary>
    /// Pupath-to-shadow distance at rest; it serves as the reference for a shadow factor of 1
    /// (before shadowDamper) in UpdateShadow.
    /// </summary>
    private float closeDistance;
    private int moveState; // 0 = initial flight, 1 = flying up off-screen, 2 = zip-zip-zipping off-screen, 3 = lined up with target and flying down, 4 = rebounding off the target
    private Vector3 targetPos;

    private bool moveStarted;

    /// <summary>
    /// Number of random-height repositions before the dive; set from Random.Range(6, 12), so 6 to
    /// 11.
    /// </summary>
    private int teaseCount;

    private bool canZigZag;

    /// <summary>
    /// Target's x when the tease begins; ZigZag swings within 0.15 either side of it.
    /// </summary>
    private float startX;

    /// <summary>
    /// 0 moves right and 1 moves left; ZigZag flips it at each edge.
    /// </summary>
    private int zigDir;

    [SerializeField]
    private float rotateSpeed; // Used to stop it spinning and slowly rotate it back

    /// <summary>
    /// Time spent within 0.1 of the dip point in state 0; after 0.75 seconds the upward flight
    /// starts.
    /// </summary>
    private float waitTimer;

    [SerializeField]
    private float shadowDamper;

    private bool hit;

    [Header("Pupa Missle Sounds")]
    [SerializeField]
    private AudioSource flapSrc;
    [SerializeField]
    private AudioClip flyUpSound;
    [SerializeField]
    private AudioClip flyDownSound;
    [SerializeField]
    private AudioClip impactSound;
    

    private void Awake()
    {
        shadowYPosition = pupathShadow.transform.position.y;
        closeDistance = Vector3.Distance(transform.position, pupathShadow.transform.position);
    }

    public override void BeginMove()
    {
        Focus(currentFriendlyTarget);
        canZigZag = false;
        moveStarted = true;
        // The first target is half a unit below the current spot, which gives a short dip before
        // the climb.
        targetPos = transform.position + Vector3.down * 0.5f;
        pupathShadow.gameObject.SetActive(false);
        // Only the y of this position is overridden each LateUpdate, so x and z come from this
        // local reset.
        pupathShadow.transform.localPosition = Vector3.zero;
        moveState = 0;
        hit = false;
        waitTimer = 0;

        // For The HUD
        EncounterController.currentEncounter.battleCam.panningUp = true;
        

        base.BeginMove();
    }

    private void Update()
    {
        // The base-class UpdateMove runs every frame, but the state machine and zigzag only run
        // between BeginMove and the end of the move.
        UpdateMove();

        if (moveStarted)
        {
            UpdateMoveState();
            ZigZag();
        }
    }

    public override void EndMove()
    {
        EncounterController.currentEncounter.battleCam.panningUp = false;
        base.EndMove();
    }



    private void ZigZag()
    {
        if (!canZigZag)
            return;

        if (zigDir == 0)
        {
            // Translate uses local space here. At 0.75 units per second, each 0.3-wide leg from
            // one edge to the other takes about 0.4 seconds.
            transform.Translate(Vector3.right * Time.deltaTime * 0.75f);

            if (transform.position.x > startX + 0.15f)
            {
                zigDir = 1;
            }
        }
        else if (zigDir == 1)
        {
            transform.Translate(Vector3.left * Time.deltaTime * 0.75f);

            if (transform.position.x < startX - 0.15f)
            {
                zigDir = 0;
            }
        }

    }

    private void UpdateMoveState()
    {
        if (moveState == 0)
        {
            // The Lerp eases in and never lands exactly, which is why arrival is tested with a 0.1
            // threshold.
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 2.75f);

            if (Vector3.Distance(transform.position, targetPos) < 0.1f)
            {
                waitTimer += Time.deltaTime;
                if (waitTimer > 0.75f)
                {
                    if (flapSrc != null)
                        flapSrc.Play();
                    PlaySound(flyUpSound);
                    // The climb target is maxOffscreenY straight up from wherever the dip ended.
                    targetPos = transform.position + Vector3.up * maxOffscreenY;
                    moveState++;
                }
            }
        }
        else if (moveState == 1)
        {
            pupathShadow.gameObject.SetActive(true);

            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * upwardFlightSpeed);
            if (flapSrc != null)
                flapSrc.volume = Mathf.MoveTowards(flapSrc.volume, 0.125f, Time.deltaTime * 0.75f);

            if (Vector3.Distance(transform.position, targetPos) < 0.1f)
            {
                // Teleports directly above the target at the top height, so every later state
                // happens over the target.
                transform.position = currentFriendlyTarget.transform.position + Vector3.up * maxOffscreenY;
                
                pupathShadow.gameObject.SetActive(true);


                teaseCount = Random.Range(6, 12);
                // Each tease step picks a new height between minOffscreenY and maxOffscreenY above
                // the target's current position.
                targetPos = currentFriendlyTarget.transform.position + Vector3.up * Random.Range(minOffscreenY, maxOffscreenY);

                startX = currentFriendlyTarget.transform.position.x;
                canZigZag = true;

                moveState++;
            }
        }
        else if (moveState == 2)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * teaseSpeed);
            if (Vector3.Distance(transform.position, targetPos) < 0.1f)
            {
                targetPos = currentFriendlyTarget.transform.position + Vector3.up * Random.Range(minOffscreenY, maxOffscreenY);

                teaseCount--;
                if (teaseCount <= 0)
                {
                    PlaySound(flyDownSound);
                    // The dive aims at the target's pivot position; the state only changes when
                    // OnCollisionEnter registers the hit.
                    targetPos = currentFriendlyTarget.transform.position;
                    moveState++;
                }
            }
        }
        // Dive down onto the target
        else if (moveState == 3)
        {
            if (flapSrc != null)
                flapSrc.volume = Mathf.MoveTowards(flapSrc.volume, 0.5f, Time.deltaTime * 0.75f);
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * attackSpeed);
            if (Vector3.Distance(transform.position, targetPos) < 0.1f)
            {
                pupathShadow.gameObject.SetActive(false);
            }
           
        }
        // Rebound off of defending target
        else if (moveState == 4)
        {
            // The rebound moves at twice the climb speed while spinning around z. On arrival it
            // snaps rotation to (30, 0, 0) and ends the move.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * upwardFlightSpeed * 2);
            transform.localEulerAngles += new Vector3(0, 0, rotateSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, targetPos) <= 0.1f)
            {
                transform.localEulerAngles = new Vector3(30, 0, 0);
                moveStarted = false;
                EndMove();
            }
        }
    }

    private void LateUpdate()
    {
        UpdateShadow();
    }

    private void UpdateShadow()
    {
        // Update shadow sprite position
        Vector3 pos = pupathShadow.transform.position;
        pos.y = shadowYPosition;
        pupathShadow.transform.position = pos;

        // Update shadow scale
        float distance = Vector3.Distance(transform.position, pupathShadow.transform.position);
        // For example, closeDistance 2, distance 8 and shadowDamper 1 give 0.25, used for both
        // scale and alpha. Any product above 1 is clamped to full size.
        float facterr = Mathf.Clamp((closeDistance / distance) * shadowDamper, 0, 1);
        pupathShadow.transform.localScale = new Vector3(facterr, facterr, facterr);

        // Update shadow alpha
        pupathShadow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, facterr);
    }
    private void OnCollisionEnter(Collision other)
    {
        // The target is matched by object name, and only during the dive and only once per move.
        if (!hit && moveState == 3 && other.gameObject.name == currentFriendlyTarget.gameObject.name)
        {
            UnFocus();

            PlaySound(impactSound);

            if (flapSrc != null)
                flapSrc.Stop();

            if (currentFriendlyTarget.perfectBlocking)
            {
                // The rebound point is 5 units right and 5 up relative to the target's
                // orientation, measured from the contact position.
                targetPos = transform.position + currentFriendlyTarget.transform.right * 5 + currentFriendlyTarget.transform.up * 5;
                moveState = 4;
            }
            else
            {
                // An unblocked hit ends the move immediately; PerformDamage below is still called
                // in both branches.
                moveStarted = false;
                EndMove();
            }

            pupathShadow.gameObject.SetActive(false);
            hit = true;
            PerformDamage();
        }
    }

}
