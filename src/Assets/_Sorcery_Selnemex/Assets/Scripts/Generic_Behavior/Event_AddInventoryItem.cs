using UnityEngine;

/// <summary>
/// Script used to add an item to the player's inventory
/// </summary>
public class Event_AddInventoryItem : NPC_Event
{
    // Item to add
    [SerializeField] private GameObject itemToAdd;

    [SerializeField] private bool markPickedUp;

    public void SetItem(GameObject item)
    {
        itemToAdd = item;
    }

    public override void DoEvent()
    {
        // Saying that this item's pick up flag is on
        if (markPickedUp)
        {
            // The key is the object's name in lower case, so objects sharing a name share one
            // pick-up flag.
            ZPlayerPrefs.SetInt("PickedUp_" + gameObject.name.ToLower(), 1);
        }

        Player2DInventory.Inventory.AddInventoryItem(itemToAdd);
        EndEvent();
    }
}
