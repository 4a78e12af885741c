/*
 * Moves a projectile in an arc from where it spawns to the center of a target EnemyEncounterActor.
 * It travels straight across X and Z at constant speed, while its height comes from how far it is
 * from the midpoint of the path. Initiate fixes the start, target and midpoint once, so the
 * projectile does not follow a target that moves later. When it hits that target, it applies the
 * Decently_Healthy modifier, raises the narrator flag and destroys itself.
 */
using UnityEngine;

public class Gluggy_TasteMe_Projectile : MonoBehaviour {

    EnemyEncounterMove src;
    EnemyEncounterActor target;

    Vector3 startPos;
    Vector3 targetPos;

    [SerializeField]
    float projectileSpeed = 0.1f;
    [SerializeField]
    float maxHeight;
    float curMaxHeight;

    Vector3 midPoint;
    float startMidDistance;

    void Start() {
        
        if(ThemBattleController.isFinalFight) {
            GetComponent<AudioSource>().enabled = false;
        }

    }

    public void Initiate(EnemyEncounterActor target, EnemyEncounterMove src) {

        this.src = src;
        this.target = target;

        startPos = transform.position;
        targetPos = target.transform.position + (target.centerHeight * target.transform.up);
        midPoint = new Vector3((startPos.x + targetPos.x) / 2, (startPos.y + targetPos.y) / 2, (startPos.z + targetPos.z) / 2);
        // Reference distance for the height curve; the ratio to it is 1 at the start and 0 at the
        // midpoint.
        startMidDistance = Vector3.Distance(transform.position, midPoint);

        // The arc's peak is measured from the spawn height, not from the target's height.
        curMaxHeight = transform.position.y + maxHeight;

        if (ThemBattleController.isFinalFight) {
            GetComponent<AudioSource>().enabled = false;
        }

    }

    void Update() {

        UpdatePosition();

    }

    void UpdatePosition() {

        //Our current distance from the midpoint
        float curMidDistance = Vector3.Distance(transform.position, midPoint);
        //Calculate the height for the current distance
        float disanceProduct = Mathf.Lerp(curMaxHeight, startPos.y, curMidDistance / startMidDistance);

        //The position we would like to move to, on the X and Z axis
        Vector3 nextPosition = Vector3.MoveTowards(
            transform.position,
            new Vector3(targetPos.x, transform.position.y, targetPos.z),
            Time.deltaTime * projectileSpeed
        );

        //The next height, lerped based on the distance to the midpoint
        nextPosition.y = disanceProduct;
        //Update position
        transform.position = nextPosition;
    }

    void OnCollisionEnter(Collision other) {

        if (other.gameObject.GetComponent<EnemyEncounterActor>() != null) {

            if (other.gameObject.GetComponent<EnemyEncounterActor>() == target) {

                //Apply "okay" status
                target.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Decently_Healthy);

                // Moves that poll this shared flag, such as the end wait in Move_Gluggy_TasteMe,
                // hold until it is cleared.
                EncounterController.narratorReading = true;

                Destroy(this.gameObject);

            }

        }

    }

}
