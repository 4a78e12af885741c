/*
 * Homes a tear on one randomly chosen friendly actor. Launch picks the target and speed. Update
 * moves the tear straight toward the target's center at launchSpeed units per second. Touching the
 * target plays the impact sound, deals damage through the launching move and destroys the tear.
 */
using UnityEngine;

public class TearProjectile : MonoBehaviour
{
    FriendlyEncounterActor target;
    EnemyEncounterMove source;
    float damage = 15f;
    float launchSpeed;
    AudioClip impactSnd;

    public TearProjectile() { }

    public void Launch(EnemyEncounterMove source, float launchSpeed = 5.75f, AudioClip impactSnd = null)
    {
        this.impactSnd = impactSnd;

        target = EncounterController.currentEncounter.friendlyTeam[Random.Range(0, EncounterController.currentEncounter.friendlyTeam.Count)];
        this.source = source;
        this.launchSpeed = launchSpeed;
    }

    private void Update()
    {
        if (target != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position + target.transform.up*target.centerHeight, launchSpeed * Time.deltaTime);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // The match is by GameObject name, so any object sharing the target's name also counts as
        // a hit.
        if (other.gameObject.name == target.gameObject.name)
        {
            source.PlaySound(impactSnd);
            source.PerformDamage(false, target);
            Destroy(gameObject);
        }
    }
}
