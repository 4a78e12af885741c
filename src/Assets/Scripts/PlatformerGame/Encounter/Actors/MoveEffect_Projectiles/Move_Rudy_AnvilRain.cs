/*
 * Runs the anvil-throwing move. It prompts a single random letter tap, then throws an anvil at a
 * random enemy according to the outcome. AnvilProjectile handles the flight and the damage.
 */
using UnityEngine;

public class Move_Rudy_AnvilRain : FriendlyEncounterMove
{
    [SerializeField]
    private Transform anvilOrigin;

    [SerializeField]
    private GameObject anvilProjectilPrefab;

    [Header("Anvil Rain Sounds")]
    [SerializeField] private AudioClip catchSound;
    [SerializeField] private AudioClip tossSound;

    private void AnvilShake() {
        PlaySound(catchSound);
        GetComponent<ObjectShaker>().InitiateShake(0.1f, true);
    }

    /// <summary>
    /// The anvil is parented to this actor and placed at anvilOrigin. Setup gets a target picked at
    /// random for each throw, and the animator speed is set back to 1.
    /// </summary>
    private void LaunchAnvil(bool failed = false) {
        if (!failed) {
            PlaySound(tossSound);
        }
        GetComponent<Animator>().speed = 1f;
        GameObject anvil = Instantiate(anvilProjectilPrefab, this.transform);
        anvil.transform.position = anvilOrigin.position;
        EnemyEncounterActor randomEnemy = EncounterController.currentEncounter.GetRandomEnemyActor(null);
        anvil.GetComponent<AnvilProjectile>().Setup(this, randomEnemy, failed);
    }

    private void PerformAnvilEvent() {
        // Random.Range on ints excludes its upper bound, so the + 1 keeps Z among the possible
        // letters A–Z.
        InitiateButtonTap((KeyCode)Random.Range((int)KeyCode.A, (int)KeyCode.Z + 1), DefaultTapTime);
    }

    protected override void Succeed() {
        LaunchAnvil(false);
    }

    /// <summary>
    /// A failed throw still spawns an anvil, but with no toss sound, and it falls beside the
    /// thrower.
    /// </summary>
    protected override void Fail() {
        LaunchAnvil(true);
    }

    /// <summary>
    /// A critical throw behaves exactly like a normal success here.
    /// </summary>
    protected override void Critical() {
        LaunchAnvil(false);
    }

    private void EndAnvilRain() {
        EndMove();
    }

}
