/*
 * A background glitch strip that switches to a random sprite every 0.075 seconds, slides by
 * moveSpeed per second and destroys itself once its local x reaches -30.
 */
using UnityEngine;

public class FinalFightGlitchChunk : MonoBehaviour {
    [SerializeField] Sprite[] sprites;

    float updateTimer = 0.075f;
    public float moveSpeed;

    // Use this for initialization
    void Start() {
        // Integer Random.Range excludes its maximum, so the index always falls inside sprites.
        GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
    }

    // Update is called once per frame
    void Update() {
        updateTimer -= Time.deltaTime;
        if (updateTimer <= 0) {
            updateTimer = 0.075f;
            GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
        }

        this.transform.Translate(transform.right * Time.deltaTime * -moveSpeed);
        if (transform.localPosition.x <= -30) {
            Destroy(this.gameObject);
        }
    }
}
