/*
 * Runs Piece of Me, which fires six bouncing projectiles while walking along z to line up with
 * each target. BeginMove resets the timers and aims at party member 0. StartFiring fires the first
 * shot and enables the loop in Update. With a one-member party it fires every 0.75 seconds while
 * tracking that member. With more members it walks until within 0.05 in z, then fires at once.
 * Every shot advances the target through SetNextTarget. The sixth shot switches to idle and starts
 * a 1.5 second wait before EndMove.
 */
using UnityEngine;

public class Move_CaptainChunk_PieceOfMe : EnemyEncounterMove {
    private bool moveStarted;
    private float fireTimer = 0.75f;
    private int fireCount;
    private float endTimer = 1.5f;
    private bool waitingForEnd;
    [SerializeField] private float walkSpeed;
    private float singleFire = 0.75f;
    private FriendlyEncounterActor curTarget;

    [SerializeField] private GameObject launchFace;
    private int previousTargetIndex;
    private int currentTargetIndex;

    private int teamCount;
    private Vector3 startPos; 

    [SerializeField] private GameObject bouncyProjectilePrefab;
    [SerializeField] private Transform projectileSrc;

    [Header("Piece of Me Sounds")]
    [SerializeField] private AudioClip stabSound;
    [SerializeField] private AudioClip pullSound;
    [SerializeField] private AudioClip eatSound;
    [SerializeField] private AudioClip[] launchSounds;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove() {
        fireTimer = 0.75f;
        fireCount = 0;
        endTimer = 1.5f;
        waitingForEnd = false;
        currentTargetIndex = 0;
        // Starting with previous index 1 makes a three-member cycle go from index 0 to index 2
        // first.
        previousTargetIndex = 1; 
        fireCount = 0;
        singleFire = 0.75f; 
        curTarget = EncounterController.currentEncounter.friendlyTeam[currentTargetIndex];
        // The team size is cached here for SetNextTarget. Update checks the live count instead.
        teamCount = EncounterController.currentEncounter.friendlyTeam.Count;
        base.BeginMove();
    }

    private void PlayStabSound() {
        PlaySound(stabSound);
    }

    private void PlayPullSound() {
        PlaySound(pullSound); 
    }

    private void PlayEatSound() {
        PlaySound(eatSound); 
    }

    private void Update() {
        if (moveStarted) {
            if (EncounterController.currentEncounter.friendlyTeam.Count == 1) {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, curTarget.transform.position.z), Time.deltaTime * walkSpeed);
                singleFire -= Time.deltaTime;
                if (singleFire <= 0) {
                    FireBouncyProjectile();
                    singleFire = 0.75f; 
                }
            }
            else {
                if (Mathf.Abs(transform.position.z - curTarget.transform.position.z) > 0.05f) {
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, transform.position.y, curTarget.transform.position.z), Time.deltaTime * walkSpeed);
                }
                else {
                    // After each shot, SetNextTarget moves curTarget, so the walk resumes unless
                    // the next target already sits within 0.05 in z.
                    FireBouncyProjectile();
                }
            }
        }


        if (waitingForEnd) {
            endTimer -= Time.deltaTime;
            if (endTimer <= 0) {
                waitingForEnd = false;
                EndMove();
            }
        }

        UpdateMove();
    }

    public void StartFiring() {
        // Repeated calls after the loop has started do nothing, so no extra shot is fired.
        if (moveStarted) {
            return; 
        }
        FireBouncyProjectile();
        moveStarted = true;
    }

    private void SetNextTarget() {
        // Trace for three members, starting at 0 with previous 1. The first shot goes to 0 and
        // moves to 2. A nonzero index then falls to the last branch and goes back to 0. The next
        // move goes from 0 to 1, since previous is 2. The six shots hit 0, 2, 0, 1, 0, 2.
        if (teamCount == 3 && currentTargetIndex == 0) {
            if (previousTargetIndex == 1) {
                currentTargetIndex = 2;
                previousTargetIndex = 2; 
            }
            else if (previousTargetIndex == 2) {
                currentTargetIndex = 1;
                previousTargetIndex = 1; 
            }
        }
        else if (teamCount == 2) {
            // Two members alternate 0, 1, 0, 1.
            if (currentTargetIndex == 0) {
                currentTargetIndex = 1;
            }
            else {
                currentTargetIndex = 0; 
            }
        }
        else {
            // One member, four or more members, or a nonzero index in a three-member team all
            // return to index 0.
            currentTargetIndex = 0; 
        }
        curTarget = EncounterController.currentEncounter.friendlyTeam[currentTargetIndex];
    }

    private void FireBouncyProjectile() {
        launchFace.GetComponent<Animator>().SetTrigger("fire");
        GameObject projectile = Instantiate(bouncyProjectilePrefab);
        projectile.transform.position = projectileSrc.position;
        projectile.GetComponent<CaptainChunkBounceProjectile>().Setup(this, curTarget, impactSound); 
        fireCount += 1;
        if (!ThemBattleController.isFinalFight) {
            PlaySound(launchSounds[Random.Range(0, launchSounds.Length)]);
        }
        // Clearing moveStarted stops Update from firing again. SetNextTarget still runs after this
        // final shot.
        if (fireCount >= 6) {
            GetComponent<Animator>().SetTrigger("captainchunk_idlel");
            waitingForEnd = true;
            moveStarted = false;
        }
        SetNextTarget();
    }

    protected override Vector3 GetCustomPosition() {
        // The custom position is 1.75 units to the right of wherever the move currently stands.
        return transform.position + (Vector3.right * 1.75f);
    }
}
