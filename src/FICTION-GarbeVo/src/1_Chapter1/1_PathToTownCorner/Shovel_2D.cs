/*
 * Shows the shovel and enables its collider only while the inventory lacks "shovel", and otherwise
 * hides and disables both.
 */
using UnityEngine;

public class Shovel_2D : MonoBehaviour {

    [SerializeField]
    GameObject shovel;

    [SerializeField]
    BoxCollider2D shovelCollider;

    // Start is called before the first frame update
    void Start() {
        if (!Player2DInventory.Inventory.containsItem("shovel")) {
            shovel.SetActive(true);
            shovelCollider.enabled = true;
        }
        else {
            shovel.SetActive(false);
            shovelCollider.enabled = false;
        }
        
    }
}
