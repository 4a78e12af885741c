/*
 * Runs a two-part move. First comes a button-mash charge that builds chargeAmount, which drives
 * the glow, darkness, stars, shake and ambience volume. Once fully charged, the actor launches
 * upward, reappears to the left of the enemy and dives into it. After a collision-triggered impact
 * it walks back to its start. Update runs both parts from the charging and launching flags and
 * launchState. A shared fade-out block dims the effects after launch, on retreat or after a
 * failure. BeginMove has to reset all of this state, because the star field is detached and the
 * sprites keep their colours between uses.
 */
using UnityEngine;

public class Move_Scroobert_StawLaunch : FriendlyEncounterMove
{
    /// <summary>
    /// Ranges from 0 to about 1. Each successful mash adds increaseAmount, and it drains at
    /// decreaseSpeed per second while charging.
    /// </summary>
    public float chargeAmount;
    /// <summary>
    /// Charge gates: 0, then 1 at 0.4 or more, then 2 at 0.75 or more. Launch needs phase 2 and
    /// full charge.
    /// </summary>
    private int currentPhase;
    private bool charging, launching;

    // 0: launching vertically // 1: falling vertically // 2: falling horizontally // 3: retreat
    private int launchState;

    private Vector3 originalRot;

    [SerializeField]
    private SpriteRenderer glowOrb;

    [SerializeField]
    private float rotCenter;

    [SerializeField]
    private Transform starParent;

    [SerializeField]
    private SpriteRenderer darkness, impactLight;

    [SerializeField]
    private float increaseAmount = 0.25f;
    [SerializeField]
    private float decreaseSpeed = 0.25f;
    [SerializeField]
    private float spinSpeed = 300f;
    [SerializeField]
    private float launchSpeed = 7.5f;

    [Header("I'm a Staw Sounds")]
    [SerializeField] private AudioSource ambienceSrc;
    [SerializeField] private AudioClip mashUp;
    [SerializeField] private AudioClip mashDown;
    [SerializeField] private AudioClip liftOffSnd;
    [SerializeField] private AudioClip fallSnd;
    [SerializeField] private AudioClip impactSnd;

    private Vector3 targetPos;

    private bool failed;
    private bool hit;

    /// <summary>
    /// Also starts the 5-second mash prompt. The star field is detached from the actor so it stays
    /// put while the actor flies. EndStawLaunch reattaches it.
    /// </summary>
    public override void BeginMove() {

        chargeAmount = 0f;
        currentPhase = 0;

        GetComponent<Animator>().ResetTrigger(gameObject.name.ToLower() + "_idler");
        GetComponent<Animator>().SetTrigger("wait");

        charging = true;
        launching = false;
        hit = false;

        PerformStarEvent();
        originalRot = transform.eulerAngles;

        // Detaches the stars so they stay in place while the actor moves.
        starParent.transform.parent = null;

        glowOrb.color = new Color(1f, 1f, 1f, 0f);

        darkness.color = new Color(1f, 1f, 1f, 0f);

        foreach(Transform star in starParent) {
            star.GetComponent<ScroobertStar>().SetOpacity(0f);
        }

        impactLight.color = new Color(1f, 1f, 1f, 0f);

        failed = false;

        launchState = 0;

    }

    protected override void RunToPerformPosition(float walkSpeed = 3.75F, string walkAnimation = "_walkr", string idleAnimation = "_idler") {
        base.RunToPerformPosition(5.25f, "_walkr", "_idler");
    }

