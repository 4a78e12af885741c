/*
 * Sprays physics tears from this object while CanEmit is set: every emissionTime seconds it spawns
 * tearCount tears, pushing them alternately up-left and up-right. Each tear copies
 * srcInterpolater's current interpolation when both have an interpolater, and is parented to the
 * emitter. The AudioSource is switched on when tears spawn and off while emission is stopped,
 * except in the final fight.
 */
using UnityEngine;

public class TearEmitter : MonoBehaviour {
    [SerializeField] GameObject tearPrefab;

    [SerializeField] float emissionTime;
    float emissionTimer;
    [SerializeField] int tearCount;

    [SerializeField] float tearForce;
    [SerializeField] float destroyTime;

    public bool CanEmit = false;

    [SerializeField] CharacterSpriteInterpolater srcInterpolater;

    int sideNum = 0;

    public TearEmitter() { }

    // Start is called before the first frame update
    void Start() {
        emissionTimer = emissionTime;
    }

    // Update is called once per frame
    void Update() {
        if (CanEmit) {
            emissionTimer -= Time.deltaTime;
            if (emissionTimer <= 0) {
                // Resetting to the full time, rather than subtracting, drops any leftover
                // overshoot, so bursts come at least emissionTime apart.
                emissionTimer = emissionTime;
                for (int i = 0; i < tearCount; i++) {
                    SpawnTear();
                }
            }
        } else if (!ThemBattleController.isFinalFight) { GetComponent<AudioSource>().enabled = false; }
    }

    void SpawnTear() {
        if (GetComponent<AudioSource>() != null) {
            GetComponent<AudioSource>().enabled = true;
        }

        GameObject tear = Object.Instantiate(tearPrefab, transform.position, Quaternion.identity);

        if (ThemBattleController.isFinalFight) {
            // The component is only disabled; the copy below can still call it.
            tear.GetComponent<CharacterSpriteInterpolater>().enabled = false;
        }

        if (tear.GetComponent<CharacterSpriteInterpolater>() != null) {
            if (srcInterpolater != null) {
                tear.GetComponent<CharacterSpriteInterpolater>().SetStartInterpolation(0);
                tear.GetComponent<CharacterSpriteInterpolater>().SetInterpolation(srcInterpolater.GetInterpolation());
                tear.GetComponent<CharacterSpriteInterpolater>().UpdateSprite();
            }
        }
        
        tear.transform.parent = transform;

        // sideNum alternates the push: an x offset of -0.3 to -0.15, then 0.15 to 0.3, added to
        // straight up and scaled by tearForce. The Vector2 widens to a Vector3 with z 0. The
        // toggle carries over between bursts, so an odd tearCount flips which side each burst
        // starts on.
        if (sideNum == 0) {
            tear.GetComponent<Rigidbody>().AddForce((Vector2.up + new Vector2(Random.Range(-0.3f, -0.15f), 0)) * tearForce);
            sideNum = 1;
        } else if (sideNum == 1) {
            tear.GetComponent<Rigidbody>().AddForce((Vector2.up + new Vector2(Random.Range(0.15f, 0.3f), 0)) * tearForce);
            sideNum = 0;
        }
    }
}
