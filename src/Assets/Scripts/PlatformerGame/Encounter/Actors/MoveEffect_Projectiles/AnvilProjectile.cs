/*
 * Drives one anvil thrown by Move_Rudy_AnvilRain, which calls Setup right after spawning it. On a
 * good throw, Update raises the anvil above the thrower, moves it to a point above the chosen
 * enemy and drops it. OnCollisionEnter deals the damage once and moves it into a final fall, after
 * which it is destroyed. On a failed throw it spins and falls beside the thrower instead, and
 * collisions are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnvilProjectile : MonoBehaviour
{
    /// <summary>
    /// Owning move, used for its transform, its sounds and the damage call.
    /// </summary>
    private Move_Rudy_AnvilRain src;
    private EnemyEncounterActor target;

    private bool failed;

    /// <summary>
    /// Stage of a good throw: 0 rising, 1 falling onto the target, 2 falling past it after impact.
    /// Only OnCollisionEnter moves it from 1 to 2.
    /// </summary>
    private int moveState;
    private bool hit;

    [Header("Anvil Sounds")]
    [SerializeField] private AudioClip fallSound;
    [SerializeField] private AudioClip impactSound;

    [SerializeField]
    private float speed = 10.75f;

    /// <summary>
    /// Must run before the first Update; until target is set, Update does nothing. The sprite
    /// interpolation starts at 1 and then copies the thrower's current value, so the anvil matches
    /// its look.
    /// </summary>
    public void Setup(Move_Rudy_AnvilRain src, EnemyEncounterActor target, bool failed) {

        this.src = src;
        this.target = target;
        this.failed = failed;

        moveState = 0;

        GetComponent<CharacterSpriteInterpolater>().Setup();
        GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(1f);
        GetComponent<CharacterSpriteInterpolater>().SetInterpolation(src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
        GetComponent<CharacterSpriteInterpolater>().UpdateSprite();

    }

    private void Update() {
        if (target != null) {
            if (!failed) {
                if (moveState == 0) {
                    // Move up.
                    transform.position = Vector3.MoveTowards(transform.position, src.transform.position + (src.transform.up * 10f), Time.deltaTime * speed);
                    // Switches one unit before the 10-unit goal, so the jump happens while still
                    // moving. At speed 10.75 a 9-unit climb takes about 0.84 s.
                    if (transform.position.y >= (src.transform.position + (src.transform.up * 9f)).y) {
                        moveState++;
                        // Jumps to 12.75 units above the target, so the fall starts straight over
                        // the enemy whatever the thrower's position.
                        transform.position = target.transform.position + target.transform.up * 12.75f;
                        src.PlaySound(fallSound);
                    }
                }
                else if (moveState == 1) {
                    // Move down.
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position + target.transform.up * target.centerHeight - target.transform.forward * 0.4f, Time.deltaTime * speed);
                    
                }
                else if (moveState == 2) {
                    // Move down.
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position - target.transform.up * 7.5f, Time.deltaTime * speed);
                    if (transform.position.y <= (target.transform.position - target.transform.up * 5f).y) {                        
                        // Destroyed once 5 units below the target, short of the 7.5-unit goal.
                        Destroy(gameObject);
                    }
                }
            }
            else {
                // A failed anvil spins at 250 degrees per second and drifts to 2.75 units right of
                // and 7.5 below the thrower. It is destroyed once 5 units below.
                transform.Rotate(Vector3.forward * 250f * Time.deltaTime);
                transform.position = Vector3.MoveTowards(transform.position, src.transform.position + src.transform.right * 2.75f + (-src.transform.up * 7.5f), Time.deltaTime * speed);
                if (transform.position.y <= (src.transform.position - src.transform.up * 5f).y) {
                    Destroy(gameObject);
                }
            }
        }
    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.GetComponent<EnemyEncounterActor>() != null) {
            if (other.gameObject.GetComponent<EnemyEncounterActor>() == target) {                
                // The hit flag allows one damage per anvil. Failed anvils may touch the target but
                // never deal damage or change state.
                if (hit || failed) { return; }
                src.PlaySound(impactSound);
                moveState++;
                hit = true;
                src.PerformDamage(false, target, 0.1f, -1, false);
            }
        }
    }


}
