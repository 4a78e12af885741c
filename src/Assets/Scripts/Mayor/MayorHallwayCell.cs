/*
 * A trigger cell that reports the player's up or down movement to the MayorHallwayGlitch on its
 * grandparent.
 */
using UnityEngine;

public class MayorHallwayCell : MonoBehaviour {
    bool movingUp;
    bool movingDown;

    private void OnTriggerStay(Collider other) {
        if (other.gameObject.tag == "Player") {
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
                // The flags send one report per change of direction while the player is inside.
                // Holding a key, or pressing the same direction again, sends nothing new until the
                // player leaves the cell, which clears both flags.
                if (!movingUp) {
                    movingUp = true;
                    movingDown = false;
                    UpdateMain();
                }
            } else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
                if (!movingDown) {
                    movingDown = true;
                    movingUp = false;
                    UpdateMain();
                }
            }
        }
    }

    void UpdateMain() {
        transform.parent.parent.GetComponent<MayorHallwayGlitch>().UpdateCells(movingUp);
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.tag == "Player") {
            movingUp = false;
            movingDown = false;
        }
    }
}
