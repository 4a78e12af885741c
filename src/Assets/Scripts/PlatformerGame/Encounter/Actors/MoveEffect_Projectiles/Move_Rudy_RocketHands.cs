/*
 * Runs a move that fires rocket hands at the current enemy target. Each outcome override calls
 * launchNextHand, which spawns a RocketHandProjectile. That projectile flies at the enemy, or
 * spins away on a miss. launchCount picks the hand, so BeginMove resets it before the base move
 * starts.
 */
using UnityEngine;

public class Move_Rudy_RocketHands : FriendlyEncounterMove
{
    [SerializeField]
    private GameObject LRocketHandPrefab;

    [SerializeField]
    private GameObject RRocketHandPrefab;

    /// <summary>
    /// Number of hands launched since BeginMove. 0 selects the right hand, and any later value
    /// selects the left.
    /// </summary>
    private int launchCount;

    [SerializeField]
    private Transform LHandOrigin, RHandOrigin;

    [Header("Rocket Hands Sounds")]
    [SerializeField] private AudioClip equipSound;
    [SerializeField] private AudioClip launchSound;
    [SerializeField] private AudioClip missSound;
    [SerializeField] private AudioClip impactSound;

    public override void BeginMove() {
        PlaySound(equipSound);
        launchCount = 0;
        base.BeginMove();
    }

    private void PerformRocketHandEvent() {
        InitiateButtonTap((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), DefaultTapTime);
    }

    private void EndRocketHands() {
        EndMove();
    }

    /// <summary>
    /// The first launch (launchCount 0) uses the right prefab at RHandOrigin. Every later one uses
    /// the left prefab at LHandOrigin. The failed flag decides both the sound and how the
    /// projectile flies. The impact sound is handed to the projectile, which plays it through this
    /// move on a hit.
    /// </summary>
    private void launchNextHand(bool failed = false) {
        if (failed) {
            PlaySound(missSound);
        }
        else {
            PlaySound(launchSound);
        }
        GetComponent<Animator>().speed = 1f;
        GameObject anvil = null;
        if (launchCount == 0) {
            anvil = Instantiate(RRocketHandPrefab, this.transform);
        }
        else {
            anvil = Instantiate(LRocketHandPrefab, this.transform);
        }
        // Setup runs before the position is set, and both happen in the same frame, before the
        // projectile's first Update.
        anvil.GetComponent<RocketHandProjectile>().Setup(this, currentEnemyTarget, failed, impactSound);
        if (launchCount == 0) {
            anvil.transform.position = RHandOrigin.position;
        }
        else {
            anvil.transform.position = LHandOrigin.position;
        }
        launchCount++;
    }

    protected override void Succeed() {
        launchNextHand();
    }

    protected override void Critical() {
        launchNextHand();
    }

    protected override void Fail() {
        launchNextHand(true);
    }

}
