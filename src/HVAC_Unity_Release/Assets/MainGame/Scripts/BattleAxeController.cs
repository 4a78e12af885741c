/*
 * Each frame, while its own NPC dialogue is not running, this pickup destroys itself once the
 * SpecialDelivery quest is completed or the player already holds a "battle axe" item. Otherwise,
 * once that quest has started, it turns on its 2D collider and shows its first child.
 */
using UnityEngine;

public class BattleAxeController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (!GetComponent<NPC>().initiated) {
            if (QuestController.isCompleted(QuestName.SpecialDelivery) || Player2DInventory.Inventory.containsItem("battle axe")) {
                Destroy(gameObject);
            }
            else if (QuestController.isStarted(QuestName.SpecialDelivery)) {
                GetComponent<BoxCollider2D>().enabled = true;
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
	}
}
