/*
 * Plays a tongue-swipe attack as a staged animation, driven from Update while moveRunning is set.
 * BeginMove swaps the resting tongue for the attacking one and starts a one-second wait (stage 0).
 * Stages 1 to 5 swing the head (child 0) and the tongue together, alternating between the max and
 * min Z angles. Stage 6 brings the head to 0 and the tongue to 180 and then sets the tongue
 * Animator's "end" trigger. A stage advances only when both interpolations finish, and their
 * current rotations become the next starts.
 */
using UnityEngine;

public class Move_Snoodlewonker_TongueAttack : EnemyEncounterMove
{
    [SerializeField] private GameObject OriginalTongue;
    [SerializeField] private GameObject AttackingTongue;

    [SerializeField] private Sprite straightTongue;
    [SerializeField] private Sprite upMovingTongue;
    [SerializeField] private Sprite downMovingTongue;

    /// <summary>
    /// Counts down the start delay in stage 0.
    /// </summary>
    float currentTimer;

    [HeaderAttribute("Tongue Control")]
    Vector3 tongueStartRot;
    [SerializeField] float tongueJourneyTime;
    [SerializeField] float maxTongueZRot;
    [SerializeField] float minTongueZRot;
    /// <summary>
    /// Holds the tongue's interpolation progress from 0 to 1, not a clock time. It rises by
    /// deltaTime times tongueJourneyTime, so a value of 2 finishes a swing in half a second.
    /// </summary>
    float tongueStartTime;
    float prevZRot;

    [HeaderAttribute("Head Control")]
    Quaternion headStartRot;
    [SerializeField] float headJourneyTime;
    [SerializeField] float maxHeadZRot;
    [SerializeField] float minHeadZRot;
    /// <summary>
    /// Head progress, advanced the same way by headJourneyTime. A journey time of 0 keeps progress
    /// at 0, and the stage never advances.
    /// </summary>
    float headStartTime;

    /// <summary>
    /// 0 is the delay, 1, 3 and 5 swing to the max angles, 2 and 4 swing to the min angles, and 6
    /// settles to the rest pose.
    /// </summary>
    int moveState = 0;

    bool moveRunning;

    [HeaderAttribute("Tongue Attack Sounds")]
    [SerializeField]
    private AudioClip tongueSound;
    [SerializeField]
    private AudioClip readySound;
    [SerializeField]
    private AudioClip upSwipeSound;
    [SerializeField]
    private AudioClip downSwipeSound;

    /// <summary>
    /// Seconds that stage 0 waits after BeginMove before the first swing.
    /// </summary>
    private float tongueStartDelay = 1f;
    public override void BeginMove()
    {
        moveState = 0;
        moveRunning = true;

        OriginalTongue.SetActive(false);
        AttackingTongue.GetComponent<SpriteRenderer>().sprite = straightTongue;
        AttackingTongue.SetActive(true);
        currentTimer = tongueStartDelay;
        tongueStartRot = AttackingTongue.transform.localEulerAngles;
        tongueStartTime = 0f;
        // Captured here and again when the delay ends, so the first swing starts from wherever the
        // head is at that moment.
        headStartRot = transform.GetChild(0).localRotation;
        headStartTime = 0f;
        PlaySound(tongueSound);

    }

    /// <summary>
    /// Restores the resting tongue and hands control back through EndMove. Nothing in Update calls
    /// this, so the move stays running until something else invokes it.
    /// </summary>
    public void EndTongueAttack()
    {
        AttackingTongue.gameObject.SetActive(false);
        OriginalTongue.gameObject.SetActive(true);
        moveRunning = false;
        EndMove();
    }
    void Update()
    {
        if (moveRunning)
        {
            UpdateMoveState();
        }
        UpdateMove();
    }

