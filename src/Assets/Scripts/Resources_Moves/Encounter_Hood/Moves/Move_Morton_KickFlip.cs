/*
 * Drives a three-jump skateboard attack as a numbered state machine that Update steps once per
 * frame. BeginMove records the start, resets damage to 5 and the kickflip count, and sets skating.
 * Update then moves the actor between waypoints set relative to currentEnemyTarget: the skate
 * states use MoveTowards, and the jump states ease along a SmoothStep lerp driven by jumpTime.
 * Each of the three jumps triggers the kickflip animation; a successful tap runs KickFlip, which
 * adds 5 damage and may apply a modifier, while Fail steps past a state without it. The final
 * landing deals the accumulated baseDamage once, then the actor skates back to startPositionVector
 * and calls EndMove.
 */
using UnityEngine;

public class Move_Morton_KickFlip: FriendlyEncounterMove
{
    /// <summary>
    /// Index into the Update state machine, 0 to 14; Update, IncreaseKickMoveState and Fail all
    /// advance it.
    /// </summary>
    private int moveState;

    [SerializeField]
    private float skateSpeed;
    [SerializeField]
    private float jumpSpeed;
    /// <summary>
    /// Set in BeginMove and cleared only when state 14 reaches startPositionVector; Update moves
    /// the actor only while it is true.
    /// </summary>
    private bool skating;
    /// <summary>
    /// Current waypoint, whose meaning depends on the state: a skate stop x, a jump apex, a landing
    /// point or the hit point.
    /// </summary>
    private Vector3 targetPos;

    [SerializeField]
    private float jump1Distance;
    [SerializeField]
    private float jump1Height;
    [SerializeField]
    private float jump2Distance;
    [SerializeField]
    private float jump2Height;
    [SerializeField]
    private float jump3Distance;
    [SerializeField]
    private float jump3Height;
    /// <summary>
    /// Lerp progress from 0 to 1 that grows by Time.deltaTime * jumpSpeed, so a jump lasts
    /// 1/jumpSpeed seconds (0.5 s at jumpSpeed 2).
    /// </summary>
    private float jumpTime;
    private Vector3 startPos;
    private bool jumping;
    /// <summary>
    /// Countdown in seconds for states 3, 7 and 11; on reaching zero it is set back to 1.
    /// </summary>
    private float jumpDelay = 1;

    [SerializeField]
    private GameObject trailObject;
    [SerializeField]
    private GameObject kickParticles;
    [SerializeField]
    private Transform particleParent;

    /// <summary>
    /// Number of kickflips landed during this move; it picks the kickflip sound and is reset to 0
    /// in BeginMove.
    /// </summary>
    private int kickflipCount;

    [Header("Kickflip Sounds")]
    [SerializeField]
    private AudioClip jump1Snd;
    [SerializeField]
    private AudioClip kickflip1Snd;
    [SerializeField]
    private AudioClip jump2Snd;
    [SerializeField]
    private AudioClip kickflip2Snd;
    [SerializeField]
    private AudioClip jump3Snd;
    [SerializeField]
    private AudioClip kickflip3Snd;
    [SerializeField]
    private AudioClip impactSound;

    public override void BeginMove()
    {
        startPos = transform.position;
        skating = true;
        moveState = 0;
        // Clears any pending idle trigger, whose name is built from the lowercase GameObject name,
        // before the skate animation is triggered.
        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
        GetComponent<Animator>().SetTrigger("morton_walkl");
        // First stop is 7.5 units along -transform.right from where the move began.
        targetPos = transform.position - (transform.right * 7.5f);
        // Damage restarts at 5 on every move; each KickFlip adds 5, so three kickflips make 20.
        baseDamage = 5;
        kickflipCount = 0;
    }

