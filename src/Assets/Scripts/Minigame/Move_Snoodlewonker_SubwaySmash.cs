/*
 * Runs a four-stage charge attack from Update while movePlaying is set, with moveState choosing
 * the stage. Stage 0 slides the head (child 0) off to the right with the separate body following.
 * Stage 1 waits, then rams the head leftward with its collider on. Stage 2 brings the head back in
 * mirrored from the left while it slows, and stage 3 restores the body and eases the head home
 * before EndMove. currentVelocity carries the speed factor across stages, and the played flags
 * keep each sound to one play per pass.
 */
using UnityEngine;

public class Move_Snoodlewonker_SubwaySmash : EnemyEncounterMove
{
    [SerializeField] private float leaveSpeed = 12f;
    [SerializeField] private float attackSpeed = 20f;
    [SerializeField] private Transform bodyTransform;
    int moveState = 0;

    bool movePlaying;

    Vector3 startPos;

    float currentVelocity;
    float returnVelocity;

    [HeaderAttribute("Subway Smash Sounds")]
    [SerializeField]
    private AudioClip headLeaveSound;
    [SerializeField]
    private AudioClip bodyLeaveSound;
    [SerializeField]
    private AudioClip attackSound;
    [SerializeField]
    private AudioClip passbySound;
    [SerializeField]
    private AudioClip slowDownSound;
    [SerializeField]
    private AudioClip headReturnSound;

    float attackTimer;

    [HeaderAttribute("INDICATOR SETTINGS")]
    [SerializeField] GameObject indicatorPrefab;

    bool indicated;

    bool playedBodyLeave;
    bool playedPassby;

    public override void BeginMove()
    {
        // Saved so that stage 2 can place the head 7.5 units right of it and stage 3 can ease it
        // back here.
        startPos = transform.GetChild(0).transform.localPosition;
        moveState = 0;
        movePlaying = true;
        returnVelocity = 0f;
        for (int i = 0; i < transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().friendlyHits.Length; i++)
        {
            transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().friendlyHits[i] = false;
        }
        PlaySound(headLeaveSound);
        playedBodyLeave = false;
        playedPassby = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (movePlaying)
        {
            UpdateMoveState();
        }
        UpdateMove();
    }

    /// <summary>
    /// Float Random.Range includes both ends, giving a wait of 1.5 to 3.5 seconds before the ram.
    /// </summary>
    void RandomizeAttackTimer() { attackTimer = Random.Range(1.5f, 3.5f); }



    private void ShowIndicator()
    {
        if (indicated)
            return;

        PlaySound(attackSound);
        GameObject ind = Instantiate(indicatorPrefab);
        // Parenting to the first friendly actor, setting the local offset and then unparenting
        // places the indicator at that offset in the actor's space without leaving it attached to
        // follow the actor.
        ind.transform.parent = EncounterController.currentEncounter.friendlyTeam[0].transform;
        ind.transform.localPosition = new Vector3(11.5f, 0.68f, 0f);
        ind.transform.parent = null;
        indicated = true;
    }
    void UpdateMoveState()
    {
        if (moveState == 0)
        {
            indicated = false;
            for (int i = 0; i < transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().friendlyHits.Length; i++)
            {
                transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().friendlyHits[i] = false;
            }
            transform.GetChild(0).transform.Translate(Vector3.right * leaveSpeed * Time.deltaTime);
            // The body starts to follow only once the head is past local x 10. From then on
            // currentVelocity ramps at 1.75 per second and reaches 1 in about 0.57 seconds, so
            // with the default leaveSpeed the body tops out near 18 units per second.
            if (transform.GetChild(0).transform.localPosition.x > 10f)
            {
                if (currentVelocity < 1f)
                    currentVelocity += Time.deltaTime * 1.75f;
                if (!playedBodyLeave)
                {
                    playedBodyLeave = true;
                    PlaySound(bodyLeaveSound);
                }
                bodyTransform.Translate(Vector3.right * leaveSpeed * currentVelocity * 1.5f * Time.deltaTime);
            }

            // The stage ends on the body's position, not the head's. At body x 50 the head is
            // parked at a fixed offscreen spot, its controller is switched off and its collider is
            // enabled for the ram.
            if (bodyTransform.localPosition.x >= 50f)
            {
                transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().enabled = false;
                transform.GetChild(0).transform.localPosition = new Vector3(50f, 1.65f, -2.91f);
                RandomizeAttackTimer();
                transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
                moveState++;
            }
        }
        else if (moveState == 1)
        {
            attackTimer -= Time.deltaTime;
            if (attackTimer <= 0f)
            {
                ShowIndicator();
                Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.075f);
                transform.GetChild(0).transform.Translate(Vector3.left * attackSpeed * Time.deltaTime);
                // Past x -75 the head is mirrored, moved to the left side at x -40 and given a
                // one-second pause, and its collider goes off for the return.
                if (transform.GetChild(0).transform.localPosition.x <= -75f)
                {
                    transform.GetChild(0).transform.localScale = new Vector3(-1f, 1f, 1f);
                    transform.GetChild(0).transform.localPosition = new Vector3(-40f, 5.26f, 6.41f);
                    attackTimer = 1f;
                    moveState++;
                    transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;

                }
            }
        }
        else if (moveState == 2)
        {
            attackTimer -= Time.deltaTime;
            if (attackTimer <= 0f)
            {
                if (!playedPassby)
                {
                    playedPassby = true;
                    PlaySound(slowDownSound);
                }
                transform.GetChild(0).transform.Translate(Vector3.right * attackSpeed * currentVelocity * Time.deltaTime);
                // Speed decays by 0.4 per second from about 1, so reaching 0.25 takes roughly 1.9
                // seconds, and the camera shake shrinks with it.
                currentVelocity -= Time.deltaTime * 0.4f;
                if (currentVelocity <= 0.25f)
                {
                    // Setting the local position while the body is a child of the head puts it at
                    // a fixed offset from the head's current spot. Reparenting back keeps that
                    // world position, so the body stays there while the head jumps to its return
                    // start.
                    bodyTransform.parent = transform.GetChild(0);
                    bodyTransform.localPosition = new Vector3(47.26f, -2.425f, -1.9f);
                    bodyTransform.parent = transform;
                    transform.GetChild(0).transform.localScale = new Vector3(1f, 1f, 1f);
                    transform.GetChild(0).transform.localPosition = startPos + Vector3.right * 7.5f;
                    playedPassby = false;
                    moveState++;
                }
                else
                {
                    Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.075f * currentVelocity);
                }
            }
        }
        else if (moveState == 3)
        {
            transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().enabled = true;
            bodyTransform.Translate(Vector3.right * attackSpeed * currentVelocity * Time.deltaTime);
            if (currentVelocity > 0f)
            {
                currentVelocity -= Time.deltaTime * 0.4f;
            }
            else
            {
                currentVelocity = 0f;
            }

            if (returnVelocity < 1f)
                returnVelocity += Time.deltaTime;
            // returnVelocity rises by 1 per second, so the slide home takes about a second. The
            // move ends only once that slide and the body's leftover speed, decaying from 0.25 to
            // 0 in about 0.6 seconds, have both finished.
            transform.GetChild(0).localPosition = Vector3.Slerp(startPos + Vector3.right * 7.5f, startPos, returnVelocity);
            if(!playedPassby)
            {
                playedPassby = true;
                PlaySound(headReturnSound);
            }
            if (currentVelocity <= 0f && returnVelocity >= 1f)
            {
                transform.GetChild(0).GetComponent<SnoodlewonkerController_V2>().enabled = true;
                movePlaying = false;
                EndMove();
            }
        }

    }
}
