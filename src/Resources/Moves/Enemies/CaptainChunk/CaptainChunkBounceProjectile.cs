/*
 * A spinning projectile for Piece of Me. It first flies to a bounce point at the target's ground
 * height, halfway toward the target's center, then homes on that center. The first contact with
 * its own target rolls for Stinky, plays the impact sound, spawns a short-lived burst, deals
 * damage through the initiating move and removes the projectile. If it never connects, it destroys
 * itself 4.25 seconds after Setup.
 */
using UnityEngine;

public class CaptainChunkBounceProjectile : MonoBehaviour {
    private Move_CaptainChunk_PieceOfMe initiator;
    private FriendlyEncounterActor target;

    private int moveState;
    [SerializeField] private float moveSpeed;
    private Vector3 startPos;

    [SerializeField] private float rotSpeed;

    private AudioClip impactSnd;

    [SerializeField] private GameObject burstPrefab;

    private bool hit = false; 

    public void Setup(Move_CaptainChunk_PieceOfMe src, FriendlyEncounterActor t, AudioClip impactSnd) {
        this.impactSnd = impactSnd;
        initiator = src;
        moveState = 0;
        startPos = transform.position;
        target = t;
        // The lifetime cap removes the projectile even if it never reaches its target.
        Object.Destroy(gameObject, 4.25f);

        // Outside the final fight, an interpolator pivoting on the sprite's center starts at 0 and
        // copies the source move's current interpolation value.
        if (!ThemBattleController.isFinalFight) {
            gameObject.AddComponent<CharacterSpriteInterpolater>().Setup();
            GetComponent<CharacterSpriteInterpolater>().useCustomPivot = true; 
            GetComponent<CharacterSpriteInterpolater>().customPivot = new Vector3(0.5f, 0.5f, 0);
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0);
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
            gameObject.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
        }
    }

    private void Update() {
        transform.Rotate(Vector3.forward * Time.deltaTime * rotSpeed);
        if (moveState == 0) {
            // Worked example: start (0,2,0), target center (4,1,0), target ground y 0. The
            // distance is about 4.12, so halfDist is about 2.06. Moving that far along the
            // direction gives (2,1.5,0), and y is then forced to 0, giving (2,0,0). The point is
            // recomputed every frame, so it follows a moving target.
            Vector3 direction = ((target.transform.position + (target.transform.up * target.centerHeight)) - startPos).normalized;
            float halfDist = Vector3.Distance(startPos, target.transform.position + (target.transform.up * target.centerHeight)) / 2;
            Vector3 bouncePoint = startPos + (direction * halfDist);
            bouncePoint.y = target.transform.position.y;
            transform.position = Vector3.MoveTowards(transform.position, bouncePoint, Time.deltaTime * moveSpeed);
            // State 1 has no further transition. Only a collision or the lifetime cap ends the
            // flight.
            if (Vector3.Distance(transform.position, bouncePoint) <= 0.1f) {
                moveState += 1;
            }
        }
        else if (moveState == 1) {
            Vector3 targetPos = target.transform.position + (target.transform.up * target.centerHeight); 
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * moveSpeed); 
        }
    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null) {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == target) {
                // The hit flag stops a second contact in the same frame from dealing damage twice
                // before Destroy takes effect at the end of the frame.
                if (hit) {
                    return; 
                }
                hit = true; 
                // Stinky needs both an unblocked hit and a passing 25 roll. Damage is dealt
                // whether or not Stinky is applied.
                if (!other.gameObject.GetComponent<FriendlyEncounterActor>().perfectBlocking && initiator.RollChance(25)) {
                    other.gameObject.GetComponent<ModifierController>().ApplyModifier(Modifier.MODIFIER.Stinky, 0, false);
                }
                initiator.PlaySound(impactSnd);
                GameObject burst = Instantiate(burstPrefab);
                burst.transform.position = target.transform.position + (target.transform.up * target.centerHeight);
                // The burst keeps the projectile's spin angle at the moment of impact.
                burst.transform.eulerAngles = transform.eulerAngles;
                Destroy(burst.gameObject, 0.75f);
                initiator.PerformDamage(false, target);
                Destroy(gameObject);
            }
        }
    }
}