    private void Update()
    {
        // UpdateMove runs every frame before the state step, including after skating has ended.
        UpdateMove();

        if (skating)
        {
            if (moveState == 0) //move onscreen
            {
                // The aim point is 5 units past targetPos so MoveTowards never stops short; the x
                // check below is what ends this state.
                transform.position = Vector3.MoveTowards(transform.position, targetPos + (Vector3.left * 5), Time.deltaTime * skateSpeed);

                if (transform.position.x <= targetPos.x)
                {
                    moveState++;
                    // Matches the enemy's z depth before the run-up so the jumps stay in line with
                    // it.
                    transform.position = new Vector3(transform.position.x, transform.position.y, currentEnemyTarget.transform.position.z);
                    GetComponent<Animator>().SetTrigger("morton_walkr");
                    // Next stop is jump1Distance along the enemy's -right axis.
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * jump1Distance);
                }
            }
            else if (moveState == 1) //prep jump
            {
                trailObject.gameObject.SetActive(true);

                // Overshoots 5 units to the right for the same reason as state 0; the x comparison
                // ends the run-up.
                transform.position = Vector3.MoveTowards(transform.position, targetPos + (Vector3.right * 5), Time.deltaTime * skateSpeed);

                if (transform.position.x >= targetPos.x)
                {
                    // The jump apex is 0.5 units nearer the enemy than the run-up stop, with world
                    // y forced to jump1Height.
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * (jump1Distance - 0.5f));
                    targetPos.y = jump1Height;
                    jumpTime = 0;
                    startPos = transform.position;
                    moveState++;
                    PlaySound(jump1Snd);
                    WaitForKickFlip();
                }
            }
            else if (moveState == 2) //1st jump no kickflip
            {
                // SmoothStep eases the jump in and out; at jumpTime 0.5 the actor is exactly
                // halfway from startPos to targetPos.
                transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, jumpTime));
                jumpTime += Time.deltaTime * jumpSpeed;

                if (jumpTime >= 1)
                {
                    jumpTime = 0;
                    startPos = transform.position;
                    moveState++;
                    // Landing point for state 4 is 1 unit short of jump1Distance, another 0.5
                    // toward the enemy, with y taken from this expression rather than jump1Height.
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * (jump1Distance - 1));
                    jumpDelay = 1;
                }
            }
            else if (moveState == 3) //delay for kickflip
            {
                // Update only counts down and resets here; the state moves on only through
                // IncreaseKickMoveState or Fail.
                jumpDelay -= Time.deltaTime;

                if (jumpDelay <= 0)
                {
                    jumpDelay = 1;
                }
            }
            else if (moveState == 4) //1st hit with kickflip
            {
                // jumpTime was reset to 0 when state 3 began, so this descends from the apex to
                // the landing point.
                if (jumpTime < 1)
                {
                    transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, jumpTime));
                    jumpTime += Time.deltaTime * jumpSpeed;
                }
                else
                {
                    // Sets the second run-up stop at jump2Distance; no damage is dealt here, only
                    // at the final landing.
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * jump2Distance);
                    moveState++;
                }
            }
            else if (moveState == 5) //2nd move onscreen
            {
                // Same overshoot-and-x-check pattern as state 1, using the second jump's
                // distances.
                transform.position = Vector3.MoveTowards(transform.position, targetPos + (Vector3.right * 5), Time.deltaTime * skateSpeed);

                if (transform.position.x >= targetPos.x)
                {
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * (jump2Distance - 0.5f));
                    // The second apex uses jump2Height for world y.
                    targetPos.y = jump2Height;
                    jumpTime = 0;
                    startPos = transform.position;
                    moveState++;
                    PlaySound(jump2Snd);
                    WaitForKickFlip();
                }
            }
            else if (moveState == 6) //2nd jump no kickflip
            {
                transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, jumpTime));
                jumpTime += Time.deltaTime * jumpSpeed;

                if (jumpTime >= 1)
                {
                    jumpTime = 0;
                    startPos = transform.position;
                    moveState++;
                    // Landing point for state 8, 1 unit short of jump2Distance.
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * (jump2Distance - 1));
                    jumpDelay = 1;
                }
            }
            else if (moveState == 7) //delay for kickflip
            {
                jumpDelay -= Time.deltaTime;

                if (jumpDelay <= 0)
                {
                    jumpDelay = 1;
                }
            }
            else if (moveState == 8) //2nd hit with kickflip
            {
                if (jumpTime < 1)
                {
                    transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, jumpTime));
                    jumpTime += Time.deltaTime * jumpSpeed;
                }
                else
                {
                    // The third run-up stop uses jump3Distance.
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * jump3Distance);
                    moveState++;
                }
            }
            else if (moveState == 9) //move to third
            {
                transform.position = Vector3.MoveTowards(transform.position, targetPos + (Vector3.right * 5), Time.deltaTime * skateSpeed);

                if (transform.position.x >= targetPos.x)
                {
                    targetPos = currentEnemyTarget.transform.position - (currentEnemyTarget.transform.right * (jump3Distance - 0.5f));
                    targetPos.y = jump3Height;
                    jumpTime = 0;
                    startPos = transform.position;
                    moveState++;
                    PlaySound(jump3Snd);
                    WaitForKickFlip();
                }
            }
            else if (moveState == 10) //3rd jump hit with kickflip
            {
                // The third jump has no separate landing state; its end leads straight to the
                // final-jump delay.
                transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, jumpTime));
                jumpTime += Time.deltaTime * jumpSpeed;

                if (jumpTime >= 1)
                {
                    jumpTime = 0;
                    startPos = transform.position;
                    moveState++;
                    // Final target is the enemy's center point, centerHeight along its up axis.
                    targetPos = currentEnemyTarget.transform.position + (currentEnemyTarget.transform.up * currentEnemyTarget.centerHeight);
                    jumpDelay = 1;
                }
            }
            else if (moveState == 11) //delay before final jump
            {
                // Like the earlier delay states, this leaves only through IncreaseKickMoveState or
                // Fail.
                jumpDelay -= Time.deltaTime;

                if (jumpDelay <= 0)
                {
                    jumpDelay = 1;
                }
            }
            else if (moveState == 12) //final jump
            {
                transform.position = Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, jumpTime));
                jumpTime += Time.deltaTime * jumpSpeed;

                if (jumpTime >= 1)
                {
                    jumpTime = 0;
                    startPos = transform.position;
                    // Bounce-off point 3.75 units right and 2.75 units up from the impact, used by
                    // state 13.
                    targetPos = transform.position + (transform.right * 3.75f) + (transform.up * 2.75f);

                    // A baseDamage of 20 means all three kickflips landed (5 + 3 × 5); only then
                    // is the stronger shake used.
                    if(baseDamage >= 20)
                    {
                        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.25f);
                    }
                    else
                    {
                        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.1f);
                    }
                    
                    PlaySound(impactSound);
                    // The move's whole damage is applied here once, using baseDamage as KickFlip
                    // raised it.
                    PerformDamage(false, null, 0.15f);
                    
                    moveState++;
                }
            }
            else if (moveState == 13) //skate off enemy
            {
                // This skate speed is also multiplied by DefaultTapTime.
                transform.position = Vector3.MoveTowards(transform.position, targetPos + (Vector3.right * 5), Time.deltaTime * skateSpeed * DefaultTapTime);

                if (transform.position.x >= targetPos.x)
                {
                    trailObject.gameObject.SetActive(false);
                    // Teleports 5.75 units along -right from startPositionVector so state 14 can
                    // skate back into place.
                    transform.position = startPositionVector - transform.right * 5.75f;
                    moveState++;
                }
            }
            else if (moveState == 14) //skate to default location
            {
                transform.position = Vector3.MoveTowards(transform.position, startPositionVector + (Vector3.right * 5), Time.deltaTime * skateSpeed);

                if (transform.position.x >= startPositionVector.x)
                {
                    // Snaps exactly onto the home position, since MoveTowards aimed 5 units past
                    // it.
                    transform.position = startPositionVector;
                    // Cleared before EndMove so Update performs no further state steps.
                    skating = false;
                    EndMove();
                }
            }
        }
    }

    private void WaitForKickFlip()
    {
        GetComponent<Animator>().SetTrigger("BeginKickFlip");
    }

    private void ShowKickFlipButton()
    {
        // Integer Random.Range excludes the upper bound, so this picks values 97 to 122, which are
        // Unity's KeyCode A to Z.
        InitiateButtonTap((KeyCode)Random.Range(97, 123), DefaultTapTime);
    }

    private void IncreaseKickMoveState()
    {
        // Apart from Fail, this is the only way out of delay states 3, 7 and 11.
        moveState += 1;
    }

    private void KickFlip()
    {
        // Counts past 2 still add damage but play no kickflip sound.
        if (kickflipCount == 0)
        {
            PlaySound(kickflip1Snd);
        }
        else if (kickflipCount == 1)
        {
            PlaySound(kickflip2Snd);
        }
        else if (kickflipCount == 2)
        {
            PlaySound(kickflip3Snd);
        }

        kickflipCount++;
        // Each landed kickflip adds 5 to baseDamage, which is dealt later at the final impact.
        baseDamage += 5;
        GetComponent<Animator>().SetTrigger("KickFlip");

        // Particles sit at particleParent's origin, turned 90 degrees on x, and are destroyed
        // after 0.4 seconds.
        GameObject kick = Instantiate(kickParticles, particleParent);
        kick.transform.localPosition = Vector3.zero;
        kick.transform.localEulerAngles = new Vector3(90, 0, 0);
        Destroy(kick.gameObject, 0.4f);

        // On a successful RollChance(20), the current target gets Dumb_And_Dizzy.
        if(RollChance(20))
        {
            currentEnemyTarget.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Dumb_And_Dizzy);
        }

        Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.1f);
    }

    protected override void Succeed()
    {
        // Animator speed is restored to 1 before the kickflip plays.
        GetComponent<Animator>().speed = 1;
        KickFlip();
    }

    protected override void Fail()
    {
        GetComponent<Animator>().speed = 1;
        GetComponent<Animator>().SetTrigger("StopKickFlip");
        // Moves to the next state without calling KickFlip, so no damage bonus or sound is added
        // for this jump.
        moveState++;
    }

    protected override void Critical()
    {
        // A critical is handled exactly like a normal success.
        Succeed();
    }

}
