/*
 * Moves a wind projectile each frame toward a point half a unit above its target, spinning as it
 * goes. Touching an object with the target's name plays the impact sound, deals damage through the
 * spawning move, counts the hit there and destroys the projectile.
 */
using UnityEngine;

public class PupathProjectile : MonoBehaviour
{
    private Move_Pupath_SuperGust initiator;
    private FriendlyEncounterActor target;

    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private float rotSpeed;

    [SerializeField]
    private AudioClip spawnSound;
    [SerializeField]
    private AudioClip impactSound;

    public void Initiate(FriendlyEncounterActor target, Move_Pupath_SuperGust initiator)
    {
        this.initiator = initiator;
        this.target = target;

        initiator.PlaySound(spawnSound);
    }

    private void Update()
    {
        // The target's position is read every frame, so the projectile follows a target that
        // moves.
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position + target.transform.up * 0.5f, Time.deltaTime * moveSpeed);
        transform.Rotate(Vector3.forward * Time.deltaTime * rotSpeed);
    }

    private void OnCollisionEnter(Collision other)
    {
        // Collisions with other objects are ignored, and the projectile keeps flying.
        if (other.gameObject.name == target.gameObject.name)
        {
            initiator.PlaySound(impactSound);
            initiator.PerformDamage(false, target);
            initiator.IncreaseHitCount();
            Destroy(gameObject);
        }
    }
}
