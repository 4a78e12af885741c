/*
 * Each frame, sorts the player's sprite behind or in front of this object by comparing their z
 * positions.
 */
using UnityEngine;

public class FakeHouseLayerUpdater : MonoBehaviour {

    // Update is called once per frame
    void Update() {
        SpriteRenderer playerSprite = Player2_5D.player.transform.GetChild(1).GetComponent<SpriteRenderer>();
        // When the player is farther back in z, the sprite moves to the Background layer. Within
        // 2.65 units horizontally it is also drawn only inside sprite masks.
        if (Player2_5D.player.transform.position.z > transform.position.z) {
            playerSprite.sortingLayerName = "Background";
            playerSprite.sortingOrder = -4;
            if (Mathf.Abs(transform.position.x - Player2_5D.player.transform.position.x) < 2.65f) {
                playerSprite.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            } else {
                playerSprite.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
            }
        } else {
            playerSprite.sortingLayerName = "Default";
            playerSprite.sortingOrder = 0;
            playerSprite.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        }
    }
}
