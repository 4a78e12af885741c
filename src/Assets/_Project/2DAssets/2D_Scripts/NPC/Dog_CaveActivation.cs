/*
 * Reveals the dog by enabling its sprite, DogFollow and collider, then turns this script off so
 * the reveal happens only once.
 */
using UnityEngine;

public class Dog_CaveActivation : MonoBehaviour {
    [SerializeField]
    private float activationDistance;

    private void Start() {
        // A stored foundDog key reveals the dog as soon as the scene starts, with no bark.
        if (ZPlayerPrefs.HasKey("foundDog")) {
            GetComponent<SpriteRenderer>().enabled = true;
            GetComponent<DogFollow>().enabled = true;
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<Dog_CaveActivation>().enabled = false;
        }
    }

    private void Update() {
        // Without that key, the reveal waits until the player holds the paddle and is farther away
        // than activationDistance, and the dog barks as it appears.
        if (Player2DInventory.Inventory.containsItem("paddle") && Vector2.Distance(transform.position, Player2D.player.transform.position) > activationDistance) {
            GetComponent<SpriteRenderer>().enabled = true;
            GetComponent<DogFollow>().enabled = true;
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<Dog_CaveActivation>().enabled = false;
            DogFollow.dog.Bark();
        }
    }
}
