/*
 * Drives a projectile that climbs straight up, hovers toward a point ten units above a target
 * FriendlyEncounterActor for a fixed time, and then drops onto the target's center height.
 * Initiate must run before the first Update, because every movement state reads target and the
 * fall step calls into src. moveState advances 0 → 1 → 2 and never goes back. When it hits its own
 * target, it spawns a burst, may apply a modifier, deals damage through src, tells src the move is
 * over and destroys itself.
 */
using UnityEngine;

public class GluggyProjectile : MonoBehaviour {

    Move_Gluggy_TasteMe src;

    //Reference to the target
    FriendlyEncounterActor target;
    //Move state
    int moveState;

    [SerializeField]
    float moveSpeed;

    [SerializeField]
    GameObject burstPrefab;

    /// <summary>
    /// Stops a second OnCollisionEnter in the same frame from running the hit again before Destroy
    /// takes effect, so damage and EndTasteMe run once.
    /// </summary>
    bool hit;

    /// <summary>
    /// Seconds spent hovering in state 1 before the drop; the hover ends on time whether or not the
    /// point above the target has been reached.
    /// </summary>
    float waitTimer = 4f;

    [Header("Gluggy Projectile Sounds")]
    [SerializeField]
    AudioClip fallSound;
    [SerializeField]
    AudioClip impactSound;

    void Start() {

        if(ThemBattleController.isFinalFight) {
            GetComponent<AudioSource>().enabled = false;
        }
        
    }

    public void Initiate(FriendlyEncounterActor target, Move_Gluggy_TasteMe src) {

        this.src = src;
        this.target = target;

    }

    void Update() {

        if(moveState == 0) {

            transform.Translate(transform.up * moveSpeed * 2 * Time.deltaTime);

            // The climb ends at a local height of 10, so the threshold is measured against the
            // parent, not the world.
            if(transform.localPosition.y >= 10) {
                moveState++;
            }

        }

        else if(moveState == 1) {

            //Move to a position above the character
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position + (target.transform.up * 10), moveSpeed * Time.deltaTime);

            waitTimer -= Time.deltaTime;

            if(waitTimer <= 0) {

                src.PlaySound(fallSound);
                transform.GetChild(0).GetComponent<ParticleSystem>().Stop();

                moveState++;

            }

        }

        else {

            //Move to the character
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position + (target.transform.up * target.centerHeight), moveSpeed * Time.deltaTime);

        }

    }

    void OnCollisionEnter(Collision other) {

        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null) {

            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == target) {

                if (hit)
                    return;

                hit = true;

                GameObject burst = Instantiate(burstPrefab);
                burst.transform.position = transform.position;
                burst.transform.eulerAngles = transform.eulerAngles;
                Destroy(burst.gameObject, 0.75f);

                src.PlaySound(impactSound);

                // src.RollChance(25) decides the modifier; a perfect block always prevents the
                // modifier but not the damage that follows.
                if (src.RollChance(25) && !target.perfectBlocking) {
                    target.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Dumb_And_Dizzy);
                }

                src.PerformDamage(false);

                src.UnFocus();

                src.EndTasteMe();

                Destroy(this.gameObject);

            }

        }

    }

}
