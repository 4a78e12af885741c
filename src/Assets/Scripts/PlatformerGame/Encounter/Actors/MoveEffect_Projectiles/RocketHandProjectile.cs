/*
 * Drives one rocket hand spawned by Move_Rudy_RocketHands, which calls Setup. A good shot flies at
 * the target's centre, and OnCollisionEnter deals damage once and sends it on past the enemy. A
 * failed shot spins and flies up past the target. Either way the hand is destroyed once past a set
 * point, and a hit also schedules destruction 1.75 s later.
 */
using UnityEngine;

public class RocketHandProjectile : MonoBehaviour
{
    private Move_Rudy_RocketHands src;
    private EnemyEncounterActor target;

    private bool isFail;
    private int moveState;
    private AudioClip impactSnd;

    private bool hit;

    private float launchSpeed = 18.75f;
    private float rotSpeed = 750f;

    /// <summary>
    /// Until target is set, Update does nothing. The sprite interpolater copies the owning actor's
    /// interpolater.
    /// </summary>
    public void Setup(Move_Rudy_RocketHands src, EnemyEncounterActor target, bool isFail, AudioClip impactSnd) {

        this.impactSnd = impactSnd;

        GetComponent<CharacterSpriteInterpolater>().copyFrom = src.GetComponent<CharacterSpriteInterpolater>();

        moveState = 0;
        this.src = src;
        this.target = target;
        this.isFail = isFail;
    }

    private void Update() {
        if (target != null) {
            if (!isFail) {
                if (moveState == 0) {
                    // State 0 homes on the target's centre at 18.75 units per second.
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position + target.transform.up * target.centerHeight, Time.deltaTime * launchSpeed);
                }
                else {
                    // After the hit it aims 7.5 units past the target along its own right, and is
                    // destroyed once past that x.
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position + transform.right * 7.5f, Time.deltaTime * launchSpeed);
                    if (transform.position.x > target.transform.position.x + 7.5f) {
                        Destroy(gameObject);
                    }
                }
            }
            else {
                // A miss spins at 750 degrees per second toward 7.5 above and 2.75 right of the
                // target. It is removed once 7 units above the target, before reaching that goal.
                transform.Rotate(Vector3.forward * rotSpeed * Time.deltaTime);
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position + (target.transform.up * 7.5f) + target.transform.right * 2.75f, Time.deltaTime * launchSpeed);
                if (transform.position.y >= target.transform.position.y + 7f) {
                    Destroy(gameObject);
                }
            }
        }
    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.GetComponent<EnemyEncounterActor>() != null) {
            if (other.gameObject.GetComponent<EnemyEncounterActor>() == target) {
                // Only one damaging hit is allowed, and misses never deal damage.
                if (hit || isFail) { return; }                
                src.PlaySound(impactSnd);
                moveState++;
                hit = true;

                src.PerformDamage(true, null, 0.075f, -1, false);
                // A delayed destroy in case the fly-past never reaches its end point.
                Destroy(gameObject, 1.75f);
            }
        }
    }
}