    void UpdateMoveState()
    {
        if (moveState == 0)
        {
            currentTimer -= Time.deltaTime;
            if (currentTimer <= 0f)
            {
                // Recaptured so that the first swing lerps from the tongue's actual pose after the
                // delay.
                tongueStartRot = AttackingTongue.transform.localEulerAngles;
                tongueStartTime = 0f;
                PlaySound(readySound);
                headStartRot = transform.GetChild(0).localRotation;
                moveState++;
            }
        }
        else if (moveState == 1)
        {
            Quaternion maxYRot = Quaternion.Euler(new Vector3(0f, 0f, maxHeadZRot));
            // SmoothStep clamps its input to 0..1, so progress that overshoots 1 on the last frame
            // still lands exactly on the target, and each swing eases in and out.
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(headStartRot, maxYRot, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * headJourneyTime;

            Vector3 maxXRot = new Vector3(0f, 0f, maxTongueZRot);
            // Vector3.Lerp on Euler angles interpolates each number directly rather than taking
            // the shortest turn: a start read back as 350 with a target of 10 sweeps back through
            // 340 degrees.
            AttackingTongue.transform.localEulerAngles = Vector3.Lerp(tongueStartRot, maxXRot, Mathf.SmoothStep(0f, 1f, tongueStartTime));
            tongueStartTime += Time.deltaTime * tongueJourneyTime;

            // Both progresses must reach 1, so the slower of the head and the tongue sets the
            // stage length.
            if (headStartTime >= 1f)
            {
                if (tongueStartTime >= 1f)
                {
                    headStartRot = transform.GetChild(0).localRotation;
                    headStartTime = 0f;
                    PlaySound(upSwipeSound);
                    tongueStartRot = AttackingTongue.transform.localEulerAngles;
                    tongueStartTime = 0f;
                    moveState++;
                }
            }

            // Stages that swing toward the max angles show the down-moving sprite, and the
            // min-angle stages show the up-moving one.
            AttackingTongue.GetComponent<SpriteRenderer>().sprite = downMovingTongue;
            prevZRot = AttackingTongue.transform.localEulerAngles.z;

        }
        else if (moveState == 2)
        {
            Quaternion minYRot = Quaternion.Euler(new Vector3(0f, 0f, minHeadZRot));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(headStartRot, minYRot, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * headJourneyTime;

            Vector3 minXRot = new Vector3(0f, 0f, minTongueZRot);
            AttackingTongue.transform.localEulerAngles = Vector3.Lerp(tongueStartRot, minXRot, Mathf.SmoothStep(0f, 1f, tongueStartTime));
            tongueStartTime += Time.deltaTime * tongueJourneyTime;
            if (headStartTime >= 1f)
            {
                if (tongueStartTime >= 1f)
                {
                    // The down-swipe sound plays at the end of stages 2 and 4 and the up-swipe
                    // sound at the end of 1 and 3; stage 5 ends silently.
                    PlaySound(downSwipeSound);
                    headStartRot = transform.GetChild(0).localRotation;
                    headStartTime = 0f;
                    tongueStartRot = AttackingTongue.transform.localEulerAngles;
                    tongueStartTime = 0f;
                    moveState++;
                }
            }

            AttackingTongue.GetComponent<SpriteRenderer>().sprite = upMovingTongue;


           
        }

        else if (moveState == 3)
        {
            Quaternion maxYRot = Quaternion.Euler(new Vector3(0f, 0f, maxHeadZRot));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(headStartRot, maxYRot, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * headJourneyTime;

            Vector3 maxXRot = new Vector3(0f, 0f, maxTongueZRot);
            AttackingTongue.transform.localEulerAngles = Vector3.Lerp(tongueStartRot, maxXRot, Mathf.SmoothStep(0f, 1f, tongueStartTime));
            tongueStartTime += Time.deltaTime * tongueJourneyTime;

            if (headStartTime >= 1f)
            {
                if (tongueStartTime >= 1f)
                {
                    PlaySound(upSwipeSound);
                    headStartRot = transform.GetChild(0).localRotation;
                    headStartTime = 0f;
                    tongueStartRot = AttackingTongue.transform.localEulerAngles;
                    tongueStartTime = 0f;
                    moveState++;
                }
            }
            AttackingTongue.GetComponent<SpriteRenderer>().sprite = downMovingTongue;
            prevZRot = AttackingTongue.transform.localEulerAngles.z;
        }
        else if (moveState == 4)
        {
            Quaternion minYRot = Quaternion.Euler(new Vector3(0f, 0f, minHeadZRot));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(headStartRot, minYRot, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * headJourneyTime;

            Vector3 minXRot = new Vector3(0f, 0f, minTongueZRot);
            AttackingTongue.transform.localEulerAngles = Vector3.Lerp(tongueStartRot, minXRot, Mathf.SmoothStep(0f, 1f, tongueStartTime));
            tongueStartTime += Time.deltaTime * tongueJourneyTime;
            if (headStartTime >= 1f)
            {
                if (tongueStartTime >= 1f)
                {
                    PlaySound(downSwipeSound);
                    headStartRot = transform.GetChild(0).localRotation;
                    headStartTime = 0f;
                    tongueStartRot = AttackingTongue.transform.localEulerAngles;
                    tongueStartTime = 0f;
                    moveState++;
                }
            }

            AttackingTongue.GetComponent<SpriteRenderer>().sprite = upMovingTongue;
        }
        else if (moveState == 5)
        {
           
            Quaternion maxYRot = Quaternion.Euler(new Vector3(0f, 0f, maxHeadZRot));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(headStartRot, maxYRot, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * headJourneyTime;

            Vector3 maxXRot = new Vector3(0f, 0f, maxTongueZRot);
            AttackingTongue.transform.localEulerAngles = Vector3.Lerp(tongueStartRot, maxXRot, Mathf.SmoothStep(0f, 1f, tongueStartTime));
            tongueStartTime += Time.deltaTime * tongueJourneyTime;

            if (headStartTime >= 1f)
            {
                if (tongueStartTime >= 1f)
                {
                    headStartRot = transform.GetChild(0).localRotation;
                    headStartTime = 0f;
                    tongueStartRot = AttackingTongue.transform.localEulerAngles;
                    tongueStartTime = 0f;
                    moveState++;
                }
            }

            AttackingTongue.GetComponent<SpriteRenderer>().sprite = downMovingTongue;
            prevZRot = AttackingTongue.transform.localEulerAngles.z;
        }
        else if (moveState == 6)
        {
            // The rest pose is fixed in code as head Z 0 and tongue Z 180, regardless of the
            // serialized limits.
            Quaternion minYRot = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            transform.GetChild(0).transform.localRotation = Quaternion.Lerp(headStartRot, minYRot, Mathf.SmoothStep(0f, 1f, headStartTime));
            headStartTime += Time.deltaTime * headJourneyTime;

            Vector3 minXRot = new Vector3(0f, 0f, 180f);
            AttackingTongue.transform.localEulerAngles = Vector3.Lerp(tongueStartRot, minXRot, Mathf.SmoothStep(0f, 1f, tongueStartTime));
            tongueStartTime += Time.deltaTime * tongueJourneyTime;
            if (headStartTime >= 1f)
            {
                if (tongueStartTime >= 1f)
                {
                    // Progress resets and the starts become the current pose, which already equals
                    // the target. The pose therefore holds while stage 6 keeps running until
                    // moveRunning is cleared.
                    headStartRot = transform.GetChild(0).localRotation;
                    headStartTime = 0f;
                    tongueStartRot = AttackingTongue.transform.localEulerAngles;
                    tongueStartTime = 0f;
                    AttackingTongue.GetComponent<Animator>().SetTrigger("end");
                }
            }
            AttackingTongue.GetComponent<SpriteRenderer>().sprite = upMovingTongue;
        }
    }
}
