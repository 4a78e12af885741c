/*
 * Controls a grabbable box for the Shady quest. It keeps its two sprites one sorting order above
 * its parent's sprite, and destroys itself once the quest is completed or a "thing" item is held.
 * It reveals its collider and first child once the quest has started. Pressing Space while the
 * player overlaps its trigger hides it, starts its NPC dialogue and freezes the player, at most
 * once.
 */
using UnityEngine;

public class ThingBoxController : MonoBehaviour {

    [SerializeField]
    private GameObject boxSprite1;
    [SerializeField]
    private GameObject boxSprite2;
    private bool grabbed;
    private bool playerInside;

    // Update is called once per frame
    void Update () {
        // Requires a parent with a SpriteRenderer; adding 1 draws both box sprites in front of it.
        boxSprite1.GetComponent<SpriteRenderer>().sortingOrder = transform.parent.GetComponent<SpriteRenderer>().sortingOrder+1;
        boxSprite2.GetComponent<SpriteRenderer>().sortingOrder = transform.parent.GetComponent<SpriteRenderer>().sortingOrder+1;
        if (!GetComponent<NPC>().initiated) {
            if (QuestController.isCompleted(QuestName.Shady) || Player2DInventory.Inventory.containsItem("thing")) {
                Destroy(gameObject);
            }
            else if (QuestController.isStarted(QuestName.Shady)) {
                GetComponent<BoxCollider2D>().enabled = true;
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        // grabbed prevents a second press from restarting the dialogue.
        if (playerInside && Input.GetKeyDown(KeyCode.Space) && !grabbed) {
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<NPC>().InitiateDialouge(false, true);
            Player2D.player.FreezePlayer(null);
            grabbed = true;
        }
    }

    /// <summary>
    /// playerInside is cleared each physics step and set again by OnTriggerStay2D, so it stays true
    /// only while the player overlaps.
    /// </summary>
    private void FixedUpdate() {
        playerInside = false;
    }

    private void OnTriggerStay2D(Collider2D other) {
        if (other.tag == "Player") {
            playerInside = true;
        }
    }
}
