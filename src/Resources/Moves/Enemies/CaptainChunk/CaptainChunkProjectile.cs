/*
 * A straight-line projectile for Indigestion that homes every frame on its target's center height.
 * Initiate stores the target and the source move. In the final fight it turns off the audio
 * source; otherwise it syncs its sprite interpolation with the source. It then tilts the sprite
 * toward the target. A collision with its own target plays the impact sound, spawns a 0.75 second
 * burst, deals damage through the source move and removes the projectile, once only.
 */
using UnityEngine;

public class CaptainChunkProjectile : MonoBehaviour {
    [SerializeField] private float moveSpeed;
    private FriendlyEncounterActor target;
    private EnemyEncounterMove src; 

    [SerializeField] private GameObject burstPrefab;

    private AudioClip impactSnd; 

    private bool hit = false; 

    public void Initiate(FriendlyEncounterActor target, EnemyEncounterMove src, AudioClip impact) {
        this.target = target;
        this.src = src; 
        // Aiming uses the target's BoxCollider bounds center, so the target must carry a
        // BoxCollider. Movement in Update uses centerHeight instead.
        Vector3 targetTransform = target.GetComponent<BoxCollider>().bounds.center;
        impactSnd = impact;

        if (ThemBattleController.isFinalFight) {
            GetComponent<AudioSource>().enabled = false;    
        }
        else {
            gameObject.GetComponent<CharacterSpriteInterpolater>().Setup();
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0);
            gameObject.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(src.GetComponent<CharacterSpriteInterpolater>().GetInterpolation());
            gameObject.GetComponent<CharacterSpriteInterpolater>().UpdateSprite(); 
        }
        
        // The comparison ignores case, so a target named "Friendo" or "FRIENDO" also keeps the
        // prefab's rotation.
        if (target.name.ToLower() == "friendo") return; 
        Vector3 direction = (targetTransform - transform.position).normalized;
        // Pointing the right axis away from the target turns the sprite's left side toward it.
        transform.right = -direction;
        // Only the z tilt is kept, which leaves the sprite flat in the camera plane.
        transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z); 
    }

    private void Update() {
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position + (target.centerHeight * target.transform.up), Time.deltaTime * moveSpeed);
    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.GetComponent<FriendlyEncounterActor>() != null) {
            if (other.gameObject.GetComponent<FriendlyEncounterActor>() == target) {            
                // Guards against a second contact dealing damage again before the deferred Destroy
                // happens.
                if (hit) {
                    return; 
                }
                hit = true; 
                src.PlaySound(impactSnd);

                GameObject burst = Instantiate(burstPrefab);
                burst.transform.position = target.transform.position + (target.transform.up * target.centerHeight); 
                burst.transform.eulerAngles = transform.eulerAngles; 
                Destroy(burst.gameObject, 0.75f);
                src.PerformDamage(false, target);
                Destroy(gameObject);
            }
        }
    }
}
