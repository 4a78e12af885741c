/*
 * Runs Indigestion, which triggers six launch animations at random intervals, waits, then ends.
 * BeginMove resets the count, draws the first random delay and plays the inhale sound. Update
 * counts down to each launch trigger. After the sixth it stops launching and reuses the timer as a
 * three-second wait before EndMove. LaunchProjectile spawns a CaptainChunkProjectile at launchSrc.
 * Before initiating the projectile it picks a fresh target.
 */
using UnityEngine;

public class Move_CaptainChunk_Indigestion : EnemyEncounterMove {
    private bool performing;
    private int launchCount;
    [SerializeField] private Transform launchSrc;
    private float minLaunchTime = 0.15f;
    private float maxLaunchTime = 0.75f;
    [SerializeField] private GameObject launchProjectilePrefab;
    private float launchTimer;
    private bool waitingToEnd;

    [Header("Indigestion Sounds")]
    [SerializeField] private AudioClip inhaleSnd;
    [SerializeField] private AudioClip[] launchSounds;
    [SerializeField] private AudioClip impactSnd; 

    public override void BeginMove() {
        launchCount = 0;
        performing = true;
        // The float overload of Random.Range includes both ends, so each gap falls between 0.15
        // and 0.75 seconds.
        launchTimer = Random.Range(minLaunchTime, maxLaunchTime);
        PlaySound(inhaleSnd); 
        base.BeginMove();
    }

    private void Update() {
        if (performing) {
            launchTimer -= Time.deltaTime;
            if (launchTimer <= 0) {
                GetComponent<Animator>().SetTrigger("move_indigestion_launch");
                launchTimer = Random.Range(minLaunchTime, maxLaunchTime);
                launchCount += 1;
                // The count goes up on every trigger, so the sixth trigger switches to the end
                // wait.
                if (launchCount >= 6) {
                    waitingToEnd = true;
                    performing = false;
                    // launchTimer is reused as the end delay once launching stops.
                    launchTimer = 3;
                }
            }
        }
        if (waitingToEnd) {
            // The idle trigger is set again on every frame of the wait.
            GetComponent<Animator>().SetTrigger("captainchunk_idlel"); 
            launchTimer -= Time.deltaTime;
            if (launchTimer <= 0) {
                waitingToEnd = false;
                EndMove();
            }
        }
        UpdateMove();
    }

    private void LaunchProjectile() {
        // Parenting to launchSrc, together with the zero local position below, puts the projectile
        // exactly at the launch point.
        GameObject projectile = Instantiate(launchProjectilePrefab, launchSrc);
        if (!ThemBattleController.isFinalFight) {
            projectile.AddComponent<CharacterSpriteInterpolater>();
            projectile.GetComponent<CharacterSpriteInterpolater>().copyFrom = GetComponent<CharacterSpriteInterpolater>();
        }
        else {
            // In the final fight the projectile copies the move's SpriteColorUpdater, with the
            // prefab's own sprite as its base. In other fights it copies the interpolator instead.
            projectile.AddComponent<SpriteColorUpdater>();
            projectile.GetComponent<SpriteColorUpdater>().baseSprite = projectile.GetComponent<SpriteRenderer>().sprite;
            projectile.GetComponent<SpriteColorUpdater>().CopyComponent(GetComponent<SpriteColorUpdater>(), true);
        }
        if (!ThemBattleController.isFinalFight) {
            // The integer overload excludes its upper bound, so the index covers every clip in
            // launchSounds.
            PlaySound(launchSounds[Random.Range(0, launchSounds.Length)]); 
        }
        projectile.transform.localPosition = Vector3.zero;
        // Choosing the target here lets each projectile aim at a freshly selected party member.
        SelectTarget();
        projectile.GetComponent<CaptainChunkProjectile>().Initiate(currentFriendlyTarget, this, impactSnd);
    }
}
