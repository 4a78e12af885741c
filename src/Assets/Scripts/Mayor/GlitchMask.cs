/*
 * Cycles the SpriteMask through sprites in order, one every glitchUpdateTime seconds, and wraps
 * back to the first.
 */
using UnityEngine;

public class GlitchMask : MonoBehaviour {

    [SerializeField] float glitchUpdateTime;
    [SerializeField] Sprite[] sprites;
    int curSprite;
    float glitchTimer;

    // Use this for initialization
    void Start() {
        glitchTimer = glitchUpdateTime;
        curSprite = 0;
    }

    // Update is called once per frame
    void Update() {
        glitchTimer -= Time.deltaTime;
        if (glitchTimer <= 0) {
            glitchTimer = glitchUpdateTime;
            // The first swap happens after one full interval and shows sprites[0].
            GetComponent<SpriteMask>().sprite = sprites[curSprite];
            if (curSprite < sprites.Length - 1) {
                curSprite++;
            } else {
                curSprite = 0;
            }
        }
    }
}
