/*
 * Marks a diggable spot for a collectable. On Start it removes itself if ZPlayerPrefs holds 1
 * under "Unlocked_" plus the id's integer value; an id whose value is 3 uses "Unlocked_3". Player
 * contact through a 3D trigger, 3D collision or 2D collision passes the spot to DigController.Tug,
 * and leaving the 3D trigger or 2D collision calls Clear.
 */
using UnityEngine;

public class DigSpot : MonoBehaviour {
    public Event_UnlockCollectable.Collectable fileID;

    // Use this for initialization
    void Start () {
        // GetChild(0) throws if the spot has no children.
        if (transform.GetChild(0).GetComponent<EnvironmentSpriteGrabber>() != null)
        {
            transform.GetChild(0).GetComponent<EnvironmentSpriteGrabber>().SetSaturation(2.5f);
        }

        if (ZPlayerPrefs.GetInt("Unlocked_" + ((int)fileID).ToString()) == 1)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && PauseController_2D.canPause && Player2_5D.player.CanInteract())
        {
            DigController.controller.Tug(this);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player" && PauseController_2D.canPause && Player2_5D.player.CanInteract())
        {
            DigController.controller.Tug(this);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player" && PauseController_2D.canPause && Player2D.player.CanInteract())
        {
            // On the 2D path, the tug lines and pause lock depend on the player holding the hand
            // item.
            DigController.controller.Tug(this, Player2DInventory.Inventory.containsItem(ItemDictionary.item.hand));
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            DigController.controller.Clear();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The BoxCollider is turned back on each time the player leaves the trigger.
            GetComponent<BoxCollider>().enabled = true;
            DigController.controller.Clear();
        }
    }

}
