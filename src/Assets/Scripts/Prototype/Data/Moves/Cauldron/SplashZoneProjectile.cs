/*
 * Flies a projectile toward a target's center point, which is its position raised by centerHeight
 * along its up axis. On touching that target, it hands the hit back to the spawning move and
 * destroys itself.
 */
using UnityEngine;

public class SplashZoneProjectile : MonoBehaviour
{
    Move_Cauldron_SplashZone src;
    EnemyEncounterActor target;

    [SerializeField] float launchSpeed = 7.75f;

    public void Setup(Move_Cauldron_SplashZone src, EnemyEncounterActor target)
    {
        this.src = src;
        this.target = target;

        Vector3 targetLook = ((target.transform.position + (target.transform.up * target.centerHeight)) - transform.position).normalized;
        // Points the local left side at the target, then zeroes the x and y rotation so only the z
        // roll remains.
        this.transform.right = -targetLook;
        this.transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position + (target.transform.up * target.centerHeight), launchSpeed * Time.deltaTime);
    }

    // Attempts the move's attack on the target on impact
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject == target.gameObject)
        {
            src.AttemptAttack(target);
            Destroy(this.gameObject);
        }
    }
}