    private void Update() {

        // Ambience volume follows the darkness alpha, from 0 up to 0.75.
        ambienceSrc.volume = darkness.color.a;

        // Current go.
        if (charging) {
            if (chargeAmount > 0f) {
                // With decreaseSpeed 0.25, a charge of 0.5 drains to 0.25 after 1 s without
                // mashing.
                chargeAmount -= Time.deltaTime * decreaseSpeed;
                if (chargeAmount < 0f) {
                    chargeAmount = 0f;
                }
            }
            // Visuals are refreshed only below full charge. At 1 or more they keep their last
            // values.
            if (chargeAmount < 1f) {
                glowOrb.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 0.5f, chargeAmount));
                glowOrb.transform.GetChild(0).GetComponent<TrailRenderer>().endColor = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, chargeAmount));
                darkness.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 0.75f, chargeAmount));
                foreach(Transform star in starParent) {
                    star.GetComponent<ScroobertStar>().SetOpacity(Mathf.Lerp(0f, 0.375f, chargeAmount));
                }
            }
            GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0f, 0.04f, chargeAmount), true);
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(Mathf.Lerp(0f, 0.05f, chargeAmount), true);
        }

        if (launching) {

            if (launchState < 3) {
                Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.05f, true);
            }

            // Up.
            if (launchState == 0) {                
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * launchSpeed);

                // Once 10 units up, the actor is placed 20 units left of and 7.5 above the enemy
                // and aims at its centre. State 1 then flies until OnCollisionEnter sets state 2.
                if (transform.position.y >= targetPos.y) {
                    PlaySound(fallSnd);
                    transform.position = currentEnemyTarget.transform.position - currentEnemyTarget.transform.right * 20f + currentEnemyTarget.transform.up * 7.5f;
                    targetPos = currentEnemyTarget.transform.position + (currentEnemyTarget.transform.up * currentEnemyTarget.centerHeight);
                    launchState++;
                }
            }

            // Down.
            else if (launchState == 1) {
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * launchSpeed);
            }
            
            // Down horizontally
            else if (launchState == 2) {
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * launchSpeed);
                // The impact light gains 3.75 alpha per second, so from 0 it reaches 1 after about
                // 0.27 s.
                impactLight.color += new Color(0f, 0f, 0f, Time.deltaTime * 3.75f);

                // Both the arrival and a fully lit impact light are needed before the actor resets
                // to 4.75 units left of its start and walks back.
                if (transform.position.x >= targetPos.x) {
                    if (impactLight.color.a >= 1f) {
                        targetPos = startPositionVector;
                        transform.position = startPositionVector - Vector3.right * 4.75f;
                        GetComponent<Animator>().SetTrigger(gameObject.name.ToLower() + "_walkr");
                        transform.eulerAngles = originalRot;
                        launchState++;

                        glowOrb.color = new Color(1f, 1f, 1f, 0f);
                        glowOrb.transform.GetChild(0).GetComponent<TrailRenderer>().endColor = new Color(1f, 1f, 1f, 0f);
                    }
                }
            }

            // Recover.
            else if (launchState == 3) {
                impactLight.color -= new Color(0f, 0f, 0f, Time.deltaTime * 3.75f);
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * walkUpSpeed);
                // Ends only once the actor is back at its start and the impact light has faded
                // out.
                if (transform.position.x >= targetPos.x) {
                    if (impactLight.color.a <= 0f) {
                        EndStawLaunch();
                    }
                }
            }
        }

        // Fades the charge effects at 2.75 per second after launch, on retreat, or after a fail,
        // so a full charge clears in about 0.36 s. At zero the star field is moved back to its
        // parent's origin.
        if ((!charging && !launching && chargeAmount > 0f) || (launchState == 3 || failed)) {
            chargeAmount -= Time.deltaTime * 2.75f;
            if (chargeAmount <= 0f) {
                chargeAmount = 0f;
                starParent.transform.localPosition = Vector3.zero;
            }
            glowOrb.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 0.5f, chargeAmount));
            
            darkness.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 0.75f, chargeAmount));
            foreach (Transform star in starParent) {
                star.GetComponent<ScroobertStar>().SetOpacity(Mathf.Lerp(0f, 0.75f, chargeAmount));
            }
        }

        // Runs after this move's own state changes every frame.
        UpdateMove();
    }

    /// <summary>
    /// charging is cleared before EndMove, so the override below takes the normal end path instead
    /// of failing.
    /// </summary>
    private void EndStawLaunch() {
        starParent.transform.parent = transform;
        GetComponent<ObjectShaker>().StopShake();
        charging = false;
        launching = false;
        EndMove();
    }

    private void PlayMashUp() {
        PlaySound(mashUp);
    }

    private void PlayMashDown() {
        PlaySound(mashDown);
    }

    /// <summary>
    /// Each mash triggers the charge animation. The two phase checks run in order, so one call can
    /// advance both. With no decay, four mashes of 0.25 give 0.25, 0.5 (phase 1), 0.75 (phase 2)
    /// and 1.0 (launch).
    /// </summary>
    protected override void Succeed() {
        GetComponent<Animator>().SetTrigger("move_i'm a staw_charge");

        chargeAmount += increaseAmount;

        if (currentPhase == 0 && chargeAmount >= 0.4f) {
            currentPhase = 1;
        }
        if (currentPhase == 1 && chargeAmount >= 0.75f) {
            currentPhase = 2;
        }

        if (chargeAmount >= 1f && currentPhase == 2) {
            Launch();
        }
    }

    protected override void Fail() {
        failed = true;
        base.Fail();
    }

    /// <summary>
    /// Hides the prompt and switches Update from charging to launching. The first target is 10
    /// units along the actor's up.
    /// </summary>
    private void Launch() {
        PlaySound(liftOffSnd);
        buttonBox.gameObject.SetActive(false);

        charging = false;
        launching = true;
        launchState = 0;

        GetComponent<Animator>().SetTrigger(succeedAnimationTrigger);

        targetPos = transform.position + transform.up * 10f;
        
    }

    /// <summary>
    /// An end request while still charging resolves as the base Fail. Once charging is cleared, the
    /// move ends normally.
    /// </summary>
    public override void EndMove() {
        if (charging) {
            base.Fail();
        }
        else {
            base.EndMove();
        }
    }

    private void PerformStarEvent() {
        InitiateButtonMash((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), 5f);
    }

    /// <summary>
    /// Counts only while launching and only against the current enemy, once per move. Sets up the
    /// short horizontal slide that follows the impact.
    /// </summary>
    private void OnCollisionEnter(Collision other) {
        if (launching && other.gameObject == currentEnemyTarget.gameObject) {
            if (hit) { return; }
            hit = true;
            PlaySound(impactSnd);
            PerformDamage(false, null, 0.125f, -1, false);
            launchState = 2;
            targetPos = transform.position + Vector3.down * 2.25f + Vector3.right * 3.25f;
            Camera.main.GetComponent<ObjectShaker>().InitiateShake(0.25f, false);
        }
    }

}
